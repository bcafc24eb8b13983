/*
 * Pulls three record lists (sales extra details, product variants and product trees) from either a
 * server-listed data file or a local file, upserts each record into its SQL Server table, and
 * separately loads the application's settings from the server. The three download methods share
 * one shape. Each builds a requestForList, posts it to generalServiceProcess.php, loads a JSON
 * array through allFunction and writes every element with a select-then-update-or-insert. That
 * write uses the form's shared connection con and the shared command field urunSQLProcess, and the
 * method then deletes the processed file. All of them report progress through the same progress
 * bar, counter label and entegrasyonDetayYaz log, so calls are meant to run one after another.
 * checkAppOptions copies the server's answer into form fields and updates the key label and status
 * box.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using PdfSharp.Pdf;
using Spire.Pdf;
using System.IO.Compression;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Upserts sales extra information (discount value, POS commission and free-form other
        /// information) keyed by sales code alone. An empty localFileAddress means fetch from the
        /// server. A non-empty one is read through getDataFileFromDirectory, and the same string is
        /// later joined to the application base directory to delete that file once the rows are
        /// written.
        /// </summary>
        private async Task downloadSalesOtherList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Satış diğer bilgileri kontrol ediliyor...");
            // Reset so each list starts from zero; the bar only advances inside the row loop
            // below.
            progressBar1.Value = 0;

            //çek
            //verileri bilgisayardan veya websunucudan çekme işlemi
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // The type string selects which list the service answers with; the sibling methods
            // send their own type to the same endpoint.
            rfl.type = "salesOtherList";
            string
                requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON),
                responseJSON = "";
            JObject responseData = null;

            //yerel dosyadan okuma yok ise sunucudan çekme gerçekleştir
            if (localFileAddress.Length == 0)
            {
                // Only server runs parse a response. JObject.Parse throws on a body that is not a
                // JSON object, which leaves the method before any database work.
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php");
                responseData = JObject.Parse(responseJSON);
            }

            // responseData is null exactly in the local case, so the status lookup below is
            // reached only on server runs.
            if (responseData != null || localFileAddress.Length > 0)
            {

                JArray responseChildrenData = null;

                //yerelden çek
                if (localFileAddress.Length > 0)
                {
                    // Local runs skip the status check. On server runs a false status leaves
                    // responseChildrenData null, so no rows are touched, but the file cleanup at
                    // the end still runs.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // An empty or missing array skips the connection handling, the flag and all
                // progress messages.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    //veri işleme aşaması

                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // The connection is opened only when checkConnectionStatus returns true and
                    // closed after the loop only when it returns false; the state test itself
                    // lives in allFunction.
                    if (allFunction.checkConnectionStatus(con) == true)
                        con.Open();

                    // Inside this branch the count is at least one, so this always marks on the
                    // form that the pass received rows.
                    if (guncellenecekVeriSayisi > 0)
                        this.guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet satış diğer bilgiler " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (JToken childData in responseChildrenData)
                    {

                        // Fields are read by JSON key; a missing key makes the indexer return null
                        // and ToString then throws, ending the run with earlier rows already
                        // written.
                        var
                            satis_kodu = childData["salesCode"].ToString();
                        // The numbers are converted here, so float values rather than the raw
                        // strings are bound to the command below.
                        float
                            iskonto_degeri = allFunction.convertStringToFloat(childData["discountValue"].ToString()),
                            pos_komisyonu = allFunction.convertStringToFloat(childData["posComission"].ToString());
                        var
                            diger_bilgiler = childData["otherInformation"].ToString();

                        // Existence check on the sales code only: at most one row is fetched, and
                        // whether any came back decides between UPDATE and INSERT.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 satis_kodu FROM satislar_bilgi_diger WHERE satis_kodu=@satis_kodu", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@satis_kodu", satis_kodu);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        // Both branches set guncelleme to '1' and stamp the current date and time,
                        // so an updated row ends up marked the same way as a new one.
                        if (urunVarMi > 0)
                            urunSQLProcess = new SqlCommand("UPDATE satislar_bilgi_diger SET iskonto_degeri=@iskonto_degeri,pos_komisyonu=@pos_komisyonu,diger_bilgiler=@diger_bilgiler,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE satis_kodu=@satis_kodu", con);
                        else
                            urunSQLProcess = new SqlCommand("INSERT INTO satislar_bilgi_diger (satis_kodu,iskonto_degeri,guncelleme,guncelleme_tarih,guncelleme_saat,pos_komisyonu,diger_bilgiler) VALUES(@satis_kodu,@iskonto_degeri,'1',@simdiTarih,@simdiSaat,@pos_komisyonu,@diger_bilgiler)", con);

                        // Parameters are added after the statement is chosen because both
                        // statements use the same names; binding is by name, so the order here
                        // need not match the column order.
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_degeri", iskonto_degeri);
                        urunSQLProcess.Parameters.AddWithValue("@pos_komisyonu", pos_komisyonu);
                        urunSQLProcess.Parameters.AddWithValue("@diger_bilgiler", diger_bilgiler);

                        // Date and time come from allFunction as two separate values and fill two
                        // separate columns.
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", allFunction.getNowDate());
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", allFunction.getNowTime());
                        urunSQLProcess.Parameters.AddWithValue("@satis_kodu", satis_kodu);

                        // urunSQLProcess is a form-level field that is replaced for every row, so
                        // after the loop it holds only the last command.
                        Int32 rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // Progress moves only when a row changed. Example with 8 rows: the third
                        // row gives 3*100/8 = 37 by integer division, and the eighth gives 100. If
                        // a row affects nothing, sira still advances, so the next success jumps
                        // past it.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                        }

                        sira++;
                    }
                    // The closing message uses the server wording on local runs too.
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet satış diğer bilgiler sunucudan indirildi.");
                    if (allFunction.checkConnectionStatus(con) == false)
                        con.Close();

                }

                // For a server run, the path of the downloaded copy is rebuilt from fileAdress
                // with its extension changed to .txt under the "downloadedData/" prefix. The
                // delete below only finds the file if getDataFile stored it under that same name.
                if (localFileAddress.Length == 0)
                {
                    // A false status leaves localFileAddress empty, and File.Exists on the bare
                    // base directory returns false because it is a directory, so nothing is
                    // deleted.
                    if (responseData != null && responseData["status"].Value<bool>() == true)
                        localFileAddress = "downloadedData/" +
                            Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                }

                //indirilen dosyayı siliyoruz işleme yapıldığı için
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress) == true)
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }



        /// <summary>
        /// Upserts product variant status keyed by barcode, sub-variant token and pHash together.
        /// An UPDATE changes only durum plus the change marker and timestamps. Source choice,
        /// progress and file cleanup behave as in downloadSalesOtherList.
        /// </summary>
        private async Task downloadProductVariantList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Ürün varyant bilgileri kontrol ediliyor...");
            // Cleared here so the bar does not carry over the previous list's last value.
            progressBar1.Value = 0;

            //çek
            //verileri bilgisayardan veya websunucudan çekme işlemi
            requestForList rfl = new requestForList();

            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // Asks the same endpoint for the variant list instead of the sales list.
            rfl.type = "productVariantList";
            string
                requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON),
                responseJSON = "";
            JObject responseData = null;

            //yerel dosyadan okuma yok ise sunucudan çekme gerçekleştir
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {

                JArray responseChildrenData = null;

                //yerelden çek
                if (localFileAddress.Length > 0)
                {
                    // A local path bypasses the server entirely; its file is deleted after
                    // processing just like a downloaded one.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // No array or an empty array writes nothing and leaves the connection as it was.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    //veri işleme aşaması

                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    if (allFunction.checkConnectionStatus(con) == true)
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        this.guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün varyant bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (JToken childData in responseChildrenData)
                    {

                        // All four values stay strings, including productStatus, and are bound as
                        // string parameters.
                        string
                            urun_barkodu = childData["barcode"].ToString(),
                            alt_varyant_token = childData["subVariantToken"].ToString(),
                            durum = childData["productStatus"].ToString(),
                            islem_sifresi = childData["pHash"].ToString();

                        // Because pHash is part of the key, a record with the same barcode and
                        // token but a different pHash is not found and is inserted as a separate
                        // row rather than updating the old one.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 urun_varyant_id FROM urun_varyant_bilgisi WHERE urun_barkodu=@urun_barkodu AND alt_varyant_token=@alt_varyant_token AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@urun_barkodu", urun_barkodu);
                        adptr.SelectCommand.Parameters.AddWithValue("@alt_varyant_token", alt_varyant_token);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        // The UPDATE leaves the key columns as they are and only rewrites durum
                        // and the change stamp.
                        if (urunVarMi > 0)
                            urunSQLProcess = new SqlCommand("UPDATE urun_varyant_bilgisi SET durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE urun_barkodu=@urun_barkodu AND alt_varyant_token=@alt_varyant_token AND islem_sifresi=@islem_sifresi", con);
                        else
                            urunSQLProcess = new SqlCommand("INSERT INTO urun_varyant_bilgisi (urun_barkodu,alt_varyant_token,durum,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi) VALUES(@urun_barkodu,@alt_varyant_token,@durum,'1',@simdiTarih,@simdiSaat,@islem_sifresi)", con);

                        // The key parameters are bound in both branches because the UPDATE also
                        // needs them in its WHERE clause.
                        urunSQLProcess.Parameters.AddWithValue("@urun_barkodu", urun_barkodu);
                        urunSQLProcess.Parameters.AddWithValue("@alt_varyant_token", alt_varyant_token);
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", allFunction.getNowDate());
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", allFunction.getNowTime());
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        // Executed on the shared connection; an SQL error here propagates and
                        // stops the loop with earlier rows already saved.
                        Int32 rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // Same progress rule as the sales loop: a row counts only when the
                        // database reports a change.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                        }

                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün varyant bilgisi sunucudan indirildi.");
                    if (allFunction.checkConnectionStatus(con) == false)
                        con.Close();

                }

                // Same cleanup rule as the sales method: only a successful server response
                // produces a file path to delete.
                if (localFileAddress.Length == 0)
                {
                    if (responseData != null && responseData["status"].Value<bool>() == true)
                        localFileAddress = "downloadedData/" +
                            Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                }

                //indirilen dosyayı siliyoruz işleme yapıldığı için
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress) == true)
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }


        /// <summary>
        /// Upserts product tree links between a main product and a sub product, keyed by both plus
        /// pHash, and carries quantity, discount type, discount value and status. The control flow,
        /// progress reporting and file cleanup match the two methods above.
        /// </summary>
        private async Task downloadProductTreeList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Ürün ağaç bilgileri kontrol ediliyor...");
            // Start from an empty bar for this list.
            progressBar1.Value = 0;


            //verileri bilgisayardan veya websunucudan çekme işlemi
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            // Selects the product tree list on the shared service endpoint.
            rfl.type = "productTreeList";
            string
                requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON),
                responseJSON = "";
            JObject responseData = null;

            //yerel dosyadan okuma yok ise sunucudan çekme gerçekleştir
            if (localFileAddress.Length == 0)
            {
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {

                JArray responseChildrenData = null;

                //yerelden çek
                if (localFileAddress.Length > 0)
                {
                    // Local file read; the path is relative, as the later deletion prefixes it
                    // with the base directory.
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());

                // Skips all database work when nothing was loaded.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    //veri işleme aşaması
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();

                    // Same open rule as the other loops, driven by checkConnectionStatus.
                    if (allFunction.checkConnectionStatus(con) == true)
                        con.Open();

                    if (guncellenecekVeriSayisi > 0)
                        this.guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi.ToString();
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün ağaç yapısı " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (JToken childData in responseChildrenData)
                    {

                        // Quantity and discount value are kept as strings here and converted only
                        // when bound.
                        string
                            ana_urun = childData["mainProduct"].ToString(),
                            alt_urun = childData["subProduct"].ToString(),
                            adet = childData["quantity"].ToString(),
                            iskonto_turu = childData["discountType"].ToString(),
                            iskonto_degeri = childData["discountValue"].ToString(),
                            durum = childData["treeStatus"].ToString(),
                            islem_sifresi = childData["pHash"].ToString();


                        // A lookup on main product, sub product and pHash; a changed pHash for the
                        // same pair leads to an INSERT, not an UPDATE.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 agac_id FROM urun_agaclari WHERE ana_urun=@ana_urun AND alt_urun=@alt_urun AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@ana_urun", ana_urun);
                        adptr.SelectCommand.Parameters.AddWithValue("@alt_urun", alt_urun);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;

                        // The UPDATE rewrites quantity, discount fields and status while keeping
                        // the three key columns fixed.
                        if (urunVarMi > 0)
                            urunSQLProcess = new SqlCommand("UPDATE urun_agaclari SET adet=@adet,iskonto_turu=@iskonto_turu,iskonto_degeri=@iskonto_degeri,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE ana_urun=@ana_urun AND alt_urun=@alt_urun AND islem_sifresi=@islem_sifresi", con);
                        else
                            urunSQLProcess = new SqlCommand("INSERT INTO urun_agaclari (ana_urun,alt_urun,adet,iskonto_turu,iskonto_degeri,durum,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi) VALUES(@ana_urun,@alt_urun,@adet,@iskonto_turu,@iskonto_degeri,@durum,'1',@simdiTarih,@simdiSaat,@islem_sifresi)", con);

                        urunSQLProcess.Parameters.AddWithValue("@ana_urun", ana_urun);
                        urunSQLProcess.Parameters.AddWithValue("@alt_urun", alt_urun);
                        // convertStringToFloat runs at binding time, so its handling of empty or
                        // malformed text decides what is stored in adet and iskonto_degeri.
                        urunSQLProcess.Parameters.AddWithValue("@adet", allFunction.convertStringToFloat(adet));
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_turu", iskonto_turu);
                        urunSQLProcess.Parameters.AddWithValue("@iskonto_degeri", allFunction.convertStringToFloat(iskonto_degeri));
                        urunSQLProcess.Parameters.AddWithValue("@durum", durum);
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", allFunction.getNowDate());
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", allFunction.getNowTime());
                        urunSQLProcess.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);

                        // One statement per tree row on the shared connection; there is no
                        // transaction around the loop.
                        Int32 rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // Example with 4 rows: the second changed row sets 2*100/4 = 50.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                            progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                        }

                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi.ToString() + " adet ürün ağaç yapısı sunucudan indirildi.");
                    // Closed only when checkConnectionStatus returns false, mirroring the open
                    // test before the loop.
                    if (allFunction.checkConnectionStatus(con) == false)
                        con.Close();

                }

                // Only a successful server run yields a path to clean up; a failed status leaves
                // nothing to delete.
                if (localFileAddress.Length == 0)
                {
                    if (responseData != null && responseData["status"].Value<bool>() == true)
                        localFileAddress = "downloadedData/" +
                            Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                }

                //indirilen dosyayı siliyoruz işleme yapıldığı için
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress) == true)
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);

            }

        }

        /// <summary>
        /// Asks the server for this application key's settings and copies them into form fields.
        /// Unlike the download methods it has no local-file mode and no database access.
        /// </summary>
        private async Task checkAppOptions()
        {
            entegrasyonDetayYaz("Uygulama ayarları kontrol ediliyor...");
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "getAppOptions";
            string
                requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON),
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php");
            JObject
                responseData = JObject.Parse(responseJSON);
            // On success the settings below are overwritten in order. Int32.Parse throws
            // FormatException on a non-integer value, which leaves the fields before it updated
            // and the ones after it unchanged from the previous call.
            if (responseData["status"].Value<bool>())
            {
                // Set false after a successful status and true after a failed one.
                userAppUsageStatusForConnection = false;
                systemStatus = responseData["systemStatus"].Value<bool>();
                appAlias = responseData["appAlias"].ToString();
                // The key label shows the application key followed by the alias the server
                // returned.
                label1.Text = "Uygulama Anahtarı : " + appKey + " " + appAlias;
                dataCount = Int32.Parse(responseData["dataCount"].ToString());
                userAppUsageStatus = responseData["userAppUsageStatus"].Value<bool>();
                isMainApp = responseData["isMainApp"].Value<bool>();
                licenseStatus = responseData["licenseStatus"].Value<bool>();
                userAppUsageStatusDesc = responseData["userAppUsageStatusDesc"].ToString();
                notConnectionTimer = Int32.Parse(responseData["notConnectionTimer"].ToString());
                nextIntegrationTimer = Int32.Parse(responseData["nextIntegrationTimer"].ToString());
                integrationBreakTimer = Int32.Parse(responseData["integrationBreakTimer"].ToString());
                licenseEndDate = responseData["licenseEndDate"].ToString();
            }
            else
            {
                // A false status is shown with a connection-failure text, and every other setting
                // keeps its earlier value.
                userAppUsageStatusDesc = "İnternet bağlantısı kurulamadı. Tekrar denenecek.";
                userAppUsageStatusForConnection = true;
            }
            // userAppUsageStatus is not changed on failure, so after a failed call the status box
            // follows the last successful answer; when it is false, the box is left untouched.
            if (userAppUsageStatus)
            {
                richTextBox1.ForeColor = Color.Green;
                richTextBox1.Text = "Entegrasyon aktif. Veriler kontrol ediliyor....";
            }
        }
    }
}
