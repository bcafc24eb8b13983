/*
 * Uploads unsent sales data in three fixed groups: sale headers, sale lines and extra sale
 * details. For each group it reads up to dataCount rows whose guncelleme flag is zero and copies
 * each column into parallel string arrays of a new request object. It then serializes that object
 * to JSON and passes it with two file paths to a helper; only when that helper returns true is a
 * second helper called with the sent keys for that table. All three groups share one SqlConnection
 * held by the instance, which is opened and closed around the run depending on a status helper. An
 * exception in one group skips the groups after it, while a false result from the helper does not.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Drawing.Printing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// The company and app key strings are set only in the constructor, so every upload call on one
    /// instance uses the same connection and the same identity values.
    /// </summary>
    class dataServices
    {
        /// <summary>
        /// Null until uploadSalesInfoList runs; each call replaces it with a fresh value from the
        /// helper before any serialization happens.
        /// </summary>
        JsonSerializerSettings ignoreNullJSON;

        /// <summary>
        /// Helper object whose members supply the connection, the serializer settings, the version
        /// string, the random name parts and every file and marking step used below.
        /// </summary>
        allClass allFunction = new allClass();
        /// <summary>
        /// Created once in the constructor and reused by every call; nothing in this class disposes
        /// it, and its open state is changed only inside uploadSalesInfoList.
        /// </summary>
        SqlConnection con;

        /// <summary>
        /// Copied from the constructor and written both into each request body and into each
        /// generated file name.
        /// </summary>
        string globalFirmaID = "";
        string appKey = "";

        /// <summary>
        /// Stores the two identity strings and asks the helper for the connection; this constructor
        /// does not call Open itself, so whether the connection starts open depends on connectToDB.
        /// </summary>
        public dataServices(string firma_id, string app_key)
        {
            globalFirmaID = firma_id;
            appKey = app_key;

            //SQL connection bilgileri
            con = allFunction.connectToDB();
        }

        //SATIŞ LİSTESİ YÜKLEME
        public async System.Threading.Tasks.Task uploadSalesInfoList(string salesCode, int dataCount)
        {

            // Fetched anew on each call, so the same settings object governs all three
            // serializations in this run.
            ignoreNullJSON = allFunction.ignoreNullJSON();

            // The connection is opened only when checkConnectionStatus returns true, and at the
            // end, also when a step throws, it is closed only when it returns false. Both checks
            // use the same helper, so changing what it returns changes both steps.
            if (allFunction.checkConnectionStatus(con))
            {
                // SqlConnection.Open throws InvalidOperationException when the connection is
                // already open, so this line only succeeds if the check returned true for a closed
                // connection.
                con.Open();
            }

            // The try starts after Open, so a failure while opening skips the finally block and
            // its close check.
            try
            {
                //#1
                // dataCount is put straight into the text as the TOP limit. For example, with 50 at
                // most the 50 newest un-uploaded headers are read, newest satis_kodu first, and older
                // ones wait for later calls.
                SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount.ToString() + " satis_kodu,adres_kefil,telefon,odeme_tipi,personel_id,uygulama,tarih,saat,musteri_adi,durum FROM satislar_bilgi WHERE guncelleme=0 ORDER BY satis_kodu DESC", con);
                // SqlDataAdapter.Fill opens a closed connection itself and closes it again
                // afterwards, while it leaves an open one open, so the query runs whichever state
                // the earlier check left.
                DataSet ds = new DataSet();
                adptr.Fill(ds, "satislar");
                // With dataCount at zero, TOP 0 returns no rows and no group sends anything; a
                // negative value makes the SQL text invalid, so Fill throws and the call ends
                // through the finally block.
                int toplamkayit = ds.Tables["satislar"].Rows.Count;
                if (toplamkayit > 0)
                {
                    // One new request object per group; only the fields set here and in the loop
                    // are non-null, and the serializer settings decide whether the many other null
                    // properties appear in the JSON.
                    var rfl = new requestForList();
                    rfl.firma_id = globalFirmaID;
                    rfl.appKey = appKey;
                    rfl.version = allFunction.version;
                    rfl.type = "salesInfoList";
                    rfl.satis_kodlari = new string[toplamkayit];
                    rfl.adres_kefiller = new string[toplamkayit];
                    rfl.telefonlar = new string[toplamkayit];
                    rfl.odeme_tipleri = new string[toplamkayit];
                    rfl.personel_idler = new string[toplamkayit];
                    rfl.uygulamalar = new string[toplamkayit];
                    rfl.tarihler = new string[toplamkayit];
                    rfl.saatler = new string[toplamkayit];
                    rfl.musteri_adlari = new string[toplamkayit];
                    rfl.durumlar = new string[toplamkayit];
                    // The arrays are parallel: index i in every array comes from row i, in the
                    // order of the DESC query. A null column yields DBNull, whose ToString is an
                    // empty string, so missing values are sent as empty text rather than null.
                    for (int i = 0; i < toplamkayit; i++)
                    {
                        DataRow kayit = ds.Tables["satislar"].Rows[i];
                        // GetValue indexes follow the column order of the SELECT list, so
                        // reordering the columns in the query text means changing these indexes
                        // too. In this group only the address and phone values are trimmed.
                        rfl.satis_kodlari[i] = kayit.ItemArray.GetValue(0).ToString();
                        rfl.adres_kefiller[i] = kayit.ItemArray.GetValue(1).ToString().Trim();
                        rfl.telefonlar[i] = kayit.ItemArray.GetValue(2).ToString().Trim();
                        rfl.odeme_tipleri[i] = kayit.ItemArray.GetValue(3).ToString();
                        rfl.personel_idler[i] = kayit.ItemArray.GetValue(4).ToString();
                        rfl.uygulamalar[i] = kayit.ItemArray.GetValue(5).ToString();
                        // Date and time go through helper conversions of their string forms; if
                        // these columns are DateTime values, ToString uses the current culture, so
                        // the helper input depends on the machine's culture.
                        rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(6).ToString());
                        rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(7).ToString());
                        rfl.musteri_adlari[i] = kayit.ItemArray.GetValue(8).ToString();
                        rfl.durumlar[i] = kayit.ItemArray.GetValue(9).ToString();
                    }
                    // Both paths sit under a downloadedData folder below the application base
                    // directory. RandomString is called separately for each, so the .txt and .zip
                    // names get different suffixes; with company 12 and key ab the text file is
                    // named like 12-ab-salesInfoList-followed by ten random characters and .txt.
                    string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                    string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                    string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                    // Task.Run starts the helper on the thread pool and GetAwaiter().GetResult()
                    // blocks this method until it finishes, rethrowing any exception directly
                    // rather than wrapped in an AggregateException.
                    bool requestResult = Task.Run(async () => await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath)).GetAwaiter().GetResult();
                    // Marking runs only on a true result; on false these rows keep their current
                    // guncelleme value, so unless something else changes them they are read again
                    // by the next call.
                    if (requestResult == true)
                    {
                        //Satış işlem başarıyla gerçekleşti, satış bilgilerini "yüklendi" olarak işaretle.
                        allFunction.gonderilenleriIsaretle(con, "satislar_bilgi", "satis_kodu", rfl.satis_kodlari);
                    }
                }
            
                //#2
                // dataCount limits sale lines, not sales, so one call may send only part of the lines
                // of the oldest sale it reaches.
                SqlDataAdapter adptr2 = new SqlDataAdapter("SELECT TOP " + dataCount + " satis_kodu,urun_barkodu,adet,birim_alis,birim_fiyat,toplam_tutar,durum,satis_sifresi FROM satislar WHERE guncelleme=0 ORDER BY satis_kodu DESC", con);
                // The string concatenation converts dataCount the same way as the explicit
                // ToString calls in the other two groups.
                DataSet ds2 = new DataSet();
                adptr2.Fill(ds2, "satislar_icerik");
                // Nothing here links this batch to the headers sent above, so lines are uploaded
                // whether or not their sale's header was sent in this call.
                int toplamkayit2 = ds2.Tables["satislar_icerik"].Rows.Count;
                if (toplamkayit2 > 0)
                {
                    // A fresh request object again, so arrays set by the first group, such as
                    // durumlar, do not carry over into this one.
                    var rfl = new requestForList();
                    rfl.firma_id = globalFirmaID;
                    rfl.appKey = appKey;
                    rfl.version = allFunction.version;
                    rfl.type = "salesContentList";
                    rfl.satis_kodlari = new string[toplamkayit2];
                    rfl.urun_barkodlari = new string[toplamkayit2];
                    rfl.adetler = new string[toplamkayit2];
                    rfl.birim_alislar = new string[toplamkayit2];
                    rfl.birim_fiyatlar = new string[toplamkayit2];
                    rfl.toplam_tutarlar = new string[toplamkayit2];
                    rfl.durumlar = new string[toplamkayit2];
                    rfl.satis_sifreleri = new string[toplamkayit2];
                    for (int i = 0; i < toplamkayit2; i++)
                    {
                        DataRow kayit = ds2.Tables["satislar_icerik"].Rows[i];
                        rfl.satis_kodlari[i] = kayit.ItemArray.GetValue(0).ToString();
                        rfl.urun_barkodlari[i] = kayit.ItemArray.GetValue(1).ToString();
                        rfl.adetler[i] = kayit.ItemArray.GetValue(2).ToString();
                        rfl.birim_alislar[i] = kayit.ItemArray.GetValue(3).ToString();
                        rfl.birim_fiyatlar[i] = kayit.ItemArray.GetValue(4).ToString();
                        rfl.toplam_tutarlar[i] = kayit.ItemArray.GetValue(5).ToString();
                        rfl.durumlar[i] = kayit.ItemArray.GetValue(6).ToString();
                        rfl.satis_sifreleri[i] = kayit.ItemArray.GetValue(7).ToString();
                    }
                    string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                    string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                    string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                    bool requestResult = Task.Run(async () => await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath)).GetAwaiter().GetResult();
                    // Lines are marked by satis_sifresi rather than satis_kodu, so each sent line
                    // is identified by its own column value; lines of the same sale that TOP cut
                    // off are not in the key array and stay unsent.
                    if (requestResult == true)
                    {
                        //Satış işlem başarıyla gerçekleşti, satış bilgilerini "yüklendi" olarak işaretle.
                        allFunction.gonderilenleriIsaretle(con, "satislar", "satis_sifresi", rfl.satis_sifreleri);
                    }
                }

                //#3
                // The extra details are read by their own TOP and ORDER BY, so the sales chosen here
                // need not be the same as those in the header or line groups.
                SqlDataAdapter adptr3 = new SqlDataAdapter("SELECT TOP " + dataCount.ToString() + " satis_kodu,iskonto_degeri,pos_komisyonu,diger_bilgiler FROM satislar_bilgi_diger WHERE guncelleme='0' ORDER BY satis_kodu DESC", con);
                // guncelleme is compared with the literal '0' here rather than the number 0 used
                // in the other two queries, so SQL Server converts between the types for the
                // comparison.
                DataSet ds3 = new DataSet();
                adptr3.Fill(ds3, "icerik");
                int toplamkayit3 = ds3.Tables["icerik"].Rows.Count;
                if (toplamkayit3 > 0)
                {
                    var rfl = new requestForList();
                    rfl.firma_id = globalFirmaID;
                    rfl.appKey = appKey;
                    rfl.version = allFunction.version;
                    rfl.type = "salesOtherList";
                    rfl.satis_kodlari = new string[toplamkayit3];
                    rfl.iskonto_degerleri = new string[toplamkayit3];
                    rfl.pos_komisyonlari = new string[toplamkayit3];
                    rfl.diger_bilgiler = new string[toplamkayit3];
                    for (int i = 0; i < toplamkayit3; i++)
                    {
                        DataRow kayit = ds3.Tables["icerik"].Rows[i];
                        rfl.satis_kodlari[i] = kayit.ItemArray.GetValue(0).ToString();
                        rfl.iskonto_degerleri[i] = kayit.ItemArray.GetValue(1).ToString();
                        rfl.pos_komisyonlari[i] = kayit.ItemArray.GetValue(2).ToString();
                        // Only diger_bilgiler is trimmed in this group; if the discount and
                        // commission columns are decimal values, their ToString form uses the
                        // current culture's decimal separator.
                        rfl.diger_bilgiler[i] = kayit.ItemArray.GetValue(3).ToString().Trim();
                    }
                    string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                    string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                    string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                    // This group awaits the helper directly, so the method can yield to its caller
                    // here, whereas the first two groups block until their helper finishes.
                    bool requestResult = await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath);
                    // Marking uses satis_kodu on satislar_bilgi_diger, with the codes from this
                    // group's own query, which may differ from the header codes sent above.
                    if (requestResult == true)
                    {
                        //Satış işlem başarıyla gerçekleşti, satış bilgilerini "yüklendi" olarak işaretle.
                        allFunction.gonderilenleriIsaretle(con, "satislar_bilgi_diger", "satis_kodu", rfl.satis_kodlari);
                    }
                }
            }
            finally
            {
                // There is no catch block, so after this check any exception from the queries, the
                // helpers or serialization still reaches whoever awaits the returned task.
                if(!allFunction.checkConnectionStatus(con))
                {
                    con.Close();
                }
            }

        }

        //REQUEST LISTESI
        private class requestForList
        {
            /// <summary>
            /// One shape serves every request type: this method fills only firma_id, appKey,
            /// version, type and the arrays of its group, and the type string names which group the
            /// arrays belong to.
            /// </summary>
            public string islem_sifresi { get; set; }
            public string firma_id { get; set; }
            /// <summary>
            /// Set to salesInfoList, salesContentList or salesOtherList below, and also placed in
            /// each file name between the app key and the random suffix.
            /// </summary>
            public string type { get; set; }
            public string type2 { get; set; }
            public string tarih { get; set; }
            public string saat { get; set; }
            public string durum { get; set; }
            public string urun_adi { get; set; }
            public string urun_barkodu { get; set; }
            public string fiyat { get; set; }
            public string birim_alis { get; set; }
            public string adet { get; set; }
            public string satis_sayfa { get; set; }
            public string kategori_id { get; set; }
            public string kdv { get; set; }
            public string birim_id { get; set; }
            public string mensei { get; set; }
            public string fiyat_degisim_tarihi { get; set; }
            public string fiyat_2 { get; set; }
            public string satis_sayfa_sira { get; set; }
            public string stok_kodu { get; set; }
            public string urun_aciklama { get; set; }
            public string personel_id { get; set; }
            public string personel_adi { get; set; }
            public string personel_kodu { get; set; }
            public string personel_parola { get; set; } //PC de bir sayfayla bağlantı kurulmayacağı için, hem şifreli hem de şifresiz parolayı buraya ekle.
            public string personel_sifreli_parola { get; set; }
            public string musteri_adi { get; set; }
            public string tutar { get; set; }
            public string odeme_tipi { get; set; }
            public string odeme_notu { get; set; }
            public string satis_kodu { get; set; }
            public string adres_kefil { get; set; }
            public string telefon { get; set; }
            public string uygulama { get; set; }
            public string satis_sifresi { get; set; }
            public string birim_fiyat { get; set; }
            public string toplam_tutar { get; set; }
            public string gelir_adi { get; set; }
            public string gider_adi { get; set; }
            public string musteri { get; set; }
            public string urun_ekle_guncelle { get; set; }
            public string urun_sil { get; set; }
            public string firmalar { get; set; }
            public string gelir_giderler { get; set; }
            public string alis_faturasi { get; set; }
            public string alis_faturasi_ekleme { get; set; }
            public string tur { get; set; }
            public string alacak_notu { get; set; }
            public string firmalar_id { get; set; }
            public string bilgi { get; set; }
            public string firma_adi { get; set; }
            public string ad { get; set; }
            public string soyad { get; set; }
            public string firma { get; set; }
            public string sehir { get; set; }
            public string parola { get; set; }
            public string sifreli_parola { get; set; }
            public string tam_ad { get; set; }
            public string adres { get; set; }
            public string ilce { get; set; }
            public string terazi_baslangic { get; set; }
            public string terazi_sonraki { get; set; }
            public string fis_boyut { get; set; }
            public string fiste_kdv { get; set; }
            public string oto_urun_ekleme { get; set; }
            public string fis_aciklama { get; set; }
            public string firma_logo { get; set; }
            public string doviz_kur { get; set; }
            /// <summary>
            /// Filled from the instance's appKey, and version from the helper, on every request
            /// built here.
            /// </summary>
            public string appKey { get; set; }
            public string version { get; set; }
            public string stok_durum { get; set; }
            public string fatura_no { get; set; }
            public string fatura_tarih { get; set; }
            public string irsaliye_no { get; set; }
            public string belge_no { get; set; }
            public string sevk_tarihi { get; set; }
            public string fatura_notu { get; set; }
            public string birim_fiyati { get; set; }
            public string iskonto { get; set; }
            public string iskonto_2 { get; set; }
            public string iskonto_3 { get; set; }
            public string iskonto_4 { get; set; }
            public string iskonto_5 { get; set; }
            public string kdvsiz_tutar { get; set; }
            public string kdvli_tutar { get; set; }
            public string islem_sifresi_tekil { get; set; }
            public string yetkili_adi { get; set; }
            public string sabit_tel { get; set; }
            public string cep_tel { get; set; }
            public string liste_1 { get; set; }
            public string liste_2 { get; set; }
            public string liste_3 { get; set; }
            public string liste_4 { get; set; }
            public string musteri_notu { get; set; }
            public string musteri_limit { get; set; }
            /// <summary>
            /// Array properties are filled as parallel columns, one entry per database row, and all
            /// arrays set in one request have the same length.
            /// </summary>
            public string[] urun_barkodlari { get; set; }
            /// <summary>
            /// The only array set by all three groups; it holds the sale code of every sent row in
            /// DESC order, and the header and extra details groups pass it as their marking key.
            /// </summary>
            public string[] satis_kodlari { get; set; }
            /// <summary>
            /// Filled only by the line group and passed there as the marking key instead of the
            /// sale codes.
            /// </summary>
            public string[] satis_sifreleri { get; set; }
            public string[] islem_sifreleri { get; set; }
            public string[] fatura_nolari { get; set; }
            public string[] firma_idler { get; set; }
            public string[] appKeyler { get; set; }
            public string[] versionlar { get; set; }
            public string[] urun_adlari { get; set; }
            public string[] birim_alislar { get; set; }
            public string[] fiyatlar { get; set; }
            public string[] adetler { get; set; }
            public string[] kdvler { get; set; }
            public string[] satis_sayfalar { get; set; }
            /// <summary>
            /// Header and line groups both fill this name, but each builds its own request object,
            /// so their values never mix.
            /// </summary>
            public string[] durumlar { get; set; }
            public string[] menseiler { get; set; }
            public string[] fiyat_degisim_tarihleri { get; set; }
            public string[] birimler { get; set; }
            public string[] adres_kefiller { get; set; }
            public string[] telefonlar { get; set; }
            public string[] odeme_tipleri { get; set; }
            public string[] personel_idler { get; set; }
            public string[] uygulamalar { get; set; }
            public string[] tarihler { get; set; }
            public string[] saatler { get; set; }
            public string[] musteri_adlari { get; set; }
            public string[] birim_fiyatlar { get; set; }
            public string[] toplam_tutarlar { get; set; }
            public string[] tutarlar { get; set; }
            public string[] odeme_notlari { get; set; }
            public string[] fatura_tarihleri { get; set; }
            public string[] firmalar_idleri { get; set; }
            public string[] iskontolar { get; set; }
            public string[] kdvsiz_tutarlar { get; set; }
            public string[] kdvli_tutarlar { get; set; }
            public string[] iskonto_2ler { get; set; }
            public string[] iskonto_3ler { get; set; }
            public string[] iskonto_4ler { get; set; }
            public string[] iskonto_5ler { get; set; }
            public string[] afu_idler { get; set; }
            public string[] personel_adlari { get; set; }
            public string[] personel_kodlari { get; set; }
            public string[] personel_parolalar { get; set; }
            public string[] personel_sifreli_parolalar { get; set; }
            public string[] firmalarlar { get; set; }
            public string[] musteriler { get; set; }
            public string[] urun_ekle_guncelleler { get; set; }
            public string[] urun_siller { get; set; }
            public string[] gelir_giderlerler { get; set; }
            public string[] alis_faturalar { get; set; }
            public string[] alis_faturasi_eklemeler { get; set; }
            public string[] satis_iskontolar { get; set; }
            public string[] turler { get; set; }
            public string[] alacak_notlari { get; set; }
            public string[] bilgiler { get; set; }
            public string[] gelir_adlari { get; set; }
            public string[] yetkili_adlari { get; set; }
            public string[] sabit_teller { get; set; }
            public string[] cep_teller { get; set; }
            public string[] adresler { get; set; }
            public string[] firma_adlari { get; set; }
            public string[] irsaliye_nolari { get; set; }
            public string[] belge_nolari { get; set; }
            public string[] sevk_tarihleri { get; set; }
            public string[] fatura_notlari { get; set; }
            public string[] afb_idler { get; set; }
            public string[] islem_sifresi_tekiller { get; set; }
            public string[] afi_idler { get; set; }
            public string[] musteri_notlari { get; set; }
            public string[] musteri_limitler { get; set; }
            public string[] kate_id_uniler { get; set; }
            public string[] ust_kategori_idler { get; set; }
            public string[] kategori_adlari { get; set; }
            public string[] satis_sayfalari { get; set; }
            public string[] islem_turleri { get; set; }
            public string[] icerik_1ler { get; set; }
            public string[] icerik_2ler { get; set; }
            public string[] icerik_3ler { get; set; }
            public string[] icerik_4ler { get; set; }
            public string[] icerik_5ler { get; set; }
            public string[] kimlik_nolar { get; set; }
            public string[] kan_grublari { get; set; }
            public string[] aranacak_kisiler { get; set; }
            public string[] gorevler { get; set; }
            public string[] baslangic_maaslar { get; set; }
            public string[] guncel_maaslar { get; set; }
            public string[] ibanlar { get; set; }
            public string[] digerler { get; set; }
            public string[] resimler { get; set; }
            public string para_birimi { get; set; }
            public string[] vergi_daireleri { get; set; }
            public string[] vergi_nolari { get; set; }
            public string[] fiyat_2_leri { get; set; }
            public string[] satis_sayfa_siralari { get; set; }
            public string[] stok_kodlari { get; set; }
            public string[] urun_aciklamalari { get; set; }
            public string[] iade_aciklamalari { get; set; }
            public string[] hareket_tipleri { get; set; }
            public string[] alanlar1 { get; set; }
            public string[] alanlar2 { get; set; }
            public string[] alanlar3 { get; set; }
            public string[] alanlar4 { get; set; }
            public string[] alanlar5 { get; set; }
            public string[] TRYler { get; set; }
            public string[] USDler { get; set; }
            public string[] EURlar { get; set; }
            public string[] GBPler { get; set; }
            public string[] CHFler { get; set; }
            public string[] JPYler { get; set; }
            public string[] AZNler { get; set; }
            public string[] RUBler { get; set; }
            public string[] SARlar { get; set; }
            public string[] GEller { get; set; }
            public string[] IQDler { get; set; }
            public string[] IRRler { get; set; }
            public string[] kur_tarihler { get; set; }
            public string[] satis_birimler { get; set; }
            public string[] satis_birimler_2 { get; set; }
            public string[] alis_birimler { get; set; }
            /// <summary>
            /// Filled only by the extra details group, together with pos_komisyonlari and
            /// diger_bilgiler, one entry per row of satislar_bilgi_diger.
            /// </summary>
            public string[] iskonto_degerleri { get; set; }
            public string[] iskonto_turleri { get; set; }
            public string[] odeme_tipi_idler { get; set; }
            public string[] kasa_tipleri { get; set; }
            public string[] odeme_tipi_adlari { get; set; }
            public string[] fiyat_turleri { get; set; }
            public string[] iade_faturalar { get; set; }
            public string[] ana_urunler { get; set; }
            public string[] alt_urunler { get; set; }
            public string[] varyant_tokenlari { get; set; }
            public string[] alt_varyant_tokenlari { get; set; }
            public string[] varyant_kodlari { get; set; }
            public string[] gg_tur_idler { get; set; }
            public string[] pos_komisyonlari { get; set; }
            /// <summary>
            /// Trimmed before sending, unlike the other two extra detail arrays, which keep their
            /// raw ToString form.
            /// </summary>
            public string[] diger_bilgiler { get; set; }
            public string[] maks_iskontolar { get; set; }
            public string[] maks_iskonto_turleri { get; set; }
            public string[] oturum_idler { get; set; }
            public string[] tokens { get; set; }
            public string[] processes { get; set; }
            public string[] descriptions { get; set; }
            public string[] products { get; set; }
            public string[] gunluk_raporlar { get; set; }
            public string[] tarihsel_raporlar { get; set; }
            public string[] raporda_karlar { get; set; }

        }
    }
}
