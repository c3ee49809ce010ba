/*
 * Plain parameter holders, one per task kind (service, start/stop, and reads by parameter address,
 * ID, name and address), all deriving from an empty base so a caller can pass any of them as one
 * type. Each property is a straight get/set over a private field with no validation, so whatever
 * is stored comes back unchanged. Four classes take every value in their constructor, while the
 * service and start/stop ones have only the default constructor and are filled through their
 * setters.
 */
using System.Collections.Generic;

namespace Nemesis
{
    /// <summary>
    /// Has no members, so code holding this type must cast to a concrete subclass to reach any
    /// value.
    /// </summary>
    public abstract class BaseTaskParameters
    {
    }

    /// <summary>
    /// Has no constructor, so a new instance starts with null strings, zero repeat count and delay,
    /// and the default values of ErrorCode and ResponseType until its setters are called.
    /// </summary>
    public class ServiceTaskParameters : BaseTaskParameters
    {
        private string _ServiceIDs;
        /// <summary>
        /// Held as one string rather than a collection, and nothing here parses or checks it.
        /// </summary>
        public string ServiceIDs
        {
            get { return _ServiceIDs; }
            set 
            {
                _ServiceIDs = value;
            }
        }

        private string _Responses;
        public string Responses
        {
            get { return _Responses; }
            set
            {
                _Responses = value;
            }
        }

        private int _RepeatCount;
        /// <summary>
        /// RepeatCount is a signed int and is never checked, so zero or negative values are kept
        /// exactly as given.
        /// </summary>
        public int RepeatCount
        {
            get { return _RepeatCount; }
            set
            {
                _RepeatCount = value;
            }
        }

