using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace WinPOS.DataAccessLayer
{
    /// <summary>
    /// Talks to the web service. A failure comes back as text starting with "Error", never as an
    /// exception or null.
    /// </summary>
    public class JsonWebClient
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        public async Task<string> HttpRequestGet(string url)
        {
            try
            {
                return await client.GetStringAsync(url);
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Posts postData as it is, as a form body.
        /// </summary>
        public async Task<string> HttpRequestSend(string url, string postData)
        {
            try
            {
                var content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                using (var response = await client.PostAsync(url, content))
                {
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }
    }
}
