/*
 * Turns an edit-form parameter object into a task object. CreateTask picks a branch from the
 * parameter object's runtime type, casts the integer error or response code into the task's enum,
 * and converts strings to bytes or name/offset pairs to numeric IDs where needed. It then updates
 * the given task, builds a new one or returns the given task cast. By-name parameters are packed
 * into the same 32-bit IDs the by-ID tasks use, so name-based reads and writes produce
 * ReadByIDTask and WriteByIDTask objects. The two private helpers flatten read dictionaries into
 * ParameterData_t lists for CreateTask.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Nemesis;
using NemesisCore;

namespace CommandTaskFactory
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of CreateTask calls.
    /// </summary>
    class TaskFactory
    {
        /// <summary>
        /// Modify writes the edited values into the passed task and returns that same object. Add
        /// builds a new task with the given taskId. Any other manipulation type returns the passed
        /// task cast to the matching class. The match uses the runtime type's simple name, so only
        /// these exact classes are handled. A subclass or any other parameter type falls through
        /// and returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Task CreateTask(Task task, BaseTaskParameters parameters, int taskId, ManipulationType manipulationType)
        {
            // Because the type is read from parameters, a null parameters argument throws
            // NullReferenceException here, before any branch runs.
            string taskType = parameters.GetType().Name;
            Task result = null;

            switch (taskType)
            {

                case nameof(WriteByIDTaskParameters):
                    

                    WriteByIDTaskParameters wbIDTP = parameters as WriteByIDTaskParameters;

                    // The integer code is cast straight to the enum with no range check, so a
                    // value with no named member still passes through as that number.
                    NemesisCore.Task.CommandErrorCode errWBIDCode = (NemesisCore.Task.CommandErrorCode)wbIDTP.ErrorCode;
                    
                    
                    // Modify copies only the parameter list and error code. The repeat count and
                    // delay in the parameters are not applied, so the existing task keeps its own.
                    if (manipulationType == ManipulationType.Modify)
                    {
                        result = task as WriteByIDTask;
                        (result as WriteByIDTask).ParameterList = wbIDTP.ParameterList;
                        (result as WriteByIDTask).ErrorCode = errWBIDCode;
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        result = new WriteByIDTask(wbIDTP.ParameterList, errWBIDCode, wbIDTP.RepeatCount, wbIDTP.Delay, taskId);
                    }
                    else
                    {
                        result = task as WriteByIDTask;
                    }
                    break;

                case nameof(WriteByNameTaskParameters):

                    WriteByNameTaskParameters wbnTP = parameters as WriteByNameTaskParameters;

                    // Collects one packed 32-bit ID per name/offset pair, in the order
                    // ParameterList yields them, so a by-name write becomes an ordinary
                    // WriteByIDTask.
                    List<uint> wbnParamList = new List<uint>();

                    NemesisCore.Task.CommandErrorCode errWBNCode = (NemesisCore.Task.CommandErrorCode)wbnTP.ErrorCode;
                    
                    foreach(NameOffset nameOffset in wbnTP.ParameterList)
                    {
                        uint tableName      = nameOffset.ParameterNameTableName;
                        uint tableOffset    = nameOffset.ParameterNameTableOffset;

                        // Each half is formatted as uppercase hex without padding; the loops below
                        // left-pad it to four digits.
                        String tableHex = tableName.ToString("X", System.Globalization.CultureInfo.InvariantCulture);
                        String offsetHex = tableOffset.ToString("X", System.Globalization.CultureInfo.InvariantCulture);

                        while(tableHex.Length < 4)
                        {
                            tableHex = "0" + tableHex;
                        }

                        while (offsetHex.Length < 4)
                        {
                            offsetHex = "0" + offsetHex;
                        }

                        // Concatenating the padded halves puts the table in the high 16 bits and
                        // the offset in the low 16. For example, table 0x12 and offset 0x345 give
                        // "0012" + "0345" = "00120345", parsed as 0x00120345. Halves wider than
                        // four digits lengthen the string so the fields shift, and a value past
                        // uint.MaxValue makes uint.Parse throw OverflowException.
                        uint paramID = uint.Parse(tableHex + offsetHex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        
                        wbnParamList.Add(paramID);
                    }

                    // As in the by-ID case, Modify expects the passed task to be a WriteByIDTask
                    // and replaces its whole parameter list with the freshly packed one.
                    if (manipulationType == ManipulationType.Modify)
                    {
                        result = task as WriteByIDTask;
                        (result as WriteByIDTask).ParameterList = wbnParamList;
                        (result as WriteByIDTask).ErrorCode = errWBNCode;
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        result = new WriteByIDTask(wbnParamList, errWBNCode, wbnTP.RepeatCount, wbnTP.Delay, taskId);
                    }
                    else
                    {
                        result = task as WriteByIDTask;
                    }
                    break;

                case nameof(WriteByAddressTaskParameters):
                    

                    WriteByAddressTaskParameters wbATP = parameters as WriteByAddressTaskParameters;
                    
                    NemesisCore.Task.CommandErrorCode errWBACode = (NemesisCore.Task.CommandErrorCode)wbATP.ErrorCode;

                    // Modify overwrites the address, both size fields, the data length and the
                    // error code, but not the repeat count or delay.
                    if (manipulationType == ManipulationType.Modify)
                    {
                        result = task as WriteByAddrTask;
                        (result as WriteByAddrTask).Address = wbATP.Address;
                        (result as WriteByAddrTask).AddressSize = wbATP.AddressSize;
                        (result as WriteByAddrTask).DataLength = wbATP.DataLength;
                        (result as WriteByAddrTask).LengthSize = wbATP.LengthSize;
                        (result as WriteByAddrTask).ErrorCode = errWBACode;
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        // The constructor takes the data length before the two size fields, an
                        // order that differs from the Modify assignments above.
                        result = new WriteByAddrTask(wbATP.Address, wbATP.DataLength, wbATP.AddressSize, wbATP.LengthSize, errWBACode, wbATP.RepeatCount, wbATP.Delay, taskId);
                    }
                    else
                    {
                        result = task as WriteByAddrTask;
                    }
                    break;

                case nameof(StartStopTaskParameters):

                    StartStopTask ssTask;
                    StartStopTaskParameters ssTaskParameters = parameters as StartStopTaskParameters;

                    // Add maps index 1 to START and every other value, including 0 or negative
                    // ones, to STOP.
                    int index = ssTaskParameters.SelectedIndex;

                    // For any type other than Add, the passed task is returned as is.
                    // SelectedIndex, EventID, repeat count and delay are read only when a new task
                    // is built.
                    ssTask = task as StartStopTask;
                    if (manipulationType == ManipulationType.Add)
                    {
                        if (index == 1)
                        {
                            ssTask = new StartStopTask(ssTaskParameters.EventID, StartStopEnum_t.START, ssTaskParameters.RepeatCount, ssTaskParameters.Delay, taskId);
                        }
                        else
                        {
                            ssTask = new StartStopTask(ssTaskParameters.EventID, StartStopEnum_t.STOP, ssTaskParameters.RepeatCount, ssTaskParameters.Delay, taskId);
                        }
                    }
                    result = ssTask;
                    break;

                case nameof(ServiceTaskParameters):
                    
                    ServiceTask serviceTaskObj = null;
                    ServiceTaskParameters sTP = parameters as ServiceTaskParameters;
                    // The ServiceIDs and Responses strings become bytes through Encoding.Default,
                    // so the byte values and count depend on the runtime's default encoding.
                    byte[] sIDs = System.Text.Encoding.Default.GetBytes(sTP.ServiceIDs);
                    byte[] resp = System.Text.Encoding.Default.GetBytes(sTP.Responses);
                    // The response type is cast without a range check, like the error codes.
                    NemesisCore.Task.CommandResponseType respType = (NemesisCore.Task.CommandResponseType)sTP.ResponseType;
                    // Modify changes only the ID array, response array and response type.
                    if (manipulationType == ManipulationType.Modify)
                    {
                        serviceTaskObj = task as ServiceTask;
                        serviceTaskObj.ServiceIDArray = sIDs;
                        serviceTaskObj.ResponseArray = resp;
                        serviceTaskObj.ResponseType = respType;
                        
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        serviceTaskObj = new ServiceTask(sIDs, resp, respType, sTP.RepeatCount, sTP.Delay, taskId);
                    }
                    else
                    {
                        serviceTaskObj = task as ServiceTask;
                    }
                    result = serviceTaskObj;
                    break;



                case nameof(ReadParameterAddressTaskParameters):

                    ReadParamAddrTask rParamAddr;

                    ReadParameterAddressTaskParameters rpAddrTP = parameters as ReadParameterAddressTaskParameters;

                    // This parameter class exposes its code as ErrorCodeValue rather than
                    // ErrorCode; the cast is unchecked like the others.
                    NemesisCore.Task.CommandErrorCode eCode = (NemesisCore.Task.CommandErrorCode)rpAddrTP.ErrorCodeValue;

                    if (manipulationType == ManipulationType.Modify)
                    {
                        rParamAddr = task as ReadParamAddrTask;
                        rParamAddr.Address = rpAddrTP.Address;
                        rParamAddr.ErrorCode = eCode;
                        result = rParamAddr;
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        result = new ReadParamAddrTask(rpAddrTP.Address, eCode, rpAddrTP.RepeatCount, rpAddrTP.Delay, taskId);
                    }
                    else
                    {
                        result = task as ReadParamAddrTask;
                    }
                    break;

                case nameof(ReadByIDTaskParameters):

                    ReadByIDTask readIDTask;

                    ReadByIDTaskParameters rByIDTP = parameters as ReadByIDTaskParameters;

                    NemesisCore.Task.CommandErrorCode eCodeRID = (NemesisCore.Task.CommandErrorCode)rByIDTP.ErrorCode;
                    List<ReadByIDTask.ParameterData_t> tList;

                    readIDTask = task as ReadByIDTask;
                    // The list is built before the branch and for every manipulation type, so a
                    // null ParameterData throws even when the task is only being returned.
                    tList = ConvertDataToParamDataList(rByIDTP.ParameterData);

                    if (manipulationType == ManipulationType.Modify)
                    {
                        readIDTask.ParameterList = tList;
                        readIDTask.ErrorCode = eCodeRID;
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        // A zero code picks the constructor that takes no error code, so zero is
                        // treated as no error; any other value is passed on.
                        if (eCodeRID != 0)
                        {
                            readIDTask = new ReadByIDTask(tList, eCodeRID, rByIDTP.RepeatCount, rByIDTP.Delay, taskId);
                        }
                        else
                        {
                            readIDTask = new ReadByIDTask(tList, rByIDTP.RepeatCount, rByIDTP.Delay, taskId);
                        }
                    }
                    result = readIDTask;
                    break;



                case nameof(ReadByNameTaskParameters):

                    // The by-name read also produces a ReadByIDTask, because
                    // ConvertDataToParamDataNMList packs its keys into numeric IDs.
                    ReadByIDTask rByNameTask;

                    ReadByNameTaskParameters rByNameTP = parameters as ReadByNameTaskParameters;
                    NemesisCore.Task.CommandErrorCode eCodeRNM = (NemesisCore.Task.CommandErrorCode)rByNameTP.ErrorCode;
                    List<ReadByIDTask.ParameterData_t> tList2;

                    rByNameTask = task as ReadByIDTask;
                    tList2 = ConvertDataToParamDataNMList(rByNameTP.ParameterData);

                    if (manipulationType == ManipulationType.Modify)
                    {
                        rByNameTask.ParameterList = tList2;
                        rByNameTask.ErrorCode = eCodeRNM;

                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        // Same rule as the by-ID read: zero selects the constructor without an
                        // error code.
                        if (eCodeRNM != 0)
                        {
                            rByNameTask = new ReadByIDTask(tList2, eCodeRNM, rByNameTP.RepeatCount, rByNameTP.Delay, taskId);
                        }
                        else
                        {
                            rByNameTask = new ReadByIDTask(tList2, rByNameTP.RepeatCount, rByNameTP.Delay, taskId);
                        }
                    }
                    result = rByNameTask;
                    break;

                case nameof(ReadByAddressTaskParameters):

                    ReadByAddrTask rByAddrTask;

                    ReadByAddressTaskParameters rByAddrTP = parameters as ReadByAddressTaskParameters;

                    // Encoded before the branch, so the string is converted even when the chosen
                    // path does not use it.
                    byte[] dataArray = System.Text.Encoding.Default.GetBytes(rByAddrTP.DataArray);

                    NemesisCore.Task.CommandErrorCode eCodeRA = (NemesisCore.Task.CommandErrorCode)rByAddrTP.ErrorCode;
                    if (manipulationType == ManipulationType.Modify)
                    {
                        rByAddrTask = task as ReadByAddrTask;
                        rByAddrTask.DataArray = dataArray;
                        rByAddrTask.ErrorCode = eCodeRA;
                        result = rByAddrTask;
                    }
                    else if (manipulationType == ManipulationType.Add)
                    {
                        // With a nonzero error code, the task is built from the address and code
                        // alone and the converted data array is not used. A zero code builds it
                        // with the data array instead.
                        if (eCodeRA != 0)
                        {
                            result = new ReadByAddrTask(rByAddrTP.Address, eCodeRA, rByAddrTP.RepeatCount, rByAddrTP.Delay, taskId);
                        }
                        else
                        {
                            result = new ReadByAddrTask(rByAddrTP.Address, dataArray, rByAddrTP.RepeatCount, rByAddrTP.Delay, taskId);
                        }
                    }
                    else
                    {
                        result = task as ReadByAddrTask;
                    }
                    break;

            }

            // In the branches that return the passed task, an as-cast to a different class yields
            // null here as well.
            return result;
        }




        /// <summary>
        /// Turns a by-ID read map into a ParameterData_t list, one entry per key with its string
        /// value. List order follows the dictionary's enumeration, which Dictionary does not
        /// define, and an empty map gives an empty list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<ReadByIDTask.ParameterData_t> ConvertDataToParamDataList(Dictionary<uint, string> dataList)
        {
            List<ReadByIDTask.ParameterData_t> paramDataList = new List<ReadByIDTask.ParameterData_t>();
            foreach (uint id in dataList.Keys)
            {
                ReadByIDTask.ParameterData_t paramData = new ReadByIDTask.ParameterData_t();

                paramData.paramID = id;
                paramData.value = dataList[id];

                paramDataList.Add(paramData);
            }

            return paramDataList;
        }

        /// <summary>
        /// Does the same flattening for by-name reads, except each NameOffset key is first packed
        /// into a 32-bit ID the way CreateTask packs by-name writes. Two distinct keys that pack to
        /// the same ID both stay in the list as separate entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<ReadByIDTask.ParameterData_t> ConvertDataToParamDataNMList(Dictionary<NameOffset, string> dataList)
        {
            List<ReadByIDTask.ParameterData_t> paramDataList = new List<ReadByIDTask.ParameterData_t>();
            foreach (NameOffset key in dataList.Keys)
            {
                ReadByIDTask.ParameterData_t paramData = new ReadByIDTask.ParameterData_t();

                uint tableName = key.ParameterNameTableName;
                uint tableOffset = key.ParameterNameTableOffset;

                String tableHex  = tableName.ToString("X", System.Globalization.CultureInfo.InvariantCulture);
                String offsetHex = tableOffset.ToString("X", System.Globalization.CultureInfo.InvariantCulture);
                    
                // Uses the same four-digit left padding as the write path, so offset 0x7 becomes
                // "0007".
                while(tableHex.Length < 4)
                {
                    tableHex = "0" + tableHex;
                }

                while (offsetHex.Length < 4)
                {
                    offsetHex = "0" + offsetHex;
                }

                // For example, table 0xA and offset 0x1F give "000A001F", which parses to
                // 0x000A001F. Halves over four digits shift the layout, and an over-range result
                // throws OverflowException.
                uint paramID = uint.Parse(tableHex + offsetHex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                paramData.paramID = paramID;
                paramData.value = dataList[key];

                paramDataList.Add(paramData);
            }

            return paramDataList;
        }
    }
}
