/*
 * Checks that importWaitingFiles reads the gzip-compressed JSON files in downloadedData whose
 * names start with this firm's code, stores their rows and deletes those files, while another
 * firm's file is left in place.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>importWaitingFiles imports the waiting files of this firm in downloadedData/.</summary>
    public class IceAktarmaTests
    {
        /// <summary>
        /// Writes a waiting file named firm-KEY-type-ABC.txt holding the rows under Results as
        /// UTF-8 JSON compressed with gzip; the streams are disposed before returning, so the file
        /// is complete.
        /// </summary>
        static string Bekleyen(string firma, string type, object rows)
        {
            string path = Ortam.Base + "downloadedData/" + firma + "-KEY-" + type + "-ABC.txt";
            using (var fs = new FileStream(path, FileMode.Create))
            using (var gz = new GZipStream(fs, CompressionMode.Compress))
            {
                byte[] b = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Results = rows }));
                gz.Write(b, 0, b.Length);
            }
            return path;
        }

        [Fact]
        public void BekleyenDosyalarAktarilir()
        {
            Ortam.Clear("urunler", "musteriler");
            Directory.CreateDirectory(Ortam.Base + "downloadedData");
            string urun = Bekleyen(Ortam.Firma, "productList", new[] { EntegrasyonTests.Urun("I1", "Yerel Ürün") });
            string musteri = Bekleyen(Ortam.Firma, "customerList", new[] { EntegrasyonTests.Musteri("Yerel Müşteri", "5320000000") });
            // The product file for firm 2002 must be ignored.
            string baska = Bekleyen("2002", "productList", new[] { EntegrasyonTests.Urun("I2", "Başka") });
            Ortam.OnUi(async () => await Ortam.Call(Ortam.Anasayfa(), "importWaitingFiles"));
            Assert.Equal("Yerel Ürün", Ortam.Query("SELECT urun_adi FROM urunler").Rows[0][0].ToString().Trim());
            // Only I1 is stored, so the other firm's product was not imported.
            Assert.Equal(1, Ortam.Query("SELECT urun_adi FROM urunler").Rows.Count);
            Assert.Equal("Yerel Müşteri", Ortam.Query("SELECT musteri_adi FROM musteriler").Rows[0][0].ToString().Trim());
            Assert.False(File.Exists(urun));
            Assert.False(File.Exists(musteri));
            Assert.True(File.Exists(baska));
            // The ignored file is deleted here so it does not stay behind for later tests.
            File.Delete(baska);
        }
    }
}
