/*
 * xUnit builds a new instance of the derived test class for each test and calls Dispose after it,
 * so each test starts with its own folder and table and an empty device list. The licence flags
 * are static on NemesisLicense. The constructor must therefore grant them before
 * NemesisAppFacade.Instance is read, since without them Instance throws, as a test in FacadeTests
 * shows. Dispose withdraws them only after the facade is disposed.
 */
using System;
using System.IO;
using NemesisCore;
using Xunit;

namespace Nemesis.Tests
{
    /// <summary>
    /// Grants the stand-in licence, builds the facade and writes a parameter table in a temporary
    /// folder; afterwards removes every device, disposes the facade and takes the licence back.
    /// </summary>
    public abstract class FacadeTestBase : IDisposable
    {
        /// <summary>
        /// Matches the id on the first line of the table written below, where EngineSpeed starts at
        /// 800.
        /// </summary>
        protected const uint EngineSpeedId = 0x00120003;

        protected readonly string folder;
        protected readonly string cbfPath;
        protected readonly string vendor;
        protected readonly string device;
        protected readonly int adapterId;
        protected readonly NemesisAppFacade facade;

        protected FacadeTestBase()
        {
            folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            cbfPath = Path.Combine(folder, "device.cbf");
            // Tests rely on these ids, names and starting values; for example, EngineSpeed still
            // reads back 800 after a write is rejected.
            File.WriteAllLines(cbfPath, new[] { "0x00120003 EngineSpeed 800", "0x00120004 Temperature 20" });

            // Only the first line of DatalinkAdapters.txt is used, and it must have
            // vendor;device;id fields. If the id is not numeric, int.Parse throws here and every
            // test fails in the constructor.
            string[] adapter = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "DatalinkAdapters.txt"))[0].Split(';');
            vendor = adapter[0];
            device = adapter[1];
            adapterId = int.Parse(adapter[2]);

            Grant(true);
            facade = NemesisAppFacade.Instance;
        }

        protected static void Grant(bool granted)
        {
            NemesisLicense.Instance.Certified = granted;
            NemesisLicense.Instance.SupportedInteractive = granted;
        }

        protected DeviceConfigParameters Config(DeviceTypes deviceType = DeviceTypes.HLA, int deviceAddress = 5)
        {
            // Every config is big-endian with J1939 name 7, so a saved and reloaded config can be
            // checked field by field against these values.
            return new DeviceConfigParameters(vendor, device, ByteOrderType.BIG_ENDIAN, deviceType, cbfPath, deviceAddress, 7);
        }

        protected static ProtocolSimDevice Device(int index)
        {
            // Indexes the shared DeviceList in the order devices were added. The cast fails if the
            // list holds any other SimDevice type.
            return (ProtocolSimDevice)DeviceManager.Instance.DeviceList[index];
        }

        protected static NemesisException AssertError(MMod_ErrorID expected, Action action)
        {
            NemesisException exception = Assert.Throws<NemesisException>(action);
            // Casts the MMod_ErrorID member to the core code type, so the member's number must
            // equal the code the facade puts in the exception.
            Assert.Equal((NemesisExceptionCode_t)expected, exception.getExceptionCode());
            return exception;
        }

        public void Dispose()
        {
            // The list is copied to an array first because DeleteSimInfo removes the device from
            // this same list, and changing a List inside foreach over it throws.
            foreach (SimDevice simDevice in DeviceManager.Instance.DeviceList.ToArray())
            {
                ((ProtocolSimDevice)simDevice).DeleteSimInfo();
            }

            // The facade is disposed before the licence is withdrawn, so the next test's Instance
            // call can build a new facade once Grant(true) runs again.
            facade.Dispose();
            Grant(false);
            Directory.Delete(folder, true);
        }
    }
}
