using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;


namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// This process inspects section(s) of the E-Document or Image to determine the contents of the document.  
    /// Regular expression patterns are used to locate field values from the document text 
    /// and then used to route the document. 
    /// </summary>
    [SRDisplayName("PatternMatchingProcessDisplayName")]
    [SRDescription("PatternMatchingProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("PatternMatchingIcon")]
    [DesignerCategory("process")]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.PostProcess, typeof(PatternMatchingProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.Identification, typeof(PatternMatchingIdentificationProcessProxy))]
    public sealed class PatternMatchingPagedProcessProxy : PatternMatchingProcessProxy, IPageRange
    {
        /// <summary>
        /// New paged instances start on page "1". This base constructor is the parameterless one
        /// and inherits the pattern process ID.
        /// </summary>
        public PatternMatchingPagedProcessProxy()
        {
            this.PageRange = "1";
        }

        /// <summary>
        /// Overridden to make PageRange visible and editable in the panel. The value itself is
        /// stored by the base class.
        /// </summary>
        [Sortable(1)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text",1)]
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
