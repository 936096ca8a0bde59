using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace sollaRia.Helpers
{
    /// <summary>
    /// Sends a form to a URL (as the body of a request of the given method; the app posts) and hands the reply,
    /// or null with the error text when the request fails, to OnDataReceive.
    /// </summary>
    public class HttpServices
    {
        public delegate void DataReceiveHandler(HttpServices sender, HttpResponseMessage response, string message);
        public event DataReceiveHandler OnDataReceive;

        public async Task GetData(string url, Dictionary<string, string> form, HttpMethod method)
        {
            HttpResponseMessage response = null;
            string message;
            try
            {
                var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                var content = new FormUrlEncodedContent(form ?? new Dictionary<string, string>());
                response = await client.SendAsync(new HttpRequestMessage(method, url) { Content = content });
                message = response.ReasonPhrase;
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            OnDataReceive?.Invoke(this, response, message);
        }
    }
}
