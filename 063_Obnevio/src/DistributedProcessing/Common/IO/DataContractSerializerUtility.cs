namespace Obnevio.DistributedProcessing.Common.IO
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Data contract (de)serialization to and from XML text, for the record files.
    /// </summary>
    public static class DataContractSerializerUtility
    {
        public static T Deserialize<T>(string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        /// <summary>
        /// The object as an XML fragment without declaration, its root element named after the
        /// type's data contract, so it can be written raw into a record file and read back by
        /// Deserialize.
        /// </summary>
        public static string SerializeWithoutPrefix<T>(T obj)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, obj);
            }
            return builder.ToString();
        }
    }
}
