/*
 * Numbers the facade's error cases from 1 upward. The tests cast a member to
 * NemesisExceptionCode_t and compare it with an exception's code, so the numbers, not only the
 * names, must stay fixed.
 */
namespace Nemesis
{
    /// <summary>
    /// Error codes of NemesisAppFacade, passed on as NemesisExceptionCode_t.
    /// </summary>
    public enum MMod_ErrorID
    {
        ERR_OPERATION_FAILED = 1,
        /// <summary>
        /// Implicit values follow on from 1: ERR_INIT_FAILED is 2, and ERR_NO_PARAMETER is 16.
        /// </summary>
        ERR_INIT_FAILED,
        ERR_INVALID_LICENCE,
        ERR_LICENCE_PERMT,
        ERR_CERTIFICATE_EXCEPTION,
        ERR_INCOMPATIBLE_CONFIGURATION,
        ERR_INCORRECT_DEVICE_CONFIG,
        ERR_DLA_DETAIL_MISSING,
        ERR_DEVICE_NAME_EXIST,
        ERR_NO_SIM_DEVICE,
        ERR_INVALID_SIM_DEVICE,
        ERR_NOT_STARTED,
        ERR_FILE_NOT_FOUND,
        ERR_FILE_ACCESS_DENY,
        ERR_PARAMETER_NOT_FOUND,
        ERR_NO_PARAMETER
    }
}
