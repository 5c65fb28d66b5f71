using System;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Requests of LDAP server profiles ("/lf/+LF/ldapserverprofile/{id or name}": GET answers an
    /// "ldapserverprofile" element, PUT creates or updates one, DELETE deletes it).
    /// </summary>
    internal static class LdapServerProfile
    {
        /// <summary>
        /// Elements of the answer are looked for in this namespace only; an element in any other
        /// namespace is not found.
        /// </summary>
        private const string ProfileNamespace = "http://vendor.example/namespaces/cr/";

        /// <summary>
        /// The id becomes one path component after "/+LF/ldapserverprofile". GetFromServer,
        /// SaveToServer and DeleteFromServer all take the url built here.
        /// </summary>
        internal static HttpUrl GetUri(int id)
        {
            HttpUrl url = new HttpUrl("/+LF/ldapserverprofile");
            url.AddPathComponent(id);
            return url;
        }

        /// <summary>
        /// Same url, with the profile addressed by name instead of by id.
        /// </summary>
        internal static HttpUrl GetUri(string name)
        {
            HttpUrl url = new HttpUrl("/+LF/ldapserverprofile");
            url.AddPathComponent(name);
            return url;
        }

        internal static void GetFromServer(LdapServerProfileInfo info, HttpUrl uri, ISession session)
        {
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 counts as a read; any other status is thrown as the server's error
                    // before the body is parsed.
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        // If the answer has no profile element, that is malformed data, not an
                        // empty profile; FromXml starts on the element found here.
                        if (!reader.ReadToFollowing("ldapserverprofile", ProfileNamespace))
                            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                        info.FromXml(reader);
                    }
                }
            }
        }

        /// <summary>Creates (all properties) or updates (the changed ones) a profile.</summary>
        internal static void SaveToServer(LdapServerProfileInfo info, HttpUrl uri, bool isNew, ISession session)
        {
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // The using block disposes the writer, so the whole body is flushed before the
                // request is sent. UTF8Encoding(false) writes no byte order mark, matching the
                // UTF-8 content type.
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                    info.ToXml(writer, isNew);
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // 201 is the usual answer to a create and 204 one with no body; 200 is
                    // accepted as well.
                    if (response.StatusCode != 200 && response.StatusCode != 201 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // A delete may answer with or without a body, so 200 and 204 both count as
                    // success.
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }
    }
}
