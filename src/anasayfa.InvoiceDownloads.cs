/*
 * Imports three kinds of records into local SQL Server tables: purchase invoice line items,
 * purchase invoice headers, and income/expense types. Each method either asks the server for a
 * list or, when given a local file address, reads that file instead. With the server, the
 * request's type field picks the list, and the rows come from the data file that the response
 * points to. Every record is looked up by its key columns and then updated or inserted, with
 * progress shown in the form's counter label and progress bar. All three methods share the form's
 * connection con, the command field urunSQLProcess and the guncelVeriVarmi flag, and all three end
 * by deleting the local data file they used.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using System.Data;
using System.IO.Compression;
using System.Threading.Tasks;
using System.IO;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Upserts purchase invoice line items into alis_faturalari_urunler. An empty
        /// localFileAddress means download from the server. Otherwise it is a path relative to the
        /// application base directory, read in place of the server data and deleted at the end.
        /// </summary>
        private async Task downloadInvoiceProductsList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Alış faturası ürün bilgileri kontrol ediliyor...", Color.Empty);
            // Resets the bar for this list, so it reads 0 even when nothing ends up being
            // imported.
            progressBar1.Value = 0;

            // Taken once before the loop, so every row written in this run gets the same update
            // date and time.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // The type string selects which list the server is asked for; the other request fields
            // identify the firm and the application.
            rfl.type = "invoiceProductsList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            // The server is contacted only in download mode. In local mode responseData stays null
            // and the request JSON is built but never sent.
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                // JObject.Parse throws if the response is not a JSON object, which leaves the
                // method before any table or file is touched.
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                // In download mode, rows are fetched only when the response's status is true,
                // using its fileAdress. A false status leaves responseChildrenData null, so no
                // rows are written, but the cleanup at the end still runs.
                if (localFileAddress.Length > 0) { responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress); }
                else if (responseData["status"].Value<bool>()) responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());
                
                // A null or empty list skips all database work, so the connection is never opened
                // for it.
                if ((responseChildrenData != null) && (responseChildrenData.Count > 0))
                {

                    // sira is the 1-based position of the current record and drives the counter
                    // label and the bar.
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    // The connection is opened here only when checkConnectionStatus(con) returns
                    // true, and the finally block closes it only when that same check returns
                    // false.
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    // The finally block makes the close step run even when a row throws, for
                    // example on an SQL error or a missing JSON key.
                    try
                    {
                        // guncelVeriVarmi is a form-wide flag; it is set here whenever rows arrive
                        // and is never cleared in these methods.
                        if (guncellenecekVeriSayisi > 0) guncelVeriVarmi = true;
                        guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
                        entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet alış faturası ürün bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);
                        foreach (JToken childData in responseChildrenData)
                        {
                            // Every key read below must be present on the record. The JObject
                            // indexer yields null for a missing key, and ToString on that null
                            // throws, which stops the import at that row.
                            string fatura_no = childData["invoiceNo"].ToString();
                            string fatura_tarih = childData["invoiceDate"].ToString();
                            string firmalar_id = childData["firmID"].ToString();
                            string urun_barkodu = childData["barcode"].ToString();
                            string adet = childData["quantity"].ToString();
                            string birim_fiyati = childData["price"].ToString();
                            string iskonto = childData["discount1"].ToString();
                            string iskonto_2 = childData["discount2"].ToString();
                            string iskonto_3 = childData["discount3"].ToString();
                            string iskonto_4 = childData["discount4"].ToString();
                            string iskonto_5 = childData["discount5"].ToString();
                            string kdv = childData["taxRate"].ToString();
                            string kdvsiz_tutar = childData["amountNoTaxes"].ToString();
                            string kdvli_tutar = childData["amountWithTaxes"].ToString();
                            string durum = childData["productStatus"].ToString();
                            string tarih = childData["date"].ToString();
                            string saat = childData["time"].ToString();
                            string islem_sifresi = childData["pHash"].ToString();


                            // A record counts as already stored when tarih, saat and islem_sifresi
                            // all match. If one batch holds two records with the same three
                            // values, the first is inserted and the second updates it.
                            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 fatura_no FROM alis_faturalari_urunler WHERE saat=@saat AND tarih=@tarih AND islem_sifresi=@islem_sifresi", con);
                            adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                            adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                            adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                            DataSet ds = new DataSet();
                            adptr.Fill(ds, "icerik");
                            int urunVarMi = ds.Tables["icerik"].Rows.Count;
                            if (urunVarMi > 0)
                            {
                                // Overwrites every data column and marks the row with
                                // guncelleme='1' and this run's stamp. The three key columns in
                                // the WHERE clause are left as they are.
                                urunSQLProcess = new SqlCommand("UPDATE alis_faturalari_urunler SET fatura_no=@fatura_no,fatura_tarih=@fatura_tarih,firmalar_id=@firmalar_id,urun_barkodu=@urun_barkodu,adet=@adet,birim_fiyati=@birim_fiyati,iskonto=@iskonto,iskonto_2=@iskonto_2,iskonto_3=@iskonto_3,iskonto_4=@iskonto_4,iskonto_5=@iskonto_5,kdv=@kdv,kdvsiz_tutar=@kdvsiz_tutar,kdvli_tutar=@kdvli_tutar,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                            }
                            else
                            {
                                // New rows also get guncelleme=1 and the run stamp, so inserted
                                // and updated rows look alike in those three columns.
                                urunSQLProcess = new SqlCommand("INSERT INTO alis_faturalari_urunler (fatura_no,fatura_tarih,firmalar_id,urun_barkodu,adet,birim_fiyati,iskonto,kdv,kdvsiz_tutar,kdvli_tutar,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,iskonto_2,iskonto_3,iskonto_4,iskonto_5) VALUES(@fatura_no,@fatura_tarih,@firmalar_id,@urun_barkodu,@adet,@birim_fiyati,@iskonto,@kdv,@kdvsiz_tutar,@kdvli_tutar,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@iskonto_2,@iskonto_3,@iskonto_4,@iskonto_5)", con);
                            }
                            // Both the UPDATE and the INSERT use every parameter added below, so
                            // one parameter list serves either branch.
                            urunSQLProcess.Parameters.AddWithValue("@fatura_no", fatura_no);
                            urunSQLProcess.Parameters.AddWithValue("@fatura_tarih", fatura_tarih);
                            urunSQLProcess.Parameters.AddWithValue("@firmalar_id", firmalar_id);
                            urunSQLProcess.Parameters.AddWithValue("@urun_barkodu", urun_barkodu);
                            // Quantity, unit price, discounts, tax rate and both amounts go
                            // through convertStringToFloat. Invoice number, dates, firm id,
                            // barcode, status and the key fields are stored as the received
                            // strings.
                            urunSQLProcess.Parameters.AddWithValue("@adet", allFunction.convertStringToFloat(adet));
                            urunSQLProcess.Parameters.AddWithValue("@birim_fiyati", allFunction.convertStringToFloat(birim_fiyati));
                            urunSQLProcess.Parameters.AddWithValue("@iskonto", allFunction.convertStringToFloat(iskonto));
                            urunSQLProcess.Parameters.AddWithValue("@kdv", allFunction.convertStringToFloat(kdv));
                            urunSQLProcess.Parameters.AddWithValue("@kdvsiz_tutar", allFunction.convertStringToFloat(kdvsiz_tutar));
                            urunSQLProcess.Parameters.AddWithValue("@kdvli_tutar", allFunction.convertStringToFloat(kdvli_tutar));
                            urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                            urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                            urunSQLProcess.Parameters.AddWithValue("@tarih", tarih);
                            urunSQLProcess.Parameters.AddWithValue("@saat", saat);
                            urunSQLProcess.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                            urunSQLProcess.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                            urunSQLProcess.Parameters.AddWithValue("@iskonto_2", allFunction.convertStringToFloat(iskonto_2)); 
                            urunSQLProcess.Parameters.AddWithValue("@iskonto_3", allFunction.convertStringToFloat(iskonto_3));
                            urunSQLProcess.Parameters.AddWithValue("@iskonto_4", allFunction.convertStringToFloat(iskonto_4));
                            urunSQLProcess.Parameters.AddWithValue("@iskonto_5", allFunction.convertStringToFloat(iskonto_5));
                            int rowsAffected = urunSQLProcess.ExecuteNonQuery();
                            // The counter and the bar move only when the statement changed a row,
                            // while sira advances for every record. With 4 records where the
                            // second affects none, the bar goes 25, stays at 25, then 75 and 100.
                            if (rowsAffected > 0)
                            {
                                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                                // Integer percentage: with 3 records the bar shows 33, 66, then
                                // 100. The last record of any list gives exactly 100 when it
                                // succeeds.
                                progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                            }
                            sira++;
                        }
                        entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet alış faturası ürün bilgisi sunucudan indirildi.", Color.Empty);
                    }
                    finally
                    {
                        // The close step uses the negated check, the reverse of the open condition
                        // above.
                        if (!allFunction.checkConnectionStatus(con)) con.Close();
                    }
                }
                // In download mode, the file to delete is the server's file name under
                // downloadedData/ with its extension changed to .txt; for example, list.json
                // becomes downloadedData/list.txt.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>()) localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // The path is relative to the application base directory. If the status was false
                // in download mode, localFileAddress is still empty, so the path is the directory
                // itself, File.Exists returns false for it, and nothing is deleted.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Upserts purchase invoice headers into alis_faturalari_bilgiler. It follows the same
        /// download-or-local flow, key columns and cleanup as the line-item import, but with header
        /// fields.
        /// </summary>
        private async Task downloadInvoiceInfoList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Alış faturası bilgileri kontrol ediliyor...", Color.Empty);
            progressBar1.Value = 0;

            // One stamp is shared by every row this run updates or inserts.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "invoiceInfoList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            if (localFileAddress.Length == 0)
            {
                // The request goes to the same service endpoint as the other lists; only the type
                // field differs.
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                // Local mode reads the given file. Otherwise rows are fetched only when status is
                // true; when it is false the list stays null and the import is skipped.
                if (localFileAddress.Length > 0) { responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress); }
                else if (responseData["status"].Value<bool>()) responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                if ((responseChildrenData != null) && (responseChildrenData.Count > 0))
                {

                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    // The connection is opened only when checkConnectionStatus(con) returns true;
                    // the matching close after the loop runs only when it returns false.
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    // Sets the shared form-wide flag whenever this list brings any rows.
                    if (guncellenecekVeriSayisi > 0) guncelVeriVarmi = true;
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet alış faturası bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);
                    foreach (JToken childData in responseChildrenData)
                    {
                        // As with line items, each key must exist on the record, or ToString on
                        // the missing value throws and stops the loop.
                        string fatura_no = childData["invoiceNo"].ToString();
                        string fatura_tarih = childData["invoiceDate"].ToString();
                        string firmalar_id = childData["firmID"].ToString();
                        string irsaliye_no = childData["dispatchNo"].ToString();
                        string belge_no = childData["documentNo"].ToString();
                        string sevk_tarihi = childData["shippingDate"].ToString();
                        string odeme_tipi = childData["paymentType"].ToString();
                        string fatura_notu = childData["invoiceNote"].ToString();
                        string iskonto_degeri = childData["discountValue"].ToString();
                        string iskonto_turu = childData["discountType"].ToString();
                        string iade_fatura = childData["isRefund"].ToString();
                        string durum = childData["invoiceStatus"].ToString();
                        string tarih = childData["date"].ToString();
                        string saat = childData["time"].ToString();
                        string islem_sifresi = childData["pHash"].ToString();

                        // Same three-column identity as line items: tarih, saat and islem_sifresi.
                        // A repeat within one batch updates the row the earlier record inserted.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 fatura_no FROM alis_faturalari_bilgiler WHERE saat=@saat AND tarih=@tarih AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                        adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // Rewrites all header fields, sets guncelleme='1' and this run's
                            // stamp, and leaves the key columns unchanged.
                            urunSQLProcess = new SqlCommand("UPDATE alis_faturalari_bilgiler SET fatura_no=@fatura_no,fatura_tarih=@fatura_tarih,firmalar_id=@firmalar_id,irsaliye_no=@irsaliye_no,belge_no=@belge_no,sevk_tarihi=@sevk_tarihi,odeme_tipi=@odeme_tipi,fatura_notu=@fatura_notu,durum=@durum,iskonto_degeri=@iskonto_degeri,iskonto_turu=@iskonto_turu,iade_fatura=@iade_fatura,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // Inserted headers carry guncelleme=1 and the run stamp, the same as
                            // updated ones.
                            urunSQLProcess = new SqlCommand("INSERT INTO alis_faturalari_bilgiler (fatura_no,fatura_tarih,firmalar_id,irsaliye_no,belge_no,sevk_tarihi,odeme_tipi,fatura_notu,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,iskonto_degeri,iskonto_turu,iade_fatura) VALUES(@fatura_no,@fatura_tarih,@firmalar_id,@irsaliye_no,@belge_no,@sevk_tarihi,@odeme_tipi,@fatura_notu,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@iskonto_degeri,@iskonto_turu,@iade_fatura)", con);
                        }
                        urunSQLProcess.Parameters.AddWithValue("@fatura_no", fatura_no);
                        urunSQLProcess.Parameters.AddWithValue("@fatura_tarih", fatura_tarih);
                        urunSQLProcess.Parameters.AddWithValue("@firmalar_id", firmalar_id);
                        urunSQLProcess.Parameters.AddWithValue("@irsaliye_no", irsaliye_no);
                        urunSQLProcess.Parameters.AddWithValue("@belge_no", belge_no);
                        urunSQLProcess.Parameters.AddWithValue("@sevk_tarihi", sevk_tarihi);
                        urunSQLProcess.Parameters.AddWithValue("@odeme_tipi", odeme_tipi);
                        urunSQLProcess.Parameters.AddWithValue("@fatura_notu", fatura_notu);
                        // Only discountValue is converted to a float, and isRefund goes through
                        // convertStringToInteger. Discount type, payment type, note, shipping date
                        // and the other text fields are stored as received.
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_degeri", allFunction.convertStringToFloat(iskonto_degeri));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_turu", iskonto_turu);
                        urunSQLProcess.Parameters.AddWithValue("@iade_fatura", allFunction.convertStringToInteger(iade_fatura));
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        urunSQLProcess.Parameters.AddWithValue("@tarih", tarih);
                        urunSQLProcess.Parameters.AddWithValue("@saat", saat);
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();
                        // Progress updates only on a changed row, while sira advances for every
                        // record, so the bar can skip values.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            // Integer percentage. For example, 8 records give 12, 25, 37, 50, 62,
                            // 75, 87 and 100.
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet alış faturası bilgisi sunucudan indirildi.", Color.Empty);
                    if (!allFunction.checkConnectionStatus(con)) con.Close();
                }
                // Rebuilds the downloaded file's local name under downloadedData/ with a .txt
                // extension, but only in download mode with a true status.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>()) localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // Deletes the data file relative to the base directory. With an empty address the
                // directory path fails File.Exists, so nothing is removed.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Upserts income/expense types into gelir_gider_turleri, using the same download-or-local
        /// flow. Each type is matched by islem_sifresi alone, and no update date or time is
        /// recorded.
        /// </summary>
        private async Task downloadInExTypeList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Gelir/gider tipi bilgileri kontrol ediliyor...", Color.Empty);
            // No date or time stamp is captured here, because the type table's statements do not
            // write one.
            progressBar1.Value = 0;


            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // This type value asks the server for the income/expense type list.
            rfl.type = "inExTypeList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                // Local mode reads the given file. Otherwise rows are fetched only when the
                // response status is true.
                if (localFileAddress.Length > 0) { responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress); }
                else if (responseData["status"].Value<bool>()) responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                if ((responseChildrenData != null) && (responseChildrenData.Count > 0))
                {

                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    // Opened only when checkConnectionStatus(con) returns true; the close after
                    // the loop uses the negated check.
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    if (guncellenecekVeriSayisi > 0) guncelVeriVarmi = true;
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet gelir gider tür bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), Color.Empty);
                    foreach (JToken childData in responseChildrenData)
                    {
                        // Each record must carry typeName, status and pHash; a missing key makes
                        // ToString throw on the null value.
                        string tur_adi = childData["typeName"].ToString();
                        string durum = childData["status"].ToString();
                        string islem_sifresi = childData["pHash"].ToString();

                        // A type is identified only by islem_sifresi; gg_tur_id is selected just
                        // to test whether a row exists. Two records in one batch with the same
                        // islem_sifresi produce one insert, then one update of that row.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 gg_tur_id FROM gelir_gider_turleri WHERE islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // Changes only the name and status and sets guncelleme to '1'.
                            urunSQLProcess = new SqlCommand("UPDATE gelir_gider_turleri SET tur_adi=@tur_adi,durum=@durum,guncelleme='1'WHERE islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // New types start with guncelleme '1' and keep islem_sifresi as their
                            // identity for later runs.
                            urunSQLProcess = new SqlCommand("INSERT INTO gelir_gider_turleri (tur_adi,durum,guncelleme,islem_sifresi) VALUES(@tur_adi,@durum,'1',@islem_sifresi)", con);
                        }
                        // Both statements use these three parameters.
                        urunSQLProcess.Parameters.AddWithValue("@tur_adi", tur_adi);
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();
                        // As in the invoice imports, only changed rows move the counter, while
                        // sira advances for every record.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            // Integer percentage, for example 2 records give 50 then 100.
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün gelir gider tür bilgisi sunucudan indirildi.", Color.Empty);
                    if (!allFunction.checkConnectionStatus(con)) con.Close();
                }
                // In download mode with a true status, the name of the file to delete is rebuilt
                // as downloadedData/ plus the server file name with a .txt extension.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>()) localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // The file is removed relative to the base directory. An empty address resolves to
                // the directory, which File.Exists rejects, so nothing is deleted.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }
    }
}
