/*
 * Reports a signature deletion's error code and message, empty by default.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonSigDeleteResult
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;
    }
}
