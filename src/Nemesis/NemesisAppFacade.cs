using CommandTaskFactory;
using EventTranslation;
using NemesisCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace Nemesis
{
    public class NemesisAppFacade : IDisposable
    {
        #region Fields
        private static NemesisAppFacade s_instance = null;
        private TaskFactory m_taskManager;
        private EventConverter m_eventManager;
        private List<string> m_validatedCBFFileList;
        //*** To maintain the simulator devices' hasing for accessing the device from the device list ***
        private Dictionary<string, SimDevice> m_deviceHashing;
        private DatalinkConfiguration m_datalinkConfiguration;
        private static readonly object s_SyncRoot = new object();
        private ConfigEncryption m_configEncryption;
        private bool m_IsDisposed;
        private Dictionary<int, StringPair> m_dualRunDevices;
        #endregion

        #region Properties
        private SimulatorRunLocation runLocation;
        public event SimulatorDataReceivedEventHandler SimulatorDataReceived;
        public static NemesisAppFacade Instance
        {
            get
            {
                // Double-checked locking means the constructor runs at most once even when called
                // from several threads. It throws if licence or certificate checks fail, and then
                // s_instance stays null, so the next access tries again.
                if (null == s_instance)
                {
                    lock (s_SyncRoot)
                    {
                        if (null == s_instance)
                        {
                            s_instance = new NemesisAppFacade();
                        }
                    }
                }

                return s_instance;
            }
        }
        #endregion

        #region Constructor
        private NemesisAppFacade()
        {
            string sAssemblyPath;

            m_validatedCBFFileList = new List<string>();
            m_deviceHashing = new Dictionary<string, SimDevice>();
            m_dualRunDevices = new Dictionary<int, StringPair>();

            sAssemblyPath = Assembly.GetExecutingAssembly().Location;
            sAssemblyPath = Path.GetDirectoryName(sAssemblyPath);

            // Two licence files beside the assembly are both checked before any manager is
            // created. A failure in either leaves the facade unusable.
            if (NemesisLicense.Instance.isCertified(sAssemblyPath + MModConstants.LINUX_PATH) == false)
            {
                throw new NemesisException(MModConstants.LICENSE_ERROR_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.PRODUCT_ERROR, MModConstants.ERROR_DETAIL, 1);
            }

            if (NemesisLicense.Instance.isCertified((sAssemblyPath) + MModConstants.LICENSE_PATH) == false)
            {
                throw new NemesisException(MModConstants.LICENSE_ERROR_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.PRODUCT_ERROR, MModConstants.ERROR_DETAIL, 1);
            }

            Initialize();
        }
        #endregion

        #region Public Methods

        public DatalinkConfiguration GetDatalinkConfiguration()
        {
            return m_datalinkConfiguration;
        }

        /// <summary>
        /// Add Simulator device based upon the given name
        /// </summary>
        /// <param name="simulatorDeviceName"> Name of simulator device </param>
        /// <param name="deviceConfig"> Device Configuration Parameters to be added </param>
        /// <exception cref="NemesisException">Receives exception from ValidateDeviceConfiguration</exception>
        public void AddSimDevice(string simulatorDeviceName, DeviceConfigParameters deviceConfig)
        {
            SimDevice simDevice = null;

            if (simulatorDeviceName == null)
            {
                throw CreateException(MModConstants.DEVICE_NAME_NULL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INCOMPATIBLE_CONFIGURATION, NemesisErrorType_t.ARGS_ERROR);
            }
            else if (deviceConfig == null)
            {
                throw CreateException(MModConstants.DEVICE_CONFIG_NULL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
            else if (this.m_deviceHashing.ContainsKey(simulatorDeviceName))
            {
                throw CreateException(MModConstants.DEVICE_NAME_EXISTS_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_DEVICE_NAME_EXIST, NemesisErrorType_t.DEVICE_ERROR);
            }

            //Validate device config
            if (ValidateDeviceConfiguration(deviceConfig) == -1)
            {
                throw CreateException(MModConstants.INVALID_DEVICE_CONFIGURATION_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INCORRECT_DEVICE_CONFIG, NemesisErrorType_t.DEVICE_ERROR);
            }

            // When DeviceManager has a current selected device, that device is configured and
            // registered under the new name instead of a fresh one. No new ProtocolSimDevice is
            // created in that case.
            if (DeviceManager.Instance.CurrentSelectedDevice == null)
            {
                simDevice = new ProtocolSimDevice();
            }
            else
            {
                simDevice = DeviceManager.Instance.CurrentSelectedDevice;
            }

            simDevice.DeviceConfig.DlaVendor = deviceConfig.DlaVendor;
            simDevice.DeviceConfig.DlaDeviceName = deviceConfig.DlaDeviceName;
            simDevice.DeviceConfig.DeviceType = deviceConfig.DeviceType;
            simDevice.DeviceConfig.ByteOrder = deviceConfig.ByteOrder;
            simDevice.DeviceConfig.CbfFilePath = deviceConfig.CbfFilePath;
            simDevice.DeviceConfig.DeviceAddr = deviceConfig.DeviceAddress;
            simDevice.DeviceConfig.J1939Name = deviceConfig.J1939Name;

            (simDevice as ProtocolSimDevice).DataReceived += NemesisAppFacade_DataReceived;

            //*** To maintain the simulator devices' hasing for getting the device from the device list ***
            this.m_deviceHashing.Add(simulatorDeviceName, simDevice);
        }

        /// <summary>
        /// Remove the Simulator Device based upon the given name
        /// </summary>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        public void RemoveSimDevice(string simulatorDeviceName)
        {
            if (m_deviceHashing.ContainsKey(simulatorDeviceName))
            {
                (m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice).DataReceived -= NemesisAppFacade_DataReceived;
                (m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice).DeleteSimInfo();                

                //*** To maintain the simulator devices' Hasing table for deletion ***
                this.m_deviceHashing.Remove(simulatorDeviceName);
            }
            else
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_REGISTERED_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INVALID_SIM_DEVICE, NemesisErrorType_t.DEVICE_ERROR);
            }
        }

        /// <summary>
        /// Start the simulation for all the simulator devices which are registered with the DLA Manager
        /// </summary>
        /// <exception cref="NemesisException">Receives exception from ValidateDeviceConfiguration</exception>
        public void StartSimulation()
        {
            SimDevice simDevice;
            DeviceConfig deviceConfig;
            DeviceConfigParameters deviceParameters;  

            // This runs over every device held by DeviceManager, not only those registered by name
            // here. Devices whose configuration fails validation with -1 are skipped silently and
            // are not started.
            for (int i = 0; i < DeviceManager.Instance.DeviceList.Count; i++)
            {                
                simDevice = (ProtocolSimDevice) DeviceManager.Instance.DeviceList[i];

                deviceConfig = simDevice.DeviceConfig;

                deviceParameters = new DeviceConfigParameters(deviceConfig.DlaVendor, deviceConfig.DlaDeviceName, deviceConfig.ByteOrder, deviceConfig.DeviceType, deviceConfig.CbfFilePath, deviceConfig.DeviceAddr, deviceConfig.J1939Name);

                //Validate device config
                if (ValidateDeviceConfiguration(deviceParameters) == -1)
                {
                    continue;
                }

                //Start the simulator if it's not already started
                if (simDevice.IsRunning == false)
                {
                    simDevice.StartSimulation();                    
                }
            }
        }

        /// <summary>
        /// Start the simulation for the given simulator device name
        /// </summary>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <exception cref="NemesisException">Invalid simulator device name</exception>
        public void StartSimulation(string simulatorDeviceName)
        {
            try
            {
                DeviceConfigParameters deviceParameters;
                DeviceConfig deviceConfig;
                // KeyNotFoundException from an unknown name is turned into the "not available"
                // NemesisException below.
                ProtocolSimDevice simDevice = (ProtocolSimDevice)m_deviceHashing[simulatorDeviceName];

                deviceConfig = simDevice.DeviceConfig;
                deviceParameters = new DeviceConfigParameters(deviceConfig.DlaVendor, deviceConfig.DlaDeviceName, deviceConfig.ByteOrder, deviceConfig.DeviceType, deviceConfig.CbfFilePath, deviceConfig.DeviceAddr, deviceConfig.J1939Name);

                //Validate device config
                if ((DeviceTypes.SvlCommunication != deviceConfig.DeviceType) && (ValidateDeviceConfiguration(deviceParameters) == -1))
                {
                    return;
                }

                if (!simDevice.IsRunning)
                {
                    simDevice.StartSimulation();
                }
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
        }

        /// <summary>
        /// Stop the Simulation for the specified simulator device
        /// </summary>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <exception cref="NemesisException">Invalid simulator device name</exception>
        public void StopSimulation(string simulatorDeviceName)
        {
            try
            {
                (m_deviceHashing[simulatorDeviceName]).StopSimulation();
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
        }

        /// <summary>
        /// Stop the simulation for all the simulator devices which are registered with the DLA manager
        /// </summary>
        public void StopSimulation()
        {
            for (int i = 0; i < DeviceManager.Instance.DeviceList.Count; i++)
            {
                if (DeviceManager.Instance.DeviceList[i].IsRunning)
                {
                    DeviceManager.Instance.DeviceList[i].StopSimulation();
                }
            }            
        }

        /// <summary>
        /// Add the Event task for the specified  simulator device
        /// </summary>
        /// <param name="eventTask">listOfEventTask</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <exception cref="NemesisException">Invalid simulator device name</exception>
        /// <exception cref="NemesisException">Receives exception from ResponseManager</exception>
        /// <exception cref="NemesisException">Null event task list</exception>
        public void AddEventResponse(EventResponsesParameters eventTask, string simulatorDeviceName)
        {
            NemesisCore.Event manageEvent;
            ResponseTask taskParameters;
            ProtocolSimDevice simDevice;

            if (NemesisLicense.Instance.SupportedInteractive == false)
            {
                throw CreateException(MModConstants.INVALID_API_NMS_LICENSE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_LICENCE_PERMT, NemesisErrorType_t.ACCESS_ERROR);
            }

            if (eventTask == null)
            {
                throw CreateException(MModConstants.EVENT_TASK_NULL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INCOMPATIBLE_CONFIGURATION, NemesisErrorType_t.ARGS_ERROR);
            }
            else if (simulatorDeviceName == null)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NAME_NULL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }

            try
            {
                simDevice = m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice;
                // The event is created before the response tasks are built. Null as the first
                // argument together with ManipulationType.Create asks for a new event rather than
                // a change to an existing one.
                manageEvent = m_eventManager.TranslateEvent(null, eventTask.Event, simDevice.DataManager, ManipulationType.Create);

                // Passing a null task list makes GetEventResponses build every task fresh with
                // ManipulationType.Create.
                taskParameters = new ResponseTask(GetEventResponses(eventTask.ResponseTasks, null, simulatorDeviceName), eventTask.IsAutoRun, (m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice).SimID);
                // The index returned by the response manager is stored on eventTask.
                // RemoveEventResponse and UpdateEventResponse later find the event by that index.
                eventTask.SetSelectedResponseIndex(simDevice.NemesisCoreResponseManager.AddEventTask(manageEvent, taskParameters));
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
            catch (NemesisException exception)
            {
                // The message and origin of the inner exception are kept, but its code and type
                // are replaced by the operation-failed values.
                throw new NemesisException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR, exception.getFileName(), exception.getLineNumber());
            }
            catch (SystemException exception)
            {
                throw CreateException(exception.Message, (NemesisExceptionCode_t)(MMod_ErrorID.ERR_OPERATION_FAILED), NemesisErrorType_t.OPERATION_ERROR);
            }
        }

        /// <summary>
        /// Remove the event from the response queue for the specified the event task
        /// </summary>
        /// <param name="eventTask">listOfEventTask</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <exception cref="NemesisException">Invalid simulator device name</exception>
        public void RemoveEventResponse(EventResponsesParameters eventTask, string simulatorDeviceName)
        {
            if (eventTask == null)
            {
                throw CreateException(MModConstants.EVENT_TASK_NULL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INCOMPATIBLE_CONFIGURATION, NemesisErrorType_t.ARGS_ERROR);
            }
            else if (simulatorDeviceName == null)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NAME_NULL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }

            try
            {
                var simDevice = m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice;
                simDevice.NemesisCoreResponseManager.RemoveEvent(eventTask.GetSelectedResponseIndex());
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
        }

        /// <summary>
        /// Update/Reconfig the event response queue for the specified the event task
        /// </summary>
        /// <param name="eventTask">listOfEventTask</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <exception cref="NemesisException">Invalid simulator device name</exception>
        /// <exception cref="NemesisException">Receives exception from ResponseManager</exception>
        public void UpdateEventResponse(EventResponsesParameters eventTask, string simulatorDeviceName)
        {
            if ((NemesisLicense.Instance.SupportedInteractive) == false)
            {
                throw CreateException(MModConstants.INVALID_API_NMS_LICENSE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_LICENCE_PERMT, NemesisErrorType_t.ACCESS_ERROR);
            }
            else
            {
                try
                {
                    NemesisCore.Event manageEvent = null;
                    ResponseTask taskParameters = null;

                    IEnumerable<KeyValuePair<NemesisCore.ResponseManager.EventData, NemesisCore.Task>> filteredResponse;

                    ProtocolSimDevice simDevice = m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice;

                    // The event is matched by the index stored on eventTask. When nothing matches,
                    // manageEvent and taskParameters stay null, and taskParameters.TaskList below
                    // throws NullReferenceException. That exception is a SystemException, so it
                    // becomes an operation-failed error.
                    filteredResponse = simDevice.NemesisCoreResponseManager.EventList.Where(eventData => eventData.Key.eventId == eventTask.GetSelectedResponseIndex());

                    if (filteredResponse.Count() > 0)
                    {
                        manageEvent = filteredResponse.ElementAt(0).Key.eventTrigger;
                        taskParameters = filteredResponse.ElementAt(0).Value as ResponseTask;
                    }

                    // This changes the existing event trigger. The returned event is not stored
                    // back into the response manager.
                    manageEvent = m_eventManager.TranslateEvent(manageEvent, eventTask.Event, simDevice.DataManager, ManipulationType.Modify);

                    // Existing tasks are changed in place by position, so the new task list must
                    // not be longer than the old one. Otherwise ElementAt in GetEventResponses
                    // throws.
                    taskParameters.TaskList = GetEventResponses(eventTask.ResponseTasks, taskParameters.TaskList, simulatorDeviceName);
                }
                catch (KeyNotFoundException)
                {
                    throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
                }
                catch (NemesisException exception)
                {
                    throw new NemesisException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR, exception.getFileName(), exception.getLineNumber());
                }
                catch (SystemException exception)
                {
                    throw CreateException(exception.Message, (NemesisExceptionCode_t)(MMod_ErrorID.ERR_OPERATION_FAILED), NemesisErrorType_t.OPERATION_ERROR);
                }
            }
        }

        /// <summary>
        /// Load the Device Configuration from the specified File
        /// </summary>
        /// <param name="filePath"> path of the configuration file </param>
        /// <returns> Device Configuration Parameters </returns>
        /// <exception cref="NemesisException">Receives exception from DeviceManager: LoadConfiguration</exception>
        /// <exception cref="NemesisException">Caught exception from low level components while loading file</exception> 
        public DeviceConfigParameters LoadDeviceConfiguration(string filePath)
        {
            DeviceConfigParameters config;
            DeviceConfig deviceParameter;

            try
            {
                using (FileStream fsSource = File.OpenRead(filePath))
                {
                    // The file is decrypted before it is parsed. LoadConfiguration reads the
                    // decrypted text, not the raw file.
                    TextReader txtReader = new StreamReader(DecryptStream(fsSource));
                    DeviceManager.Instance.LoadConfiguration(txtReader);
                    fsSource.Flush();
                }

                // The result comes from DeviceManager's current selected device after loading.
                // This assumes loading the file sets that device.
                deviceParameter = DeviceManager.Instance.CurrentSelectedDevice.DeviceConfig;
                config = new DeviceConfigParameters(deviceParameter.DlaVendor, deviceParameter.DlaDeviceName, deviceParameter.ByteOrder,
                                                    deviceParameter.DeviceType, deviceParameter.CbfFilePath, deviceParameter.DeviceAddr, deviceParameter.J1939Name);
            }
            catch (NemesisException exception)
            {
                throw new NemesisException(exception.Message, exception.getExceptionCode(),
                                           exception.getErrorType(), exception.getFileName(), exception.getLineNumber());

            }
            catch
            {
                throw CreateException
                (MModConstants.DLA_CONFIG_RETRIEVAL_ERROR,
                (NemesisExceptionCode_t)MMod_ErrorID.ERR_INIT_FAILED, NemesisErrorType_t.IO_ERROR);
            }
            return config;
        }

        /// <summary>
        /// Load the Configuration from the specified File
        /// </summary>
        /// <param name="filePath"> path of the configuration file </param>
        /// <returns> Device Configuration Parameters </returns>
        /// <exception cref="NemesisException">Caught exception from low level components while loading file</exception> 
        public DeviceConfigParameters[] LoadConfiguration(string filePath)
        {
            DeviceConfigParameters[] configurationData;
            DeviceConfig deviceParameter;

            try
            {
                using (FileStream fsSource = File.OpenRead(filePath))
                {
                    TextReader txtReader = new StreamReader(DecryptStream(fsSource));
                    DeviceManager.Instance.LoadConfiguration(txtReader);
                    fsSource.Flush();
                }
            }
            catch
            {
                throw CreateException(MModConstants.DLA_CONFIG_RETRIEVAL_ERROR, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INIT_FAILED, NemesisErrorType_t.IO_ERROR);
            }

            // The result has one entry per device in DeviceManager, in list order. With an empty
            // list it is an empty array, not null.
            configurationData = new DeviceConfigParameters[(DeviceManager.Instance.DeviceList.Count())];

            for (int i = 0; i < (DeviceManager.Instance.DeviceList.Count()); i++)
            {
                deviceParameter = DeviceManager.Instance.DeviceList[i].DeviceConfig;

                configurationData[i] = new DeviceConfigParameters(deviceParameter.DlaVendor, deviceParameter.DlaDeviceName, deviceParameter.ByteOrder,
                                                                    deviceParameter.DeviceType, deviceParameter.CbfFilePath, deviceParameter.DeviceAddr, deviceParameter.J1939Name);
            }
            return configurationData;
        }

        /// <summary>
        /// Save Device Configuration to the specified File
        /// </summary>
        /// <param name="filePath"> path of the configuration file </param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// throws NemesisException The caller does not have the required permission
        /// throws NemesisException An I/O error has occurred
        /// throws NemesisException Due to a failure to create configuration backup file
        /// throws NemesisException The path is empty or contains only white spaces
        /// throws NemesisException path specified in file path was not found
        /// throws NemesisException The specified path, file name, or both exceed the system-defined maximum
        /// throws NemesisException Path is not a file
        /// throws NemesisException Access to filePath denied. 
        /// <exception cref="NemesisException">Receives exception from DeviceManager: SaveConfiguration</exception>
        /// <exception cref="NemesisException">Invalid simulator device name</exception>
        public void SaveDeviceConfiguration(string filePath, string simulatorDeviceName)
        {
            try
            {
                var simDevice = m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice; //get the current simulator device;                

                try
                {
                    using (Stream originalOutput = new MemoryStream())
                    {
                        // The configuration is first written as plain text to memory. Only the
                        // encrypted form goes to the file.
                        TextWriter txtWriter = new StreamWriter(originalOutput);

                        // SaveConfiguration writes the current selected device, so the named
                        // device is made current first. It stays selected afterwards, which
                        // affects later calls to AddSimDevice.
                        DeviceManager.Instance.CurrentSelectedDevice = simDevice; //assign the current selected device;
                        DeviceManager.Instance.SaveConfiguration(txtWriter);
                        // Without this flush, buffered text would not yet be in originalOutput
                        // when it is encrypted.
                        txtWriter.Flush();

                        // File.Create truncates an existing file before encryption runs. If
                        // encryption fails, the old contents are already gone.
                        using (FileStream fs = File.Create(filePath))
                        {
                            if (m_configEncryption.EncryptFile(originalOutput, fs) == false)
                            {
                                throw CreateException(MModConstants.BACKUP_FAIL_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_FILE_ACCESS_DENY, NemesisErrorType_t.DATA_ERROR);
                            }

                            fs.Flush();
                        }
                    }
                }
                catch (UnauthorizedAccessException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);

                }
                catch (ArgumentException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);
                }
                catch (PathTooLongException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);
                }
                catch (DirectoryNotFoundException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);
                }
                catch (IOException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);
                }
                catch (NotSupportedException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);
                }
                catch (NemesisException exception)
                {
                    throw CreateException(MModConstants.FILE_ACCESS_DENY + exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.IO_ERROR);
                }
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
        }

        /// <summary>
        /// Set parameter value using parameter id
        /// </summary>
        /// <param name="parameterId">parameter identifier</param>
        /// <param name="value"> parameter value</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <param name="formula"> parameter formula </param>
        /// throws NemesisException Parameter not found
        /// throws NemesisException Parameter value not set
        public void SetParameterValue(uint parameterId, string value, string simulatorDeviceName, string formula = "")
        {
            ParameterData parameter = null;
            if (NemesisLicense.Instance.SupportedInteractive == false)
            {
                throw CreateException(MModConstants.INVALID_API_NMS_LICENSE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_LICENCE_PERMT, NemesisErrorType_t.ACCESS_ERROR);
            }
            try
            {
                var simDevice = m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice;

                parameter = new ParameterData(simDevice.DataManager);
                parameter.ParamId = parameterId;

                // ParamName stays null when the id is not known to the device's DataManager. This
                // check depends on setting ParamId looking up the name.
                if (parameter.ParamName == null)
                {
                    throw CreateException(MModConstants.PARAMETER_NOT_FOUND_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_PARAMETER_NOT_FOUND, NemesisErrorType_t.LOGIC_ERROR);
                }

                parameter.ParamFormula = formula;
                // Value reads back null when the string is rejected for this parameter, so the
                // null test below catches a value that was not accepted.
                parameter.Value = value;
                if (parameter.Value == null)
                {
                    throw CreateException(MModConstants.PARAMETER_NOT_ADDED_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_PARAMETER, NemesisErrorType_t.LOGIC_ERROR);
                }

                simDevice.AddParameter(parameter);
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
        }

        /// <summary>
        /// Set parameter value using parameter name
        /// </summary>
        /// <param name="parameterName">parameter name</param>
        /// <param name="value"> parameter value</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        /// <param name="formula"> parameter formula </param>
        /// throws NemesisException Parameter not found
        public void SetParameterValue(string parameterName, string value, string simulatorDeviceName, string formula = "")
        {
            try
            {
                // The name is resolved to an id and passed to the id overload, so the licence
                // check and parameter checks happen there.
                uint parameterId = (m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice).DataManager.GetParameterId(parameterName);

                SetParameterValue(parameterId, value, simulatorDeviceName, formula);
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
        }

        /// <summary>
        /// Get parameter value using parameter id
        /// </summary>
        /// <param name="parameterId">parameter identifier</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        ///<returns> string : parameter value</returns>
        public string GetParameterValue(uint parameterId, string simulatorDeviceName)
        {
            string value = null;

            try
            {
                // Only an unknown device name is turned into a NemesisException. Failures from the
                // parameter lookup pass through unchanged.
                value = (m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice).DataManager.GetStringParameterValue(parameterId);
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }

            return value;
        }

        /// <summary>
        /// Get parameter value using parameter name
        /// </summary>
        /// <param name="parameterName">parameter name</param>
        /// <param name="simulatorDeviceName"> simulator device name </param>
        ///<returns> string : parameter value</returns>
        public string GetParameterValue(string parameterName, string simulatorDeviceName)
        {
            string value = null;

            try
            {
                var simDevice = m_deviceHashing[simulatorDeviceName] as ProtocolSimDevice;
                uint parameterId = simDevice.DataManager.GetParameterId(parameterName);

                value = simDevice.DataManager.GetStringParameterValue(parameterId);
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }

            return value;
        }

        /// <summary>
        /// Disposes the Entire Resources of the simulator
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Start Simulation of GTIS4 Device. It uses Dual Run Location.
        /// </summary>
        /// <param name="bootDeviceName">Boot simulator device name</param>
        /// <param name="applicationDeviceName">Application simulator device name</param>
        /// <param name="mode">Dual runlocation mode. Either Flash or RAM</param>
        public void StartGTIS4DeviceSimulation(string bootDeviceName, string applicationDeviceName, SimulatorRunLocation mode)
        {
            try
            {
                // Each device of the pair gets an entry keyed by its SimID, holding its own name
                // first and its partner's name second. SwitchRunLocation and
                // StopGTIS4DeviceSimulation both depend on that order.
                m_dualRunDevices.Add((m_deviceHashing[bootDeviceName] as ProtocolSimDevice).SimID, new StringPair(bootDeviceName, applicationDeviceName));
                // Dictionary.Add throws ArgumentException on a SimID that is already registered,
                // so a device cannot join a second pair until StopGTIS4DeviceSimulation removes
                // it. That exception reaches the catch-all below. If it is thrown here, the boot
                // entry added just before stays in the dictionary.
                m_dualRunDevices.Add((m_deviceHashing[applicationDeviceName] as ProtocolSimDevice).SimID, new StringPair(applicationDeviceName, bootDeviceName));
                (m_deviceHashing[bootDeviceName] as ProtocolSimDevice).DeviceSwitch += SwitchRunLocation;
                (m_deviceHashing[applicationDeviceName] as ProtocolSimDevice).DeviceSwitch += SwitchRunLocation;

                // Flash mode starts the application device and RAM mode starts the boot device.
                // Both devices already have SwitchRunLocation attached to DeviceSwitch, so either
                // one can later hand over to the other.
                if (SimulatorRunLocation.Flash == mode)
                {
                    DeviceManager.Instance.CurrentSelectedDevice = m_deviceHashing[applicationDeviceName];
                    StartSimulation(applicationDeviceName);
                }
                else if (SimulatorRunLocation.RAM == mode)
                {
                    DeviceManager.Instance.CurrentSelectedDevice = m_deviceHashing[bootDeviceName];
                    StartSimulation(bootDeviceName);
                }
                else
                {
                    // Any other mode value is rejected after the pairing and handlers are in
                    // place. The NemesisException catch below rethrows it unchanged.
                    throw CreateException(MModConstants.INVALID_RUNLOCATION_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR);
                }

                // runLocation is only recorded once a simulation has started for a valid mode.
                runLocation = mode;
            }
            catch (KeyNotFoundException)
            {
                throw CreateException(MModConstants.SIM_DEVICE_NOT_AVAILABLE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NO_SIM_DEVICE, NemesisErrorType_t.LOGIC_ERROR);
            }
            catch (NemesisException exception)
            {
                throw new NemesisException(exception.Message, exception.getExceptionCode(), exception.getErrorType(), exception.getFileName(), exception.getLineNumber());
            }
            catch
            {
                throw CreateException(MModConstants.UNEXPECTED_ERROR_OCCURRED, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INIT_FAILED, NemesisErrorType_t.IO_ERROR);
            }
        }

        /// <summary>
        /// Stop the simulation of the Dual runLocation session between two simulatorDevices configured using API.
        /// </summary>
        /// <param name="bootDeviceName">Boot Simulator device name</param>
        /// <param name="applicationDeviceName">Application Simulator device name</param>
        public void StopGTIS4DeviceSimulation(string bootDeviceName, string applicationDeviceName)
        {
            try
            {
                // The pair is stopped only when each device's entry names the other as its
                // partner. A name pair given in the wrong order fails this test. An unregistered
                // name throws KeyNotFoundException, which is not caught here.
                if ((m_dualRunDevices[((m_deviceHashing[bootDeviceName] as ProtocolSimDevice).SimID)].Second == applicationDeviceName)
                    && (m_dualRunDevices[(m_deviceHashing[applicationDeviceName] as ProtocolSimDevice).SimID].Second == bootDeviceName))
                {
                    (m_deviceHashing[bootDeviceName] as ProtocolSimDevice).DeviceSwitch -= SwitchRunLocation;
                    // The handler is detached and the entry removed before the device is stopped,
                    // so a DeviceSwitch raised while stopping cannot start the partner again.
                    m_dualRunDevices.Remove((m_deviceHashing[bootDeviceName] as ProtocolSimDevice).SimID);
                    StopSimulation(bootDeviceName);

                    (m_deviceHashing[applicationDeviceName] as ProtocolSimDevice).DeviceSwitch -= SwitchRunLocation;
                    m_dualRunDevices.Remove((m_deviceHashing[applicationDeviceName] as ProtocolSimDevice).SimID);
                    StopSimulation(applicationDeviceName);
                }
                else
                {
                    throw CreateException(MModConstants.INVALID_SIMDEVICES_COMBINATION_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INVALID_SIM_DEVICE, NemesisErrorType_t.DEVICE_ERROR);
                }
            }
            catch(NemesisException exception)
            {
                // Every NemesisException from this method, including the combination check above,
                // is rethrown with the invalid-device code and type.
                throw CreateException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INVALID_SIM_DEVICE, NemesisErrorType_t.DEVICE_ERROR);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Switches the run location of the device during GTIS4 dual run location.
        /// </summary>
        /// <param name="simDeviceId">Identifier of the device that requested the switch</param>
        private void SwitchRunLocation(int simDeviceId)
        {
            // simDeviceId is the SimID of the device raising DeviceSwitch. Its entry in
            // m_dualRunDevices holds its own name first and its partner's name second, which is
            // why Second is started and First is stopped.
            try
            {
                // The partner device is started before the requesting device is stopped, so one
                // side of the pair is running throughout. If the start throws, the requesting
                // device keeps running.
                StartSimulation(m_dualRunDevices[simDeviceId].Second);
                StopSimulation(m_dualRunDevices[simDeviceId].First);
            }
            catch (NemesisException exp)
            {
                throw new NemesisException(exp.Message, exp.getExceptionCode(), exp.getErrorType(), exp.getFileName(), exp.getLineNumber());
            }
            catch
            {
                throw CreateException(MModConstants.RUNLOCATION_SWITCH_FAILED_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_NOT_STARTED, NemesisErrorType_t.OPERATION_ERROR);
            }
        }

        #region NemesisAppFacade Private Methods

        /// <summary>
        /// Checks the licence and certificates and initializes the managers
        /// </summary>
        /// <exception cref="NemesisException">Receives exception from NemesisCore initialization</exception>
        /// <exception cref="NemesisException">Receives exception if the certificate initialization failed</exception>
        /// <exception cref="NemesisException">Receives exception from signature validation</exception>
        private void Initialize()
        {
            Trace.WriteLine(MModConstants.INITIALIZE_START_TRACE);

            try
            {
                // When interactive use is supported, the certificate check always passes.
                // Otherwise the signature of the running executable is verified.
                if (ValidateCertificate() == false)
                {
                    throw CreateException(MModConstants.CRYPTOGRAPHY_FAILED_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INVALID_LICENCE, NemesisErrorType_t.ACCESS_ERROR);
                }

                m_eventManager = new EventConverter();
                m_taskManager = new TaskFactory();
                // The application manager is initialised before the certificate check below. A
                // failure there leaves it initialised while construction fails.
                ApplicationManager.Instance.Initialize();

                String directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (NemesisLicense.Instance.isCertified(directory + "/bin/cert.p7b") == false)
                {
                    throw new NemesisException(MModConstants.LICENSE_ERROR_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.PRODUCT_ERROR, MModConstants.ERROR_DETAIL, 1);
                }

                Trace.WriteLine(MModConstants.INSTANCE_FAILED_TO_INITIALIZE);

                // m_configEncryption is set only at the end, so the load and save methods depend
                // on Initialize having completed.
                m_configEncryption = new ConfigEncryption();
                m_datalinkConfiguration = ApplicationManager.Instance.DatalinkConfiguration;
            }
            catch (CryptographicException)
            {
                throw CreateException(MModConstants.CRYPTOGRAPHY_FAILED_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_CERTIFICATE_EXCEPTION, NemesisErrorType_t.UNINITIALIZED_LIBRARY);
            }
            catch (NemesisException exception)
            {
                throw new NemesisException(exception.Message, (NemesisExceptionCode_t)(MMod_ErrorID.ERR_INIT_FAILED), NemesisErrorType_t.IO_ERROR, exception.getFileName(), exception.getLineNumber());
            }
            catch (SystemException exception)
            {
                throw CreateException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_INIT_FAILED, NemesisErrorType_t.IO_ERROR);
            }

            Trace.WriteLine(MModConstants.INITIALIZE_END_TRACE);
        }

        private static Boolean ValidateCertificate()
        {
            Boolean isvalid = false;
            if (NemesisLicense.Instance.SupportedInteractive)
            {
                isvalid = true;
            }
            else
            {
                // The certificate is read from the executable file of the current process itself,
                // not from the assembly directory.
                String certPath = Process.GetCurrentProcess().MainModule.FileName;

                X509Certificate2 decryptedCert = new X509Certificate2(certPath);

                SignatureVerifier verifier = new SignatureVerifier();

                if (verifier.validateCert(decryptedCert, certPath) == true)
                {
                    isvalid = true;
                }
                else
                {
                    isvalid = false;
                }
            }
            return isvalid;
        }
        /// <summary>
        /// Decrypts configuration file using manager's file manipulation method.
        /// </summary>
        private Stream DecryptStream(FileStream sourceStream)
        {
            return m_configEncryption.DecryptFile(sourceStream);
        }

        /// <summary>
        /// Validate that the cbf file exists and remember the validated cbf files.
        /// </summary>
        /// <param name="cbfFilePath"></param>
        private void ValidateCBFFile(string cbfFilePath)
        {
            // The file's existence is checked on every call, even for paths already in the
            // validated list.
            if (File.Exists(cbfFilePath) == false)
            {
                throw CreateException(String.Format(CultureInfo.CurrentCulture, MModConstants.INVALID_CBF_PATH_STRING, cbfFilePath), (NemesisExceptionCode_t)MMod_ErrorID.ERR_FILE_NOT_FOUND, NemesisErrorType_t.FILE_ERROR);
            }

            // The list holds each path only once. Paths are compared as exact strings, so
            // different spellings of one path are stored separately.
            if (m_validatedCBFFileList.Contains(cbfFilePath))
            {
                return;
            }

            m_validatedCBFFileList.Add(cbfFilePath);
        }

        /// <summary>
        /// Validate the device configuration parameters and return the DLA device identifier.
        /// </summary>
        /// <param name="deviceConfig"></param>
        private int ValidateDeviceConfiguration(DeviceConfigParameters deviceConfig)
        {
            // The result is -1, 0 for SvlCommunication, or the id from the datalink lookup.
            int dlaDeviceId = -1;

            // With interactive use, every device type is accepted. Without it, only
            // SvlCommunication and the four datalink types compared by name below are accepted,
            // and any other type throws a licence error.
            if (NemesisLicense.Instance.SupportedInteractive)
            {
                ValidateCBFFile(deviceConfig.CbfFilePath);

                if (DeviceTypes.SvlCommunication == deviceConfig.DeviceType)
                {
                    // SvlCommunication needs no vendor or device name, so the lookup is skipped
                    // and 0 is returned.
                    dlaDeviceId = 0;
                }
                else if ((deviceConfig.DlaDeviceName == null) || (deviceConfig.DlaVendor == null))
                {
                    throw CreateException(MModConstants.DEVICE_DETAIL_IS_NULL, (NemesisExceptionCode_t)(MMod_ErrorID.ERR_DLA_DETAIL_MISSING), NemesisErrorType_t.DATA_ERROR);
                }
                //If vendor and device name is given then verify the availability of DLA
                else
                {
                    dlaDeviceId = DatalinkConfiguration.CreateInstance().GetDeviceId(deviceConfig.DlaVendor, deviceConfig.DlaDeviceName);
                }
            }
            else
            {
                if (DeviceTypes.SvlCommunication == deviceConfig.DeviceType)
                {
                    ValidateCBFFile(deviceConfig.CbfFilePath);
                }
                else if ((MModConstants.HLA_STRING == deviceConfig.DeviceType.ToString()) || (MModConstants.DLA_STRING == deviceConfig.DeviceType.ToString())
                    || (MModConstants.MODE_DLA_HLA_STRING == deviceConfig.DeviceType.ToString()) || (MModConstants.OTHER_DLA_COMMUNICATION_STRING == deviceConfig.DeviceType.ToString()))
                {
                    ValidateCBFFile(deviceConfig.CbfFilePath);

                    if ((deviceConfig.DlaDeviceName == null) || (deviceConfig.DlaVendor == null))
                    {
                        throw CreateException(MModConstants.DEVICE_DETAIL_IS_NULL, (NemesisExceptionCode_t)MMod_ErrorID.ERR_DLA_DETAIL_MISSING, NemesisErrorType_t.DATA_ERROR);
                    }
                    else
                    {
                        dlaDeviceId = DatalinkConfiguration.CreateInstance().GetDeviceId(deviceConfig.DlaVendor, deviceConfig.DlaDeviceName);
                    }
                }
                else
                {
                    throw CreateException(MModConstants.INVALID_MODE_STRING, (NemesisExceptionCode_t)MMod_ErrorID.ERR_LICENCE_PERMT, NemesisErrorType_t.ACCESS_ERROR);
                }
            }

            return dlaDeviceId;
        }

        /// <summary>
        /// Event registration
        /// </summary>
        /// <param name="taskParamsList">Task parameters list</param>
        /// <param name="taskList">Task List</param>
        /// <param name="simDeviceName"> simulator device name </param>
        /// <returns></returns>
        private List<NemesisCore.Task> GetEventResponses(List<BaseTaskParameters> taskParamsList, List<NemesisCore.Task> taskList, string simDeviceName)
        {
            try
            {
                int i = 0;
                List<NemesisCore.Task> taskParameters = new List<NemesisCore.Task>();
                NemesisCore.Task manageTask = null;
                // KeyNotFoundException is a SystemException, so an unknown device name here is
                // reported as an operation failure.
                int simDevId = (m_deviceHashing[simDeviceName] as ProtocolSimDevice).SimID;

                foreach (BaseTaskParameters task in taskParamsList)
                {
                    // With a null taskList every task is created. Otherwise the tasks are paired
                    // with existing ones by position, so i moves forward only in that branch.
                    if (taskList == null)
                    {
                        manageTask = m_taskManager.CreateTask(null, task, simDevId, ManipulationType.Create);
                    }
                    else
                    {
                        manageTask = m_taskManager.CreateTask(taskList.ElementAt(i), task, simDevId, ManipulationType.Modify);
                        i++;
                    }

                    taskParameters.Add(manageTask);
                }

                return taskParameters;
            }
            catch (NemesisException exception)
            {
                throw new NemesisException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR, exception.getFileName(), exception.getLineNumber());
            }
            catch (SystemException exception)
            {
                throw CreateException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR);
            }
        }

        /// <summary>
        /// Exception returning method
        /// <param name="message">Used to pass the exception reason</param>
        /// <param name="exceptionCode">Used to pass the exception code</param>
        /// <param name="errorType">Used to pass the exception type</param>
        /// <param name="sourceFilePath">Used to pass the source file path</param>
        /// <param name="memberName">Used to specify method name</param>
        /// <param name="sourceLineNumber">Used to specify the line from which exception has thrown</param>
        /// <returns>Nemesis exception</returns>
        /// </summary>
        private static NemesisException CreateException(Object message, NemesisExceptionCode_t exceptionCode, NemesisErrorType_t errorType, [CallerFilePath] String sourceFilePath = null, [CallerMemberName] String memberName = null, [CallerLineNumber] UInt32 sourceLineNumber = 0)
        {
            // The caller's file path and member name, filled in by the compiler attributes, are
            // joined into the origin string. A message that is not a string becomes null through
            // the as-cast.
            return new NemesisException(message as string, exceptionCode, errorType, sourceFilePath + MModConstants.PATH_SEPARATOR + memberName, sourceLineNumber);
        }

        /// <summary>
        /// Called when data is received from DLA.
        /// </summary>
        /// <param name="simDeviceId">Device identifier</param>
        /// <param name="receivedData">Received data</param>
        private void NemesisAppFacade_DataReceived(int simDeviceId, ReceivedDataEventArgs receivedData)
        {
            try
            {
                // Finds the registered name or names whose device has this SimID; only the first
                // match is forwarded.
                var deviceName = m_deviceHashing.Where(device => (device.Value as ProtocolSimDevice).SimID == simDeviceId).Select(device => device.Key);
                // The delegate is copied to a local before the null test so a handler removed
                // between the test and the call cannot leave a null delegate to invoke.
                SimulatorDataReceivedEventHandler handler = SimulatorDataReceived;

                if ((deviceName.Count() > 0) && (handler != null))
                {
                    // Subscribers receive the name the device was registered under in
                    // AddSimDevice, not the SimID reported by the device.
                    handler(deviceName.ElementAt(0).ToString(), receivedData);
                }
            }
            catch (NemesisException exception)
            {
                throw new NemesisException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR, exception.getFileName(), exception.getLineNumber());
            }
            catch (SystemException exception)
            {
                throw CreateException(exception.Message, (NemesisExceptionCode_t)MMod_ErrorID.ERR_OPERATION_FAILED, NemesisErrorType_t.OPERATION_ERROR);
            }

        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases the resources used by the current instance of NemesisAppFacade
        /// </summary>
        /// <param name="disposing">Indicates whether managed resources are released</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose uses the same lock as the singleton getter, so the instance cannot be
            // recreated partway through disposal. A second call returns early.
            lock (s_SyncRoot)
            {
                if (this.m_IsDisposed == true)
                {
                    return;
                }

                if (disposing)
                {
                    // ApplicationManager is uninitialised only while a singleton exists.
                    if (s_instance != null)
                    {
                        ApplicationManager.Instance.Uninitialize();
                    }
                }

                // Clearing s_instance makes the next Instance access build a new facade, which
                // checks the licence again.
                s_instance = null;
                this.m_IsDisposed = true;
            }
        }

        #endregion IDisposable Members
        #endregion
    }
}
