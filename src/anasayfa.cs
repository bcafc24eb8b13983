/*
 * Holds the form's shared state and drives one integration run. The constructor prepares
 * allFunction, the SQL connection and the server helpers, and the Load event starts timer1.
 * entegrasyonBaslat runs its steps in a fixed order: serial key, required and waiting files,
 * banner and app options, then the downloads, the uploads, the daily currency and a second
 * delete-process pass. It stops early when the app options refuse use. The success path, both
 * refusal paths and the catch each call sonrakiEntegrasyon, which re-arms timer1 with one of three
 * intervals while countdownTimer shows the seconds left on button5.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        /// <summary>
        /// globalFirmaID is placed in each request body that the download steps build.
        /// </summary>
        string globalFirmaID = "";
        string globalPersonelID = "";
        /// <summary>
        /// appKey is empty until entegrasyonBaslat copies allFunction.serialKey after
        /// runGenerateSerial.
        /// </summary>
        string appKey = "";
        int dataCount = 100;

        allClass allFunction;
        SqlConnection con;
        /// <summary>
        /// The download loops reassign this for every record, so it holds only the most recent
        /// command.
        /// </summary>
        SqlCommand urunSQLProcess;
        JsonSerializerSettings ignoreNullJSON;
        ServerCommunication ServerCommunication;
        dataServices dataService;

        /// <summary>
        /// This flag and hataDurumu are cleared when a run starts. A download step sets this one
        /// when it receives records, and the catch sets hataDurumu.
        /// </summary>
        bool guncelVeriVarmi = false;
        bool hataDurumu = false;
        bool requiredDataFileCheck = false;

        // Zamanlayıcı süreleri milisaniyedir; sunucu getAppOptions ile yenilerini verir.
        int remainingTime = 0;
        /// <summary>
        /// 60000 ms is the 60 s delay after a failure or a connection refusal, 300000 ms is the 5
        /// min delay after a success, and 600000 ms is the 10 min delay when usage is refused.
        /// </summary>
        int notConnectionTimer = 60000;
        int nextIntegrationTimer = 300000;
        int integrationBreakTimer = 600000;

        // checkAppOptions'ın doldurduğu lisans ve kullanım bilgileri
        bool userAppUsageStatusForConnection = false;
        bool userAppUsageStatus = false;
        string userAppUsageStatusDesc = "";
        bool systemStatus = false;
        bool isMainApp = false;
        bool licenseStatus = false;
        string licenseEndDate = "";
        string appAlias = "";

        string globalBannerURL = "";
        bool globalBannerShow = false;

        public anasayfa(string firma_id, string personel_id)
        {
            InitializeComponent();
            globalFirmaID = firma_id;
            globalPersonelID = personel_id;

            allFunction = new allClass();
            allFunction.firma_id = firma_id;
            allFunction.personel_id = personel_id;
            allFunction.downloadDataFilesDirectoryControl();
            con = allFunction.connectToDB();
            ignoreNullJSON = allFunction.ignoreNullJSON();
            // dataService is built with the still-empty appKey and is rebuilt in entegrasyonBaslat
            // once the serial key is known.
            dataService = new dataServices(globalFirmaID, appKey);
            ServerCommunication = new ServerCommunication(allFunction);

            // İlk entegrasyon pencere açılınca timer1 ile başlar.
            Load += (s, e) => timer1.Start();
        }

        /// <summary>
        /// Bir adımın satırını label35'e yazar; renk verilmezse siyah. Havuz iş parçacığından
        /// çağrıldığında yazma, kontrolün Invoke'u ile yapılır.
        /// </summary>
        private void entegrasyonDetayYaz(string text, Color color = default(Color))
        {
            // A call from another thread re-enters this method on the UI thread and then returns,
            // so the label is only written by its owning thread.
            if (label35.InvokeRequired)
            {
                label35.Invoke(new Action(() => entegrasyonDetayYaz(text, color)));
                return;
            }
            // default(Color) is Color.Empty, so callers that omit the color and callers that pass
            // Color.Empty both get black.
            label35.ForeColor = color.IsEmpty ? Color.Black : color;
            label35.Text = text;
        }

        /// <summary>
        /// timer1'i verilen süre sonra yeniden kurar; countdownTimer kalan saniyeyi gösterir.
        /// </summary>
        private void sonrakiEntegrasyon(int sure)
        {
            // Both timers stop before the interval changes, so the new delay counts from now
            // rather than from the previous tick.
            timer1.Stop();
            countdownTimer.Stop();
            timer1.Interval = sure;
            // The countdown is derived from the interval; for example, 300000 ms gives 300
            // seconds.
            remainingTime = timer1.Interval / 1000;
            timer1.Start();
            countdownTimer.Start();
        }

        private void countdownTimer_Tick(object sender, EventArgs e)
        {
            // The countdown stops at 0 instead of going negative.
            if (remainingTime > 0)
                remainingTime--;
            button5.Text = "Entegrasyonu Başlat (" + remainingTime + " sn)";
        }

        /// <summary>
        /// button5 ve timer1'in başlattığı entegrasyon: anasayfa.IntegrationSteps.cs'teki run… adımlarını
        /// sırasıyla çalıştırır.
        /// </summary>
        private async void entegrasyonBaslat(object sender, EventArgs e)
        {
            // The timers stop first so no tick can start an overlapping run while this async
            // handler awaits, and button5 is disabled for the same reason.
            timer1.Stop();
            countdownTimer.Stop();
            button5.Enabled = false;
            hataDurumu = false;
            guncelVeriVarmi = false;
            try
            {
                // runGenerateSerial must run first. Its serialKey becomes appKey, and dataService
                // is rebuilt so the later steps use that key.
                await runGenerateSerial();
                appKey = allFunction.serialKey;
                dataService = new dataServices(globalFirmaID, appKey);
                // Required files are fetched only while requiredDataFileCheck is false.
                if (!requiredDataFileCheck)
                    await runDownloadRequiredFiles();
                await runImportWaitingFiles();
                await runGetBanner();
                await runCheckAppOptions();
                // The connection refusal is checked before the general usage flag, and each one
                // returns before any data step with its own delay; finally still re-enables
                // button5.
                if (userAppUsageStatusForConnection)
                {
                    richTextBox1.ForeColor = Color.Red;
                    richTextBox1.Text = userAppUsageStatusDesc;
                    sonrakiEntegrasyon(notConnectionTimer);
                    return;
                }
                if (!userAppUsageStatus)
                {
                    richTextBox1.ForeColor = Color.Red;
                    richTextBox1.Text = userAppUsageStatusDesc;
                    sonrakiEntegrasyon(integrationBreakTimer);
                    return;
                }
                // Downloads all finish before any upload begins.
                await runGetUserInformation();
                await runDownloadIntegrationList();
                await runDownloadDeleteProcess();
                await runDownloadProductList();
                await runDownloadProductTreeList();
                await runDownloadProductVariantList();
                await runDownloadPaymentTypeList();
                await runDownloadCategories();
                await runDownloadCustomerList();
                await runDownloadPaymentList();
                await runDownloadReceivablesList();
                await runDownloadFirmList();
                await runDownloadPaymentDebtList();
                await runDownloadExpenseList();
                await runDownloadIncomeList();
                await runDownloadInExTypeList();
                await runDownloadStaffList();
                await runDownloadStaffAuthList();
                await runDownloadStaffInformationList();
                await runDownloadVariantList();
                await runDownloadUserCurrencyList();
                await runDownloadSalesInfoList();
                await runDownloadSalesContentList();
                await runDownloadSalesOtherList();
                await runDownloadInvoiceInfoList();
                await runDownloadInvoiceProductsList();
                await runDownloadInvoiceRefundProductsList();
                await runUploadSalesInfoList();
                await runUploadCategories();
                await runUploadCustomerList();
                await runUploadPaymentList();
                await runUploadReceivablesList();
                await runUploadUserCurrencyList();
                await runUploadExpenseList();
                await runUploadPaymentDebtList();
                await runUploadFirmList();
                await runUploadIncomeList();
                await runUploadInvoiceInfoList();
                await runUploadInvoiceProductsList();
                await runUploadInvoiceRefundProductsList();
                await runUploadPaymentTypeList();
                await runUploadProductList();
                await runUploadStaffList();
                await runUploadStaffAuthList();
                await runUploadStaffInformationList();
                await runUploadScannedProductList();
                await runUploadRefundRequestList();
                await runUploadMotionList();
                await runUploadStaffSessionList();
                await runUploadDeleteProcess();
                await runUploadLogFile();
                await runUploadShelfInformation();
                await runUploadUserInformation();
                await runDownloadDailyCurrency();
                await runDownloadDeleteProcessAgain();
                await runUploadDeleteProcessAgain();

                // This is reached only when no step threw.
                progressBar1.Value = 100;
                entegrasyonDetayYaz("Entegrasyon tamamlandı.");
                richTextBox1.ForeColor = Color.Green;
                richTextBox1.Text = "Entegrasyon tamamlandı. " + allFunction.getNowDate() + " " + allFunction.getNowTime();
                sonrakiEntegrasyon(nextIntegrationTimer);
            }
            catch (Exception ex)
            {
                // An exception from any step skips the steps after it. The failure is logged, the
                // run is flagged, con is closed when checkConnectionStatus returns false, and the
                // retry comes after notConnectionTimer.
                allFunction.hatayiLogla(ex);
                hataDurumu = true;
                if (!allFunction.checkConnectionStatus(con))
                    con.Close();
                richTextBox1.ForeColor = Color.Red;
                richTextBox1.Text = ex.Message + ". Entegrasyon otomatik olarak tekrar denenecek.";
                sonrakiEntegrasyon(notConnectionTimer);
            }
            finally
            {
                button5.Enabled = true;
            }
        }
    }
}
