/*
 * Carries the settings for a write-by-ID task: a repeat count, a delay, an error code and a list
 * of unsigned values. The constructor sets all four, and the properties can replace them later.
 * The list is shared by reference, so changes made by the caller or by any reader show up
 * everywhere.
 */
namespace Nemesis
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    public class WriteByIDTaskParameters : BaseTaskParameters
    {
        private int repeatCount;
        private uint delay;
        /// <summary>
        /// May be null, because neither the constructor nor the setter checks it.
        /// </summary>
        private List<uint> parameterList;
        private ErrorCode errorCode;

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

        public List<uint> ParameterList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.parameterList;
            }
            // Assigning a new list only swaps the reference; the previous list is neither copied
            // nor cleared.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.parameterList = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WriteByIDTaskParameters(int repeatCount, uint delay, List<uint> parametersList, ErrorCode errorCode)
        {
            this.repeatCount = repeatCount;
            this.delay = delay;
            // Stores the caller's list itself, not a copy, so a later Add or Remove by the caller
            // changes this object's ParameterList as well.
            this.parameterList = parametersList;
            this.errorCode = errorCode;
        }
    }

}
