/*
 * POSTs a JSON body to allFunction.siteLink plus the page name, using a new HttpClient for each
 * call, and returns the response text. Any exception, a non-success status included, is logged
 * through hatayiLogla and replaced by {"status":false}. Callers that read status therefore see a
 * failed request as an ordinary false result.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Servisle konuşan sınıf: isteğin JSON'unu siteLink + sayfa adresine POST eder ve cevabın
    /// metnini döner. Servise ulaşılamazsa {"status":false} döner.
    /// </summary>
    class ServerCommunication
    {
        allClass allFunction;

        public ServerCommunication(allClass allFunction)
        {
            this.allFunction = allFunction;
        }

        public async Task<string> getDataFromServer(string requestJSON, string page, string third = "")
        {
            try
            {
                using (HttpClient client = new HttpClient())
                using (StringContent content = new StringContent(requestJSON, Encoding.UTF8, "application/json"))
                {
                    HttpResponseMessage response = await client.PostAsync(allFunction.siteLink + page, content);
                    // Turns 4xx and 5xx responses into an exception, so they reach the same
                    // fallback as network errors.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                allFunction.hatayiLogla(ex, "Sunucuya ulaşılamadı: " + page);
                return "{\"status\":false}";
            }
        }
    }
}
