using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Obnevio.LoginWinFormsUserControl
{
    /// <summary>
    /// Information for each repository to connect to.
    /// </summary>
    public class ServiceEndpoints
    {
        private const string VAR_NAME_LFS = "lfs";
        private const string VAR_NAME_ACS = "acs";
        private const string VAR_NAME_SIGNOUT = "signOut";
        private const string VAR_NAME_DISPLAYNAME = "display_name";
        private const string VAR_NAME_URI = "uri";

        /// <summary>
        /// List of service endpoints for each repository.
        /// </summary>
        public List<ServiceEndpoint> LfsEndpoints { get; set; }

        /// <summary>
        /// ACS endpoint for the repository located in the same cloud domain as the sign out endpoint.
        /// </summary>
        public Uri AcsEndpoint { get; set; }

        /// <summary>
        /// Sign out endpoint.
        /// </summary>
        public Uri SignOutEndpoint { get; set; }

        /// <summary>
        /// Create a ServiceEndpoints object from JSON string.
        /// </summary>
        /// <param name="rawServiceEndpoints">Response from identity service's getServiceEndpoints() API.</param>
        /// <returns>Instance of ServiceEndpoints class</returns>
        internal static ServiceEndpoints Create(string rawServiceEndpoints)
        {
            // Throws on malformed JSON; LfsEndpoints is null when no lfs key exists, and missing
            // acs or signOut keys give null URIs.
            Dictionary<string, object> deserializedEndpoints = GetDeserializedEndpoints(rawServiceEndpoints);
            return new ServiceEndpoints()
            {
                LfsEndpoints = ParseJsonForServiceEndpoints(deserializedEndpoints),
                AcsEndpoint = GetUriFromDictValue(deserializedEndpoints, VAR_NAME_ACS),
                SignOutEndpoint = GetUriFromDictValue(deserializedEndpoints, VAR_NAME_SIGNOUT)
            };
        }

        internal static Dictionary<string, object> GetDeserializedEndpoints(string rawServiceEndpoints)
        {
            var javascriptSerializer = new JavaScriptSerializer();
            return javascriptSerializer.Deserialize<Dictionary<string, object>>(rawServiceEndpoints);
        }

        internal static Uri GetUriFromDictValue(Dictionary<string, object> deserializedEndpoints, string key)
        {
            // A key present with a non-string or null value makes the Uri constructor throw rather
            // than return null.
            if (deserializedEndpoints.ContainsKey(key))
            {
                return new Uri(deserializedEndpoints[key] as string);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Assumes lfs maps repository IDs to objects; any other shape throws an invalid cast.
        /// Order follows the JSON object order.
        /// </summary>
        internal static List<ServiceEndpoint> ParseJsonForServiceEndpoints(Dictionary<string, object> deserializedEndpoints)
        {
            if (deserializedEndpoints == null || !deserializedEndpoints.ContainsKey(VAR_NAME_LFS))
                return null;
            Dictionary<string, object> repositoryList = (Dictionary<string, object>)deserializedEndpoints[VAR_NAME_LFS];
            List<ServiceEndpoint> result = new List<ServiceEndpoint>();
            foreach (var repository in repositoryList)
            {
                var repositoryAttributes = new ServiceEndpoint()
                {
                    RepositoryId = repository.Key,
                    DisplayName = repository.Key, // S1-1160 Default to repo ID
                };

                Dictionary<string, object> repo = (Dictionary<string, object>)repository.Value;

                // Override with valid display name
                if (repo.ContainsKey(VAR_NAME_DISPLAYNAME) && repo[VAR_NAME_DISPLAYNAME] as string != string.Empty)
                {
                    repositoryAttributes.DisplayName = (repo[VAR_NAME_DISPLAYNAME] as string);
                }

                repositoryAttributes.Uri = GetUriFromDictValue(repo, VAR_NAME_URI);

                result.Add(repositoryAttributes);
            }
            return result;
        }
    }

    /// <summary>
    /// Endpoints information for each respository
    /// </summary>
    public class ServiceEndpoint
    {
        public string RepositoryId { get; set; }
        public string DisplayName { get; set; }
        public Uri Uri { get; set; }
    }
}
