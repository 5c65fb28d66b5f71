using System;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides the identifications process list of the Application.
    /// </summary>
    [SRDisplayName("IdentificationsDisplayName")]
    [BPItem(AdminItem=true)]
    [System.ComponentModel.Designer(typeof(Obnevio.BatchProcessor.ComponentModel.Design.IdentificationsDesigner), typeof(BPItemDesigner))]
    [SRBitmap("Identifications")]
    public class Identifications : ProcessList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Identifications"/> class.
        /// </summary>
        public Identifications()
        {
        }

        /// <summary>
        /// Writes the list's processes for the engine, each one through
        /// <see cref="PublishConditionalIdentification"/>.
        /// </summary>
        public override void Publish(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            if (Count > 0)
            {
                writer.WriteStartElement("Processes");
                writer.WriteStartElement("ProcessGroup");
                foreach (ProcessProxy proc in this)
                    PublishConditionalIdentification(proc, writer, provider);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        protected virtual void PublishConditionalIdentification(ProcessProxy proxy, System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            ((IBPPublisher)proxy).Publish(writer, provider);
        }

    }
}
