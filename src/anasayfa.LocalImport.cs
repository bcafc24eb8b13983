/*
 * Wraps awaitable steps on the owning anasayfa form so each can be run from the nested
 * yerelDosyaIndirici instance without passing the path again. Every wrapper reads the instance's
 * anaForm and filePath fields when it is called, so both must be set first; a null anaForm throws
 * NullReferenceException. The wrappers impose no order among themselves, so the sequence is
 * whatever order the caller awaits them in.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Management;

namespace WindowsFormsApplication2
{
    public partial class anasayfa : Form
    {
        private sealed partial class yerelDosyaIndirici
        {
            /// <summary>
            /// Each method here awaits one download step of anaForm with the waiting file's path,
            /// as importWaitingFiles hands it on.
            /// </summary>
            internal async Task DownloadExpenseListAsync()
            {
                // Because this awaits the step rather than returning its Task, an exception thrown
                // by the form's step surfaces from this method's Task.
                await this.anaForm.downloadExpenseList(this.filePath);
            }

            internal async Task DownloadDeleteProcessAsync()
            {
                // filePath is read anew on each call, so changing it between calls sends every
                // later step the new path.
                await this.anaForm.downloadDeleteProcess(this.filePath);
            }

            internal async Task DownloadProductListAsync()
            {
                await this.anaForm.downloadProductList(this.filePath);
            }

            internal async Task DownloadSalesInfoListAsync()
            {
                await this.anaForm.downloadSalesInfoList(this.filePath);
            }

            internal async Task DownloadSalesContentListAsync()
            {
                await this.anaForm.downloadSalesContentList(this.filePath);
            }

            internal async Task DownloadCategoriesAsync()
            {
                await this.anaForm.downloadCategories(this.filePath);
            }

            internal async Task DownloadCustomerListAsync()
            {
                await this.anaForm.downloadCustomerList(this.filePath);
            }

            internal async Task DownloadPaymentListAsync()
            {
                await this.anaForm.downloadPaymentList(this.filePath);
            }

            internal async Task DownloadReceivablesListAsync()
            {
                await this.anaForm.downloadReceivablesList(this.filePath);
            }

            internal async Task DownloadPaymentDebtListAsync()
            {
                await this.anaForm.downloadPaymentDebtList(this.filePath);
            }

            internal async Task DownloadFirmListAsync()
            {
                await this.anaForm.downloadFirmList(this.filePath);
            }

            internal async Task DownloadIncomeListAsync()
            {
                await this.anaForm.downloadIncomeList(this.filePath);
            }

            internal async Task DownloadInExTypeListAsync()
            {
                await this.anaForm.downloadInExTypeList(this.filePath);
            }

            internal async Task DownloadUserCurrencyListAsync()
            {
                // The await captures the current synchronization context, so when started on the
                // UI thread its continuation resumes there.
                await this.anaForm.downloadUserCurrencyList(this.filePath);
            }
        }
    }
}
