/*
 * Defines the paged form of the fixed annotation proxy, which adds a page range exposed through
 * IPageRange and inherits all annotation, zone and serialization behaviour from
 * FixedAnnotationProcessProxy. The SerializationProcessConverter attributes on this class and its
 * base name each other, pairing the two types for conversion in opposite directions. The PageRange
 * override adds no logic of its own: it re-declares the inherited property so it carries the page
 * range edit control, help text, sort order and Browsable(true).
 */
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor.ComponentModel.Design;
using ProcessCategoryTypes = Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// FixedAnnotation Paged Process Proxy.
    /// </summary>
    [SRDisplayName("FixedAnnotationProcessDisplayName")]
    [SRDescription("FixedAnnotationProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("FixedAnnotationIcon")]
    [SerializationProcessConverter((ProcessCategoryTypes)2, (ProcessCategoryTypes)1, typeof(FixedAnnotationProcessProxy))]
    public sealed class FixedAnnotationPagedProcessProxy : FixedAnnotationProcessProxy, IPageRange
    {
        /// <summary>
        /// Constructs a new instance of the proxy.
        /// </summary>
        public FixedAnnotationPagedProcessProxy()
        {
            // New instances start with the range "1", so a freshly added process already has a
            // range before the user edits it.
            PageRange = "1";
        }

        /// <summary>
        /// Gets or sets the page range.
        /// </summary>
        /// <value>The page range.</value>
        [Sortable(1)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [Browsable(true)]
        public override string PageRange
        {
            // Both accessors forward to the base property, which holds the value; only the
            // attributes above differ from the inherited member.
            get => base.PageRange;
            set => base.PageRange = value;
        }
    }
}
