// A plain stand-in for the MelveDex engine's payment device types, which the engine, the host of this
// plug-in, provides.
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;

namespace MelveDex.Engine.Domain.EFT
{
    public interface IEFT
    {
        Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);
        Task<string> ProcessTransactionRawAsync(SaleToPOIRequest requestData);
    }

    /// <summary>
    /// The engine's mark of a PIN entry device.
    /// </summary>
    public interface IPED
    {
    }
}
