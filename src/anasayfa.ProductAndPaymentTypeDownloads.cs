/*
 * Pulls three kinds of list data into local SQL Server tables: products, payment types and
 * purchase-invoice refund lines. The source is either the remote service or a local file. Each
 * method builds a requestForList from the firm id, app key, version and a type string. When no
 * local path is given it posts that request to generalServiceProcess.php and then loads the JSON
 * array from the file address the server returned; otherwise it loads the array from the given
 * local file. Every element is looked up by its key columns and then updated or inserted with
 * guncelleme set to 1, reusing the shared connection con, the command field urunSQLProcess, the
 * progress bar and the counter label. Afterwards the data file under the application base
 * directory is deleted, and guncelVeriVarmi is set when at least one record arrived.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Hugin.POS.CompactPrinter.FP300;
using System.Security.Cryptography;
using Spire.Pdf;
using PdfSharp.Drawing.BarCodes;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Drawing.Layout;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Upserts products into urunler, using the barcode as the identity. With an empty
        /// localFileAddress it asks the server for a productList file. With a path it reads that
        /// file and skips the server request entirely. Image downloads are awaited one by one
        /// inside the loop, so items with images hold up the next row until their download
        /// finishes.
        /// </summary>
        private async Task downloadProductList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Ürün bilgileri kontrol ediliyor...");
            // Reset before any work, so the bar starts at zero even when nothing ends up being
            // imported.
            progressBar1.Value = 0;

            // These first values matter only until the loop starts, because each item takes fresh
            // ones and every row is stamped with the time it was written.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // This type string picks which list the server returns. The other two methods build
            // the same request and differ only in this value.
            rfl.type = "productList";
            // ignoreNullJSON is a form-level serializer setting shared by all three requests, and
            // it decides how fields left null appear in the JSON.
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);

            string responseJSON = "";

            JObject responseData = null;

            // Server path only. JObject.Parse throws on a reply that is not JSON, and the
            // exception leaves the method before any database work or file deletion.
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            // responseData is null only when a local path was given, so on the server path this
            // test passes once the reply has parsed.
            if(responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;

                // A local path takes precedence, and the status lookup on the else branch is then
                // never evaluated, so it never touches a null responseData.
                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else
                if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // When the server reports a false status the list stays null and this block is
                // skipped, so nothing is imported. An empty array is skipped the same way, and the
                // progress bar stays at zero.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    // sira is 1-based, so at each step it equals the number of items handled so
                    // far, which is the figure the label and the progress percentage need.
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // The connection is opened only when checkConnectionStatus returns true, and
                    // it is closed after the loop only when the same helper returns false, so the
                    // open/close pairing follows that helper's result for con.
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();

                    // The enclosing check already requires Count above zero, so this always sets
                    // the form-level flag that tells the rest of the form new data arrived.
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    // Each element must carry every key read below. A missing key makes the
                    // JObject indexer return null, ToString then throws, and the import stops
                    // partway with the earlier rows already written.
                    foreach (var childData in responseChildrenData)
                    {
                        string urun_barkodu = childData["barcode"].ToString();
                        string urun_adi = childData["name"].ToString();
                        // The numeric fields go through the allFunction converters, so what
                        // happens to empty or malformed text is decided by those helpers.
                        float fiyat = allFunction.convertStringToFloat(childData["price1"].ToString());
                        float birim_alis = allFunction.convertStringToFloat(childData["buyingPrice"].ToString());
                        float adet = allFunction.convertStringToFloat(childData["quantity"].ToString());
                        int satis_sayfa = allFunction.convertStringToInteger(childData["salesPage"].ToString());
                        string kategori_id = childData["categoryID"].ToString();
                        int kdv = allFunction.convertStringToInteger(childData["taxRate"].ToString());
                        int durum = allFunction.convertStringToInteger(childData["status"].ToString());
                        int birim_id = allFunction.convertStringToInteger(childData["unitID"].ToString());
                        string mensei = childData["origin"].ToString();
                        string fiyat_degisim_tarihi = childData["priceChangingDate"].ToString();
                        float fiyat_2 = allFunction.convertStringToFloat(childData["price2"].ToString());
                        string satis_sayfa_sira = childData["salesPageListOrder"].ToString();
                        string stok_kodu = childData["stockCode"].ToString();
                        string urun_aciklama = childData["description"].ToString();
                        string satis_birim = childData["currency1"].ToString();
                        string satis_birim_2 = childData["currency2"].ToString();
                        string alis_birim = childData["buyingPriceCurrency"].ToString();
                        string varyant_kodu = childData["variantCode"].ToString();
                        string productImageLink = childData["productImageLink"].ToString();

                        // Refreshed for every item so that guncelleme_tarih and guncelleme_saat
                        // record when this particular row was written.
                        simdiTarih = allFunction.getNowDate();
                        simdiSaat = allFunction.getNowTime();

                        // A zeroed date is replaced with today's date before it reaches the
                        // Date-typed parameter. For example, "0000-00-00" becomes the simdiTarih
                        // taken just above.
                        if (fiyat_degisim_tarihi.Equals("0000-00-00"))
                            fiyat_degisim_tarihi = simdiTarih;

                        // A separate lookup on the same connection decides between UPDATE and
                        // INSERT: one or more matching barcodes means update, and none means
                        // insert.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT urun_barkodu FROM urunler WHERE urun_barkodu=@urun_barkodu", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@urun_barkodu", urun_barkodu);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "urun");
                        int urunVarMi = ds.Tables["urun"].Rows.Count;
                        // The UPDATE never changes urun_barkodu, because the barcode only appears
                        // in its WHERE clause, and it stamps guncelleme with '1' plus the current
                        // date and time. The INSERT fills the same columns with guncelleme set to
                        // 1.
                        if (urunVarMi > 0)
                            urunSQLProcess = new SqlCommand("UPDATE urunler SET urun_adi=@urun_adi,fiyat=@fiyat,birim_alis=@birim_alis,adet=@adet,satis_sayfa=@satis_sayfa,kategori_id=@kategori_id,kdv=@kdv,birim_id=@birim_id,durum=@durum,mensei=@mensei,fiyat_degisim_tarihi=@fiyat_degisim_tarihi,fiyat_2=@fiyat_2,satis_sayfa_sira=@satis_sayfa_sira,stok_kodu=@stok_kodu,urun_aciklama=@urun_aciklama,satis_birim=@satis_birim,satis_birim_2=@satis_birim_2,alis_birim=@alis_birim,varyant_kodu=@varyant_kodu,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE urun_barkodu=@urun_barkodu", con);
                        else
                            urunSQLProcess = new SqlCommand("INSERT INTO urunler (urun_barkodu,urun_adi,fiyat,birim_alis,adet,satis_sayfa,kategori_id,kdv,birim_id,durum,guncelleme,guncelleme_tarih,guncelleme_saat,mensei,fiyat_degisim_tarihi,fiyat_2,satis_sayfa_sira,stok_kodu,urun_aciklama,satis_birim,satis_birim_2,alis_birim,varyant_kodu) VALUES(@urun_barkodu,@urun_adi,@fiyat,@birim_alis,@adet,@satis_sayfa,@kategori_id,@kdv,@birim_id,@durum,1,@simdiTarih,@simdiSaat,@mensei,@fiyat_degisim_tarihi,@fiyat_2,@satis_sayfa_sira,@stok_kodu,@urun_aciklama,@satis_birim,@satis_birim_2,@alis_birim,@varyant_kodu)", con);
                        // Types are set explicitly here, unlike the other two methods, which use
                        // AddWithValue. One parameter set serves both statements because every
                        // name is used in both.
                        urunSQLProcess.Parameters.Add("@urun_barkodu", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@urun_barkodu"].Value = urun_barkodu;
                        urunSQLProcess.Parameters.Add("@urun_adi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@urun_adi"].Value = urun_adi;
                        urunSQLProcess.Parameters.Add("@fiyat", SqlDbType.Float);
                        urunSQLProcess.Parameters["@fiyat"].Value = fiyat;
                        urunSQLProcess.Parameters.Add("@birim_alis", SqlDbType.Float);
                        urunSQLProcess.Parameters["@birim_alis"].Value = birim_alis;
                        urunSQLProcess.Parameters.Add("@adet", SqlDbType.Float);
                        urunSQLProcess.Parameters["@adet"].Value = adet;
                        urunSQLProcess.Parameters.Add("@satis_sayfa", SqlDbType.Int);
                        urunSQLProcess.Parameters["@satis_sayfa"].Value = satis_sayfa;
                        urunSQLProcess.Parameters.Add("@kategori_id", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@kategori_id"].Value = kategori_id;
                        urunSQLProcess.Parameters.Add("@kdv", SqlDbType.Int);
                        urunSQLProcess.Parameters["@kdv"].Value = kdv;
                        urunSQLProcess.Parameters.Add("@birim_id", SqlDbType.Int);
                        urunSQLProcess.Parameters["@birim_id"].Value = birim_id;
                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.Int);
                        urunSQLProcess.Parameters["@durum"].Value = durum;
                        urunSQLProcess.Parameters.Add("@mensei", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@mensei"].Value = mensei;
                        urunSQLProcess.Parameters.Add("@fiyat_degisim_tarihi", SqlDbType.Date);
                        // The value is still a string and is converted to a date only when the
                        // command executes, so a malformed date makes ExecuteNonQuery throw.
                        urunSQLProcess.Parameters["@fiyat_degisim_tarihi"].Value = fiyat_degisim_tarihi;

                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;

                        urunSQLProcess.Parameters.Add("@fiyat_2", SqlDbType.Float);
                        urunSQLProcess.Parameters["@fiyat_2"].Value = fiyat_2;
                        urunSQLProcess.Parameters.Add("@satis_sayfa_sira", SqlDbType.Int);
                        // satis_sayfa_sira arrives as text and is converted to an integer only at
                        // this point, when it is bound as Int.
                        urunSQLProcess.Parameters["@satis_sayfa_sira"].Value = allFunction.convertStringToInteger(satis_sayfa_sira);
                        urunSQLProcess.Parameters.Add("@stok_kodu", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@stok_kodu"].Value = stok_kodu;
                        urunSQLProcess.Parameters.Add("@urun_aciklama", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@urun_aciklama"].Value = urun_aciklama;
                        urunSQLProcess.Parameters.Add("@satis_birim", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@satis_birim"].Value = satis_birim;
                        urunSQLProcess.Parameters.Add("@satis_birim_2", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@satis_birim_2"].Value = satis_birim_2;
                        urunSQLProcess.Parameters.Add("@alis_birim", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@alis_birim"].Value = alis_birim;
                        urunSQLProcess.Parameters.Add("@varyant_kodu", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@varyant_kodu"].Value = varyant_kodu;

                        // rowsAffected is above zero when the barcode row was written, and it is
                        // used only to move the progress display.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // The image download runs after the row write, whether or not any row
                        // changed. An empty link skips it.
                        if (productImageLink.Length > 0)
                        {
                            await allFunction.downloadProductImage(productImageLink, urun_barkodu);
                        }

                        // Progress moves only for rows that were written. Integer division
                        // applies: item 3 of 8 gives 300 / 8 = 37, and the last item gives 100
                        // because sira then equals the count.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }

                        // Increments for every item, written or not, so sira always marks the
                        // position in the list.
                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün bilgisi sunucudan indirildi.");
                    // Counterpart of the open check before the loop, relying on the same helper.
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
                // On the server path, the name of the saved copy is derived from the returned file
                // address; for example, list.json becomes downloadedData/list.txt. On the local
                // path the given file itself is the one deleted.
                if(localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");

                // The path is built by plain concatenation with the base directory, so
                // localFileAddress has to be relative. When no file was resolved the tested path
                // is the base directory itself, which File.Exists reports as false, so nothing is
                // deleted.
                if(File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Same flow as the product import, but for payment types in odeme_tipleri, keyed by
        /// odeme_tipi_id. It has no image step and no date fix-up.
        /// </summary>
        private async Task downloadPaymentTypeList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Ödeme tipi bilgileri kontrol ediliyor...");
            progressBar1.Value = 0;


            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // Asks for the payment type list; everything else in the request matches the product
            // request.
            rfl.type = "paymentTypeList";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);

            string responseJSON = "";

            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            // As in the product import, the local-path case never reads the server status.
            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;

                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else
                if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // A false server status or an empty array skips the whole import and leaves the
                // flag untouched.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // Opened and closed under the same helper-controlled conditions as in the
                    // product import.
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ödeme tipi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (var childData in responseChildrenData)
                    {
                        // All five fields stay strings, so durum and kasa_tipi reach the database
                        // as text and any conversion happens on the database side.
                        string odeme_tipi_id = childData["paymentTypeID"].ToString();
                        string odeme_tipi_adi = childData["paymentTypeName"].ToString();
                        string kasa_tipi = childData["casherType"].ToString();
                        string durum = childData["paymentTypeStatus"].ToString();
                        string islem_sifresi = childData["pHash"].ToString();

                        // TOP 1 turns the lookup into a pure existence test on the payment type
                        // id.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 odeme_tipi_id FROM odeme_tipleri WHERE odeme_tipi_id=@odeme_tipi_id", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@odeme_tipi_id", odeme_tipi_id);


                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        if (urunVarMi > 0)
                        {
                            // The UPDATE does not write islem_sifresi, so only the INSERT stores
                            // it. A hash changed on the server therefore never reaches rows that
                            // already exist locally.
                            urunSQLProcess = new SqlCommand("UPDATE odeme_tipleri SET odeme_tipi_adi=@odeme_tipi_adi,kasa_tipi=@kasa_tipi,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE odeme_tipi_id=@odeme_tipi_id", con);
                        }
                        else
                        {
                            urunSQLProcess = new SqlCommand("INSERT INTO odeme_tipleri (odeme_tipi_id,odeme_tipi_adi,kasa_tipi,durum,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi) VALUES(@odeme_tipi_id,@odeme_tipi_adi,@kasa_tipi,@durum,'1',@simdiTarih,@simdiSaat,@islem_sifresi)", con);
                        }
                        // AddWithValue infers the types from the values, all strings here.
                        // @islem_sifresi is bound for both statements although only the INSERT
                        // refers to it.
                        urunSQLProcess.Parameters.AddWithValue("@odeme_tipi_id", odeme_tipi_id);
                        urunSQLProcess.Parameters.AddWithValue("@odeme_tipi_adi", odeme_tipi_adi);
                        urunSQLProcess.Parameters.AddWithValue("@kasa_tipi", kasa_tipi);
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                        // Date and time are read again for every item at binding time, so each row
                        // carries its own write moment.
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", allFunction.getNowDate());
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", allFunction.getNowTime());
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // Same progress rule as the products: item 2 of 3 gives 200 / 3 = 66.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }

                        sira++;
                    }
                    // Logged after the loop finishes with the total item count, not the number of
                    // rows written.
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ödeme tipi sunucudan indirildi.");
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
                // Same derivation of the saved file name from fileAdress as in the product import,
                // followed by its deletion below.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");

                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Same flow for purchase-invoice refund lines in alis_faturalari_iade. A row is matched on
        /// the combination of tarih, saat, islem_sifresi and islem_sifresi_tekil rather than on an
        /// id, and an update rewrites every other business field, including fatura_no and
        /// urun_barkodu.
        /// </summary>
        private async Task downloadInvoiceRefundProductsList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Alış faturası iade ürün bilgileri kontrol ediliyor...");
            progressBar1.Value = 0;

            // Taken once before the loop and not refreshed, so every row written in one run shares
            // the same guncelleme_tarih and guncelleme_saat.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // Asks for the refund product list; the request is otherwise identical to the other
            // two.
            rfl.type = "invoiceRefundProductsList";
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

                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else
                if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // A false status or an empty array skips the import, though the closing log
                // message below is still written.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    if (allFunction.checkConnectionStatus(con))
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet alış faturası iade ürün bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (var childData in responseChildrenData)
                    {
                        // Every field is read as text. Only quantity, price, the five discounts,
                        // tax and the two amounts are converted to float when they are bound.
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
                        string islem_sifresi_tekil = childData["pHashUnique"].ToString();

                        // All four values must match for an update. If any one differs, for
                        // example the same hashes with a different saat, a new row is inserted
                        // instead.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 fatura_no FROM alis_faturalari_iade WHERE saat=@saat AND tarih=@tarih AND islem_sifresi=@islem_sifresi AND islem_sifresi_tekil=@islem_sifresi_tekil", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                        adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi_tekil", islem_sifresi_tekil);

                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        if (urunVarMi > 0)
                        {
                            // The four match columns appear only in WHERE, so an update never
                            // changes them.
                            urunSQLProcess = new SqlCommand("UPDATE alis_faturalari_iade SET fatura_no=@fatura_no,fatura_tarih=@fatura_tarih,firmalar_id=@firmalar_id,urun_barkodu=@urun_barkodu,adet=@adet,birim_fiyati=@birim_fiyati,iskonto=@iskonto,iskonto_2=@iskonto_2,iskonto_3=@iskonto_3,iskonto_4=@iskonto_4,iskonto_5=@iskonto_5,kdv=@kdv,kdvsiz_tutar=@kdvsiz_tutar,kdvli_tutar=@kdvli_tutar,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi AND islem_sifresi_tekil=@islem_sifresi_tekil", con);
                        }
                        else
                        {
                            // The INSERT writes guncelleme as the number 1, while the UPDATE
                            // writes the string '1'.
                            urunSQLProcess = new SqlCommand("INSERT INTO alis_faturalari_iade (fatura_no,fatura_tarih,firmalar_id,urun_barkodu,adet,birim_fiyati,iskonto,kdv,kdvsiz_tutar,kdvli_tutar,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,islem_sifresi_tekil,iskonto_2,iskonto_3,iskonto_4,iskonto_5) VALUES(@fatura_no,@fatura_tarih,@firmalar_id,@urun_barkodu,@adet,@birim_fiyati,@iskonto,@kdv,@kdvsiz_tutar,@kdvli_tutar,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@islem_sifresi,@islem_sifresi_tekil,@iskonto_2,@iskonto_3,@iskonto_4,@iskonto_5)", con);
                        }
                        urunSQLProcess.Parameters.AddWithValue("@fatura_no", fatura_no);
                        urunSQLProcess.Parameters.AddWithValue("@fatura_tarih", fatura_tarih);
                        urunSQLProcess.Parameters.AddWithValue("@firmalar_id", firmalar_id);
                        urunSQLProcess.Parameters.AddWithValue("@urun_barkodu", urun_barkodu);
                        // Bound through AddWithValue, so the parameter type is inferred from the
                        // converted float rather than set explicitly.
                        urunSQLProcess.Parameters.AddWithValue("@adet", allFunction.convertStringToFloat(adet));
                        urunSQLProcess.Parameters.AddWithValue("@birim_fiyati", allFunction.convertStringToFloat(birim_fiyati));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto", allFunction.convertStringToFloat(iskonto));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_2", allFunction.convertStringToFloat(iskonto_2));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_3", allFunction.convertStringToFloat(iskonto_3));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_4", allFunction.convertStringToFloat(iskonto_4));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_5", allFunction.convertStringToFloat(iskonto_5));
                        // The tax rate is bound as a float here, while the product import binds it
                        // as Int.
                        urunSQLProcess.Parameters.AddWithValue("@kdv", allFunction.convertStringToFloat(kdv));
                        urunSQLProcess.Parameters.AddWithValue("@kdvsiz_tutar", allFunction.convertStringToFloat(kdvsiz_tutar));
                        urunSQLProcess.Parameters.AddWithValue("@kdvli_tutar", allFunction.convertStringToFloat(kdvli_tutar));
                        // durum stays a string, unlike the product import, which converts its
                        // status to an integer.
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);

                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi_tekil", islem_sifresi_tekil);
                        // tarih and saat serve both as stored values for the INSERT and as match
                        // values in the UPDATE's WHERE clause.
                        urunSQLProcess.Parameters.AddWithValue("@tarih", tarih);
                        urunSQLProcess.Parameters.AddWithValue("@saat", saat);
                        // These use the values taken before the loop, not fresh per-item ones.
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", simdiSaat);

                        // The returned count drives only the progress label and the bar.
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            // Same percentage rule: item 5 of 10 gives 500 / 10 = 50.
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }

                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet alış faturası iade ürün bilgisi sunucudan indirildi.");
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
                // The saved copy's name comes from the server's file address with a .txt extension
                // and the downloadedData/ prefix.
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");

                // The same relative-path concatenation as the other two methods, so an empty
                // address tests the base directory and deletes nothing.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }

            // Logged on every run, including when the server reported no data or the list was
            // empty, because it sits outside all the conditional blocks.
            entegrasyonDetayYaz("Satış bilgisi sunucuya aktarılmak için kontrol ediliyor.");
        }
    }
}
