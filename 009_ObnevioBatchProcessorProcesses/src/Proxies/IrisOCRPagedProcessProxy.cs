using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Xml;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// The proxy for the iris OCR process.
    /// </summary>
    [SRDisplayName("IrisOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("OcrIcon")]
    [System.ComponentModel.DesignerCategory("process")]
    [DesignerVisible(false)]
    public class IrisOcrPagedProcessProxy : IrisOcrProcessProxy, IPageRange
    {
        #region Fields

        private string pageRange;

        #endregion

        #region Public API

        /// <summary>
        /// Gets or sets the page range number.
        /// </summary>
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [Sortable(2)]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text")]
        public string PageRange
        {
            get { return pageRange; }
            // Unlike the other paged proxies, this setter raises no OnPropertyChanged, so
            // listeners are not told of range edits.
            set { pageRange = value; }
        }

        #endregion

        #region Protected API

        /// <summary>
        /// Reads the additional process definition properties.
        /// </summary>
        /// <param name="provider">Provides supporting services for deserializing session XML.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="version">The version of the data being read.</param>
        protected override void OnReadSessionXmlProperties(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // PageRange is read after all OCR base elements, in the same order as it is written
            // below.
            PageRange = reader.ReadElementString("PageRange");
        }

        /// <summary>
        /// Writes the additional process definition properties.
        /// </summary>
        /// <param name="provider">Provides supporting services for deserializing session XML.</param>
        /// <param name="writer">The XML writer.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            writer.WriteElementString("PageRange", PageRange);
        }

        /// <summary>
        /// Writes the process definition properties to be included in the published XML.
        /// </summary>
        /// <param name="provider">Provides supporting services for serializing publication XML.</param>
        /// <param name="writer">The XML writer.</param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // This override does not call the base, so only the page range is published, as a
            // Range attribute. With a null PageRange the attribute is written with an empty value.
            writer.WriteStartElement("PageRange");
            writer.WriteAttributeString("Range", PageRange);
            writer.WriteEndElement();
        }

        #endregion
    }
}
