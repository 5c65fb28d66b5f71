using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;

using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.UI
{

	/// <summary>
	/// Bottom-docked panel of command links that sizes itself to its content and lets the keyboard
	/// move among enabled links, skipping disabled ones.
	/// </summary>
	public class LinkCommandList : System.Windows.Forms.UserControl, Obnevio.ComponentModel.IResizable, Obnevio.ComponentModel.IAsyncUpdate
	{	
		private const int linkSpacing = 2;
		public const int LinkIndent = 6;

		private List<LinkCommandItem> links;
		private Dictionary<LinkCommandItem, Rectangle> linkRects;
		private TextFormatFlags flags;
		private int previousWidth, previousHeight;
		private string instructions;
		private Size instructionsSize;
		private Color linkColor;
		private Font linkFont;
		private Font linkHoverFont;
		private int hoverLinkIndex = -1;
		private bool suspendLayout;
		private LinkCommandItem selectedLink;
		private VoidDelegate refreshDelegate;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LinkCommandList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// WordBreak lets a long instruction wrap within the control width, and
			// OnRightToLeftChanged adds or removes right alignment on these flags.
			this.flags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
			this.DoubleBuffered = true;
			this.links = new List<LinkCommandItem>();
			this.linkRects = new Dictionary<LinkCommandItem, Rectangle>();
			this.linkFont = new Font(this.Font, FontStyle.Regular);
			this.linkHoverFont = new Font(this.Font, FontStyle.Underline);
			this.linkColor = ((IPropertyViewerTheme)BPTheme.Default).CommandListLinkColor;
			this.ForeColor = ((IPropertyViewerTheme)BPTheme.Default).CommandListInstructionsColor;
			this.BackColor = ((IPropertyViewerTheme)BPTheme.Default).CommandListBackColor;

			// The list is still empty here, so this loop does nothing until links are added before
			// the control is built.
			foreach (LinkCommandItem link in links)
			{
				link.UpdateHeight();
			}

			// Kept as one delegate so idle updates and selection changes from other threads can
			// marshal a repaint through BeginInvoke.
			refreshDelegate = new VoidDelegate(this.Refresh);

			// Registers for idle updates that sync each link's Enabled state with its command.
			// Dispose removes the registration.
			BaseProject.ToolbarSystem.AddUpdateItem(this);
		}

		public TextFormatFlags LinkFlags
		{
			get
			{
				return this.flags;
			}
		}

		public string Instructions
		{
			get
			{
				return instructions;
			}
			set
			{
				instructions = value;
				if (!string.IsNullOrEmpty(instructions))
				{
					// The height is measured at the current width, so OnResize measures again
					// whenever only the width changes.
					instructionsSize = TextRenderer.MeasureText(instructions, this.Font, new Size(this.Width, int.MaxValue), this.flags);
				}
				else
				{
					instructionsSize = Size.Empty;
				}
				UpdateLinkRects();
			}
		}

		public Font LinkFont
		{
			get
			{
				return linkFont;
			}
		}

		delegate void SetTabStopDelegate(bool tabStop);
		/// <summary>
		/// TabStop is a control property, so a call from another thread is posted to the UI thread.
		/// </summary>
		private void SetTabStop(bool tabStop)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new SetTabStopDelegate(SetTabStop), new object[] { tabStop });
				return;
			}
			this.TabStop = tabStop;
		}

		public LinkCommandItem SelectedLink
		{
			get
			{
				return this.selectedLink;
			}
			set 
			{
				if (selectedLink != value)
				{
					selectedLink = value;
					
					// Enables TabStop if a link is selected
					SetTabStop(selectedLink != null);
					
					if (!suspendLayout)
					{
						if (this.InvokeRequired)
						{
							this.BeginInvoke(refreshDelegate);
						}
						else
						{
							Refresh();
						}
					}
				}
			}
		}

		/// <summary>
		/// While this flag is set, UpdateLinkRects and the repaint on selection change are skipped.
		/// The caller calls UpdateLinkRects after resuming to catch up.
		/// </summary>
		public void RequestSuspendLayout()
		{
			suspendLayout = true;
		}

		public void RequestResumeLayout()
		{
			suspendLayout = false;
		}

		public void AddLink(string key, string text, System.Drawing.Image image, string description, EventHandler clickHandler)
		{
			LinkCommandItem commandLink = new LinkCommandItem(this, key, text, image, description, clickHandler);
			links.Add(commandLink);

			// The first link added becomes the default selection, so Enter works before any arrow
			// key is pressed.
			if (links.Count == 1)
			{
				SelectedLink = commandLink;
			}

			UpdateLinkRects();
		}

		public void RemoveLink(string key)
		{
			LinkCommandItem item = null;
			foreach (LinkCommandItem link in links)
			{
				if (link.Key == key)
				{
					item = link;
					break;
				}
			}

			if (item != null)
			{
				// Selection moves away first so the removed item is never left selected. If no
				// other link is enabled, SelectNextLink clears the selection.
				if (SelectedLink == item)
				{
					if (links.Count > 1)
					{
						SelectNextLink(true);
					}
					if (SelectedLink == item)
					{
						SelectedLink = null;
					}
				}

				// The rectangle must go along with the item, or HitTest and OnPaint would keep a
				// stale entry.
				linkRects.Remove(item);
				links.Remove(item);

				UpdateLinkRects();
			}
		}

		public void ClearLinks()
		{
			SelectedLink = null;
			links.Clear();
			linkRects.Clear();
			UpdateLinkRects();
		}
		
		public event System.EventHandler<ChangedEventArgs<int>> HeightChanged;
		public event System.EventHandler<ChangedEventArgs<int>> WidthChanged;

		/// <summary>
		/// Stacks the links under the instructions and resizes the control to hug the bottom of its
		/// parent. Example: 10-pixel instructions and two 16-pixel links give y = 12, then 30, then
		/// 48, for a 48-pixel tall control at Parent.Height - 48. It needs a Parent.
		/// </summary>
		public void UpdateLinkRects()
		{
			if (!suspendLayout)
			{
				if (links.Count == 0)
				{
					// With no links, the control collapses to zero height at the bottom edge of
					// the parent.
					this.Bounds = new Rectangle(0, Parent.Height, Parent.Width, 0);
					return;
				}

				int y = string.IsNullOrEmpty(instructions) ? 0 : instructionsSize.Height + linkSpacing;
				for (int index = 0; index < links.Count; index++)
				{
					LinkCommandItem link = links[index];
					
					int imageWidth = link.Image == null ? 0 : link.Image.Width;
					// In right-to-left mode the text starts at 0 and the icon is drawn at the
					// right edge, so only left-to-right mode shifts the text past the indent and
					// icon.
					int x = RightToLeft == RightToLeft.No ? LinkIndent + imageWidth : 0;
					Rectangle rect = new Rectangle(x, y, this.Width - LinkIndent - imageWidth, link.Height);
					if (linkRects.ContainsKey(link))
					{
						linkRects[link] = rect;
					}
					else
					{
						linkRects.Add(link, rect);
					}

					y += (link.Height + linkSpacing);
				}

				this.Bounds = new Rectangle(0, Parent.Height - y, Parent.Width, y);
			}
		}

		/// <summary>
		/// Moves the selection to the next enabled link in the given direction, wrapping around the
		/// ends. If every link is disabled, the selection ends up null.
		/// </summary>
		private void SelectNextLink(bool forward)
		{
			if (links.Count > 1)
			{
				int currentIndex = links.IndexOf(SelectedLink);
				
				//Contain the index within the bounds to start.
				if (forward)
				{
					// Example with 4 links: going forward from index 3 gives 0, and going back
					// from 0 gives 3. An index of -1, when nothing is selected, becomes 0 going
					// forward.
					currentIndex = (currentIndex + 1) % links.Count;
				}
				else
				{
					currentIndex = (currentIndex - 1 + links.Count) % links.Count;
				}

				int tempIndex = currentIndex;
				LinkCommandItem selectedLink = null;

				//First pass, starting from the current index going to the end or beginning (depending on forward or not).
				if (forward)
				{
					for (; tempIndex < links.Count; tempIndex++)
					{
						selectedLink = links[tempIndex];
						if (selectedLink.Enabled)
						{
							break;
						}
						else
						{
							selectedLink = null;
						}
					}

					//Second pass, reset index to the beginning (or end) until we reach the current index.
					if (selectedLink == null)
					{
						tempIndex = 0;

						// The second pass stops short of currentIndex, because the first pass
						// already checked it.
						for (; tempIndex < currentIndex; tempIndex++)
						{
							selectedLink = links[tempIndex];
							if (selectedLink.Enabled)
							{
								break;
							}
							else
							{
								selectedLink = null;
							}
						}
						if (selectedLink != null)
						{
							SelectedLink = selectedLink;
						}
					}
				}
				else
				{
					for (; tempIndex >= 0; tempIndex--)
					{
						selectedLink = links[tempIndex];
						if (selectedLink.Enabled)
						{
							SelectedLink = selectedLink;
							break;
						}
						else
						{
							selectedLink = null;
						}
					}
					if (selectedLink == null)
					{
						//Second pass, reset index to the beginning (or end) until we reach the current index.
						tempIndex = links.Count - 1;

						for (; tempIndex > currentIndex; tempIndex--)
						{
							selectedLink = links[tempIndex];
							if (selectedLink.Enabled)
							{
								SelectedLink = selectedLink;
								break;
							}
							else
							{
								selectedLink = null;
							}
						}
					}
				}
				
				//If the command links were defaulted and never selected, set to null.
				SelectedLink = selectedLink;
			}
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);

			if (RightToLeft == RightToLeft.Yes)
			{
				flags |= TextFormatFlags.Right;
				flags |= TextFormatFlags.RightToLeft;
			}
			else
			{
				flags &= ~TextFormatFlags.Right;
				flags &= ~TextFormatFlags.RightToLeft;
			}
			UpdateLinkRects();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (!string.IsNullOrEmpty(instructions))
			{
				Rectangle instructionsRectangle = new Rectangle(0, 0, this.Width, instructionsSize.Height);
				TextRenderer.DrawText(e.Graphics, Instructions, Font, instructionsRectangle, ForeColor, flags);
			}

			for (int index = 0; index < links.Count; index++)
			{
				LinkCommandItem link = links[index];

				Font linkFontToUse;
				if (index == hoverLinkIndex)
				{
					linkFontToUse = linkHoverFont;
				}
				else
				{
					linkFontToUse = linkFont;
				}

				Rectangle focusRectangle = Rectangle.Empty;
				Color linkColorToUse = linkColor;
				if (!link.Enabled)
				{
					linkColorToUse = SystemColors.GrayText;
				}

				if (link.Image != null)
				{
					int x = RightToLeft == RightToLeft.No ? LinkIndent : this.Width - link.Image.Width - LinkIndent;
					e.Graphics.DrawImage(link.Image, x, linkRects[link].Y + ((linkRects[link].Height - link.Image.Height) / 2));
					TextRenderer.DrawText(e.Graphics, link.Text, linkFontToUse, linkRects[link], linkColorToUse, flags);
					// The text is centred vertically inside its rectangle, so the focus box is
					// offset by half the spare height, rounded up. Example: a 20-pixel rectangle
					// with 13-pixel text gives an offset of 4.
					int textOffSet = (int)Math.Ceiling((double)((double)(linkRects[link].Height - link.TextExtent.Height) / (double)2));

					focusRectangle = new Rectangle(link.TextExtent.X + 1, textOffSet + linkRects[link].Y - 1, link.TextExtent.Width - 2, link.TextExtent.Height + 2);
				}
				else
				{
					TextRenderer.DrawText(e.Graphics, link.Text, linkFontToUse, linkRects[link], linkColorToUse, flags);

					int textOffSet = (int) Math.Ceiling((double)((double)(linkRects[link].Height - link.TextExtent.Height)/ (double)2));
					focusRectangle = new Rectangle(link.TextExtent.X + 1, textOffSet + linkRects[link].Y - 1, link.TextExtent.Width - 2, link.TextExtent.Height + 2);
				}

				if (Focused && SelectedLink == link && link.Enabled)
				{
					ControlPaint.DrawFocusRectangle(e.Graphics, focusRectangle);
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Only a width change alters the wrapping, so only then are the instructions and link
			// heights measured again. InitializeComponent sizes the control before the list exists.
			if (previousWidth != this.Width && links != null)
			{
				if (!string.IsNullOrEmpty(instructions))
				{
					instructionsSize = TextRenderer.MeasureText(instructions, this.Font, new Size(this.Width, int.MaxValue), this.flags);
				}
				else
				{
					instructionsSize = Size.Empty;
				}

				foreach (LinkCommandItem link in links)
				{
					link.UpdateHeight();
				}

				Invalidate();
			}

			if (HeightChanged != null && previousHeight != this.Height)
			{
				HeightChanged(this, new ChangedEventArgs<int>(previousHeight, this.Height));
			}

			if (WidthChanged != null && previousWidth != this.Width)
			{
				WidthChanged(this, new ChangedEventArgs<int>(previousWidth, this.Width));
			}

			// The previous size is stored after the events fire, so handlers receive the old and
			// new values.
			previousHeight = Height;
			previousWidth = Width;

			base.OnResize(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// This raises Click before the link handlers run.
			base.OnClick(e);

			foreach (LinkCommandItem link in links)
			{
				if (link.Enabled && HitTest(e.Location, link))
				{
					SelectedLink = link;

					if (link.ClickHandler != null)
					{
						link.ClickHandler(link, EventArgs.Empty);
					}

					return;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			int linkIndex = -1;
			bool hitLink = false;

			for (int index = 0; index < links.Count; index++)
			{
				if (HitTest(e.Location, links[index]) && links[index].Enabled)
				{
					hitLink = true;
					linkIndex = index;
					break;
				}
			}

			if (hitLink)
			{
				this.Cursor = Cursors.Hand;
			}
			else
			{
				this.Cursor = Cursors.Default;
			}

			if (linkIndex != hoverLinkIndex)
			{
				hoverLinkIndex = linkIndex;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			this.hoverLinkIndex = -1;

			Invalidate();
		}

		/// <summary>
		/// Polls the command behind the link and mirrors its Enabled state. A link that is disabled
		/// while selected passes its selection to the next enabled link.
		/// </summary>
		protected virtual void UpdateEnabled(LinkCommandItem item)
		{
			Command command = BaseProject.CommandManager[item.Key];

			if (command != null)
			{
				command.RequestUpdate(this, BPManager.Instance.CurrentItem, Obnevio.Project.Design.CommandSource.Unknown);

				if (item.Enabled != command.Enabled)
				{
					item.Enabled = command.Enabled;

					if (this.InvokeRequired)
					{
						this.BeginInvoke(refreshDelegate);
					}
					else
					{
						this.Refresh();
					}
				}

				if (SelectedLink == item && !item.Enabled)
				{
					SelectNextLink(true);
				}
			}
		}

		/// <summary>
		/// The arrow keys move the selection and Enter runs the selected link. They are consumed
		/// here, so focus does not leave the control.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Down || keyData == Keys.Right)
			{
				SelectNextLink(true);

				return true;
			}
			else if (keyData == Keys.Up || keyData == Keys.Left)
			{
				SelectNextLink(false);

				return true;
			}
			else if (keyData == Keys.Enter)
			{
				if (SelectedLink != null && SelectedLink.Enabled && SelectedLink.ClickHandler != null)
				{
					SelectedLink.ClickHandler(SelectedLink, EventArgs.Empty);
				}

				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			Invalidate();
		}

		private bool HitTest(Point location, LinkCommandItem link)
		{
			if (link.Image != null)
			{
				int x = RightToLeft == RightToLeft.No ? LinkIndent : this.Width - link.Image.Width - LinkIndent;
				// The icon is centred on the link's height, the same way OnPaint places it, so
				// clicks match what is drawn.
				int y = linkRects[link].Y + ((link.Height - link.Image.Height) / 2);
				Rectangle imageRectangle = new Rectangle(x, y, link.Image.Width, link.Image.Height);
				if (imageRectangle.Contains(location))
				{
					return true;
				}
			}

			Rectangle linkRectangle = new Rectangle(link.TextExtent.X, linkRects[link].Location.Y, link.TextExtent.Width, linkRects[link].Height);
			if (linkRectangle.Contains(location))
			{
				return true;
			}

			return false;
		}

		#region IAsyncUpdate Members

		/// <summary>
		/// Called from the idle loop. The loop walks backwards and swallows any exception, so a
		/// race with shutdown cannot take down the idle update.
		/// </summary>
		public void IdleUpdate()
		{
			try
			{
				if (links == null)
				{
					return;
				}

				for (int i = links.Count - 1; i >= 0; i--)
				{
					LinkCommandItem link = links[i];

					UpdateEnabled(link);
				}
			}
			catch
			{ 
				//The shutdown races with our idle loop and if the idle loop is already running this causes a race
			}
		}

		#endregion

		#region IResizable Members

		int Obnevio.ComponentModel.IResizableHeight.Height
		{
			get { return this.Height; }
			set { this.Height = value; }
		}

		int Obnevio.ComponentModel.IResizableWidth.Width
		{
			get { return this.Width; }
			set { this.Width = value; }
		}

		#endregion

		#region Component Designer generated code
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
				BaseProject.ToolbarSystem.RemoveUpdateItem(this);
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkCommandList));
            this.SuspendLayout();
            //
            // LinkCommandList
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "LinkCommandList";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
