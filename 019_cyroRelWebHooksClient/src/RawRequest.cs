/*
 * Serializes a webhook subscription to JSON, posts it to the server's subscriptions endpoint and
 * returns the raw response body text.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using cyroRel.Web.Hooks.Common.Models;
using Newtonsoft.Json;

namespace cyroRel.Web.Hooks.Client
{
    public static class RawRequest
    {
        public static async Task<string>  Subscribe(string webHookServerUrl, WebHookSubscription webHookSubscription)
        {
            using (var client = new HttpClient())
            {
                var httpContent = new StringContent(JsonConvert.SerializeObject(webHookSubscription), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(webHookServerUrl + "/WebHooks/subscriptions", httpContent);
                // The body is returned whatever the status code, so callers must inspect the text
                // to tell failure from success.
                return response.Content.ReadAsStringAsync().Result;
            }
        }
    } 
}