        private uint _Delay;
        /// <summary>
        /// Delay is unsigned, so it can never hold a negative value; a caller with a signed number
        /// must convert it first.
        /// </summary>
        public uint Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
            }
        }

        private ErrorCode _ErrorCode;
        public ErrorCode ErrorCode
        {
            get { return _ErrorCode; }
            set
            {
                _ErrorCode = value;
            }
        }

        private ResponseType _ResponseType;
        public ResponseType ResponseType
        {
            get { return _ResponseType; }
            set
            {
                _ResponseType = value;
            }
        }

    }

    /// <summary>
    /// Also default-constructed: SelectedIndex, RepeatCount, Delay and EventID all start at zero,
    /// which is indistinguishable from a zero the caller set on purpose.
    /// </summary>
    public class StartStopTaskParameters : BaseTaskParameters
    {
        private int _SelectedIndex;
        /// <summary>
        /// Not range-checked against any list here, so -1 or an out-of-range index is stored as
        /// given.
        /// </summary>
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                _SelectedIndex = value;
            }
        }

        private int _RepeatCount;
        public int RepeatCount
        {
            get { return _RepeatCount; }
            set
            {
                _RepeatCount = value;
            }
        }

        private uint _Delay;
        public uint Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
            }
        }

        private ErrorCode _ErrorCode;
        public ErrorCode ErrorCode
        {
            get { return _ErrorCode; }
            set
            {
                _ErrorCode = value;
            }
        }

        private int _EventID;
        public int EventID
        {
            get { return _EventID; }
            set
            {
                _EventID = value;
            }
        }
    }

    /// <summary>
    /// Unlike its siblings, this class names its error property ErrorCodeValue, so code written
    /// against ErrorCode on the other classes will not compile for this one.
    /// </summary>
    public class ReadParameterAddressTaskParameters : BaseTaskParameters
    {
        private uint _Address;
        public uint Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
            }
        }

        private int _RepeatCount;
        public int RepeatCount
        {
            get { return _RepeatCount; }
            set
            {
                _RepeatCount = value;
            }
        }

        private uint _Delay;
        public uint Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
            }
        }

        private ErrorCode _ErrorCodeValue;
        public ErrorCode ErrorCodeValue
        {
            get { return _ErrorCodeValue; }
            set
            {
                _ErrorCodeValue = value;
            }
        }

        /// <summary>
        /// Assigns through the public setters; since they are plain assignments, the result matches
        /// writing the fields directly.
        /// </summary>
        public ReadParameterAddressTaskParameters(uint address, int repeatCount, uint delay, ErrorCode errorCodeValue)
        {
            Address = address;
            RepeatCount = repeatCount;
            Delay = delay;
            ErrorCodeValue = errorCodeValue;
        }
    }

    public class ReadByIDTaskParameters : BaseTaskParameters
    {
        private int _RepeatCount;
        public int RepeatCount
        {
            get { return _RepeatCount; }
            set
            {
                _RepeatCount = value;
            }
        }

        private uint _Delay;
        public uint Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
            }
        }

        private ErrorCode _ErrorCode;
        public ErrorCode ErrorCode
        {
            get { return _ErrorCode; }
            set
            {
                _ErrorCode = value;
            }
        }

        /// <summary>
        /// The dictionary is stored by reference, so the caller and this object share one instance,
        /// later changes on either side are seen by the other, and null is accepted.
        /// </summary>
        private Dictionary<uint, string> _ParameterData;
        public Dictionary<uint, string> ParameterData
        {
            get { return _ParameterData; }
            set
            {
                _ParameterData = value;
            }
        }

        /// <summary>
        /// Writes the backing fields directly instead of using the setters, so any logic later
        /// added to a setter will not run during construction. The argument order (repeat count,
        /// delay, error code, data) differs from the assignment order, which is harmless because
        /// the fields are independent.
        /// </summary>
        public ReadByIDTaskParameters(int repeatCount, uint delay, ErrorCode errorCode, Dictionary<uint, string> parameterData)
        {
            _Delay = delay;
            _ParameterData = parameterData;
            _RepeatCount = repeatCount;
            _ErrorCode = errorCode;
        }
    }

    public class ReadByNameTaskParameters : BaseTaskParameters
    {
        private int _RepeatCount;
        public int RepeatCount
        {
            get { return _RepeatCount; }
            set
            {
                _RepeatCount = value;
            }
        }

        private uint _Delay;
        public uint Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
            }
        }

        private ErrorCode _ErrorCode;
        public ErrorCode ErrorCode
        {
            get { return _ErrorCode; }
            set
            {
                _ErrorCode = value;
            }
        }

        /// <summary>
        /// As a Dictionary key, NameOffset relies on its own equality and hash code, so two keys
        /// count as duplicates only when they compare equal.
        /// </summary>
        private Dictionary<NameOffset, string> _ParameterData;
        public Dictionary<NameOffset, string> ParameterData
        {
            get { return _ParameterData; }
            set
            {
                _ParameterData = value;
            }
        }

        /// <summary>
        /// Same direct field assignment as ReadByIDTaskParameters, so this constructor also
        /// bypasses the setters.
        /// </summary>
        public ReadByNameTaskParameters(int repeatCount, uint delay, ErrorCode errorCode, Dictionary<NameOffset, string> parameterData)
        {
            _Delay = delay;
            _ParameterData = parameterData;
            _RepeatCount = repeatCount;
            _ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// Like ReadParameterAddressTaskParameters it takes an address first, but it also carries a
    /// DataArray string and names its error property ErrorCode.
    /// </summary>
    public class ReadByAddressTaskParameters : BaseTaskParameters
    {
        private uint _Address;
        public uint Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
            }
        }

        private string _DataArray = "    ";
        /// <summary>
        /// The constructor assigns this from its dataArray argument, so an instance holds whatever
        /// string the caller passed, null included.
        /// </summary>
        public string DataArray
        {
            get { return _DataArray; }
            set
            {
                _DataArray = value;
            }
        }

        private int _RepeatCount;
        public int RepeatCount
        {
            get { return _RepeatCount; }
            set
            {
                _RepeatCount = value;
            }
        }

        private uint _Delay;
        public uint Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
            }
        }

        private ErrorCode _ErrorCode;
        public ErrorCode ErrorCode
        {
            get { return _ErrorCode; }
            set
            {
                _ErrorCode = value;
            }
        }

        /// <summary>
        /// Values pass through the setters unchanged, in the same order as the parameters.
        /// </summary>
        public ReadByAddressTaskParameters(uint address, string dataArray, int repeatCount, uint delay, ErrorCode errorCode)
        {
            Address = address;
            DataArray = dataArray;
            RepeatCount = repeatCount;
            Delay = delay;
            ErrorCode = errorCode;
        }
    }


}
