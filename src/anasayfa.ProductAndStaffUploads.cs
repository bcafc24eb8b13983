/*
 * Uploads pending rows from the local SQL Server database to the server, one method per kind of
 * data: products, the company's user and profile record, quick-sale shelf lists, staff, and staff
 * permissions. Each method reads rows whose guncelleme flag is 0 and copies their columns into a
 * requestForList tagged with firma_id, appKey, version and a type string. It serializes that
 * object and hands it to allFunction.JsonToTextFileAsync, and only when that returns true does it
 * mark the rows as sent, so failed rows are read again on a later run. All methods share the
 * form's connection con, progressBar1, entegrasyonDetayYaz and, in most cases, label35. Each opens
 * con only when checkConnectionStatus returns true and closes it only when it returns false.
 */
using System;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using Hugin.POS.CompactPrinter.FP300;
using Newtonsoft.Json;
using System.Data;
using Newtonsoft.Json.Linq;
using Spire.Pdf;
using System.Media;
using System.Drawing.Printing;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        public async Task uploadProductList()
        {
            // Progress starts from zero for this step. Nothing in this method advances it
            // afterwards.
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Ürünler bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));
            // The connection is opened only when checkConnectionStatus reports true. The matching
            // close at the end runs only when it reports false, so the pair depends on that
            // helper's meaning staying the same.
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            // dataCount caps the batch, and ORDER BY urun_barkodu keeps it stable. For example,
            // with dataCount 500 and 1200 pending rows, this run sends the first 500 barcodes;
            // once they are flagged, the next run starts at the 501st. The column order here fixes
            // every ItemArray index used below, so inserting or moving a column shifts all of
            // them.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " urun_barkodu,urun_adi,fiyat,adet,kdv,satis_sayfa,birim_alis,durum,mensei,fiyat_degisim_tarihi,kategori_id,fiyat_2,satis_sayfa_sira,stok_kodu,urun_aciklama,satis_birim,satis_birim_2,alis_birim,birim_id,varyant_kodu from urunler WHERE guncelleme=0 ORDER BY urun_barkodu ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "urun");
            // This row count sizes every array below. When it is 0, no request is built and the
            // method only runs the connection close check.
            int toplamkayit = ds.Tables["urun"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet ürün bilgisi sunucuya aktarılıyor.", default(Color));
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.type = "productList";
                rfl.version = allFunction.version;
                // Every array gets one slot per row, and index i in each array describes the same
                // product. The receiver can only pair the values by position, so all arrays must
                // stay the same length and be filled with the same i.
                rfl.urun_barkodlari = new string[toplamkayit];
                rfl.urun_adlari = new string[toplamkayit];
                rfl.birim_alislar = new string[toplamkayit];
                rfl.fiyatlar = new string[toplamkayit];
                rfl.adetler = new string[toplamkayit];
                rfl.kdvler = new string[toplamkayit];
                rfl.satis_sayfalar = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.menseiler = new string[toplamkayit];
                rfl.fiyat_degisim_tarihleri = new string[toplamkayit];
                rfl.kate_id_uniler = new string[toplamkayit];
                rfl.fiyat_2_leri = new string[toplamkayit];
                rfl.satis_sayfa_siralari = new string[toplamkayit];
                rfl.stok_kodlari = new string[toplamkayit];
                rfl.urun_aciklamalari = new string[toplamkayit];
                rfl.satis_birimler = new string[toplamkayit];
                rfl.satis_birimler_2 = new string[toplamkayit];
                rfl.alis_birimler = new string[toplamkayit];
                rfl.birimler = new string[toplamkayit];
                rfl.varyant_kodlari = new string[toplamkayit];
                // guncelVeriVarmi records that this run found data. The counter label shows 0 out
                // of the batch size and is not advanced inside this method.
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    // A NULL column comes back as DBNull, whose ToString is an empty string.
                    // Nullable columns therefore travel as "" rather than being left out.
                    DataRow kayit = ds.Tables["urun"].Rows[i];
                    string urun_barkodu = kayit.ItemArray.GetValue(0).ToString();
                    string urun_adi = kayit.ItemArray.GetValue(1).ToString();
                    // Price, quantity, VAT and purchase cost pass through a decimal, which keeps
                    // every digit, and back to a string. Their text is then whatever
                    // decimal.ToString gives under the current culture, not the raw database text.
                    decimal fiyat = allFunction.convertStringToDecimal(kayit.ItemArray.GetValue(2).ToString());
                    decimal adet = allFunction.convertStringToDecimal(kayit.ItemArray.GetValue(3).ToString());
                    decimal kdv = allFunction.convertStringToDecimal(kayit.ItemArray.GetValue(4).ToString());
                    string satis_sayfa = kayit.ItemArray.GetValue(5).ToString();
                    decimal birim_alis = allFunction.convertStringToDecimal(kayit.ItemArray.GetValue(6).ToString());
                    string durum = kayit.ItemArray.GetValue(7).ToString();
                    string mensei = kayit.ItemArray.GetValue(8).ToString();
                    // The change date is the only product column reformatted through
                    // convertDateToService. All other text columns are sent exactly as ToString
                    // gives them.
                    string fiyat_degisim_tarihi = allFunction.convertDateToService(kayit.ItemArray.GetValue(9).ToString());
                    string kategori_id = kayit.ItemArray.GetValue(10).ToString();
                    // fiyat_2 is sent as raw column text and does not go through
                    // convertStringToDecimal like fiyat. The two prices may therefore be formatted
                    // differently in the request.
                    string fiyat_2 = kayit.ItemArray.GetValue(11).ToString();
                    string satis_sayfa_sira = kayit.ItemArray.GetValue(12).ToString();
                    string stok_kodu = kayit.ItemArray.GetValue(13).ToString();
                    string urun_aciklama = kayit.ItemArray.GetValue(14).ToString();
                    string satis_birim = kayit.ItemArray.GetValue(15).ToString();
                    string satis_birim_2 = kayit.ItemArray.GetValue(16).ToString();
                    string alis_birim = kayit.ItemArray.GetValue(17).ToString();
                    string birim_id = kayit.ItemArray.GetValue(18).ToString();
                    string varyant_kodu = kayit.ItemArray.GetValue(19).ToString();

                    rfl.urun_barkodlari[i] = urun_barkodu;
                    rfl.urun_adlari[i] = urun_adi;
                    rfl.birim_alislar[i] = birim_alis.ToString();
                    rfl.fiyatlar[i] = fiyat.ToString();
                    rfl.adetler[i] = adet.ToString();
                    rfl.kdvler[i] = kdv.ToString();
                    rfl.satis_sayfalar[i] = satis_sayfa;
                    rfl.kate_id_uniler[i] = kategori_id;
                    rfl.durumlar[i] = durum;
                    rfl.menseiler[i] = mensei;
                    rfl.fiyat_degisim_tarihleri[i] = fiyat_degisim_tarihi;
                    rfl.fiyat_2_leri[i] = fiyat_2;
                    rfl.satis_sayfa_siralari[i] = satis_sayfa_sira;
                    rfl.stok_kodlari[i] = stok_kodu;
                    rfl.urun_aciklamalari[i] = urun_aciklama;
                    rfl.satis_birimler[i] = satis_birim;
                    rfl.satis_birimler_2[i] = satis_birim_2;
                    rfl.alis_birimler[i] = alis_birim;
                    rfl.birimler[i] = birim_id;
                    rfl.varyant_kodlari[i] = varyant_kodu;
                }
                // Logs the same count message as before the loop, now after the arrays are filled.
                entegrasyonDetayYaz(toplamkayit + " adet ürün bilgisi sunucuya aktarılıyor.", default(Color));
                // The .txt and .zip names each call RandomString(10) separately. They share the
                // firma_id-appKey-type prefix but differ in the random tail, e.g.
                // 5-abc-productList-<10 chars>.txt next to 5-abc-productList-<other 10 chars>.zip
                // under downloadedData.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                // Only the fields this method set are meaningful. Unset arrays from other request
                // types stay null and are serialized according to ignoreNullJSON.
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // When this returns false nothing is flagged. The same rows stay at guncelleme=0
                // and are selected again on the next run.
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose urun_barkodu went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "urunler", "urun_barkodu", rfl.urun_barkodlari);
                }
                // This completion message is written whether requestResult was true or false.
                entegrasyonDetayYaz(toplamkayit + " adet ürün bilgisi sunucuya aktarıldı.", default(Color));
            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
        }
        // kullanıcı bilgisi gönderiliyor
        private async Task uploadUserInformation()
        {
            // Sends one firm's account and profile data. It takes the first pending row of uye and
            // the first of uye_bilgileri for globalFirmaID and combines them into one
            // userInformation request.
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Kullanıcı bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));
            // Date and time are captured before the upload. The flag update therefore stamps the
            // time the run started, not the time the upload finished.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            requestForList rfl = new requestForList();
            string sqlWord = "SELECT ad,soyad,firma,parola,sifreli_parola FROM uye WHERE firma_id=@firma_id AND guncelleme='0'";
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            SqlDataAdapter adptr = new SqlDataAdapter(sqlWord, con);
            adptr.SelectCommand.Parameters.AddWithValue("@firma_id", globalFirmaID);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "urun");
            // This count covers uye only. The uye_bilgileri count is added to it further down.
            int listelenenToplamKayit = ds.Tables["urun"].Rows.Count;
            // The header fields are set before either row check, so they are present even when
            // only one of the two tables has pending data.
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "userInformation";
            if (listelenenToplamKayit > 0)
            {
                entegrasyonDetayYaz("Üyelik bilgileri sunucuya aktarılıyor.", default(Color));
                // Only the first row is read even if the query returns more. Any extra rows are
                // still flagged by the firma_id-wide UPDATE after a successful upload.
                DataRow kayit = ds.Tables["urun"].Rows[0];
                rfl.ad = kayit.ItemArray.GetValue(0).ToString();
                rfl.soyad = kayit.ItemArray.GetValue(1).ToString();
                rfl.firma = kayit.ItemArray.GetValue(2).ToString();
                rfl.parola = kayit.ItemArray.GetValue(3).ToString();
                rfl.sifreli_parola = kayit.ItemArray.GetValue(4).ToString();
            }
            sqlWord = "SELECT tam_adi,ilce,terazi_baslangic,terazi_sonraki,fis_boyut,fiste_kdv,adres,oto_urun_ekleme,fis_aciklama,firma_logo,para_birimi,doviz_kur,stok_durum FROM uye_bilgileri WHERE firma_id=@firma_id AND guncelleme='0'";
            adptr = new SqlDataAdapter(sqlWord, con);
            adptr.SelectCommand.Parameters.AddWithValue("@firma_id", globalFirmaID);
            ds = new DataSet();
            adptr.Fill(ds, "urun");
            // The connection is closed before the upload. It is reopened at the flag step only
            // when the upload succeeded.
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
            if (ds.Tables["urun"].Rows.Count > 0)
            {
                DataRow kayit = ds.Tables["urun"].Rows[0];
                rfl.tam_ad = kayit.ItemArray.GetValue(0).ToString();
                rfl.ilce = kayit.ItemArray.GetValue(1).ToString();
                rfl.terazi_baslangic = kayit.ItemArray.GetValue(2).ToString();
                rfl.terazi_sonraki = kayit.ItemArray.GetValue(3).ToString();
                rfl.fis_boyut = kayit.ItemArray.GetValue(4).ToString();
                rfl.fiste_kdv = kayit.ItemArray.GetValue(5).ToString();
                rfl.adres = kayit.ItemArray.GetValue(6).ToString();
                rfl.oto_urun_ekleme = kayit.ItemArray.GetValue(7).ToString();
                rfl.fis_aciklama = kayit.ItemArray.GetValue(8).ToString();
                rfl.firma_logo = kayit.ItemArray.GetValue(9).ToString();
                rfl.para_birimi = kayit.ItemArray.GetValue(10).ToString();
                rfl.doviz_kur = kayit.ItemArray.GetValue(11).ToString();
                rfl.stok_durum = kayit.ItemArray.GetValue(12).ToString();
            }
            // The two counts are summed. For example, 0 pending uye rows and 1 pending
            // uye_bilgileri row give 1, so the request is sent carrying only the profile fields
            // while ad, soyad and the password fields stay unset.
            listelenenToplamKayit += ds.Tables["urun"].Rows.Count;
            if (listelenenToplamKayit > 0)
            {
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    // Both UPDATEs filter on firma_id alone. Every row of this firm in
                    // uye_bilgileri and uye gets guncelleme='1' and the captured date and time,
                    // including rows in a table that had nothing pending.
                    SqlCommand sqlUyeGuncelle = new SqlCommand("UPDATE uye_bilgileri SET guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE firma_id=@firma_id", con);
                    sqlUyeGuncelle.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                    sqlUyeGuncelle.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                    sqlUyeGuncelle.Parameters.AddWithValue("@firma_id", globalFirmaID);
                    sqlUyeGuncelle.ExecuteNonQuery();
                    // Reuses the variable for the second table. It gets new parameter objects with
                    // the same three values.
                    sqlUyeGuncelle = new SqlCommand("UPDATE uye SET guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE firma_id=@firma_id", con);
                    sqlUyeGuncelle.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                    sqlUyeGuncelle.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                    sqlUyeGuncelle.Parameters.AddWithValue("@firma_id", globalFirmaID);
                    sqlUyeGuncelle.ExecuteNonQuery();
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
            }
        }
        // raf bilgisi gönder
        private async Task uploadShelfInformation()
        {
            // Sends the four quick-sale shelf list values. They come from the first pending row of
            // reyon_adlari.
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Satış hızlı ürün liste bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            requestForList rfl = new requestForList();
            // Unlike the user query, there is no firma_id filter. Any pending row in the table
            // qualifies.
            string sqlWord = "SELECT liste_1,liste_2,liste_3,liste_4 FROM reyon_adlari WHERE guncelleme='0'";
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            SqlDataAdapter adptr = new SqlDataAdapter(sqlWord, con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "urun");
            int listelenenToplamKayit = ds.Tables["urun"].Rows.Count;
            // The connection is closed right after reading. The rows are already in ds, so the
            // upload works without an open connection.
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
            if (listelenenToplamKayit > 0)
            {
                entegrasyonDetayYaz("Satış hızlı ürün ekle liste bilgileri sunucuya aktarılıyor.", default(Color));
                // firma_id, appKey, version and type are set only in this branch. When no row is
                // pending, no request is built at all.
                DataRow kayit = ds.Tables["urun"].Rows[0];
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "shelfInformation";
                rfl.liste_1 = kayit.ItemArray.GetValue(0).ToString();
                rfl.liste_2 = kayit.ItemArray.GetValue(1).ToString();
                rfl.liste_3 = kayit.ItemArray.GetValue(2).ToString();
                rfl.liste_4 = kayit.ItemArray.GetValue(3).ToString();
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // This UPDATE has no WHERE clause, so after a successful upload every row of
                    // reyon_adlari is marked sent and stamped. The command is built before the
                    // connection is reopened; the connection only has to be open at
                    // ExecuteNonQuery.
                    SqlCommand sqlReyonGuncelle = new SqlCommand("UPDATE reyon_adlari SET guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat", con);
                    sqlReyonGuncelle.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                    sqlReyonGuncelle.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    sqlReyonGuncelle.ExecuteNonQuery();
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                }
            }
        }
        // personel listesi bilgisi sunucuya gönder
        private async Task uploadStaffList()
        {
            // Sends up to dataCount pending staff records in one staffList request. They are
            // matched by position across parallel arrays, as with products.
            entegrasyonDetayYaz("Personel bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));
            progressBar1.Value = 0;
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            // This is batched like products: up to dataCount pending staff rows, ordered by
            // personel_id. The flag step below marks the personel_id values that were sent.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " personel_id,personel_adi,personel_kodu,personel_parola,personel_sifreli_parola,durum,tarih,saat,islem_sifresi FROM personeller WHERE guncelleme=0 ORDER BY personel_id ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            // A count of 0 skips the whole request and leaves only the close check.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet personel bilgisi sunucuya aktarılıyor.", default(Color));
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "staffList";
                // One slot per staff row. The same i in every array is the same person.
                rfl.personel_idler = new string[toplamkayit];
                rfl.personel_adlari = new string[toplamkayit];
                rfl.personel_kodlari = new string[toplamkayit];
                rfl.personel_parolalar = new string[toplamkayit];
                rfl.personel_sifreli_parolalar = new string[toplamkayit];
                rfl.durumlar = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                // The data flag is raised and the counter label is reset for this batch. Progress
                // is not advanced here.
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    // personel_id is kept as text. The same array is later passed to
                    // gonderilenleriIsaretle as the list of keys to flag.
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.personel_adlari[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.personel_kodlari[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.personel_parolalar[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.personel_sifreli_parolalar[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.durumlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    // Date and time are the only staff columns reformatted, through
                    // convertDateToService and convertTimeToService. The rest are sent as stored.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(6).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(7).ToString());
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(8).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose personel_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "personeller", "personel_id", rfl.personel_idler);
                }
                // Written regardless of whether the upload returned true.
                entegrasyonDetayYaz(toplamkayit + " adet personel bilgisi sunucuya aktarıldı.", default(Color));
            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
        }
        // personel yetki listesi bilgisi sunucuya gönder
        private async Task uploadStaffAuthList()
        {
            // Sends up to dataCount pending permission rows as staffAuthList. It also sets the
            // final success text in label35.
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Personel yetkileri bilgisi sunucuya aktarılmak için kontrol ediliyor.", default(Color));
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            // ISNULL supplies defaults for the permission columns. A NULL in firmalar through
            // maks_iskonto becomes 0, and a NULL in maks_iskonto_turu, gunluk_rapor,
            // tarihsel_rapor or raporda_kar becomes 1. For example, a NULL raporda_kar is sent as
            // "1". The first five columns have no default, so a NULL there is sent as "".
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " personel_id," +
                                                      "musteri," +
                                                      "urun_ekle_guncelle," +
                                                      "urun_sil," +
                                                      "islem_sifresi," +
                                                      "ISNULL(firmalar, 0 )," +
                                                      "ISNULL(gelir_giderler, 0 )," +
                                                      "ISNULL(alis_faturasi, 0 )," +
                                                      "ISNULL(alis_faturasi_ekleme, 0 )," +
                                                      "ISNULL(satis_iskonto, 0 )," +
                                                      "ISNULL(maks_iskonto, 0 )," +
                                                      "ISNULL(maks_iskonto_turu, 1 )," +
                                                      "ISNULL(gunluk_rapor, 1 )," +
                                                      "ISNULL(tarihsel_rapor, 1 )," +
                                                      "ISNULL(raporda_kar, 1 ) " +
                                                      "FROM personel_yetkileri WHERE guncelleme=0 ORDER BY personel_id ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet personel yetki bilgisi sunucuya aktarılıyor.", default(Color));
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "staffAuthList";
                // The arrays are declared in a different order from the SELECT columns. The
                // mapping is fixed only by the GetValue indexes in the loop.
                rfl.personel_idler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                rfl.firmalarlar = new string[toplamkayit];
                rfl.musteriler = new string[toplamkayit];
                rfl.urun_ekle_guncelleler = new string[toplamkayit];
                rfl.urun_siller = new string[toplamkayit];
                rfl.gelir_giderlerler = new string[toplamkayit];
                rfl.alis_faturalar = new string[toplamkayit];
                rfl.alis_faturasi_eklemeler = new string[toplamkayit];
                rfl.satis_iskontolar = new string[toplamkayit];
                rfl.maks_iskontolar = new string[toplamkayit];
                rfl.maks_iskonto_turleri = new string[toplamkayit];
                rfl.gunluk_raporlar = new string[toplamkayit];
                rfl.tarihsel_raporlar = new string[toplamkayit];
                rfl.raporda_karlar = new string[toplamkayit];
                // As in the other batched uploads, the flag is raised and the counter label starts
                // at 0 out of this batch size.
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.musteriler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.urun_ekle_guncelleler[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.urun_siller[i] = kayit.ItemArray.GetValue(3).ToString();
                    // islem_sifresi is column 4 in the SELECT, between urun_sil and the ISNULL
                    // columns. Its index is 4 even though its array is declared second.
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(4).ToString();
                    // Indexes 5 to 14 follow the ISNULL list in order, from firmalar through
                    // raporda_kar.
                    rfl.firmalarlar[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.gelir_giderlerler[i] = kayit.ItemArray.GetValue(6).ToString();
                    rfl.alis_faturalar[i] = kayit.ItemArray.GetValue(7).ToString();
                    rfl.alis_faturasi_eklemeler[i] = kayit.ItemArray.GetValue(8).ToString();
                    rfl.satis_iskontolar[i] = kayit.ItemArray.GetValue(9).ToString();
                    rfl.maks_iskontolar[i] = kayit.ItemArray.GetValue(10).ToString();
                    rfl.maks_iskonto_turleri[i] = kayit.ItemArray.GetValue(11).ToString();
                    rfl.gunluk_raporlar[i] = kayit.ItemArray.GetValue(12).ToString();
                    rfl.tarihsel_raporlar[i] = kayit.ItemArray.GetValue(13).ToString();
                    rfl.raporda_karlar[i] = kayit.ItemArray.GetValue(14).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                if (requestResult)
                {
                    // Only the rows whose personel_id went into the file are flagged. A row that
                    // became pending while the file was sent stays pending for the next run.
                    allFunction.gonderilenleriIsaretle(con, "personel_yetkileri", "personel_id", rfl.personel_idler);
                }
            }
            // This success text and green colour are set unconditionally: with no pending rows it
            // reports a total of 0, and it is also shown when the upload returned false.
            label35.Text = "Entegrasyon işlemi başarıyla tamamlandı. Toplam " + toplamkayit + " adet veri entegre edildi.";
            label35.ForeColor = Color.Green;
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
        }
    }
}
