/*
 * Holds the list of pre-processes for a batch session and writes it in two forms: a published XML
 * block, and the list's own XML through the base class. Publish always writes a PreProcesses
 * element. It nests Processes and ProcessGroup only when the list holds a process, and hands each
 * process the same writer in list order. WriteXml and ReadXml call the base list first and then a
 * virtual hook for extra properties, so a subclass must read its properties in the order it writes
 * them. The sample image is created on first access.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Resources;

using Obnevio.Base;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
	[SRDisplayName("PreProcessing_Name")]
    [BPItem(AdminItem=true)]
	[StandardCommandSupport(SupportDelete=false, SupportRename=false, SupportCopy=false, SupportCut=false, SupportPaste=false)]
    [Designer(typeof(Design.PreProcessingDesigner), typeof(BatchProcessor.BPItemDesigner))]
	[SRBitmap("PreProcessing")]
	public class PreProcessing : ProcessList, IBPPublisher, ISessionItem
	{
        SampleImage sampleImage;

        public override Design.ProcessCategoryTypes SupportedProcessTypes => Design.ProcessCategoryTypes.PreProcesses;

        #region ISessionItem Members

        SessionItemType ISessionItem.ItemType
        {
            get { return SessionItemType.PreProcessing; }
        }

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.PreProcessing; }
        }

        #endregion

		#region IBPPublisher Members

		public void Publish(XmlWriter writer, IServiceProvider provider)
		{
			writer.WriteStartElement("PreProcesses");
			// With an empty list the output is an empty PreProcesses element, with no Processes or
			// ProcessGroup inside.
			if (this.Count > 0)
			{
				writer.WriteStartElement("Processes");
				writer.WriteStartElement("ProcessGroup");

				foreach (ProcessProxy process in this)
					((IBPPublisher)process).Publish(writer, provider);

				writer.WriteEndElement(); // End ProcessGroup
				writer.WriteEndElement(); // End Processes
			}

			writer.WriteEndElement(); // End Preprocesses
		}

		protected void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
            
		}

		#endregion

        public override void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            base.WriteXml(writer, provider);
            OnWriteXmlProperties(writer, provider);
        }

        public override void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.ReadXml(reader, version, provider);
            OnReadXmlProperties(reader, version, provider);
        }

        /// <summary>
        /// Writes the list's own properties after its processes; the base list has none.
        /// </summary>
        protected virtual void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Reads the list's own properties after its processes; the base list has none.
        /// </summary>
        protected virtual void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        [DesignerVisible(false)]
        [Browsable(false)]
        public SampleImage SampleImage
        {
            get
            {
                // The image is created on first read, and setting null makes the next read build a
                // fresh one from Sample.tif.
                if (sampleImage == null)
                {
                    sampleImage = new SampleImage("Sample.tif");
                }
                return sampleImage;
            }
            set { sampleImage = value; }
        }
	}
}
