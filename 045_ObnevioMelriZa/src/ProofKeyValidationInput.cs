/*
 * Gathers the values a proof-key check needs: the access token, timestamp, full URL, and the
 * current and old proof strings. They come either from explicit arguments or from a parsed
 * WopiRequest.
 */
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.MelriZa
{
    internal class ProofKeyValidationInput
    {
        public string AccessToken { get; private set; }
        public long Timestamp { get; private set; }
        public string Url { get; private set; }
        public string Proof { get; private set; }
        public string OldProof { get; private set; }

        public ProofKeyValidationInput(string accessToken, long timestamp, string url, string proof, string oldProof)
        {
            AccessToken = accessToken;
            Timestamp = timestamp;
            Url = url;
            Proof = proof;
            OldProof = oldProof;
        }

        /// <summary>
        /// WopiHandlerBase builds one of these per request through this constructor. Its Url is the
        /// request's FullUrl rather than a path.
        /// </summary>
        public ProofKeyValidationInput(WopiRequest request)
        {
            AccessToken = request.AccessToken;
            Timestamp = request.TimeStamp;
            Url = request.FullUrl;
            Proof = request.Proof;
            OldProof = request.ProofOld;
        }
    }
}
