/*
 * Presents the auto-find OMR process as a "process" step that runs over a page range. The page
 * range is shown in the property editor and starts as "1" for new instances, while the
 * identification condition is hidden from browsing. Both properties only pass through to the base,
 * and the converter attributes map this form to the identification and preprocess forms.
 */
using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The <see cref="OMRProcessProxy"/> to be used of OMR is to be used in a "process".
    /// </summary>
    [SRDisplayName("AutoFindOMRProcessDisplayName")]
    [Designer(typeof(Obnevio.QuickFields.Processes.Designers.AutoOMRItemDesigner), typeof(BPItemDesigner))]
    [SRCategory("ProcessesCategory")]
    [SRDescription("AutoFindOMRProcessDesc")]
    [SRBitmap("AutoOMRIcon")]
    [DesignerCategory("process")]
    [SerializationProcessConverterAttribute(ProcessCategoryTypes.Process, ProcessCategoryTypes.Identification, typeof(AutoFindOMRIdentificationProcessProxy))]
    [SerializationProcessConverterAttribute(ProcessCategoryTypes.Process, ProcessCategoryTypes.PreProcess, typeof(AutoFindOMRProcessProxy))]
    public sealed class AutoFindOMRPagedProcessProxy : AutoFindOMRProcessProxy, IPageRange
    {
        public AutoFindOMRPagedProcessProxy()
        {
            // Goes through the overriding setter into the base, so a new instance starts with a
            // one-page range.
            this.PageRange = "1";
        }

        [Sortable(1)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [Browsable(true)]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        public override string PageRange
        {
            // Overridden only to attach the page-range edit control and help; the value lives in
            // the base.
            get { return base.PageRange; }
            set { base.PageRange = value; }
        }

        /// <summary>
        /// Hidden from the property grid in this form, though the value can still be read and
        /// written through the base.
        /// </summary>
        [Browsable(false)]
        public override CompositeConditionEx IdentificationCondition
        {
            get { return base.IdentificationCondition; }
            set { base.IdentificationCondition = value; }
        }
    }
}
