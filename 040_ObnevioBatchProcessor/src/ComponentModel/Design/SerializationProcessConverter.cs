/*
 * Converts a session item into a process of another type by round-tripping it through XML: the
 * source writes itself with WriteXml, and a fresh instance of the held process type reads that XML
 * back. CanConvertTo checks the held type and the category flags given at construction, and
 * ConvertTo does not repeat these checks.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Serialization;
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class SerializationProcessConverter : ProcessTypeConverter
    {
        private Type type;
        private ProcessCategoryTypes sourceTypes;
        private ProcessCategoryTypes targetTypes;


        public SerializationProcessConverter(ProcessCategoryTypes sourceTypes, ProcessCategoryTypes targetTypes, string typeString)
        {
            this.type = Obnevio.TypeGetter.GetType(typeString);
            this.sourceTypes = sourceTypes;
            this.targetTypes = targetTypes;
        }

        public SerializationProcessConverter(ProcessCategoryTypes sourceTypes, ProcessCategoryTypes targetTypes, Type processType)
        {
            this.type = processType;
            this.sourceTypes = sourceTypes;
            this.targetTypes = targetTypes;
        }

        public override bool CanConvertTo(ProcessCategoryTypes sourceType, ProcessCategoryTypes targetType)
        {
            // Each requested category must lie wholly inside its allowed mask. With allowed
            // sources A|B, a request for A passes, while a request for A|C fails because the C bit
            // is missing.
            return (type != null && (sourceTypes & sourceType) == sourceType && (targetTypes & targetType) == targetType);
        }

        public override ProcessProxy ConvertTo(ISessionItem sourceItem, ProcessCategoryTypes targetType)
        {
            Obnevio.Serialization.ILfSerializable sSource = sourceItem as Obnevio.Serialization.ILfSerializable;

            StringBuilder sbSource = new StringBuilder();

            using (StringWriter sw = new StringWriter(sbSource))
            {
                using (XmlTextWriter xw = new XmlTextWriter(sw))
                {
                    xw.Formatting = Formatting.Indented;
                    sSource.WriteXml(xw, null);
                }
            }

            // XML parsing turns literal carriage returns into line feeds, so they are written as
            // character references to survive into the text the target reads.
            sbSource.Replace("\r", "&#xD;");

            using (StringReader sr = new StringReader(sbSource.ToString()))
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings(); //this xmlReader is for reading the serialized object
                xmlReaderSettings.IgnoreComments = true;
                xmlReaderSettings.IgnoreProcessingInstructions = true;
                xmlReaderSettings.IgnoreWhitespace = true;

                using (XmlReader xmlReader = XmlReader.Create(sr, xmlReaderSettings))
                {
                    // ReadXml is handed a reader positioned on the root element, so the reader is
                    // first moved from its initial state to that element.
                    while (xmlReader.NodeType != XmlNodeType.Element)
                        xmlReader.Read();

                    ILfSerializable sTarget = (ILfSerializable)Activator.CreateInstance(type);
                    sTarget.ReadXml(xmlReader, null, null);
                    var processProxy = sTarget as ProcessProxy;

                    // Processes converted into identifications or pre-processes lose any page
                    // range the source carried.
                    if ((targetType == ProcessCategoryTypes.Identifications || targetType == ProcessCategoryTypes.PreProcesses))
                    {
                        if (processProxy is PagedProcessProxy)
                        {
                            ((PagedProcessProxy)processProxy).PageRange = string.Empty;
                        }
                    }

                    return processProxy;
                }
            }
        }
    }
}
