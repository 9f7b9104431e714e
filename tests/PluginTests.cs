/*
 * Exercises the Cloud plug-in from the outside: its default settings, the validators that guard
 * changes, settings validation, and transactions sent to a local Terminal API. That API is started
 * once on a free loopback port and shared by the whole class, and it answers every request with
 * Success. Each test builds its own EAManagement, so setting changes never carry over between
 * tests.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using Newtonsoft.Json;
using Xunit;

namespace MelveDex.Engine.Plugin.AdyenCom.Cloud.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The static initializer runs once, when the class is first used, so every test shares one
        /// listener and one port.
        /// </summary>
        private static readonly string TerminalApiEndpoint = StartTerminalApi();

        private static int FreeLoopbackPort()
        {
            // Port 0 makes the operating system pick a free port. The probe is stopped right away
            // so that HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static string StartTerminalApi()
        {
            int port = FreeLoopbackPort();
            TerminalApi.Program.Start($"http://127.0.0.1:{port}/");
            // The listener accepts every path under its prefix, so /sync only mirrors the path of
            // the default endpoint.
            return $"http://127.0.0.1:{port}/sync";
        }

        /// <summary>
        /// Passing null for the key leaves Password at its default empty string, which the
        /// missing-key test relies on.
        /// </summary>
        private static EAManagement Plugin(string apiKey, string terminalApiEndpoint)
        {
            var eaManagement = new EAManagement("1");
            if (apiKey != null)
                eaManagement.SettingsService.SetValue(SettingType.Password, apiKey);
            eaManagement.SettingsService.SetValue(SettingType.TAPI_ENDPOINT, terminalApiEndpoint);
            return eaManagement;
        }

        /// <summary>
        /// A minimal request: a header plus an empty PaymentRequest, which lands in Body under its
        /// own name.
        /// </summary>
        private static SaleToPOIRequest Request()
        {
            return JsonConvert.DeserializeObject<SaleToPOIRequest>(
                "{\"MessageHeader\": {\"MessageType\": \"Request\", \"ServiceID\": \"S1\", \"SaleID\": \"Sale1\", \"POIID\": \"P1\"}, \"PaymentRequest\": {}}");
        }

        [Fact]
        public void PluginStartsWithItsNineSettingsAtTheirDefaults()
        {
            ISettingsService settings = new EAManagement("1").SettingsService;
            Assert.StartsWith("Adyen Cloud connects", settings.GetValueString(SettingType.PluginDescription));
            Assert.Equal("https://pal-test.adyen.com", settings.GetValueString(SettingType.PAL_ENDPOINT));
            Assert.Equal("https://terminal-api-test.adyen.com/sync", settings.GetValueString(SettingType.TAPI_ENDPOINT));
            // Password and DEVICE_ADDRESS start empty even though setting either to "" is refused
            // further down, so defaults are not checked by the validators.
            Assert.Equal("", settings.GetValueString(SettingType.Password));
            Assert.Equal("Test_MelriVik_POS", settings.GetValueString(SettingType.LOC_ID));
            Assert.Equal("", settings.GetValueString(SettingType.DEVICE_ADDRESS));
            Assert.Equal("POSSystemID12345", settings.GetValueString(SettingType.RETAILER_ID));
            Assert.Equal("0", settings.GetValueString(SettingType.CasaConnectionTimeout));
            Assert.Equal("40", settings.GetValueString(SettingType.CharactersInTheReceiptLine));
        }

        [Fact]
        public void SettingChangesAreCheckedByTheirValidators()
        {
            ISettingsService settings = new EAManagement("1").SettingsService;
            // The receipt line width must be an integer above 10: "abc" and 10 are refused and 11
            // is taken. The int is stored as an object and read back as the string "11".
            Assert.Throws<ArgumentException>(() => settings.SetValue(SettingType.CharactersInTheReceiptLine, "abc"));
            Assert.Throws<ArgumentException>(() => settings.SetValue(SettingType.CharactersInTheReceiptLine, 10));
            settings.SetValue(SettingType.CharactersInTheReceiptLine, 11);
            Assert.Equal("11", settings.GetValueString(SettingType.CharactersInTheReceiptLine));
            // Zero is the lowest timeout accepted; -1 and non-numbers are refused.
            Assert.Throws<ArgumentException>(() => settings.SetValue(SettingType.CasaConnectionTimeout, -1));
            Assert.Throws<ArgumentException>(() => settings.SetValue(SettingType.CasaConnectionTimeout, "x"));
            settings.SetValue(SettingType.CasaConnectionTimeout, 0);
            Assert.Equal("0", settings.GetValueString(SettingType.CasaConnectionTimeout));
            foreach (SettingType type in new[] { SettingType.RETAILER_ID, SettingType.DEVICE_ADDRESS, SettingType.Password, SettingType.LOC_ID })
                Assert.Throws<ArgumentException>(() => settings.SetValue(type, ""));
            // A bare host name without a scheme is not accepted as an endpoint.
            Assert.Throws<ArgumentException>(() => settings.SetValue(SettingType.TAPI_ENDPOINT, "terminal-api-test"));
            // The description is read-only: every change is refused and the default text stays.
            Assert.Throws<ArgumentException>(() => settings.SetValue(SettingType.PluginDescription, "changed"));
            Assert.StartsWith("Adyen Cloud connects", settings.GetValueString(SettingType.PluginDescription));
        }

        [Fact]
        public void ValidateSettingsNeedsTheApiKey()
        {
            var eaManagement = new EAManagement("1");
            // An empty key makes ValidateSettings throw EASettingInvalid instead of returning
            // false.
            var error = Assert.Throws<EAException>(() => eaManagement.ValidateSettings());
            Assert.Equal(EAException.EAErrorCode.EASettingInvalid, error.ErrorCode);
            eaManagement.SettingsService.SetValue(SettingType.Password, "key");
            Assert.True(eaManagement.ValidateSettings());
        }

        [Fact]
        public async Task PaymentRequestComesBackAsTheTerminalsResponse()
        {
            // The local API copies the header and changes only MessageType to Response, so
            // ServiceID, SaleID and POIID come back unchanged. It answers PaymentRequest under
            // PaymentResponse.
            SaleToPOIResponse response = await Plugin("key", TerminalApiEndpoint).GetEFT().ProcessTransactionAsync(Request());
            Assert.Equal("Response", response.MessageHeader.MessageType);
            Assert.Equal("S1", response.MessageHeader.ServiceID);
            Assert.Equal("Sale1", response.MessageHeader.SaleID);
            Assert.Equal("P1", response.MessageHeader.POIID);
            Assert.Equal("Success", (string)response.Body["PaymentResponse"]["Response"]["Result"]);
        }

        [Fact]
        public async Task RawPaymentRequestComesBackAsTheResponseText()
        {
            string response = await Plugin("key", TerminalApiEndpoint).GetEFT().ProcessTransactionRawAsync(Request());
            // The raw text is the local API's compact JSON exactly as sent, so the key order and
            // the absence of spaces can be checked directly.
            Assert.StartsWith("{\"SaleToPOIResponse\":{\"MessageHeader\":", response);
            Assert.Contains("\"PaymentResponse\":{\"Response\":{\"Result\":\"Success\"}}", response);
        }

        [Fact]
        public async Task TransactionFailsWithoutApiKeyOrTerminalApi()
        {
            var missingKey = await Assert.ThrowsAsync<EAException>(() => Plugin(null, TerminalApiEndpoint).GetEFT().ProcessTransactionAsync(Request()));
            // The missing key is caught when the transaction starts and is reported as
            // InvalidSettings with this exact message.
            Assert.Equal(EAException.EAErrorCode.InvalidSettings, missingKey.ErrorCode);
            Assert.Equal("API key is missing, cannot establish connection", missingKey.Message);
            // A freshly probed port has no listener, so the connection is refused, and the plug-in
            // reports that as EAException with FailedOperation.
            string nothingListens = $"http://127.0.0.1:{FreeLoopbackPort()}/sync";
            var refused = await Assert.ThrowsAsync<EAException>(() => Plugin("key", nothingListens).GetEFT().ProcessTransactionAsync(Request()));
            Assert.Equal(EAException.EAErrorCode.FailedOperation, refused.ErrorCode);
        }
    }
}
