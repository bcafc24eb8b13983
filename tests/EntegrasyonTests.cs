/*
 * Exercises the main window's download, upload, delete, currency, log, required-file and
 * full-cycle steps against the database and the vendor data folder that Ortam manages. Each test
 * clears the tables and upload folders it reads, seeds rows or service lists, runs the program's
 * methods through reflection on Ortam's UI thread, then checks the tables and the JSON uploads
 * kept per type. Service lists are deleted once used so that later tests do not download them
 * again. Urun, Musteri and Silme build the row shapes the service lists hold, and Dongu runs one
 * button5 cycle and reports its status text and next timer interval.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>The integration steps of the main window, against both stand-ins.</summary>
    public class EntegrasyonTests
    {
        /// <summary>
        /// Builds one productList row in the shape the service returns, where barcode, name, sale
        /// price and image link vary and every other field is fixed text; it is public so the
        /// import tests can write the same shape into waiting files.
        /// </summary>
        public static object Urun(string barkod, string ad, string fiyat = "10", string resim = "") => new
        {
            barcode = barkod, name = ad, price1 = fiyat, buyingPrice = "5", quantity = "1", salesPage = "1", categoryID = "3",
            taxRate = "18", status = "1", unitID = "1", origin = "TR", priceChangingDate = "2026-01-01", price2 = "0",
            salesPageListOrder = "1", stockCode = "S", description = "", currency1 = "", currency2 = "",
            buyingPriceCurrency = "", variantCode = "", productImageLink = resim
        };

        /// <summary>
        /// Builds one customerList row where only name and phone vary, so a second download with
        /// the same name and another phone shows whether the stored row is updated rather than
        /// added.
        /// </summary>
        public static object Musteri(string ad, string telefon) => new
        {
            customerName = ad, phone = telefon, address = "Adres", customerNote = "", debtLimit = "100", taxOffice = "",
            taxNo = "", discount = "0", priceType = "1"
        };

        /// <summary>
        /// Builds one deletedList entry: processType picks the action (a table name, runSQL or
        /// allProduct in these tests) and content1 carries its argument, such as a barcode or an
        /// SQL statement.
        /// </summary>
        static object Silme(string tur, string icerik1) => new
        {
            processID = "1", processType = tur, content1 = icerik1, content2 = "", content3 = "", content4 = "", content5 = ""
        };

        [Fact]
        public void IndirmeEklerSonrakiGunceller()
        {
            // The customer table is emptied first so the count of two below depends only on these
            // two downloads.
            Ortam.Clear("musteriler");
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                Ortam.ServiceRows("customerList", new[] { Musteri("Ali", "5321111111"), Musteri("Ayşe", "5322222222") });
                await Ortam.Call(form, "downloadCustomerList", "");
                // The second list holds only Ali with a new phone, so the table must still hold
                // two rows with Ali's phone replaced, not a third row.
                Ortam.ServiceRows("customerList", new[] { Musteri("Ali", "5329999999") });
                await Ortam.Call(form, "downloadCustomerList", "");
                // Deleting the list file keeps these customers out of later tests' downloads.
                Ortam.ServiceRows("customerList", null);
            });
            // Ordered by name, Ali comes before Ayşe, so row 0 is the updated customer.
            DataTable t = Ortam.Query("SELECT musteri_adi,telefon,guncelleme FROM musteriler ORDER BY musteri_adi");
            Assert.Equal(2, t.Rows.Count);
            Assert.Equal("5329999999", t.Rows[0]["telefon"].ToString().Trim());
            // A guncelleme of 1 marks the row as not waiting for upload; the upload test shows
            // only rows at 0 are sent, so downloaded rows are not sent back.
            Assert.Equal("1", t.Rows[0]["guncelleme"].ToString());
            // The downloaded file for the list is removed from downloadedData once its rows are
            // stored.
            Assert.Empty(Directory.GetFiles(Ortam.Base + "downloadedData", "*customerList*"));
        }

        [Fact]
        public void IndirilenKategoriGuncellenirPersonelParolasiSaklanmaz()
        {
            Ortam.Clear("kategoriler", "personeller");
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                // the same category comes again with another date: the stored row is updated
                foreach (string tarih in new[] { "2026-12-01", "2026-12-02" })
                {
                    // The categoryID stays the same each time and only the name and date change,
                    // so the single row checked below must carry the second name.
                    Ortam.ServiceRows("categoryList", new[] { new { categoryID = "5", mainCategoryID = "0", categoryName = "İçecek " + tarih, salesPage = "1", date = tarih, time = "10:00:00", categoryStatus = "1" } });
                    await Ortam.Call(form, "downloadCategories", "");
                }
                Ortam.ServiceRows("categoryList", null);
                // The plain staffPassword comes along with the hashed one; the asserts below
                // expect only the hashed value to be kept.
                Ortam.ServiceRows("staffList", new[] { new { staffID = "7", staffName = "Ayşe", staffCode = "K7", staffPassword = "gizli", staffHashPassword = "9f3a", staffStatus = "1", staffDate = "2026-12-01", staffTime = "10:00:00", staffPHash = "P7" } });
                await Ortam.Call(form, "downloadStaffList", "");
                Ortam.ServiceRows("staffList", null);
            });
            Assert.Equal(new[] { "İçecek 2026-12-02" }, Ortam.Query("SELECT kategori_adi FROM kategoriler").Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()).ToArray());
            DataRow personel = Ortam.Query("SELECT personel_parola,personel_sifreli_parola FROM personeller").Rows.Cast<DataRow>().Single();
            // An empty personel_parola shows the plain password was dropped on download.
            Assert.Equal("", personel["personel_parola"].ToString().Trim());
            Assert.Equal("9f3a", personel["personel_sifreli_parola"].ToString().Trim());
        }

        [Fact]
        public void YuklemeBekleyenleriGonderir()
        {
            // Tables and upload folders are cleared so each Single() below sees exactly one upload
            // made by this test.
            Ortam.Clear("musteriler", "hareket", "urunler", "odemeler");
            Ortam.ClearUploads("customerList");
            Ortam.ClearUploads("motionList");
            Ortam.ClearUploads("productList");
            Ortam.ClearUploads("paymentList");
            // Rows inserted with guncelleme 0 are pending; Gitmis is inserted with 1 and must not
            // be sent.
            Ortam.Exec("INSERT INTO odemeler (musteri_adi,islem_sifresi,guncelleme) VALUES ('Ali','B2',0)");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,fiyat_degisim_tarihi,guncelleme) VALUES ('U1','Un','2024-04-01',0)");
            Ortam.Exec("INSERT INTO musteriler (musteri_adi,telefon,guncelleme) VALUES ('Bekleyen','5321234567',0)");
            Ortam.Exec("INSERT INTO musteriler (musteri_adi,telefon,guncelleme) VALUES ('Gitmis','5320000000',1)");
            // hareket_ekle records a return motion outside the window; its date is checked below
            // against today.
            new allClass().hareket_ekle("4", "iade", "B1");
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                // Each upload is awaited before the next starts, so all three have finished before
                // the payment case begins.
                await Ortam.Call(form, "uploadCustomerList");
                await Ortam.Call(form, "uploadMotionList");
                await Ortam.Call(form, "uploadProductList");
                // a payment saved while the upload is awaited was not sent, and stays pending
                System.Threading.Tasks.Task odemeler = Ortam.Call(form, "uploadPaymentList");
                Ortam.Exec("INSERT INTO odemeler (musteri_adi,islem_sifresi,guncelleme) VALUES ('Veli','A1',0)");
                await odemeler;
            });
            // Only B2 was sent and A1 is still at 0, so the upload flags just the rows it read,
            // not every row pending when it finishes.
            Assert.Equal(new[] { "B2" }, Ortam.Uploads("paymentList").Single()["islem_sifreleri"].ToObject<string[]>());
            Assert.Equal(new[] { "A1" }, Ortam.Query("SELECT islem_sifresi FROM odemeler WHERE guncelleme=0").Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()).ToArray());
            // The price change date reaches the upload as text in yyyy-MM-dd form.
            Assert.Equal("2024-04-01", (string)Ortam.Uploads("productList").Single()["fiyat_degisim_tarihleri"][0]);
            JObject musteri = Ortam.Uploads("customerList").Single();
            Assert.Equal(new[] { "Bekleyen" }, musteri["musteri_adlari"].ToObject<string[]>());
            // The upload carries the app key that Anasayfa set on the form.
            Assert.Equal("TESTKEY", (string)musteri["appKey"]);
            // No pending customers remain: Bekleyen was flagged after being sent and Gitmis was
            // never pending.
            Assert.Equal(0, Ortam.Query("SELECT musteri_adi FROM musteriler WHERE guncelleme=0").Rows.Count);

            JObject hareket = Ortam.Uploads("motionList").Single();
            Assert.Equal("iade", (string)hareket["hareket_tipleri"][0]);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)hareket["tarihler"][0]);
            // Sent motions are removed from hareket rather than flagged, so the table is empty
            // afterwards.
            Assert.Equal(0, Ortam.Query("SELECT hareket_id FROM hareket").Rows.Count);
        }

        [Fact]
        public void SatislarDataServicesIleGonderilir()
        {
            Ortam.Clear("satislar_bilgi", "satislar", "satislar_bilgi_diger");
            Ortam.ClearUploads("salesInfoList");
            Ortam.ClearUploads("salesOtherList");
            Ortam.ClearUploads("salesContentList");
            // Sale S100 is spread over the info, lines and other tables; rows inserted without
            // guncelleme count as pending here, as the checks below show.
            Ortam.Exec("INSERT INTO satislar_bilgi (satis_kodu,odeme_tipi,personel_id,tarih,saat,durum) VALUES ('S100','Nakit',1,'2026-12-01','10:20:30',1)");
            Ortam.Exec("INSERT INTO satislar (satis_kodu,satis_sifresi,urun_barkodu,adet,birim_fiyat,toplam_tutar,durum) VALUES ('S100','X1','B1',2,5,10,1)");
            Ortam.Exec("INSERT INTO satislar_bilgi_diger (satis_kodu,iskonto_degeri) VALUES ('S100',0)");
            Ortam.OnUi(async () =>
            {
                // dataServices is built directly with the firm and app key; 100 is the line limit
                // of this upload, which the second half lowers to 2.
                System.Threading.Tasks.Task yukleme = new dataServices(Ortam.Firma, "TESTKEY").uploadSalesInfoList("", 100);
                // a newer sale saved while the last group is awaited was not sent, and stays pending
                Ortam.Exec("INSERT INTO satislar_bilgi_diger (satis_kodu,iskonto_degeri) VALUES ('S200',0)");
                await yukleme;
            });
            // S200 is the only row still pending in satislar_bilgi_diger, so a sale saved during
            // the upload waits for the next one.
            Assert.Equal("S200", Ortam.Query("SELECT satis_kodu FROM satislar_bilgi_diger WHERE guncelleme=0").Rows.Cast<DataRow>().Single()[0].ToString().Trim());
            JObject bilgi = Ortam.Uploads("salesInfoList").Single();
            Assert.Equal("S100", (string)bilgi["satis_kodlari"][0]);
            // Date and time reach the upload as separate texts in yyyy-MM-dd and HH:mm:ss form.
            Assert.Equal("2026-12-01", (string)bilgi["tarihler"][0]);
            Assert.Equal("10:20:30", (string)bilgi["saatler"][0]);
            Assert.Equal("B1", (string)Ortam.Uploads("salesContentList").Single()["urun_barkodlari"][0]);
            Assert.Equal(0, Ortam.Query("SELECT satis_kodu FROM satislar_bilgi WHERE guncelleme=0").Rows.Count);
            // Both S100 tables have no pending rows left, so every sent row was flagged.
            Assert.Equal(0, Ortam.Query("SELECT satis_kodu FROM satislar WHERE guncelleme=0").Rows.Count);

            // more pending lines than the limit: only the lines that were sent are flagged
            const string satir = "INSERT INTO satislar (satis_kodu,satis_sifresi,urun_barkodu,durum) VALUES (@k,@s,'B1',1)";
            // Three pending lines against a limit of 2: S050 has two lines and S300 one.
            Ortam.Exec(satir, "@k", "S050", "@s", "Y1");
            Ortam.Exec(satir, "@k", "S050", "@s", "Y2");
            Ortam.Exec(satir, "@k", "S300", "@s", "Y3");
            Ortam.OnUi(async () => await new dataServices(Ortam.Firma, "TESTKEY").uploadSalesInfoList("", 2));
            // Last() takes the newest upload, since Uploads returns files oldest first and the
            // first half already left one.
            string[] gonderilen = Ortam.Uploads("salesContentList").Last()["satis_sifreleri"].ToObject<string[]>();
            string bekleyen = Ortam.Query("SELECT satis_sifresi FROM satislar WHERE guncelleme=0").Rows.Cast<DataRow>().Single()[0].ToString().Trim();
            Assert.Equal(2, gonderilen.Length);
            // The one line still pending is not among the two sent, so flagging follows exactly
            // what was sent.
            Assert.DoesNotContain(bekleyen, gonderilen);
        }

        [Fact]
        public void SilmelerUygulanirResimlerTemizlenir()
        {
            Ortam.Clear("urunler", "musteriler", "okutulan_urunler");
            allClass a = new allClass();
            // urunResmiDirectoryControl makes the product image folder so the image files below
            // can be written.
            a.urunResmiDirectoryControl();
            foreach (string b in new[] { "B1", "B2" })
            {
                Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi) VALUES (@b,'U')", "@b", b);
                File.WriteAllText(a.urunResimDirectory() + b + ".png", "resim");
            }
            Ortam.Exec("INSERT INTO musteriler (musteri_adi,telefon) VALUES ('M1','1')");
            // B2 is also a scanned product so the allProduct step can be seen clearing
            // okutulan_urunler as well.
            Ortam.Exec("INSERT INTO okutulan_urunler (urun_barkodu,adet) VALUES ('B2',1)");
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                // One entry deletes product B1 by barcode, the other runs its SQL text as given
                // against musteriler.
                Ortam.ServiceRows("deletedList", new[] { Silme("urunler", "B1"), Silme("runSQL", "UPDATE musteriler SET telefon='9' WHERE musteri_adi='M1'") });
                await Ortam.Call(form, "downloadDeleteProcess", "");
                // Image files are removed after the call returns, so the test polls for up to 10
                // seconds while the UI thread keeps pumping messages.
                await Ortam.Until(() => !File.Exists(a.urunResimDirectory() + "B1.png"), 10);
                Assert.Equal(new[] { "B2" }, Ortam.Query("SELECT urun_barkodu FROM urunler").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray());
                // B2's image stays, so only the deleted product's image is removed.
                Assert.True(File.Exists(a.urunResimDirectory() + "B2.png"));
                Assert.Equal("9", Ortam.Query("SELECT telefon FROM musteriler").Rows[0][0].ToString().Trim());

                // allProduct takes no argument; the checks below expect urunler and
                // okutulan_urunler emptied and the remaining image removed.
                Ortam.ServiceRows("deletedList", new[] { Silme("allProduct", "") });
                await Ortam.Call(form, "downloadDeleteProcess", "");
                Ortam.ServiceRows("deletedList", null);
                await Ortam.Until(() => !File.Exists(a.urunResimDirectory() + "B2.png"), 10);
            });
            Assert.Equal(0, Ortam.Query("SELECT urun_barkodu FROM urunler").Rows.Count);
            Assert.Equal(0, Ortam.Query("SELECT urun_barkodu FROM okutulan_urunler").Rows.Count);
        }

        [Fact]
        public void GunlukKurIndirilir()
        {
            Ortam.Clear("gunluk_kur");
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                Ortam.ServiceRows("dailyCurrencyList", new[] { new { currencyDate = "2026-12-13", TRY = "1", USD = "34.5", EUR = "36.25", GBP = "43", CHF = "39", JPY = "0.23", AZN = "20", RUB = "0.4", SAR = "9", GEL = "12", IQD = "0.03", IRR = "0.001" } });
                await Ortam.Call(form, "downloadDailyCurrency");
                // Removing the list keeps later downloads from storing this rate again.
                Ortam.ServiceRows("dailyCurrencyList", null);
            });
            DataRow r = Ortam.Query("SELECT kur_tarih,USD FROM gunluk_kur").Rows.Cast<DataRow>().Single();
            // The currency date text is stored as a date and the USD text as the number 34.5.
            Assert.Equal(new DateTime(2026, 12, 13), Convert.ToDateTime(r["kur_tarih"]));
            Assert.Equal(34.5, Convert.ToDouble(r["USD"]));
        }

        [Fact]
        public void LogDosyasiGonderilir()
        {
            Ortam.ClearUploads("logFile");
            // The program's log file sits in the base folder under a fixed name.
            string log = Ortam.Base + "logGaldaRex.txt";
            File.WriteAllText(log, "hata satiri");
            Ortam.OnUi(async () => await Ortam.Call(Ortam.Anasayfa(), "uploadLogFile"));
            // The file's text is sent as fileContent and the file is deleted once sent.
            Assert.Equal("hata satiri", (string)Ortam.Uploads("logFile").Single()["fileContent"]);
            Assert.False(File.Exists(log));
        }

        [Fact]
        public void GerekliDosyalarVeBanner()
        {
            // appFiles.json in the vendor data lists the required files; the first, taken relative
            // to the base folder, is deleted so the download has something to restore.
            JObject appFiles = JObject.Parse(File.ReadAllText(Path.Combine(Ortam.VendorData, "appFiles.json")));
            string gerekli = Ortam.Base + (string)appFiles["files"][0];
            File.Delete(gerekli);
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                await Ortam.Call(form, "downloadRequiredFiles");
                Assert.True(File.Exists(gerekli));
                // requiredDataFileCheck and dosyaLabel report that the missing files were fetched.
                Assert.Equal(true, Ortam.Get(form, "requiredDataFileCheck"));
                Assert.Equal("Eksik .dll dosyalar indirildi.", ((Label)Ortam.Get(form, "dosyaLabel")).Text);

                // getBanner loads the banner image into pictureBoxBanner and sets
                // globalBannerShow.
                await Ortam.Call(form, "getBanner");
                Assert.NotNull(((PictureBox)Ortam.Get(form, "pictureBoxBanner")).Image);
                Assert.Equal(true, Ortam.Get(form, "globalBannerShow"));
            });
        }

        [Fact]
        public void Button5TumDonguyuCalistirir()
        {
            Ortam.Clear("satislar_bilgi", "satislar", "urun_varyantlari", "uye", "uye_bilgileri", "kategoriler", "urunler");
            Ortam.ClearUploads("categoryList");
            Ortam.ClearUploads("userInformation");
            // A local category and a membership row for firm 1001 are pending, so the cycle must
            // send them and must not overwrite the membership row with the downloaded one.
            Ortam.Exec("INSERT INTO kategoriler (kate_id_uni,kategori_adi,guncelleme) VALUES (77,'Yerel Grup',0)");
            Ortam.Exec("INSERT INTO uye (firma_id,ad,soyad,guncelleme) VALUES (1001,'Yerel','Ad',0)");
            // The service lists hold one product, one web sale with one line (3 × 4 = 12), one
            // variant and the firm's user information.
            Ortam.ServiceRows("productList", new[] { Urun("P1", "Çay") });
            Ortam.ServiceRows("salesInfoList", new[] { new { satis_kodu = "W1", adres_kefil = "", telefon = "", odeme_tipi = "Nakit", personel_id = "2", uygulama = "web", tarih = "2026-12-10", saat = "09:00:00", musteri_adi = "", durum = "1" } });
            Ortam.ServiceRows("salesContentList", new[] { new { satis_sifresi = "WS1", satis_kodu = "W1", urun_barkodu = "P1", adet = "3", birim_alis = "1", birim_fiyat = "4", toplam_tutar = "12", durum = "1" } });
            Ortam.ServiceRows("variantList", new[] { new { varyant_adi = "Renk", varyant_degeri = "Mavi", varyant_token = "T1", alt_varyant_token = "", durum = "1", islem_sifresi = "V1" } });
            Ortam.ServiceRows("userInformation", new[] { new { ad = "Veli", soyad = "Kaya", firma = "Dükkan", parola = "p", sifreli_parola = "x", tam_ad = "Dükkan Ltd", ilce = "Merkez", terazi_baslangic = "27", terazi_sonraki = "5", fis_boyut = "80", fiste_kdv = "1", adres = "Cadde", oto_urun_ekleme = "0", fis_aciklama = "", firma_logo = "", para_birimi = "TRY", doviz_kur = "0", stok_durum = "1" } });
            string durum = null, detay = null;
            try
            {
                // The 660-second limit is longer than the 600-second wait below, so a stuck cycle
                // fails on that wait's timeout first.
                Ortam.OnUi(async () =>
                {
                    anasayfa form = Ortam.Anasayfa();
                    Button button5 = (Button)Ortam.Get(form, "button5");
                    await Ortam.Call(form, "button5_Click_1", button5, EventArgs.Empty);
                    // Right after the call the button is already disabled; the cycle then runs on
                    // while the UI thread pumps, and the button being enabled again marks its end.
                    Assert.False(button5.Enabled);
                    await Ortam.Until(() => button5.Enabled, 600);
                    durum = ((RichTextBox)Ortam.Get(form, "richTextBox1")).Text;
                    detay = ((Label)Ortam.Get(form, "label35")).Text;
                    Assert.True((bool)Ortam.Get(form, "guncelVeriVarmi"));
                }, 660);
            }
            finally
            {
                // The service lists are removed even when the cycle fails, so no later test
                // downloads them.
                foreach (string t in new[] { "productList", "salesInfoList", "salesContentList", "variantList", "userInformation" })
                    Ortam.ServiceRows(t, null);
            }
            // The status box may carry more text after the completion line, while the detail label
            // holds only that line.
            Assert.StartsWith("Entegrasyon tamamlandı.", durum);
            Assert.Equal("Entegrasyon tamamlandı.", detay);
            Assert.Equal("Çay", Ortam.Query("SELECT urun_adi FROM urunler WHERE urun_barkodu='P1'").Rows[0][0].ToString().Trim());
            Assert.Equal("Nakit", Ortam.Query("SELECT odeme_tipi FROM satislar_bilgi WHERE satis_kodu='W1'").Rows[0][0].ToString().Trim());
            // 12 is the downloaded line's total, 3 × 4.
            Assert.Equal(12.0, Convert.ToDouble(Ortam.Query("SELECT toplam_tutar FROM satislar WHERE satis_sifresi='WS1'").Rows[0][0]));
            Assert.Equal("Mavi", Ortam.Query("SELECT varyant_degeri FROM urun_varyantlari WHERE islem_sifresi='V1'").Rows[0][0].ToString().Trim());
            Assert.Equal("Dükkan Ltd", Ortam.Query("SELECT tam_adi FROM uye_bilgileri WHERE firma_id=1001").Rows[0][0].ToString().Trim());
            // the local membership change waiting to be sent is not overwritten, and is sent
            Assert.Equal("Yerel", Ortam.Query("SELECT ad FROM uye WHERE firma_id=1001").Rows[0][0].ToString().Trim());
            Assert.Equal("Yerel", (string)Ortam.Uploads("userInformation").Single()["ad"]);
            // downloaded sales are not sent back; the local pending group is
            Assert.DoesNotContain(Ortam.Uploads("salesInfoList"), u => u["satis_kodlari"].Any(k => (string)k == "W1"));
            // Only the local pending category is sent.
            Assert.Equal("Yerel Grup", (string)Ortam.Uploads("categoryList").Single()["kategori_adlari"][0]);
        }

        /// <summary>Starts a cycle from button5 on a prepared window and waits for it to end.</summary>
        static (string durum, int aralik) Dongu(System.Action<anasayfa> hazirla)
        {
            // durum and aralik are filled on the UI thread and read after OnUi returns, which
            // waits for the body to finish.
            string durum = null;
            int aralik = 0;
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                hazirla(form);
                Button button5 = (Button)Ortam.Get(form, "button5");
                await Ortam.Call(form, "button5_Click_1", button5, EventArgs.Empty);
                // The cycle is over once button5 is enabled again, and timer1's interval then
                // shows when the next attempt is due.
                await Ortam.Until(() => button5.Enabled, 600);
                durum = ((RichTextBox)Ortam.Get(form, "richTextBox1")).Text;
                // timer1 is stopped after its interval is read so the scheduled cycle does not
                // start during later tests.
                aralik = ((Timer)Ortam.Get(form, "timer1")).Interval;
                ((Timer)Ortam.Get(form, "timer1")).Stop();
            }, 660);
            return (durum, aralik);
        }

        [Fact]
        public void DonguKullanimKapaliVeyaHatadaTekrarDener()
        {
            // The options file in the vendor data is changed for the first case and written back
            // in finally, so later tests see the original settings.
            string ayarDosyasi = Path.Combine(Ortam.VendorData, "appOptions.json");
            string ayarlar = File.ReadAllText(ayarDosyasi);
            JObject ayar = JObject.Parse(ayarlar);
            try
            {
                // A deep copy leaves ayar unchanged for the interval checks below.
                JObject kapali = (JObject)ayar.DeepClone();
                kapali["userAppUsageStatus"] = false;
                kapali["userAppUsageStatusDesc"] = "Kullanım süreniz doldu.";
                File.WriteAllText(ayarDosyasi, kapali.ToString());
                // An empty preparation runs the cycle on the form as Anasayfa builds it.
                var sonuc = Dongu(f => { });
                Assert.Equal("Kullanım süreniz doldu.", sonuc.durum);
                // With use switched off, the cycle shows the description and waits
                // integrationBreakTimer before trying again.
                Assert.Equal((int)ayar["integrationBreakTimer"], sonuc.aralik);
            }
            finally
            {
                File.WriteAllText(ayarDosyasi, ayarlar);
            }

            // the service cannot be reached
            var baglantisiz = Dongu(f => ((allClass)Ortam.Get(f, "allFunction")).siteLink = "http://127.0.0.1:1/");
            // Pointing siteLink at a port where nothing listens makes the connection fail, and the
            // next attempt is set 60000 ms ahead.
            Assert.Equal("İnternet bağlantısı kurulamadı. Tekrar denenecek.", baglantisiz.durum);
            Assert.Equal(60000, baglantisiz.aralik);

            // a step throws: logged, shown and tried again after notConnectionTimer
            string log = Ortam.Base + "logGaldaRex.txt";
            // The log is deleted first so its existence below comes from this failing cycle.
            File.Delete(log);
            // Replacing con with a connection to a server that is not there, with a 2-second
            // connect timeout, makes a database step throw quickly.
            var hatali = Dongu(f => Ortam.Set(f, "con", new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1,1;User ID=sa;Password=sa;Connect Timeout=2;Encrypt=false")));
            Assert.EndsWith("Entegrasyon otomatik olarak tekrar denenecek.", hatali.durum);
            // A thrown step schedules the retry after notConnectionTimer and writes the log file.
            Assert.Equal((int)ayar["notConnectionTimer"], hatali.aralik);
            Assert.True(File.Exists(log));
        }
    }
}
