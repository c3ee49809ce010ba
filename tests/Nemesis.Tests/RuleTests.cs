/*
 * Tests that the task factory and event converter build the right core object for each parameter
 * type and update that same object in place on Modify. They also pin how a name-table entry and
 * offset are packed into one parameter ID, how a device type fixes or frees the byte order, and
 * what a licence without interactive support refuses. Each test gets a new factory and converter.
 * Device and licence state live in shared singletons that the tests change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommandTaskFactory;
using EventTranslation;
using NemesisCore;
using Xunit;
using CoreTask = NemesisCore.Task;

namespace Nemesis.Tests
{
    /// <summary>
    /// The rules that the facade's jobs rest on: the task and event factories, the device type's
    /// byte order, and the limits of a licence without interactive support.
    /// </summary>
    public class RuleTests : FacadeTestBase
    {
        /// <summary>
        /// A parameter type that neither factory maps. The factories should return null for it, not
        /// throw.
        /// </summary>
        private class UnknownTaskParameters : BaseTaskParameters
        {
        }

        /// <summary>
        /// The event-side counterpart of UnknownTaskParameters. The converter should return null
        /// for it.
        /// </summary>
        private class UnknownEventParameters : BaseEventParameters
        {
        }

        /// <summary>
        /// xUnit makes a new class instance for each test, so neither this factory nor the
        /// converter below carries state between tests.
        /// </summary>
        private readonly TaskFactory taskFactory = new TaskFactory();
        private readonly EventConverter eventConverter = new EventConverter();

        /// <summary>
        /// Builds a name-table reference. The expected IDs in these tests put the table in the
        /// upper 16 bits and the offset in the lower 16, so Name(1, 2) becomes 0x00010002.
        /// </summary>
        private static NameOffset Name(uint table, uint offset)
        {
            return new NameOffset { ParameterNameTableName = table, ParameterNameTableOffset = offset };
        }

        /// <summary>
        /// Creates a task of type T with task ID 4, then modifies it with the second parameter set.
        /// It checks that Modify returns the very same instance rather than a new task. Callers
        /// then check which fields the modification changed.
        /// </summary>
        private T CreateAndModify<T>(BaseTaskParameters created, BaseTaskParameters modified) where T : CoreTask
        {
            T task = Assert.IsType<T>(taskFactory.CreateTask(null, created, 4, ManipulationType.Create));
            Assert.Same(task, taskFactory.CreateTask(task, modified, 4, ManipulationType.Modify));
            return task;
        }

        /// <summary>
        /// The event counterpart: creates through TranslateEvent with no existing event, then
        /// modifies. It requires the same object back so the assertions see the updated fields.
        /// </summary>
        private T CreateAndModify<T>(BaseEventParameters created, BaseEventParameters modified, DataManager dataManager) where T : NemesisCore.Event
        {
            T createdEvent = Assert.IsType<T>(eventConverter.TranslateEvent(null, created, dataManager, ManipulationType.Create));
            Assert.Same(createdEvent, eventConverter.TranslateEvent(createdEvent, modified, dataManager, ManipulationType.Modify));
            return createdEvent;
        }

        /// <summary>
        /// Each block creates with one value and modifies with another, so each assertion shows
        /// whether Modify overwrote a field or kept it.
        /// </summary>
        [Fact]
        public void TaskFactoryCreatesAndModifiesEachTaskType()
        {
            // Shorthands for the two error codes used to show that Modify replaced the error code.
            ErrorCode noError = ErrorCode.CMD_NO_ERROR;
            ErrorCode pending = ErrorCode.CMD_ERROR_PENDING_RESPONSE;

            // TaskId 4 comes from the task ID passed to CreateTask in the helper.
            WriteByIDTask writeById = CreateAndModify<WriteByIDTask>(new WriteByIDTaskParameters(1, 2, new List<uint> { 1 }, noError), new WriteByIDTaskParameters(1, 2, new List<uint> { 2 }, pending));
            Assert.Equal(new List<uint> { 2 }, writeById.ParameterList);
            Assert.Equal(CoreTask.CommandErrorCode.CMD_ERROR_PENDING_RESPONSE, writeById.ErrorCode);
            Assert.Equal(4, writeById.TaskId);

            // Write-by-name has no task type of its own and yields a WriteByIDTask. Its name
            // references become packed IDs.
            WriteByIDTask writeByName = CreateAndModify<WriteByIDTask>(new WriteByNameTaskParameters(1, 2, new List<NameOffset> { Name(1, 1) }, noError), new WriteByNameTaskParameters(1, 2, new List<NameOffset> { Name(1, 2) }, noError));
            Assert.Equal(new List<uint> { 0x00010002 }, writeByName.ParameterList);

            WriteByAddrTask writeByAddress = CreateAndModify<WriteByAddrTask>(new WriteByAddressTaskParameters(0x100, 4, 2, 1, 1, 2, noError), new WriteByAddressTaskParameters(0x200, 8, 4, 2, 1, 2, pending));
            // Comparing object arrays checks all five fields in one assertion. The literals carry
            // exact types (uint, byte, enum), because a boxed int would not equal a boxed uint.
            Assert.Equal(new object[] { 0x200u, 8u, (byte)4, (byte)2, CoreTask.CommandErrorCode.CMD_ERROR_PENDING_RESPONSE },
                new object[] { writeByAddress.Address, writeByAddress.DataLength, writeByAddress.AddressSize, writeByAddress.LengthSize, writeByAddress.ErrorCode });

            // Here the modification changes index 1 to 0 and event 9 to 8. The assertions expect
            // the created EventID and START to remain, so Modify does not apply these fields.
            StartStopTask startStop = CreateAndModify<StartStopTask>(new StartStopTaskParameters { SelectedIndex = 1, EventID = 9 }, new StartStopTaskParameters { SelectedIndex = 0, EventID = 8 });
            Assert.Equal(9, startStop.EventID);
            Assert.Equal(StartStopEnum_t.START, startStop.StartStop);

            // Service IDs and responses are strings. The task stores them as Encoding.Default
            // bytes, and the NACK response type should be carried over on Modify.
            ServiceTask service = CreateAndModify<ServiceTask>(new ServiceTaskParameters { ServiceIDs = "22", Responses = "62" }, new ServiceTaskParameters { ServiceIDs = "31", Responses = "71", ResponseType = ResponseType.CMD_RESPONSE_NACK });
            Assert.Equal(Encoding.Default.GetBytes("31"), service.ServiceIDArray);
            Assert.Equal(Encoding.Default.GetBytes("71"), service.ResponseArray);
            Assert.Equal(CoreTask.CommandResponseType.CMD_RESPONSE_NACK, service.ResponseType);

            ReadParamAddrTask readParameterAddress = CreateAndModify<ReadParamAddrTask>(new ReadParameterAddressTaskParameters(0x100, 1, 2, noError), new ReadParameterAddressTaskParameters(0x200, 1, 2, pending));
            Assert.Equal(0x200u, readParameterAddress.Address);
            Assert.Equal(CoreTask.CommandErrorCode.CMD_ERROR_PENDING_RESPONSE, readParameterAddress.ErrorCode);

            // Modify replaces the whole list: the old entry with ID 1 is gone, and entry 0 now has
            // ID 2 and value "b".
            ReadByIDTask readById = CreateAndModify<ReadByIDTask>(new ReadByIDTaskParameters(1, 2, noError, new Dictionary<uint, string> { { 1, "a" } }), new ReadByIDTaskParameters(1, 2, noError, new Dictionary<uint, string> { { 2, "b" } }));
            Assert.Equal(2u, readById.ParameterList[0].paramID);
            Assert.Equal("b", readById.ParameterList[0].value);

            // Read-by-name also becomes a ReadByIDTask. Name(1, 2) packs to 0x00010002.
            ReadByIDTask readByName = CreateAndModify<ReadByIDTask>(new ReadByNameTaskParameters(1, 2, noError, new Dictionary<NameOffset, string> { { Name(1, 1), "a" } }), new ReadByNameTaskParameters(1, 2, pending, new Dictionary<NameOffset, string> { { Name(1, 2), "b" } }));
            Assert.Equal(0x00010002u, readByName.ParameterList[0].paramID);
            Assert.Equal(CoreTask.CommandErrorCode.CMD_ERROR_PENDING_RESPONSE, readByName.ErrorCode);

            ReadByAddrTask readByAddress = CreateAndModify<ReadByAddrTask>(new ReadByAddressTaskParameters(0x100, "ab", 1, 2, noError), new ReadByAddressTaskParameters(0x100, "cd", 1, 2, noError));
            Assert.Equal(Encoding.Default.GetBytes("cd"), readByAddress.DataArray);

            // An unmapped parameter type gives null.
            Assert.Null(taskFactory.CreateTask(null, new UnknownTaskParameters(), 4, ManipulationType.Create));
        }

        /// <summary>
        /// Table 0x12 and offset 0x3 should give 0x00120003, the ID named EngineSpeedId. This holds
        /// for both the write list and the read dictionary keys.
        /// </summary>
        [Fact]
        public void TaskFactoryPacksNameAndOffsetIntoOneId()
        {
            WriteByIDTask write = (WriteByIDTask)taskFactory.CreateTask(null, new WriteByNameTaskParameters(1, 2, new List<NameOffset> { Name(0x12, 0x3) }, ErrorCode.CMD_NO_ERROR), 4, ManipulationType.Create);
            ReadByIDTask read = (ReadByIDTask)taskFactory.CreateTask(null, new ReadByNameTaskParameters(1, 2, ErrorCode.CMD_NO_ERROR, new Dictionary<NameOffset, string> { { Name(0x12, 0x3), "a" } }), 4, ManipulationType.Create);

            Assert.Equal(EngineSpeedId, write.ParameterList[0]);
            Assert.Equal(EngineSpeedId, read.ParameterList[0].paramID);
            // A table of 0x12345 does not fit in 16 bits. The packing is expected to throw
            // OverflowException rather than truncate silently.
            Assert.Throws<OverflowException>(() => taskFactory.CreateTask(null, new WriteByNameTaskParameters(1, 2, new List<NameOffset> { Name(0x12345, 0x3) }, ErrorCode.CMD_NO_ERROR), 4, ManipulationType.Create));
        }

        /// <summary>
        /// With an error code other than CMD_NO_ERROR, a read task is built from its error code
        /// alone. A read-by-address task then has no data, even though "ab" was supplied.
        /// </summary>
        [Fact]
        public void TaskFactoryReadsWithErrorCodeTakeTheErrorCodeConstructor()
        {
            ReadByIDTask readById = (ReadByIDTask)taskFactory.CreateTask(null, new ReadByIDTaskParameters(1, 2, ErrorCode.CMD_ERROR_INVALID_PARAMETER, new Dictionary<uint, string> { { 1, "a" } }), 4, ManipulationType.Create);
            ReadByAddrTask withError = (ReadByAddrTask)taskFactory.CreateTask(null, new ReadByAddressTaskParameters(0x100, "ab", 1, 2, ErrorCode.CMD_ERROR_INVALID_PARAMETER), 4, ManipulationType.Create);
            ReadByAddrTask withData = (ReadByAddrTask)taskFactory.CreateTask(null, new ReadByAddressTaskParameters(0x100, "ab", 1, 2, ErrorCode.CMD_NO_ERROR), 4, ManipulationType.Create);

            Assert.Equal(CoreTask.CommandErrorCode.CMD_ERROR_INVALID_PARAMETER, readById.ErrorCode);
            Assert.Equal(CoreTask.CommandErrorCode.CMD_ERROR_INVALID_PARAMETER, withError.ErrorCode);
            Assert.Null(withError.DataArray);
            Assert.Equal(Encoding.Default.GetBytes("ab"), withData.DataArray);
        }

        /// <summary>
        /// Only SelectedIndex 1 means START. Index 2 is here to show that any other value, not just
        /// 0, means STOP.
        /// </summary>
        [Fact]
        public void TaskFactoryStartStopIndexOneStartsAndAnyOtherStops()
        {
            StartStopTask start = (StartStopTask)taskFactory.CreateTask(null, new StartStopTaskParameters { SelectedIndex = 1 }, 4, ManipulationType.Create);
            StartStopTask stop = (StartStopTask)taskFactory.CreateTask(null, new StartStopTaskParameters { SelectedIndex = 2 }, 4, ManipulationType.Create);

            Assert.Equal(StartStopEnum_t.START, start.StartStop);
            Assert.Equal(StartStopEnum_t.STOP, stop.StartStop);
        }

        [Fact]
        public void EventConverterCreatesAndModifiesEachEventType()
        {
            // Events keep a reference to the data manager passed in. The test checks this by
            // reference, so one manager is built from the test's CBF path.
            DataManager dataManager = new DataManager(cbfPath);

            WriteByIdEvent writeById = CreateAndModify<WriteByIdEvent>(new WriteByIDEventParameters(new Dictionary<uint, string> { { 1, "a" } }), new WriteByIDEventParameters(new Dictionary<uint, string> { { 2, "b" } }), dataManager);
            Assert.Equal("b", writeById.ParamList[2]);
            Assert.Same(dataManager, writeById.DataManager);

            // A full 16-bit table and offset show the packing without loss: 0x1234 and 0xABCD give
            // 0x1234ABCD.
            WriteByIdEvent writeByName = CreateAndModify<WriteByIdEvent>(new WriteByNameEventParameters(new Dictionary<NameOffset, string> { { Name(1, 1), "a" } }), new WriteByNameEventParameters(new Dictionary<NameOffset, string> { { Name(0x1234, 0xABCD), "b" } }), dataManager);
            Assert.Equal("b", writeByName.ParamList[0x1234ABCD]);

            WriteByAddrEvent writeByAddress = CreateAndModify<WriteByAddrEvent>(new WriteByAddressEventParameters(0x100, 2, "ab", 1), new WriteByAddressEventParameters(0x200, 4, "cd", 2), dataManager);
            Assert.Equal(new object[] { 0x200u, (byte)4, (byte)2 }, new object[] { writeByAddress.Address, writeByAddress.AddressSize, writeByAddress.LengthSize });
            Assert.Equal(Encoding.Default.GetBytes("cd"), writeByAddress.Data);

            // The service ID becomes bytes, while the arguments stay a plain string.
            ServiceEvent service = CreateAndModify<ServiceEvent>(new ServiceEventParameters("22", "a"), new ServiceEventParameters("31", "b"), dataManager);
            Assert.Equal(Encoding.Default.GetBytes("31"), service.ServiceId);
            Assert.Equal("b", service.Arguments);

            ReadParamAddrEvent readParameterAddress = CreateAndModify<ReadParamAddrEvent>(new ReadParameterAddressEventParameters(1), new ReadParameterAddressEventParameters(2), dataManager);
            Assert.Equal(2u, readParameterAddress.ParamId);

            // The read-by-ID event keeps the caller's dictionary by reference, not a copy.
            // Changing readList later would therefore change the event's list.
            Dictionary<uint, object> readList = new Dictionary<uint, object> { { 2, "b" } };
            ReadByIdEvent readById = CreateAndModify<ReadByIdEvent>(new ReadByIDEventParameters(new Dictionary<uint, object> { { 1, "a" } }), new ReadByIDEventParameters(readList), dataManager);
            Assert.Same(readList, readById.ParamList);

            // Only the packed keys are checked. The values are null here, which the converter
            // accepts for read-by-name.
            ReadByIdEvent readByName = CreateAndModify<ReadByIdEvent>(new ReadByNameEventParameters(new Dictionary<NameOffset, object> { { Name(1, 1), null } }), new ReadByNameEventParameters(new Dictionary<NameOffset, object> { { Name(1, 2), null } }), dataManager);
            Assert.Equal(new[] { 0x00010002u }, readByName.ParamList.Keys);

            // The created event sets only Address. The modification sets all four fields, and the
            // assertion shows each one was taken.
            ReadByAddrEvent readByAddress = CreateAndModify<ReadByAddrEvent>(new ReadByAddressEventParameters { Address = 0x100 }, new ReadByAddressEventParameters { Address = 0x200, AddressSize = 4, Length = 8, LengthSize = 2 }, dataManager);
            Assert.Equal(new object[] { 0x200u, (byte)4, 8u, (byte)2 }, new object[] { readByAddress.Address, readByAddress.AddressSize, readByAddress.Length, readByAddress.LengthSize });

            Assert.Null(eventConverter.TranslateEvent(null, new UnknownEventParameters(), dataManager, ManipulationType.Create));
        }

        [Fact]
        public void DeviceTypeVariantTwoPinsLittleEndianAndOthersMakeByteOrderSelectable()
        {
            // One config is reused, so the second device type runs after the first one has fixed
            // the byte order to little-endian.
            DeviceConfigParameters config = Config();

            config.DeviceType = DeviceTypes.ACTIA_PROTOCOL_VARIANT_2;
            Assert.Equal(ByteOrderType.LITTLE_ENDIAN, config.ByteOrder);
            Assert.False(config.IsByteOrderSelectable);

            config.DeviceType = DeviceTypes.DLA;
            // Byte order is only checked to be selectable again here. Its value is not checked
            // after leaving variant 2.
            Assert.True(config.IsByteOrderSelectable);
        }

        /// <summary>
        /// The licence is a singleton, so turning off interactive support affects every call in
        /// this test.
        /// </summary>
        [Fact]
        public void WithoutInteractiveSupportOnlyDatalinkDevicesAreAllowed()
        {
            NemesisLicense.Instance.SupportedInteractive = false;

            // A datalink device type is still allowed. It also becomes the target device for the
            // refused calls below.
            facade.AddSimDevice("engine", Config(DeviceTypes.OTHER_DLA_COMMUNICATION));
            // Each refusal must carry ERR_LICENCE_PERMT, not some other error, so a failure for
            // another reason does not pass.
            AssertError(MMod_ErrorID.ERR_LICENCE_PERMT, () => facade.AddSimDevice("variant", Config(DeviceTypes.ACTIA_PROTOCOL_VARIANT_2)));
            EventResponsesParameters rule = new EventResponsesParameters(new ReadParameterAddressEventParameters(1), new List<BaseTaskParameters>());
            AssertError(MMod_ErrorID.ERR_LICENCE_PERMT, () => facade.AddEventResponse(rule, "engine"));
            AssertError(MMod_ErrorID.ERR_LICENCE_PERMT, () => facade.SetParameterValue(EngineSpeedId, "900", "engine"));
            // Only the allowed device was added. The refused variant-2 device left the device list
            // unchanged.
            Assert.Single(DeviceManager.Instance.DeviceList);
        }
    }
}
