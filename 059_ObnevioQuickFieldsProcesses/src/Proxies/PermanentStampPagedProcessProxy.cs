/*
 * Runs the permanent stamp process on selected pages: it adds a page range, starting at page 1,
 * that is shown and edited in the designer, and is marked for conversion to
 * PermanentStampProcessProxy between the paged and post-process categories.
 */
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// This process will stamp text or image on top of the image with specified
    /// color, location, etc.
    /// </summary>
    [SRDisplayName("PermanentStampProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("PermanentStampProcessDesc")]
    [SRBitmap("PermanentStampIcon")]
    [DesignerCategory("process")]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.PostProcess, typeof(PermanentStampProcessProxy))]
    public sealed class PermanentStampPagedProcessProxy : PermanentStampProcessProxy, IPageRange
    {
        #region Constructor

        public PermanentStampPagedProcessProxy()
        {
            // A new instance covers only the first page until the range is edited.
            this.PageRange = "1";
        }

        #endregion

        #region Properties

        /// <summary>
        /// The override only adds designer attributes and passes values straight through to the
        /// base property.
        /// </summary>
        [Sortable(2)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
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

        #endregion
    }
}
