/*
 * Collects entry ids and an optional comment for one business process, then sends them to the
 * repository server in a single XML POST. Both constructors validate their input and fix the
 * process id and session for the object's life. AddEntry rejects bad ids with exceptions, while
 * AddEntries silently skips them and returns how many it kept. Report needs an authenticated
 * session on a server at LF_90 or later and builds the request body. It clears the comment and ids
 * only after the server answers OK or No Content, so a failed call leaves them in place and Report
 * can be called again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess.Audit
{
    public sealed class AuditBusinessProcess
    {
        int bizprocId;
        Session mysession;
        /// <summary>
        /// Entry ids queued for the next Report. Duplicates are kept, and each one is written as
        /// its own id element.
        /// </summary>
        List<Int32> myEntryIds;
        string myComment;

        public AuditBusinessProcess(int businessProcessId, Session session)
        {
            if (businessProcessId <= 0)
            {
                throw new ArgumentOutOfRangeException("businessProcessId");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            bizprocId = businessProcessId;
            mysession = session;
            myEntryIds = new List<int>();
        }

        public AuditBusinessProcess(
          BusinessProcessInfo businessProcess, Session session)
        {
            if (businessProcess == null)
            {
                throw new ArgumentNullException("businessProcess");
            }
            if (session == null)
            {
                throw new ArgumentOutOfRangeException("session");
            }
            if (businessProcess.Id <= 0)
            {
                throw new ArgumentException(Resources.EIC_NOT_IDENTIFIED, "businessProcess");
            }
            bizprocId = businessProcess.Id;
            mysession = session;
            myEntryIds = new List<int>();
        }

        public string Comment
        {
            get { return myComment; }
            set { myComment = value; }
        }

        public void AddEntry(EntryInfo entry)
        {
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }
            if (entry.Id <= 0)
            {
                throw new ArgumentException(Resources.EIC_NOT_IDENTIFIED, "entry");
            }
            myEntryIds.Add(entry.Id);
        }

        public void AddEntry(int entryId)
        {
            if (entryId <= 0)
            {
                throw new ArgumentOutOfRangeException("entryId");
            }
            myEntryIds.Add(entryId);
        }

        public int AddEntries(IEnumerable<EntryInfo> entries)
        {
            // A null sequence adds nothing and returns 0 rather than throwing.
            if (entries == null) { return 0; }

            int count = 0;
            foreach (EntryInfo entry in entries)
            {
                // Ids of zero or below are skipped, so ids 5, 0, 7 add two entries and return 2.
                if (entry.Id > 0)
                {
                    myEntryIds.Add(entry.Id);
                    count++;
                }
            }
            return count;
        }

        public int AddEntries(IEnumerable<int> entryIds)
        {
            if (entryIds == null) return 0;

            int count = 0;
            foreach (int entryId in entryIds)
            {
                if (entryId > 0)
                {
                    myEntryIds.Add(entryId);
                    count++;
                }
            }
            return count;
        }

        public void Report()
        {

            if (!mysession.IsAuthenticated)
            {
                throw new NoConnectionException();
            }

            if (mysession.LFVersion < LFVersion.LF_90)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_90);
            }

            HttpUrl endpoint = new HttpUrl("/+LF/bizproc");
            // The process id becomes a path component of the endpoint, so each object always posts
            // to its own process.
            endpoint.AddPathComponent(bizprocId);

            using (HttpRequest request = mysession.CreateRequest(endpoint))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";

                // The body is written straight into the request stream. The Close call at the end
                // flushes the writer, so it has to come before SendRequest or the XML may be
                // incomplete.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                writer.WriteStartElement("LF", "business-process", "http://repository.example/namespaces/cr/");
                // A null or empty comment leaves out the comment element entirely.
                if (!String.IsNullOrEmpty(myComment))
                {
                    writer.WriteElementString("comment", "http://repository.example/namespaces/cr/", myComment);
                }
                // With no ids, no bpsubjects element is written, and the body holds only the
                // comment, if there is one.
                if (myEntryIds.Count > 0)
                {
                    writer.WriteStartElement("LF", "bpsubjects", "http://repository.example/namespaces/cr/");

                    // The subject type is sent as the enum's integer, 1 for Entry. It is formatted
                    // invariantly so the locale cannot change the digits.
                    string type = ((int)BusinessProcessSubjectType.Entry)
                      .ToString(CultureInfo.InvariantCulture);
                    writer.WriteAttributeString("bpsubjecttype", type);

                    foreach (int val in myEntryIds)
                    {
                        string id = val.ToString(CultureInfo.InvariantCulture);
                        writer.WriteElementString("id", "http://repository.example/namespaces/cr/", id);
                    }
                    writer.WriteEndElement(); // bpsubjects
                }
                writer.WriteEndElement(); // business-process
                writer.Close();

                using (HttpResponse response = mysession.SendRequest(request))
                {
                    // Any status other than 200 or 204 becomes an exception from DecodeError, and
                    // that skips the reset below.
                    if (response.StatusCode != HttpStatusCode.OK &&
                      response.StatusCode != HttpStatusCode.NoContent)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }

            // Reset only after success, so the same object can gather a fresh batch for the next
            // report.
            myComment = null;
            myEntryIds.Clear();
        }

        /// <summary>
        /// Only Entry is used here, and its numeric value is what the server receives.
        /// </summary>
        enum BusinessProcessSubjectType
        {
            Unknown,
            Entry
        }
    }
}
