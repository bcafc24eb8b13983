/*
 * Checks the program's screens one at a time. Each test empties the tables it needs with
 * Ortam.Clear and inserts a few rows with Ortam.Exec. It then builds one screen inside Ortam.OnUi
 * and checks what that screen exposes: a data table, a label's text, a property or a file it
 * writes. The expected numbers are worked out by hand from the inserted rows, so changing a seed
 * row means changing its assertion too.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>The menu's screens, each on rows seeded in the stand-in database.</summary>
    public class EkranTests
    {
        static object[] Satir(DataTable t, int i) => t.Rows[i].ItemArray;

        [Fact]
        public void GrupsalRaporUrunGrubunaGoreToplar()
        {
            Ortam.Clear("kategoriler", "urunler", "satislar");
            Ortam.Exec("INSERT INTO kategoriler (kate_id_uni,kategori_adi) VALUES (5,'İçecek')");
            Ortam.Exec("INSERT INTO kategoriler (kate_id_uni,kategori_adi) VALUES (6,'Gıda')");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,kategori_id) VALUES ('R1','Su',5)");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,kategori_id) VALUES ('R2','Ekmek',6)");
            // One insert statement is reused, with its parameters passed as alternating name and
            // value pairs.
            const string s = "INSERT INTO satislar (satis_kodu,urun_barkodu,adet,toplam_tutar,durum) VALUES ('K',@b,@a,@t,@d)";
            Ortam.Exec(s, "@b", "R1", "@a", 2, "@t", 8, "@d", 1);
            Ortam.Exec(s, "@b", "R1", "@a", 1, "@t", 4, "@d", 1);
            // This row has durum 0 and must not be counted: the expected İçecek totals (3, 12)
            // come only from the two durum 1 rows, 2+1 units and 8+4 amount; R2 alone gives Gıda
            // (1, 3).
            Ortam.Exec(s, "@b", "R1", "@a", 5, "@t", 20, "@d", 0);
            Ortam.Exec(s, "@b", "R2", "@a", 1, "@t", 3, "@d", 1);
            Ortam.OnUi(async () =>
            {
                DataTable t = new pgreport(Ortam.Firma, "1").raporTablosu;
                // Rows are keyed by category name; ToDictionary throws on a repeated name, so the
                // report must give exactly one row per category.
                var satirlar = t.Rows.Cast<DataRow>().ToDictionary(r => r["kategori_adi"].ToString(), r => (System.Convert.ToDouble(r["toplam_adet"]), System.Convert.ToDouble(r["toplam_tutar"])));
                Assert.Equal((3.0, 12.0), satirlar["İçecek"]);
                Assert.Equal((1.0, 3.0), satirlar["Gıda"]);
            });
        }

        [Fact]
        public void LisansBilgileriUyeligiGosterir()
        {
            Ortam.Clear("uye", "uye_bilgileri");
            // Both seeded tables carry firm 1001; the screen shows them as (bilgi, deger) pairs,
            // and its lisansAdresi must end in that firm id.
            Ortam.Exec("INSERT INTO uye (firma_id,ad,soyad) VALUES (1001,'Veli','Kaya')");
            Ortam.Exec("INSERT INTO uye_bilgileri (firma_id,tam_adi,para_birimi) VALUES (1001,'Dükkan Ltd','TRY')");
            Ortam.OnUi(async () =>
            {
                lisans_bilgileri k = new lisans_bilgileri(Ortam.Firma);
                var bilgi = k.bilgiTablosu.Rows.Cast<DataRow>().ToDictionary(r => r["bilgi"].ToString(), r => r["deger"].ToString());
                Assert.Equal("Veli", bilgi["Ad"]);
                Assert.Equal("Dükkan Ltd", bilgi["Tam Adı"]);
                Assert.EndsWith("fid=1001", k.lisansAdresi);
            });
        }

        [Fact]
        public void StokSayimlariStoguGosterir()
        {
            Ortam.Clear("urunler", "satislar", "alis_faturalari_urunler", "alis_faturalari_bilgiler", "alis_faturalari_iade");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi) VALUES ('T1','Tuz')");
            // Stock is traced as 10 bought on a durum 1 invoice minus 4 sold in a durum 1 sale,
            // giving 6; the other invoice tables are emptied so nothing else changes the figure.
            Ortam.Exec("INSERT INTO alis_faturalari_urunler (fatura_no,urun_barkodu,adet,durum) VALUES ('F','T1',10,1)");
            Ortam.Exec("INSERT INTO satislar (satis_kodu,urun_barkodu,adet,durum) VALUES ('K','T1',4,1)");
            Ortam.OnUi(async () =>
            {
                // Single demands exactly one row for the one product, and stok is read as a float.
                DataRow r = new stok_sayimlari(Ortam.Firma, "1").stokTablosu.Rows.Cast<DataRow>().Single();
                Assert.Equal("T1", r["urun_barkodu"].ToString());
                Assert.Equal(6f, (float)r["stok"]);
            });
        }

        [Fact]
        public void EntegrasyonKontroluBekleyenleriSayar()
        {
            Ortam.Clear("musteriler", "hareket");
            // Only the customer with guncelleme 0 is counted, giving 1; hareket's one row,
            // inserted without guncelleme, also counts 1.
            Ortam.Exec("INSERT INTO musteriler (musteri_adi,guncelleme) VALUES ('A',0)");
            Ortam.Exec("INSERT INTO musteriler (musteri_adi,guncelleme) VALUES ('B',1)");
            Ortam.Exec("INSERT INTO hareket (hareket_tipi) VALUES ('x')");
            Ortam.OnUi(async () =>
            {
                entegtasyon_kontrolu k = new entegtasyon_kontrolu(Ortam.Firma, "1", true);
                Assert.Equal(1, k.bekleyenSayisi("musteriler"));
                Assert.Equal(1, k.bekleyenSayisi("hareket"));
                // With waiting rows present, the label's text contains "bulundu".
                Assert.Contains("bulundu", k.guncelVeriLabel.Text);
            });
        }

        [Fact]
        public void KurBilgileriEnYeniKuruGosterir()
        {
            Ortam.Clear("gunluk_kur", "gunluk_kur_uye");
            // Of two days in gunluk_kur, only the newer rate (33, not 30) is shown, and Single
            // checks that it is the only row; the member rate table is checked the same way.
            Ortam.Exec("INSERT INTO gunluk_kur (kur_tarih,USD) VALUES ('2026-01-01',30)");
            Ortam.Exec("INSERT INTO gunluk_kur (kur_tarih,USD) VALUES ('2026-01-02',33)");
            Ortam.Exec("INSERT INTO gunluk_kur_uye (kur_tarih,EUR) VALUES ('2026-01-02',40)");
            Ortam.OnUi(async () =>
            {
                kur_bilgileri k = new kur_bilgileri(Ortam.Firma, "1");
                Assert.Equal(33.0, System.Convert.ToDouble(k.gunlukKurTablosu.Rows.Cast<DataRow>().Single()["USD"]));
                Assert.Equal(40.0, System.Convert.ToDouble(k.uyeKurTablosu.Rows.Cast<DataRow>().Single()["EUR"]));
            });
        }

        [Fact]
        public void YedeklemeVeritabaniniKopyalar()
        {
            Ortam.Clear("kategoriler");
            Ortam.Exec("INSERT INTO kategoriler (kate_id_uni,kategori_adi) VALUES (9,'Yedekte')");
            Ortam.OnUi(async () =>
            {
                yedekleme y = new yedekleme();
                // yedekAl returns the backup's path, which must lie under Ortam.Base and appear in
                // sonucLabel; the first 15 bytes "SQLite format 3" are the SQLite file header,
                // showing the copy is a database file.
                string yol = y.yedekAl();
                Assert.StartsWith(Ortam.Base, yol);
                Assert.Contains(yol, y.sonucLabel.Text);
                byte[] bas = File.ReadAllBytes(yol).Take(15).ToArray();
                Assert.Equal("SQLite format 3", Encoding.ASCII.GetString(bas));
            });
        }

        [Fact]
        public void UrunGruplariListelenir()
        {
            Ortam.Clear("kategoriler");
            // A category with durum 1 appears in grupTablosu as the only row.
            Ortam.Exec("INSERT INTO kategoriler (kate_id_uni,kategori_adi,durum) VALUES (5,'İçecek',1)");
            Ortam.OnUi(async () =>
            {
                DataRow r = new urun_gruplari().grupTablosu.Rows.Cast<DataRow>().Single();
                Assert.Equal("İçecek", r["kategori_adi"].ToString());
            });
        }

        [Fact]
        public void EtiketPdfYazilir()
        {
            Ortam.Clear("urunler");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,fiyat) VALUES ('8690001','Çay',12.5)");
            Ortam.OnUi(async () =>
            {
                etiket_uret_tekli e = new etiket_uret_tekli(Ortam.Firma, "1");
                // The PDF is written to digerDirectory as the barcode plus ".pdf" and must begin
                // with the "%PDF" header.
                string yol = e.etiketPdfOlustur("8690001");
                Assert.Equal(new allClass().digerDirectory() + "8690001.pdf", yol);
                Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(yol).Take(4).ToArray()));
                // An unknown barcode gives null and a status message containing "bulunamadı"; an
                // empty barcode also gives null.
                Assert.Null(e.etiketPdfOlustur("YOK"));
                Assert.Contains("bulunamadı", e.durumLabel.Text);
                Assert.Null(e.etiketPdfOlustur(""));
            });
        }
    }
}
