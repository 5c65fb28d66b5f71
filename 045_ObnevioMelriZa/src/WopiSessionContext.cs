using System;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Obnevio.MelriZa
{
    /// <summary>
    /// What the host page decided for one editing session. It travels in the action URL's "sc"
    /// parameter, and the office server sends it back with every WOPI call in the
    /// X-WOPI-SessionContext header.
    /// </summary>
    public class WopiSessionContext
    {
        public bool ReadOnly { get; set; }

        /// <summary>
        /// A combination of <see cref="WopiHostCapabilities"/> flags.
        /// </summary>
        public int HostCapabilities { get; set; } = (int)WopiHostCapabilities.Default;

        public bool HasCapability(WopiHostCapabilities capability)
        {
            return ((WopiHostCapabilities)HostCapabilities & capability) == capability;
        }

        /// <summary>
        /// JSON in URL-safe base64, so the value needs no further escaping in a query string.
        /// </summary>
        public static string Serialize(WopiSessionContext sessionContext)
        {
            return HttpServerUtility.UrlTokenEncode(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sessionContext)));
        }

        /// <summary>
        /// Reads a value made by Serialize; a missing or unreadable value gives the defaults.
        /// </summary>
        public static WopiSessionContext Deserialize(string serialized)
        {
            if (!string.IsNullOrEmpty(serialized))
            {
                try
                {
                    byte[] bytes = HttpServerUtility.UrlTokenDecode(serialized);
                    if (bytes != null)
                    {
                        return JsonConvert.DeserializeObject<WopiSessionContext>(Encoding.UTF8.GetString(bytes)) ?? new WopiSessionContext();
                    }
                }
                catch (Exception)
                {
                }
            }
            return new WopiSessionContext();
        }
    }
}
