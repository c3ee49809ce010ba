/*
 * Event parameters for a read by address: an unsigned address and length, each with a byte size
 * field. With no constructor, all four start at zero until set through the properties.
 */
namespace Nemesis
{
	public class ReadByAddressEventParameters : BaseEventParameters
	{
		private uint address;

		private byte addressSize;

		private uint length;

		private byte lengthSize;

		public uint Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
			}
		}

		public byte AddressSize
		{
			get
			{
				return addressSize;
			}
			set
			{
				addressSize = value;
			}
		}

		public uint Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}

		public byte LengthSize
		{
			get
			{
				return lengthSize;
			}
			set
			{
				lengthSize = value;
			}
		}
	}
}
