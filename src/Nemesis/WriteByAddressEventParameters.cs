/*
 * Event parameters for a write by address: an unsigned address with its byte size, the data as a
 * string, and a byte length size. Unlike the read-by-address class it has no numeric length field.
 */
namespace Nemesis
{
	public class WriteByAddressEventParameters : BaseEventParameters
	{
		private uint addressValue;

		private byte addressSizeValue;

		private string dataValue;

		private byte lengthSizeValue;

		public uint Address
		{
			get
			{
				return addressValue;
			}
			set
			{
				addressValue = value;
			}
		}

		public byte AddressSize
		{
			get
			{
				return addressSizeValue;
			}
			set
			{
				addressSizeValue = value;
			}
		}

		public string Data
		{
			get
			{
				return dataValue;
			}
			set
			{
				dataValue = value;
			}
		}

		public byte LengthSize
		{
			get
			{
				return lengthSizeValue;
			}
			set
			{
				lengthSizeValue = value;
			}
		}

		/// <summary>
		/// Arguments are stored as given; the data string is not parsed or compared against the
		/// size fields here.
		/// </summary>
		public WriteByAddressEventParameters(uint address, byte addressSize, string data, byte lengthSize)
		{
			addressSizeValue = addressSize;
			dataValue = data;
			addressValue = address;
			lengthSizeValue = lengthSize;
		}
	}
}
