/*
 * Draws a push button with a downward triangle in a side strip and centered text beside it, and
 * opens its attached ContextMenu below the control on a left press, a right release, the Down key
 * or the Apps key. The menu's Popup and Collapse events keep isSplitMenuVisible current, which the
 * drawn state and each open request check so a visible menu is not shown again. skipNextOpen lets
 * one open request be dropped after a left press that arrives while the mouse is not marked as
 * entered.
 */
namespace Obnevio.Metadata.UI;

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

public class SplitButton : Control
{
	/// <summary>
	/// Width in pixels of the strip holding the arrow; the text area gets the rest of the control.
	/// </summary>
	private int SplitSectionWidth = 20;
	/// <summary>
	/// Half the triangle's width and twice its height; with 4 the arrow spans 8 pixels across and 4
	/// down.
	/// </summary>
	private int TriangleSize = 4;

	public SplitButton()
	{
		this.State = PushButtonState.Normal;
	}

	public override ContextMenu ContextMenu
	{
		get
		{
			
			return base.ContextMenu;
		}
		set
		{
			base.ContextMenu = value;
			// Subscribing here is what lets isSplitMenuVisible follow the menu's open and closed
			// state.
			if (this.ContextMenu != null)
			{
				this.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);
				this.ContextMenu.Collapse += new EventHandler(ContextMenu_Collapse);
			}
		}
	}

	private void ContextMenu_Popup(object sender, EventArgs e)
	{
		this.isSplitMenuVisible = true;
	}

	private void ContextMenu_Collapse(object sender, EventArgs e)
	{
		this.isSplitMenuVisible = false;
	}

	private PushButtonState State { get; set; }

	/// <summary>
	/// Checked in order: disabled wins, then an unfocused control reports Hot, and only a focused
	/// one reports Pressed while its menu is open or Normal otherwise.
	/// </summary>
	private PushButtonState GetButtonState()
	{
		if (!Enabled)
		{
			return PushButtonState.Disabled;
		}

		if (!Focused)
		{
			return PushButtonState.Hot;
		}

		if (isSplitMenuVisible)
		{
			return PushButtonState.Pressed;
		}

		return PushButtonState.Normal;
	}

	private PushButtonState prevState;

	private bool isSplitMenuVisible = false;
	
	/// <summary>
	/// Set by a left press while isMouseEntered is false and cleared by the next
	/// ShowContextMenuStrip call, which then opens nothing.
	/// </summary>
	private bool skipNextOpen = false;

	private bool isMouseEntered = false;

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);

		Rectangle r = new Rectangle(0, 0, Width, Height);

		PushButtonState state = this.GetButtonState();

		ButtonRenderer.DrawButton(e.Graphics, r, String.Empty, this.Font, Focused, this.GetButtonState());

		bool rightToLeft = RightToLeft == RightToLeft.Yes;

		// Uses the control bounds, so the arrow and text land in the same place on any repaint.
		Point point = new Point(rightToLeft ? (r.Left + (SplitSectionWidth / 2)) : (r.Right - (SplitSectionWidth / 2)), r.Height / 2);

		// In right-to-left layout the arrow strip is on the left and the text starts after it;
		// with width 100 the arrow center is X 10 and text spans 20 to 100, otherwise the arrow is
		// at 90 and text spans 0 to 80.
		Rectangle rect = new Rectangle(r.X + (rightToLeft ? SplitSectionWidth : 0), r.Y, r.Width - SplitSectionWidth, r.Height);

		int halfTriangleSize = (TriangleSize / 2);

		Point[] arrowPoints = new Point[]{
			new Point(point.X - TriangleSize, point.Y - halfTriangleSize),
			new Point(point.X + TriangleSize, point.Y - halfTriangleSize),
			new Point(point.X, point.Y + halfTriangleSize),
			};

		TextFormatFlags textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
		if (rightToLeft)
		{
			textFormatFlags |= TextFormatFlags.RightToLeft;
		}

		e.Graphics.FillPolygon(SystemBrushes.WindowText, arrowPoints);

		//	 Draw the control text
		Color foreColor = state == PushButtonState.Disabled ? Color.Gray : this.ForeColor;
		// Text is grayed only when GetButtonState reports Disabled.
		TextRenderer.DrawText(e.Graphics, Text, Font, rect, foreColor, textFormatFlags);
	}

	/// <internalonly/>
	public override Size GetPreferredSize(Size proposedSize)
	{
		Size tempsize = base.GetPreferredSize(proposedSize);
		if (!String.IsNullOrEmpty(Text))
		{
			float width = TextRenderer.MeasureText(Text, this.Font).Width;
			// Grows the width by the strip only when measured text plus strip exceeds the base
			// width; e.g. base 75 and text 60 give 80 > 75, so 95 is returned.
			if (width + SplitSectionWidth > tempsize.Width)
				return tempsize + new Size(SplitSectionWidth, 0);
		}
		return tempsize;
	}

	/// <internalonly/>
	protected override void OnMouseEnter(EventArgs e)
	{
		this.isMouseEntered = true;
		base.OnMouseEnter(e);
	}

	/// <internalonly/>
	protected override void OnMouseLeave(EventArgs e)
	{
		// Clears the entered flag, then raises MouseLeave to subscribers.
		this.isMouseEntered = false;
		base.OnMouseLeave(e);
	}

	/// <internalonly/>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		// The skip flag set here is consumed by the show call just below when the press lands
		// inside the control.
		if ((this.ContextMenu != null) && (e.Button == MouseButtons.Left) && !this.isMouseEntered)
		{
			skipNextOpen = true;
		}
		if (ClientRectangle.Contains(e.Location) && !isSplitMenuVisible && e.Button == MouseButtons.Left)
		{
			this.ShowContextMenuStrip();
		}
	}

	/// <internalonly/>
	protected override void OnMouseUp(MouseEventArgs mevent)
	{
		// show the context menu when the right mouse button is released
		if (mevent.Button == MouseButtons.Right)
		{
			// A right release inside the control opens the menu and returns before the left-button
			// handling below.
			if (ClientRectangle.Contains(mevent.Location) &&
				!this.isSplitMenuVisible)
			{
				this.ShowContextMenuStrip();
				return;
			}
		}

		if ((this.ContextMenu == null) || !this.isSplitMenuVisible)
		{
			if (ClientRectangle.Contains(mevent.Location))
			{
				bool splitMenuClicked = ClientRectangle.Contains(mevent.Location);
				if (!splitMenuClicked)
				{
					this.OnClick(new EventArgs());
				}
			}
		}
	}

	/// <internalonly/>
	protected override void OnKeyDown(KeyEventArgs kevent)
	{
		// Down opens the menu unless it is already shown; the key is still passed on to base
		// handling.
		if (kevent.KeyCode.Equals(Keys.Down) && !this.isSplitMenuVisible)
		{
			this.ShowContextMenuStrip();
		}

		base.OnKeyDown(kevent);
	}

	/// <internalonly/>
	protected override void OnKeyUp(KeyEventArgs kevent)
	{
		// The Apps key opens the menu only on release and only while no mouse button is held.
		if (kevent.KeyCode.Equals(Keys.Apps) && (MouseButtons == 0) && !this.isSplitMenuVisible)
		{
			this.ShowContextMenuStrip();
		}

		base.OnKeyUp(kevent);
	}

	/// <summary>
	/// Shows the context menu that called the OnMouseDown event.
	/// </summary>
	private void ShowContextMenuStrip()
 	{
		if (this.skipNextOpen)
		{
			// we were called because we're in the process of closing,
			// so skip it this time...
			this.skipNextOpen = false;
			return;
		}

		if (this.isSplitMenuVisible)
		{
			return;
		}

		this.State = PushButtonState.Pressed;
		if (this.ContextMenu != null)
		{
			// Places the menu's top-left at the control's bottom-left corner, in control
			// coordinates.
			this.ContextMenu.Show(this, new Point(0, Height));
		}
	}

}
