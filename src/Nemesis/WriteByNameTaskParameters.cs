/*
 * Carries the settings for a write-by-name task: a repeat count, a delay, an error code and a list
 * of NameOffset entries. The constructor sets all four, and the properties can overwrite them
 * later. No member validates input, and the entry list is held by reference, not copied.
 */
namespace Nemesis
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    public class WriteByNameTaskParameters : BaseTaskParameters
    {
        private int repeatCount;
        private uint delay;
        /// <summary>
        /// Can hold null or an empty list, since no code here tests for either.
        /// </summary>
        private List<NameOffset> parameterList;
        private ErrorCode errorCode;

        /// <summary>
        /// RepeatCount is signed, so zero or negative values pass through untouched.
        /// </summary>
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

        public List<NameOffset> ParameterList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.parameterList;
            }
            // Setting ParameterList replaces the stored reference; entries already in the old list
            // stay with that list object.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.parameterList = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WriteByNameTaskParameters(int repeatCount, uint delay, List<NameOffset> parametersList, ErrorCode errorCode)
        {
            this.repeatCount = repeatCount;
            this.delay = delay;
            // Keeps the same list instance the caller passed, so later changes to that list are
            // visible through ParameterList.
            this.parameterList = parametersList;
            this.errorCode = errorCode;
        }
    }

}
