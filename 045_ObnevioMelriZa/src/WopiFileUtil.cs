using Obnevio.MelriZa.Operations;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;

namespace Obnevio.MelriZa
{
    public class WopiFileUtil
    {
        /// <summary>
        /// This is used to take unique file id string from the URL and break it down into a repository ID and doc ID+version number.
        /// 
        /// The URL contains unencoded ids like r_RepositoryA_1_1 for the first version of
        /// document with ID 1 in repository named RepositoryA.
        /// </summary>
        /// <param name="uniqueFileIdUrlEncoded">URL-encoded string that contains repository ID and doc ID and version of the document</param>
        /// <param name="repository">Repository ID</param>
        /// <param name="docId">DocumentId within the repository</param>
        /// <param name="version">Version number of the document</param>
        /// <returns>Whether the unique id string was valid in the expected format</returns>
        public static bool TryExtractWopiUniqueFileId(
            string uniqueFileIdUrlEncoded,
            out string repository,
            out int docId,
            out int version)
        {
            // The greedy first group takes everything up to the last two numeric parts, so
            // r_Repo_A_12_3 gives repository "Repo_A", docId 12 and version 3.
            string regEx = "^r_(.+)_([0-9]+)_([0-9]+)$";

            MatchCollection matches = Regex.Matches(uniqueFileIdUrlEncoded, regEx, RegexOptions.IgnoreCase);
            // The anchors allow at most one match, so only matches[0] is read.
            if (matches.Count > 0 && matches[0].Success)
            {
                Match firstMatch = matches[0];
                // Only the repository part is URL-decoded, so r_Repo%20A_1_2 yields "Repo A". The
                // numeric groups hold digits only and need no decoding.
                repository = HttpUtility.UrlDecode(firstMatch.Groups[1].Value);
                docId = int.Parse(firstMatch.Groups[2].Value);
                version = int.Parse(firstMatch.Groups[3].Value);
                return true;
            }

            repository = null;
            docId = -1;
            version = -1;
            return false;
        }

        /// <summary>
        /// Returns the shared HttpClient instance.
        /// </summary>
        /// <returns></returns>
        public static HttpClient GetHttpClientSingletonNoCertValidation()
        {
            return QuabeLioWopiWrapper._HttpClient;
        }
    }
}
