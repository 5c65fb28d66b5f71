/*
 * Gathers the HTTP header names used in WOPI exchanges into string constants, grouped by the kind
 * of request or operation they belong to, so that every caller shares one spelling instead of
 * repeating literals.
 */
namespace Obnevio.MelriZa
{
    /// <summary>
    /// Because the members are public const strings, each assembly compiled against this class
    /// keeps its own copy of the values, so a changed value reaches those callers only after they
    /// are rebuilt.
    /// </summary>
    public static class WopiHeaders
    {
        // Request headers. 

        public const string MaxExpectedSize = "X-WOPI-MaxExpectedSize";

        public const string ItemVersion = "X-WOPI-ItemVersion";

        /// <summary>
        /// Unlike most names here it has no X-WOPI- prefix, and Authorization below is the only
        /// other one without it.
        /// </summary>
        public const string RequestId = "X-Request-ID";

        // A.K.A "X-WOPI-Master" header
        public const string RequestingApplication = "X-WOPI-RequestingApplication"; 

        // Marks a request as traceable/debuggable.
        public const string PerfTraceRequested = "X-WOPI-PerfTraceRequested"; 


        // Write operations headers. 

        public const string Override = "X-WOPI-Override";

        public const string Lock = "X-WOPI-Lock";

        /// <summary>
        /// Kept beside Lock so that one request can carry two lock values, with the earlier one
        /// under this name.
        /// </summary>
        public const string OldLock = "X-WOPI-OldLock"; 


        // Extended operations headers.

        public const string LockFailureReason = "X-WOPI-LockFailureReason"; 

        public const string LockedByOtherInterface = "X-WOPI-LockedByOtherInterface";
      
        public const string SuggestedTarget = "X-WOPI-SuggestedTarget";      

        public const string RelativeTarget = "X-WOPI-RelativeTarget";

        public const string OverwriteRelativeTarget = "X-WOPI-OverwriteRelativeTarget";


        // Token header.

        public const string Authorization = "Authorization";


        // Ecosystem headers.

        public const string AppEndpoint = "X-WOPI-AppEndpoint"; 

        public const string ClientVersion = "X-WOPI-ClientVersion";

        public const string CorrelationId = "X-WOPI-CorrelationId";

        public const string DeviceId = "X-WOPI-DeviceId";

        public const string SessionId = "X-WOPI-SessionId";

        public const string MachineName = "X-WOPI-MachineName"; 

        public const string Proof = "X-WOPI-Proof";

        public const string ProofOld = "X-WOPI-ProofOld";

        /// <summary>
        /// HTTP treats header names as case-insensitive, so lookups by these constants should not
        /// depend on their exact casing.
        /// </summary>
        public const string TimeStamp = "X-WOPI-TimeStamp"; 


        // Internal headers.

        public const string SessionContext = "X-WOPI-SessionContext";

        public const string FileExtensionFilterList = "X-WOPI-FileExtensionFilterList";

        public const string Size = "X-WOPI-Size";

        public const string FileConversion = "X-WOPI-FileConversion";


        // CheckContainerInfo headers.

        public const string RequestedName = "X-WOPI-RequestedName";

        public const string InvalidFileNameError = "X-WOPI-InvalidFileNameError";

        public const string InvalidContainerNameError = "X-WOPI-InvalidContainerNameError";


        // PutFileRelative headers.

        public const string ValidRelativeTarget = "X-WOPI-ValidRelativeTarget";


        // PutUserPermissionsInfo headers.

        public const string ServerError = "X-WOPI-ServerError";

    }
}
