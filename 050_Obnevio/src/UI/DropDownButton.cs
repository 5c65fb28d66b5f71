using System;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Windows.Forms;

#nullable disable

namespace Obnevio.UI
{
	/// <summary>
	/// Provides the look and feel of a <see cref="ComboBox"/> drop down button
	/// in any context.
	/// </summary>
	#if AddIn
	[System.AddIn.StandardAddIn()]
	#endif
	public class DropDownButton : System.Windows.Forms.Control
	{
		private ComboBoxState state = ComboBoxState.Normal;
		private ComboBoxState prevState = ComboBoxState.Normal;

		public DropDownButton()
		{
			this.Size = new Size(21, 21);
		}

		/// <summary>
		/// Gets/sets the state of the drop down button.
		/// </summary>
		public ComboBoxState State
		{
            [System.Diagnostics.DebuggerStepThrough()]
			get
			{
				return this.state;
			}
			set
			{
                this.state = value;
                this.Invalidate();
			}
		}

		private System.Windows.Forms.ButtonState GetButtonState(ComboBoxState state)
		{
			if(State == ComboBoxState.Disabled)
			{
				return ButtonState.Inactive;
			}
			if(State == ComboBoxState.Pressed)
			{
				return ButtonState.Pushed;
			}

			return ButtonState.Normal;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if(ComboBoxRenderer.IsSupported)
			{
				ComboBoxRenderer.DrawDropDownButton(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), this.State);
			}
			else
			{
				ControlPaint.DrawComboButton(e.Graphics, new Rectangle(0, 0, this.Width, this.Height),
					this.GetButtonState(this.State));
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if(this.Focused)
			{
				Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
				if(!ComboBoxRenderer.IsSupported)
				{
                    rect.Inflate(-2, -2);
				}
				ControlPaint.DrawFocusRectangle(e.Graphics, rect);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.Invalidate();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if(!this.Enabled)
			{
                this.prevState = this.State;
				this.State = ComboBoxState.Disabled;
			}
			else
			{
                this.State = this.prevState;
			}

			base.OnEnabledChanged(e);
		}

		#region Mouse Events
		protected override void OnMouseEnter(EventArgs e)
		{
			this.State = ComboBoxState.Hot;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.State = ComboBoxState.Normal;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			this.State = ComboBoxState.Hot;
			base.OnMouseClick(e);
		}

		protected override void OnClick(EventArgs e)
		{
			this.State = ComboBoxState.Normal;
			base.OnClick(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Rectangle clientRect = new Rectangle(0, 0, this.Width, this.Height);
			if(e.Button == MouseButtons.Left && clientRect.Contains(e.Location))
			{
				this.State = ComboBoxState.Pressed;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.State = ComboBoxState.Hot;
			base.OnMouseUp(e);
		}
		#endregion

		#region Keyboard events
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyData == System.Windows.Forms.Keys.Space)
			{
				this.State = ComboBoxState.Pressed;
				e.Handled = true;
			}

			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyData == System.Windows.Forms.Keys.Space)
			{
				this.OnClick(EventArgs.Empty);
				this.State = ComboBoxState.Normal;
				e.Handled = true;
			}

			base.OnKeyUp(e);
		}
		#endregion

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DropDownButton
			// 
			this.ResumeLayout(false);

		}
	}
}
