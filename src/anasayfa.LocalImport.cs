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
        private sealed partial class bg
        {
            /// <summary>
            /// Each method here awaits one call on bbx with the same filePath, so every record type
            /// is written against that one path. A change to filePath between calls sends later
            /// downloads to a different file.
            /// </summary>
            internal async Task DownloadExpenseListAsync()
            {
                // Any exception from the call is not caught here and surfaces to whoever awaits
                // this task.
                await this.bbx.downloadExpenseList(this.filePath);
            }

            /// <summary>
            /// Deletions are fetched like any other list. The order against the other downloads is
            /// set by the caller, not here.
            /// </summary>
            internal async Task DownloadDeleteProcessAsync()
            {
                await this.bbx.downloadDeleteProcess(this.filePath);
            }

            internal async Task DownloadProductListAsync()
            {
                await this.bbx.downloadProductList(this.filePath);
            }

            /// <summary>
            /// Sale headers and sale lines are two separate calls, so a caller that needs both must
            /// await both.
            /// </summary>
            internal async Task DownloadSalesInfoListAsync()
            {
                await this.bbx.downloadSalesInfoList(this.filePath);
            }

            internal async Task DownloadSalesContentListAsync()
            {
                await this.bbx.downloadSalesContentList(this.filePath);
            }

            internal async Task DownloadCategoriesAsync()
            {
                await this.bbx.downloadCategories(this.filePath);
            }

            internal async Task DownloadCustomerListAsync()
            {
                await this.bbx.downloadCustomerList(this.filePath);
            }

            internal async Task DownloadPaymentListAsync()
            {
                await this.bbx.downloadPaymentList(this.filePath);
            }

            internal async Task DownloadReceivablesListAsync()
            {
                await this.bbx.downloadReceivablesList(this.filePath);
            }

            internal async Task DownloadPaymentDebtListAsync()
            {
                await this.bbx.downloadPaymentDebtList(this.filePath);
            }

            internal async Task DownloadFirmListAsync()
            {
                await this.bbx.downloadFirmList(this.filePath);
            }

            internal async Task DownloadIncomeListAsync()
            {
                await this.bbx.downloadIncomeList(this.filePath);
            }

            internal async Task DownloadInExTypeListAsync()
            {
                await this.bbx.downloadInExTypeList(this.filePath);
            }

            internal async Task DownloadUserCurrencyListAsync()
            {
                await this.bbx.downloadUserCurrencyList(this.filePath);
            }
        }
    }
}
