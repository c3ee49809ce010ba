/*
 * Declares the shared enums for manipulation kind, command responses, command errors and simulator
 * run location, plus the delegate signature for simulator data-received handlers.
 */
namespace Nemesis
{
    internal enum ManipulationType
    {
        Create = 0,
        Modify = 1,
        /// <summary>
        /// Add shares value 0 with Create, so the two compare equal and cannot be told apart at
        /// runtime.
        /// </summary>
        Add = Create
    }

    public enum ResponseType
    {
        CMD_RESPONSE_ACK = 0,
        CMD_RESPONSE_ACK_INTERIM,
        CMD_RESPONSE_NACK
    }

    public enum ErrorCode
    {
        CMD_NO_ERROR = 0,
        CMD_ERROR_INVALID_REQUEST_FORMAT = 1,
        CMD_ERROR_INVALID_PARAMETER = 2,
        CMD_ERROR_PENDING_RESPONSE = 3
    }

    public enum SimulatorRunLocation
    {
        RAM = 0,
        Flash = 1
    }

    public delegate void SimulatorDataReceivedEventHandler(string simulatorDeviceName, ReceivedDataEventArgs args);
}
