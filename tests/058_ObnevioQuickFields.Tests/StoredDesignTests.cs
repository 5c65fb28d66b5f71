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
            ZoomField zoomField = new ZoomField("Invoice Number");

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                zoomField.WriteXml(writer, null);
            }

            ZoomField read = new ZoomField();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                read.ReadXml(reader, null, null);
            }
            Assert.Equal("Invoice Number", read.FieldName);
        }
    }
}
