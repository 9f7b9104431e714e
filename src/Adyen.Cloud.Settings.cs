/*
 * Registers the Adyen cloud plugin's settings with their labels, defaults and validator lambdas,
 * and holds the validators those lambdas call. Each validator returns true on acceptance and
 * rejects by throwing ArgumentException, most of them logging the reason first. CreateSettings is
 * called from the EAManagement constructor and returns the same service it was given.
 */
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using System;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.AdyenCom.Switch;
using MelveDex.Engine.Core;

namespace MelveDex.Engine.Plugin.AdyenCom.Cloud
{
    internal static class Settings
    {
        internal static ISettingsService CreateSettings(ISettingsService settingsService)
        {
            // The API key and terminal ID default to empty, which their validators reject, so
            // those two defaults fail validation until filled in.
            settingsService.AddSetting(new Setting(SettingType.PluginDescription, "Plugin Description", "Adyen Cloud connects with the Adyen server, you can find connection information on the Adyen portal." , DataType.STRING, (x) => false, true, false, true));
            settingsService.AddSetting(new Setting(SettingType.PAL_ENDPOINT, "Modification endpoint", "https://pal-test.adyen.com" , DataType.STRING, (x) => SettingsService.ValidatePath(x), true, false, false));
            settingsService.AddSetting(new Setting(SettingType.TAPI_ENDPOINT, "Terminal API endpoint", "https://terminal-api-test.adyen.com/sync" , DataType.STRING, (x) => SettingsService.ValidatePath(x), false, false, false));
            settingsService.AddSetting(new Setting(SettingType.Password, "API Key for cloud connection", "" , DataType.STRING, (x) => ValidateAPIKey (x), false, true, false));
            settingsService.AddSetting(new Setting(SettingType.LOC_ID, "Merchant ID", "Test_MelriVik_POS", DataType.STRING, (x) => ValidateMerchant(x), true, false, false));
            settingsService.AddSetting(new Setting(SettingType.DEVICE_ADDRESS, "Terminal ID", "", DataType.STRING, (x) => ValidateTerminalId(x), true, false, false));
            settingsService.AddSetting(new Setting(SettingType.RETAILER_ID, "Sale ID", "POSSystemID12345", DataType.STRING, (x) => ValidateSaleId(x), true, false, false));
            // Timeout defaults to 0, which ValidateTimeout accepts because only negative values
            // are rejected.
            settingsService.AddSetting(new Setting(SettingType.CasaConnectionTimeout, "Timeout", 0, DataType.INTEGER, (x) => ValidateTimeout (x), false, false, false));
            settingsService.AddSetting(new Setting(SettingType.CharactersInTheReceiptLine, "Number of characters in the receipt line", 40, DataType.INTEGER, (x) => ValidateReceiptLineWidth(x), false, false, false));
            return settingsService;
        }

        private static bool ValidateReceiptLineWidth(object value)
        {
            int intValue;
            // TryParse on the string form rejects non-numeric and out-of-range text alike, so
            // "abc" and "3000000000" both fail here; a null value throws NullReferenceException
            // from ToString before any parsing.
            if (!Int32.TryParse(value.ToString(), out intValue))
                throw new ArgumentException("Line width must be an interger value.");
            // The bound is exclusive: 10 is rejected, while 11 and the default 40 pass.
            if (intValue <= 10)
                throw new ArgumentException("Line width must be larger than 10");
            if (intValue > Int32.MaxValue)
                throw new ArgumentException("Line width can't be bigger than " + Int32.MaxValue + ".");
            return true;
        }

        private static bool ValidateTimeout(object value)
        {
            try
            {
                // A FormatException for "abc", an OverflowException for "3000000000" and a null
                // value's NullReferenceException all fall to the general catch and become the
                // "must be a number" ArgumentException.
                int num = Int32.Parse(value.ToString());
                // Zero passes and -1 is rejected.
                if (num < 0)
                {
                    Logger.Log(LoggingLevel.Error, "Timout must be a possitive number, timeout=" + num);
                    throw new ArgumentException("Timout must be a possitive number");
                }
                    
            }
            catch (ArgumentException)
            {
                // Rethrows the negative-number ArgumentException unchanged, so the general catch
                // below does not replace its message.
                throw;
            }
            catch(Exception e)
            {
                Logger.Log(LoggingLevel.Error, "Timout must be a number, message=" + e.Message);
                throw new ArgumentException("Timout must be a number");
            }
            return true;

        }

        //Validates, that the Sale Id is not empty. It is used in Terminal API to bind
        //together multiple requests and all responses. Can be defined freely by the vendor developer.
        private static bool ValidateSaleId(object value)
        {
            // Only emptiness is checked, so whitespace such as " " has length 1 and passes; the
            // terminal ID, API key and merchant validators below apply the same rule.
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.Error, "Sale ID must be set");
                throw new ArgumentException("Sale ID must be set.");
            }
            return true;
        }

        private static bool ValidateEnvironment(object value)
        {
            // Upper-casing makes the match case-insensitive, so "live" and "Test" pass, while
            // anything other than TEST or LIVE throws.
            var str = value.ToString().ToUpper();
            if (str.Length == 0)
            {
                Logger.Log(LoggingLevel.Error, "Environment must be set");
                throw new ArgumentException("Environment must be set.");
            }
            else if (!str.Equals("TEST") && !str.Equals("LIVE"))
            {
                Logger.Log(LoggingLevel.Error, "Environment settings aren't right (LIVE/TEST)");
                throw new ArgumentException("Environment settings aren't right (LIVE/TEST).");
            }
            return true;
        }

        private static bool ValidateTerminalId(object value)
        {
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.Error, "Terminal ID must be set");
                throw new ArgumentException("Terminal ID must be set.");
            }
            return true;
        }
        private static bool ValidateAPIKey(object value)
        {
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.Error, "API Key must be set");
                throw new ArgumentException("API Key must be set.");
            }
            return true;
        }

        private static bool ValidateMerchant(object value)
        {
            // An empty merchant ID is rejected here, at settings time, and InitializeConnection
            // checks it again when it builds the client.
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.Error, "Value must be set");
                throw new ArgumentException("Value ID must be set.");
            }
            return true;
        }

    }
}
