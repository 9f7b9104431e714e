/*
 * Cloud EFT type with no behaviour of its own; construction and all operations come from
 * EFTSwitch.
 */
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.AdyenCom.Switch;
using MelveDex.Engine.Domain.EFT;

namespace MelveDex.Engine.Plugin.AdyenCom.Cloud
{
	public class EFT : EFTSwitch, IEFT, IPED
	{
		public EFT(IEAManagement eaManagement) : base(eaManagement){}
	}
}
