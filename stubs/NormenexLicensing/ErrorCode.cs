// Stand-in for the NormenexLicensing library (the licence manager's licensing core, not served by any
// registry): error codes, their protocol form and the exceptions that carry them. Written from the
// calls of CommandHandler_1_1 (064).
using System;

namespace NormenexLicensing
{
    /// <summary>
    /// Error codes answered to the program as "E&lt;number&gt;&lt;EOF&gt;".
    /// </summary>
    public enum ErrorCode
    {
        UNKNOWN_ERROR = 1,
        ErrnoIpc,
        ErrnoReceive,
        ErrnoPermission,
        ErrnoNoLicense,
        ErrnoStart,
        ErrnoNotice,
        ErrnoProductInvalid,
        ErrnoExpire,
        ErrnoInvalidLicense,
        ErrnoProcessedPages,
        ErrnoDownload,
        ErrnoRemove,
        ErrnoActivate,
        ErrnoDeactivate,
        ErrnoImport,
        ErrnoSetLicense,
        ErrnoInvalidProxy,
        ErrnoReadProxy,
        NltestConnectFail,
        INVALID_SERIAL,
        SERIAL_IS_ALREADY_ACTIVATED,
        SERIAL_IS_NOT_ACTIVATED,
        SERIAL_ALREADY_EXISTS,
        INVALID_SERIAL_IN_LICENSE_FILE,
        INVALID_LICENSE_SIGNATURE,
        INVALID_LICENSE_FILE_EXTENSION,
        LICENSE_FILE_IS_CORRUPTED,
        LICENSE_FILE_HAS_WRONG_HWFP,
        LICENSE_VALIDITY_REVOKED,
        CANT_LOAD_LICENSE_FILE,
        CANT_READ_LICENSE_FILE,
        CANT_READ_ALL_LICS,
        CANT_SAVE_LICENSE_FILE,
        CANT_SAVE_ACTIVATED_LICENSE_FILE,
        CANT_ADD_TO_STORE,
        CANT_REMOVE_FROM_STORE,
        CANT_DELETE_LICENSE_FILE,
        CANT_DOWNLOAD_LICENSE,
        UNKNOWN_DOWNLOAD_ERROR,
        FILE_ALREADY_EXISTS_WITH_SAME_NAME,
        FAILED_TO_COMMUNICATE_WITH_LICENSE_SERVER,
        FAILED_TO_ACTIVATE,
        FAILED_TO_DEACTIVATE,
        FAILED_TO_VERIFY_SIGNATURE_RESULT,
        ACTIVATION_NO_RESULT,
        ACTIVATION_INVALID_LICENSE_FILE,
        ACTIVATION_INVALID_SIGNATURE_IN_RESULT,
        DEACTIVATION_REFUSED,
        DEACTIVATION_NO_FILE_CONTENT,
        NOT_A_DEACTIVABLE_LICENSE,
        DONTCALL_STILL_NOT_USED,
    }

    public static class ErrorCodeExtension
    {
        public static string ToErrorString(ErrorCode code)
        {
            return "E" + (int)code + "<EOF>";
        }
    }

    public class ErrorCodeException : Exception
    {
        public ErrorCode Code { get; private set; }

        public string Details { get; private set; }

        public ErrorCodeException(ErrorCode code, string details) : base(details)
        {
            Code = code;
            Details = details;
        }
    }

    /// <summary>The shared licence store could not be read.</summary>
    public class CorruptionException : Exception
    {
        public CorruptionException() : base("The license store is corrupted.") { }
    }

    /// <summary>The licence server's blacklist answer could not be used.</summary>
    public class BlackListCorruptionException : Exception
    {
        public BlackListCorruptionException(string message) : base(message) { }
    }
}
