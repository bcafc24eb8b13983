/*
 * Runs allClass's helpers against known inputs and checks their results: text and number rules,
 * the log files written under Ortam.Base, reading and writing of gzip and zip files, image
 * download and decoding, and the three answers of the Ödeal request. Each test that checks a
 * file's contents first deletes that file or writes it fresh, so it sees only what the test itself
 * produced. The Ödeal test runs sendOdealRequest through Ortam.OnUi with a shown owner form. It
 * then reads the outcome from allClass's private loadingForm field by reflection, because the call
 * returns no message.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>allClass's rules and files, and the Ödeal request.</summary>
    public class AllClassTests
    {
        readonly allClass allFunction = new allClass();

        [Fact]
        public void KucukKurallar()
        {
            // A leading 0 is dropped from an 11-digit number, so "05321234567" gives "5321234567",
            // and a 10-digit number starting with 5 comes back unchanged.
            Assert.Equal("5321234567", allFunction.verifyPhoneNumber("05321234567"));
            Assert.Equal("5321234567", allFunction.verifyPhoneNumber("5321234567"));
            // A 10-digit number starting with 2 and a 9-digit number both give an empty string
            // rather than an error.
            Assert.Equal("", allFunction.verifyPhoneNumber("2121234567"));
            Assert.Equal("", allFunction.verifyPhoneNumber("532123456"));

            // The expected text uses the current culture's decimal separator, so the check holds
            // under any culture; 3.456 is rounded to two places, giving 3 + separator + 46.
            string ayirici = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            Assert.Equal("3" + ayirici + "46", allFunction.DoFormatLast2(3.456));

            // Quote, caret, slash, star and tab are removed while space and hyphen stay: "\"a^b/
            // c*-\td" becomes "ab c-d".
            Assert.Equal("ab c-d", allFunction.ozelKarakterTemizle("\"a^b/ c*-\td"));

            // checkConnectionStatus gives true for null and for a connection not yet opened, and
            // false once Open has been called.
            Assert.True(allFunction.checkConnectionStatus(null));
            using (var con = allFunction.connectToDB())
            {
                Assert.True(allFunction.checkConnectionStatus(con));
                con.Open();
                Assert.False(allFunction.checkConnectionStatus(con));
            }
        }

        [Fact]
        public void LogSatirlariEklenir()
        {
            string log = Ortam.Base + "logGaldaRex.txt", terazi = Ortam.Base + "pW.txt";
            // Both files are deleted first, so the counts below see only the lines written by this
            // test.
            File.Delete(log);
            File.Delete(terazi);
            allFunction.hatayiLogla(new Exception("boom", new Exception("ic")), "ek");
            // A null exception still writes an entry carrying its text.
            allFunction.hatayiLogla(null, "ikinci");
            string text = File.ReadAllText(log);
            Assert.Contains("Error Message: boom", text);
            Assert.Contains("Inner Exception: ic", text);
            Assert.Contains(" Text : ek", text);
            Assert.Contains(" Text : ikinci", text);
            // Splitting the log on "Date: " plus today's date and subtracting one counts the
            // entries; two calls must give exactly two.
            Assert.Equal(2, text.Split(new[] { "Date: " + allFunction.getNowDate() }, StringSplitOptions.None).Length - 1);

            // Each teraziYazdir call appends one line to pW.txt, so two calls give two lines, the
            // last ending " Text : 7".
            allFunction.teraziYazdir("12.5");
            allFunction.teraziYazdir("7");
            string[] lines = File.ReadAllLines(terazi);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" Text : 7", lines[1]);
        }

        [Fact]
        public async Task GzipVeZipYazildigiGibiOkunur()
        {
            // FileMode.Create does not create missing folders, so downloadedData must exist before
            // yazGzip writes into it.
            Directory.CreateDirectory(Ortam.Base + "downloadedData");
            string rel = "downloadedData/okuma-test.txt";
            yazGzip(Ortam.Base + rel, "{\"Results\":[{\"a\":1},{\"a\":2}]}");
            // A gzip file holding a Results array gives that array's rows, here two, and the file
            // is left in place.
            JArray rows = await allFunction.getDataFileFromDirectory(rel);
            Assert.Equal(2, rows.Count);
            Assert.True(File.Exists(Ortam.Base + rel));

            // without Results: the object itself, and the file is removed
            yazGzip(Ortam.Base + rel, "{\"status\":true}");
            rows = await allFunction.getDataFileFromDirectory(rel);
            Assert.True((bool)rows[0]["status"]);
            Assert.False(File.Exists(Ortam.Base + rel));
            // A path with no file gives null instead of throwing.
            Assert.Null(await allFunction.getDataFileFromDirectory("downloadedData/yok.txt"));

            // the zip JsonToTextFileAsync writes holds the gzip of the JSON; it stays when the upload fails
            allFunction.siteLink = "http://127.0.0.1:1/";
            string txt = Ortam.Base + "downloadedData/1001-K-zipTest-A.txt", zip = Ortam.Base + "downloadedData/1001-K-zipTest-B.zip";
            await Assert.ThrowsAnyAsync<Exception>(() => (Task<object>)allFunction.JsonToTextFileAsync("{\"x\":\"ş\"}", txt, zip));
            // The text file is removed even though the upload failed; the zip holds one entry
            // named like the text file, and its un-gzipped content must match the JSON byte for
            // byte, including the non-ASCII ş.
            Assert.False(File.Exists(txt));
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            {
                ZipArchiveEntry entry = archive.Entries.Single();
                Assert.Equal("1001-K-zipTest-A.txt", entry.Name);
                using (var gz = new GZipStream(entry.Open(), CompressionMode.Decompress))
                using (var reader = new StreamReader(gz, Encoding.UTF8))
                    Assert.Equal("{\"x\":\"ş\"}", reader.ReadToEnd());
            }
            File.Delete(zip);
        }

        [Fact]
        public async Task UrunResmiBirKezIndirilir()
        {
            // The image is stored in urunResimDirectory under the given name plus ".png", and is
            // deleted first so the first call must download it.
            string dosya = allFunction.urunResimDirectory() + "RESIM1.png";
            File.Delete(dosya);
            string link = allFunction.mainSiteLink + "files/banner.png";
            await allFunction.downloadProductImage(link, "RESIM1");
            // Image.FromFile succeeds only if the downloaded bytes form a real image.
            Assert.NotNull(Image.FromFile(dosya));
            // The image is overwritten with plain text; because the second call leaves it
            // untouched, an existing file is evidently not downloaded again.
            File.WriteAllText(dosya, "yerel");
            await allFunction.downloadProductImage(link, "RESIM1");
            Assert.Equal("yerel", File.ReadAllText(dosya));
        }

        [Fact]
        public void Base64Resim()
        {
            // A 3x2 PNG is encoded to base64; a width of 3 after decoding shows the bytes were
            // read as that image.
            Bitmap bmp = new Bitmap(3, 2);
            string b64;
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                b64 = Convert.ToBase64String(ms.ToArray());
            }
            Assert.Equal(3, allFunction.Base64ToImage(b64).Width);
            // Valid base64 of non-image bytes and text that is not base64 at all ("%%%") both give
            // null rather than an exception.
            Assert.Null(allFunction.Base64ToImage(Convert.ToBase64String(Encoding.UTF8.GetBytes("resim degil"))));
            Assert.Null(allFunction.Base64ToImage("%%%"));
        }

        [Fact]
        public void OdealUcCevap()
        {
            Ortam.Clear("satislar_bilgi");
            // One sale has guncelleme 1 and one has 0; each maps to a different message, and a
            // code with no row ("Bekleniyor...") maps to a third.
            Ortam.Exec("INSERT INTO satislar_bilgi (satis_kodu,guncelleme) VALUES ('GONDERILDI',1)");
            Ortam.Exec("INSERT INTO satislar_bilgi (satis_kodu,guncelleme) VALUES ('BEKLIYOR',0)");
            Assert.StartsWith("Başarılı. İşlem ID :", odeal("GONDERILDI"));
            Assert.Equal("Satış henüz webe aktarılmamış.", odeal("BEKLIYOR"));
            Assert.Equal("Aktarılacak aktif bir satış yok.", odeal("Bekleniyor..."));
        }

        /// <summary>
        /// Runs sendOdealRequest for one sale code on Ortam.OnUi and hands the loading form's
        /// detail text back through the captured local mesaj.
        /// </summary>
        string odeal(string satisKodu)
        {
            string mesaj = null;
            Ortam.OnUi(async () =>
            {
                allClass a = new allClass();
                Form owner = new Form();
                owner.Show();
                // the form is touched only from the thread that made it, as WinForms requires
                Control.CheckForIllegalCrossThreadCalls = true;
                try
                {
                    using (var con = a.connectToDB())
                        await a.sendOdealRequest(owner, con, Ortam.Firma, false, satisKodu);
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = false;
                }
                // The field name must match allClass's private loadingForm field, or GetField
                // gives null and the test fails; the form must also be disposed by the time the
                // request returns.
                LoadingForm lf = (LoadingForm)typeof(allClass).GetField("loadingForm", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(a);
                mesaj = lf.detayLabel.Text;
                Assert.True(lf.IsDisposed);
                owner.Close();
            });
            return mesaj;
        }

        /// <summary>
        /// The nested usings close the GZipStream before the FileStream, so the gzip trailer is
        /// written before the file is closed.
        /// </summary>
        static void yazGzip(string path, string json)
        {
            using (var fs = new FileStream(path, FileMode.Create))
            using (var gz = new GZipStream(fs, CompressionMode.Compress))
            {
                byte[] b = Encoding.UTF8.GetBytes(json);
                gz.Write(b, 0, b.Length);
            }
        }
    }
}
