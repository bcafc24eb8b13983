/*
 * Checks allClass's SQL Server helpers against tables that each test empties with Ortam.Clear and
 * then fills with known rows. The tests cover stock totals, currency conversion of three prices, a
 * firm's currency lookup and the logging of staff actions. All tests share one allClass instance
 * and write to real tables. Each relies on clearing the tables it reads before inserting.
 */
using System;
using System.Data;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>allClass's database calls, against the SQL Server stand-in.</summary>
    public class VeritabaniTests
    {
        readonly allClass allFunction = new allClass();

        [Fact]
        public void StokAlimlardanIadeVeSatislariDuser()
        {
            Ortam.Clear("alis_faturalari_bilgiler", "alis_faturalari_urunler", "alis_faturalari_iade", "satislar");
            // Header and line rows share fatura_no, which is how a line is tied to its invoice;
            // @iade marks a header as a return invoice.
            const string hdr = "INSERT INTO alis_faturalari_bilgiler (fatura_no,fatura_tarih,firmalar_id,durum,iade_fatura) VALUES (@no,'2026-01-01',7,1,@iade)";
            const string line = "INSERT INTO alis_faturalari_urunler (fatura_no,fatura_tarih,firmalar_id,urun_barkodu,adet,durum) VALUES (@no,'2026-01-01',7,'B1',@adet,1)";
            Ortam.Exec(hdr, "@no", "F1", "@iade", 0);
            Ortam.Exec(line, "@no", "F1", "@adet", 100);   // on an active invoice
            Ortam.Exec(line, "@no", "F2", "@adet", 20);    // no invoice header
            Ortam.Exec(hdr, "@no", "F3", "@iade", 1);
            Ortam.Exec(line, "@no", "F3", "@adet", 10);    // on a return invoice
            Ortam.Exec("INSERT INTO alis_faturalari_iade (urun_barkodu,adet,durum) VALUES ('B1',5,1)");
            Ortam.Exec("INSERT INTO satislar (satis_kodu,urun_barkodu,adet,durum) VALUES ('S1','B1',60,1)");
            Ortam.Exec("INSERT INTO satislar (satis_kodu,urun_barkodu,adet,durum) VALUES ('S2','B1',99,0)"); // cancelled sale
            Ortam.Exec("INSERT INTO satislar (satis_kodu,urun_barkodu,adet,durum) VALUES ('S3','B2',7,1)");  // other product

            // The 45 expected for B1 follows from which of the rows above getStockMount counts.
            // Adding a B1 row or changing a durum or iade_fatura value changes it. An unknown
            // barcode gives 0 rather than an error.
            using (var con = allFunction.connectToDB())
            {
                Assert.Equal(45f, allFunction.getStockMount("B1", con));
                Assert.Equal(0f, allFunction.getStockMount("YOK", con));
            }
        }

        [Fact]
        public void FiyatKuraGoreCevrilir()
        {
            Ortam.Clear("gunluk_kur_uye", "gunluk_kur");
            string bugun = allFunction.getNowDate();

            // no rate anywhere: unchanged
            Assert.Equal(new[] { 10f, 20f, 5f }, allFunction.getPriceAsCurreny(10, 20, 5, "USD", "", "EUR", "TRY", "1"));

            // the newest general rate, whatever its date
            Ortam.Exec("INSERT INTO gunluk_kur (kur_tarih,TRY,USD,EUR) VALUES ('2020-01-01',1,10,11)");
            // Only the later of the two general rows is used, so the 10 and 11 of the earlier row
            // never show up in the results.
            Ortam.Exec("INSERT INTO gunluk_kur (kur_tarih,TRY,USD,EUR) VALUES ('2020-01-02',1,32,36)");
            // a member rate of another day does not count
            Ortam.Exec("INSERT INTO gunluk_kur_uye (kur_tarih,TRY,USD,EUR) VALUES ('2020-01-02',1,99,99)");
            // With TRY at 1 and the newest general row at USD 32 and EUR 36, 10 USD becomes 320
            // and 5 EUR becomes 180. The 20, whose unit is empty, is left as is.
            Assert.Equal(new[] { 320f, 20f, 180f }, allFunction.getPriceAsCurreny(10, 20, 5, "USD", "", "EUR", "TRY", "1"));

            // today's member rate comes first
            Ortam.Exec("INSERT INTO gunluk_kur_uye (kur_tarih,TRY,USD,EUR) VALUES (@t,1,30,35)", "@t", bugun);
            // Today's member row overrides the general rate: 10 × 30 = 300 and 5 × 35 = 175.
            Assert.Equal(new[] { 300f, 20f, 175f }, allFunction.getPriceAsCurreny(10, 20, 5, "USD", "", "EUR", "TRY", "1"));

            // conversion off, or every unit the firm's own: unchanged
            Assert.Equal(new[] { 10f, 20f, 5f }, allFunction.getPriceAsCurreny(10, 20, 5, "USD", "", "EUR", "TRY", "0"));
            // The last argument is the switch: "0" returns the inputs untouched even though
            // today's member rate exists.
            Assert.Equal(new[] { 10f, 20f, 5f }, allFunction.getPriceAsCurreny(10, 20, 5, "TRY", "", "", "TRY", "1"));
        }

        [Fact]
        public void FirmaParaBirimiOkunur()
        {
            Ortam.Clear("uye_bilgileri");
            Ortam.Exec("INSERT INTO uye_bilgileri (firma_id,para_birimi) VALUES (1001,'EUR')");
            Assert.Equal("EUR", allFunction.getCurreny("1001"));
            // A firm id with no uye_bilgileri row makes getCurreny throw instead of returning a
            // default.
            Assert.ThrowsAny<Exception>(() => allFunction.getCurreny("999"));
        }

        [Fact]
        public void HareketAlanlari50KarakteredKesilir()
        {
            Ortam.Clear("hareket", "personel_oturumlar");
            // The string is 55 characters long, so a 50-character cut shows in the stored value.
            string uzun = new string('a', 45) + "bcdefghijk";
            allFunction.hareket_ekle("3", "satis", uzun, "kisa");
            DataRow r = Ortam.Query("SELECT personel_id,hareket_tipi,alan_1,alan_2,alan_3,tarih FROM hareket").Rows[0];
            Assert.Equal("3", r["personel_id"].ToString());
            Assert.Equal("satis", r["hareket_tipi"].ToString().Trim());
            // hareket_ekle keeps only the first 50 characters of a field. Trim is applied because
            // stored values may come back padded.
            Assert.Equal(uzun.Substring(0, 50), r["alan_1"].ToString().Trim());
            Assert.Equal("kisa", r["alan_2"].ToString().Trim());
            // tarih must equal today's date with no time part.
            Assert.Equal(DateTime.Today, Convert.ToDateTime(r["tarih"]));

            allFunction.addStaffMotions("3", "tok", "giris", uzun, "B1,B2");
            DataRow o = Ortam.Query("SELECT personel_id,token,process,description,products FROM personel_oturumlar").Rows[0];
            // addStaffMotions stores the full 55-character description, so the 50-character cut
            // applies only to hareket.
            Assert.Equal(uzun, o["description"].ToString().Trim());
            Assert.Equal("B1,B2", o["products"].ToString().Trim());
        }
    }
}
