// Stand-in for the core library's device types (see README.md): only what the project calls.
using System;

namespace Nemesis
{
    public enum DeviceTypes
    {
        SvlCommunication,
        ACTIA_PROTOCOL_VARIANT_2,
        HLA,
        DLA,
        MODE_DLA_HLA,
        OTHER_DLA_COMMUNICATION
    }

    public enum ByteOrderType
    {
        LITTLE_ENDIAN,
        BIG_ENDIAN
    }

    public class ReceivedDataEventArgs : EventArgs
    {
        public ReceivedDataEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
