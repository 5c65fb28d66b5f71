/*
 * Holds one journal entry as the server returned it, filled by FromXml while JournalEntryReader
 * walks the response XML. The Schema and Text setters turn null into an empty string, so neither
 * property ever returns null. Id and TimeStamp keep their defaults (0 and DateTime.MinValue) when
 * the matching attribute is absent.
 */
using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents a journal entry.
    /// </summary>
    [Serializable()]
    public sealed class JournalEntry
    {
        /// <summary>
        /// Gets the ID of the journal entry.
        /// </summary>
        public long Id
        {
            get;
            private set;
        }

        private string schema = string.Empty;

        /// <summary>
        /// Gets the schema of the journal entry.
        /// </summary>
        public string Schema
        {
            get
            {
                return schema;
            }
            internal set
            {
                schema = value ?? string.Empty;
            }
        }

        private string text = string.Empty;

        /// <summary>
        /// Gets the text of the journal entry.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            internal set
            {
                text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the timestamp of the journal entry.
        /// </summary>
        public DateTime TimeStamp
        {
            get;
            private set;
        }

        /// <summary>
        /// Precondition: the reader is positioned on an entry element. JournalEntryReader meets
        /// this by calling ReadToFollowing first. Attributes other than the id and timestamp are
        /// ignored, and a malformed id makes XmlConvert.ToInt64 throw.
        /// </summary>
        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.LocalName == LegacyConstants.ATTR_JENTRYID)
                    {
                        Id = XmlConvert.ToInt64(reader.Value);
                    }
                    else if (reader.LocalName == LegacyConstants.ATTR_TIMESTAMP)
                    {
                        TimeStamp = XmlUtil.ToDateTime(reader.Value);
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            // The attribute loop leaves the reader on an attribute node, and IsEmptyElement is
            // only meaningful once the reader is back on the element.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                // Steps past the self-closed element so the caller's next ReadToFollowing starts
                // after this entry.
                reader.Read();
                return;
            }

            while (reader.Read())
            {
                // Stops at this entry's closing tag, so the next entry is left for the caller.
                if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == LegacyConstants.NS_CR &&
                    reader.LocalName == LegacyConstants.ELT_ENTRY)
                    break;

                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == LegacyConstants.NS_CR)
                {
                    // Writes the fields directly, bypassing the setters; ReadString returns an
                    // empty string for an empty element.
                    if (reader.LocalName == LegacyConstants.ELT_SCHEMA)
                        schema = reader.ReadString();
                    else if (reader.LocalName == LegacyConstants.ELT_TEXT)
                        text = reader.ReadString();
                }
            }
        }
    }
}
