/*
 * Holds a context's page and document XML, remove and modified flags, a document id, named tokens
 * and session variables. Load builds a context from a Context element by reading forward through
 * its children in a fixed order. The explicit IBPPublisher.Publish writes them back in that same
 * order, so the two must change together. ToString serializes through BPPublisherHelper, which
 * wraps Publish in an indented XmlTextWriter. The two flags can only be set by Load, and their
 * properties expose them read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents an abstract base class for all Context.
    /// </summary>
    public class BPContext : IBPPublisher
    {
        #region Variablews

        /// <summary>
        /// Hold complete Page and Document elements, tags included, as Load takes them with
        /// ReadOuterXml; Publish writes them back raw.
        /// </summary>
        string pageXml;
        string documentXml;
        /// <summary>
        /// Set only by Load and exposed read-only, so a context built with a constructor always
        /// reports false for both.
        /// </summary>
        bool removePage;
        bool isDocumentModified;
        string documentId;

        string contextId;
        TokenDictionary tokens = new TokenDictionary();

        /// <summary>
        /// Filled by Load with Dictionary.Add, so a repeated Variable name throws an
        /// ArgumentException instead of replacing the earlier value.
        /// </summary>
        Dictionary<string, string> sessionVariables = new Dictionary<string, string>();

        #endregion

        #region Constructors

        public BPContext()
        {
        }

        public BPContext(string id, string pageXml, string documentXml)
        {
            this.ContextId = id;
            this.Page = pageXml;
            this.Document = documentXml;
        }

        #endregion

        /// <summary>
        /// Gets or sets the Id of the Context.
        /// </summary>
        public string ContextId
        {
            get { return contextId; }
            set { contextId = value; }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the page XML.
        /// </summary>
        public string Page
        {
            get { return pageXml; }
            set { pageXml = value; }
        }

        /// <summary>
        /// Gets or sets the Document xml.
        /// </summary>
        public string Document
        {
            get { return documentXml; }
            set { documentXml = value; }
        }

        /// <summary>
        /// Gets a value indicating if the current page will be removed.
        /// </summary>
        public bool RemovePage
        {
            get { return this.removePage; }
        }

        /// <summary>
        /// Gets a value idicating if the current document was modified.
        /// </summary>
        public bool IsDocumentModified
        {
            get { return this.isDocumentModified; }
        }

        /// <summary>
        /// Gets or sets a generic unique id.
        /// </summary>
        public string DocumentId
        {
            get
            {
                return documentId;
            }
            set
            {
                documentId = value;
            }
        }

        /// <summary>
        /// Gets the OTS session variables.
        /// </summary>
        public IDictionary<string, string> SessionVariables
        {
            get { return sessionVariables; }
        }

        #endregion

        /// <summary>
        /// Adds a new Token or replaces if one with the same name already exists.
        /// </summary>
        /// <param name="name">Name of the token.</param>
        /// <param name="value">Value of the token.</param>
        public void AddToken(string name, object tokenValue)
        {
            // The indexer overwrites an existing token of the same name instead of throwing,
            // unlike the Add used for session variables.
            this.tokens[name] = tokenValue;
        }

        /// <summary>
        /// Adds the collection of tokens to this context. The replaceIfExists determines whether tokens with the same name
        /// are replaced or ignored.
        /// </summary>
        /// <param name="newTokens"></param>
        /// <param name="replaceIfExists"></param>
        public void AddTokens(TokenDictionary newTokens, bool replaceIfExists)
        {
            this.tokens.SetTokens(newTokens, replaceIfExists);
        }

        /// <summary>
        /// Returns null unless the first node read is an element named Context.
        /// </summary>
        public static BPContext Load(string contextXml)
        {
            BPContext context = null;
            using (var sr = new StringReader(contextXml))
            {
                var readerSettings = new XmlReaderSettings();
                readerSettings.IgnoreComments = true;
                readerSettings.IgnoreWhitespace = true;
                readerSettings.IgnoreProcessingInstructions = true;
                // With character checking off, text holding characters that XML does not allow is
                // read instead of making the reader throw.
                readerSettings.CheckCharacters = false;
                using (XmlReader reader = XmlReader.Create(sr, readerSettings))
                {
                    reader.Read();
                    if (reader.Name == "Context")
                    {
                        context = new BPContext();
                        context.ContextId = reader.GetAttribute("Id");
                        // The comparison ignores case, so True, true and TRUE all set the flag,
                        // and any other text leaves it false.
                        if (reader.ReadToDescendant("RemovePage"))
                            context.removePage = string.Compare(reader.ReadString(), "True", true) == 0;
                        // ReadToNextSibling only searches forward among later siblings, so
                        // RemovePage, DocumentModified and DocumentId must appear in this order;
                        // the empty PropertyBag that Publish writes after DocumentId is passed
                        // over by the TokenManager search.
                        if (reader.ReadToNextSibling("DocumentModified"))
                            context.isDocumentModified = string.Compare(reader.ReadString(), "True", true) == 0;
                        if (reader.ReadToNextSibling("DocumentId"))
                            context.documentId = reader.ReadString();


                        if (reader.ReadToNextSibling("TokenManager"))
                        {
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                // Each Token holds either text or a run of Data children.
                                // ReadString stops at the first child element, so a Token named A
                                // whose text is x gets the value "x", while a Token named B with
                                // Data children 1 and 2 leaves the reader on the first Data and
                                // becomes the string array of "1" and "2".
                                while (reader.Name == "Token")
                                {
                                    string name = reader.GetAttribute("Name");
                                    string value = reader.ReadString();
                                    if (reader.Name == "Data")
                                    {
                                        List<string> array = new List<string>();
                                        while (reader.Name == "Data")
                                        {
                                            array.Add(reader.ReadString());
                                            reader.Read();
                                        }
                                        context.AddToken(name, array.ToArray());
                                    }
                                    else
                                    {
                                        context.AddToken(name, value);
                                    }
                                    // Moves past the Token end tag to the next Token, or to the
                                    // TokenManager end tag, which ends the loop.
                                    reader.Read();
                                }
                                reader.ReadEndElement();
                            }
                        }

                        // After ReadEndElement the reader may already sit on Page. ReadToFollowing
                        // starts by reading past the current node, so calling it there would skip
                        // this Page.
                        if (reader.Name == "Page" || reader.ReadToFollowing("Page"))
                        {
                            if (!reader.IsEmptyElement)
                                context.Page = reader.ReadOuterXml();
                        }
                        if (reader.Name != "Document")
                            reader.ReadToFollowing("Document");
                        if (!reader.IsEmptyElement)
                            context.Document = reader.ReadOuterXml();


                        if (reader.Name != "SessionVariables")
                            reader.ReadToFollowing("SessionVariables");
                        // Variables are read only when SessionVariables has content; each Variable
                        // child's Name attribute is the key and its text is the value.
                        if (!reader.IsEmptyElement && reader.ReadToDescendant("Variable"))
                        {
                            do
                            {
                                context.SessionVariables.Add(reader.GetAttribute("Name"), reader.ReadString());
                            } while (reader.ReadToNextSibling("Variable"));
                        }
                    }
                }
            }
            return context;
        }


        #region IBPPublisher Members

        /// <summary>
        /// Writes Context with an Id attribute, followed by RemovePage, DocumentModified,
        /// DocumentId, an always empty PropertyBag, the tokens, Page, Document and
        /// SessionVariables. This is the order Load expects.
        /// </summary>
        void IBPPublisher.Publish(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Context");

            writer.WriteAttributeString("Id", ContextId);

            writer.WriteStartElement("RemovePage");
            // Flags are written as True or False, which Load's case-insensitive comparison reads
            // back.
            writer.WriteString(RemovePage ? "True" : "False");
            writer.WriteEndElement();

            writer.WriteStartElement("DocumentModified");
            writer.WriteString(IsDocumentModified ? "True" : "False");
            writer.WriteEndElement();

            writer.WriteStartElement("DocumentId");
            writer.WriteString(DocumentId);
            writer.WriteEndElement();

            // Empty Property bag
            writer.WriteStartElement("PropertyBag");
            writer.WriteEndElement();

            this.tokens.Publish(writer, provider);

            // A non-empty Page is written raw and must already be a complete Page element;
            // otherwise an empty Page element keeps the position Load searches for. Document
            // follows the same rule.
            if (!string.IsNullOrEmpty(this.Page))
                writer.WriteRaw(this.Page);
            else
            {
                writer.WriteStartElement("Page");
                writer.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(this.Document))
                writer.WriteRaw(this.Document);
            else
            {
                writer.WriteStartElement("Document");
                writer.WriteEndElement();
            }
            // Both branches produce a SessionVariables element, so Load always finds one; with no
            // variables it is empty and Load reads nothing from it.
            if (this.SessionVariables.Count == 0)
            {
                writer.WriteStartElement("SessionVariables");
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("SessionVariables");
                foreach (var key in this.SessionVariables)
                {
                    writer.WriteStartElement("Variable");
                    writer.WriteAttributeString("Name", key.Key);
                    writer.WriteString(key.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }


            writer.WriteEndElement(); // Context
        }
        #endregion

        #region PublisherHelpers
        /// <summary>
        /// Returns an xml document containing the serialized state of this object.
        /// This will also include any static information.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return BPPublisherHelper.PublishToString(this);
        }
        #endregion
    }

    /// <summary>
    /// Provides helpers methods for publishing IBPPublisher items.
    /// </summary>
    public class BPPublisherHelper
    {
        public static string PublishToString(IBPPublisher item, IServiceProvider provider)
        {
            // A null item gives an empty string instead of an exception.
            if (item == null) return string.Empty;
            using (StringWriter builder = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(builder))
                {
                    writer.Formatting = Formatting.Indented;
                    item.Publish(writer, provider);
                }
                // The inner using disposes the XmlTextWriter first, which flushes its buffered
                // output into the StringWriter before the text is taken.
                return builder.ToString();
            }
        }

        public static string PublishToString(IBPPublisher item)
        {
            return PublishToString(item, null);
        }
    }
}
