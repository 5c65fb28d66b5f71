/*
 * Turns the zone OCR process into a paged variant that carries a page range, shown with its own
 * editor, help and sort order. Converters map it to the preprocess and identification variants.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("OmniZoneOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("OmniZoneOCRProcessDesc")]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.Preprocess, typeof(OmniZoneOcrProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.Identification, typeof(OmniZoneOcrIdentificationProcessProxy))]
    public sealed class OmniZoneOcrPagedProcessProxy : OmniZoneOcrProcessProxy, IPageRange
    {
        #region Constructor(s)

        public OmniZoneOcrPagedProcessProxy()
            : base()
        {
            // New instances start with the range text "1", replacing whatever the base set.
            this.PageRange = "1";
        }
        #endregion //Constructor(s)

        #region Properties

        /// <summary>
        /// Overridden only to add attributes and make the range browsable; the value is stored in
        /// the base.
        /// </summary>
        [Sortable(10)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions=true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [Browsable(true)]
        public override string PageRange
        {
            get { return base.PageRange; }
            set { base.PageRange = value; }
        }

        #endregion // Properties
    }
}
