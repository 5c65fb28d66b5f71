/*
 * Reports a signature check's error code, message and verification status.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib
{
    public class CommonSigVerificationResult
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;

        public CommonVerificationStatus Status { get; set; }
    }
}
