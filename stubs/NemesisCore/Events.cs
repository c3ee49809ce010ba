// Stand-in for the core library's events and response manager (see README.md): each event keeps
// what it is built from, and the response manager keeps each event with its response task.
using System.Collections.Generic;

namespace NemesisCore
{
    public abstract class Event
    {
        protected Event(DataManager dataManager)
        {
            DataManager = dataManager;
        }

        public DataManager DataManager { get; private set; }
    }

    public class WriteByIdEvent : Event
    {
        public WriteByIdEvent(DataManager dataManager, Dictionary<uint, string> paramList)
            : base(dataManager)
        {
            ParamList = paramList;
        }

        public Dictionary<uint, string> ParamList { get; set; }
    }

    public class WriteByAddrEvent : Event
    {
        public WriteByAddrEvent(DataManager dataManager, uint address, byte addressSize, byte lengthSize, byte[] data)
            : base(dataManager)
        {
            Address = address;
            AddressSize = addressSize;
            LengthSize = lengthSize;
            Data = data;
        }

        public uint Address { get; set; }

        public byte AddressSize { get; set; }

        public byte LengthSize { get; set; }

        public byte[] Data { get; set; }
    }

    public class ServiceEvent : Event
    {
        public ServiceEvent(DataManager dataManager, byte[] serviceId, string arguments)
            : base(dataManager)
        {
            ServiceId = serviceId;
            Arguments = arguments;
        }

        public byte[] ServiceId { get; set; }

        public string Arguments { get; set; }
    }

    public class ReadParamAddrEvent : Event
    {
        public ReadParamAddrEvent(DataManager dataManager, uint paramId)
            : base(dataManager)
        {
            ParamId = paramId;
        }

        public uint ParamId { get; set; }
    }

    public class ReadByIdEvent : Event
    {
        public ReadByIdEvent(DataManager dataManager, Dictionary<uint, object> paramList)
            : base(dataManager)
        {
            ParamList = paramList;
        }

        public Dictionary<uint, object> ParamList { get; set; }
    }

    public class ReadByAddrEvent : Event
    {
        public ReadByAddrEvent(DataManager dataManager, uint address, byte addressSize, uint length, byte lengthSize)
            : base(dataManager)
        {
            Address = address;
            AddressSize = addressSize;
            Length = length;
            LengthSize = lengthSize;
        }

        public uint Address { get; set; }

        public byte AddressSize { get; set; }

        public uint Length { get; set; }

        public byte LengthSize { get; set; }
    }

    public class ResponseManager
    {
        public class EventData
        {
            public int eventId;
            public Event eventTrigger;
        }

        private int lastEventId;

        public Dictionary<EventData, Task> EventList { get; } = new Dictionary<EventData, Task>();

        public int AddEventTask(Event eventTrigger, Task responseTask)
        {
            EventData eventData = new EventData { eventId = ++lastEventId, eventTrigger = eventTrigger };
            EventList.Add(eventData, responseTask);
            return eventData.eventId;
        }

        public void RemoveEvent(int eventId)
        {
            foreach (EventData eventData in new List<EventData>(EventList.Keys))
            {
                if (eventData.eventId == eventId)
                {
                    EventList.Remove(eventData);
                }
            }
        }
    }
}
