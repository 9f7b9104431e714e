/*
 * Base for a plug-in's accessory management. It keeps the DAL and the settings store given at
 * construction, and validates settings by handing that store to the DAL. Subclasses choose which
 * EFT device GetEFT returns.
 */
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public abstract class EAManagementSwitch : IEAManagement
    {
        public EAManagementSwitch(IDAL dal, ISettingsService settingsService)
        {
            DAL = dal;
            SettingsService = settingsService;
        }

        internal IDAL DAL { get; }

        public ISettingsService SettingsService { get; }

        public bool ValidateSettings()
        {
            return DAL.ValidateSettings(SettingsService);
        }

        public abstract IEFT GetEFT();
    }
}
