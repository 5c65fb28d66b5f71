using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// What a PDF master form keeps besides its file: its fields, field groups and the file's
    /// password, written with the session as a PDFProperties element.
    /// </summary>
    public class PDFProperties
    {
        private PDFFieldProxyCollection pdfFields = new PDFFieldProxyCollection();
        private List<PDFFieldGroup> pdfGroups = new List<PDFFieldGroup>();

        public PDFFieldProxyCollection PDFFields
        {
            get { return pdfFields; }
            // Null is stored as an empty collection, so WriteXml never meets null.
            set { pdfFields = value ?? new PDFFieldProxyCollection(); }
        }

        public List<PDFFieldGroup> PDFGroups
        {
            get { return pdfGroups; }
            set { pdfGroups = value ?? new List<PDFFieldGroup>(); }
        }

        public SecureString Password { get; set; }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("PDFProperties");
            writer.WriteStartElement("Fields");
            foreach (PDFFieldProxy field in pdfFields)
                field.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Groups");
            foreach (PDFFieldGroup group in pdfGroups)
                group.WriteXml(writer);
            writer.WriteEndElement();
            // The Password element is written only when a password is set; ReadXml leaves Password
            // null when the element is absent.
            if (Password != null)
            {
                writer.WriteStartElement("Password");
                Password.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads what WriteXml wrote and moves past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Reset first, so a second read replaces the content instead of adding to it.
            pdfFields = new PDFFieldProxyCollection();
            pdfGroups = new List<PDFFieldGroup>();
            Password = null;
            reader.MoveToContent();
            // An empty PDFProperties element has no end tag; Read moves past it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement("PDFProperties");
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                // Taken before ReadStartElement, which moves past the start tag.
                bool empty = reader.IsEmptyElement;
                string name = reader.Name;
                if (name == "Password")
                {
                    reader.ReadStartElement();
                    reader.MoveToContent();
                    Password = new SecureString();
                    Password.ReadXml(reader);
                    reader.MoveToContent();
                    reader.ReadEndElement();
                    continue;
                }
                if (name != "Fields" && name != "Groups")
                {
                    // Unknown elements are skipped whole, so they do not stop the read.
                    reader.Skip();
                    continue;
                }
                reader.ReadStartElement();
                // An empty Fields or Groups element has no end tag to read.
                if (empty)
                    continue;
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    // Each ReadXml must move past its own element, or this loop never advances.
                    if (name == "Fields")
                        pdfFields.Add(PDFFieldProxy.ReadXml(reader));
                    else
                        pdfGroups.Add(PDFFieldGroup.ReadXml(reader));
                }
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }
    }
}
