namespace Obnevio.Metadata.UI;

#region Using Namespaces

using System.Windows.Forms;
using Obnevio.Metadata.Error;
using Obnevio.Metadata.Properties;

#endregion

/*!
Arrow drawing Panel
!*/
public class LfDrawingArea : Panel
{
	/*!
	Overrides CreateParams to override ExStyle by ORing WS_EX_TRANSPARENT
	!*/
	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams baseParams = base.CreateParams;
			// Turns on WS_EX_TRANSPARENT so controls beneath show through; it depends on the empty
			// background painting below.
			baseParams.ExStyle |= 0x20; // WS_EX_TRANSPARENT
			return baseParams;
		}
	}

	/*!
	Overrides OnPaintBackground to suppress painting the background. This 
	is needed to have WS_EX_TRANSPARENT in ExStyle take effect
	!*/
	protected override void OnPaintBackground(
			PaintEventArgs e)
	{
	}

	/*!
	Overrides OnPaint to just convert the Paint Event to custom event OnDraw
	!*/
	protected override void OnPaint(
			PaintEventArgs e)
	{
		// Painting is left entirely to OnDraw subscribers; with none attached the panel draws
		// nothing.
		if (OnDraw != null)
		{
			this.OnDraw(this, e);
		}
	}

	//Events
	public event PaintEventHandler OnDraw;
}; //LfDrawingArea
