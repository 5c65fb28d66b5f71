/*
 * Extends the Custom process proxy with a browsable, editable page range that starts at "1". The
 * override only forwards to the base property, which lets the page-range edit control, sort order
 * and help attributes be attached to it.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using System.ComponentModel;
using System.Drawing.Design;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// Proxy for the Custom process, including a page range
	/// </summary>
	[SRDisplayName("CustomProcessDisplayName"),
	SRCategory("ProcessesCategory"),
	SRDescription("CustomProcessDesc"),
	SRBitmap("CustomProcessIcon"),
	SerializationProcessConverter(ProcessCategoryTypes.ProxyProcess,
	  ProcessCategoryTypes.HostProcess, typeof(CustomProcessProxy))]
	public class CustomPagedProcessProxy : CustomProcessProxy, IPageRange
	{
		public CustomPagedProcessProxy()
		{
			// Every new instance starts with page range "1", assigned through the overriding
			// property, which hands it to the base.
			this.PageRange = "1";
		}

		#region Properties

		/// <summary>
		/// Gets or sets the page range of a process.
		/// </summary>
		[Sortable(1),
		SRDisplayName("PageRangeDisplayName"),
		SRInstructions("PageRangeInstructions"),
		EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true),
		HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1),
		Browsable(true)]
		public override string PageRange
		{

			get
			{
				return base.PageRange;
			}
			// The setter does no checking of its own; whatever the edit control supplies reaches
			// the base implementation unchanged.
			set
			{
				base.PageRange = value;
			}
		}

		#endregion
	}
}
