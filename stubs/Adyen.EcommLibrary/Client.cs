// A small replacement for the Client and Config of Adyen's .NET library, which NuGet doesn't serve here.
using System;

namespace Adyen.EcommLibrary
{
    public class Config
    {
        public string Endpoint { get; set; }
        public string CloudApiEndPoint { get; set; }
        public string MerchantAccount { get; set; }
        public string XApiKey { get; set; }
        public bool SkipCertValidation { get; set; }
    }

    public class Client
    {
        /// <summary>
        /// The endpoints are taken from Config, so the environment is only accepted.
        /// </summary>
        public Client(string xApiKey, Model.Enum.Environment environment)
        {
            Config = new Config { XApiKey = xApiKey };
        }

        public Config Config { get; set; }

        public event Action<string> LogCallback;

        internal void Log(string message)
        {
            LogCallback?.Invoke(message);
        }
    }
}

namespace Adyen.EcommLibrary.Model.Enum
{
    public enum Environment
    {
        Test,
        Live
    }
}
