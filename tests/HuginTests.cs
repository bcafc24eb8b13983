/*
 * Checks how HuginPrinter turns a sale stored across satislar, satislar_bilgi and
 * satislar_bilgi_diger into a fiscal receipt on CompactPrinter, whose recorded documents, EFT
 * requests and closed receipts the tests read back. Satis seeds the same five lines for each sale
 * code, so each test expects a total of 185. Each test calls CompactPrinter.Reset first so earlier
 * records do not count.
 */
using System.Linq;
using Hugin.POS.CompactPrinter.FP300;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>HuginPrinter prints a sale from the database on the register's stand-in.</summary>
    public class HuginTests
    {
        /// <summary>
        /// Rewrites one sale: its old rows and the three products are deleted first so repeated
        /// runs give the same lines. The products carry VAT rates 0, 10 and 20, the active lines
        /// total 100, 60, 20 and 20, the cancelled line has durum 0, and satislar_bilgi_diger holds
        /// a discount of 10 and a fee of 5.
        /// </summary>
        static void Satis(string kod, string odemeTipi)
        {
            Ortam.Exec("DELETE FROM satislar WHERE satis_kodu=@k", "@k", kod);
            Ortam.Exec("DELETE FROM satislar_bilgi WHERE satis_kodu=@k", "@k", kod);
            Ortam.Exec("DELETE FROM satislar_bilgi_diger WHERE satis_kodu=@k", "@k", kod);
            Ortam.Exec("DELETE FROM urunler WHERE urun_barkodu IN ('HA','HB','HC')");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,kdv) VALUES ('HA','Ekmek',0)");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,kdv) VALUES ('HB','Peynir',10)");
            Ortam.Exec("INSERT INTO urunler (urun_barkodu,urun_adi,kdv) VALUES ('HC','Deterjan',20)");
            const string line = "INSERT INTO satislar (satis_kodu,urun_barkodu,adet,birim_fiyat,durum) VALUES (@k,@b,@a,@f,@d)";
            Ortam.Exec(line, "@k", kod, "@b", "HA", "@a", 2, "@f", 50, "@d", 1);
            Ortam.Exec(line, "@k", kod, "@b", "HB", "@a", 1.5, "@f", 40, "@d", 1);
            Ortam.Exec(line, "@k", kod, "@b", "HC", "@a", 1, "@f", 20, "@d", 1);
            Ortam.Exec(line, "@k", kod, "@b", "HX", "@a", 1, "@f", 20, "@d", 1);   // not in urunler
            Ortam.Exec(line, "@k", kod, "@b", "HA", "@a", 9, "@f", 9, "@d", 0);    // cancelled line
            Ortam.Exec("INSERT INTO satislar_bilgi (satis_kodu,odeme_tipi) VALUES (@k,@o)", "@k", kod, "@o", odemeTipi);
            Ortam.Exec("INSERT INTO satislar_bilgi_diger (satis_kodu,iskonto_degeri,pos_komisyonu) VALUES (@k,10,5)", "@k", kod);
        }

        [Fact]
        public void NakitSatisFiseBasilirVeKapanir()
        {
            CompactPrinter.Reset();
            Satis("H1", "Nakit");
            HuginPrinter.GetInstance("127.0.0.1", "1234").huginSatisYazdir(1, 2, 3, 4, "H1");

            JObject fis = JObject.Parse(CompactPrinter.PrintedDocuments.Single());
            JArray items = (JArray)fis["FiscalItems"];
            // 100 + 60 + 20 + 20 = 200, less 10 % = 180, plus the service fee of 5
            Assert.Equal(new[] { 1, 3, 4, 4, 4 }, items.Select(i => (int)i["DeptId"]).ToArray());
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, items.Select(i => (int)i["Id"]).ToArray());
            // A barcode missing from urunler is printed under a general name.
            Assert.Equal("Muhtelif Ürün", (string)items[3]["Name"]);
            Assert.Equal(1, (int)items[1]["Status"]);
            Assert.Equal("Hizmet Bedeli", (string)items[4]["Name"]);
            Assert.Equal(5m, (decimal)items[4]["Price"]);
            Assert.Equal(20m, (decimal)fis["Adjustments"][0]["Amount"]);
            // Cash is paid in one payment of 185, and the sale code ends the receipt as a barcode.
            Assert.Equal(185m, (decimal)fis["Payments"].Single()["PaidTotal"]);
            Assert.Equal("H1", (string)fis["EndOfReceiptInfo"]["Barcode"]);
            Assert.Equal(new[] { true }, CompactPrinter.ClosedReceipts.ToArray());
            Assert.Empty(CompactPrinter.EFTRequests);
        }

        [Fact]
        public void BaglantiKabulEdilmezseKullanilmazSonrakiCagriYenidenBaglanir()
        {
            CompactPrinter.Reset();
            Satis("H4", "Nakit");
            Ortam.OnUi(async () =>
            {
                // Disconnecting first makes the next GetInstance connect again.
                await HuginPrinter.GetInstance("127.0.0.1", "1234").disconnectToOKC();
                CompactPrinter.AcceptConnect = false;
                // While connections are refused GetInstance throws; the next call after they are
                // accepted reconnects, and only that print reaches the printer.
                Assert.ThrowsAny<System.Exception>(() => HuginPrinter.GetInstance("127.0.0.1", "1234"));
                CompactPrinter.AcceptConnect = true;
                HuginPrinter.GetInstance("127.0.0.1", "1234").huginSatisYazdir(1, 2, 3, 4, "H4");
            });
            Assert.Single(CompactPrinter.PrintedDocuments);
        }

        [Fact]
        public void KartSatisiOnaylaninciKapanir()
        {
            CompactPrinter.Reset();
            // With EFT approved, a Pos sale sends 185 as a card request instead of adding a cash
            // payment, and the receipt is closed.
            CompactPrinter.ApproveEFT = true;
            Satis("H2", "Pos");
            HuginPrinter.GetInstance("127.0.0.1", "1234").huginSatisYazdir(1, 2, 3, 4, "H2");
            JObject fis = JObject.Parse(CompactPrinter.PrintedDocuments.Single());
            Assert.Null(fis["Payments"].FirstOrDefault());
            Assert.Equal(new[] { 185m }, CompactPrinter.EFTRequests.ToArray());
            Assert.Single(CompactPrinter.ClosedReceipts);
            // Reset again so the approval setting does not carry into later tests.
            CompactPrinter.Reset();
        }

        [Fact]
        public void KartReddedilirseFisAcikKalirOkcSayfasiAcilir()
        {
            CompactPrinter.Reset();
            Satis("H3", "Pos");
            Ortam.Dialogs.Clear();
            // Runs on the UI thread because a rejected card opens a window, which Ortam closes and
            // records by its title.
            Ortam.OnUi(async () => HuginPrinter.GetInstance("127.0.0.1", "1234").huginSatisYazdir(1, 2, 3, 4, "H3"));
            Assert.Equal(new[] { 185m }, CompactPrinter.EFTRequests.ToArray());
            // The receipt stays open, and the recorded titles include HuginDetay's.
            Assert.Empty(CompactPrinter.ClosedReceipts);
            Assert.Contains(new HuginDetay("127.0.0.1", "1234").Text, Ortam.Dialogs);
        }
    }
}
