/*
 * Exercises the program's network client against a local service. One test drives the main form's
 * option check and its fallback when no server answers. One requests a list file and reads it
 * back. One uploads a JSON payload and compares what arrives. Form members are reached through
 * Ortam by name strings, so renaming a field in anasayfa is not caught at compile time here.
 */
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WindowsFormsApplication2.Tests
{
    /// <summary>The program's client of the vendor's service, against its stand-in.</summary>
    public class ServisTests
    {
        [Fact]
        public void UygulamaAyarlariServistenAlinir()
        {
            // Expected values are read from appOptions.json under Ortam.VendorData, so editing
            // that file changes what the form must load.
            JObject ayar = JObject.Parse(File.ReadAllText(Path.Combine(Ortam.VendorData, "appOptions.json")));
            Ortam.OnUi(async () =>
            {
                anasayfa form = Ortam.Anasayfa();
                await Ortam.Call(form, "checkAppOptions");
                Assert.Equal((int)ayar["dataCount"], Ortam.Get(form, "dataCount"));
                Assert.Equal((int)ayar["notConnectionTimer"], Ortam.Get(form, "notConnectionTimer"));
                Assert.Equal((int)ayar["nextIntegrationTimer"], Ortam.Get(form, "nextIntegrationTimer"));
                Assert.Equal((int)ayar["integrationBreakTimer"], Ortam.Get(form, "integrationBreakTimer"));
                // After a successful check both flags stay false; the connection flag is the one
                // the failing call below must turn on.
                Assert.Equal(false, Ortam.Get(form, "licenseStatus"));
                Assert.Equal(false, Ortam.Get(form, "userAppUsageStatusForConnection"));

                // nothing listening: a connection problem, to be tried again
                ((allClass)Ortam.Get(form, "allFunction")).siteLink = "http://127.0.0.1:1/";
                // The failed call must set the connection flag yet leave dataCount from the first
                // call intact, so a lost connection does not reset options already loaded.
                await Ortam.Call(form, "checkAppOptions");
                Assert.Equal(true, Ortam.Get(form, "userAppUsageStatusForConnection"));
                Assert.Equal((int)ayar["dataCount"], Ortam.Get(form, "dataCount"));
            });
        }

        [Fact]
        public async Task ListeDosyasiIndirilir()
        {
            allClass allFunction = new allClass();
            Directory.CreateDirectory(Ortam.Base + "downloadedData");
            // Registers two rows for type testList. The reply to the request below carries a
            // fileAdress, which getDataFile downloads and parses back into those rows in order.
            Ortam.ServiceRows("testList", new[] { new { a = "1" }, new { a = "2" } });
            string cevap = await new ServerCommunication(allFunction).getDataFromServer("{\"firma_id\":\"1001\",\"type\":\"testList\"}", "generalServiceProcess.php");
            JArray rows = await allFunction.getDataFile((string)JObject.Parse(cevap)["fileAdress"]);
            Assert.Equal(new[] { "1", "2" }, new[] { (string)rows[0]["a"], (string)rows[1]["a"] });
            // A file name the service does not know yields null rather than an exception.
            Assert.Null(await allFunction.getDataFile("olmayan.zip"));
        }

        [Fact]
        public async Task YuklemeAyniJsonOlarakVarir()
        {
            allClass allFunction = new allClass();
            Directory.CreateDirectory(Ortam.Base + "downloadedData");
            Ortam.ClearUploads("uploadTest");
            // The "2,5" entry checks that a comma inside a value survives the text-and-zip round
            // trip unchanged.
            string json = "{\"firma_id\":\"1001\",\"type\":\"uploadTest\",\"adetler\":[\"1\",\"2,5\"]}";
            string zip = Ortam.Base + "downloadedData/1001-K-uploadTest-B.zip";
            Assert.True(await allFunction.JsonToTextFileAsync(json, Ortam.Base + "downloadedData/1001-K-uploadTest-A.txt", zip));
            // A true result with the zip gone means the method removes its archive once the upload
            // is done.
            Assert.False(File.Exists(zip));
            Assert.True(JToken.DeepEquals(JObject.Parse(json), Ortam.Uploads("uploadTest")[0]));
        }
    }
}
