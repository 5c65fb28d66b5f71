/*
 * Reads and writes a page's XML: file locations, tokens and permanent key. The CreatePage
 * overloads narrow down to the reader version, which fills a new or supplied page. The explicit
 * IBPPublisher.Publish writes the matching elements, and SavePage runs it into a string. Publish
 * writes ImageFile, TextFile, LocationFile, AnnotationFile, the tokens, then PageId, which is the
 * sibling order CreatePage reads.
 */
using System;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Serialization;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel
{
    [BPItem(AdminItem = false)]
    [Designer(typeof(QFPageDesigner), typeof(BPItemDesigner))]
    public class QFPage : Page, IBPPublisher
    {
        /// <summary>
        /// Whitespace and comments are skipped so the reader lands on elements, and character
        /// checking is off so invalid XML characters in the text don't stop reading.
        /// </summary>
        public static QFPage CreatePage(string pageXml)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            settings.CheckCharacters = false;
            using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(pageXml), settings))
            {
                return CreatePage(reader);
            }
        }

        public static QFPage CreatePage(XmlReader reader)
        {
            return CreatePage(reader, null, null);
        }

        /// <summary>
        /// Creates a page from the xml stream
        /// </summary>
        public static QFPage CreatePage(XmlReader reader, QFPage page, IDocument document)
        {
            //
            // create the page
            //
            if (page == null)
            {
                page = new QFPage();
            }

            // A fresh key is assigned first and is replaced only if the XML carries a PageId.
            page.CreateNewPermanentKey();

            //
            //
            // read in the specific file locations
            //
            //

            if (reader.ReadToFollowing("ImageFile"))
            {
                page.ImageFile = reader.ReadElementString();
            }

            // reader.Name is checked first because ReadElementString leaves the reader on the next
            // node, which may already be this element; otherwise later siblings are searched.
            if (reader.Name == "TextFile" || reader.ReadToNextSibling("TextFile"))
            {
                page.TextFile = reader.ReadElementString();
            }

            if (reader.Name == "LocationFile" || reader.ReadToNextSibling("LocationFile"))
            {
                page.LocationFile = reader.ReadElementString();
            }

            if (reader.Name == "AnnotationFile" || reader.ReadToNextSibling("AnnotationFile"))
            {
                page.AnnotationFile = reader.ReadElementString();
            }

            //
            // grab the token keys
            //

            TokenDictionary newTokens = TokenDictionary.Create(reader);
            // The same token set goes to the owning document, when given, and to the page.
            if (document != null)
            {
                document.Tokens.SetTokens(newTokens);
            }
            page.Tokens.SetTokens(newTokens);
            if (reader.Name == "PageId")
            {
                // this can be zero when generating an image from a page as a template
                page.PermanentKey = reader.ReadElementContentAsInt();
            }

            return page;
        }

        /// <summary>
        /// Saves a page to the xml stream
        /// </summary>
        public static string SavePage(Page page)
        {
            // The page must implement IBPPublisher or the cast throws; Publish gets a null
            // provider here.
            using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
            {
                using (XmlWriter writer = new XmlTextWriter(stringWriter))
                {
                    ((IBPPublisher)page).Publish(writer, null);
                }
                return stringWriter.ToString();
            }
        }

        #region IBPPublisher Members

        void IBPPublisher.Publish(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Page");

            int index = 0;

            // PageNumber is the 1-based position in the parent document, so IndexOf 0 writes 1; it
            // is omitted without a document parent or when IndexOf gives a negative result.
            if (Parent != null && Parent is IDocument)
            {
                index = ((IDocument)Parent).IndexOf(this) + 1;
            }

            if (index > 0)
            {
                writer.WriteAttributeString("PageNumber", index.ToString());
            }

            //
            // BPPage isBookMarked 
            //
            if (IsBookmarked)
            {
                XmlUtility.WriteAttributeString(writer, "Bookmarked", this.IsBookmarked);
            }

            writer.WriteElementString("ImageFile", ImageFile);
            writer.WriteElementString("TextFile", TextFile);
            writer.WriteElementString("LocationFile", LocationFile);
            writer.WriteElementString("AnnotationFile", AnnotationFile);

            Tokens.Publish(writer, provider);

            // Keys of zero or less are not written, so reading such a page keeps the freshly
            // created key.
            if (PermanentKey > 0 && ! BPApplication.Instance.IsTest) //Since we always set permanent key on the fly, we will check for test here.
            {
                XmlUtility.WriteElementString(writer, "PageId", this.PermanentKey);
            }

            //
            // Used to save the status messages but this is not going to reload
            // every session.
            //
            writer.WriteElementString("StatusMessages", string.Empty);

            writer.WriteEndElement();
        }

        #endregion
    }
}
