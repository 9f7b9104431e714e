// A plain stand-in for Adyen's cloud Terminal API, which hands each request to a payment terminal and
// answers with its result: here every request is answered at once with Result Success.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace TerminalApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8731/";
            Start(prefix);
            Console.Error.WriteLine("Terminal API stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    Answer(listener.GetContext());
                }
            });
        }

        private static void Answer(HttpListenerContext context)
        {
            try
            {
                // The x-API-key header and the URL path are never read, so any key and any path
                // under the prefix get an answer, whereas Adyen's cloud Terminal API refuses a
                // request without a valid key.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var response = new JObject();
                foreach (JProperty message in ((JObject)JObject.Parse(body)["SaleToPOIRequest"]).Properties())
                {
                    if (message.Name == "MessageHeader")
                    {
                        JToken header = message.Value.DeepClone();
                        header["MessageType"] = "Response";
                        response.Add("MessageHeader", header);
                    }
                    else if (message.Name.EndsWith("Request"))
                    {
                        string name = message.Name.Substring(0, message.Name.Length - "Request".Length) + "Response";
                        response.Add(name, new JObject(new JProperty("Response", new JObject(new JProperty("Result", "Success")))));
                    }
                }
                byte[] answer = Encoding.UTF8.GetBytes(new JObject(new JProperty("SaleToPOIResponse", response)).ToString(Newtonsoft.Json.Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Bad request: " + e.Message);
                context.Response.StatusCode = 400;
            }
            context.Response.Close();
        }
    }
}
