using System;
using System.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// Represents a <see cref="ProcessProxy"/> for use with the BorderRemoval Component.
    /// </summary>
    [SRDisplayName(nameof(Resources.BorderRemovalProcessDisplayName))]
    [SRCategory(nameof(Resources.EnhancementsCategory))]
    [SRBitmap(nameof(Resources.BorderRemovalIcon))]
    [DesignerCategory("process")]
    public class BorderRemovalPagedProcessProxy : BorderRemovalProcessProxy, IPageRange
    {
        #region Variables

        /// <summary>
        /// Null until set or loaded; no default is assigned.
        /// </summary>
        private string pageRange;

        #endregion
        #region Edit Panel Proxies

        /// <summary>
        /// Gets or sets the page range used by this process.
        /// </summary>
        [Sortable(2)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text")]
        public string PageRange
        {
            get { return pageRange; }
            set
            {
                // String comparison is by value, so assigning an equal string raises no change
                // notification.
                if (pageRange != value)
                {
                    var oldValue = pageRange;
                    pageRange = value;
                    OnPropertyChanged(nameof(PageRange), oldValue, value);
                }
            }
        }

        #endregion

        /// <summary>
        /// OnReadSessionXmlProperties is called by ReadSessionXml.
        /// </summary>
        /// <param name="reader">The XmlReader from which to read.</param>
        /// <param name="version">The version of the data.</param>
        /// <param name="provider">This xml satellite's associated <see cref="IServiceProvider"/>.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Read the base class...
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Read after all base elements, so it must stay last, mirroring the write order.
            PageRange = reader.ReadElementString(nameof(PageRange));
        }

        /// <summary>
        /// OnWriteSessionXmlProperties is called by WriteSessionXml.
        /// </summary>
        /// <param name="writer">The XmlWriter to which to write.</param>
        /// <param name="provider">This xml satellite's associated <see cref="IServiceProvider"/>.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Call the base...
            base.OnWriteSessionXmlProperties(writer, provider);

            // Write the properties...
            writer.WriteElementString(nameof(PageRange), PageRange);
        }

        /// <summary>
        /// Retrieves a list of all available property names.
        /// </summary>
        /// <returns>The list of all available property names.</returns>
        public override System.Collections.Generic.List<string> GetPropertyNames()
        {
            var names = base.GetPropertyNames();
            // Appended after the base names, so the page range follows the border settings in the
            // list.
            names.Add(nameof(PageRange));
            return names;
        }

        /// <summary>
        /// Gets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve.</param>
        /// <returns>The specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == nameof(PageRange))
                return PageRange;

            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Sets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to set.</param>
        /// <param name="value">The value of the property to set.</param>
        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == nameof(PageRange))
                PageRange = (string)value;

            // Forwarded to the base even when handled here, so the base can act on every property
            // set.
            base.SetProperty(propertyName, value);
        }
    }
}
