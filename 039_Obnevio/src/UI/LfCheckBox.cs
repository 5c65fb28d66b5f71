/*
 * Draws a check box with an optional image and word-wrapped text, and sets its own height to fit
 * the text at the current width. Mouse and Space-key input call ToggleCheck, which goes through
 * the CheckState setter; that setter repaints and raises CheckedChanged only when the state really
 * changes. Changes to text, image, font, alignment, right-to-left or width call UpdateLayout,
 * which stores the box, text and image rectangles through OnApplyLayout. OnPaint draws from those
 * stored rectangles, and GetHeight runs the same calculation for a proposed width without applying
 * it.
 */
using System;
using Obnevio.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Obnevio.UI {
	[NotLocalizable]
	public class LfCheckBox : RtlUserControl, IHeightDependsOnWidth {
		public LfCheckBox() {
			DoubleBuffered = true;
			// Seeds the width OnResize compares against. The constructor runs no layout, so the
			// stored rectangles stay empty until a layout trigger fires.
			prevWidth = this.Width;
		}

		public event EventHandler CheckedChanged;

		private TextFormatFlags flags = TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter |
			TextFormatFlags.WordBreak | TextFormatFlags.WordEllipsis;

		private bool hot;
		private bool pressed;
		private CheckState state;
		private bool threeState;
		private Image image;
		private VerticalAlignment checkAlign = VerticalAlignment.Center;
		private Rectangle boxBounds;
		private Rectangle textBounds;
		private Rectangle imageBounds;
		private int prevWidth;

		protected const int BoxImageGap = 3;
		protected const int ImageTextGap = 1;

		public virtual Image Image {
			get { return image; }
			set {
				if (image != value) {
					image = value;
					UpdateLayout();
				}
			}
		}

		public VerticalAlignment CheckAlign {
			get { return checkAlign; }
			set {
				if (checkAlign != value) {
					checkAlign = value;
					UpdateLayout();
				}
			}
		}

		public bool ThreeState {
			get { return threeState; }

			set {
				if (threeState != value) {
					threeState = value;
					// Turning ThreeState off while Indeterminate goes through the CheckState
					// setter, so the state becomes Checked and CheckedChanged is raised.
					if (state == CheckState.Indeterminate && !threeState) {
						CheckState = CheckState.Checked;
					}
				}
			}
		}

		public bool Hot {
			get { return hot; }

			protected set {
				if (hot != value) {
					hot = value;
					Invalidate();
				}
			}
		}

		public bool Pressed {
			get { return pressed; }

			protected set {
				if (pressed != value) {
					pressed = value;
					Invalidate();
				}
			}
		}

		public bool Checked {
			// Indeterminate counts as checked here. Setting true from Indeterminate yields Checked
			// and raises the event, because the state differs.
			get { return CheckState == CheckState.Checked || CheckState == CheckState.Indeterminate; }

			set {
				CheckState = value ? CheckState.Checked : CheckState.Unchecked;
			}
		}

		public CheckState CheckState {
			get { return state; }

			set {
				// Indeterminate without ThreeState is coerced to Checked. For example, assigning
				// Indeterminate while already Checked changes nothing and raises no event.
				CheckState newState = value == CheckState.Indeterminate && !ThreeState
					? CheckState.Checked
					: value;

				if (state != newState) {
					state = newState;
					Invalidate();

					OnCheckedChanged();
				}
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.
		  EditorBrowsableState.Always)]
		[System.ComponentModel.DesignerSerializationVisibility(
		 System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public override string Text {
			get { return base.Text; }

			set {
				base.Text = value;

				UpdateLayout();
			}
		}

		protected virtual TextFormatFlags Flags {
			get { return RightToLeft == RightToLeft.Yes ? flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft : flags; }
		}

		/// <summary>
		/// Maps the check state to the renderer state. Disabled takes priority over pressed, and
		/// pressed over hot.
		/// </summary>
		private CheckBoxState CheckBoxState {
			get {
				if (state == CheckState.Unchecked) {
					if (!Enabled) {
						return CheckBoxState.UncheckedDisabled;
					}

					if (pressed) {
						return CheckBoxState.UncheckedPressed;
					}

					return hot ? CheckBoxState.UncheckedHot : CheckBoxState.UncheckedNormal;
				}

				if (state == CheckState.Checked) {
					if (!Enabled) {
						return CheckBoxState.CheckedDisabled;
					}

					if (pressed) {
						return CheckBoxState.CheckedPressed;
					}

					return hot ? CheckBoxState.CheckedHot : CheckBoxState.CheckedNormal;
				}

				if (state == CheckState.Indeterminate) {
					if (!Enabled) {
						return CheckBoxState.MixedDisabled;
					}

					if (pressed) {
						return CheckBoxState.MixedPressed;
					}

					return hot ? CheckBoxState.MixedHot : CheckBoxState.MixedNormal;
				}

				// Reached only for a value outside the three CheckState members.
				return default(CheckBoxState);
			}
		}

		public virtual int GetHeight(int proposedWidth) {
			return CalculateLayout(proposedWidth, false);
		}

		public void ToggleCheck() {
			// Three-state cycle: Checked to Indeterminate to Unchecked to Checked.
			if (ThreeState) {
				if (CheckState == CheckState.Checked) {
					CheckState = CheckState.Indeterminate;
				}
				else if (CheckState == CheckState.Indeterminate) {
					CheckState = CheckState.Unchecked;
				}
				else {
					CheckState = CheckState.Checked;
				}
			}
			else {
				// Two-state: Checked becomes Unchecked, and anything else becomes Checked.
				CheckState = CheckState == CheckState.Checked
					? CheckState.Unchecked
					: CheckState.Checked;
			}
		}

		protected virtual void OnCheckedChanged() {
			if (CheckedChanged != null) {
				CheckedChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			// The image overload is used only when there is an image, and then it is drawn into
			// imageBounds from the last layout.
			if (Image != null) {
				CheckBoxRenderer.DrawCheckBox(
					e.Graphics,
					boxBounds.Location,
					textBounds,
					Text,
					Font,
					Flags,
					Image,
					imageBounds,
					Focused,
					CheckBoxState);
			}
			else {
				CheckBoxRenderer.DrawCheckBox(
					e.Graphics,
					boxBounds.Location,
					textBounds,
					Text,
					Font,
					Flags,
					Focused,
					CheckBoxState);
			}
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			Hot = true;
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			Hot = false;
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left) {
				Pressed = true;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left) {
				Pressed = false;
			}

			// The release point is tested against the client area, so releasing outside the
			// control neither toggles nor leaves Hot set.
			bool control = new Rectangle(Point.Empty, Size).Contains(e.Location);

			Hot = control;

			// Only a left-button release inside the control toggles. Pressed has already been
			// cleared above.
			if (control && e.Button == MouseButtons.Left) {
				ToggleCheck();
			}
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);

			UpdateLayout();
		}

		protected override void OnRightToLeftChanged(EventArgs e) {
			base.OnRightToLeftChanged(e);

			UpdateLayout();
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// Only width changes relay out. OnApplyLayout sets Height, which raises another
			// resize; the width is unchanged then, so the layout does not recurse.
			if (prevWidth != this.Width) {
				UpdateLayout();
				prevWidth = this.Width;
			}
		}

		protected override bool ProcessDialogKey(Keys keyData) {
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			// Toggles on key-up for Space alone, with no modifiers since KeyData includes them,
			// and marks the key handled before base handlers see it.
			if (e.KeyData == Keys.Space) {
				ToggleCheck();
				e.Handled = true;
			}

			base.OnKeyUp(e);
		}

		protected void UpdateLayout() {
			CalculateLayout(Width, true);
		}

		/// <summary>
		/// Returns the height needed at the given width. The rectangles are passed to OnApplyLayout
		/// only when applyChanges is true, so GetHeight has no side effects.
		/// </summary>
		protected virtual int CalculateLayout(int width, bool applyChanges) {
			Bounds box = new Bounds();
			Bounds text = new Bounds();
			Bounds img = new Bounds();

			// The check glyph area is fixed at 13×13 whatever the font size.
			box.Size = new Size(13, 13);

			box.X = RightToLeft == RightToLeft.Yes
				? width - Padding.Right - box.Width
				: Padding.Left;

			// A MaximumSize height of 0 means no limit, so text measuring is unbounded vertically.
			int maxHeight = Int32.MaxValue;
			if (MaximumSize.Height != 0) {
				maxHeight = MaximumSize.Height;
			}

			// Text column width. For width 200, padding 3 on each side and no image: 200 - (13 + 1
			// + 6) = 180. With a 16-wide image: 200 - (13 + 3 + 16 + 1 + 6) = 161.
			int maxWidth = width - (box.Width + (Image != null ? BoxImageGap + Image.Width : 0) + ImageTextGap + Padding.Horizontal);
			text.Size = TextRenderer.MeasureText(Text, Font, new Size(maxWidth, maxHeight), Flags);
			text.Height = Math.Min(maxHeight, text.Height);

			// Left-to-right: 200 - 3 - 180 = 17, which equals Padding.Left + 13 + 1. Right-to-left
			// shifts the measured text to the far end of its column.
			text.X = RightToLeft == RightToLeft.Yes
				? Padding.Left + (maxWidth - text.Width)
				: width - Padding.Right - maxWidth;

			int height = Math.Max(box.Height, text.Height);

			if (Image != null) {
				height = Math.Max(height, Image.Height);
				img.Size = Image.Size;

				img.X = RightToLeft == RightToLeft.Yes
					? box.X - BoxImageGap - img.Width
					: box.Right + BoxImageGap;
			}

			text.Y = 0;
			// The text rectangle spans the full height so that the VerticalCenter flag centres the
			// text against the box and image.
			text.Height = height;

			// With no image, img.Height is 0. For height 40: Center gives box.Y = 13. Top gives
			// imgGap = 13 and box.Y = 0. Bottom gives box.Y = 40 - 13 + 0 = 27.
			if (CheckAlign == VerticalAlignment.Center) {
				box.Y = (height - box.Height) / 2;
				img.Y = (height - img.Height) / 2;
			}
			else if (CheckAlign == VerticalAlignment.Top) {
				int imgGap = Math.Max(box.Height, img.Height);
				box.Y = (imgGap - box.Height) / 2;
				img.Y = (imgGap - img.Height) / 2;
			}
			else {
				int imgGap = Math.Max(box.Height, img.Height);
				box.Y = height - imgGap + (imgGap - box.Height) / 2;
				img.Y = height - imgGap + (imgGap - img.Height) / 2;
			}

			if (applyChanges) {
				OnApplyLayout(box.Rectangle, text.Rectangle, img.Rectangle, height);
			}

			return height;
		}

		protected virtual void OnApplyLayout(Rectangle boxBounds, Rectangle textBounds, Rectangle imageBounds, int height) {
			this.boxBounds = boxBounds;
			this.textBounds = textBounds;
			this.imageBounds = imageBounds;
			// Setting Height raises OnResize, but since the width is unchanged no new layout runs.
			Height = height;
			Invalidate();
		}
	}
}
