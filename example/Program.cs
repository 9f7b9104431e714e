// The engine's part, as the MelveDex engine does it: starts the plug-in for one accessory, sets each
// NAME=value argument, then sends each Terminal API request read from standard input through its EFT.
using System;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.AdyenCom.Cloud;
using Newtonsoft.Json;

namespace MelveDex.Engine.Example
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            try
            {
                // Settings start at the plug-in's defaults; the arguments below change them one by
                // one.
                var eaManagement = new EAManagement("example");
                bool raw = false;
                foreach (string argument in args)
                {
                    // --raw may appear anywhere among the arguments and is never passed to the
                    // settings store.
                    if (argument == "--raw")
                    {
                        raw = true;
                        continue;
                    }
                    string[] setting = argument.Split('=', 2);
                    eaManagement.SettingsService.SetValue(Enum.Parse<SettingType>(setting[0]), setting[1]);
                }
                // The result is ignored, because a missing API key makes this throw EAException
                // (as the tests show), which ends the program with exit code 1.
                eaManagement.ValidateSettings();
                IEFT eft = eaManagement.GetEFT();
                string line;
                // Reads until end of input, so each line must hold one complete JSON request.
                while ((line = Console.ReadLine()) != null)
                {
                    var request = JsonConvert.DeserializeObject<SaleToPOIRequest>(line);
                    // Raw mode prints the Terminal API's text exactly as received, while the other
                    // mode serializes the parsed response again.
                    Console.WriteLine(raw
                        ? await eft.ProcessTransactionRawAsync(request)
                        : JsonConvert.SerializeObject(await eft.ProcessTransactionAsync(request)));
                }
                return 0;
            }
            catch (Exception e) when (e is ArgumentException || e is EAException)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
