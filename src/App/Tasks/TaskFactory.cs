/*
 * Turns a parameter object into a task object, either building a new task or updating an existing
 * one in place. BuildCommandTask reads the short runtime type name of the parameters and compares
 * it with names fetched from the resource string table. It then hands the call to one Create
 * method per task kind, some through small internal Dispatch wrappers that return object. Each
 * Create method casts the task and parameters to its own types with as and acts on the
 * ManipulationType: New constructs a task with the given id, and Modify overwrites some properties
 * of the passed task. Name-and-offset inputs are folded into numeric parameter ids by the same
 * hex-text steps in two places.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Nemesis;
using NemesisCore;

namespace App.Tasks
{
    /// <summary>
    /// Declares no fields and calls only static helpers, so an instance carries no state from one
    /// call to the next.
    /// </summary>
    class TaskFactory
    {
        /// <summary>
        /// Create a task instance from the given task parameters, or modify the given task
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Task BuildCommandTask(Task task, BaseTaskParameters parameters, int taskId, ManipulationType manipulationType)
        {
            // Stays null when the type name matches none of the branches, so an unknown parameter
            // class yields a null task rather than an exception.
            Task result = null;

            // GetMemberName returns Type.Name, the short name without namespace, so parameter
            // classes that share a short name in different namespaces land in the same branch.
            string typeName = (string)GetMemberName(parameters.GetType());

            // Branches are tested top to bottom and the first name equal to the type name wins;
            // both == and IsStringEqual compare string contents ordinally, so mixing the two gives
            // the same result.
            if (typeName == ResourceStrings.ResourceLookup.GetString(0x11B4))
            {
                result = (Task)DispatchWriteById(task, parameters, taskId, manipulationType);
            }
            else if (typeName == (string)GetStringById(0x106C))
            {
                result = (Task)DispatchReadById(task, parameters, taskId, manipulationType);
            }
            else if (typeName == (string)GetStringById(0x11E6))
            {
                // Write-by-name parameters produce a WriteByIDTask, not a task type of their own;
                // the names are converted to ids inside CreateWriteByNameTask.
                result = CreateWriteByNameTask(task, parameters, taskId, manipulationType);
            }
            else if (IsStringEqual(typeName, GetStringById(0x1178)))
            {
                result = (Task)DispatchWriteByAddress(task, parameters, taskId, manipulationType);
            }
            else if (IsStringEqual(typeName, ResourceStrings.ResourceLookup.GetString(0x109C)))
            {
                result = (Task)DispatchReadByName(task, parameters, taskId, manipulationType);
            }
            else if (IsStringEqual(typeName, GetStringById(0x1118)))
            {
                result = (Task)DispatchService(task, parameters, taskId, manipulationType);
            }
            else if (IsStringEqual(typeName, GetStringById(0x10D0)))
            {
                result = (Task)DispatchReadParameterAddress(task, parameters, taskId, manipulationType);
            }
            else if (typeName == ResourceStrings.ResourceLookup.GetString(0x1032))
            {
                result = CreateReadByAddressTask(task, parameters, taskId, manipulationType);
            }
            else if (typeName == (string)GetStringById(0x1146))
            {
                result = CreateStartStopTask(task, parameters, taskId, manipulationType);
            }

            // In every branch, Modify returns the passed task object, and any ManipulationType
            // other than New or Modify also returns the passed task, or null when it is not of the
            // branch's task type.
            return result;
        }

        /// <summary>
        /// Create or modify a task of the WriteByIDTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateWriteByIdTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            // Both casts use as, so a parameters object of another type gives null and the
            // property reads that follow throw NullReferenceException; callers must pass the type
            // that BuildCommandTask matched.
            WriteByIDTaskParameters writeParameters = parameters as WriteByIDTaskParameters;
            // The integer error code is cast straight to the enum with no range check, so a value
            // with no named member is kept as an unnamed enum value.
            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)writeParameters.ErrorCode;

            WriteByIDTask writeTask = task as WriteByIDTask;

            // Modify replaces only the parameter list and error code; repeat count and delay on
            // the existing task keep their values. The task must already be a WriteByIDTask here,
            // since as yields null otherwise.
            if (manipulationType == ManipulationType.Modify)
            {
                writeTask.ParameterList = writeParameters.ParameterList;
                writeTask.ErrorCode = errorCode;
            }
            else if (manipulationType == ManipulationType.New)
            {
                // Delay is read through GetWriteByIdDelay, which casts the parameters again; every
                // other argument comes from the already cast writeParameters.
                writeTask = new WriteByIDTask(writeParameters.ParameterList, errorCode, writeParameters.RepeatCount, GetWriteByIdDelay(writeParameters), taskId);
            }

            return writeTask;
        }

        /// <summary>
        /// Create or modify a task of the WriteByIDTask type from WriteByNameTaskParameters
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateWriteByNameTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            // Works like CreateWriteByIdTask, except that each name and offset pair is first
            // turned into a 32-bit id, so the resulting task only ever holds numeric ids.
            WriteByIDTask writeTask = task as WriteByIDTask;

            WriteByNameTaskParameters nameParameters = parameters as WriteByNameTaskParameters;
            // Ids are added in the enumeration order of ParameterList; an empty list gives a task
            // with an empty id list.
            List<uint> parameterIds = new List<uint>();

            foreach (NameOffset nameOffset in nameParameters.ParameterList)
            {
                uint tableName = nameOffset.ParameterNameTableName;
                uint tableOffset = nameOffset.ParameterNameTableOffset;
                // Both halves are formatted with the same resource format string under the
                // invariant culture, so the text does not vary with the machine's locale.
                string nameText = tableName.ToString(ResourceStrings.ResourceLookup.GetString(0x1C8), CultureInfo.InvariantCulture);
                string offsetText = tableOffset.ToString(ResourceStrings.ResourceLookup.GetString(0x1C8), CultureInfo.InvariantCulture);

                // Text shorter than four characters gets the resource padding string put in front
                // and is then cut back to its last four characters, fixing that half at four
                // characters. Text of four or more characters is left untouched.
                if (nameText.Length < 4)
                {
                    nameText = ResourceStrings.ResourceLookup.GetString(0x1CE) + nameText;
                    nameText = nameText.Substring(nameText.Length - 4);
                }

                if (offsetText.Length < 4)
                {
                    offsetText = ResourceStrings.ResourceLookup.GetString(0x1CE) + offsetText;
                    offsetText = offsetText.Substring(offsetText.Length - 4);
                }

                // The two halves are joined and read as one hexadecimal number. When both are four
                // characters, the name fills the upper four digits and the offset the lower four:
                // "12AB" and "0034" give "12AB0034", parsed as 0x12AB0034. Text that is not valid
                // hex makes uint.Parse throw FormatException, and a value beyond uint range throws
                // OverflowException.
                uint parameterId = uint.Parse(nameText + offsetText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                parameterIds.Add(parameterId);
            }

            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)nameParameters.ErrorCode;

            // Modify replaces the id list and error code only; New also takes repeat count and
            // delay straight from the name parameters.
            if (manipulationType == ManipulationType.Modify)
            {
                writeTask.ParameterList = parameterIds;
                writeTask.ErrorCode = errorCode;
            }
            else if (manipulationType == ManipulationType.New)
            {
                writeTask = new WriteByIDTask(parameterIds, errorCode, nameParameters.RepeatCount, nameParameters.Delay, taskId);
            }

            return writeTask;
        }

        /// <summary>
        /// Create or modify a task of the WriteByAddrTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateWriteByAddressTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            WriteByAddressTaskParameters addressParameters = parameters as WriteByAddressTaskParameters;

            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)addressParameters.ErrorCode;

            WriteByAddrTask writeTask = task as WriteByAddrTask;

            // Modify rewrites address, both sizes, data length and error code but not repeat count
            // or delay. Under New the constructor takes data length before address size, unlike
            // the property order here.
            if (manipulationType == ManipulationType.Modify)
            {
                writeTask.Address = addressParameters.Address;
                writeTask.AddressSize = addressParameters.AddressSize;
                writeTask.DataLength = addressParameters.DataLength;
                writeTask.LengthSize = addressParameters.LengthSize;
                writeTask.ErrorCode = errorCode;
            }
            else if (manipulationType == ManipulationType.New)
            {
                writeTask = new WriteByAddrTask(addressParameters.Address, addressParameters.DataLength, addressParameters.AddressSize, addressParameters.LengthSize, errorCode, addressParameters.RepeatCount, addressParameters.Delay, taskId);
            }

            return writeTask;
        }

        /// <summary>
        /// Create a task of the StartStopTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateStartStopTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            // Only New is handled; under Modify the passed task comes back unchanged, so an
            // existing start/stop task cannot be edited through this factory.
            StartStopTask startStopTask = task as StartStopTask;
            StartStopTaskParameters startStopParameters = parameters as StartStopTaskParameters;

            if (manipulationType == ManipulationType.New)
            {
                // SelectedIndex 1 selects STARTED; every other index, including 0 and negative
                // values, selects STOPPED.
                if (startStopParameters.SelectedIndex == 1)
                {
                    startStopTask = new StartStopTask(startStopParameters.EventID, StartStopEnum_t.STARTED, startStopParameters.RepeatCount, startStopParameters.Delay, taskId);
                }
                else
                {
                    startStopTask = new StartStopTask(startStopParameters.EventID, StartStopEnum_t.STOPPED, startStopParameters.RepeatCount, startStopParameters.Delay, taskId);
                }
            }

            return startStopTask;
        }

        /// <summary>
        /// Create or modify a task of the ServiceTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateServiceTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            ServiceTask serviceTask = task as ServiceTask;

            // Encoding.Default is the runtime's default encoding: the system ANSI code page on
            // .NET Framework and UTF-8 on .NET Core and later. The same strings can therefore give
            // different bytes on different runtimes and machines.
            Encoding encoding = Encoding.Default;

            ServiceTaskParameters serviceParameters = parameters as ServiceTaskParameters;

            // The service id and response strings become bytes by text encoding, so each character
            // adds its encoded bytes rather than being read as a number.
            byte[] serviceIds = encoding.GetBytes(serviceParameters.ServiceIDs);

            byte[] responses = encoding.GetBytes(serviceParameters.Responses);

            // Service tasks take a response type instead of an error code; the integer is cast to
            // the enum with no range check.
            Task.CommandResponseType responseType = (Task.CommandResponseType)serviceParameters.ResponseType;

            if (manipulationType == ManipulationType.New)
            {
                serviceTask = new ServiceTask(serviceIds, responses, responseType, serviceParameters.RepeatCount, serviceParameters.Delay, taskId);
            }
            else if (manipulationType == ManipulationType.Modify)
            {
                // Modify updates both arrays and the response type; repeat count and delay keep
                // the values set at construction.
                serviceTask.ServiceIDArray = serviceIds;
                serviceTask.ResponseArray = responses;
                serviceTask.ResponseType = responseType;
            }

            return serviceTask;
        }

        /// <summary>
        /// Create or modify a task of the ReadParamAddrTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateReadParameterAddressTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            ReadParamAddrTask addressTask = task as ReadParamAddrTask;
            ReadParameterAddressTaskParameters addressParameters = parameters as ReadParameterAddressTaskParameters;

            // These parameters expose the error code as ErrorCodeValue rather than ErrorCode.
            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)addressParameters.ErrorCodeValue;

            if (manipulationType == ManipulationType.New)
            {
                addressTask = new ReadParamAddrTask(addressParameters.Address, errorCode, addressParameters.RepeatCount, addressParameters.Delay, taskId);
            }
            else if (manipulationType == ManipulationType.Modify)
            {
                // Modify changes the address and error code only.
                addressTask.Address = addressParameters.Address;
                addressTask.ErrorCode = errorCode;
            }

            return addressTask;
        }

        /// <summary>
        /// Create or modify a task of the ReadByIDTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateReadByIdTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            ReadByIDTask readTask = task as ReadByIDTask;
            ReadByIDTaskParameters readParameters = parameters as ReadByIDTaskParameters;

            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)readParameters.ErrorCode;
            // The list is built before the branch so that Modify and New share the same
            // conversion.
            List<ReadByIDTask.ParameterData_t> parameterData = BuildParameterDataById(readParameters.ParameterData);

            if (manipulationType == ManipulationType.Modify)
            {
                readTask.ParameterList = parameterData;
                readTask.ErrorCode = errorCode;
            }
            else if (manipulationType == ManipulationType.New)
            {
                // An error code equal to the enum's zero value picks the constructor without an
                // error code; any other value goes to the overload that takes one.
                if (errorCode == default(Task.CommandErrorCode))
                {
                    readTask = new ReadByIDTask(parameterData, readParameters.RepeatCount, readParameters.Delay, taskId);
                }
                else
                {
                    readTask = new ReadByIDTask(parameterData, errorCode, readParameters.RepeatCount, readParameters.Delay, taskId);
                }
            }

            return readTask;
        }

        /// <summary>
        /// Create or modify a task of the ReadByIDTask type from ReadByNameTaskParameters
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateReadByNameTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            ReadByIDTask readTask = task as ReadByIDTask;
            ReadByNameTaskParameters nameParameters = parameters as ReadByNameTaskParameters;

            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)nameParameters.ErrorCode;
            // Name and offset keys go through BuildParameterDataByName, which yields the same
            // ParameterData_t entries as the id path, so a read by name also becomes a
            // ReadByIDTask.
            List<ReadByIDTask.ParameterData_t> parameterData = BuildParameterDataByName(nameParameters.ParameterData);

            if (manipulationType == ManipulationType.Modify)
            {
                readTask.ParameterList = parameterData;
                readTask.ErrorCode = errorCode;
            }
            else if (manipulationType == ManipulationType.New)
            {
                if (errorCode == default(Task.CommandErrorCode))
                {
                    readTask = new ReadByIDTask(parameterData, nameParameters.RepeatCount, nameParameters.Delay, taskId);
                }
                else
                {
                    readTask = new ReadByIDTask(parameterData, errorCode, nameParameters.RepeatCount, nameParameters.Delay, taskId);
                }
            }

            return readTask;
        }

        /// <summary>
        /// Încărcarea parametrilor de tip ID pentru cerere în ReadByIDTask
        /// </summary>
        /// <param name="parameterData">Lista de parametri</param>
        /// <returns>listă de ParameterData_t</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static List<ReadByIDTask.ParameterData_t> BuildParameterDataById(Dictionary<uint, string> parameterData)
        {
            // Adds one entry per dictionary key, in the dictionary's enumeration order; an empty
            // dictionary gives an empty list.
            List<ReadByIDTask.ParameterData_t> result = new List<ReadByIDTask.ParameterData_t>();

            foreach (uint parameterId in parameterData.Keys)
            {
                ReadByIDTask.ParameterData_t data = new ReadByIDTask.ParameterData_t();

                data.paramID = parameterId;
                // The value is fetched through the indexer with the current key, which is always
                // present because the keys come from the same dictionary.
                data.value = parameterData[parameterId];

                result.Add(data);
            }

            return result;
        }

        /// <summary>
        /// Încărcarea parametrilor de tip NAME&amp;OFFSET pentru cerere în ReadByIDTask
        /// </summary>
        /// <param name="parameterData">Lista de parametri</param>
        /// <returns>listă de ParameterData_t</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static List<ReadByIDTask.ParameterData_t> BuildParameterDataByName(Dictionary<NameOffset, string> parameterData)
        {
            List<ReadByIDTask.ParameterData_t> result = new List<ReadByIDTask.ParameterData_t>();

            foreach (KeyValuePair<NameOffset, string> entry in parameterData)
            {
                ReadByIDTask.ParameterData_t data = new ReadByIDTask.ParameterData_t();

                uint tableName = entry.Key.ParameterNameTableName;
                uint tableOffset = entry.Key.ParameterNameTableOffset;
                // Repeats the four-character padding and hex joining from CreateWriteByNameTask.
                // Both copies must stay in step, or reads and writes would compute different ids
                // for the same name and offset.
                string nameText = tableName.ToString(ResourceStrings.ResourceLookup.GetString(0x1C8), CultureInfo.InvariantCulture);
                string offsetText = tableOffset.ToString(ResourceStrings.ResourceLookup.GetString(0x1C8), CultureInfo.InvariantCulture);

                if (nameText.Length < 4)
                {
                    nameText = ResourceStrings.ResourceLookup.GetString(0x1CE) + nameText;
                    nameText = nameText.Substring(nameText.Length - 4);
                }

                if (offsetText.Length < 4)
                {
                    offsetText = ResourceStrings.ResourceLookup.GetString(0x1CE) + offsetText;
                    offsetText = offsetText.Substring(offsetText.Length - 4);
                }

                // When a half is longer than four characters, joining shifts its digits, so
                // different pairs can reach one id: name "12345" with offset "6789" and name
                // "1234" with offset "56789" both give "123456789". The list then holds both as
                // separate entries.
                uint parameterId = uint.Parse(nameText + offsetText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                data.paramID = parameterId;
                data.value = entry.Value;
                result.Add(data);
            }

            return result;
        }

        /// <summary>
        /// Create or modify a task of the ReadByAddrTask type
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static Task CreateReadByAddressTask(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            ReadByAddrTask readTask = task as ReadByAddrTask;

            ReadByAddressTaskParameters addressParameters = parameters as ReadByAddressTaskParameters;

            // Uses Encoding.Default here too, so the data bytes depend on the runtime's default
            // encoding.
            Encoding encoding = Encoding.Default;

            byte[] dataArray = encoding.GetBytes(addressParameters.DataArray);

            Task.CommandErrorCode errorCode = (Task.CommandErrorCode)addressParameters.ErrorCode;

            if (manipulationType == ManipulationType.New)
            {
                // With the zero error code the task is built from the address and the data bytes.
                // With any other code it is built from the address and the error code, and the
                // encoded data is not passed on.
                if (errorCode == default(Task.CommandErrorCode))
                {
                    readTask = new ReadByAddrTask(addressParameters.Address, dataArray, addressParameters.RepeatCount, addressParameters.Delay, taskId);
                }
                else
                {
                    readTask = new ReadByAddrTask(addressParameters.Address, errorCode, addressParameters.RepeatCount, addressParameters.Delay, taskId);
                }
            }
            else if (manipulationType == ManipulationType.Modify)
            {
                // Modify updates the data and error code but keeps the address as it was.
                readTask.DataArray = dataArray;
                readTask.ErrorCode = errorCode;
            }

            return readTask;
        }

        /// <summary>
        /// Expects a MemberInfo such as a Type; any other object makes the cast throw
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetMemberName(object member)
        {
            return ((System.Reflection.MemberInfo)member).Name;
        }

        /// <summary>
        /// Wraps the resource lookup and returns object, so callers cast or compare the result
        /// themselves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetStringById(int id)
        {
            return ResourceStrings.ResourceLookup.GetString(id);
        }

        /// <summary>
        /// Casts both sides to string and uses string ==, which compares contents and treats two
        /// nulls as equal; a non-string argument makes the cast throw InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool IsStringEqual(object left, object right)
        {
            return (string)left == (string)right;
        }

        /// <summary>
        /// Each Dispatch method passes its four arguments unchanged to the matching Create method
        /// and returns the task typed as object, which BuildCommandTask casts back to Task.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object DispatchReadById(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            return CreateReadByIdTask(task, parameters, taskId, manipulationType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object DispatchReadByName(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            return CreateReadByNameTask(task, parameters, taskId, manipulationType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object DispatchReadParameterAddress(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            return CreateReadParameterAddressTask(task, parameters, taskId, manipulationType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object DispatchService(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            return CreateServiceTask(task, parameters, taskId, manipulationType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object DispatchWriteByAddress(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            return CreateWriteByAddressTask(task, parameters, taskId, manipulationType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object DispatchWriteById(object task, object parameters, int taskId, ManipulationType manipulationType)
        {
            return CreateWriteByIdTask(task, parameters, taskId, manipulationType);
        }

        /// <summary>
        /// Uses a direct cast, so an argument of another type throws InvalidCastException instead
        /// of yielding null; CreateWriteByIdTask only calls it with parameters it has already read
        /// as WriteByIDTaskParameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static uint GetWriteByIdDelay(object parameters)
        {
            return ((WriteByIDTaskParameters)parameters).Delay;
        }
    }
}
