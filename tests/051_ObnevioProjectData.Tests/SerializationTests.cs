using System.IO;
using System.Xml;
using Obnevio.Project.Data.Design;
using Xunit;

namespace Obnevio.Project.Data.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// The written element sits inside Saved and is followed by an After sibling. A reader left
        /// on After proves ReadXml consumed exactly its own element.
        /// </summary>
        private static string Write(System.Action<XmlWriter> write)
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Saved");
                write(writer);
                writer.WriteElementString("After", "x");
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// The reader is left on the first child of Saved, where ReadXml expects to start.
        /// </summary>
        private static XmlReader ReaderOnFirstChild(string xml)
        {
            XmlReader reader = XmlReader.Create(new StringReader(xml));
            reader.MoveToContent();
            reader.Read();
            return reader;
        }

        [Fact]
        public void AConnectionStringSourceSavedBeforeItsStringIsTypedLoadsBack()
        {
            SourceInformation source = new SourceInformation();
            // This is a connection-string source saved while its string is still empty. It must
            // load back without failing.
            source.DsnSource = DataSourceType.None;
            string xml = Write(w => source.WriteXml(w, null));

            SourceInformation loaded = new SourceInformation();
            XmlReader reader = ReaderOnFirstChild(xml);
            loaded.ReadXml(reader, null, null);
            Assert.Equal(DataSourceType.None, loaded.DsnSource);
            Assert.Equal("After", reader.Name);
        }

        [Fact]
        public void AStoredProcedureWithParametersLoadsBack()
        {
            StoredProcedure procedure = new StoredProcedure();
            procedure.Name = "find_people";
            // Paramenters is the property name as it stands.
            procedure.Paramenters = new StoredProcedureParameterCollection();
            procedure.Paramenters.Add(new StoredProcedureParameter { Name = "city", Value = "Berlin", DataType = typeof(string), ParaType = StoredProcedureParameter.ParameterType.In });
            string xml = Write(w => procedure.WriteXml(w, null));

            StoredProcedure loaded = new StoredProcedure();
            XmlReader reader = ReaderOnFirstChild(xml);
            loaded.ReadXml(reader, null, null);
            Assert.Equal("find_people", loaded.Name);
            Assert.Equal("Berlin", Assert.Single(loaded.Paramenters).Value);
            Assert.Equal("After", reader.Name);
        }
    }
}
