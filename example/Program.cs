/*
 * Gets the facade singleton, registers one simulated device named engine from a little-endian HLA
 * configuration that reads parameters.cbf, starts it, and prints the message of any
 * NemesisException raised along the way.
 */
using System;
using Nemesis;
using NemesisCore;

namespace NemesisExample
{
    /// <summary>
    /// Adds one simulated device and starts its simulation.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            try
            {
                NemesisAppFacade facade = NemesisAppFacade.Instance;
                // The sixth argument, 0, is the device address.
                DeviceConfigParameters config = new DeviceConfigParameters("StandIn", "VirtualAdapter", ByteOrderType.LITTLE_ENDIAN, DeviceTypes.HLA, "parameters.cbf", 0);

                // The device must be added before it is started, because StartSimulation finds the
                // device by this name and throws for a name that was never added.
                facade.AddSimDevice("engine", config);
                facade.StartSimulation("engine");
                Console.WriteLine("Simulation of engine started.");
            }
            catch (NemesisException exception)
            {
                Console.WriteLine(exception.Message);
            }
        }
    }
}
