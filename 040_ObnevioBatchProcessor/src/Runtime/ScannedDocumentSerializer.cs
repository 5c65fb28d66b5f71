using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Converts XML to a Document
    /// </summary>
    public class ScannedDocumentSerializer
    {
        /// <summary>
        /// Converts XML to a Document object
        /// </summary>
        /// <param name="reader">XmlReader placed at the beginning of document information</param>
        /// <param name="docClass">Output Document Class (if specified)</param>
        /// <returns></returns>
        public Document DeserializeDocument (XmlReader reader, out DocumentClass docClass)
        {
            // Expects a Document element with optional DocumentClass and Name attributes. When the
            // class name is unknown, a plain Document is built.
            reader.ReadToFollowing("Document");
            string className = reader.GetAttribute("DocumentClass");
            docClass = BPManager.Instance.CurrentSession.ClassManager[className];
            
            Document doc = null;
            if (docClass == null)
                doc = new Document();
            else
                doc = (Document)docClass.CreateDocument();

            doc.Name = reader.GetAttribute("Name");

            // The search has no scope limit but stops at the first DocumentProperties or Page
            // element. If the document has neither, it could consume a following document's
            // properties, or move to the end of the input.
            while (reader.Read() && !(reader.NodeType == XmlNodeType.Element
                && (reader.Name == "DocumentProperties" || reader.Name == "Page")))
            {
            }
            if (reader.Name == "DocumentProperties")
            {
                reader.ReadToDescendant("DocumentProperty");
                string name, val;
                // ReadElementContentAsString advances past the element. The loop therefore ends at
                // the first sibling that is not a DocumentProperty, and properties with the same
                // name overwrite one another.
                while (reader.Name == "DocumentProperty")
                {
                    name = reader.GetAttribute("Name");
                    val = reader.ReadElementContentAsString();
                    doc.DocumentProperties[name] = val;
                }
            }

            // Every later Page element in the reader is added, so the reader should hold just one
            // document. Each page's file name is taken from the next ImageFile element.
            while ((reader.NodeType == XmlNodeType.Element && reader.Name == "Page") || reader.ReadToFollowing("Page"))
            {
                Page page = doc.CreatePage();
                reader.ReadToFollowing("ImageFile");
                page.FileName = reader.ReadElementContentAsString();
                doc.Add(page);
            }

            return doc;
        }

    }
}
