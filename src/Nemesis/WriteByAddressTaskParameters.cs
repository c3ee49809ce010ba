/*
 * Holds the settings for one write-by-address task as a mutable record. The constructor fills all
 * seven fields from its arguments, and the properties then read or replace each one on its own.
 * Nothing checks the values or how they relate to each other, so any code that reads the object
 * sees exactly what the caller supplied.
 */
namespace Nemesis
{
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    /// <summary>
    /// The only constructor takes all seven values, so C# generates no parameterless constructor
    /// and each instance must be built with a full set of arguments.
    /// </summary>
    public class WriteByAddressTaskParameters : BaseTaskParameters
    {
        private uint address;
        private uint dataLength;
        /// <summary>
        /// Neither AddressSize nor LengthSize is compared with Address or DataLength. For example,
        /// AddressSize 1 with Address 0x1234 is stored unchanged.
        /// </summary>
        private byte addressSize;
        private byte lengthSize;
        /// <summary>
        /// Signed, so a negative RepeatCount is accepted; neither the setter nor the constructor
        /// rejects it.
        /// </summary>
        private int repeatCount;
        private uint delay;
        private ErrorCode errorCode;

        public uint Address
        {
            // Each accessor is marked NoInlining, so the JIT keeps it as a real call instead of
            // folding the field access into the caller. Apart from that, getters and setters only
            // read or assign their backing field.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.address;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.address = value;
            }
        }

        public uint DataLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.dataLength;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.dataLength = value;
            }
        }

        public byte AddressSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.addressSize;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.addressSize = value;
            }
        }

        public byte LengthSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lengthSize;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.lengthSize = value;
            }
        }

        public int RepeatCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.repeatCount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.repeatCount = value;
            }
        }

        public uint Delay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.delay;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.delay = value;
            }
        }

        public ErrorCode ErrorCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.errorCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.errorCode = value;
            }
        }

        /// <summary>
        /// Copies each argument into the field of the same name, in parameter order, without range
        /// or consistency checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WriteByAddressTaskParameters(uint address, uint dataLength, byte addressSize, byte lengthSize, int repeatCount, uint delay, ErrorCode errorCode)
        {
            this.address = address;
            this.dataLength = dataLength;
            this.addressSize = addressSize;
            this.lengthSize = lengthSize;
            this.repeatCount = repeatCount;
            this.delay = delay;
            this.errorCode = errorCode;
        }
    }

}
