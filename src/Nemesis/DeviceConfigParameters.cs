/*
 * Holds the settings for one device connection: vendor and device names, byte order, device type,
 * a file path, an integer address and a 64-bit J1939 name. Every property setter skips the write
 * when the new value equals the stored one. The constructor writes the backing fields directly, so
 * no setter logic runs at construction. In particular, IsByteOrderSelectable starts false whatever
 * device type is passed. Byte order and its selectability are tied to the device type only when
 * DeviceType is set afterwards.
 */
namespace Nemesis
{
    public class DeviceConfigParameters
    {
        private string dlaVendor = string.Empty;

        public string DlaVendor
        {
            get { return dlaVendor; }
            set
            {
                //Prevent to much function calls
                if (dlaVendor != value)
                {
                    dlaVendor = value;
                }
            }
        }

        private string dlaDeviceName = string.Empty;

        public string DlaDeviceName
        {
            get { return dlaDeviceName; }
            set
            {
                //Prevent to much function calls
                if (dlaDeviceName != value)
                {
                    dlaDeviceName = value;
                }
            }
        }

        /// <summary>
        /// This initializer is always replaced by the constructor's byteOrder argument.
        /// </summary>
        private ByteOrderType byteOrder = ByteOrderType.LITTLE_ENDIAN;

        public ByteOrderType ByteOrder
        {
            get { return byteOrder; }
            set
            {
                //Prevent to much function calls
                if (byteOrder == value)
                    return;

                byteOrder = value;
            }
        }

        private bool isByteOrderSelectable;

        public bool IsByteOrderSelectable
        {
            get { return isByteOrderSelectable; }
            // Only the DeviceType setter writes this flag, and in the shown code it only ever sets
            // it to true, never back to false.
            private set
            {
                if(isByteOrderSelectable != value)
                {
                    isByteOrderSelectable = value;
                }
            }
        }

        private DeviceTypes deviceType;

        public DeviceTypes DeviceType
        {
            get { return deviceType; }
            set
            {
                //Prevent to much function calls
                if (deviceType == value)
                    return;

                deviceType = value;
                // Changing to ACTIA_PROTOCOL_VARIANT_2 goes through the ByteOrder setter and
                // forces LITTLE_ENDIAN, but leaves IsByteOrderSelectable as it was. Changing to
                // any other type sets the flag true and keeps the current byte order. Setting the
                // same type again does neither.
                if (deviceType == DeviceTypes.ACTIA_PROTOCOL_VARIANT_2)
                    ByteOrder = ByteOrderType.LITTLE_ENDIAN;
                else
                    IsByteOrderSelectable = true;
            }
        }

        private string cbfFilePath = string.Empty;

        public string CbfFilePath
        {
            get { return cbfFilePath; }
            set
            {
                //Prevent to much function calls
                if (cbfFilePath == value)
                    return;

                cbfFilePath = value;
            }
        }

        private int deviceAddress;

        public int DeviceAddress
        {
            get
            {
                return deviceAddress;
            }

            set
            {
                //Prevent to much function calls
                if (deviceAddress == value)
                    return;

                deviceAddress = value;
            }
        }

        private long j1939Name;

        public long J1939Name
        {
            get { return j1939Name; }
            set
            {
                //Prevent to much function calls
                if (j1939Name == value)
                    return;

                j1939Name = value;
            }
        }

        /// <summary>
        /// nameJ1939 is 0 when callers omit it. Fields are assigned directly, bypassing the
        /// equality checks and the DeviceType rule above.
        /// </summary>
        public DeviceConfigParameters(string dlaVendor, string dlaDeviceName, ByteOrderType byteOrder, DeviceTypes deviceType,
                                                string cbfFilePath, int deviceAddress, long nameJ1939 = 0)
        {
            this.dlaVendor = dlaVendor;
            this.dlaDeviceName = dlaDeviceName;
            this.byteOrder = byteOrder;
            this.deviceType = deviceType;
            this.cbfFilePath = cbfFilePath;
            this.deviceAddress = deviceAddress;
            this.j1939Name = nameJ1939;
        }
    }
}
