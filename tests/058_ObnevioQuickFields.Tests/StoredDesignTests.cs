using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    public class StoredDesignTests
    {
        [Fact]
        public void AZoomFieldMadeForAFieldKeepsItsFieldNameWhenSavedAndRead()
        {
            // The field name given to the constructor must survive the round trip through WriteXml
            // and ReadXml.
            ZoomField zoomField = new ZoomField("Invoice Number");

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                zoomField.WriteXml(writer, null);
            }

            ZoomField read = new ZoomField();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                // MoveToContent puts the reader on the zoom field's element, where ReadXml starts.
                reader.MoveToContent();
                read.ReadXml(reader, null, null);
            }
            Assert.Equal("Invoice Number", read.FieldName);
        }

        [Fact]
        public void APublishedDocumentWhosePagesCarryPageIdsReadsBackAllItsPages()
        {
            // as Publish writes it (no indentation): each page's PageId follows its files and tokens
            string page = "<Page><ImageFile>{0}.tif</ImageFile><TextFile /><LocationFile /><AnnotationFile /><TokenManager /><PageId>{1}</PageId></Page>";
            string xml = "<Document Name=\"Invoice\" Electronic=\"False\" Identified=\"True\" Invalid=\"False\" DocumentClassId=\"1\">" +
                "<ElectronicFile /><DocumentProperties><Folder><Path>Scans</Path><Tags Count=\"0\" /><Fields Count=\"0\" /></Folder>" +
                "<Volume Id=\"1\">DEFAULT</Volume><Tags Count=\"0\" /><Fields /><Template Id=\"-1\" /><AdditionalFields /><Comment />" +
                "</DocumentProperties><PropertyBag /><TokenManager /><StatusMessages /><Pages>" +
                string.Format(page, "first", 41) + string.Format(page, "second", 42) + "</Pages></Document>";

            QFDocument document = QFDocument.CreateFromPublishedXml(xml);

            // The document enumerates its pages in the order they were published.
            Page[] pages = ((IEnumerable<Page>)document).ToArray();
            Assert.Equal(new[] { "first.tif", "second.tif" }, pages.Select(p => p.ImageFile));
            // PermanentKey comes from each page's PageId, 41 and 42, even though PageId sits after
            // the page's files and tokens.
            Assert.Equal(new[] { 41, 42 }, pages.Select(p => p.PermanentKey));
        }
    }
}
