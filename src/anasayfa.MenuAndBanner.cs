/*
 * Part of the main form. Menu handlers open other windows, passing along the current firm and
 * staff ids. downloadRequiredFiles asks the server for the list of application files, fetches any
 * missing ones into the application folder and sets requiredDataFileCheck. getBanner loads the
 * banner settings and image into shared fields, and the picture box click handler reads those
 * fields. Dispose releases the designer components.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static WindowsFormsApplication2.anasayfa;
using System.Management;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        #region [Menü]

        private void grupsalRaporToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Show is modeless, so each click opens another independent window.
            pgreport k = new pgreport(globalFirmaID, globalPersonelID);
            k.Show();
        }

        private void lisansBilgilerinizToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lisans_bilgileri k = new lisans_bilgileri(globalFirmaID);
            k.Show();
        }

        private void stokSayımlarıToolStripMenuItem_Click(object sender, EventArgs e)
        {
            stok_sayimlari k = new stok_sayimlari(globalFirmaID, globalPersonelID);
            k.Show();
        }

        #endregion

        #region [Dosya Kontrolü]

        /// <summary>
        /// eksikVarmi records that at least one listed file was absent. indirilemeyenVarmi records
        /// that at least one downloadFile call returned false.
        /// </summary>
        async Task downloadRequiredFiles()
        {
            bool eksikVarmi = false;
            bool indirilemeyenVarmi = false;
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "getAppFiles";

            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");

            // If status is false, nothing is downloaded and requiredDataFileCheck keeps its
            // previous value.
            JObject responseData = JObject.Parse(responseJSON);
            if ((bool)responseData["status"])
            {
                // Each entry is appended directly to this URL. For example, "base/" + "a.dll"
                // gives "base/a.dll", so the server's URL must already end with its separator.
                string fileUrl = responseData["downloadURL"] + "";
                JArray files = responseData["files"] as JArray;

                foreach (var file in files)
                {
                    // Entries that resolve outside the application folder come back as null and
                    // are skipped.
                    string dosyaYolu = uygulamaKlasorundekiYol(file + "");
                    if (dosyaYolu == null)
                    {
                        continue;
                    }
                    if (!File.Exists(dosyaYolu))
                    {
                        eksikVarmi = true;
                        try
                        {
                            if (!await allFunction.downloadFile(fileUrl + file, dosyaYolu))
                                indirilemeyenVarmi = true;
                        }
                        catch (Exception e)
                        {
                            allFunction.hatayiLogla(e, null);
                        }
                    }
                }

                // The label is updated only when something was missing and every attempted
                // download returned true.
                if (eksikVarmi && !indirilemeyenVarmi)
                {
                    dosyaLabel.Text = "Eksik .dll dosyalar indirildi.";
                }

                // A file that could not be downloaded is tried again on the next run.
                requiredDataFileCheck = !indirilemeyenVarmi;
            }
        }

        /// <summary>
        /// Resolves a file name against the application's base directory. Returns null if the
        /// result lies outside that directory or the path cannot be built; such errors are logged.
        /// For example, "lib\a.dll" stays inside, while "..\a.dll" resolves to the parent folder
        /// and fails the prefix test.
        /// </summary>
        private string uygulamaKlasorundekiYol(string dosyaAdi)
        {
            try
            {
                string klasor = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                // The trailing separator keeps a sibling folder such as "App2" from passing the
                // prefix test for "App".
                if (!klasor.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    klasor += Path.DirectorySeparatorChar;
                }
                string tamYol = Path.GetFullPath(klasor + dosyaAdi);
                return tamYol.StartsWith(klasor, StringComparison.OrdinalIgnoreCase) ? tamYol : null;
            }
            catch (Exception e)
            {
                allFunction.hatayiLogla(e, null);
                return null;
            }
        }

        #endregion

        #region [Banner]

        /// <summary>
        /// Stores the click URL and the show flag in form fields for pictureBoxBanner_Click. The
        /// image is downloaded only when show is true.
        /// </summary>
        async Task getBanner()
        {
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "getBannerInfo";
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php", "1");

            JObject responseData = JObject.Parse(responseJSON);
            if ((bool)responseData["status"])
            {
                string bannerURL = responseData["bannerURL"] + "";
                globalBannerURL = responseData["clickURL"] + "";
                globalBannerShow = (bool)responseData["show"];

                if (globalBannerShow)
                {
                    var request = WebRequest.Create(bannerURL);

                    // The image is read without blocking the window, into a stream that stays open
                    // as long as the image needs it.
                    using (var response = await request.GetResponseAsync())
                    using (var stream = response.GetResponseStream())
                    {
                        MemoryStream resim = new MemoryStream();
                        await stream.CopyToAsync(resim);
                        // CopyToAsync leaves the position at the end, so it is rewound before
                        // Bitmap.FromStream reads the stream.
                        resim.Position = 0;
                        pictureBoxBanner.Image = Bitmap.FromStream(resim);
                    }
                }
            }
        }

        private void pictureBoxBanner_Click(object sender, EventArgs e)
        {
            // Until getBanner has set the flag to true, a click does nothing.
            if (globalBannerShow)
            {
                System.Diagnostics.Process.Start(globalBannerURL);
            }
        }

        #endregion

        #region [Diğer Kontroller]

        //entegtasyon_kontrolu.cs
        private void veriEntegrasyonKontrolüToolStripMenuItem_Click(object sender, EventArgs e)
        {
            entegtasyon_kontrolu k = new entegtasyon_kontrolu(globalFirmaID, globalPersonelID, guncelVeriVarmi);
            k.Show();
        }

        //kur_bilgileri
        private void kurBilgileriToolStripMenuItem_Click(object sender, EventArgs e)
        {
            kur_bilgileri kur_bilgileri = new kur_bilgileri(globalFirmaID, globalPersonelID);
            kur_bilgileri.Show();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from a finalizer,
            // and the base form is disposed afterwards.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
