// Stand-in for the core library's command tasks (see README.md): each task keeps what it is built from.
using System.Collections.Generic;

namespace NemesisCore
{
    public enum StartStopEnum_t
    {
        START,
        STOP
    }

    public abstract class Task
    {
        public enum CommandErrorCode
        {
            CMD_NO_ERROR = 0,
            CMD_ERROR_INVALID_REQUEST_FORMAT = 1,
            CMD_ERROR_INVALID_PARAMETER = 2,
            CMD_ERROR_PENDING_RESPONSE = 3
        }

        public enum CommandResponseType
        {
            CMD_RESPONSE_ACK = 0,
            CMD_RESPONSE_ACK_INTERIM,
            CMD_RESPONSE_NACK
        }

        protected Task(int repeatCount, uint delay, int taskId)
        {
            RepeatCount = repeatCount;
            Delay = delay;
            TaskId = taskId;
        }

        public int RepeatCount { get; private set; }

        public uint Delay { get; private set; }

        public int TaskId { get; private set; }
    }

    public class WriteByIDTask : Task
    {
        public WriteByIDTask(List<uint> parameterList, CommandErrorCode errorCode, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            ParameterList = parameterList;
            ErrorCode = errorCode;
        }

        public List<uint> ParameterList { get; set; }

        public CommandErrorCode ErrorCode { get; set; }
    }

    public class WriteByAddrTask : Task
    {
        public WriteByAddrTask(uint address, uint dataLength, byte addressSize, byte lengthSize, CommandErrorCode errorCode, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            Address = address;
            DataLength = dataLength;
            AddressSize = addressSize;
            LengthSize = lengthSize;
            ErrorCode = errorCode;
        }

        public uint Address { get; set; }

        public uint DataLength { get; set; }

        public byte AddressSize { get; set; }

        public byte LengthSize { get; set; }

        public CommandErrorCode ErrorCode { get; set; }
    }

    public class StartStopTask : Task
    {
        public StartStopTask(int eventId, StartStopEnum_t startStop, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            EventID = eventId;
            StartStop = startStop;
        }

        public int EventID { get; private set; }

        public StartStopEnum_t StartStop { get; private set; }
    }

    public class ServiceTask : Task
    {
        public ServiceTask(byte[] serviceIds, byte[] responses, CommandResponseType responseType, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            ServiceIDArray = serviceIds;
            ResponseArray = responses;
            ResponseType = responseType;
        }

        public byte[] ServiceIDArray { get; set; }

        public byte[] ResponseArray { get; set; }

        public CommandResponseType ResponseType { get; set; }
    }

    public class ReadParamAddrTask : Task
    {
        public ReadParamAddrTask(uint address, CommandErrorCode errorCode, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            Address = address;
            ErrorCode = errorCode;
        }

        public uint Address { get; set; }

        public CommandErrorCode ErrorCode { get; set; }
    }

    public class ReadByIDTask : Task
    {
        public struct ParameterData_t
        {
            public uint paramID;
            public string value;
        }

        public ReadByIDTask(List<ParameterData_t> parameterList, int repeatCount, uint delay, int taskId)
            : this(parameterList, CommandErrorCode.CMD_NO_ERROR, repeatCount, delay, taskId)
        {
        }

        public ReadByIDTask(List<ParameterData_t> parameterList, CommandErrorCode errorCode, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            ParameterList = parameterList;
            ErrorCode = errorCode;
        }

        public List<ParameterData_t> ParameterList { get; set; }

        public CommandErrorCode ErrorCode { get; set; }
    }

    public class ReadByAddrTask : Task
    {
        public ReadByAddrTask(uint address, byte[] dataArray, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            Address = address;
            DataArray = dataArray;
        }

        public ReadByAddrTask(uint address, CommandErrorCode errorCode, int repeatCount, uint delay, int taskId)
            : base(repeatCount, delay, taskId)
        {
            Address = address;
            ErrorCode = errorCode;
        }

        public uint Address { get; private set; }

        public byte[] DataArray { get; set; }

        public CommandErrorCode ErrorCode { get; set; }
    }

    public class ResponseTask : Task
    {
        public ResponseTask(List<Task> tasks, bool isAutoRun, int simId)
            : base(0, 0, simId)
        {
            TaskList = tasks;
            IsAutoRun = isAutoRun;
        }

        public List<Task> TaskList { get; set; }

        public bool IsAutoRun { get; private set; }
    }
}
