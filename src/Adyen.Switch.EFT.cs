/*
 * Payment device that sends every transaction through the DAL of the management object that
 * created it. Before each call it reconnects that DAL with the management's settings store, so
 * each transaction is built from the settings as they stand at that moment rather than when GetEFT
 * was called.
 */
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public class EFTSwitch : IEFT, IPED
    {
        private readonly IEAManagement eaManagement;

        public EFTSwitch(IEAManagement eaManagement)
        {
            this.eaManagement = eaManagement;
        }

        /// <summary>
        /// The DAL of the management that made this device, connected with its settings before each call.
        /// </summary>
        private IDAL ConnectedDAL()
        {
            // Only EAManagementSwitch exposes the DAL, so a management of any other type makes
            // this cast throw InvalidCastException.
            IDAL dal = ((EAManagementSwitch)eaManagement).DAL;
            dal.InitializeConnection(eaManagement.SettingsService);
            return dal;
        }

        public async Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData)
        {
            return await ConnectedDAL().ProcessTransactionAsync(requestData);
        }

        public async Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData)
        {
            // The raw path goes through the same reconnect step, so both calls see identical
            // connection settings.
            return await ConnectedDAL().ProcessTransactionRawAsync(requestData);
        }
    }
}
