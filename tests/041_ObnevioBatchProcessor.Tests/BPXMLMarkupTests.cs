using System;
using System.IO;
using System.Runtime.InteropServices;
using Obnevio.BatchProcessor.Utils102;
using Xunit;

namespace Obnevio.BatchProcessor.Utils.Tests
{
    public class BPXMLMarkupTests
    {
        [Fact]
        public void MarkupSavedToAFileIsReadBackAndIsNotOverwritten()
        {
            // A new file name on every run, so a file left by an earlier run can't trigger the
            // no-overwrite error before the final check.
            string file = Path.Combine(Path.GetTempPath(), "markup-" + Guid.NewGuid().ToString("N") + ".xml");
            BPXMLMarkup writer = new BPXMLMarkup();
            writer.Create();
            writer.WriteStartElement("Process", "");
            writer.WriteAttribute("Name", "Deskew");
            writer.WriteStartElement("Angle", "2.5");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.SaveAs(file);

            BPXMLMarkup reader = new BPXMLMarkup();
            reader.OpenFile(file);
            Assert.True(reader.FindElement("Process"));
            Assert.Equal("Deskew", reader.ReadAttribute("Name"));
            Assert.True(reader.FindElement("Angle"));
            Assert.Equal("2.5", reader.ReadData());

            // A second SaveAs to a path that now exists must throw rather than replace the file.
            // The reader above has already seen the first content.
            COMException exists = Assert.Throws<COMException>(() => writer.SaveAs(file));
            Assert.Equal("Unable to save file because another file already exists with that file name and directory.", exists.Message);
        }

        [Fact]
        public void LoadedMarkupWithADeclarationIsSavedAsAFileThatReadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "markup-" + Guid.NewGuid().ToString("N") + ".xml");
            BPXMLMarkup markup = new BPXMLMarkup();
            // The markup carries its own XML declaration, and the saved file must still open and
            // be searchable.
            markup.SetDocument("<?xml version=\"1.0\" encoding=\"utf-8\"?><Process Name=\"Deskew\" />");
            markup.SaveAs(file);

            BPXMLMarkup reader = new BPXMLMarkup();
            reader.OpenFile(file);
            Assert.True(reader.FindElement("Process"));
            Assert.Equal("Deskew", reader.ReadAttribute("Name"));
        }
    }
}
