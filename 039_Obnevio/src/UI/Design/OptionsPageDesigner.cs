using System.Windows.Forms.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;

namespace Obnevio.UI.Design
{
	/// <summary>
	/// Provides designer functionality for the OptionsPageBase class.
	/// </summary>
	public class OptionsPageDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Creates a new instance of the OptionsPageDesigner class with default property filtering.
		/// </summary>
		public OptionsPageDesigner()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of the OptionsPageDesigner class with the specified property filtering.
		/// </summary>
		public OptionsPageDesigner(bool filter)
			: base()
		{
			// When false, PreFilterProperties leaves every property visible.
			filterProperties = filter;
		}

		bool showLines = false;
		bool filterProperties = true;

		/// <summary>
		/// Toggles the display of bounding rectangle.
		/// </summary>
		public bool ShowPageLimits
		{
			get { return showLines; }
			set
			{
				// Repaints only when the value really changes.
				if (value != showLines)
				{
					showLines = value;
					if (Control != null)
					{
						Control.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Filters properties from the base class and the page.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			// The base class must fill the dictionary before names are removed from it.
			base.PreFilterProperties(properties);

			if (filterProperties)
			{
				// Filtering also turns off the design grid.
				this.DrawGrid = false;
				// Names that are missing from the dictionary are ignored by Remove.
				foreach (string s in SR.UID_OptionsPageDesigner_PropertyFilterString)
				{
					properties.Remove(s);
				}
			}
		}

		/// <summary>
		/// Draws a rectangle inside the page bounds when the page asks for its bounding box.
		/// </summary>
		protected override void OnPaintAdornments(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaintAdornments(pe);

			OptionsPageBase opb = Control as OptionsPageBase;
			// Drawn only for a page that is already placed in a parent and that asks for its box.
			if (opb != null && opb.Parent != null && opb.ShowBoundingBox)
			{
				Rectangle RectTemp = opb.Bounds;
				// Shrinks by one pixel on every side so the outline stays inside the page edges.
				RectTemp.Inflate(-1, -1);
				pe.Graphics.DrawRectangle(System.Drawing.Pens.Blue, RectTemp);
			}
		}

	}

	/// <summary>
	/// Provides designer functionality for the OptionsPageBase class which shows all its properties
	/// in the designer property view.
	/// </summary>
	public class OptionsPageDesignerNoFilter : OptionsPageDesigner
	{
		/// <summary>
		/// Creates a new instance of the OptionsPageDesignerNoFilter class, which shows all its properties
		/// in the designer property view.
		/// </summary>
		public OptionsPageDesignerNoFilter()
			: base(false)
		{
		}
	}

}
