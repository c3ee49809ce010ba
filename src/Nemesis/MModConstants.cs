/*
 * Holds the fixed text the facade layer reports: licence file paths, the device-type names allowed
 * without interactive support, trace lines and the messages its exceptions carry. Every member is
 * a compile-time const string. Assemblies that use a const copy its value into their own code, so
 * they must be rebuilt when a value here changes.
 */
namespace Nemesis
{
    /// <summary>
    /// Messages, names and paths used by NemesisAppFacade.
    /// </summary>
    public static class MModConstants
    {
        // Licence files, appended to the folder of the Nemesis assembly.
        public const string LINUX_PATH = "/linux/license.lic";
        /// <summary>
        /// Both paths begin with the separator, so they are appended to a folder with no trailing
        /// slash. Path.Combine would instead drop the folder, because it treats the second part as
        /// rooted.
        /// </summary>
        public const string LICENSE_PATH = "/license.lic";

        // Names of the DeviceTypes members that a device may use without interactive support.
        public const string HLA_STRING = "HLA";
        /// <summary>
        /// Each value spells a DeviceTypes member name exactly, so renaming that member leaves the
        /// string stale.
        /// </summary>
        public const string DLA_STRING = "DLA";
        public const string MODE_DLA_HLA_STRING = "MODE_DLA_HLA";
        public const string OTHER_DLA_COMMUNICATION_STRING = "OTHER_DLA_COMMUNICATION";

        public const string ERROR_DETAIL = "NemesisAppFacade";
        /// <summary>
        /// A forward slash works on every platform, and Windows file APIs accept it as well as a
        /// backslash.
        /// </summary>
        public const string PATH_SEPARATOR = "/";

        public const string INITIALIZE_START_TRACE = "NemesisAppFacade: initialization started";
        public const string INITIALIZE_END_TRACE = "NemesisAppFacade: initialization finished";
        public const string INSTANCE_FAILED_TO_INITIALIZE = "NemesisAppFacade: licence and certificate checks passed";

        public const string LICENSE_ERROR_STRING = "No valid licence was found.";
        public const string INVALID_API_NMS_LICENSE_STRING = "The licence does not allow this operation.";
        public const string CRYPTOGRAPHY_FAILED_STRING = "The certificate check failed.";
        public const string INVALID_MODE_STRING = "The licence does not allow this device type.";

        /// <summary>
        /// This text is the same as SIM_DEVICE_NAME_NULL_STRING, so the message alone does not tell
        /// the two cases apart.
        /// </summary>
        public const string DEVICE_NAME_NULL_STRING = "The simulator device name is null.";
        public const string DEVICE_CONFIG_NULL_STRING = "The device configuration is null.";
        public const string DEVICE_NAME_EXISTS_STRING = "A simulator device with this name already exists.";
        public const string INVALID_DEVICE_CONFIGURATION_STRING = "The device configuration is not valid.";
        public const string DEVICE_DETAIL_IS_NULL = "The datalink vendor or device name is null.";
        /// <summary>
        /// The {0} placeholder takes the file path, so the text has to go through string.Format
        /// before use; printed as it stands, the braces show.
        /// </summary>
        public const string INVALID_CBF_PATH_STRING = "The parameter table file {0} does not exist.";

        public const string SIM_DEVICE_NAME_NULL_STRING = "The simulator device name is null.";
        public const string SIM_DEVICE_NOT_AVAILABLE_STRING = "The simulator device is not available.";
        public const string SIM_DEVICE_NOT_REGISTERED_STRING = "The simulator device is not registered.";
        public const string EVENT_TASK_NULL_STRING = "The event task is null.";

        public const string PARAMETER_NOT_FOUND_STRING = "The parameter was not found.";
        public const string PARAMETER_NOT_ADDED_STRING = "The parameter value was not accepted.";

        public const string DLA_CONFIG_RETRIEVAL_ERROR = "The configuration could not be loaded.";
        public const string BACKUP_FAIL_STRING = "The configuration could not be encrypted.";
        /// <summary>
        /// Ends with a colon and a space so that the detail which follows can be appended directly.
        /// </summary>
        public const string FILE_ACCESS_DENY = "The configuration file could not be written: ";

        public const string INVALID_RUNLOCATION_STRING = "The run location is not valid.";
        public const string INVALID_SIMDEVICES_COMBINATION_STRING = "The simulator devices are not a running pair.";
        public const string RUNLOCATION_SWITCH_FAILED_STRING = "The run location could not be switched.";
        public const string UNEXPECTED_ERROR_OCCURRED = "An unexpected error occurred.";
    }
}
