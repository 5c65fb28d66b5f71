using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Obnevio.RepositoryAccess.Data;
using Obnevio.HttpClient;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Provides methods for retrieving form logic rules and query resultant data.
    /// </summary>
    /// <seealso cref="FormLogicRuleInfo"/>
    public static class FormLogicRule
    {
        /// <summary>
        /// Creates a new rule.
        /// </summary>
        /// <param name="info">Information needed to create the new rule.</param>
        /// <param name="session">The session.</param>
        /// <returns><see cref="FormLogicRuleInfo"/></returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>info</b> or <b>session</b> is null.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to modify the template that the rule is associated with.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if unable to create the rule.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        /// <example>
        /// <code source="..\Source\Exposed\FormLogicRuleExamples.cs" region="createRule" language="C#" />
        /// </example>
        public static FormLogicRuleInfo Create(FormLogicRuleInfo info, ISession session)
        {
            // Validates the arguments, copies the caller's info, binds the copy to the session and
            // saves it. The caller's own object is left unbound.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Working on a copy means a failed Save leaves the argument untouched.
            FormLogicRuleInfo retVal = new FormLogicRuleInfo(info);
            // Save needs a session, so it must be set before Save is called.
            retVal.mySession = session;
            retVal.Save();

            return retVal;
        }

        /// <summary>
        /// Deletes the form logic rule that has the specified form logic rule ID.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="fieldId">ID of the field.</param>
        /// <param name="session">The session.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> or <b>fieldId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access any data in the rule,
        /// or the parent template of the rule.
        /// </exception>
        /// <exception cref="EntryNotFoundException">
        /// Thrown if the rule associated templateId and fieldId does not exist.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if the rule cannot be deleted.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        /// <example>
        /// <code source="..\Source\Exposed\FormLogicRuleExamples.cs" region="deleteRuleID" language="C#" />
        /// </example>
        public static void Delete(int templateId, int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (templateId < 1)
            {
                throw new ArgumentOutOfRangeException("templateId");
            }
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Both IDs are checked before the session, so an out-of-range ID is reported first
            // when both are invalid.
            DeleteFromServer(GetUri(templateId, fieldId), session);
        }

        /// <summary>
        /// Deletes all form logic rules associated with the specified form logic rule ID.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="session">The session.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access the template or any data contained in its rules.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if the rule cannot be deleted.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        public static void Delete(int templateId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (templateId < 1)
            {
                throw new ArgumentOutOfRangeException("templateId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // A field ID of 0 targets every rule of the template. This is why the public
            // single-rule overload rejects IDs below 1.
            DeleteFromServer(GetUri(templateId, 0), session);
        }

        /// <summary>
        /// Returns a reader that iterates through the rules of a specific template.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="session">The session.</param>
        /// <returns><see cref="FormLogicRuleInfoReader"/></returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access the template of any data contained in its rules.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        public static FormLogicRuleInfoReader GetAll(int templateId, ISession session)
        {
            // The session is not checked for null here, unlike the other public methods. The check
            // is left to the reader it is passed to.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (templateId < 1)
            {
                throw new ArgumentOutOfRangeException("templateId");
            }
            // The reader is given the rule-collection address, and it issues the request itself.
            return new FormLogicRuleInfoReader(GetRuleCollectionUri(templateId), session);
        }

        /// <summary>
        /// Gets a form logic rule.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="fieldId">ID of the field.</param>
        /// <param name="session">The session.</param>
        /// <returns><see cref="FormLogicRuleInfo"/></returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> or <b>fieldId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access the template or any data contained in its rules.
        /// </exception>
        /// <exception cref="EntryNotFoundException">
        /// Thrown if the rule associated templateId and fieldId does not exist.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if the rule cannot be found.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        public static FormLogicRuleInfo GetInfo(int templateId, int fieldId, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (templateId < 1)
            {
                throw new ArgumentOutOfRangeException("templateId");
            }
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The constructor only stores the keys. Refresh performs the fetch, so errors surface
            // from that call.
            FormLogicRuleInfo retVal = new FormLogicRuleInfo(templateId, fieldId, session);
            retVal.Refresh(false);

            return retVal;
        }

        /// <summary>
        /// Returns an array of field IDs of the specified relationship type.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="fieldId">ID of the field.</param>
        /// <param name="relationship">Specifies the type of relationship.</param>
        /// <param name="session">The session.</param>
        /// <returns>An array of field IDs.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> or<b>fieldId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access the template or any data contained in its rules.
        /// </exception>
        /// <exception cref="EntryNotFoundException">
        /// Thrown if the rule associated templateId and fieldId does not exist.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if related field IDs cannot be retrieved.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        public static int[] GetRelatedFields(int templateId, int fieldId,
            FormLogicRuleRelationship relationship, ISession session)
        {
            // The session is not checked for null here before it is used to build the request.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (templateId < 1)
            {
                throw new ArgumentOutOfRangeException("templateId");
            }
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }

            HttpUrl uri = GetRelatedPropsUri(templateId, fieldId);
            using (var request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                // The relationship is sent as its integer value, formatted with the invariant
                // culture so digits never vary with the thread culture.
                request.Headers.Add("X-LF-Relationship",
                    ((int)relationship).ToString(CultureInfo.InvariantCulture));
                using (var response = SessionHelper.SendRequest(session, request))
                {
                    // Both 200 and 201 are accepted as success on this GET. Any other status is
                    // decoded into an exception.
                    if (response.StatusCode != HttpStatusCode.OK &&
                        response.StatusCode != HttpStatusCode.Created)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        var retVal = new List<Int32>();
                        // Each related_prop_id element adds one ID in document order. If none are
                        // present, an empty array is returned, not null.
                        while (reader.ReadToFollowing("related_prop_id", "http://obnevio.com/namespaces/cr/"))
                        {
                            retVal.Add(XmlConvert.ToInt32(reader.ReadString()));
                        }
                        return retVal.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Gets a read-only forward cursor of entry query data resulting from the specified form logic rule.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="fieldId">ID of the field.</param>
        /// <param name="fieldVals">Collection of field values for processing rule conditions.</param>
        /// <param name="session">The session.</param>
        /// <returns><see cref="LfDataReader"/></returns>
        /// <example>
        /// <code source="..\Source\Exposed\FormLogicRuleExamples.cs" region="getDataReader" language="C#" />
        /// </example>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> or <b>fieldVals</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> or <b>fieldId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access the template or any data contained in its rules.
        /// </exception>
        /// <exception cref="EntryNotFoundException">
        /// Thrown if the rule associated templateId and fieldId does not exist.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if the query operation cannot be executed.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        public static LfDataReader GetDataReader(int templateId, int fieldId,
            FieldValueCollection fieldVals, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // An index of -1 is passed to the query. Whatever query index the server returns is
            // written back, but this overload discards it.
            int index = -1;
            return GetDataReader(templateId, fieldId, fieldVals, ref index, session);
        }

        /// <summary>
        /// Gets a read-only forward cursor of entry query data resulting from the
        /// specified form logic rule and query index.
        /// </summary>
        /// <param name="templateId">ID of the template.</param>
        /// <param name="fieldId">ID of the field.</param>
        /// <param name="fieldVals">Collection of field values for processing rule conditions.</param>
        /// <param name="index">Index of the rule.</param>
        /// <param name="session">The session.</param>
        /// <remarks>
        /// If the rule has multiple queries, the returned reader will reflect
        /// the data of the query which matches the specified index.  When using
        /// <b>index</b> make sure to use the one that was retrieved from the
        /// server: the parameter is declared ref to enforce this.
        /// </remarks>
        /// <returns><see cref="LfDataReader"/></returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <b>session</b> or <b>fieldVals</b> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if <b>templateId</b> or <b>fieldId</b> is less than 1.
        /// </exception>
        /// <exception cref="AuthenticationException">
        /// Thrown if the current logged in user does not have permission to access the template or any data contained in its rules.
        /// </exception>
        /// <exception cref="EntryNotFoundException">
        /// Thrown if the rule associated templateId and fieldId does not exist.
        /// </exception>
        /// <exception cref="RepositoryException">
        /// Thrown if the query operation cannot be executed.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// Thrown if a connection error has occurred.
        /// </exception>
        public static LfDataReader GetDataReader(int templateId, int fieldId,
            FieldValueCollection fieldVals, ref int index, ISession session)
        {
            // On return, index holds the query index reported by the server. It is unchanged if
            // the response has no query_index element.
            MethodTracer.GetMethodTracer().TraceMethod();
            if (templateId < 1)
            {
                throw new ArgumentOutOfRangeException("templateId");
            }
            if (fieldId < 1)
            {
                throw new ArgumentOutOfRangeException("fieldId");
            }
            if (fieldVals == null)
            {
                throw new ArgumentNullException("fieldVals");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The same index value goes into the URL and is then overwritten by reference with the
            // server's answer.
            Guid opId = GetQueryOperation(GetQueryUri(templateId, fieldId, index), session, fieldVals, ref index);
            // The reader pulls results through the operation ID. If the server sent no ID header,
            // Guid.Empty is passed along.
            return new LfDataReader(session, opId, TableType.BuiltIn, CommandBehavior.Default);
        }

        #region Internal

        #region Methods

        internal static void DeleteFromServer(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // DELETE succeeds with 200 or 204. Any other status, including 404, is decoded
                    // into an exception.
                    if (response.StatusCode != HttpStatusCode.OK &&
                        response.StatusCode != HttpStatusCode.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        internal static void GetFromServer(FormLogicRuleInfo info, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK &&
                        response.StatusCode != HttpStatusCode.Created)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        // If the response has no formlogicrule element, info is left as it was and
                        // no error is raised.
                        if (reader.ReadToFollowing("formlogicrule",
                            "http://obnevio.com/namespaces/cr/"))
                        {
                            info.FromXml(reader);
                        }
                    }
                }
            }
        }

        internal static void SaveToServer(FormLogicRuleInfo info, HttpUrl uri, Boolean create, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PUT";
                // Overwrite "F" asks the server to refuse replacing an existing rule on create.
                // "T" allows an update to replace it.
                request.Headers.Add("Overwrite", create ? "F" : "T");
                request.ContentType = "application/xml; charset=\"utf-8\"";

                // The body must be closed before sending so the complete rule XML is flushed into
                // the request stream.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                info.ToXml(writer);
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != HttpStatusCode.OK &&
                        response.StatusCode != HttpStatusCode.Created)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the field values as a body on a GET. The server returns the operation ID in a
        /// header and the chosen query index in the XML body.
        /// </summary>
        internal static Guid GetQueryOperation(HttpUrl uri, ISession session,
            FieldValueCollection fieldVals, ref Int32 index)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "GET";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("LF",
                    "propvals",
                    "http://obnevio.com/namespaces/cr/");
                // The F and D prefixes are declared on the root so that field value elements
                // written by fieldVals can use them.
                writer.WriteAttributeString("xmlns", "F", null, "http://obnevio.com/namespaces/cr/fields/");
                writer.WriteAttributeString("xmlns", "D", null, "DAV:");
                fieldVals.ToXml(writer);
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // Only 200 counts as success here, unlike the rule reads, which also accept
                    // 201.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    Guid opId = Guid.Empty;
                    string responseOpId;
                    if (response.Headers.TryGetValue("X-LF-OperationID", out responseOpId))
                    {
                        // A header value that is not a valid GUID makes the Guid constructor throw
                        // FormatException.
                        opId = new Guid(responseOpId);
                    }

                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (reader.ReadToFollowing("query_index", "http://obnevio.com/namespaces/cr/"))
                        {
                            index = XmlConvert.ToInt32(reader.ReadString());
                        }
                    }

                    return opId;
                }
            }
        }

        #endregion

        #region Uri methods

        /// <summary>
        /// Both IDs go in the query string. Later InsertQuery calls on the returned URL add to
        /// these parameters.
        /// </summary>
        internal static HttpUrl GetUri(Int32 templateId, Int32 fieldId)
        {
            HttpUrl uri = new HttpUrl("/+LF/formlogicrule");
            uri.InsertQuery("psetid", templateId);
            uri.InsertQuery("propid", fieldId);
            return uri;
        }

        internal static HttpUrl GetRelatedPropsUri(Int32 templateId, Int32 fieldId)
        {
            HttpUrl uri = GetUri(templateId, fieldId);
            uri.InsertQuery("op", "relatedprops");
            return uri;
        }

        internal static HttpUrl GetRuleCollectionUri(Int32 templateId)
        {
            HttpUrl uri = new HttpUrl("/+LF/formlogicrule");
            uri.InsertQuery("psetid", templateId);
            uri.InsertQuery("op", "rulecollection");
            return uri;
        }

        /// <summary>
        /// The index is always sent, including -1 when the caller has none.
        /// </summary>
        internal static HttpUrl GetQueryUri(Int32 templateId, Int32 fieldId, Int32 index)
        {
            HttpUrl uri = GetUri(templateId, fieldId);
            uri.InsertQuery("op", "query");
            uri.InsertQuery("index", index);
            return uri;
        }

        #endregion

        #endregion
    }
}
