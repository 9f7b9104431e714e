/*
 * Builds the Adyen cloud accessory manager: it pairs a cloud DAL with a settings service named
 * after the given id, registers the cloud settings on construction, and returns a new EFT bound to
 * itself on each GetEFT call.
 */
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.AdyenCom.Switch;
using MelveDex.Engine.Domain;

namespace MelveDex.Engine.Plugin.AdyenCom.Cloud
{
    public class EAManagement : EAManagementSwitch, IEAManagement
    {
        internal EAManagement(IDAL dal, ISettingsService settingsService)
                    : base(dal, settingsService)
        {
            Settings.CreateSettings(settingsService);
        }

        public EAManagement(string id)
            : this(new DAL(), new SettingsService("MelveDex.Engine.Plugin.Adyen-" + id))
        {
        }

        public override IEFT GetEFT()
        {
            Logger.Log(LoggingLevel.Trace, "GetEFT()");
            return new EFT(this);
        }
    }
}
