using Newtonsoft.Json;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using HttpMethod = System.Net.Http.HttpMethod;

namespace Obnevio.LoginWinFormsUserControl
{
    public static class AcsUtils
    {
        /// <summary>
        /// One client is shared by every call instead of being created per request, which would
        /// open new connections each time.
        /// </summary>
        private static readonly System.Net.Http.HttpClient _HttpClient = new System.Net.Http.HttpClient();

        /// <summary>
        /// calls https://accounts.{cloudDomain}/acs/GetSecurityToken, with the specified Obnevio Cloud AcsSessionKey,
        /// and returns the corresponding SAML token if exists.
        /// <param name="acsSessionKey"> sessionKey parsed from the Obnevio Cloud authentication return url</param>
        /// <param name="cloudDomain">Obnevio Cloud domain name</param>
        /// </summary>
        public static async Task<GetSecurityTokenResponse> GetSamlTokenAsync(string acsSessionKey, string cloudDomain, CancellationToken cancel = default)
        {
            // Obnevio ACS API, GetSecurityToken
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get,
                "https://accounts." + cloudDomain + "/acs/GetSecurityToken");
            // The session key travels in a request header, not in the URL.
            request.Headers.Add("X-Lf-Acs-SessionKey", acsSessionKey);

            HttpResponseMessage postResponse = await _HttpClient.SendAsync(request, cancel);
            // A non-success status throws HttpRequestException. A successful but empty body can
            // still deserialize to null.
            postResponse.EnsureSuccessStatusCode();

            string serializedResponse = await postResponse.Content.ReadAsStringAsync();
            var serializedResult = JsonConvert.DeserializeObject<GetSecurityTokenResponse>(serializedResponse);
            return serializedResult;
        }
    }

    /// <summary>
    /// Shape of the GetSecurityToken JSON reply. Newtonsoft matches these property names without
    /// regard to case.
    /// </summary>
    public class GetSecurityTokenResponse
    {
        public string TokenType { get; set; }
        public string Token { get; set; }
    }
}
