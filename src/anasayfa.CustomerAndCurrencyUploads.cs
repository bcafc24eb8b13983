/*
 * Holds the integration steps and a few menu handlers of the main form. Each upload method reads
 * at most dataCount pending rows from one local table and copies each column into a parallel
 * string array on a requestForList, keyed by a type string. It then serializes that object to JSON
 * and hands it to JsonToTextFileAsync with a .txt and a .zip path under downloadedData. Only on a
 * true result are the sent rows marked through gonderilenleriIsaretle, or, for staff sessions,
 * deleted. downloadDailyCurrency goes the other way: it fetches one currency row from the server
 * and inserts it into gunluk_kur. All steps share the form's connection con, progressBar1, the
 * guncellenecek_veri_sayisi label and the guncelVeriVarmi flag.
 */
using System;
using System.Data;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Net.Http;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using PdfSharp.Pdf;
using Spire.Pdf;
using System.Drawing.Printing;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Sends one batch of unsent customers (guncelleme=0), ordered by name, and marks them as
        /// sent on success. Rows beyond dataCount stay at guncelleme=0 and go out in a later run.
        /// For example, with dataCount 100 and 250 pending rows, three runs are needed.
        /// </summary>
        private async Task uploadCustomerList()
        {
            // Resets the label colour and the progress bar so this step starts from a neutral
            // display.
            label35.ForeColor = Color.Black;
            progressBar1.Value=0;
            entegrasyonDetayYaz("Müşteri bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            // The connection is opened only when checkConnectionStatus reports true, and the
            // method closes it at the end only when it reports false. Every step in this file uses
            // the same pair of checks around con.
            if (this.allFunction.checkConnectionStatus(this.con))
                this.con.Open();

            // The SELECT column order fixes the ItemArray indexes used in the loop below. Adding
            // or reordering a column here means renumbering every GetValue call.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + this.dataCount.ToString() + " musteri_adi,telefon,adres,musteri_notu,musteri_limit,vergi_dairesi,vergi_no,iskonto,fiyat_turu FROM musteriler WHERE guncelleme=0 ORDER BY musteri_adi ASC", this.con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");


            // An empty result skips the request entirely, so no file is written and no row is
            // flagged.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet müşteri bilgisi sunucuya aktarılıyor.");
                // Only the customer arrays are filled on this request, next to the common identity
                // fields. The other list fields of requestForList are left unset for this type.
                requestForList rfl = new requestForList();
                rfl.firma_id = this.globalFirmaID;
                rfl.appKey = this.appKey;
                rfl.version = this.allFunction.version;
                rfl.type = "customerList";
                // Each array is sized to the row count, so index i in every array refers to the
                // same database row.
                rfl.musteri_adlari = new string[toplamkayit];
                rfl.telefonlar = new string[toplamkayit];
                rfl.adresler = new string[toplamkayit];
                rfl.musteri_notlari = new string[toplamkayit];
                rfl.musteri_limitler = new string[toplamkayit];
                rfl.vergi_daireleri = new string[toplamkayit];
                rfl.vergi_nolari = new string[toplamkayit];
                rfl.iskontolar = new string[toplamkayit];
                rfl.fiyat_turleri = new string[toplamkayit];
                // Set to true whenever a batch is non-empty. Nothing in this file resets it.
                guncelVeriVarmi = true;
                // Shows the count as "0 / N" before the loop. For 37 rows it reads "0 / 37", and
                // nothing here advances the numerator for this step.
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();
                for (Int32 i = 0; i < toplamkayit; i++)
                {

                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    // ToString on a NULL column gives an empty string, because
                    // DBNull.Value.ToString() returns "". NULLs therefore reach the server as
                    // empty strings rather than failing.
                    rfl.musteri_adlari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.telefonlar[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.adresler[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.musteri_notlari[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.musteri_limitler[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.vergi_daireleri[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.vergi_nolari[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.iskontolar[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.fiyat_turleri[i] = kayit.ItemArray.GetValue(8).ToString();
                }


                // The two paths call RandomString separately, so the .txt and .zip names need not
                // share a suffix. Both are built from the firm id, the app key and the request
                // type.
                String jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                String zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                // ignoreNullJSON is passed so the serializer uses the form's shared settings for
                // the fields this type leaves unset.
                string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);




                // The JSON is handed over together with both paths. Sent rows are marked only when
                // this returns true, so a failed upload leaves every row pending for a retry.
                bool requestResult = await this.allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // The customer name column is the key used to flag the sent rows, and the
                    // names collected in the loop are the values.
                    this.allFunction.gonderilenleriIsaretle(this.con, "musteriler", "musteri_adi", rfl.musteri_adlari);

                }
                // This message is written whether or not requestResult was true. Only the flagging
                // depends on the result.
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet müşteri bilgisi sunucuya aktarıldı.");
            }
            if (!this.allFunction.checkConnectionStatus(this.con))
                this.con.Close();

        }

        /// <summary>
        /// Pulls the daily exchange-rate row from the server and stores it in gunluk_kur, stamped
        /// with the local date and time of the insert. Nothing is inserted when the server answers
        /// with a false status.
        /// </summary>
        private async Task downloadDailyCurrency()
        {
            progressBar1.Value = 0;


            // The request carries only the identity fields and the type "dailyCurrencyList". No
            // list arrays are set.
            requestForList rfl = new requestForList();
            rfl.firma_id = this.globalFirmaID;
            rfl.appKey = this.appKey;
            rfl.version = this.allFunction.version;
            rfl.type = "dailyCurrencyList";


            // sira counts inserted rows and guncellenecekVeriSayisi is the expected total. With
            // one row expected, the bar goes straight to 100.
            int sira = 0;
            int guncellenecekVeriSayisi = 1;
            string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);
            // The JSON request is posted to generalServiceProcess.php through ServerCommunication.
            // The reply must be a JSON object with a boolean "status", and on success a
            // "fileAdress".
            string responseJSON = await this.ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");
            JObject responseData = JObject.Parse(responseJSON);
            if ((bool)responseData["status"])
            {
                // getDataFile turns the file named by fileAdress into a JArray. The rates are read
                // from its first element only.
                JArray responseDataArray = await this.allFunction.getDataFile(responseData["fileAdress"].ToString());
                // The NAME.txt that getDataFile extracted is removed, as the other download steps do.
                string downloadedFile = "downloadedData/" + System.IO.Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                if (isInsideDownloadFolder(downloadedFile)) System.IO.File.Delete(AppDomain.CurrentDomain.BaseDirectory + downloadedFile);
                // responseData is reused to hold the first downloaded element. From here on it no
                // longer refers to the server's status reply.
                responseData = (JObject)responseDataArray[0];
                // Each currency value is read as a string through the JToken indexer, so a missing
                // key in the element would fail at ToString.
                string kur_tarih = responseData["currencyDate"].ToString();
                string TRY = responseData["TRY"].ToString();
                string USD = responseData["USD"].ToString();
                string EUR = responseData["EUR"].ToString();
                string GBP = responseData["GBP"].ToString();
                string CHF = responseData["CHF"].ToString();
                string JPY = responseData["JPY"].ToString();
                string AZN = responseData["AZN"].ToString();
                string RUB = responseData["RUB"].ToString();
                string SAR = responseData["SAR"].ToString();
                string GEL = responseData["GEL"].ToString();
                string IQD = responseData["IQD"].ToString();
                string IRR = responseData["IRR"].ToString();
                // The command is built before the connection check. That is fine because it only
                // needs an open connection at ExecuteNonQuery.
                SqlCommand urunSQLProcess = new SqlCommand("INSERT INTO gunluk_kur (kur_tarih,TRY,USD,EUR,GBP,CHF,JPY,AZN,RUB,SAR,GEL,IQD,IRR,tarih,saat) VALUES(@kur_tarih,@TRY,@USD,@EUR,@GBP,@CHF,@JPY,@AZN,@RUB,@SAR,@GEL,@IQD,@IRR,@simdiTarih,@simdiSaat)", this.con);

                // Every rate is passed as a string parameter through AddWithValue. Any conversion
                // to the column types happens on the SQL Server side.
                urunSQLProcess.Parameters.AddWithValue("@kur_tarih", kur_tarih);
                urunSQLProcess.Parameters.AddWithValue("@TRY", TRY);
                urunSQLProcess.Parameters.AddWithValue("@USD", USD);
                urunSQLProcess.Parameters.AddWithValue("@EUR", EUR);
                urunSQLProcess.Parameters.AddWithValue("@GBP", GBP);
                urunSQLProcess.Parameters.AddWithValue("@CHF", CHF);
                urunSQLProcess.Parameters.AddWithValue("@JPY", JPY);
                urunSQLProcess.Parameters.AddWithValue("@AZN", AZN);
                urunSQLProcess.Parameters.AddWithValue("@RUB", RUB);
                urunSQLProcess.Parameters.AddWithValue("@SAR", SAR);
                urunSQLProcess.Parameters.AddWithValue("@GEL", GEL);
                urunSQLProcess.Parameters.AddWithValue("@IQD", IQD);
                urunSQLProcess.Parameters.AddWithValue("@IRR", IRR);
                // tarih and saat record when this client inserted the row, not the server's
                // currencyDate.
                urunSQLProcess.Parameters.AddWithValue("@simdiTarih", this.allFunction.getNowDate());
                urunSQLProcess.Parameters.AddWithValue("@simdiSaat", this.allFunction.getNowTime());
                // The connection must be opened before ExecuteNonQuery. Without this check the
                // insert would run on a closed connection and throw.
                if (this.allFunction.checkConnectionStatus(this.con))
                    this.con.Open();
                urunSQLProcess.ExecuteNonQuery();
                if (!this.allFunction.checkConnectionStatus(this.con))
                    this.con.Close();
                sira = sira + 1;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira.ToString() + " / " + guncellenecekVeriSayisi.ToString();
                // Integer progress: with sira 1 and guncellenecekVeriSayisi 1 this gives 1*100/1 =
                // 100.
                progressBar1.Value = ((sira * 100) / guncellenecekVeriSayisi);
                if (!this.allFunction.checkConnectionStatus(this.con))
                    this.con.Close();

            }


        }
        /// <summary>
        /// Uploads one batch of user-entered rates from gunluk_kur_uye where guncelleme is '0',
        /// ordered by islem_sifresi. On success it flags the sent rows by that column.
        /// </summary>
        private async Task uploadUserCurrencyList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Kur bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (this.allFunction.checkConnectionStatus(this.con))
                this.con.Open();

            // The column order here fixes indexes 0 to 15 used below. kur_tarih is 0, the twelve
            // currencies are 1 to 12, tarih is 13, saat is 14 and islem_sifresi is 15.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + this.dataCount.ToString() + " kur_tarih,TRY,USD,EUR,GBP,CHF,JPY,AZN,RUB,SAR,GEL,IQD,IRR,tarih,saat,islem_sifresi FROM gunluk_kur_uye WHERE guncelleme='0' ORDER BY islem_sifresi ASC", this.con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");


            // With no pending rows nothing is built or sent, and only the open/close checks run.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet kur bilgisi sunucuya aktarılıyor.");
                // The request carries the sixteen per-row arrays and the type "userCurrencyList".
                requestForList rfl = new requestForList();
                rfl.firma_id = this.globalFirmaID;
                rfl.appKey = this.appKey;
                rfl.version = this.allFunction.version;
                rfl.type = "userCurrencyList";

                rfl.kur_tarihler = new string[toplamkayit];
                rfl.TRYler = new string[toplamkayit];
                rfl.USDler = new string[toplamkayit];
                rfl.EURlar = new string[toplamkayit];
                rfl.GBPler = new string[toplamkayit];
                rfl.CHFler = new string[toplamkayit];
                rfl.JPYler = new string[toplamkayit];
                rfl.AZNler = new string[toplamkayit];
                rfl.RUBler = new string[toplamkayit];
                rfl.SARlar = new string[toplamkayit];
                rfl.GEller = new string[toplamkayit];
                rfl.IQDler = new string[toplamkayit];
                rfl.IRRler = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();
                for (Int32 i = 0; i < toplamkayit; i++)
                {

                    DataRow kayit = ds.Tables["icerik"].Rows[i];


                    // Both date columns (indexes 0 and 13) pass through convertDateToService, and
                    // the time column (index 14) through convertTimeToService. The rates are sent
                    // as their raw ToString text.
                    rfl.kur_tarihler[i] = this.allFunction.convertDateToService(kayit.ItemArray.GetValue(0).ToString());
                    rfl.TRYler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.USDler[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.EURlar[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.GBPler[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.CHFler[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.JPYler[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.AZNler[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.RUBler[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.SARlar[i] = kayit.ItemArray.GetValue(9).ToString();
                    rfl.GEller[i] = kayit.ItemArray.GetValue(10).ToString();
                    rfl.IQDler[i] = kayit.ItemArray.GetValue(11).ToString();
                    rfl.IRRler[i] = kayit.ItemArray.GetValue(12).ToString();
                    rfl.tarihler[i] = this.allFunction.convertDateToService(kayit.ItemArray.GetValue(13).ToString());
                    rfl.saatler[i] = this.allFunction.convertTimeToService(kayit.ItemArray.GetValue(14).ToString());
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(15).ToString();
                }


                // The file names follow the same firm, key, type and random-suffix pattern as the
                // other uploads.
                String jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                String zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);




                bool requestResult = await this.allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    this.allFunction.gonderilenleriIsaretle(this.con, "gunluk_kur_uye", "islem_sifresi", rfl.islem_sifreleri);

                }
                // Written after the attempt regardless of requestResult.
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet kur bilgisi sunucuya aktarıldı.");
            }
            if (!this.allFunction.checkConnectionStatus(this.con))
                this.con.Close();
        }

        /// <summary>
        /// Uploads one batch of payment types from odeme_tipleri where guncelleme is '0', ordered
        /// by odeme_tipi_id. On success the sent ids are flagged.
        /// </summary>
        private async Task uploadPaymentTypeList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Ödeme tipi bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (this.allFunction.checkConnectionStatus(this.con))
                this.con.Open();

            // ItemArray indexes follow this column order: id 0, name 1, kasa_tipi 2, durum 3,
            // islem_sifresi 4.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + this.dataCount.ToString() + " odeme_tipi_id,odeme_tipi_adi,kasa_tipi,durum,islem_sifresi FROM odeme_tipleri WHERE guncelleme='0' ORDER BY odeme_tipi_id ASC", this.con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");


            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet ödeme tipi bilgisi sunucuya aktarılıyor.");
                // Only the five payment-type arrays are set on this request, under the type
                // "paymentTypeList".
                requestForList rfl = new requestForList();
                rfl.firma_id = this.globalFirmaID;
                rfl.appKey = this.appKey;
                rfl.version = this.allFunction.version;
                rfl.type = "paymentTypeList";


                rfl.odeme_tipi_idler = new string[toplamkayit];
                rfl.odeme_tipi_adlari = new string[toplamkayit];
                rfl.kasa_tipleri = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                // Marks the batch as non-empty in the shared flag, as the other uploads do.
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();
                for (Int32 i = 0; i < toplamkayit; i++)
                {

                    DataRow kayit = ds.Tables["icerik"].Rows[i];


                    rfl.odeme_tipi_idler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.odeme_tipi_adlari[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.kasa_tipleri[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(4).ToString();
                }


                // Each path call draws its own random suffix, as in the other uploads.
                String jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                String zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);




                // Rows are flagged only on a true result, so a failed upload resends the same
                // batch next time.
                bool requestResult = await this.allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose odeme_tipi_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    this.allFunction.gonderilenleriIsaretle(this.con, "odeme_tipleri", "odeme_tipi_id", rfl.odeme_tipi_idler);

                }
                // The completion message does not depend on the result of the upload.
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet ödeme tipi bilgisi sunucuya aktarıldı.");
            }
            if (!this.allFunction.checkConnectionStatus(this.con))
                this.con.Close();
        }

        /// <summary>
        /// Sends the oldest staff session rows by oturum_id and deletes them locally once the
        /// upload reports success. Unlike the other tables, personel_oturumlar has no guncelleme
        /// filter, so every row is a candidate.
        /// </summary>
        private async Task uploadStaffSessionList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Personel oturum bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (this.allFunction.checkConnectionStatus(this.con))
                this.con.Open();

            // The SELECT has no WHERE clause. The batch is simply the dataCount lowest oturum_id
            // values.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + this.dataCount.ToString() + " oturum_id,personel_id,token,process,description,products,tarih,saat FROM personel_oturumlar ORDER BY oturum_id ASC", this.con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");


            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet personel oturum kayıt bilgisi sunucuya aktarılıyor.");
                // The request carries eight arrays under the type "staffSessionList". tarih and
                // saat are sent as raw text here, without the convert helpers the other uploads
                // use.
                requestForList rfl = new requestForList();
                rfl.firma_id = this.globalFirmaID;
                rfl.appKey = this.appKey;
                rfl.version = this.allFunction.version;
                rfl.type = "staffSessionList";

                rfl.oturum_idler = new string[toplamkayit];
                rfl.personel_idler = new string[toplamkayit];
                rfl.tokens = new string[toplamkayit];
                rfl.processes = new string[toplamkayit];
                rfl.descriptions = new string[toplamkayit];
                rfl.products = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();
                for (Int32 i = 0; i < toplamkayit; i++)
                {

                    DataRow kayit = ds.Tables["icerik"].Rows[i];

                    rfl.oturum_idler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.tokens[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.processes[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.descriptions[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.products[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.tarihler[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.saatler[i] = kayit.ItemArray.GetValue(7).ToString();
                }


                // The file paths are built the same way as in the other uploads.
                String jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                String zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);




                bool requestResult = await this.allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
            {
                // The subquery takes the same toplamkayit lowest oturum_id values in the same
                // ascending order the SELECT used. For example, with 40 rows read, the 40 smallest
                // ids are deleted. The command is stored in the form's urunSQLProcess field rather
                // than a local.
                this.urunSQLProcess = new  SqlCommand("DELETE TOP (" + toplamkayit.ToString() + ") FROM personel_oturumlar WHERE oturum_id IN (SELECT TOP " + toplamkayit.ToString() + " oturum_id FROM personel_oturumlar ORDER BY oturum_id ASC)", this.con);
                // Relies on con having been opened at the start of the method. The deletion runs
                // before the close check below.
                this.urunSQLProcess.ExecuteNonQuery();

            }
            // This message is written whether or not the deletion ran.
            entegrasyonDetayYaz(toplamkayit.ToString() + " adet personel oturum kayıt bilgisi sunucuya aktarıldı.");
        }
            if (!this.allFunction.checkConnectionStatus(this.con))
                this.con.Close();
        }

        /// <summary>
        /// Writes its status line and runs the connection open/close checks. No query or request is
        /// made.
        /// </summary>
        private async Task uploadSalesOtherList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Satış diğer bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (this.allFunction.checkConnectionStatus(this.con))
                this.con.Open();

            if (!this.allFunction.checkConnectionStatus(this.con))
                this.con.Close();
        }

        /// <summary>
        /// Uploads one batch of categories from kategoriler where guncelleme=0, ordered by
        /// kate_id_uni. On success the sent rows are flagged by that column.
        /// </summary>
        private async Task uploadCategories()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Kategori bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            //Yeni Kategoriler Veritabanından Sunucuya veriler gönderiliyor.
            if (this.allFunction.checkConnectionStatus(this.con))
                this.con.Open();

            // Column order sets the indexes: kate_id_uni 0, ust_kategori_id 1, kategori_adi 2,
            // tarih 3, saat 4, durum 5, satis_sayfasi 6.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + this.dataCount.ToString() + " kate_id_uni,ust_kategori_id,kategori_adi,tarih,saat,durum,satis_sayfasi FROM kategoriler WHERE guncelleme=0 ORDER BY kate_id_uni ASC", this.con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");


            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet ürün grubu bilgisi sunucuya aktarılıyor.");
                // Seven category arrays are set on the request under the type "categoryList".
                requestForList rfl = new requestForList();
                rfl.firma_id = this.globalFirmaID;
                rfl.appKey = this.appKey;
                rfl.version = this.allFunction.version;
                rfl.type = "categoryList";
                rfl.kate_id_uniler = new string[toplamkayit];
                rfl.ust_kategori_idler = new string[toplamkayit];
                rfl.kategori_adlari = new string[toplamkayit];
                rfl.satis_sayfalari = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit.ToString();
                for (Int32 i = 0; i < toplamkayit; i++)
                {

                    // The arrays are allocated in a different order than they are filled. Only the
                    // index-to-column mapping in these assignments matters.
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.kate_id_uniler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.ust_kategori_idler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.kategori_adlari[i] = kayit.ItemArray.GetValue(2).ToString();
                    // Date and time go through the service converters, as in the user currency
                    // upload.
                    rfl.tarihler[i] = this.allFunction.convertDateToService(kayit.ItemArray.GetValue(3).ToString());
                    rfl.saatler[i] = this.allFunction.convertTimeToService(kayit.ItemArray.GetValue(4).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.satis_sayfalari[i] = kayit.ItemArray.GetValue(6).ToString();
                }


                // The txt and zip paths follow the shared naming pattern.
                String jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                String zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + this.globalFirmaID + "-" + this.appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, this.ignoreNullJSON);




                // Flagging depends on a true result, as in the other uploads.
                bool requestResult = await this.allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose kate_id_uni went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    this.allFunction.gonderilenleriIsaretle(this.con, "kategoriler", "kate_id_uni", rfl.kate_id_uniler);

                }
                // Reported after the attempt regardless of the result.
                entegrasyonDetayYaz(toplamkayit.ToString() + " adet ürün grubu bilgisi sunucuya aktarıldı.");
            }
            if (!this.allFunction.checkConnectionStatus(this.con))
                this.con.Close();

        }


        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Hands a URL to the shell with the firm id appended as the fid query value, so it
            // opens in the system's default handler.
            Process.Start("https://pos-vendor.example/redirectLicence?fid=" + this.globalFirmaID);

        }

        private void manüelYedekleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a new backup window each click, non-modally, so several can be open at once.
            yedekleme manuelYedekleme = new yedekleme();
            manuelYedekleme.Show();
        }

        private void button5_Click_1(object sender, EventArgs e)
        {
            // The button reuses the integration start handler with its own sender and event
            // arguments.
            this.entegrasyonBaslat(sender, e);
        }

        private void urunGruplariToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a new product groups window, non-modally, each time the menu item is used.
            urun_gruplari urunGrup = new urun_gruplari();
            urunGrup.Show();
        }

        private void tekliEtiketÜretToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The single-label window receives the current firm and staff ids through its
            // constructor.
            etiket_uret_tekli yeniEtiket = new etiket_uret_tekli(this.globalFirmaID,this.globalPersonelID);
            yeniEtiket.Show();
        }
    }


    

}
