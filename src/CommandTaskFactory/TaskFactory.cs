using System;
using System.Text;
using System.Collections.Generic;

using Nemesis;
using NemesisCore;

using ManipType = Nemesis.ManipulationType;


namespace CommandTaskFactory
{
    /// <summary>
    /// Maps a user-edited parameter set onto a device command task. Each parameter class is paired
    /// with the task class it produces, and the "by name" variants produce the same task classes as
    /// the "by ID" variants.
    /// </summary>
    class TaskFactory
    {
        /// <summary>
        /// Modify writes the edited values into the passed task and returns that same object. Add
        /// builds a new task with index n. Any other manipulation type returns the passed task cast
        /// to the matching class. The match uses the runtime type's simple name, so only these
        /// exact classes are handled. A subclass or any other parameter type falls through and
        /// returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Task CreateTask(Task task, BaseTaskParameters tp, int n, ManipType mt)
        {
            string taskType = tp.GetType().Name;
            Task nt = null;

            switch (taskType)
            {

                case nameof(WriteByIDTaskParameters):
                    

                    WriteByIDTaskParameters wbIDTP = tp as WriteByIDTaskParameters;

                    NemesisCore.Task.CommandErrorCode errWBIDCode = (NemesisCore.Task.CommandErrorCode)wbIDTP.ErrorCode;
                    
                    
                    // In Modify, task must already be a WriteByIDTask. Otherwise the cast yields
                    // null and the property assignment throws.
                    if (mt == ManipulationType.Modify)
                    {
                        nt = task as WriteByIDTask;
                        (nt as WriteByIDTask).ParameterList = wbIDTP.ParameterList;
                        (nt as WriteByIDTask).ErrorCode = errWBIDCode;
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        nt = new WriteByIDTask(wbIDTP.ParameterList, errWBIDCode, wbIDTP.RepeatCount, wbIDTP.Delay, n);
                    }
                    else
                    {
                        nt = task as WriteByIDTask;
                    }
                    break;

                // Name/offset pairs are packed into plain IDs, so writing by name is sent as a
                // WriteByIDTask.
                case nameof(WriteByNameTaskParameters):

                    WriteByNameTaskParameters wbnTP = tp as WriteByNameTaskParameters;

                    List<uint> wbnParamList = new List<uint>();

                    NemesisCore.Task.CommandErrorCode errWBNCode = (NemesisCore.Task.CommandErrorCode)wbnTP.ErrorCode;
                    
                    foreach(NameOffset nameOffset in wbnTP.ParameterList)
                    {
                        uint tableName      = nameOffset.ParameterNameTableName;
                        uint tableOffset    = nameOffset.ParameterNameTableOffset;

                        // Each half is padded to four hex digits before joining, making the table
                        // name the upper 16 bits and the offset the lower 16. For example, table
                        // 0x12 and offset 0x3 give "0012" + "0003", which is ID 0x00120003. If
                        // either value exceeds 0xFFFF, the joined string has more than eight
                        // digits and uint.Parse throws OverflowException.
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

                        uint paramID = uint.Parse(tableHex + offsetHex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        
                        wbnParamList.Add(paramID);
                    }

                    // In Modify, the packed IDs replace the existing task's whole parameter list.
                    if (mt == ManipulationType.Modify)
                    {
                        nt = task as WriteByIDTask;
                        (nt as WriteByIDTask).ParameterList = wbnParamList;
                        (nt as WriteByIDTask).ErrorCode = errWBNCode;
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        nt = new WriteByIDTask(wbnParamList, errWBNCode, wbnTP.RepeatCount, wbnTP.Delay, n);
                    }
                    else
                    {
                        nt = task as WriteByIDTask;
                    }
                    break;

                case nameof(WriteByAddressTaskParameters):
                    

                    WriteByAddressTaskParameters wbATP = tp as WriteByAddressTaskParameters;
                    
                    NemesisCore.Task.CommandErrorCode errWBACode = (NemesisCore.Task.CommandErrorCode)wbATP.ErrorCode;

                    if (mt == ManipulationType.Modify)
                    {
                        nt = task as WriteByAddrTask;
                        (nt as WriteByAddrTask).Address = wbATP.Address;
                        (nt as WriteByAddrTask).AddressSize = wbATP.AddressSize;
                        (nt as WriteByAddrTask).DataLength = wbATP.DataLength;
                        (nt as WriteByAddrTask).LengthSize = wbATP.LengthSize;
                        (nt as WriteByAddrTask).ErrorCode = errWBACode;
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        nt = new WriteByAddrTask(wbATP.Address, wbATP.DataLength, wbATP.AddressSize, wbATP.LengthSize, errWBACode, wbATP.RepeatCount, wbATP.Delay, n);
                    }
                    else
                    {
                        nt = task as WriteByAddrTask;
                    }
                    break;

                case nameof(StartStopTaskParameters):

                    StartStopTask ssTask;
                    StartStopTaskParameters ssTaskParameters = tp as StartStopTaskParameters;

                    // A SelectedIndex of 1 means START. Every other value, including 0 or -1,
                    // means STOP.
                    int index = ssTaskParameters.SelectedIndex;

                    ssTask = task as StartStopTask;
                    // Only Add builds a new task. Modify and the other types return the passed
                    // task unchanged, so the event and direction cannot be edited in place.
                    if (mt == ManipulationType.Add)
                    {
                        if (index == 1)
                        {
                            ssTask = new StartStopTask(ssTaskParameters.EventID, StartStopEnum_t.START, ssTaskParameters.RepeatCount, ssTaskParameters.Delay, n);
                        }
                        else
                        {
                            ssTask = new StartStopTask(ssTaskParameters.EventID, StartStopEnum_t.STOP, ssTaskParameters.RepeatCount, ssTaskParameters.Delay, n);
                        }
                    }
                    nt = ssTask;
                    break;

                case nameof(ServiceTaskParameters):
                    
                    ServiceTask serviceTaskObj = null;
                    ServiceTaskParameters sTP = tp as ServiceTaskParameters;
                    // Encoding.Default is the machine's ANSI code page on .NET Framework. The
                    // resulting bytes can therefore differ between systems for characters outside
                    // ASCII.
                    byte[] sIDs = System.Text.Encoding.Default.GetBytes(sTP.ServiceIDs);
                    byte[] resp = System.Text.Encoding.Default.GetBytes(sTP.Responses);
                    NemesisCore.Task.CommandResponseType respType = (NemesisCore.Task.CommandResponseType)sTP.ResponseType;
                    if (mt == ManipulationType.Modify)
                    {
                        serviceTaskObj = task as ServiceTask;
                        (serviceTaskObj as ServiceTask).ServiceIDArray = sIDs;
                        (serviceTaskObj as ServiceTask).ResponseArray = resp;
                        (serviceTaskObj as ServiceTask).ResponseType = respType;
                        
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        serviceTaskObj = new ServiceTask(sIDs, resp, respType, sTP.RepeatCount, sTP.Delay, n);
                    }
                    else
                    {
                        serviceTaskObj = task as ServiceTask;
                    }
                    nt = serviceTaskObj;
                    break;



                case nameof(ReadParameterAddressTaskParameters):

                    ReadParamAddrTask rParamAddr;

                    ReadParameterAddressTaskParameters rpAddrTP = tp as ReadParameterAddressTaskParameters;

                    NemesisCore.Task.CommandErrorCode eCode = (NemesisCore.Task.CommandErrorCode)rpAddrTP.ErrorCodeValue;

                    if (mt == ManipulationType.Modify)
                    {
                        rParamAddr = task as ReadParamAddrTask;
                        (rParamAddr as ReadParamAddrTask).Address = rpAddrTP.Address;
                        (rParamAddr as ReadParamAddrTask).ErrorCode = eCode;
                        nt = rParamAddr;
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        nt = new ReadParamAddrTask(rpAddrTP.Address, eCode, rpAddrTP.RepeatCount, rpAddrTP.Delay, n);
                    }
                    else
                    {
                        nt = task as ReadParamAddrTask;
                    }
                    break;

                case nameof(ReadByIDTaskParameters):

                    ReadByIDTask readIDTask;

                    ReadByIDTaskParameters rByIDTP = tp as ReadByIDTaskParameters;

                    NemesisCore.Task.CommandErrorCode eCodeRID = (NemesisCore.Task.CommandErrorCode)rByIDTP.ErrorCode;
                    List<ReadByIDTask.ParameterData_t> tList;

                    readIDTask = task as ReadByIDTask;
                    tList = ConvertDataToParamDataList(rByIDTP.ParameterData);

                    // The list is converted before the branch, so Modify and Add receive the same
                    // ID order.
                    if (mt == ManipulationType.Modify)
                    {
                        (readIDTask as ReadByIDTask).ParameterList = tList;
                        (readIDTask as ReadByIDTask).ErrorCode = eCodeRID;
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        // A zero error code selects the constructor without an error code, and any
                        // other value selects the one that takes it.
                        if (eCodeRID != 0)
                        {
                            readIDTask = new ReadByIDTask(tList, eCodeRID, rByIDTP.RepeatCount, rByIDTP.Delay, n);
                        }
                        else
                        {
                            readIDTask = new ReadByIDTask(tList, rByIDTP.RepeatCount, rByIDTP.Delay, n);
                        }
                    }
                    nt = readIDTask;
                    break;



                case nameof(ReadByNameTaskParameters):

                    ReadByIDTask rByNameTask;

                    ReadByNameTaskParameters rByNameTP = tp as ReadByNameTaskParameters;
                    NemesisCore.Task.CommandErrorCode eCodeRNM = (NemesisCore.Task.CommandErrorCode)rByNameTP.ErrorCode;
                    List<ReadByIDTask.ParameterData_t> tList2;

                    rByNameTask = task as ReadByIDTask;
                    // Unlike the by-ID case, keys here are name/offset pairs and must be packed
                    // into IDs first.
                    tList2 = ConvertDataToParamDataNMList(rByNameTP.ParameterData);

                    if (mt == ManipulationType.Modify)
                    {
                        (rByNameTask as ReadByIDTask).ParameterList = tList2;
                        (rByNameTask as ReadByIDTask).ErrorCode = eCodeRNM;

                    }
                    else if (mt == ManipulationType.Add)
                    {
                        if (eCodeRNM != 0)
                        {
                            rByNameTask = new ReadByIDTask(tList2, eCodeRNM, rByNameTP.RepeatCount, rByNameTP.Delay, n);
                        }
                        else
                        {
                            rByNameTask = new ReadByIDTask(tList2, rByNameTP.RepeatCount, rByNameTP.Delay, n);
                        }
                    }
                    nt = rByNameTask;
                    break;

                case nameof(ReadByAddressTaskParameters):

                    ReadByAddrTask rByAddrTask;

                    ReadByAddressTaskParameters rByAddrTP = tp as ReadByAddressTaskParameters;

                    // The text is converted with the system ANSI code page, as for service tasks.
                    byte[] dA = System.Text.Encoding.Default.GetBytes(rByAddrTP.DataArray);

                    NemesisCore.Task.CommandErrorCode eCodeRA = (NemesisCore.Task.CommandErrorCode)rByAddrTP.ErrorCode;
                    if (mt == ManipulationType.Modify)
                    {
                        rByAddrTask = task as ReadByAddrTask;
                        (rByAddrTask as ReadByAddrTask).DataArray = dA;
                        (rByAddrTask as ReadByAddrTask).ErrorCode = eCodeRA;
                        nt = rByAddrTask;
                    }
                    else if (mt == ManipulationType.Add)
                    {
                        // When an error code is set, the task is built from the address and error
                        // code only, and the data array is not passed. When the code is zero, the
                        // data array is passed instead.
                        if (eCodeRA != 0)
                        {
                            nt = new ReadByAddrTask(rByAddrTP.Address, eCodeRA, rByAddrTP.RepeatCount, rByAddrTP.Delay, n);
                        }
                        else
                        {
                            nt = new ReadByAddrTask(rByAddrTP.Address, dA, rByAddrTP.RepeatCount, rByAddrTP.Delay, n);
                        }
                    }
                    else
                    {
                        nt = task as ReadByAddrTask;
                    }
                    break;

            }

            return nt;
        }




        /// <summary>
        /// Copies each ID/value pair into a ParameterData_t. Dictionary keys are unique, so no ID
        /// appears twice. The order follows the dictionary's enumeration, and an empty dictionary
        /// gives an empty list.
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
        /// Same as ConvertDataToParamDataList, but each NameOffset key is first packed into a
        /// 32-bit ID. The table name fills the upper 16 bits and the offset the lower 16.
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

                // Padding to four digits keeps the offset in the low half. For example, table 0xA
                // and offset 0x10 give "000A0010", which is 0x000A0010. Values above 0xFFFF make
                // uint.Parse throw OverflowException.
                String tableHex  = tableName.ToString("X", System.Globalization.CultureInfo.InvariantCulture);
                String offsetHex = tableOffset.ToString("X", System.Globalization.CultureInfo.InvariantCulture);
                    
                while(tableHex.Length < 4)
                {
                    tableHex = "0" + tableHex;
                }

                while (offsetHex.Length < 4)
                {
                    offsetHex = "0" + offsetHex;
                }

                uint paramID = uint.Parse(tableHex + offsetHex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                paramData.paramID = paramID;
                paramData.value = dataList[key];

                paramDataList.Add(paramData);
            }

            return paramDataList;
        }
    }
}
