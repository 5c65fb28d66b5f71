/*
 * Container-level variant of the zone OCR process that adds a browsable PageRange, with its edit
 * control and help, to the shared OCR settings. Its converter attributes pair it with the session
 * and item variants.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("ABBYYZoneOCRProcessDisplayName"), SRDescription("OmniZoneOCRProcessDesc"), SRCategory("ProcessesCategory")]
    [SerializationProcessConverter(ProcessCategoryTypes.Container, ProcessCategoryTypes.Session, typeof(ABBYYZoneOcrProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Container, ProcessCategoryTypes.Item, typeof(ABBYYZoneOcrIdentificationProcessProxy))]
    public sealed class ABBYYZoneOcrPagedProcessProxy : ABBYYZoneOcrProcessProxy, IPageRange
    {
        public ABBYYZoneOcrPagedProcessProxy()
        {
            // Set in the constructor, so a newly created instance has PageRange "1" until the user
            // edits it.
            this.PageRange = "1";
        }

        [Sortable(10)]
        [SRDisplayName("PageRangeDisplayName"), SRInstructions("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [Browsable(true)]
        public override string PageRange
        {
            get
            {
                return base.PageRange;
            }
            set
            {
                base.PageRange = value;
            }
        }
    }
}
