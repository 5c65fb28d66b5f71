using System;
using System.IO;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Instance wrapper over the static option calls, so callers can depend on
	/// IRepositoryOptionsManager and swap in a mock. The interface members only forward to the
	/// static GetOption and SetOption below.
	/// </summary>
	public class RepositoryOptionsManager : IRepositoryOptionsManager
	{
		#region IRepositoryOptionsManager Members

		/// <summary>
		///  Gets the value of a Repository option.
		/// </summary>
		/// <param name="name">
		///  Specifies the name of an option.
		/// </param>
		/// <param name="session">Specifies the current session associated with the repository.</param>
		/// <returns>
		///  A string representing the option value.
		/// </returns>
		/// <exception cref="MalformedDataException">
		///  Bad response from Repository (CR_BAD_RESPONSE)
		/// </exception>
		public string GetOptions(string name, ISession session)
		{
            // The interface name is plural but this fetches a single option; the behaviour is the
            // same as calling the static GetOption directly.
            return GetOption(name, session);
        }

		/// <summary>
		/// Sets the value of a Repository option.
		/// </summary>
		/// <remarks>
		/// Setting an option to null resets it to its default value.
		/// </remarks>
		/// <param name="name">
		/// Specifies the name of the option.
		/// </param>
		/// <param name="newValue">
		/// Specifies the new value of the option.
		/// </param>
		/// <param name="session">Specifies the current session associated with the repository.</param>
		public void SetOptions(string name, string newValue, ISession session)
		{
            // Delegates to the static SetOption, so a null newValue is sent as an empty element
            // value rather than being rejected here.
            SetOption(name, newValue, session);
        }

        #endregion

        /// <summary>
        ///  Gets the value of a Repository option.
        /// </summary>
        /// <param name="name">
        ///  Specifies the name of an option.
        /// </param>
        /// <param name="session">Specifies the current session associated with the repository.</param>
        /// <returns>
        ///  A string representing the option value.
        /// </returns>
        /// <exception cref="MalformedDataException">
        ///  Bad response from Repository (CR_BAD_RESPONSE)
        /// </exception>
        public static string GetOption(string name, ISession session)
        {
            // Tracing runs before argument validation, so calls that fail on a null session or
            // empty name are still traced.
            MethodTracer.GetMethodTracer().TraceMethod();

            // The session is checked first; with both arguments bad, the caller gets
            // ArgumentNullException for "session", not the name error.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // An empty name would otherwise build a request against the bare option collection
            // path instead of one option.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("An option name cannot be null or empty.", "name");
            }

            // The option name becomes its own path segment, so each option is fetched with a
            // separate request.
            HttpUrl uri = new HttpUrl("/+LF/dboption");
            uri.AddPathComponent(name);
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Any status other than 200 is turned into an exception by the protocol
                    // decoder; redirects and other 2xx codes are not accepted.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    // An empty body cannot hold the dboption element, so it is reported as a bad
                    // response before any XML parsing.
                    if (response.ContentLength == 0)
                    {
                        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                    }

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // The reader scans every dboption element in the LF namespace, so extra or
                    // reordered elements in the response are tolerated.
                    while (reader.ReadToFollowing("dboption", XmlUtil.LF_NAMESPACE_URI))
                    {
                        // The name match ignores case, so "Foo" in the response matches a request
                        // for "foo". Elements with a missing name attribute compare unequal and
                        // are skipped.
                        if (String.Compare(reader.GetAttribute("name"), name, true) == 0)
                        {
                            // Only the text content of the first matching element is returned. An
                            // element with no text yields an empty string, not null.
                            return reader.ReadString();
                        }
                    }

                    // if we fell through the loop, there was a problem.
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                }
            }
        }

        /// <summary>
        /// Sets the value of a Repository option.
        /// </summary>
        /// <remarks>
        /// Setting an option to null resets it to its default value.
        /// </remarks>
        /// <param name="name">
        /// Specifies the name of the option.
        /// </param>
        /// <param name="newValue">
        /// Specifies the new value of the option.
        /// </param>
        /// <param name="session">Specifies the current session associated with the repository.</param>
        public static void SetOption(string name, string newValue, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("An option name cannot be null or empty.", "name");
            }

            // Writing goes to the plural "dboptions" path with the name in the body, while reading
            // uses the singular path with the name in the URL.
            using (Obnevio.HttpClient.HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/dboptions")))
            {
                // we're uploading an XML file
                request.Method = "POST";
                // The declared charset is utf-8, which matches the default encoding of
                // XmlWriter.Create.
                request.ContentType = "application/xml; charset=\"utf-8\"";

                // send the file
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                // The element carries the "LF" prefix in the LF namespace, the same namespace
                // GetOption reads from.
                writer.WriteStartElement("LF", "dboption", XmlUtil.LF_NAMESPACE_URI);
                writer.WriteAttributeString("name", name);
                // A null value is written as an empty string; the remarks state that the server
                // treats this as a reset to the default.
                writer.WriteValue((newValue == null) ? "" : newValue);
                writer.WriteEndElement();
                // The writer must be closed before the request is sent, or buffered XML may not
                // reach the request stream.
                writer.Close();

                // A successful status is the only confirmation; the response body is never read.
                using (Obnevio.HttpClient.HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Anything that isn't an OK status is a severe error - throw
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        // Non-OK responses are decoded into the thrown exception, so a rejected
                        // option name or value surfaces here.
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }
    }
}
