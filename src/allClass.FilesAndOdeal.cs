/*
 * Moves data files and sale notices between the app and its web services. getDataFile uses
 * downloadFile to fetch a zip from siteDownloadDataLink into the downloadedData folder under the
 * app's base directory, extracts it, and reads the gzip-compressed JSON .txt inside it.
 * getDataFileFromDirectory reads such a .txt that is already on disk. Uploads run the reverse
 * chain JsonToTextFileAsync, CreateZipFromTxt, UploadFileAsync: it gzips JSON into a .txt, zips
 * that file, deletes the .txt and posts the zip under siteLink. sendOdealRequest shows a loading
 * form, checks the local sales table and, for a sale already marked as updated, asks the main site
 * to forward it, then shows the outcome on the form.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.IO.Ports;
using System.IO;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Dynamic;
using System.Security.Cryptography;
using System.IO.Compression;
using Hugin.POS.CompactPrinter.FP300;
using System.Diagnostics;
using System.Management.Instrumentation;
namespace WindowsFormsApplication2
{
    partial class allClass
    {
        /// <summary>
        /// Null until set elsewhere; sendOdealRequest takes its own firma_id parameter, which hides
        /// this field inside that method.
        /// </summary>
        public string firma_id = null;
        public string personel_id = null;
        /// <summary>
        /// Base for UploadFileAsync, which appends "/generalServiceProcess.php" to it.
        /// </summary>
        public string siteLink = "https://desktop.pos-vendor.example:443/desktopCom_bsu/";
        /// <summary>
        /// Base for the forwarding request in sendOdealRequest.
        /// </summary>
        public string mainSiteLink = "https://www.pos-vendor.example/";
        public string version = "3.0.4";
        public string minorversion = "74";
        /// <summary>
        /// getDataFile appends the remote file name to this prefix to form the download URL.
        /// </summary>
        public string siteDownloadDataLink = "https://desktop.pos-vendor.example:443/desktopFiles/";
        public string serialKey = null;
        public string GetProcessorId = "";
        public string GetBoardProductId = "";
        public string GetHDDSerialNo = "";
        public float fis_boyut = 0;

        /// <summary>
        /// Typed dynamic, so changeDetailMessage, Owner, Show and Invoke are bound at run time. It
        /// holds the form from the latest sendOdealRequest call, and that call's finally block
        /// closes whatever form this field refers to.
        /// </summary>
        private dynamic loadingForm = null;
        private void pdfAc(string filename)
        {
            // The path goes straight to Process.Start; a missing file or an unopenable type raises
            // an exception to the caller.
            Process.Start(filename);
        }


        public async Task downloadProductImage(string productImageLink,string fileName)
        {
            // The extension comes from the URI path only, so a query string is dropped; for
            // example ".../img/42.jpg?v=2" gives ".jpg", and the file is saved as fileName +
            // ".jpg".
            string dosyaUzantisi = Path.GetExtension(new Uri(productImageLink).AbsolutePath);
            // An existing file with the same name and extension counts as already downloaded, so
            // no request is made.
            if (!File.Exists(urunResimDirectory()+fileName+dosyaUzantisi))
            {
                urunResmiDirectoryControl();
                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(productImageLink))
                    {
                        // A non-success status writes nothing and raises nothing. Network and I/O
                        // exceptions are not caught here and reach the caller.
                        if (response.IsSuccessStatusCode)
                        {
                            byte[] dosyaIcerigi = await response.Content.ReadAsByteArrayAsync();
                            string tamDosyaAdi = $"{fileName}{dosyaUzantisi}";

                            // FileMode.Create overwrites any partial file; the last argument asks
                            // for asynchronous I/O to match WriteAsync.
                            using (FileStream fs = new FileStream(urunResimDirectory()+tamDosyaAdi, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                            {
                                await fs.WriteAsync(dosyaIcerigi, 0, dosyaIcerigi.Length);
                            }
                        }
                    }
                }
            }
        }

        private static Random random = new Random();

        /// <summary>
        /// Returns false instead of throwing: an HTTP error status, a network failure or a missing
        /// target folder all land in the catch and are logged.
        /// </summary>
        public async Task<bool> downloadFile(string url, string dosyaYolu)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        // Turns a 4xx or 5xx reply into an exception so no error body is written
                        // to disk as data.
                        response.EnsureSuccessStatusCode();
                        byte[] dosyaIcerigi = await response.Content.ReadAsByteArrayAsync();

                        using (FileStream fs = new FileStream(dosyaYolu, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                        {
                            await fs.WriteAsync(dosyaIcerigi, 0, dosyaIcerigi.Length);
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                hatayiLogla(ex, null);
                return false;
            }
        }
        /// <summary>
        /// Returns null when the download fails or any later step throws. The zip must hold a .txt
        /// with the same base name as remoteFileName; for example, "items.zip" is saved to
        /// downloadedData/items.zip and the data is read from downloadedData/items.txt.
        /// </summary>
        public async Task<JArray> getDataFile(string remoteFileName)
        {
            string fileAddress = siteDownloadDataLink + remoteFileName;
            string localFileAddress = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + remoteFileName;

            bool isDownloadFile = await downloadFile(fileAddress, localFileAddress);
            if (isDownloadFile)
            {
                string targetDirectory = AppDomain.CurrentDomain.BaseDirectory + "downloadedData";
                try
                {
                    using (ZipArchive archive = ZipFile.OpenRead(localFileAddress))
                    {
                        // Files left over from an earlier download are deleted first, because
                        // extracting to a directory without overwrite throws when a target file
                        // already exists.
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            string hedefDosyaYolu = Path.Combine(targetDirectory, entry.FullName);
                            if (File.Exists(hedefDosyaYolu))
                            {
                                File.Delete(hedefDosyaYolu);
                            }
                        }
                        ZipFileExtensions.ExtractToDirectory(archive, targetDirectory);
                    }
                    // The zip is removed once extracted; the .txt stays until the branch below
                    // decides.
                    File.Delete(localFileAddress);

                    string jsonString = "";
                    string txtFileName = Path.ChangeExtension(remoteFileName, ".txt");
                    string localDataFileAddress = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + txtFileName;

                    // The .txt is not plain text: it is gzip data, the same format
                    // JsonToTextFileAsync writes.
                    using (FileStream compressedFileStream = new FileStream(localDataFileAddress, FileMode.Open))
                    {
                        using (GZipStream gzipStream = new GZipStream(compressedFileStream, CompressionMode.Decompress))
                        {
                            using (StreamReader reader = new StreamReader(gzipStream, Encoding.UTF8))
                            {
                                jsonString = reader.ReadToEnd();
                            }
                        }
                    }
                    JObject jsonNesnesi = JObject.Parse(jsonString);
                    // With a "Results" key, its array is returned and the .txt is kept. If Results
                    // is not an array, JArray.Parse throws and the method returns null.
                    if(jsonNesnesi["Results"] != null)
                    {
                        return JArray.Parse(jsonNesnesi["Results"].ToString());
                    }
                    else
                    {
                        // Without "Results", the .txt is deleted and the whole object comes back
                        // wrapped as a one-element array.
                        File.Delete(localDataFileAddress);
                        return  new JArray(jsonNesnesi);
                    }

                }
                catch (Exception e)
                {
                    hatayiLogla(e, null);
                }
            }
            return null;
        }

        public async Task deleteAllFilesInDownloaded()
        {
            // Resolved against BaseDirectory, the folder getDataFile downloads into.
            string folderPath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData"; // İstediğiniz klasör yolu

            try
            {
                // Only files directly in the folder are listed; subfolders and their contents
                // stay.
                string[] files = Directory.GetFiles(folderPath);

                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                // The first failed delete ends the loop, so the files after it remain; the error
                // goes to the console, not hatayiLogla.
                Console.WriteLine("Silme işlemi sırasında bir hata oluştu: " + ex.Message);
            }
        }
        /// <summary>
        /// The path is relative to the app's base directory and must point to a gzip-compressed
        /// JSON file. It returns the same shapes as getDataFile, and null on any error, which is
        /// printed to the console.
        /// </summary>
        public async Task<JArray> getDataFileFromDirectory(string localFileAddress)
        {
            try
            {
                string jsonString = "";
                string localDataFileAddress = AppDomain.CurrentDomain.BaseDirectory + localFileAddress;
                using (FileStream compressedFileStream = new FileStream(localDataFileAddress, FileMode.Open))
                {
                    using (GZipStream gzipStream = new GZipStream(compressedFileStream, CompressionMode.Decompress))
                    {
                        using (StreamReader reader = new StreamReader(gzipStream, Encoding.UTF8))
                        {
                            jsonString = reader.ReadToEnd();
                        }
                    }
                }
                JObject jsonNesnesi = JObject.Parse(jsonString);
                if (jsonNesnesi["Results"] != null)
                {
                    return JArray.Parse(jsonNesnesi["Results"].ToString());
                }
                else
                {
                    File.Delete(localDataFileAddress);
                    return new JArray(jsonNesnesi);
                }
            }
            catch(Exception e)
            {
                Console.WriteLine("Bir hata oluştu: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// The result is whatever UploadFileAsync returns: the response JObject, true or false.
        /// </summary>
        public async Task<dynamic> JsonToTextFileAsync(string jsonString, string filePath,string zipFilePath)
        {
            byte[] jsonBytes = Encoding.UTF8.GetBytes(jsonString);
            // Clears an older file at the path; File.Delete does not throw when the file is
            // absent.
            File.Delete(filePath);
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Compress))
            {
                gzipStream.Write(jsonBytes, 0, jsonBytes.Length);
            }

            // The gzip stream is disposed before this line, so the compressed data is complete on
            // disk before it is zipped.
            return await CreateZipFromTxt(filePath, zipFilePath);
        }


        public async Task<dynamic> CreateZipFromTxt(string txtFilePath, string zipFilePath)
        {
            File.Delete(zipFilePath);
            using (ZipArchive archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
            {
                // The entry keeps only the file name, so extraction on the other side places it at
                // the archive root.
                archive.CreateEntryFromFile(txtFilePath, Path.GetFileName(txtFilePath));
            }
            // Only the zip remains after this line, and UploadFileAsync deletes it only when the
            // server reports success.
            File.Delete(txtFilePath);

            return await UploadFileAsync(zipFilePath);
        }

        /// <summary>
        /// No exception is caught here; an HTTP error status or unparsable JSON reaches the caller.
        /// </summary>
        public async Task<dynamic> UploadFileAsync(string filePath)
        {
            string serverUrl = siteLink + "/generalServiceProcess.php";

            using (HttpClient client = new HttpClient())
            using (MultipartFormDataContent content = new MultipartFormDataContent())
            {
                content.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));

                HttpResponseMessage response = await client.PostAsync(serverUrl, content);
                response.EnsureSuccessStatusCode();
                string responseJSON = await response.Content.ReadAsStringAsync();

                JObject responseData = JObject.Parse(responseJSON);

                // A reply with responseType "data" is returned whole as a JObject and the zip is
                // kept on disk.
                if (responseData.ContainsKey("responseType") && responseData["responseType"]?.ToString() == "data")
                {
                    return responseData;
                }
                else if (responseData["status"].Value<bool>() == true)
                {
                    // A status of true deletes the uploaded zip and yields true; any other status
                    // yields false and keeps the file.
                    File.Delete(filePath);
                    return true;
                }
                return false;
            }

        }
        /// <summary>
        /// Shows the loading form on the calling thread before the work starts, so it must be
        /// called from the UI thread.
        /// </summary>
        public async Task sendOdealRequest(Form ownerForm, SqlConnection con, string firma_id, bool isSendingSalesData, string satis_kodu)
        {
            loadingForm = new LoadingForm("Satış Ödeal'a Gönderiliyor");
            loadingForm.Owner = ownerForm;
            loadingForm.Show();

            // The body runs on a pool thread; loadingForm.changeDetailMessage and Close hand their
            // work to the UI thread that showed the form. The 3-second Thread.Sleep keeps the
            // final message visible and blocks that pool thread, not the UI.
            await Task.Run(async () =>
            {
                try
                {
                    // Three cases reach the form: a sale still being sent to the web, no active
                    // sale (satis_kodu equals the placeholder text), or an actual forwarding
                    // attempt.
                    if (!isSendingSalesData)
                    {
                        if (satis_kodu != "Bekleniyor...")
                        {
                            // A row with guncelleme=1 for this sales code marks the sale as
                            // already on the web; only then is it forwarded.
                            SqlDataAdapter adptr = new SqlDataAdapter("SELECT guncelleme FROM satislar_bilgi WHERE satis_kodu=@satis_kodu AND guncelleme=1", con);
                            adptr.SelectCommand.Parameters.AddWithValue("@satis_kodu", satis_kodu);
                            DataSet ds = new DataSet();
                            adptr.Fill(ds, "urun");
                            if (ds.Tables["urun"].Rows.Count > 0)
                            {
                                // Built from the firma_id parameter, not the field. The values are
                                // concatenated without URL encoding.
                                string url = mainSiteLink + "sendOdealPOS?branchID=" + firma_id + "&salesCode=" + satis_kodu;

                                try
                                {
                                    using (HttpClient client = new HttpClient())
                                    {
                                        HttpResponseMessage response = await client.GetAsync(url);
                                        response.EnsureSuccessStatusCode();

                                        string responseBody = await response.Content.ReadAsStringAsync();
                                        JObject obj = JObject.Parse(responseBody);
                                        // A result.id means success and the id is shown. Otherwise
                                        // the server's message is shown, which may be null if the
                                        // reply has none.
                                        if (obj["result"] != null && obj["result"]["id"] != null)
                                        {
                                            int id = (int)obj["result"]["id"];
                                            Console.WriteLine("Başarılı :" + id);
                                            loadingForm.changeDetailMessage("Başarılı. İşlem ID :" + id);
                                        }
                                        else
                                        {
                                            var message = (string)obj["message"];
                                            loadingForm.changeDetailMessage(message);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // HTTP and parse errors are logged here without updating the
                                    // form. Database errors from Fill are not caught inside the
                                    // task; they pass through the finally block to the awaiting
                                    // caller.
                                    hatayiLogla(ex, null);
                                }
                            }
                            else
                            {
                                loadingForm.changeDetailMessage("Satış henüz webe aktarılmamış.");
                            }
                        }
                        else
                        {
                            loadingForm.changeDetailMessage("Aktarılacak aktif bir satış yok.");
                        }
                    }
                    else
                    {
                        loadingForm.changeDetailMessage("Satış webe aktarılmaya devam ediyor. Birazdan tekrar deneyin.");
                    }
                    Thread.Sleep(3000);
                }
                finally
                {
                    // The form is closed on the UI thread that showed it, also when the query throws.
                    loadingForm.Invoke(new Action(() => loadingForm.Close()));
                }
            });
        }
    }
}
