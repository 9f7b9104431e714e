/*
 * Declares the data access layer behind a Switch plug-in. It sets up a connection from the
 * engine's settings, then sends each Terminal API request and returns the answer either parsed
 * into a SaleToPOIResponse or as the raw response text. DALSwitch leaves every member abstract and
 * only adds a client field for its subclasses.
 */
using System.Threading.Tasks;
using Adyen.EcommLibrary;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Domain;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public interface IDAL
    {
        void InitializeConnection(ISettingsService settingsService);
        Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);
        Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData);
        void OnLogReceived(string message);
        bool ValidateSettings(ISettingsService settingsService);
    }

    public abstract class DALSwitch : IDAL
    {
        /// <summary>
        /// Nothing in this class assigns the client, so each subclass has to set it, typically in
        /// InitializeConnection.
        /// </summary>
        protected Client client;

        public abstract void InitializeConnection(ISettingsService settingsService);
        public abstract Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);
        public abstract Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData);
        public abstract void OnLogReceived(string message);
        public abstract bool ValidateSettings(ISettingsService settingsService);
    }
}
