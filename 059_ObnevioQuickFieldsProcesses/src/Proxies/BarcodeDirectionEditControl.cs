/*
 * Offers the barcode-direction choice through its enum-based base control and, on load, attaches
 * image tooltips to the first two child check boxes.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// Provides an edit control for selecting a barcode reading direction.
	/// </summary>
	public partial class BarcodeDirectionEditControl : Obnevio.UI.EditPanel.EditRadioEnumControl
	{
		public BarcodeDirectionEditControl() : base(typeof(BarcodeDirections))
		{
			InitializeComponent();
		}

		Obnevio.UI.ImageToolTip toolTip;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The tooltip follows this control's right-to-left setting and uses the horizontal
			// barcode image's size for every image.
			toolTip = new Obnevio.UI.ImageToolTip(this.RightToLeft == RightToLeft.Yes);
			toolTip.ImageSize = Resources.HorizontalBarcode.Size;
			toolTip.UseConstantWidth = false;

			toolTip.SetToolTip(this.HorizontalCheckBox, string.Empty, Resources.HorizontalBarcode);
			toolTip.SetToolTip(this.VerticalCheckBox, string.Empty, Resources.VerticalBarcode);
		}

		/// <summary>
		/// Depends on child order; `as` yields null if the first child is not a CheckBox.
		/// </summary>
		private CheckBox HorizontalCheckBox
		{
			get { return Controls[0] as CheckBox; }
		}

		private CheckBox VerticalCheckBox
		{
			get { return Controls[1] as CheckBox; }
		}
	}
}
