using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// The proxy for the dynamic thresholding process.
    /// </summary>
    [SRDisplayName("DynamicThresholdingProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("DynamicThresholdingIcon")]
    [System.ComponentModel.DesignerCategory("process")]
    public class DynamicThresholdingPagedProcessProxy : DynamicThresholdingProcessProxy, IPageRange
    {
        #region Fields

        private string pageRange;

        #endregion

        #region Public API

        /// <summary>
        /// Gets or sets the page range expression.
        /// </summary>
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [Sortable(2)]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text")]
        public string PageRange
        {
            get { return pageRange; }

            set
            {
                if (pageRange != value)
                {
                    string old = pageRange;
                    pageRange = value;

                    OnPropertyChanged("PageRange", old, value);
                }
            }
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

            // PageRange comes after every element the thresholding base reads, matching the write
            // order below.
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

            // A null PageRange still writes an empty element, which reads back as an empty string.
            writer.WriteElementString("PageRange", PageRange);
        }

        /// <summary>
        /// Gets a list of the names of the publicly exposed object properties.
        /// </summary>
        /// <returns>The list of property names.</returns>
        public override List<string> GetPropertyNames()
        {
            List<string> names = base.GetPropertyNames();
            names.Add("PageRange");

            return names;
        }

        /// <summary>
        /// Gets the value for the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The value of the specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == "PageRange")
            {
                return this.PageRange;
            }

            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Sets the value of the specified property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="value">The value of the property.</param>
        public override void SetProperty(string propertyName, object value)
        {
            // The base also receives PageRange after it is handled here.
            if (propertyName == "PageRange")
            {
                this.PageRange = (string)value;
            }

            base.SetProperty(propertyName, value);
        }

        /// <summary>
        /// RegionType is answered by the base GetProperty, so it is given the same display name as
        /// the Region property.
        /// </summary>
        public override string GetPropertyDisplayName(string propertyName)
        {
            // Any other name falls through to the base for its display name.
            if (propertyName == "RegionType")
            {
                return Resources.ThresholdingRegionDisplayName;
            }

            return base.GetPropertyDisplayName(propertyName);
        }

        #endregion
    }
}
