// A small replacement for the cloud Terminal API service of Adyen's .NET library, which NuGet doesn't
// serve here: it really POSTs each request to Config.CloudApiEndPoint.
using System.IO;
using System.Net;
using System.Text;
using Adyen.EcommLibrary.Model.Nexo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Adyen.EcommLibrary.Service
{
    public class PosPaymentCloudApi
    {
        private readonly Client client;

        public PosPaymentCloudApi(Client client)
        {
            this.client = client;
        }

        public SaleToPOIResponse TerminalApiCloudSync(SaleToPOIRequest saleToPOIRequest)
        {
            return JObject.Parse(TerminalApiCloudSyncRaw(saleToPOIRequest))["SaleToPOIResponse"].ToObject<SaleToPOIResponse>();
        }

        /// <summary>
        /// Uses HttpWebRequest, so that a timeout is the WebException "The operation has timed out.".
        /// </summary>
        public string TerminalApiCloudSyncRaw(SaleToPOIRequest saleToPOIRequest)
        {
            string request = JsonConvert.SerializeObject(new { SaleToPOIRequest = saleToPOIRequest });
            client.Log("Request: " + request);
#pragma warning disable SYSLIB0014
            var httpRequest = (HttpWebRequest)WebRequest.Create(client.Config.CloudApiEndPoint);
#pragma warning restore SYSLIB0014
            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/json";
            httpRequest.Headers.Add("x-API-key", client.Config.XApiKey);
            using (Stream stream = httpRequest.GetRequestStream())
            {
                byte[] body = Encoding.UTF8.GetBytes(request);
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = httpRequest.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string responseText = reader.ReadToEnd();
                client.Log("Response: " + responseText);
                return responseText;
            }
        }
    }
}
