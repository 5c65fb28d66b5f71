using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// Provides an edit control for specifying barcode zones and the barcode reading parameters of those zones.
	/// </summary>
	public partial class BarcodeZonesEditControl : MultiRegionEditControl
	{
		/// <summary>
		/// The base receives the barcode zone instruction text; this class adds nothing else.
		/// </summary>
		public BarcodeZonesEditControl()
			: base(Resources.BarcodeZoneInstructions)
		{
			InitializeComponent();
		}
	}
}
