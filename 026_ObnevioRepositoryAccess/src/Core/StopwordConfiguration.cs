using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The words the full-text index leaves out, for one language or the repository's default
    /// list ("GET/PUT /lf/+LF/stopwords[?lang=...]": a "stopwords" element of "word" elements;
    /// "DELETE" restores the server's default list).
    /// </summary>
    public sealed class StopwordConfiguration : IStopwordConfiguration
    {
        /// <summary>
        /// Comparison ignores case, so "The" and "the" count as one word and the first spelling
        /// added is kept. The set stays sorted, which is also the order in which Save sends the
        /// words.
        /// </summary>
        private readonly SortedSet<string> stopwords = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);

        internal StopwordConfiguration(ISession session)
            : this(null, session)
        {
        }

        internal StopwordConfiguration(string language, ISession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            Language = language;
            Session = session;
            // Construction already sends a GET, so it throws whatever Refresh throws when the
            // server answers with anything but 200.
            Refresh();
        }

        public bool IsConnected
        {
            get { return Session != null && Session.IsAuthenticated; }
        }

        public string Language { get; private set; }

        public ISession Session { get; private set; }

        public int StopwordCount
        {
            get { return stopwords.Count; }
        }

        public IEnumerable<string> Stopwords
        {
            // A copy, so callers cannot change the set through it. Changes go through Add/Remove
            // and reach the server only on Save.
            get { return stopwords.ToList(); }
        }

        /// <summary>A stop word is one word: not empty, at most 64 characters, no white space.</summary>
        public bool ValidateStopword(string word)
        {
            return !string.IsNullOrEmpty(word) && word.Length <= 64 && !word.Any(char.IsWhiteSpace);
        }

        public bool AddStopword(string stopword)
        {
            if (!ValidateStopword(stopword))
                throw new ArgumentException("The stop word is not valid.", "stopword");
            return stopwords.Add(stopword);
        }

        public int AddStopwords(IEnumerable<string> words)
        {
            if (words == null)
                throw new ArgumentNullException("words");
            // Words are added in order and only new ones are counted. An invalid word throws part
            // way, leaving the words before it added.
            return words.Count(AddStopword);
        }

        public bool RemoveStopword(string stopword)
        {
            return stopword != null && stopwords.Remove(stopword);
        }

        public void ClearStopwords()
        {
            stopwords.Clear();
        }

        private HttpUrl GetUri()
        {
            HttpUrl url = new HttpUrl("/+LF/stopwords");
            // With no language the request reads or writes the repository's default list.
            if (!string.IsNullOrEmpty(Language))
                url.InsertQuery("lang", Language);
            return url;
        }

        public void Refresh()
        {
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "GET";
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != 200)
                        throw ProtocolUtil.DecodeError(response);
                    // The list is cleared only after the status check, so a failed request leaves
                    // it as it was. Unsaved local changes are lost on success.
                    stopwords.Clear();
                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "word" && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR)
                                stopwords.Add(reader.ReadElementContentAsString());
                            else
                                reader.Read();
                        }
                    }
                }
            }
        }

        public void Save()
        {
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "PUT";
                request.ContentType = XmlUtil.ContentTypeXmlUtf8;
                // The writer is disposed before the request is sent, so the whole document is
                // flushed into the body first. UTF8Encoding(false) writes no byte order mark.
                using (XmlWriter writer = XmlWriter.Create(request.GetRequestStream(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartElement(XmlUtil.LF_PREFIX, "stopwords", ProtocolUtil.NAMESPACE_CR);
                    foreach (string word in stopwords)
                        writer.WriteElementString("word", ProtocolUtil.NAMESPACE_CR, word);
                    writer.WriteEndElement();
                }
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
        }

        public void ResetToDefault()
        {
            using (HttpRequest request = SessionHelper.CreateRequest(Session, GetUri()))
            {
                request.Method = "DELETE";
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != 200 && response.StatusCode != 204)
                        throw ProtocolUtil.DecodeError(response);
                }
            }
            // Reads back the list the server now uses, since the default list is not known here.
            Refresh();
        }
    }

    /// <summary>A raw RFC 3161 time stamp: the signature value it stamps and the time stamp token.</summary>
    public interface IRawTimeStamp
    {
        byte[] Value { get; }
        byte[] DigitalTimestamp { get; }
    }
}
