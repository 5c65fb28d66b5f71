/*
 * Edits a single string name in a text box and shows a small clickable error button beside it
 * whenever the text fails validation. Each text change runs the validator, stores its message and
 * validity, and re-lays out the box to make room for the button. Losing focus saves the text;
 * valid text first passes through the general service's candidate-name conversion. The button is
 * painted by hand from the hover and pressed fields and from a nested selection controller that
 * records whether the name box or the button is selected. Two transparent panels take keyboard
 * focus for the painted button, so their focus changes repaint it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.EditPanel;
using Obnevio.Metadata.UI.Properties;

namespace Obnevio.Metadata.UI
{
	public class DocumentNameControl : MetadataEditPanelControlBase
	{
		private static Color ImageSelectedColor = Color.FromArgb(102, 144, 224);
		/// <summary>
		/// The hover fill is the selected colour at alpha 128, so it is a lighter shade of the
		/// pressed fill.
		/// </summary>
		private static Color ImageHotColor = Color.FromArgb(128, ImageSelectedColor);
		private const int buttonToControlGap = 3;
		/// <summary>
		/// The button is a square of this many pixels. UpdateLayout reserves 21 pixels for it,
		/// which is this size plus the 3-pixel gap.
		/// </summary>
		private const int validationButtonSize = 18;
		/// <summary>
		/// Set by the first LoadValue that finds the general service, so the visible and enabled
		/// flags are read from it only once.
		/// </summary>
		private bool loaded;
		/// <summary>
		/// Stays true until the constructor has finished, so resizes raised during
		/// InitializeComponent do not run UpdateLayout early.
		/// </summary>
		private bool suspendLayout = true;
		/// <summary>
		/// Whether the cursor is over the button bounds. OnMouseMove and OnMouseLeave keep it
		/// current, and OnPaint and OnMouseUp read it.
		/// </summary>
		private bool insideValidationButton;
		/// <summary>
		/// True from a mouse-down over the button until the next mouse-up. While it is set, OnPaint
		/// fills the button with the pressed colour.
		/// </summary>
		private bool validationButtonIsPressed;
		private ContextMenuStrip validationStrip;
		private Image validationImage;
		private NameSelectionController selectionController;
		private SolidBrush selectionBrush;
		private SolidBrush hotButtonBrush;
		private DocumentNameValidation validator = new DocumentNameValidation();
		private IGeneralService generalService;
		private ITokensService tokensService;
		private IContainer components;
		private Panel uxInvisibleFriend2;
		private Panel uxInvisibleFriend;
		private SelneDorBox uxNameValue;
		private Label uxNameTitle;

		/// <summary>
		/// Resolved from the context on first use and cached. If the context returns null, the
		/// field stays null and the lookup is tried again on the next access.
		/// </summary>
		private IGeneralService GeneralService
		{
			get
			{
				if (this.generalService == null)
				{
					this.generalService = (IGeneralService)base.Context.GetService(typeof(IGeneralService));
				}
				return this.generalService;
			}
		}

		private ITokensService TokensService
		{
			get
			{
				if (this.tokensService == null)
				{
					this.tokensService = (ITokensService)base.Context.GetService(typeof(ITokensService));
				}
				return this.tokensService;
			}
		}

		/// <summary>
		/// SaveValue and LoadValue cast Value to string, which relies on this type.
		/// </summary>
		[Browsable(false)]
		public override Type ExpectedValueType
		{
			get
			{
				return typeof(string);
			}
		}

		protected virtual Color ImageCheckedColor
		{
			get
			{
				return Color.FromArgb(102, 144, 224);
			}
		}

		/// <summary>
		/// Right-to-left positions are worked out by hand in UpdateLayout and
		/// GetValidationButtonBounds, so this reports that no automatic mirroring is wanted.
		/// </summary>
		protected override bool RightToLeftAutoLayout
		{
			get
			{
				return false;
			}
		}

		public DocumentNameControl()
		{
			this.InitializeComponent();
			this.validationStrip = new ContextMenuStrip();
			this.validationStrip.ShowImageMargin = false;
			this.validationStrip.ShowCheckMargin = false;
			this.validationImage = Resources.MiniInvalid;
			// Both hidden panels stand in for the painted button, so their focus changes only
			// repaint it when the button is the selected object.
			this.uxInvisibleFriend.GotFocus += this.HandleInvisibleFriendGotFocus;
			this.uxInvisibleFriend.LostFocus += this.HandleInvisibleFriendLostFocus;
			this.uxInvisibleFriend2.GotFocus += this.HandleInvisibleFriendGotFocus;
			this.uxInvisibleFriend2.LostFocus += this.HandleInvisibleFriendLostFocus;
			this.selectionController = new NameSelectionController(this);
			this.uxNameValue.GotFocus += this.uxNameValue_GotFocus;
			this.uxNameValue.LostFocus += this.uxNameValue_LostFocus;
			// Resize layout is switched on only now, once the child controls and the selection
			// controller exist.
			this.suspendLayout = false;
		}

		/// <summary>
		/// Creates the pressed-state brush on demand. Because ImageSelectedColor is a mutable
		/// static, the brush is also rebuilt, and the old one disposed, when its colour no longer
		/// matches.
		/// </summary>
		private void CheckSelectionBrush()
		{
			if (this.selectionBrush != null && this.selectionBrush.Color != ImageSelectedColor)
			{
				this.selectionBrush.Dispose();
				this.selectionBrush = null;
			}
			if (this.selectionBrush == null)
			{
				this.selectionBrush = new SolidBrush(ImageSelectedColor);
			}
		}

		private void CheckHotButtonBrush()
		{
			if (this.hotButtonBrush != null && this.hotButtonBrush.Color != ImageHotColor)
			{
				this.hotButtonBrush.Dispose();
				this.hotButtonBrush = null;
			}
			if (this.hotButtonBrush == null)
			{
				this.hotButtonBrush = new SolidBrush(ImageHotColor);
			}
		}

		/// <summary>
		/// The button sits at the right edge, or at the left edge in right-to-left mode, one pixel
		/// below the top of the name box. For example, a width of 300 gives x = 282.
		/// </summary>
		private Rectangle GetValidationButtonBounds()
		{
			int x = (base.RightToLeft == RightToLeft.Yes) ? 0 : (base.Width - validationButtonSize);
			int top = this.uxNameValue.Top + 1;
			return new Rectangle(x, top, validationButtonSize, validationButtonSize);
		}

		/// <summary>
		/// Replaces the popup's items with the current message and opens it just below the button.
		/// It aligns with the button's left edge, or with its right edge in right-to-left mode.
		/// </summary>
		private void ShowValidationErrors(Rectangle buttonBounds)
		{
			this.validationStrip.Items.Clear();
			this.validationStrip.Items.Add(this.ValidationMessage);
			this.validationStrip.Show(this, new Point((base.RightToLeft == RightToLeft.Yes) ? buttonBounds.Right : buttonBounds.X, buttonBounds.Bottom));
		}

		/// <summary>
		/// Centres the image in the button. For example, a 14-pixel image in the 18-pixel button is
		/// offset by 2 on each axis.
		/// </summary>
		private void DrawValidationButton(Graphics g, Rectangle buttonBounds)
		{
			int x = buttonBounds.X + (buttonBounds.Width - this.validationImage.Width) / 2;
			int y = buttonBounds.Y + (buttonBounds.Height - this.validationImage.Height) / 2;
			g.DrawImage(this.validationImage, x, y, this.validationImage.Width, this.validationImage.Height);
		}

		/// <summary>
		/// Moves the first hidden panel to the button's top when the button is selected, and to 0
		/// otherwise. The controller calls this before it focuses that panel.
		/// </summary>
		private void UpdateInvisibleFriend()
		{
			Rectangle empty = Rectangle.Empty;
			if (this.selectionController.Type == DocumentNameControl.SelectedObjectType.ValidationButton)
			{
				empty = this.GetValidationButtonBounds();
			}
			this.uxInvisibleFriend.Top = empty.Top;
		}

		/// <summary>
		/// With a width of 300, a 60-pixel title, 3-pixel margins and invalid text, titleSpace is
		/// 66. The box width is then 300 - 21 - 66 = 213. In right-to-left mode the title goes at
		/// the right edge and the box starts at buttonSpace.
		/// </summary>
		private void UpdateLayout()
		{
			bool rightToLeft = base.RightToLeft == RightToLeft.Yes;
			this.uxNameTitle.Left = (rightToLeft ? (base.Width - this.uxNameTitle.Width - this.uxNameTitle.Margin.Right) : this.uxNameTitle.Margin.Left);
			int titleSpace = this.uxNameTitle.Width + (rightToLeft ? (this.uxNameTitle.Margin.Left + this.uxNameValue.Margin.Right) : (this.uxNameTitle.Margin.Right + this.uxNameValue.Margin.Left));
			// The space is zero while the text is valid, so the box extends to the edge when no
			// button is drawn.
			int buttonSpace = base.IsValid ? 0 : 21;
			this.uxNameValue.Left = (rightToLeft ? buttonSpace : (this.uxNameTitle.Right + this.uxNameTitle.Margin.Right + this.uxNameValue.Margin.Left));
			this.uxNameValue.Width = base.Width - buttonSpace - titleSpace;
		}

		private void HandleInvisibleFriendGotFocus(object sender, EventArgs e)
		{
			if (this.selectionController.Type == DocumentNameControl.SelectedObjectType.ValidationButton)
			{
				base.Invalidate(this.GetValidationButtonBounds());
			}
		}

		private void HandleInvisibleFriendLostFocus(object sender, EventArgs e)
		{
			if (this.selectionController.Type == DocumentNameControl.SelectedObjectType.ValidationButton)
			{
				base.Invalidate(this.GetValidationButtonBounds());
			}
		}

		/// <summary>
		/// Focusing the text box selects the name control. If the button was selected before, the
		/// controller repaints it to remove its highlight.
		/// </summary>
		private void uxNameValue_GotFocus(object sender, EventArgs e)
		{
			this.selectionController.Type = DocumentNameControl.SelectedObjectType.NameControl;
		}

		private void uxNameValue_LostFocus(object sender, EventArgs e)
		{
			this.SaveValue();
		}

		/// <summary>
		/// An empty message is stored for valid text. UpdateLayout runs last because the space it
		/// reserves depends on the IsValid value set just before it.
		/// </summary>
		private void uxNameValue_TextChanged(object sender, EventArgs e)
		{
			string message;
			bool isValid = this.validator.ValidateName(this.uxNameValue.Text, out message);
			if (isValid)
			{
				this.ValidationMessage = string.Empty;
			}
			else
			{
				this.ValidationMessage = message;
			}
			base.IsValid = isValid;
			this.UpdateLayout();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (!this.suspendLayout)
			{
				this.UpdateLayout();
			}
		}

		/// <summary>
		/// Pressing over the button marks it pressed and selects it, which moves focus to a hidden
		/// panel, and then repaints it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (this.insideValidationButton)
			{
				this.validationButtonIsPressed = true;
				this.selectionController.Type = DocumentNameControl.SelectedObjectType.ValidationButton;
				base.Invalidate(this.GetValidationButtonBounds());
			}
		}

		/// <summary>
		/// The pressed state is cleared on every release. The message popup opens whenever the
		/// release falls inside the button, wherever the press began.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.validationButtonIsPressed = false;
			if (this.insideValidationButton)
			{
				Rectangle validationButtonBounds = this.GetValidationButtonBounds();
				base.Invalidate(validationButtonBounds);
				this.ShowValidationErrors(validationButtonBounds);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			bool wasInsideValidationButton = this.insideValidationButton;
			Rectangle validationButtonBounds = this.GetValidationButtonBounds();
			// The button is repainted only when the cursor crosses its boundary, not on every
			// move.
			this.insideValidationButton = validationButtonBounds.Contains(e.Location);
			if (wasInsideValidationButton != this.insideValidationButton)
			{
				base.Invalidate(validationButtonBounds);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// A synthetic move at the current cursor position sets the hover state as soon as the
			// mouse enters, without waiting for it to move.
			Point pt = base.PointToClient(Control.MousePosition);
			this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// The hover state is cleared and its fill repainted before the base class raises
			// MouseLeave.
			if (this.insideValidationButton)
			{
				base.Invalidate(this.GetValidationButtonBounds());
				this.insideValidationButton = false;
			}
			base.OnMouseLeave(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// On the first focus, nothing has been selected yet, so the name control becomes the
			// default selection.
			if (this.selectionController.Type == DocumentNameControl.SelectedObjectType.Uninitialized)
			{
				this.selectionController.Type = DocumentNameControl.SelectedObjectType.NameControl;
				return;
			}
			if (this.selectionController.Type == DocumentNameControl.SelectedObjectType.ValidationButton)
			{
				base.Invalidate(this.GetValidationButtonBounds());
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Leaving the control commits the text, then repaints the button so its focus
			// rectangle disappears.
			this.SaveValue();
			if (this.selectionController.Type == DocumentNameControl.SelectedObjectType.ValidationButton)
			{
				base.Invalidate(this.GetValidationButtonBounds());
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Nothing extra is drawn while the text is valid. The pressed brush is assigned after
			// the hover brush, so a pressed button shows the pressed colour even while hovered.
			if (!base.IsValid)
			{
				Brush brush = null;
				if (this.insideValidationButton)
				{
					this.CheckHotButtonBrush();
					brush = this.hotButtonBrush;
				}
				if (this.validationButtonIsPressed)
				{
					this.CheckSelectionBrush();
					brush = this.selectionBrush;
				}
				Rectangle validationButtonBounds = this.GetValidationButtonBounds();
				if (brush != null)
				{
					e.Graphics.FillRectangle(brush, validationButtonBounds);
				}
				this.DrawValidationButton(e.Graphics, validationButtonBounds);
				// The focus rectangle needs both keyboard focus somewhere inside the control and
				// the button as the selected object.
				if (base.ContainsFocus && this.selectionController.Type == DocumentNameControl.SelectedObjectType.ValidationButton)
				{
					ControlPaint.DrawFocusRectangle(e.Graphics, validationButtonBounds);
				}
			}
		}

		protected override void OnValidChanged(MetadataValidChangedEventArgs e)
		{
			base.OnValidChanged(e);
			base.Invalidate(this.GetValidationButtonBounds());
		}

		protected override void OnValueChanged(MetadataValueChangedEventArgs e)
		{
			base.OnValueChanged(e);
			this.LoadValue();
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Tab is always consumed. It moves to the next property only if Validate(true)
			// succeeds; otherwise focus stays here. All other keys go to the base handler.
			if (keyData == Keys.Tab)
			{
				if (base.Validate(true))
				{
					((IPropertySelector)base.Context.Container).SelectNextProperty();
				}
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void UpdateValue()
		{
			base.UpdateValue();
			// Only valid text is written, and it is converted through GetCandidateName first.
			if (base.IsValid)
			{
				base.Value = this.GeneralService.GetCandidateName(this.uxNameValue.Text);
			}
		}

		public override void EditProperty()
		{
			this.uxNameValue.Select();
		}

		/// <summary>
		/// If the text box already has focus, moving on to the next property ends the edit;
		/// otherwise editing starts by focusing the box.
		/// </summary>
		public override void EditValue()
		{
			if (this.uxNameValue.ContainsFocus)
			{
				this.SelectNextProperty();
				return;
			}
			this.EditProperty();
		}

		public override void SaveValue()
		{
			// Nothing happens when the text already equals Value. For valid text, a candidate that
			// differs from Value is stored. If the candidate equals Value, the box is reset to
			// that candidate instead. Invalid text is written to Value unchanged.
			if (this.uxNameValue.Text != (string)base.Value)
			{
				if (base.IsValid)
				{
					string candidateName = this.GeneralService.GetCandidateName(this.uxNameValue.Text);
					if (candidateName != (string)base.Value)
					{
						base.Value = candidateName;
						return;
					}
					this.uxNameValue.Text = candidateName;
					return;
				}
				else
				{
					base.Value = this.uxNameValue.Text;
				}
			}
		}

		public override void LoadValue()
		{
			if (this.GeneralService == null)
			{
				return;
			}
			if (!this.loaded)
			{
				this.uxNameValue.Visible = this.GeneralService.OperationVisible(GeneralOperation.ChangeEntryName);
				this.uxNameValue.Enabled = this.GeneralService.OperationEnabled(GeneralOperation.ChangeEntryName);
				this.loaded = true;
			}
			// The text is assigned only when it differs, since setting it raises TextChanged and
			// runs validation again.
			if (this.uxNameValue.Text != (string)base.Value)
			{
				this.uxNameValue.Text = (string)base.Value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The text box is created with CausesValidation off, and its TextChanged handler is wired
		/// here. The two hidden panels are tab stops so they can hold focus for the button.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentNameControl));
			this.uxInvisibleFriend2 = new Panel();
			this.uxInvisibleFriend = new Panel();
			this.uxNameValue = new SelneDorBox();
			this.uxNameTitle = new Label();
			base.SuspendLayout();
			this.uxInvisibleFriend2.BackColor = Color.Transparent;
			resources.ApplyResources(this.uxInvisibleFriend2, "uxInvisibleFriend2");
			this.uxInvisibleFriend2.Name = "uxInvisibleFriend2";
			this.uxInvisibleFriend2.TabStop = true;
			this.uxInvisibleFriend.BackColor = Color.Transparent;
			resources.ApplyResources(this.uxInvisibleFriend, "uxInvisibleFriend");
			this.uxInvisibleFriend.Name = "uxInvisibleFriend";
			this.uxInvisibleFriend.TabStop = true;
			this.uxNameValue.AllowDrop = true;
			resources.ApplyResources(this.uxNameValue, "uxNameValue");
			this.uxNameValue.CausesValidation = false;
			this.uxNameValue.Name = "uxNameValue";
			this.uxNameValue.UseInternalContextMenu = true;
			this.uxNameValue.TextChanged += new EventHandler(this.uxNameValue_TextChanged);
			resources.ApplyResources(this.uxNameTitle, "uxNameTitle");
			this.uxNameTitle.Name = "uxNameTitle";
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.uxInvisibleFriend2);
			base.Controls.Add(this.uxInvisibleFriend);
			base.Controls.Add(this.uxNameTitle);
			base.Controls.Add(this.uxNameValue);
			base.Name = "DocumentNameControl";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Records which part of the control is selected. It stays Uninitialized until the control
		/// first gets focus.
		/// </summary>
		private enum SelectedObjectType
		{
			Uninitialized,
			NameControl,
			ValidationButton
		}

		/// <summary>
		/// Holds the selected object for its host. Only changes that enter or leave the button
		/// state move focus or repaint.
		/// </summary>
		private class NameSelectionController
		{
			private DocumentNameControl host;

			private DocumentNameControl.SelectedObjectType type;

			public DocumentNameControl.SelectedObjectType Type
			{
				get
				{
					return this.type;
				}
				set
				{
					if (this.type != value)
					{
						DocumentNameControl.SelectedObjectType selectedObjectType = this.type;
						this.type = value;
						if (this.type == DocumentNameControl.SelectedObjectType.ValidationButton || selectedObjectType == DocumentNameControl.SelectedObjectType.ValidationButton)
						{
							if (this.type == DocumentNameControl.SelectedObjectType.ValidationButton)
							{
								this.host.UpdateInvisibleFriend();
								// If the first panel already has focus, the second panel is moved
								// to the same spot and focused first, so refocusing the first
								// panel raises a fresh GotFocus.
								if (this.host.uxInvisibleFriend.Focused)
								{
									this.host.uxInvisibleFriend2.Location = this.host.uxInvisibleFriend.Location;
									this.host.uxInvisibleFriend2.Focus();
								}
								this.host.uxInvisibleFriend.Focus();
							}
							// The button is repainted both when it becomes selected and when it
							// stops being selected.
							this.host.Invalidate(this.host.GetValidationButtonBounds());
						}
					}
				}
			}

			public NameSelectionController(DocumentNameControl host)
			{
				this.host = host;
			}
		}
	}
}
