namespace Obnevio.MelriZa
{
    /// <summary>
    /// One parsed WOPI call: its operation, the file or container id from the URL, the access
    /// token and the WOPI headers the operations read. The body stays in the HTTP request.
    /// </summary>
    public class WopiRequest
    {
        public RequestType Type { get; set; }

        /// <summary>
        /// The file or container id as it stands in the URL, e.g. r_Repository_12_0.
        /// </summary>
        public string Id { get; set; }

        public string AccessToken { get; set; }

        /// <summary>
        /// The absolute request URL, query included, as the proof signature covers it.
        /// </summary>
        public string FullUrl { get; set; }

        public long TimeStamp { get; set; }
        public string Proof { get; set; }
        public string ProofOld { get; set; }

        public string Lock { get; set; }
        public string OldLock { get; set; }

        /// <summary>
        /// X-WOPI-MaxExpectedSize of a GetFile call; null when the header is absent.
        /// </summary>
        public long? MaxExpectedSize { get; set; }

        public string SuggestedTarget { get; set; }
        public string RelativeTarget { get; set; }
        public string OverwriteRelativeTarget { get; set; }
        public string Size { get; set; }
        public string FileConversion { get; set; }
        public string RequestedName { get; set; }
        public string FileExtensionFilterList { get; set; }

        public WopiSessionContext SessionContext { get; set; }
    }
}
