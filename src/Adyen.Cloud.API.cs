/*
 * Connects the plugin to the Adyen cloud Terminal API. InitializeConnection reads the endpoint,
 * key and merchant settings once and builds the shared client. The two transaction methods then
 * hand that client to a fresh PosPaymentCloudApi for each request. Transport failures are rethrown
 * as EAException with a code the caller can branch on, and the parsed path gives timeouts their
 * own code. Library log output is routed into the engine logger at diagnostic level.
 */
using System;
using System.Threading.Tasks;
using Adyen.EcommLibrary;
using Adyen.EcommLibrary.Model.Nexo.Message;
using Adyen.EcommLibrary.Model.Nexo;
using Adyen.EcommLibrary.Service;
using MelveDex.Engine.Core;
using Adyen.EcommLibrary.Model.Enum;
using MelveDex.Engine.Plugin.AdyenCom.Switch;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Domain;
using System.Net.Http;

namespace MelveDex.Engine.Plugin.AdyenCom.Cloud
{
    public class DAL : DALSwitch, IDAL
    {
        public override void InitializeConnection(ISettingsService settingsService)
        {
            try
            {
                // Runs only while no client exists; once one is built, later calls do nothing, so
                // settings changed afterwards take effect only on a fresh DAL.
                if (client == null)
                {
                    string environment = settingsService.GetValueString(SettingType.PAL_ENDPOINT);
                    // The Terminal API endpoint is not checked for emptiness, unlike the other
                    // three values, and goes into the config as read.
                    string terminalEndpoint = settingsService.GetValueString(SettingType.TAPI_ENDPOINT);
                    string APIKey = settingsService.GetValueString(SettingType.Password);
                    string merchantId = settingsService.GetValueString(SettingType.LOC_ID);

                    Config config = new Config();
                    if (string.IsNullOrEmpty(APIKey))
                    {
                        Logger.Log(LoggingLevel.Error, "API key is missing, cannot establish connection");
                        throw new EAException(EAException.EAErrorCode.InvalidSettings, "API key is missing, cannot establish connection");
                    }

                    if (string.IsNullOrEmpty(environment))
                    {
                        Logger.Log(LoggingLevel.Error, "Environment value is missing, cannot establish connection");
                        throw new EAException(EAException.EAErrorCode.InvalidSettings, "Environment value is missing, cannot establish connection");
                    }

                    if (string.IsNullOrEmpty(merchantId))
                    {
                        Logger.Log(LoggingLevel.Error, "Merchant ID is missing, cannot establish connection");
                        throw new EAException(EAException.EAErrorCode.InvalidSettings, "Merchant ID is missing, cannot establish connection");
                    }

                    config.Endpoint = environment;
                    config.CloudApiEndPoint = terminalEndpoint;
                    config.MerchantAccount = merchantId;
                    config.XApiKey = APIKey;

                    //Setting this to live or test
                    if (environment.Contains("live"))
                    {
                        client = new Client(APIKey, Adyen.EcommLibrary.Model.Enum.Environment.Live);
                    }
                    else
                    {
                        client = new Client(APIKey, Adyen.EcommLibrary.Model.Enum.Environment.Test);
                    }

                    client.Config = config;
                    client.LogCallback += OnLogReceived;
                    client.Config.SkipCertValidation = false;
                }
            }
            catch (Exception e)
            {
                // Every failure, including the EAExceptions thrown above, is logged again here and
                // rethrown unchanged, so the caller still sees the original error code.
                Logger.Log(LoggingLevel.Error, "Unable to initialize connection: e: " + e.Message);
                throw;
            }
        }

        public override async Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData)
        {
            try
            {
                // Runs the synchronous Terminal API call on a thread-pool thread; awaiting it
                // surfaces that call's exception inside this try block. It relies on client having
                // been set, as InitializeConnection does.
                return await Task.Run(() => new PosPaymentCloudApi(client).TerminalApiCloudSync(requestData));
            }
            catch (Exception e)
            {
                // A timeout is recognised only by the WebException type plus this exact English
                // message text; any other failure, including a timeout reported differently, maps
                // to FailedOperation.
                if (e is System.Net.WebException && e.Message.Contains("The operation has timed out."))
                {
                    throw new EAException(EAException.EAErrorCode.ConnectionTimeOutFail, $"DAL exception {e}", e);
                }
                throw new EAException(EAException.EAErrorCode.FailedOperation, $"DAL exception {e}", e);
            }
        }
        public override async Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData)
        {
            try
            {
                // Follows the same path as ProcessTransactionAsync but returns the raw response
                // string, and every exception maps to FailedOperation with no separate timeout
                // code.
                return await Task.Run(() => new PosPaymentCloudApi(client).TerminalApiCloudSyncRaw(requestData));
            }
            catch (Exception e)
            {
                throw new EAException(EAException.EAErrorCode.FailedOperation, $"DAL exception {e}", e);
            }
        }

        public override void OnLogReceived(string message)
        {
            Logger.Log(LoggingLevel.Diagnostic, message);
        }

        public override bool ValidateSettings(ISettingsService settingsService)
        {
            // Only the API key is checked here; the endpoint and merchant ID are checked later,
            // when InitializeConnection runs.
            if (string.IsNullOrEmpty(settingsService.GetValueString(SettingType.Password)))
            {
                throw new EAException(EAException.EAErrorCode.EASettingInvalid, "APIkey is missing");
            }

            return true;
        }



    }
}
