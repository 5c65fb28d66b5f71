using System;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Processes.Proxies;
using Xunit;

namespace Obnevio.BatchProcessor.Processes.Tests
{
    public class RotateProcessProxyTests
    {
        [Fact]
        public void AutomaticRotationUsesTheAutoRotateEngineAndIsKeptInTheSession()
        {
            RotateProcessProxy rotate = new RotateProcessProxy();
            rotate.Rotation = Rotation.Clockwise90;
            // A fixed rotation uses the page-fix engine.
            Assert.Equal("BPPageFixClient91.Rotate", rotate.ProgId);

            rotate.Rotation = Rotation.Automatic;
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
                ((ISessionXmlSerialize)rotate).WriteXml(writer, null);
            RotateProcessProxy read = new RotateProcessProxy();
            // The reader starts at another rotation, so the assertions show that the XML sets
            // Rotation and that ProgId follows it.
            read.Rotation = Rotation.Clockwise90;
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                // Puts the reader on the root element before ReadXml.
                reader.MoveToContent();
                ((ISessionXmlSerialize)read).ReadXml(reader, new Version(10, 0), null);
            }

            Assert.Equal(Rotation.Automatic, read.Rotation);
            Assert.Equal("BPAutoRotateClient.BPProcessEx", read.ProgId);
        }
    }
}
