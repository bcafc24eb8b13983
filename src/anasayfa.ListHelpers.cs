/*
 * Moves lists between the service or local files and SQL tables, refreshes the firm's user records
 * and removes cached product images that no longer have a product. Downloads run listeyiAl, which
 * fetches and parses a JArray, and then satirlariYaz, which upserts each row with guncelleme=1;
 * listeIndir ties the two to a row class whose property names give the columns. Uploads go through
 * kuyruguGonder, which reads the oldest dataCount rows, packs them column by column into a
 * requestForList, passes it to JsonToTextFileAsync and deletes those rows only on success. All
 * steps share the form's con and urunSQLProcess fields and report through entegrasyonDetayYaz,
 * guncellenecek_veri_sayisi and progressBar1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        private sealed partial class yerelDosyaIndirici
        {
            private readonly anasayfa anaForm;
            private readonly string filePath;

            internal yerelDosyaIndirici(anasayfa anaForm, string filePath)
            {
                this.anaForm = anaForm;
                this.filePath = filePath;
            }
        }

        /// <summary>
        /// Servisin listesini ya da yerel dosyayı okur; listenin adresi verilmezse sunucudan alır.
        /// Komşu indirme adımlarındaki istek ve dosya okuma düzeninin aynısıdır.
        /// </summary>
        private async Task<JArray> listeyiAl(string type, string localFileAddress)
        {
            // A non-empty path reads that file instead of calling the service, while "" always
            // goes to the server. A null path would throw on Length, so every caller passes "" by
            // default.
            if (localFileAddress.Length > 0)
                return await allFunction.getDataFileFromDirectory(localFileAddress);
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = type;
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            // A failed request comes back from getDataFromServer as {"status":false}, so the check
            // below turns any network or HTTP error into a null result.
            JObject responseData = JObject.Parse(await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1"));
            if (!responseData["status"].Value<bool>())
                return null;
            JArray responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());
            // getDataFile'ın çıkardığı NAME.txt işlendikten sonra silinir.
            string downloadedFile = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
            // Only the extension changes: a fileAdress of "x.zip" gives "downloadedData/x.txt".
            // The file is deleted only when isInsideDownloadFolder accepts the path and the file
            // exists.
            if (isInsideDownloadFolder(downloadedFile) && File.Exists(AppDomain.CurrentDomain.BaseDirectory + downloadedFile))
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + downloadedFile);
            return responseChildrenData;
        }

        /// <summary>
        /// Satırları tek tek yazar: anahtar sütunu eşleşen satır varsa günceller, yoksa ekler.
        /// İndirilen her satır guncelleme=1 ile işaretlenir, böylece tekrar sunucuya gönderilmez.
        /// </summary>
        private void satirlariYaz(string tablo, string anahtar, string[] sutunlar, JArray responseChildrenData, string aciklama, string localFileAddress)
        {
            // Null (failed request) and empty lists return before the connection is opened or any
            // label changes, so guncelVeriVarmi keeps its previous value.
            if (responseChildrenData == null || responseChildrenData.Count == 0)
                return;
            // The timestamp is taken once before the loop, so every row in this batch gets the
            // same guncelleme_tarih and guncelleme_saat.
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            int sira = 1;
            int guncellenecekVeriSayisi = responseChildrenData.Count();
            // con is opened here only when checkConnectionStatus returns true and closed at the
            // end only when it returns false; getUserInformation and kuyruguGonder use the same
            // pairing.
            if (allFunction.checkConnectionStatus(con)) con.Open();
            guncelVeriVarmi = true;
            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
            entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet " + aciklama + " " + ((localFileAddress.Length == 0) ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
            // For columns {satis_kodu, tutar, tarih} with key satis_kodu, guncelle is
            // "tutar=@tutar,tarih=@tarih", ekleSutun is "satis_kodu,tutar,tarih" and ekleDeger is
            // "@satis_kodu,@tutar,@tarih". The key is left out of SET, but its parameter comes
            // from the column loop below, so the key must be one of the columns.
            string guncelle = string.Join(",", sutunlar.Where(s => s != anahtar).Select(s => s + "=@" + s));
            string ekleSutun = string.Join(",", sutunlar);
            string ekleDeger = string.Join(",", sutunlar.Select(s => "@" + s));
            foreach (JToken childData in responseChildrenData)
            {
                // A lookup for each row chooses between UPDATE and INSERT. If a list holds the
                // same key twice, the first copy is inserted and the later one updates it, so the
                // last copy wins.
                SqlDataAdapter adptr = new SqlDataAdapter("SELECT " + anahtar + " FROM " + tablo + " WHERE " + anahtar + "=@" + anahtar, con);
                // A JSON row without the key yields null, and the + "" turns that into an empty
                // string.
                adptr.SelectCommand.Parameters.AddWithValue("@" + anahtar, childData[anahtar] + "");
                DataSet ds = new DataSet();
                adptr.Fill(ds, "icerik");
                if (ds.Tables["icerik"].Rows.Count > 0)
                    urunSQLProcess = new SqlCommand("UPDATE " + tablo + " SET " + guncelle + ",guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE " + anahtar + "=@" + anahtar, con);
                else
                    urunSQLProcess = new SqlCommand("INSERT INTO " + tablo + " (" + ekleSutun + ",guncelleme,guncelleme_tarih,guncelleme_saat) VALUES(" + ekleDeger + ",1,@simdiTarih,@simdiSaat)", con);
                // tarih and saat are declared Date and Time but receive the JSON text, which the
                // provider converts when the command executes. Every other column goes as VarChar
                // text, and a missing JSON key becomes "" rather than NULL.
                foreach (string sutun in sutunlar)
                {
                    if (sutun == "tarih")
                        urunSQLProcess.Parameters.Add("@tarih", SqlDbType.Date).Value = childData["tarih"] + "";
                    else if (sutun == "saat")
                        urunSQLProcess.Parameters.Add("@saat", SqlDbType.Time).Value = childData["saat"] + "";
                    else
                        urunSQLProcess.Parameters.Add("@" + sutun, SqlDbType.VarChar).Value = childData[sutun] + "";
                }
                urunSQLProcess.Parameters.Add("@simdiTarih", SqlDbType.VarChar).Value = simdiTarih;
                urunSQLProcess.Parameters.Add("@simdiSaat", SqlDbType.VarChar).Value = simdiSaat;
                urunSQLProcess.ExecuteNonQuery();
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                // Integer percentage of rows done: with 8 rows, row 3 gives 300/8 = 37 and row 8
                // gives 100. The count cannot be 0 here because empty lists returned earlier.
                progressBar1.Value = (sira * 100) / guncellenecekVeriSayisi;
                sira++;
            }
            entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet " + aciklama + " aktarıldı.");
            if (!allFunction.checkConnectionStatus(con)) con.Close();
        }

        /// <summary>
        /// The public property names of the row class serve as both the SQL column names and the
        /// JSON keys in satirlariYaz.
        /// </summary>
        private static string[] ozellikAdlari(Type tip)
        {
            return tip.GetProperties().Select(p => p.Name).ToArray();
        }

        /// <summary>
        /// Satırları anasayfa.IntegrationSteps.cs'teki iç sınıfın biçiminde gelen (özellik adları JSON
        /// anahtarlarıdır) bir listeyi tabloya yazar; yerel dosya işlendikten sonra silinir.
        /// </summary>
        private async Task listeIndir(string type, string tablo, string anahtar, Type satir, string aciklama, string localFileAddress)
        {
            entegrasyonDetayYaz(aciklama + " kontrol ediliyor...");
            progressBar1.Value = 0;
            JArray responseChildrenData = await listeyiAl(type, localFileAddress);
            satirlariYaz(tablo, anahtar, ozellikAdlari(satir), responseChildrenData, aciklama, localFileAddress);
            // With an empty localFileAddress the path is the application directory itself, which
            // File.Exists reports as false, so nothing is deleted when the data came from the
            // server.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
        }

        /// <summary>
        /// Each wrapper names the service list type, target table, key column and row class; the
        /// key column must be a property of that class.
        /// </summary>
        private Task downloadSalesInfoList(string localFileAddress = "")
        {
            return listeIndir("salesInfoList", "satislar_bilgi", "satis_kodu", typeof(satislar_bilgi), "satış bilgisi", localFileAddress);
        }

        private Task downloadSalesContentList(string localFileAddress = "")
        {
            return listeIndir("salesContentList", "satislar", "satis_sifresi", typeof(satislar_icerik), "satış içeriği", localFileAddress);
        }

        private Task downloadVariantList(string localFileAddress = "")
        {
            return listeIndir("variantList", "urun_varyantlari", "islem_sifresi", typeof(urunVaryantlari), "ürün varyantı", localFileAddress);
        }

        /// <summary>
        /// Firmanın üyelik bilgisini (uploadUserInformation'ın gönderdiği alanlar) uye ve
        /// uye_bilgileri tablolarına yazar; fis_boyut allFunction.fis_boyut'a da alınır.
        /// </summary>
        private async Task getUserInformation()
        {
            entegrasyonDetayYaz("Kullanıcı bilgileri kontrol ediliyor...");
            // "" forces a server request; this list has no local-file route.
            JArray responseChildrenData = await listeyiAl("userInformation", "");
            if (responseChildrenData == null || responseChildrenData.Count == 0)
                return;
            // Only the first element is used; any further elements are ignored.
            JToken bilgi = responseChildrenData[0];
            string simdiTarih = allFunction.getNowDate();
            string simdiSaat = allFunction.getNowTime();
            // The connection is touched only after a non-empty list arrives, so a failed request
            // leaves both tables unchanged.
            if (allFunction.checkConnectionStatus(con)) con.Open();
            // Each entry is a table name followed by "column:jsonKey" pairs. For example,
            // "tam_adi:tam_ad" writes JSON key tam_ad into column tam_adi, while most pairs use
            // the same name on both sides.
            string[][] tablolar =
            {
                new[] { "uye", "ad:ad", "soyad:soyad", "firma:firma", "parola:parola", "sifreli_parola:sifreli_parola" },
                new[] { "uye_bilgileri", "tam_adi:tam_ad", "ilce:ilce", "terazi_baslangic:terazi_baslangic", "terazi_sonraki:terazi_sonraki", "fis_boyut:fis_boyut", "fiste_kdv:fiste_kdv", "adres:adres", "oto_urun_ekleme:oto_urun_ekleme", "fis_aciklama:fis_aciklama", "firma_logo:firma_logo", "para_birimi:para_birimi", "doviz_kur:doviz_kur", "stok_durum:stok_durum" }
            };
            foreach (string[] tablo in tablolar)
            {
                // Skip(1) drops the table name; "ilce:ilce" splits into {"ilce","ilce"}, giving
                // a[0] as the column and a[1] as the JSON key.
                string[][] alanlar = tablo.Skip(1).Select(a => a.Split(':')).ToArray();
                // Only the first row found for firma_id decides whether the table is skipped,
                // updated or inserted into.
                SqlDataAdapter adptr = new SqlDataAdapter("SELECT guncelleme FROM " + tablo[0] + " WHERE firma_id=@firma_id", con);
                adptr.SelectCommand.Parameters.AddWithValue("@firma_id", globalFirmaID);
                DataSet ds = new DataSet();
                adptr.Fill(ds, "icerik");
                // Yerelde değişip henüz gönderilmemiş (guncelleme=0) bilgi ezilmez;
                // uploadUserInformation onu sunucuya gönderir.
                if (ds.Tables["icerik"].Rows.Count > 0 && ds.Tables["icerik"].Rows[0][0].ToString() == "0")
                    continue;
                // An existing synced row is overwritten with the downloaded values; with no row,
                // one is inserted with firma_id and guncelleme=1.
                if (ds.Tables["icerik"].Rows.Count > 0)
                    urunSQLProcess = new SqlCommand("UPDATE " + tablo[0] + " SET " + string.Join(",", alanlar.Select(a => a[0] + "=@" + a[0])) + ",guncelleme='1',guncelleme_tarih=@simdiTarih,guncelleme_saat=@simdiSaat WHERE firma_id=@firma_id", con);
                else
                    urunSQLProcess = new SqlCommand("INSERT INTO " + tablo[0] + " (firma_id," + string.Join(",", alanlar.Select(a => a[0])) + ",guncelleme,guncelleme_tarih,guncelleme_saat) VALUES(@firma_id," + string.Join(",", alanlar.Select(a => "@" + a[0])) + ",1,@simdiTarih,@simdiSaat)", con);
                urunSQLProcess.Parameters.AddWithValue("@firma_id", globalFirmaID);
                foreach (string[] alan in alanlar)
                    urunSQLProcess.Parameters.Add("@" + alan[0], SqlDbType.VarChar).Value = bilgi[alan[1]] + "";
                urunSQLProcess.Parameters.AddWithValue("@simdiTarih", simdiTarih);
                urunSQLProcess.Parameters.AddWithValue("@simdiSaat", simdiSaat);
                urunSQLProcess.ExecuteNonQuery();
            }
            if (!allFunction.checkConnectionStatus(con)) con.Close();
            // fis_boyut is taken from the downloaded data even when both tables were skipped for
            // pending local changes. Text that is not a number gives 0.
            allFunction.fis_boyut = allFunction.convertStringToFloat(bilgi["fis_boyut"] + "");
            entegrasyonDetayYaz("Kullanıcı bilgileri güncellendi.");
        }

        /// <summary>
        /// Servisin yeni verisi olan liste tiplerini detay satırında gösterir.
        /// </summary>
        private async Task downloadIntegrationList(string localFileAddress = "")
        {
            entegrasyonDetayYaz("Entegrasyon listesi kontrol ediliyor...");
            JArray responseChildrenData = await listeyiAl("integrationList", localFileAddress);
            // Each element's type and count keys are joined into text, for example "salesInfoList
            // (4), variantList (2)".
            if (responseChildrenData != null && responseChildrenData.Count > 0)
                entegrasyonDetayYaz("Yeni veri olan listeler : " + string.Join(", ", responseChildrenData.Select(r => r["type"] + " (" + r["count"] + ")")));
            else
                entegrasyonDetayYaz("Yeni veri olan liste yok.");
            // The local file is removed after reporting; with "" the check falls on the
            // application directory and deletes nothing.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress)) File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
        }

        /// <summary>
        /// Kuyruk tablosunun ilk dataCount satırını gönderir ve gönderilenleri siler
        /// (uploadRefundRequestList'in düzeni).
        /// </summary>
        private async Task kuyruguGonder(string tablo, string idSutun, string type, string aciklama, string[] sutunlar, Action<requestForList, string[][]> doldur)
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz(aciklama + " sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            // TOP dataCount with ORDER BY on the id takes the lowest ids first. The id column
            // comes first in the list, so ItemArray index 0 is the id and index j is
            // sutunlar[j-1].
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " " + idSutun + "," + string.Join(",", sutunlar) + " FROM " + tablo + " ORDER BY " + idSutun + " ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet " + aciklama + " sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = type;
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                // degerler is grouped by column: degerler[0] holds the ids and degerler[j] the
                // values of sutunlar[j-1], one entry per row. With 5 columns and 3 rows it is 6
                // arrays of 3 strings. DBNull values become "".
                string[][] degerler = new string[sutunlar.Length + 1][];
                for (int j = 0; j <= sutunlar.Length; j++)
                {
                    degerler[j] = new string[toplamkayit];
                    for (int i = 0; i < toplamkayit; i++)
                        degerler[j][i] = ds.Tables["icerik"].Rows[i].ItemArray.GetValue(j).ToString();
                }
                // Starts at 1 so the ids stay untouched. Only columns named tarih or saat are
                // reformatted into the service's yyyy-MM-dd and HH:mm:ss forms.
                for (int j = 1; j <= sutunlar.Length; j++)
                {
                    if (sutunlar[j - 1] == "tarih")
                        degerler[j] = degerler[j].Select(allFunction.convertDateToService).ToArray();
                    else if (sutunlar[j - 1] == "saat")
                        degerler[j] = degerler[j].Select(allFunction.convertTimeToService).ToArray();
                }
                // The ids go out as islem_sifreleri, and doldur maps the remaining arrays by the
                // same index order as sutunlar.
                rfl.islem_sifreleri = degerler[0];
                doldur(rfl, degerler);
                // The .txt and .zip names use separate RandomString calls, so they share the firm,
                // key and type prefix but differ in their ten random characters.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // Rows are deleted only when JsonToTextFileAsync returns true; on false they stay
                // in the table and are read again on the next run.
                if (await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath))
                {
                    // Targets the same first toplamkayit rows by ascending id that were read
                    // above, so rows added in the meantime with larger ids remain for the next
                    // batch.
                    urunSQLProcess = new SqlCommand("DELETE TOP (" + toplamkayit + ") FROM " + tablo + " WHERE " + idSutun + " IN (SELECT TOP " + toplamkayit + " " + idSutun + " FROM " + tablo + " ORDER BY " + idSutun + " ASC)", con);
                    urunSQLProcess.ExecuteNonQuery();
                }
                entegrasyonDetayYaz(toplamkayit + " adet " + aciklama + " sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
        }

        private async Task uploadScannedProductList()
        {
            // The column order fixes the lambda indexes: d[0] is okutulan_id and d[1]..d[5] follow
            // the array, with d[4] and d[5] already converted as tarih and saat.
            await kuyruguGonder("okutulan_urunler", "okutulan_id", "scannedProductList", "okutulan ürün bilgisi", new[] { "personel_id", "urun_barkodu", "adet", "tarih", "saat" }, (rfl, d) =>
            {
                rfl.personel_idler = d[1];
                rfl.urun_barkodlari = d[2];
                rfl.adetler = d[3];
                rfl.tarihler = d[4];
                rfl.saatler = d[5];
            });
        }

        private async Task uploadMotionList()
        {
            // Nine columns give d[1]..d[9]. hareket_tipi is d[2], alan_1..alan_5 are d[3]..d[7],
            // and the converted tarih and saat are d[8] and d[9].
            await kuyruguGonder("hareket", "hareket_id", "motionList", "personel hareket bilgisi", new[] { "personel_id", "hareket_tipi", "alan_1", "alan_2", "alan_3", "alan_4", "alan_5", "tarih", "saat" }, (rfl, d) =>
            {
                rfl.personel_idler = d[1];
                rfl.hareket_tipleri = d[2];
                rfl.alanlar1 = d[3];
                rfl.alanlar2 = d[4];
                rfl.alanlar3 = d[5];
                rfl.alanlar4 = d[6];
                rfl.alanlar5 = d[7];
                rfl.tarihler = d[8];
                rfl.saatler = d[9];
            });
        }

        /// <summary>
        /// Silmelerden sonra (downloadDeleteProcess) ve yerel silmeler gönderildikten sonra
        /// (uploadDeleteProcess): ürünü urunler'de kalmayan önbellek resimlerini
        /// (allClass.urunResimDirectory) siler.
        /// </summary>
        private void urunResimleriniTemizle()
        {
            // A missing cache folder returns at once, without opening any connection.
            string klasor = allFunction.urunResimDirectory();
            if (!Directory.Exists(klasor))
                return;
            // Uses its own connection, disposed at the end, so the state of the shared con field
            // does not matter here.
            using (SqlConnection baglanti = allFunction.connectToDB())
            {
                baglanti.Open();
                foreach (string dosya in Directory.GetFiles(klasor))
                {
                    SqlCommand komut = new SqlCommand("SELECT COUNT(*) FROM urunler WHERE urun_barkodu=@urun_barkodu", baglanti);
                    // The file name without its extension is taken as the barcode: "12345.jpg"
                    // checks urun_barkodu "12345". Files with no matching product row are deleted.
                    komut.Parameters.AddWithValue("@urun_barkodu", Path.GetFileNameWithoutExtension(dosya));
                    if (Convert.ToInt32(komut.ExecuteScalar()) == 0)
                        File.Delete(dosya);
                }
            }
        }
    }
}
