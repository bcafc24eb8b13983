/*
 * Pulls payment records, customers and product categories into the local SQL Server tables
 * odemeler, musteriler and kategoriler, either from a file the server names or from a file already
 * on disk. Each routine posts a requestForList through ServerCommunication and reads the reply's
 * status and fileAdress. It then loads the record array through allFunction and walks it row by
 * row, running UPDATE when a matching row exists and INSERT otherwise. The routines share the
 * form's connection con, the command field urunSQLProcess, the progress bar, the counter label and
 * the guncelVeriVarmi flag, so overlapping runs would overwrite one another's command and progress
 * display. After an import the data file is deleted, and isInsideDownloadFolder limits which
 * server-named paths may be removed.
 */
using System;
using System.Windows.Forms;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        //#################### ADD FROM SERVER FUNCTIONS ################################
        private static bool isInsideDownloadFolder(string relativePath)
        {
            // GetFullPath resolves ".." segments, so the prefix test runs on the real resolved
            // location.
            string folder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "downloadedData/");
            string target = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + relativePath);
            // The folder path keeps its trailing separator, so a sibling such as downloadedDataOld
            // fails the prefix test, and the length check rejects the folder itself. Example: a
            // server name "../x.json" becomes "downloadedData/../x.txt", which resolves to the
            // base directory and returns false.
            return target.Length > folder.Length && target.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Imports payment records. With an empty localFileAddress it asks the server for the
        /// paymentList file. Otherwise it reads the given path, skips the server call and later
        /// deletes that path, treating it as relative to the application base directory.
        /// </summary>
        private async Task downloadPaymentList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Müşteri ödeme bilgileri kontrol ediliyor...", default(Color));
            progressBar1.Value = 0;

            // Taken once before the loop, so every row written in this run carries the same update
            // date and time.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            var rfl = new requestForList();
            rfl.firma_id = this.globalFirmaID;
            rfl.appKey = this.appKey;
            rfl.version = this.allFunction.version;
            rfl.type = "paymentList";

            string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                responseJSON = await this.ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                // JObject.Parse throws on a reply that is not a JSON object, and the exception
                // leaves this method before any row is touched.
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                // A local path takes priority. From the server, the array is fetched only when
                // status is true, so a false status leaves the array null, skips the database work
                // and still reaches the cleanup below.
                if (localFileAddress.Length > 0)
                    responseChildrenData = await this.allFunction.getDataFileFromDirectory(localFileAddress);
                else if (responseData["status"].Value<bool>() == true)
                    responseChildrenData = await this.allFunction.getDataFile(responseData["fileAdress"].ToString());

                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    // Whether the connection is opened depends on what checkConnectionStatus
                    // returns for con, and the close after the loop tests the same call, so the
                    // two checks have to stay in step.
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    // guncelVeriVarmi is a form-wide flag that these routines set to true and
                    // never clear.
                    if (guncellenecekVeriSayisi > 0) guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;

                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet müşteri ödemesi " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), default(Color));

                    foreach (JToken childData in responseChildrenData)
                    {
                        // Each field is read with ToString on the indexer result. A record missing
                        // one of these keys gets null from the indexer, so the call throws and
                        // ends the import partway, with earlier rows already written.
                        string musteri_adi = childData["customerName"].ToString();
                        string odeme_tipi = childData["paymentType"].ToString();
                        string odeme_notu = childData["paymentNote"].ToString();
                        string tutar = childData["amount"].ToString();
                        string islem_sifresi = childData["pHash"].ToString();
                        string tarih = childData["date"].ToString();
                        string saat = childData["time"].ToString();
                        string durum = childData["paymentStatus"].ToString();
                        string personel_id = childData["staffID"].ToString();

                        // A payment is identified by date, time and islem_sifresi together: a row
                        // matching all three is updated, and otherwise a new row is inserted.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT odeme_id FROM odemeler WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@tarih", tarih);
                        adptr.SelectCommand.Parameters.AddWithValue("@saat", saat);
                        adptr.SelectCommand.Parameters.AddWithValue("@islem_sifresi", islem_sifresi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // urunSQLProcess is a form field, so each row replaces the previous
                            // command. The UPDATE sets guncelleme to '1' and stamps this run's
                            // date and time, while tarih, saat and islem_sifresi stay as they are
                            // because they form the match key.
                            urunSQLProcess = new SqlCommand("UPDATE odemeler SET musteri_adi=@musteri_adi,odeme_tipi=@odeme_tipi,tutar=@tutar,odeme_notu=@odeme_notu,durum=@durum,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat,personel_id=@personel_id WHERE tarih=@tarih AND saat=@saat AND islem_sifresi=@islem_sifresi", con);
                        }
                        else
                        {
                            // The INSERT stores guncelleme as 1 with the same run timestamp, so
                            // new and updated rows carry the same markers.
                            urunSQLProcess = new SqlCommand("INSERT INTO odemeler (musteri_adi,tutar,odeme_tipi,odeme_notu,tarih,saat,durum,guncelleme,guncelleme_tarih,guncelleme_saat,islem_sifresi,personel_id) VALUES(@musteri_adi,@tutar,@odeme_tipi,@odeme_notu,@tarih,@saat,@durum,1,@simdiTarih,@simdiSaat,@islem_sifresi,@personel_id)", con);
                        }

                        // Both statements use all eleven parameters below, so one binding block
                        // serves either branch.
                        urunSQLProcess.Parameters.Add("@musteri_adi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@musteri_adi"].Value = musteri_adi;
                        urunSQLProcess.Parameters.Add("@odeme_tipi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@odeme_tipi"].Value = odeme_tipi;
                        urunSQLProcess.Parameters.Add("@odeme_notu", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@odeme_notu"].Value = odeme_notu;
                        urunSQLProcess.Parameters.Add("@tutar", SqlDbType.Float);
                        // The amount is the only value converted before binding, as a Float
                        // through convertStringToFloat. Every other field goes in as VarChar text,
                        // including the date and time strings.
                        urunSQLProcess.Parameters["@tutar"].Value = allFunction.convertStringToFloat(tutar);
                        urunSQLProcess.Parameters.Add("@islem_sifresi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@islem_sifresi"].Value = islem_sifresi;
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@tarih"].Value = tarih;
                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@saat"].Value = saat;
                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@durum"].Value = durum;
                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;
                        urunSQLProcess.Parameters.Add("@personel_id", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@personel_id"].Value = personel_id;
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        // The counter and bar move only when the statement touched a row, but sira
                        // advances every time, so a row that changed nothing leaves a gap instead
                        // of holding the count back. Example with 8 records: the third gives
                        // (3*100)/8 = 37 by integer division, and the eighth gives exactly 100.
                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet müşteri ödemesi sunucudan indirildi.", default(Color));
                    if (!allFunction.checkConnectionStatus(con)) con.Close();
                }

                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>() == true)
                {
                    // The server reports the file name. The copy on disk is looked for under the
                    // download folder with a .txt extension, e.g. "a.json" becomes
                    // "downloadedData/a.txt".
                    string downloadedFile = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                    // A name that resolves outside downloadedData leaves localFileAddress empty.
                    // The deletion below then tests the base directory itself, which File.Exists
                    // reports as false, so nothing is removed.
                    if (isInsideDownloadFolder(downloadedFile)) localFileAddress = downloadedFile;
                }

                // Deletion runs whether or not any rows were imported, as long as the outer check
                // passed. In the local case the file passed in is removed after reading, and with
                // a false server status the empty path deletes nothing.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Imports customers with type customerList, following the same local-file and cleanup
        /// rules as the payment import, but it matches rows by customer name alone.
        /// </summary>
        private async Task downloadCustomerList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Müşteri bilgileri kontrol ediliyor...", default(Color));
            progressBar1.Value = 0;

            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();

            var rfl = new requestForList();
            rfl.firma_id = this.globalFirmaID;
            rfl.appKey = this.appKey;
            rfl.version = this.allFunction.version;
            rfl.type = "customerList";

            string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);
            string responseJSON = "";

            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                responseJSON = await this.ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                if (localFileAddress.Length > 0)
                    responseChildrenData = await this.allFunction.getDataFileFromDirectory(localFileAddress);
                else if (responseData["status"].Value<bool>() == true)
                    responseChildrenData = await this.allFunction.getDataFile(responseData["fileAdress"].ToString());

                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    if (guncellenecekVeriSayisi > 0) guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;

                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet müşteri bilgisi " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), default(Color));

                    foreach (JToken childData in responseChildrenData)
                    {
                        string musteri_adi = childData["customerName"].ToString();
                        string telefon = childData["phone"].ToString();
                        string adres = childData["address"].ToString();
                        string musteri_notu = childData["customerNote"].ToString();
                        string musteri_limit = childData["debtLimit"].ToString();
                        string vergi_dairesi = childData["taxOffice"].ToString();
                        string vergi_no = childData["taxNo"].ToString();
                        string iskonto = childData["discount"].ToString();
                        string fiyat_turu = childData["priceType"].ToString();

                        // TOP 1 only answers whether the name exists. The UPDATE that follows
                        // matches every row with that name, so duplicate names in the table all
                        // receive the incoming values.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP 1 musteri_adi FROM musteriler WHERE musteri_adi=@musteri_adi", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@musteri_adi", musteri_adi);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // musteri_adi is the match key and is not among the SET columns, so a
                            // customer arriving under a changed name is inserted as a new row
                            // instead of updating the old one.
                            urunSQLProcess = new SqlCommand("UPDATE musteriler SET telefon=@telefon,adres=@adres,musteri_notu=@musteri_notu,musteri_limit=@musteri_limit,vergi_dairesi=@vergi_dairesi,vergi_no=@vergi_no,iskonto=@iskonto,fiyat_turu=@fiyat_turu,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE musteri_adi=@musteri_adi", con);
                        }
                        else
                        {
                            urunSQLProcess = new SqlCommand("INSERT INTO musteriler (musteri_adi,telefon,adres,musteri_notu,musteri_limit,guncelleme,guncelleme_tarih,guncelleme_saat,vergi_dairesi,vergi_no,iskonto,fiyat_turu) VALUES(@musteri_adi,@telefon,@adres,@musteri_notu,@musteri_limit,1,@simdiTarih,@simdiSaat,@vergi_dairesi,@vergi_no,@iskonto,@fiyat_turu)", con);
                        }

                        // All values, including the limit and discount, are bound with
                        // AddWithValue as strings. Any conversion to the column types therefore
                        // happens in SQL Server when the statement runs, whereas the payment
                        // amount is converted in code first.
                        urunSQLProcess.Parameters.AddWithValue("@musteri_adi", musteri_adi);
                        urunSQLProcess.Parameters.AddWithValue("@telefon", telefon);
                        urunSQLProcess.Parameters.AddWithValue("@adres", adres);
                        urunSQLProcess.Parameters.AddWithValue("@musteri_notu", musteri_notu);
                        urunSQLProcess.Parameters.AddWithValue("@musteri_limit", musteri_limit);
                        urunSQLProcess.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                        urunSQLProcess.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                        urunSQLProcess.Parameters.AddWithValue("@vergi_dairesi", vergi_dairesi);
                        urunSQLProcess.Parameters.AddWithValue("@vergi_no", vergi_no);
                        urunSQLProcess.Parameters.AddWithValue("@iskonto", iskonto);
                        urunSQLProcess.Parameters.AddWithValue("@fiyat_turu", fiyat_turu);
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet müşteri bilgisi sunucudan indirildi.", default(Color));
                    if (!allFunction.checkConnectionStatus(con)) con.Close();
                }

                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>() == true)
                {
                    string downloadedFile = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                    if (isInsideDownloadFolder(downloadedFile)) localFileAddress = downloadedFile;
                }

                // An imported local file is deleted here too, even when it held no records.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Imports product categories with type categoryList, keyed by kate_id_uni. The sales page
        /// is converted to an integer, and the dates and times are bound as SQL date and time
        /// types.
        /// </summary>
        private async Task downloadCategories(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Ürün grubu bilgileri kontrol ediliyor...", default(Color));
            progressBar1.Value = 0;

            string simdiTarih = allFunction.getNowDate();
            // Unlike the other two imports, these strings are bound below as SqlDbType.Date and
            // SqlDbType.Time, so their format must be one those types accept.
            string simdiSaat = allFunction.getNowTime();

            var rfl = new requestForList();
            rfl.firma_id = this.globalFirmaID;
            rfl.appKey = this.appKey;
            rfl.version = this.allFunction.version;
            rfl.type = "categoryList";

            string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);
            string responseJSON = "";

            JObject responseData = null;

            if (localFileAddress.Length == 0)
            {
                responseJSON = await this.ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
                responseData = JObject.Parse(responseJSON);
            }

            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                if (localFileAddress.Length > 0)
                    responseChildrenData = await this.allFunction.getDataFileFromDirectory(localFileAddress);
                else if (responseData["status"].Value<bool>() == true)
                    responseChildrenData = await this.allFunction.getDataFile(responseData["fileAdress"].ToString());

                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    if (allFunction.checkConnectionStatus(con)) con.Open();
                    if (guncellenecekVeriSayisi > 0) guncelVeriVarmi = true;

                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;

                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet kategori bilgisi " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."), default(Color));

                    foreach (JToken childData in responseChildrenData)
                    {
                        string kate_id_uni = childData["categoryID"].ToString();
                        string ust_kategori_id = childData["mainCategoryID"].ToString();
                        string kategori_adi = childData["categoryName"].ToString();
                        int satis_sayfasi = allFunction.convertStringToInteger(childData["salesPage"].ToString());
                        string tarih = childData["date"].ToString();
                        string saat = childData["time"].ToString();
                        string durum = childData["categoryStatus"].ToString();

                        // Existence is tested on kate_id_uni, the key the UPDATE matches on, so a
                        // category that comes again with another date or time updates its row.
                        SqlDataAdapter adptr = new SqlDataAdapter("SELECT kategori_id FROM kategoriler WHERE kate_id_uni=@kate_id_uni", con);
                        adptr.SelectCommand.Parameters.AddWithValue("@kate_id_uni", kate_id_uni);
                        DataSet ds = new DataSet();
                        adptr.Fill(ds, "icerik");
                        int urunVarMi = ds.Tables["icerik"].Rows.Count;
                        if (urunVarMi > 0)
                        {
                            // The UPDATE leaves tarih and saat unchanged. They are bound for both
                            // branches but only the INSERT reads them, so a category keeps its
                            // first stored date and time.
                            urunSQLProcess = new SqlCommand("UPDATE kategoriler SET kategori_adi=@kategori_adi,ust_kategori_id=@ust_kategori_id,durum=@durum,satis_sayfasi=@satis_sayfasi,guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE kate_id_uni=@kate_id_uni", con);
                        }
                        else
                        {
                            // A new category stores the record's own date and time alongside this
                            // run's timestamp.
                            urunSQLProcess = new SqlCommand("INSERT INTO kategoriler (kate_id_uni,ust_kategori_id,kategori_adi,durum,tarih,saat,guncelleme,guncelleme_tarih,guncelleme_saat,satis_sayfasi) VALUES(@kate_id_uni,@ust_kategori_id,@kategori_adi,@durum,@tarih,@saat,1,@simdiTarih,@simdiSaat,@satis_sayfasi)", con);
                        }

                        urunSQLProcess.Parameters.Add("@kate_id_uni", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@kate_id_uni"].Value = kate_id_uni;
                        urunSQLProcess.Parameters.Add("@ust_kategori_id", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@ust_kategori_id"].Value = ust_kategori_id;
                        urunSQLProcess.Parameters.Add("@kategori_adi", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@kategori_adi"].Value = kategori_adi;
                        // Date and time text goes into Date and Time parameters and is converted
                        // when the command executes. A value that does not parse fails at
                        // ExecuteNonQuery and stops the loop with earlier rows already written.
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.Date);
                        urunSQLProcess.Parameters["@tarih"].Value = tarih;
                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.Time);
                        urunSQLProcess.Parameters["@saat"].Value = saat;
                        urunSQLProcess.Parameters.Add("@durum", SqlDbType.VarChar);
                        urunSQLProcess.Parameters["@durum"].Value = durum;
                        // satis_sayfasi holds the integer that convertStringToInteger produced
                        // from salesPage, bound as Int instead of text.
                        urunSQLProcess.Parameters.Add("@satis_sayfasi", SqlDbType.Int);
                        urunSQLProcess.Parameters["@satis_sayfasi"].Value = satis_sayfasi;
                        urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.Date);
                        urunSQLProcess.Parameters["@simdiTarih"].Value = simdiTarih;
                        urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.Time);
                        urunSQLProcess.Parameters["@simdiSaat"].Value = simdiSaat;
                        int rowsAffected = urunSQLProcess.ExecuteNonQuery();

                        if (rowsAffected > 0)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                        }
                        sira++;
                    }
                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet kategori bilgisi sunucudan indirildi.", default(Color));
                    if (!allFunction.checkConnectionStatus(con)) con.Close();
                }

                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>() == true)
                {
                    string downloadedFile = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                    if (isInsideDownloadFolder(downloadedFile)) localFileAddress = downloadedFile;
                }

                // Cleanup works as in the other two imports: the server file or the local file is
                // removed after the run, and an empty or rejected path removes nothing.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }
    }
}
