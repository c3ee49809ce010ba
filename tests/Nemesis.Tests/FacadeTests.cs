/*
 * Drives each public job of NemesisAppFacade by device name and checks the result in the core
 * objects it fills: the DeviceManager list, each device's running flag, the events and tasks in a
 * device's ResponseManager, the parameter table and saved configuration files. Devices are found
 * again by position with Device(n), which assumes the list order follows the order of AddSimDevice
 * calls. Failures are checked through AssertError, which matches the MMod_ErrorID code carried by
 * the NemesisException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NemesisCore;
using Xunit;

namespace Nemesis.Tests
{
    /// <summary>
    /// One test a job of NemesisAppFacade, through the stand-in core.
    /// </summary>
    public class FacadeTests : FacadeTestBase
    {
        private EventResponsesParameters AddRule()
        {
            // Registers a device named engine and one rule. When EngineSpeed is written as 900,
            // the rule answers with a write task that reports an invalid parameter and a service
            // task that answers 22 with a NACK of 62.
            facade.AddSimDevice("engine", Config());
            EventResponsesParameters rule = new EventResponsesParameters(
                new WriteByIDEventParameters(new Dictionary<uint, string> { { EngineSpeedId, "900" } }),
                new List<BaseTaskParameters>
                {
                    new WriteByIDTaskParameters(2, 10, new List<uint> { EngineSpeedId }, ErrorCode.CMD_ERROR_INVALID_PARAMETER),
                    new ServiceTaskParameters { ServiceIDs = "22", Responses = "62", ResponseType = ResponseType.CMD_RESPONSE_NACK }
                });
            // Set after construction. AddEventResponseStoresTheRule checks that the stored
            // ResponseTask carries the flag.
            rule.IsAutoRun = true;
            facade.AddEventResponse(rule, "engine");
            return rule;
        }

        private static KeyValuePair<ResponseManager.EventData, NemesisCore.Task> StoredRule()
        {
            // Single throws unless the first device holds exactly one event entry, so this also
            // asserts that nothing extra was stored.
            return Device(0).NemesisCoreResponseManager.EventList.Single();
        }

        [Fact]
        public void AddSimDeviceRegistersEachName()
        {
            // Starting one name must leave the other device stopped, which shows that each name
            // maps to its own device.
            facade.AddSimDevice("boot", Config());
            facade.AddSimDevice("app", Config());

            facade.StartSimulation("boot");
            Assert.True(Device(0).IsRunning);
            Assert.False(Device(1).IsRunning);
            facade.StartSimulation("app");
            Assert.True(Device(1).IsRunning);
        }

        [Fact]
        public void AddSimDeviceRejectsInvalidInput()
        {
            facade.AddSimDevice("engine", Config());
            DeviceConfigParameters missingTable = Config();
            // Each bad config differs from a working one in a single field, so each assertion
            // below isolates one check.
            missingTable.CbfFilePath = Path.Combine(folder, "missing.cbf");
            DeviceConfigParameters unknownAdapter = Config();
            unknownAdapter.DlaDeviceName = "unknown";

            // A null name is expected to give ERR_INCOMPATIBLE_CONFIGURATION and a null config
            // ERR_NO_SIM_DEVICE. A missing table file gives ERR_FILE_NOT_FOUND, and an adapter
            // absent from DatalinkAdapters.txt gives ERR_INCORRECT_DEVICE_CONFIG.
            AssertError(MMod_ErrorID.ERR_INCOMPATIBLE_CONFIGURATION, () => facade.AddSimDevice(null, Config()));
            AssertError(MMod_ErrorID.ERR_NO_SIM_DEVICE, () => facade.AddSimDevice("other", null));
            AssertError(MMod_ErrorID.ERR_DEVICE_NAME_EXIST, () => facade.AddSimDevice("engine", Config()));
            AssertError(MMod_ErrorID.ERR_FILE_NOT_FOUND, () => facade.AddSimDevice("other", missingTable));
            AssertError(MMod_ErrorID.ERR_INCORRECT_DEVICE_CONFIG, () => facade.AddSimDevice("other", unknownAdapter));
        }

        [Fact]
        public void RemoveSimDeviceForgetsTheName()
        {
            facade.AddSimDevice("engine", Config());

            facade.RemoveSimDevice("engine");

            // Removal empties the shared list and frees the name. Starting it afterwards gives
            // ERR_NO_SIM_DEVICE, while removing it again gives ERR_INVALID_SIM_DEVICE, so the two
            // calls report different codes for the same unknown name.
            Assert.Empty(DeviceManager.Instance.DeviceList);
            AssertError(MMod_ErrorID.ERR_NO_SIM_DEVICE, () => facade.StartSimulation("engine"));
            AssertError(MMod_ErrorID.ERR_INVALID_SIM_DEVICE, () => facade.RemoveSimDevice("engine"));
        }

        [Fact]
        public void StartAndStopSimulationByName()
        {
            facade.AddSimDevice("engine", Config());

            facade.StartSimulation("engine");
            Assert.True(Device(0).IsRunning);
            facade.StopSimulation("engine");
            Assert.False(Device(0).IsRunning);

            // An unknown name fails with the same code for both start and stop.
            AssertError(MMod_ErrorID.ERR_NO_SIM_DEVICE, () => facade.StartSimulation("unknown"));
            AssertError(MMod_ErrorID.ERR_NO_SIM_DEVICE, () => facade.StopSimulation("unknown"));
        }

        [Fact]
        public void StartAndStopSimulationOfAllDevices()
        {
            facade.AddSimDevice("boot", Config());
            facade.AddSimDevice("app", Config());

            // The overloads without a name act on every registered device.
            facade.StartSimulation();
            Assert.True(Device(0).IsRunning && Device(1).IsRunning);
            facade.StopSimulation();
            Assert.False(Device(0).IsRunning || Device(1).IsRunning);
        }

        [Fact]
        public void AddEventResponseStoresTheRule()
        {
            EventResponsesParameters rule = AddRule();

            KeyValuePair<ResponseManager.EventData, NemesisCore.Task> stored = StoredRule();
            // The rule carries the eventId the ResponseManager assigned, and
            // GetSelectedResponseIndex returns it.
            Assert.Equal(rule.GetSelectedResponseIndex(), stored.Key.eventId);
            // The event keeps the map from parameter id to value. Tasks are kept in the order
            // given: the write task first, then the service task.
            Assert.Equal("900", ((WriteByIdEvent)stored.Key.eventTrigger).ParamList[EngineSpeedId]);
            ResponseTask response = (ResponseTask)stored.Value;
            Assert.True(response.IsAutoRun);
            WriteByIDTask write = (WriteByIDTask)response.TaskList[0];
            Assert.Equal(new List<uint> { EngineSpeedId }, write.ParameterList);
            // The facade's ErrorCode and ResponseType values are expected to map member for member
            // onto the core enums.
            Assert.Equal(NemesisCore.Task.CommandErrorCode.CMD_ERROR_INVALID_PARAMETER, write.ErrorCode);
            ServiceTask service = (ServiceTask)response.TaskList[1];
            // Service IDs are passed as the bytes of the text "22" in Encoding.Default, not as a
            // parsed hex byte. On .NET Core and later that encoding is UTF-8, which gives 0x32
            // 0x32.
            Assert.Equal(Encoding.Default.GetBytes("22"), service.ServiceIDArray);
            Assert.Equal(NemesisCore.Task.CommandResponseType.CMD_RESPONSE_NACK, service.ResponseType);
        }

        [Fact]
        public void UpdateEventResponseChangesTheStoredRule()
        {
            EventResponsesParameters rule = AddRule();
            KeyValuePair<ResponseManager.EventData, NemesisCore.Task> stored = StoredRule();
            // Keeps the original task objects so the test can show later that the update reuses
            // them.
            List<NemesisCore.Task> tasks = ((ResponseTask)stored.Value).TaskList;

            rule.Event = new WriteByIDEventParameters(new Dictionary<uint, string> { { EngineSpeedId, "1000" } });
            rule.ResponseTasks = new List<BaseTaskParameters>
            {
                new WriteByIDTaskParameters(2, 10, new List<uint> { 0x00120004 }, ErrorCode.CMD_NO_ERROR),
                new ServiceTaskParameters { ServiceIDs = "31", Responses = "71" }
            };
            // The same rule object from AddRule, still carrying its index, is passed back with a
            // new event and new tasks.
            facade.UpdateEventResponse(rule, "engine");

            // stored.Key is the EventData read before the update, so the entry itself is kept and
            // only what it points to changes.
            Assert.Equal("1000", ((WriteByIdEvent)stored.Key.eventTrigger).ParamList[EngineSpeedId]);
            List<NemesisCore.Task> updated = ((ResponseTask)stored.Value).TaskList;
            // Same-reference checks show that the update overwrites each existing task's fields in
            // its position instead of building new task objects.
            Assert.Same(tasks[0], updated[0]);
            Assert.Equal(new List<uint> { 0x00120004 }, ((WriteByIDTask)updated[0]).ParameterList);
            Assert.Same(tasks[1], updated[1]);
            Assert.Equal(Encoding.Default.GetBytes("31"), ((ServiceTask)updated[1]).ServiceIDArray);
        }

        [Fact]
        public void RemoveEventResponseDropsTheRule()
        {
            EventResponsesParameters rule = AddRule();

            facade.RemoveEventResponse(rule, "engine");

            // Removing by the rule object leaves the device's event list empty.
            Assert.Empty(Device(0).NemesisCoreResponseManager.EventList);
        }

        [Fact]
        public void AddEventResponseByNamePacksTableAndOffset()
        {
            facade.AddSimDevice("engine", Config());
            // Table 0x12 and offset 0x3 are packed into one id, with the table in the upper 16
            // bits and the offset in the lower: 0x12 << 16 | 0x3 = 0x00120003, which is
            // EngineSpeedId.
            NameOffset nameOffset = new NameOffset { ParameterNameTableName = 0x12, ParameterNameTableOffset = 0x3 };
            List<BaseTaskParameters> noTasks = new List<BaseTaskParameters>();

            // Both by-name events are stored as by-id core events (WriteByIdEvent and
            // ReadByIdEvent) keyed by the packed id. An empty task list is accepted.
            facade.AddEventResponse(new EventResponsesParameters(new WriteByNameEventParameters(new Dictionary<NameOffset, string> { { nameOffset, "900" } }), noTasks), "engine");
            facade.AddEventResponse(new EventResponsesParameters(new ReadByNameEventParameters(new Dictionary<NameOffset, object> { { nameOffset, "rpm" } }), noTasks), "engine");

            // The test relies on the dictionary listing its keys in the order they were added.
            List<NemesisCore.Event> events = Device(0).NemesisCoreResponseManager.EventList.Keys.Select(eventData => eventData.eventTrigger).ToList();
            Assert.Equal("900", ((WriteByIdEvent)events[0]).ParamList[EngineSpeedId]);
            Assert.Equal("rpm", ((ReadByIdEvent)events[1]).ParamList[EngineSpeedId]);
        }

        [Fact]
        public void SavedDeviceConfigurationLoadsBack()
        {
            facade.AddSimDevice("engine", Config());
            string filePath = Path.Combine(folder, "engine.cfg");

            facade.SaveDeviceConfiguration(filePath, "engine");
            // The file is read as raw bytes, and the vendor text must not appear in it, which
            // shows the configuration is not written as plain text.
            string onDisk = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));
            // Loading gives back every field, including address 5 and J1939 name 7 from Config.
            DeviceConfigParameters loaded = facade.LoadDeviceConfiguration(filePath);

            Assert.DoesNotContain(vendor, onDisk);
            Assert.Equal(vendor, loaded.DlaVendor);
            Assert.Equal(device, loaded.DlaDeviceName);
            Assert.Equal(ByteOrderType.BIG_ENDIAN, loaded.ByteOrder);
            Assert.Equal(DeviceTypes.HLA, loaded.DeviceType);
            Assert.Equal(cbfPath, loaded.CbfFilePath);
            Assert.Equal(5, loaded.DeviceAddress);
            Assert.Equal(7, loaded.J1939Name);

            // Writing into a folder that does not exist is expected to give ERR_OPERATION_FAILED
            // with an IO_ERROR type, not ERR_FILE_ACCESS_DENY.
            NemesisException exception = AssertError(MMod_ErrorID.ERR_OPERATION_FAILED, () => facade.SaveDeviceConfiguration(Path.Combine(folder, "missing", "engine.cfg"), "engine"));
            Assert.Equal(NemesisErrorType_t.IO_ERROR, exception.getErrorType());
        }

        [Fact]
        public void LoadConfigurationListsEveryDevice()
        {
            facade.AddSimDevice("boot", Config(DeviceTypes.HLA, 1));
            facade.AddSimDevice("app", Config(DeviceTypes.DLA, 2));
            string filePath = Path.Combine(folder, "boot.cfg");
            facade.SaveDeviceConfiguration(filePath, "boot");

            // Three entries come back: the two registered devices, boot (1, HLA) and app (2, DLA),
            // then the one read from the file (1, HLA), hence {1, 2, 1}.
            DeviceConfigParameters[] loaded = facade.LoadConfiguration(filePath);

            Assert.Equal(new[] { 1, 2, 1 }, loaded.Select(config => config.DeviceAddress));
            Assert.Equal(new[] { DeviceTypes.HLA, DeviceTypes.DLA, DeviceTypes.HLA }, loaded.Select(config => config.DeviceType));
        }

        [Fact]
        public void SetParameterValueIsReadBack()
        {
            facade.AddSimDevice("engine", Config());

            // A value can be set by numeric id or by name and read back either way, since both
            // reach the same table entry.
            facade.SetParameterValue(EngineSpeedId, "900", "engine");
            // Non-numeric text is rejected, as the next test shows, while 21.5 passes as a number.
            facade.SetParameterValue("Temperature", "21.5", "engine");

            Assert.Equal("900", facade.GetParameterValue("EngineSpeed", "engine"));
            Assert.Equal("21.5", facade.GetParameterValue(0x00120004, "engine"));
        }

        [Fact]
        public void SetParameterValueRejectsUnknownParameterAndValue()
        {
            facade.AddSimDevice("engine", Config());

            // An unknown id gives ERR_PARAMETER_NOT_FOUND. Reading an unknown name only has to
            // throw some NemesisException; its code is not checked.
            AssertError(MMod_ErrorID.ERR_PARAMETER_NOT_FOUND, () => facade.SetParameterValue(0x00990001, "1", "engine"));
            Assert.Throws<NemesisException>(() => facade.GetParameterValue("Unknown", "engine"));
            // A non-numeric value gives ERR_NO_PARAMETER and leaves the stored 800 unchanged.
            AssertError(MMod_ErrorID.ERR_NO_PARAMETER, () => facade.SetParameterValue(EngineSpeedId, "fast", "engine"));
            Assert.Equal("800", facade.GetParameterValue(EngineSpeedId, "engine"));
        }

        [Fact]
        public void DualRunLocationSwitchesAndStopsThePair()
        {
            facade.AddSimDevice("boot", Config());
            facade.AddSimDevice("app", Config());
            facade.AddSimDevice("boot2", Config());
            facade.AddSimDevice("app2", Config());

            // Starting a pair at RAM runs only the first device. RequestRunLocationSwitch on that
            // device then moves running to the second one.
            facade.StartGTIS4DeviceSimulation("boot", "app", SimulatorRunLocation.RAM);
            Assert.True(Device(0).IsRunning);
            Assert.False(Device(1).IsRunning);

            Device(0).RequestRunLocationSwitch();
            Assert.True(Device(1).IsRunning);
            Assert.False(Device(0).IsRunning);

            // With Flash, the second device of the pair starts instead of the first, so app2 at
            // index 3 runs. This second pair also lets the test check a call that mixes members of
            // two pairs.
            facade.StartGTIS4DeviceSimulation("boot2", "app2", SimulatorRunLocation.Flash);
            // boot and app2 belong to different pairs, so stopping them together is refused.
            AssertError(MMod_ErrorID.ERR_INVALID_SIM_DEVICE, () => facade.StopGTIS4DeviceSimulation("boot", "app2"));

            // Stopping a pair stops both of its devices and leaves the other pair's running device
            // alone.
            facade.StopGTIS4DeviceSimulation("boot", "app");
            Assert.False(Device(0).IsRunning || Device(1).IsRunning);
            Assert.True(Device(3).IsRunning);
        }

        [Fact]
        public void ReceivedDataReachesSubscriberByName()
        {
            facade.AddSimDevice("boot", Config());
            facade.AddSimDevice("app", Config());
            string receivedName = null;
            byte[] receivedData = null;
            // The facade turns the SimID reported by the core into the registered name before it
            // raises SimulatorDataReceived.
            facade.SimulatorDataReceived += (name, args) =>
            {
                receivedName = name;
                receivedData = args.Data;
            };

            // Data is fed into the second device, so the name check cannot pass by simply picking
            // the first registered device.
            Device(1).ReceiveData(new byte[] { 1, 2 });

            Assert.Equal("app", receivedName);
            Assert.Equal(new byte[] { 1, 2 }, receivedData);
        }

        [Fact]
        public void DatalinkConfigurationFindsTheAdapter()
        {
            // A vendor and device pair that is listed in the adapter file gives its id, and any
            // other pair gives -1.
            DatalinkConfiguration configuration = facade.GetDatalinkConfiguration();

            Assert.Equal(adapterId, configuration.GetDeviceId(vendor, device));
            Assert.Equal(-1, configuration.GetDeviceId(vendor, "unknown"));
        }

        [Fact]
        public void DisposeBuildsANewFacadeBehindTheLicence()
        {
            // With the facade disposed and the licence withdrawn, Instance throws instead of
            // returning a facade. Once the licence is granted again, Instance builds a new facade.
            facade.Dispose();
            Grant(false);
            Assert.Throws<NemesisException>(() => NemesisAppFacade.Instance);

            Grant(true);
            NemesisAppFacade next = NemesisAppFacade.Instance;
            Assert.NotSame(facade, next);
            // The new facade is disposed here because the base Dispose only disposes the one taken
            // in its own constructor.
            next.Dispose();
        }
    }
}
