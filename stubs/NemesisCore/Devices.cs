// Stand-in for the core library's simulated devices and device manager (see README.md).
// No datalink or device is here: ReceiveData and RequestRunLocationSwitch play the device's side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Nemesis;

namespace NemesisCore
{
    public class DeviceConfig
    {
        public string DlaVendor { get; set; }

        public string DlaDeviceName { get; set; }

        public DeviceTypes DeviceType { get; set; }

        public ByteOrderType ByteOrder { get; set; }

        public string CbfFilePath { get; set; }

        public int DeviceAddr { get; set; }

        public long J1939Name { get; set; }
    }

    public abstract class SimDevice
    {
        public DeviceConfig DeviceConfig { get; set; } = new DeviceConfig();

        public bool IsRunning { get; private set; }

        public void StartSimulation()
        {
            IsRunning = true;
        }

        public void StopSimulation()
        {
            IsRunning = false;
        }
    }

    public class ProtocolSimDevice : SimDevice
    {
        private static int s_lastSimId;
        private DataManager dataManager;

        public ProtocolSimDevice()
        {
            SimID = ++s_lastSimId;
            NemesisCoreResponseManager = new ResponseManager();
            DeviceManager.Instance.DeviceList.Add(this);
        }

        public event Action<int, ReceivedDataEventArgs> DataReceived;

        public event Action<int> DeviceSwitch;

        public int SimID { get; private set; }

        public ResponseManager NemesisCoreResponseManager { get; private set; }

        /// <summary>
        /// The parameter table of DeviceConfig.CbfFilePath, read again when that path changes.
        /// </summary>
        public DataManager DataManager
        {
            get
            {
                if (dataManager == null || dataManager.FilePath != DeviceConfig.CbfFilePath)
                {
                    dataManager = new DataManager(DeviceConfig.CbfFilePath);
                }

                return dataManager;
            }
        }

        public void AddParameter(ParameterData parameterData)
        {
            DataManager.SetValue(parameterData.ParamId, parameterData.Value);
        }

        public void DeleteSimInfo()
        {
            DeviceManager.Instance.DeviceList.Remove(this);
            if (DeviceManager.Instance.CurrentSelectedDevice == this)
            {
                DeviceManager.Instance.CurrentSelectedDevice = null;
            }
        }

        public void ReceiveData(byte[] data)
        {
            DataReceived?.Invoke(SimID, new ReceivedDataEventArgs(data));
        }

        public void RequestRunLocationSwitch()
        {
            DeviceSwitch?.Invoke(SimID);
        }
    }

    public class DeviceManager
    {
        private static readonly DeviceManager s_instance = new DeviceManager();

        public static DeviceManager Instance
        {
            get { return s_instance; }
        }

        public List<SimDevice> DeviceList { get; } = new List<SimDevice>();

        public SimDevice CurrentSelectedDevice { get; set; }

        public void SaveConfiguration(TextWriter writer)
        {
            new XmlSerializer(typeof(DeviceConfig)).Serialize(writer, CurrentSelectedDevice.DeviceConfig);
        }

        public void LoadConfiguration(TextReader reader)
        {
            DeviceConfig config;
            try
            {
                config = (DeviceConfig)new XmlSerializer(typeof(DeviceConfig)).Deserialize(reader);
            }
            catch (InvalidOperationException exception)
            {
                throw new NemesisException(exception.Message, NemesisExceptionCode_t.CORE_ERROR, NemesisErrorType_t.DATA_ERROR, nameof(DeviceManager), 0);
            }

            CurrentSelectedDevice = new ProtocolSimDevice { DeviceConfig = config };
        }
    }
}
