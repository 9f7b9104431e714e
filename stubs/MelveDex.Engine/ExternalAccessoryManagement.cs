// A plain stand-in for the MelveDex engine's accessory types, which the engine, the host of this plug-in,
// provides.
using System;
using MelveDex.Engine.Domain.EFT;

namespace MelveDex.Engine.Domain.ExternalAccessoryManagement
{
    public class EAException : Exception
    {
        public enum EAErrorCode
        {
            InvalidSettings,
            EASettingInvalid,
            ConnectionTimeOutFail,
            FailedOperation
        }

        public EAException(EAErrorCode errorCode, string message) : this(errorCode, message, null)
        {
        }

        public EAException(EAErrorCode errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public EAErrorCode ErrorCode { get; }
    }

    public interface IEAManagement
    {
        ISettingsService SettingsService { get; }
        bool ValidateSettings();
        IEFT GetEFT();
    }
}
