using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A token that lets another process log in as the session's user, for a limited time and a
    /// limited number of logins, with at most the given privileges. It logs in as a user name and
    /// password pair (<see cref="UserName"/>, <see cref="Password"/>).
    /// </summary>
    /// <remarks>
    /// Protocol: "POST /lf/+LF/sess/delegate" with a "delegate" element (expiration, maxuses,
    /// privileges, readonly) answers a "delegate" element with username and password.
    /// </remarks>
    [Serializable]
    public sealed class DelegatedAccessToken
    {
        private DelegatedAccessToken()
        {
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public DateTime Expiration { get; private set; }

        public int MaxUses { get; private set; }

        public Privileges Privileges { get; private set; }

        public bool ReadOnly { get; private set; }

        internal static DelegatedAccessToken Create(Session session, DateTime expiration, int maxUses, Privileges privMask, bool readOnly)
        {
            // Fails before any request is built when the session is not logged in.
            if (!session.IsAuthenticated)
                throw new InvalidOperationException(Properties.Resources.EIC_NO_CONNECTION_INFO);
            // At least one login must be allowed; zero or a negative count throws before the token
            // exists.
            if (maxUses < 1)
                throw new ArgumentOutOfRangeException("maxUses");
            // Expiration is kept in UTC, the form the request sends it in; 10:00 local at UTC+2 is
            // stored and sent as 08:00Z.
            DelegatedAccessToken token = new DelegatedAccessToken
            {
                Expiration = expiration.ToUniversalTime(),
                MaxUses = maxUses,
                Privileges = privMask,
                ReadOnly = readOnly,
            };
            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/sess/delegate")))
            {
                request.Method = "POST";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // UTF-8 without a byte order mark, matching the declared content type.
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartElement(XmlUtil.LF_PREFIX, "delegate", ProtocolUtil.NAMESPACE_CR);
                    writer.WriteElementString("expiration", ProtocolUtil.NAMESPACE_CR, XmlConvert.ToString(token.Expiration, XmlDateTimeSerializationMode.Utc));
                    writer.WriteElementString("maxuses", ProtocolUtil.NAMESPACE_CR, maxUses.ToString(CultureInfo.InvariantCulture));
                    // Privileges go as their integer flag value, formatted with the invariant
                    // culture.
                    writer.WriteElementString("privileges", ProtocolUtil.NAMESPACE_CR, ((int)privMask).ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("readonly", ProtocolUtil.NAMESPACE_CR, readOnly ? "1" : "0");
                    writer.WriteEndElement();
                }
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Both 200 and 201 count as success.
                    if (response.StatusCode != 200 && response.StatusCode != 201)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (!reader.ReadToFollowing("username", ProtocolUtil.NAMESPACE_CR))
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        // Reading the content moves the reader past username, so username must
                        // come before password.
                        token.UserName = reader.ReadElementContentAsString();
                        // The reader may already sit on the password start tag, and
                        // ReadToFollowing would step past it, so that case is checked first.
                        if (!(reader.LocalName == "password" && reader.NodeType == XmlNodeType.Element) && !reader.ReadToFollowing("password", ProtocolUtil.NAMESPACE_CR))
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        token.Password = reader.ReadElementContentAsString();
                    }
                }
            }
            return token;
        }
    }
}
