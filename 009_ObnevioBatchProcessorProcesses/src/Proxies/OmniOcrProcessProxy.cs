/*
 * Configures an OCR step that runs through the "BPOCRClient.BPProcessEx" component and publishes
 * its settings as a four-entry property bag: language, decolumnize, auto-orientation and
 * optimization. The supported-language table is read once per type and shared by every instance. A
 * paged subclass adds a PageRange string. PageRange is stored in session XML right after the base
 * class's elements and is read back in that same position. It is also reachable by name through
 * GetProperty and SetProperty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("OmniOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("OcrIcon")]
    [OcrProcess(OcrType.Omnipage)]
    [SRDescription("OmniOCRProcessDesc")]
    [SRBeforeProcessImage("OmniOCRBeforeImage")]
    [SRAfterProcessImage("OmniOCRAfterImage")]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    public class OmniOcrProcessProxy : OCRProcessProxy
    {
        /// <summary>
        /// Filled once by the static constructor and shared across all instances;
        /// SupportedLanguages hands out this same dictionary rather than a copy.
        /// </summary>
        private static Dictionary<string, string> OmniLanguages;

        static OmniOcrProcessProxy()
        {
            // A static constructor runs once, before the type is first used, so the language table
            // is read once no matter how many proxies are created.
            OmniLanguages = OCRProcessProxy.ReadSupportedLanguages("Obnevio.BatchProcessor.Processes.OmniLanguages");            
        }
       
        public OmniOcrProcessProxy()
            : base("BPOCRClient.BPProcessEx")
        {
            // Defaults for a new proxy: English, balanced optimization, and both decolumnizing and
            // auto-rotation turned off.
            CurrentLanguage = Obnevio.BatchProcessor.Processes.OmniLanguages.English;
            OcrOptimization = OcrOptimization.Balanced;
            Decolumnize = false;
            AutoRotate = false;
        }

        [System.ComponentModel.Browsable(false)]
        public override Dictionary<string, string> SupportedLanguages { get { return OmniLanguages; } }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // The count passed here equals the number of property elements written before the end
            // element.
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 4);
            // When no language is selected, the literal "English" is published in place of a
            // language value.
            BPPropertyBagHelper.WritePropertyElement(writer, "Language", Language != null ? Language.Value : "English");
            BPPropertyBagHelper.WritePropertyElement(writer, "Decolumnize", Decolumnize);
            BPPropertyBagHelper.WritePropertyElement(writer, "AutoOrientation", AutoRotate);
            // The optimization enum is published as its underlying integer.
            BPPropertyBagHelper.WritePropertyElement(writer, "Optimization", (int)OcrOptimization);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }
    }

    [SRDisplayName("OmniOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("OcrIcon")]
    [System.ComponentModel.DesignerCategory("process")]
    public class OmniOcrPagedProcessProxy : OmniOcrProcessProxy, IPageRange
    {
        private string pageRange;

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
                if (pageRange != value)
                {
                    string oldValue = pageRange;
                    pageRange = value;
                    OnPropertyChanged("PageRange", oldValue, value);
                }
            }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // Runs after the base read so the reader sits on the PageRange element the writer
            // emitted last; ReadElementString throws an XmlException if the next element has a
            // different name.
            PageRange = reader.ReadElementString("PageRange");
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            writer.WriteElementString("PageRange", PageRange);
        }

        public override List<string> GetPropertyNames()
        {
            List<string> list = base.GetPropertyNames();
            list.Add("PageRange");
            return list;
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == "PageRange")
            {
                return PageRange;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "PageRange")
            {
                // The cast requires a string or null. After this branch, the call still passes
                // through to the base SetProperty.
                PageRange = (string)value;
            }
            base.SetProperty(propertyName, value);
        }
    }
}
