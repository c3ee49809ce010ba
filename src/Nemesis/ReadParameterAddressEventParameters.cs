/*
 * Event parameters carrying one unsigned parameter ID, set by the constructor and changeable
 * afterward through ParamID.
 */
namespace Nemesis
{
	public class ReadParameterAddressEventParameters : BaseEventParameters
	{
		private uint paramId;

		public uint ParamID
		{
			get
			{
				return paramId;
			}
			set
			{
				paramId = value;
			}
		}

		public ReadParameterAddressEventParameters(uint parameterId)
		{
			paramId = parameterId;
		}
	}
}
