// A small replacement for the Terminal API message types of Adyen's .NET library, which NuGet doesn't
// serve here: each message body is kept as JSON under its own name instead of a class per message.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Adyen.EcommLibrary.Model.Nexo.Message;

namespace Adyen.EcommLibrary.Model.Nexo.Message
{
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class MessageHeader
    {
        public string MessageClass { get; set; }
        public string MessageCategory { get; set; }
        public string MessageType { get; set; }
        public string ServiceID { get; set; }
        public string SaleID { get; set; }
        public string POIID { get; set; }
    }
}

namespace Adyen.EcommLibrary.Model.Nexo
{
    public abstract class SaleToPOIMessage
    {
        public MessageHeader MessageHeader { get; set; }

        /// <summary>
        /// The message bodies by name, such as PaymentRequest or PaymentResponse.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Body { get; set; } = new Dictionary<string, JToken>();
    }

    public class SaleToPOIRequest : SaleToPOIMessage
    {
    }

    public class SaleToPOIResponse : SaleToPOIMessage
    {
    }
}
