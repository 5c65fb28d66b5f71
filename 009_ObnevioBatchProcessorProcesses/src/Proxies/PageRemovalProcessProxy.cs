/*
 * Drives a page-removal step through the "BPPageFixClient91.PageRemoval" component, using one
 * setting that pairs a RemovalCriteria with two integers. The first integer is a page number and
 * the second is a size threshold. Session XML keeps both numbers whichever criterion is chosen, so
 * switching criteria does not lose the other value. Publishing splits the pair. The page range
 * gets the page number only under PageNumber, and the Threshold property gets the size only under
 * PageSize; under PageNumber the threshold is sent as 0.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("PageRemovalProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("PageRemovalIcon")]
    [SRDescription("PageRemovalProcessDesc")]
    [SRBeforeProcessImage("PageRemovalBeforeImage")]
    [SRAfterProcessImage("PageRemovalAfterImage")]
    [System.ComponentModel.DesignerCategory("process")]
    public class PageRemovalProcessProxy : ProcessProxy
    {
        // Backing store
        private EnumWithData<RemovalCriteria, Pair<int, int>> pageRemovalCriteria;

        public PageRemovalProcessProxy()
            : base("BPPageFixClient91.PageRemoval")
        {
            // Default is removal by page number, with page 1 and a size value of 3000 stored
            // alongside.
            pageRemovalCriteria = new EnumWithData<RemovalCriteria, Pair<int, int>>(
                RemovalCriteria.PageNumber, new Pair<int, int>(1, 3000));
        }

        [Sortable(2)]
        [SRDisplayName("PageRemovalCriteriaDisplayName")]
        [SRInstructions("PageRemovalCriteriaInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRemovalCriteriaEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRemovalCriteria_Title", "PageRemovalCriteria_Text")]
        public EnumWithData<RemovalCriteria, Pair<int, int>> PageRemovalCriteria
        {
            get { return pageRemovalCriteria; }
            set
            {
                if (pageRemovalCriteria != value)
                {
                    EnumWithData<RemovalCriteria, Pair<int, int>> oldValue = pageRemovalCriteria;
                    pageRemovalCriteria = value;
                    OnPropertyChanged("PageRemovalCriteria", oldValue, value);
                }
            }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // The three child elements must appear in the order Criteria, PageCriteria,
            // SizeCriteria, which is the order OnWriteSessionXmlProperties writes them.
            reader.ReadStartElement("PageRemovalCriteria");
            // Enum.Parse throws an ArgumentException on a name it does not recognise, and
            // int.Parse below throws a FormatException on non-numeric text.
            RemovalCriteria criteria = (RemovalCriteria)Enum.Parse(typeof(RemovalCriteria), reader.ReadElementString("Criteria"));
            int pageCriteria = int.Parse(reader.ReadElementString("PageCriteria"));
            int sizeCriteria = int.Parse(reader.ReadElementString("SizeCriteria"));
            // A new value is built and assigned through the property, so the change notification
            // fires with the previous criteria as the old value.
            PageRemovalCriteria = new EnumWithData<RemovalCriteria, Pair<int, int>>(criteria, new Pair<int, int>(pageCriteria, sizeCriteria));
            reader.ReadEndElement();
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            writer.WriteStartElement("PageRemovalCriteria");
            // The criterion is stored by the name AttributeHelper.GetEnumName returns for it; the
            // other two elements hold plain integer strings.
            writer.WriteElementString("Criteria", Obnevio.AttributeHelper.GetEnumName(typeof(RemovalCriteria), PageRemovalCriteria.EnumValue));
            writer.WriteElementString("PageCriteria", PageRemovalCriteria.EnumData.First.ToString());
            writer.WriteElementString("SizeCriteria", PageRemovalCriteria.EnumData.Second.ToString());
            writer.WriteEndElement();
        }

        protected override void OnPublishPageRange(XmlWriter writer)
        {
            // Example: PageNumber with First = 5 writes Range="5". Any other criterion leaves
            // range at string.Empty.
            writer.WriteStartElement("PageRange");
            string range = string.Empty;
            if(PageRemovalCriteria.EnumValue == RemovalCriteria.PageNumber) 
            {
                range = PageRemovalCriteria.EnumData.First.ToString();
            }
            writer.WriteAttributeString("Range", range);
            writer.WriteEndElement();
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Example: PageSize with Second = 3000 publishes Threshold 3000, while PageNumber
            // publishes 0 even though a size value is still stored.
            int size = 0;
            if(PageRemovalCriteria.EnumValue == RemovalCriteria.PageSize)
            {
                size = PageRemovalCriteria.EnumData.Second;
            }

            // write CIS properties
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 1);

            // Only one property is published, matching the count of 1 passed to the start element.
            BPPropertyBagHelper.WritePropertyElement(writer, "Threshold", size);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        public override List<string> GetPropertyNames()
        {
            List<string> list = base.GetPropertyNames();
            list.Add("PageRemovalCriteria");
            return list;
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == "PageRemovalCriteria")
            {
                return PageRemovalCriteria;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "PageRemovalCriteria")
            {
                // The value must be an EnumWithData of exactly this type parameter pair, or the
                // cast throws InvalidCastException; the base SetProperty is still called
                // afterwards.
                PageRemovalCriteria = (EnumWithData<RemovalCriteria, Pair<int, int>>)value;
            }
            base.SetProperty(propertyName, value);
        }
    }
}
