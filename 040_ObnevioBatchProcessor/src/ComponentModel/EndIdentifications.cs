/*
 * A process list shown in the designer as an admin item and restricted to identification
 * processes, which publishes its processes for the engine inside nested Processes and ProcessGroup
 * elements. Publish hands each proxy to the virtual PublishConditionalIdentification, so a
 * subclass can change how a single process is written without changing the wrapper.
 */
using System;
using Obnevio.ComponentModel;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [BPItem(AdminItem = true)]
    [SRDisplayName("EndIdentificationsDisplayName")]
    [SRBitmap("EndIdentifications")]
    [Designer(typeof(EndIdentificationsDesigner), typeof(BPItemDesigner))]
    public class EndIdentifications : ProcessList
    {
        #region Constructors
        public EndIdentifications() :
            base("EndProcesses") { }
        #endregion
        #region Properties

        /// <summary>
        /// Hidden from both the item designer and the property grid; the value is fixed for this
        /// list.
        /// </summary>
        [DesignerVisible(false)]
        [Browsable(false)]
        public override ProcessCategoryTypes SupportedProcessTypes  => ProcessCategoryTypes.Identifications;


        #endregion

        /// <summary>
        /// Writes the list's processes for the engine, each one through
        /// <see cref="PublishConditionalIdentification"/>.
        /// </summary>
        public override void Publish(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // An empty list writes nothing at all, not even the empty wrapper elements.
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
