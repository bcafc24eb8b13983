/*
 * Moves pending rows from six local tables (personel_kisisel_bilgiler, odemeler,
 * musteriler_alacak_odeme, giderler, gelirler and firmalar_borc_odeme) to the server, one batch
 * per call. Every method runs the same steps: select at most dataCount rows with guncelleme=0 in
 * ascending key order, copy each column into a parallel string array on a requestForList,
 * serialize it to JSON, and hand it to allFunction.JsonToTextFileAsync with a .txt and a .zip
 * path. Only when that returns true are the sent keys passed to
 * allFunction.gonderilenleriIsaretle. The methods share the form's con connection, dataCount,
 * globalFirmaID, appKey and the guncelVeriVarmi flag, and report progress through
 * entegrasyonDetayYaz. None of them reads another's results.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Management;
using System.Security.Cryptography;
using System.Drawing;
using Spire.Pdf;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Drawing;
using Hugin.POS.CompactPrinter.FP300;
using System.Net.Http;
using System.IO.Compression;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Uploads one batch of pending personel_kisisel_bilgiler rows, ordered and flagged by
        /// personel_id. It is the only upload here with no date or time columns, so every value,
        /// resim included, is sent as the plain ToString of its column.
        /// </summary>
        private async Task uploadStaffInformationList()
        {
            // Each upload resets label35 to black and the progress bar to 0 before doing anything
            // else, so a batch starts from a cleared display.
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Personel kişisel bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            // con is opened only when checkConnectionStatus returns true, and the closing step at
            // the end of the method tests the negated result. The two checks form a pair, so if
            // one changes, change the other with it.
            if (allFunction.checkConnectionStatus(con))
            {
                con.Open();
            }
            // dataCount is concatenated into the SQL as the TOP count, so it caps the batch.
            // guncelleme=0 picks the pending rows, and the ascending personel_id order makes each
            // run take the lowest pending ids first. The loop below reads columns by position, so
            // this column list and the GetValue indexes must change together.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " personel_id,kimlik_no,telefon,adres,kan_grubu,aranacak_kisi,gorevi,baslangic_maasi,guncel_maasi,iban,diger,resim FROM personel_kisisel_bilgiler WHERE guncelleme=0 ORDER BY personel_id ASC", con);
            System.Data.DataSet ds = new System.Data.DataSet();
            // Fill loads the rows into a table named icerik. SqlDataAdapter.Fill opens a closed
            // connection for the call and closes it again, so the read works whichever way the
            // open step went.
            adptr.Fill(ds, "icerik");
            // toplamkayit is never more than dataCount. For example, with dataCount 500 and 120
            // pending rows, it is 120. That gives every array 120 slots.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet personel kişisel bilgisi sunucuya aktarılıyor.");
                // The envelope fields identify the firm, the app key, the client version and the
                // list type. type also becomes part of both file names below.
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "staffInformationList";
                // There is one array per column, each of length toplamkayit. Slot i of every array
                // holds row i, so the arrays stay aligned by index and the JSON carries columns
                // rather than row objects.
                rfl.personel_idler = new string[toplamkayit];
                rfl.kimlik_nolar = new string[toplamkayit];
                rfl.telefonlar = new string[toplamkayit];
                rfl.adresler = new string[toplamkayit];
                rfl.kan_grublari = new string[toplamkayit];
                rfl.aranacak_kisiler = new string[toplamkayit];
                rfl.gorevler = new string[toplamkayit];
                rfl.baslangic_maaslar = new string[toplamkayit];
                rfl.guncel_maaslar = new string[toplamkayit];
                rfl.ibanlar = new string[toplamkayit];
                rfl.digerler = new string[toplamkayit];
                rfl.resimler = new string[toplamkayit];
                // guncelVeriVarmi is set as soon as pending rows are found, before the upload
                // runs. This method never sets it back, so it remains true even when the upload
                // returns false.
                guncelVeriVarmi = true;
                // The counter text starts at 0 of toplamkayit. Nothing in these upload methods
                // advances it afterwards.
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    //rows
                    System.Data.DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.kimlik_nolar[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.telefonlar[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.adresler[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.kan_grublari[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.aranacak_kisiler[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.gorevler[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.baslangic_maaslar[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.guncel_maaslar[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.ibanlar[i] = kayit.ItemArray.GetValue(9).ToString();
                    rfl.digerler[i] = kayit.ItemArray.GetValue(10).ToString();
                    rfl.resimler[i] = kayit.ItemArray.GetValue(11).ToString();
                }
                // The .txt and .zip paths get suffixes from two separate RandomString(10) calls,
                // so the two names do not share a suffix. For this type a name has the form
                // BaseDirectory +
                // downloadedData/<globalFirmaID>-<appKey>-staffInformationList-<suffix>.txt.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                // The same requestForList class carries arrays for all six uploads. Each method
                // fills only its own arrays and serializes with the ignoreNullJSON settings.
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // The method awaits here with con still in the state set above. The flag step
                // afterwards reuses the same connection.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                // When the result is false, nothing is flagged here. The same rows still match
                // guncelleme=0 and are selected again on the next run.
                if (requestResult)
                {
                    // Only the rows whose personel_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "personel_kisisel_bilgiler", "personel_id", rfl.personel_idler);
                }
                // This message is written on both outcomes of requestResult, so the log line alone
                // does not show whether rows were flagged.
                entegrasyonDetayYaz(toplamkayit + " adet personel kişisel bilgisi sunucuya aktarıldı.");
            }
            // This mirrors the open step at the start by testing the negated result of the same
            // check.
            if (!allFunction.checkConnectionStatus(con))
            {
                con.Close();
            }
        }
        /// <summary>
        /// Uploads one batch of pending customer payments (odemeler), in ascending islem_sifresi
        /// order. It follows the same read, package, upload and flag steps as the staff upload.
        /// islem_sifresi is the key that ties the flag step back to the rows that were sent.
        /// </summary>
        private async Task uploadPaymentList()
        {
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Ödemeler bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
            {
                con.Open();
            }
            // The TOP count and the ascending islem_sifresi order define the batch. With dataCount
            // 200 and 350 pending rows, this run takes the 200 lowest keys; once those are
            // flagged, and if no new rows arrive, the next run takes the remaining 150.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " musteri_adi,odeme_tipi,tutar,odeme_notu,tarih,saat,durum,islem_sifresi,personel_id FROM odemeler WHERE guncelleme=0 ORDER BY islem_sifresi ASC", con);
            System.Data.DataSet ds = new System.Data.DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet müşteri ödeme bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "paymentList";
                // There are nine arrays for nine columns. personel_idler is filled here as well,
                // but only islem_sifreleri is used by the flag step.
                rfl.musteri_adlari = new string[toplamkayit];
                rfl.odeme_tipleri = new string[toplamkayit];
                rfl.tutarlar = new string[toplamkayit];
                rfl.odeme_notlari = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.personel_idler = new string[toplamkayit];
                guncelVeriVarmi = true;
                // The count shown covers only this table's batch, replacing whatever an earlier
                // upload wrote to the same label.
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    //rows
                    System.Data.DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.musteri_adlari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.odeme_tipleri[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.tutarlar[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.odeme_notlari[i] = kayit.ItemArray.GetValue(3).ToString();
                    // tarih and saat, at positions 4 and 5, go through convertDateToService and
                    // convertTimeToService instead of a plain ToString. Every other column is sent
                    // as its ToString.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(4).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(5).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(6).ToString();
                    // islem_sifresi at position 7 is the value later passed to
                    // gonderilenleriIsaretle. It must come from the same column the query filters
                    // on and orders by.
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(8).ToString();
                }
                // For this method the names end in -paymentList-<suffix>.txt and .zip under
                // downloadedData in the application base directory.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "odemeler", "islem_sifresi", rfl.islem_sifreleri);
                }
                entegrasyonDetayYaz(toplamkayit + " adet müşteri ödeme bilgisi sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
            {
                con.Close();
            }
        }
        /// <summary>
        /// Uploads one batch of pending musteriler_alacak_odeme rows, ordered and flagged by
        /// islem_sifresi, through the same read, package, upload and flag steps. Its type column is
        /// sent in turler and alacak_notu in alacak_notlari, while tarih and saat are converted for
        /// the service.
        /// </summary>
        private async Task uploadReceivablesList()
        {
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Müşteri alacak bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
            {
                con.Open();
            }
            // There are eight columns here. Position 1 is type, read into turler, and position 7
            // islem_sifresi is the flag key.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " musteri_adi,type,tutar,alacak_notu,tarih,saat,durum,islem_sifresi FROM musteriler_alacak_odeme WHERE guncelleme=0 ORDER BY islem_sifresi ASC", con);
            System.Data.DataSet ds = new System.Data.DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet müşteri alacak bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "receivablesList";
                // musteri_adlari, tutarlar, tarihler, saatler, durumlar and islem_sifreleri are
                // the same array fields uploadPaymentList fills. Each call builds its own
                // requestForList, so the two never share values.
                rfl.musteri_adlari = new string[toplamkayit];
                rfl.turler = new string[toplamkayit];
                rfl.tutarlar = new string[toplamkayit];
                rfl.alacak_notlari = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    //rows
                    System.Data.DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.musteri_adlari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.turler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.tutarlar[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.alacak_notlari[i] = kayit.ItemArray.GetValue(3).ToString();
                    // Positions 4 and 5 are converted, just as in the payment upload, because both
                    // SELECT lists place tarih and saat there.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(4).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(5).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(7).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // Only a true result leads to flagging. On false, these rows stay pending for a
                // later call.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "musteriler_alacak_odeme", "islem_sifresi", rfl.islem_sifreleri);
                }
                entegrasyonDetayYaz(toplamkayit + " adet müşteri alacak bilgisi sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
            {
                con.Close();
            }
        }
        /// <summary>
        /// Uploads pending giderler rows keyed by islem_sifresi. gider_adi is sent in the bilgiler
        /// array, which uploadPaymentDebtList also uses for its bilgi column. gg_tur_id is sent in
        /// gg_tur_idler.
        /// </summary>
        private async Task uploadExpenseList()
        {
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Giderler bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
            {
                con.Open();
            }
            // tarih and saat sit at positions 3 and 4 here, one earlier than in odemeler, because
            // this list has no note column. The loop indexes follow this order.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " gider_adi,tutar,odeme_tipi,tarih,saat,durum,islem_sifresi,gg_tur_id FROM giderler WHERE guncelleme=0 ORDER BY islem_sifresi ASC", con);
            System.Data.DataSet ds = new System.Data.DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet gider bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "expenseList";
                rfl.bilgiler = new string[toplamkayit];
                rfl.tutarlar = new string[toplamkayit];
                rfl.odeme_tipleri = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                // gg_tur_idler is filled from the last position, 7, and is shared in name with the
                // income upload.
                rfl.gg_tur_idler = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    //rows
                    System.Data.DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.bilgiler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.tutarlar[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.odeme_tipleri[i] = kayit.ItemArray.GetValue(2).ToString();
                    // These converted columns are positions 3 and 4. Moving a column in the SELECT
                    // above would hand a different value to the converters.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(3).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(4).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.gg_tur_idler[i] = kayit.ItemArray.GetValue(7).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // The flag key array passed on success is islem_sifreleri, filled from position 6
                // of this SELECT.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "giderler", "islem_sifresi", rfl.islem_sifreleri);
                }
                entegrasyonDetayYaz(toplamkayit + " adet gider bilgisi sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
            {
                con.Close();
            }
        }
        /// <summary>
        /// Uploads pending gelirler rows. The SELECT list matches uploadExpenseList position for
        /// position, with gelir_adi in place of gider_adi, sent in gelir_adlari. This method leaves
        /// label35's color as it is and resets only the progress bar.
        /// </summary>
        private async Task uploadIncomeList()
        {
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Gelirler bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
            {
                con.Open();
            }
            // With dataCount 50 and 10 pending rows, TOP returns all 10 and toplamkayit is 10.
            // With 0 pending rows, the whole upload block is skipped and only the connection check
            // runs.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " gelir_adi,tutar,odeme_tipi,tarih,saat,durum,islem_sifresi,gg_tur_id FROM gelirler WHERE guncelleme=0 ORDER BY islem_sifresi ASC", con);
            System.Data.DataSet ds = new System.Data.DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet gelir bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "incomeList";
                rfl.gelir_adlari = new string[toplamkayit];
                rfl.tutarlar = new string[toplamkayit];
                rfl.odeme_tipleri = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.gg_tur_idler = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    //rows
                    System.Data.DataRow kayit = ds.Tables["icerik"].Rows[i];
                    // Index 0 is gelir_adi. Indexes 1 to 7 line up with the expense upload's loop.
                    rfl.gelir_adlari[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.tutarlar[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.odeme_tipleri[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(3).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(4).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.gg_tur_idler[i] = kayit.ItemArray.GetValue(7).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // The JSON here carries gelir_adlari instead of bilgiler. The upload call and its
                // bool handling are the same as in the other methods.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "gelirler", "islem_sifresi", rfl.islem_sifreleri);
                }
                // This message appears on both outcomes of the upload call.
                entegrasyonDetayYaz(toplamkayit + " adet gelir bilgisi sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
            {
                con.Close();
            }
        }
        /// <summary>
        /// Uploads pending firmalar_borc_odeme rows with nine columns, flagged by islem_sifresi.
        /// firmalar_id comes first and odeme_tipi last, so odeme_tipleri is filled from position 8
        /// here, while it comes from position 1 or 2 in the other uploads.
        /// </summary>
        private async Task uploadPaymentDebtList()
        {
            label35.ForeColor = System.Drawing.Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Firmalar ödeme-borç bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
            {
                con.Open();
            }
            // bilgi and tur go into bilgiler and turler, the same arrays the expense and
            // receivables uploads use for gider_adi and type.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " firmalar_id,bilgi,tur,tutar,tarih,saat,durum,islem_sifresi,odeme_tipi FROM firmalar_borc_odeme WHERE guncelleme=0 ORDER BY islem_sifresi ASC", con);
            System.Data.DataSet ds = new System.Data.DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet firma borç ve ödeme bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "paymentDebtList";
                // firmalar_idleri is filled only by this upload, from position 0.
                rfl.firmalar_idleri = new string[toplamkayit];
                rfl.bilgiler = new string[toplamkayit];
                rfl.turler = new string[toplamkayit];
                rfl.tutarlar = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.odeme_tipleri = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    //rows
                    System.Data.DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.firmalar_idleri[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.bilgiler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.turler[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.tutarlar[i] = kayit.ItemArray.GetValue(3).ToString();
                    // Positions 4 and 5 hold tarih and saat here, after firmalar_id, bilgi, tur
                    // and tutar.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(4).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(5).ToString());
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(6).ToString();
                    // islem_sifresi at position 7 is the key handed to gonderilenleriIsaretle
                    // after a successful upload. odeme_tipi follows it at position 8.
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.odeme_tipleri[i] = kayit.ItemArray.GetValue(8).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose islem_sifresi went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "firmalar_borc_odeme", "islem_sifresi", rfl.islem_sifreleri);
                }
                // As in the other uploads, this line is logged whether or not the rows were
                // flagged.
                entegrasyonDetayYaz(toplamkayit + " adet firma borç ve ödeme bilgisi sunucuya aktarıldı.");
            }
            // The close step tests the negated connection check, matching the open at the start of
            // this method.
            if (!allFunction.checkConnectionStatus(con))
            {
                con.Close();
            }
        }
    }
}
