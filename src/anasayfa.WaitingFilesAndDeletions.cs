/*
 * Sends locally queued records to the service and applies data files that wait in the program's
 * downloadedData folder to the local SQL Server database. The upload methods read the oldest rows
 * of a queue table, or the log file, into a requestForList, and pass the JSON to
 * allFunction.JsonToTextFileAsync. Only when that call returns true are the rows or the log
 * removed. importWaitingFiles reads the type from each file name and hands the file to the
 * matching loader, one file at a time. All methods share the con connection, the urunSQLProcess
 * command field, the guncelVeriVarmi flag and the same progress controls, and name their files as
 * firm-key-type-suffix.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Timers;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Formatters;
using System.Windows;
using System.Drawing;
using Spire.Pdf;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// Uploads up to dataCount refund request rows from iade_talepleri as one
        /// "refundRequestList" request, then removes exactly that many of the oldest rows once the
        /// request has been written.
        /// </summary>
        private async Task uploadRefundRequestList()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("İade talep bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            // The connection is opened when checkConnectionStatus(con) returns true and closed at
            // the end when it returns false. The other methods here that use con follow the same
            // pairing, so the two calls must stay matched.
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            // Rows are taken oldest first by talep_id. The column order fixes the ItemArray
            // indexes 0 to 6 used in the loop below.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " talep_id,personel_id,urun_barkodu,adet,iade_aciklama,tarih,saat FROM iade_talepleri ORDER BY talep_id ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            // This count sizes every array in the request and also sets N in the later DELETE TOP
            // (N). Both must come from the same read.
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet ürün iade talep bilgisi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "refundRequestList";
                // The arrays are parallel: index i in each one describes row i. The row id goes
                // into islem_sifreleri rather than a field of its own.
                rfl.personel_idler = new string[toplamkayit];
                rfl.urun_barkodlari = new string[toplamkayit];
                rfl.adetler = new string[toplamkayit];
                rfl.iade_aciklamalari = new string[toplamkayit];
                rfl.tarihler = new string[toplamkayit];
                rfl.saatler = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                // Marks that this cycle found data to integrate. The flag is only ever set to true
                // here, never reset.
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.personel_idler[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.urun_barkodlari[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.adetler[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.iade_aciklamalari[i] = kayit.ItemArray.GetValue(4).ToString();
                    // Date and time are stored locally as separate columns. They pass through
                    // allFunction converters before going into the request.
                    rfl.tarihler[i] = allFunction.convertDateToService(kayit.ItemArray.GetValue(5).ToString());
                    rfl.saatler[i] = allFunction.convertTimeToService(kayit.ItemArray.GetValue(6).ToString());
                }
                // Each path gets its own RandomString(10) call, so the .txt and .zip names need
                // not share a suffix. The firm-key-type-suffix layout is the same one
                // importWaitingFiles splits on '-'.
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // The queue rows are deleted only when JsonToTextFileAsync returns true. On false
                // they stay in iade_talepleri and are read again on the next run.
                if (await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath))
                {
                    // This deletes the same oldest-first slice that was read, as long as no row
                    // with a lower talep_id was added in between. For example, with dataCount 500
                    // and 1200 rows queued, rows 1 to 500 by talep_id are sent and deleted, and
                    // 700 remain for the next run.
                    urunSQLProcess = new SqlCommand("DELETE TOP (" + toplamkayit + ") FROM iade_talepleri WHERE talep_id IN (SELECT TOP " + toplamkayit + " talep_id  FROM iade_talepleri ORDER BY talep_id ASC)", con);
                    urunSQLProcess.ExecuteNonQuery();
                }
                entegrasyonDetayYaz(toplamkayit + " adet ürün iade talep bilgisi sunucuya aktarıldı.");
            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
        }

        /// <summary>
        /// Imports every waiting .txt file in downloadedData that belongs to the current firm. The
        /// third '-'-separated part of the file name picks the loader. Files are processed in the
        /// order Directory.GetFiles returns them.
        /// </summary>
        private async Task importWaitingFiles()
        {
            string folderPath = "downloadedData";
            // The folder is looked up in the program's own folder, and each file is handed on as
            // "downloadedData/NAME.txt", the form the steps read from the program's folder.
            string[] files = Array.ConvertAll(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + folderPath, "*-*-*-*.txt"), f => folderPath + "/" + Path.GetFileName(f));

            // Each branch awaits its Task.Run before the loop moves on. Files are therefore never
            // loaded in parallel, and one that depends on another is only ordered by the listing.
            foreach (string filePath in files)
            {
                // For example, "42-KEY-productList-a1b2c3.txt" gives the parts "42", "KEY",
                // "productList" and "a1b2c3". The id is "42" and the data type is "productList".
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                string[] parts = fileName.Split('-');

                // Names matched by the "*-*-*-*.txt" pattern hold at least three '-'. They split
                // into four or more parts, so in practice this check passes for every listed file.
                if (parts.Length >= 3)
                {
                    string id = parts[0];
                    string dataType = parts[2];
                    // The comparison is an exact, case-sensitive string match. Files of other
                    // firms are skipped and stay in the folder.
                    if (id.Equals(globalFirmaID))
                    {
                        // An exception thrown inside any Task.Run lambda comes back out at its
                        // await, so this one handler covers every data type.
                        try
                        {
                            if (dataType == "salesContentList")
                            {
                                // Task.Run keeps the loading work off the calling thread. Its
                                // await still holds the loop until that file is done.
                                await Task.Run(async () =>
                                {
                                    await new yerelDosyaIndirici(this, filePath).DownloadSalesContentListAsync();
                                });

                            }
                            else if (dataType == "deletedList")
                            {
                                // Passing the path puts downloadDeleteProcess in local mode. It
                                // reads this file instead of calling the server, and deletes the
                                // file when it finishes.
                                await Task.Run(async () =>
                                {
                                    await downloadDeleteProcess(filePath);
                                });
                            }
                            else if (dataType == "productList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürünler yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadProductListAsync();
                                });
                            }
                            else if (dataType == "salesInfoList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Satış bilgileri yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadSalesInfoListAsync();
                                });
                            }
                            else if (dataType == "categoryList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Kategoriler yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadCategoriesAsync();
                                });
                            }
                            else if (dataType == "customerList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Müşteri bilgileri yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadCustomerListAsync();
                                });
                            }
                            else if (dataType == "paymentList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ödemeler yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadPaymentListAsync();
                                });
                            }
                            else if (dataType == "receivablesList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Alacaklar yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadReceivablesListAsync();
                                });
                            }
                            else if (dataType == "userCurrencyList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Kullanıcı para birimi yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadUserCurrencyListAsync();
                                });
                            }
                            else if (dataType == "expenseList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Giderler yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadExpenseListAsync();
                                });
                            }
                            else if (dataType == "paymentDebtList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Borçlar yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadPaymentDebtListAsync();
                                });
                            }
                            else if (dataType == "firmList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Firma bilgileri yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadFirmListAsync();
                                });
                            }
                            else if (dataType == "incomeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Gelirler yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadIncomeListAsync();
                                });
                            }
                            else if (dataType == "inExTypeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Gelir gider tipleri yerelden aktarılıyor.");
                                    await new yerelDosyaIndirici(this, filePath).DownloadInExTypeListAsync();
                                });
                            }
                            else if (dataType == "invoiceInfoList")
                            {
                                // The invoice, payment type, product tree, variant, sales other
                                // and staff types use methods of this class with the file path.
                                // The earlier types use a new yerelDosyaIndirici built with this
                                // form.
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Fatura bilgileri yerelden aktarılıyor.");
                                    await downloadInvoiceInfoList(filePath);
                                });
                            }
                            else if (dataType == "invoiceProductsList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Fatura ürünleri yerelden aktarılıyor.");
                                    await downloadInvoiceProductsList(filePath);
                                });
                            }
                            else if (dataType == "invoiceRefundProductsList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Fatura iade ürünleri yerelden aktarılıyor.");
                                    await downloadInvoiceRefundProductsList(filePath);
                                });
                            }
                            else if (dataType == "paymentTypeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ödeme tipleri yerelden aktarılıyor.");
                                    await downloadPaymentTypeList(filePath);
                                });
                            }
                            else if (dataType == "productTreeList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürün ağacı bilgileri yerelden aktarılıyor.");
                                    await downloadProductTreeList(filePath);
                                });
                            }
                            else if (dataType == "productVariantList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürün varyant bilgileri yerelden aktarılıyor.");
                                    await downloadProductVariantList(filePath);
                                });
                            }
                            else if (dataType == "salesOtherList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Satış diğer bilgiler yerelden aktarılıyor.");
                                    await downloadSalesOtherList(filePath);
                                });

                            }
                            else if (dataType == "staffList") {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Personeller yerelden aktarılıyor.");
                                    await downloadStaffList(filePath);
                                });
                            }
                            else if (dataType == "staffAuthList") {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Personel yetkileri yerelden aktarılıyor.");
                                    await downloadStaffAuthList(filePath);
                                });
                            }
                            else if (dataType == "staffInformationList") {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Personel bilgileri yerelden aktarılıyor.");
                                    await downloadStaffInformationList(filePath);
                                });
                            }
                            else if (dataType == "variantList")
                            {
                                await Task.Run(async () =>
                                {
                                    entegrasyonDetayYaz("Ürün varyantları yerelden aktarılıyor.");
                                    await downloadVariantList(filePath);
                                });
                            }

                        }
                        catch (Exception ex)
                        {
                            // On any failure the method logs the error, sets hataDurumu and shows
                            // the message in red. It then reschedules integration on the
                            // no-connection interval and clears the folder.
                            allFunction.hatayiLogla(ex);
                            hataDurumu = true;
                            richTextBox1.ForeColor = System.Drawing.Color.Red;
                            richTextBox1.Text = ex.Message + ". Entegrasyon otomatik olarak tekrar denenecek. [Code Ax001]";
                            if (!allFunction.checkConnectionStatus(con))
                                con.Close();
                            // Both timers are stopped before the interval changes and then started
                            // again. The next automatic attempt therefore counts a full
                            // notConnectionTimer period from now.
                            timer1.Stop();
                            countdownTimer.Stop();
                            timer1.Interval = notConnectionTimer;
                            timer1.Start();
                            countdownTimer.Start();
                            // The interval is in milliseconds, and remainingTime counts seconds
                            // for the countdown. For example, an interval of 30000 gives 30.
                            remainingTime = timer1.Interval / 1000; // kalan süreyi saniye cinsine çevirdik.
                            // Every file in downloadedData is deleted, whatever its firm or type.
                            // This includes files that have not been imported yet.
                            string directoryPath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/";
                            string[] filesOld = Directory.GetFiles(directoryPath);
                            foreach (var file in filesOld)
                            {
                                File.Delete(file);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies deletion orders, either fetched from the server when localFileAddress is empty
        /// or read from a local file when it is given. Each order is run against the local tables,
        /// and the data file is removed afterwards.
        /// </summary>
        private async Task downloadDeleteProcess(string localFileAddress = "")
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            label35.Text = "Entegrasyon işlemi başladı...";
            requestForList rfl = new requestForList();
            rfl.firma_id = globalFirmaID;
            rfl.appKey = appKey;
            rfl.version = allFunction.version;
            rfl.type = "deletedList";
            // The request JSON is built in both modes, but it is only sent in server mode.
            string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
            string responseJSON = "";
            JObject responseData = null;
            if (localFileAddress.Length == 0)
            {
                // JObject.Parse throws on a reply that is not a JSON object. In server mode
                // responseData is therefore never null once this line completes.
                responseJSON = await ServerCommunication.getDataFromServer(requestJSON, "generalServiceProcess.php");
                responseData = JObject.Parse(responseJSON);
            }
            // In local mode responseData stays null, so the file path alone lets the method go on.
            if (responseData != null || localFileAddress.Length > 0)
            {
                JArray responseChildrenData = null;
                if (localFileAddress.Length > 0)
                {
                    responseChildrenData = await allFunction.getDataFileFromDirectory(localFileAddress);
                }
                else if (responseData["status"].Value<bool>())
                    responseChildrenData = await allFunction.getDataFile(responseData["fileAdress"].ToString());
                // An empty or missing list skips all database work. In local mode the file is
                // still deleted below.
                if (responseChildrenData != null && responseChildrenData.Count > 0)
                {
                    int sira = 1;
                    // The total drives the counter text and the percentage for the progress bar.
                    int guncellenecekVeriSayisi = responseChildrenData.Count();
                    if (allFunction.checkConnectionStatus(con))
                        con.Open();
                    if (guncellenecekVeriSayisi > 0)
                        guncelVeriVarmi = true;
                    guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + guncellenecekVeriSayisi;
                    entegrasyonDetayYaz(guncellenecekVeriSayisi + " adet silme bilgisi " + (localFileAddress.Length == 0 ? "sunucudan indiriliyor." : "yerelden aktarılıyor."));
                    foreach (var childData in responseChildrenData)
                    {
                        // Each item must carry processID, processType and content1 to content5. A
                        // missing key gives a null token, and ToString on it throws.
                        string islem_id = childData["processID"].ToString();

                        string islem_turu = childData["processType"].ToString();
                        string icerik_1 = childData["content1"].ToString();
                        string icerik_2 = childData["content2"].ToString();
                        string icerik_3 = childData["content3"].ToString();
                        string icerik_4 = childData["content4"].ToString();
                        string icerik_5 = childData["content5"].ToString();

                        bool isOK = false;
                        if (islem_turu == "urunler")
                        {
                            // The value is passed as a VarChar parameter, so a barcode containing
                            // quotes is matched as text.
                            urunSQLProcess = new SqlCommand("DELETE FROM urunler WHERE urun_barkodu=@icerik_1", con);
                            urunSQLProcess.Parameters.Add("@icerik_1", SqlDbType.VarChar);
                            urunSQLProcess.Parameters["@icerik_1"].Value = icerik_1;
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "musteriler")
                        {
                            // Customers are matched by name. Every row with that name is deleted,
                            // not just one.
                            urunSQLProcess = new SqlCommand("DELETE FROM musteriler WHERE musteri_adi=@icerik_1", con);
                            urunSQLProcess.Parameters.Add("@icerik_1", SqlDbType.VarChar);
                            urunSQLProcess.Parameters["@icerik_1"].Value = icerik_1;
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "allData")//Bütün bilgiler silinecek
                        {
                            urunSQLProcess = new SqlCommand("DELETE FROM firmalar", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM firmalar_borc_odeme", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM gelirler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM giderler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM musteriler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM musteriler_alacak_odeme", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM odemeler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM personel_yetkileri", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM personeller", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM satislar", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM satislar_bilgi", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM satislar_bilgi_diger", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urunler ", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM alis_faturalari_bilgiler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM alis_faturalari_urunler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM alis_faturalari_iade", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM kategoriler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM silme_islemleri", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM personel_kisisel_bilgiler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM okutulan_urunler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM iade_talepleri", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_varyantlari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_agaclari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM gunluk_kur_uye", con);
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "allProduct")//sadece ürünler silinecek
                        {
                            urunSQLProcess = new SqlCommand("DELETE FROM urunler ", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM okutulan_urunler", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_varyantlari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_agaclari", con);
                            urunSQLProcess.ExecuteNonQuery();
                            urunSQLProcess = new SqlCommand("DELETE FROM urun_varyant_bilgisi", con);
                            urunSQLProcess.ExecuteNonQuery();
                            isOK = true;
                        }
                        else if (islem_turu == "runSQL")
                        {
                            if (icerik_1.Length > 0)
                            {
                                Console.WriteLine("icerik_1 : " + icerik_1);
                                urunSQLProcess = new SqlCommand(icerik_1, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_2.Length > 0)
                            {
                                Console.WriteLine("icerik_2 : " + icerik_2);
                                urunSQLProcess = new SqlCommand(icerik_2, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_3.Length > 0)
                            {
                                Console.WriteLine("icerik_3 : " + icerik_3);
                                urunSQLProcess = new SqlCommand(icerik_3, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_4.Length > 0)
                            {
                                Console.WriteLine("icerik_4 : " + icerik_4);
                                urunSQLProcess = new SqlCommand(icerik_4, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            if (icerik_5.Length > 0)
                            {
                                Console.WriteLine("icerik_5 : " + icerik_5);
                                urunSQLProcess = new SqlCommand(icerik_5, con);
                                urunSQLProcess.ExecuteNonQuery();
                            }
                            isOK = true;
                        }
                        // Only recognised process types move the counter. With 3 items the bar
                        // goes 33, 66, 100 through integer division. If an item has an unknown
                        // type, the bar ends below 100.
                        if (isOK)
                        {
                            guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : " + sira + " / " + guncellenecekVeriSayisi;
                            progressBar1.Value = sira * 100 / guncellenecekVeriSayisi;
                            sira++;
                        }
                    }
                    // The connection is closed before the image cleanup, which runs on a worker
                    // thread.
                    if (!allFunction.checkConnectionStatus(con))
                        con.Close();
                    // Cleanup runs only when at least one item was received, whatever the process
                    // types were.
                    await Task.Run(() => urunResimleriniTemizle());
                }
                // In server mode the name of the local copy comes from the server's file name with
                // a .txt extension. For example, "abc.zip" becomes "downloadedData/abc.txt".
                if (localFileAddress.Length == 0 && responseData != null && responseData["status"].Value<bool>())
                    localFileAddress = "downloadedData/" + Path.ChangeExtension(responseData["fileAdress"].ToString(), ".txt");
                // The path is resolved against the program's folder. The file is deleted if
                // present, so a processed local file is not imported again.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + localFileAddress))
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + localFileAddress);
            }
        }

        /// <summary>
        /// Sends the whole log file as the fileContent of a "logFile" request when the file exists.
        /// </summary>
        private async Task uploadLogFile()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Log dosyası kontrol ediliyor.");
            // This is relative to the program's folder. When the file is absent the method only
            // writes its status message.
            string logFileAddress = "logGaldaRex.txt";
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + logFileAddress))
            {
                entegrasyonDetayYaz("Log dosyası sunucuya aktarılıyor.");
                string fileContent = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + logFileAddress);
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "logFile";
                rfl.fileContent = fileContent;
                // The name follows the same firm-key-type-suffix layout as the other uploads, with
                // "logFile" as the type part.
                string txtFileAddress = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-logFile-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-logFile-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // The log is removed only once the service has it; otherwise it is sent next time.
                if (await allFunction.JsonToTextFileAsync(requestJSON, txtFileAddress, zipFilePath))
                {
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + logFileAddress);
                    entegrasyonDetayYaz("Log dosyası aktarıldı.");
                }
            }
        }

        /// <summary>
        /// Uploads up to dataCount rows of silme_islemleri as a "deletedList" request. Once the
        /// request has been written, it removes that same oldest slice and then cleans product
        /// images if any rows were read.
        /// </summary>
        private async Task uploadDeleteProcess()
        {
            label35.ForeColor = Color.Black;
            progressBar1.Value = 0;
            entegrasyonDetayYaz("Silinen ürünler bilgisi sunucuya aktarılmak için kontrol ediliyor.");
            if (allFunction.checkConnectionStatus(con))
                con.Open();
            // Rows are read oldest first by islem_id. ItemArray indexes 0 to 6 follow this column
            // order.
            SqlDataAdapter adptr = new SqlDataAdapter("SELECT TOP " + dataCount + " islem_id,islem_turu,icerik_1,icerik_2,icerik_3,icerik_4,icerik_5 FROM silme_islemleri ORDER BY islem_id ASC", con);
            DataSet ds = new DataSet();
            adptr.Fill(ds, "icerik");
            int toplamkayit = ds.Tables["icerik"].Rows.Count;
            if (toplamkayit > 0)
            {
                entegrasyonDetayYaz(toplamkayit + " adet ürün silme işlemi sunucuya aktarılıyor.");
                requestForList rfl = new requestForList();
                rfl.firma_id = globalFirmaID;
                rfl.appKey = appKey;
                rfl.version = allFunction.version;
                rfl.type = "deletedList";
                rfl.icerik_1ler = new string[toplamkayit];
                rfl.icerik_2ler = new string[toplamkayit];
                rfl.icerik_3ler = new string[toplamkayit];
                rfl.icerik_4ler = new string[toplamkayit];
                rfl.icerik_5ler = new string[toplamkayit];
                // These are parallel arrays, one slot per row. The islem_id goes into
                // islem_sifreleri, and islem_turu into islem_turleri.
                rfl.islem_turleri = new string[toplamkayit];
                rfl.islem_sifreleri = new string[toplamkayit];
                guncelVeriVarmi = true;
                guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / " + toplamkayit;
                for (int i = 0; i < toplamkayit; i++)
                {
                    DataRow kayit = ds.Tables["icerik"].Rows[i];
                    rfl.islem_sifreleri[i] = kayit.ItemArray.GetValue(0).ToString();
                    rfl.islem_turleri[i] = kayit.ItemArray.GetValue(1).ToString();
                    rfl.icerik_1ler[i] = kayit.ItemArray.GetValue(2).ToString();
                    rfl.icerik_2ler[i] = kayit.ItemArray.GetValue(3).ToString();
                    rfl.icerik_3ler[i] = kayit.ItemArray.GetValue(4).ToString();
                    rfl.icerik_4ler[i] = kayit.ItemArray.GetValue(5).ToString();
                    rfl.icerik_5ler[i] = kayit.ItemArray.GetValue(6).ToString();
                }
                string jsonFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".txt";
                string zipFilePath = AppDomain.CurrentDomain.BaseDirectory + "downloadedData/" + globalFirmaID + "-" + appKey + "-" + rfl.type + "-" + allFunction.RandomString(10) + ".zip";
                string requestJSON = JsonConvert.SerializeObject(rfl, ignoreNullJSON);
                // On false the rows stay in silme_islemleri and are sent again on the next run.
                if (await allFunction.JsonToTextFileAsync(requestJSON, jsonFilePath, zipFilePath))
                {
                    // This removes the N lowest islem_id rows that were just read. For example,
                    // with dataCount 200 and 50 queued rows, all 50 go and the table is left
                    // empty.
                    urunSQLProcess = new SqlCommand("DELETE TOP (" + toplamkayit + ") FROM silme_islemleri WHERE islem_id IN (SELECT TOP " + toplamkayit + " islem_id FROM silme_islemleri ORDER BY islem_id ASC)", con);
                    urunSQLProcess.ExecuteNonQuery();
                }
                entegrasyonDetayYaz(toplamkayit + " adet ürün silme işlemi sunucuya aktarıldı.");

            }
            if (!allFunction.checkConnectionStatus(con))
                con.Close();
            // This depends only on rows having been read, not on whether the upload returned true.
            if (toplamkayit > 0)
            {
                await Task.Run(() => urunResimleriniTemizle());
            }
        }
    }
}
