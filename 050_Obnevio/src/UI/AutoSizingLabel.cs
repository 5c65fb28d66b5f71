using System;

#nullable disable

namespace Obnevio.UI
{
#if AddIn
	[System.AddIn.StandardAddInAttribute()]
#endif
	public class AutoSizingLabel : System.Windows.Forms.Label, Obnevio.ComponentModel.IHeightDependsOnWidth, Obnevio.ComponentModel.IResizableHeight
	{
		private int previousHeight;
		private int maxHeight;

		public event EventHandler<Obnevio.ChangedEventArgs<int>> HeightChanged;

		[System.ComponentModel.Browsable(false)]
		public override System.Drawing.Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}

            set
            {
				base.MaximumSize = value;
            }
		}

		[System.ComponentModel.Category("Layout")]
		public int MaximumHeight
		{
			get
			{
				return this.maxHeight;
			}

			set
			{
				if(this.maxHeight != value)
				{
					this.maxHeight = value;
                    this.UpdateSize();
				}
			}
		}

		protected virtual void OnHeightChanged(int oldHeight, int newHeight)
		{
			EventHandler<Obnevio.ChangedEventArgs<int>> heightChangedHandler = this.HeightChanged;
			if(heightChangedHandler != null)
			{
				heightChangedHandler(this, new Obnevio.ChangedEventArgs<int>(oldHeight, newHeight));
			}
		}

		protected override void OnResize(EventArgs e)
		{
			if(this.previousHeight != this.Height)
			{
				this.OnHeightChanged(this.previousHeight, this.Height);
			}

			this.previousHeight = this.Height;
			base.OnResize(e);
            this.UpdateSize();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
            this.UpdateSize();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
            this.UpdateSize();
		}

		private void UpdateSize()
		{
			this.Height = this.GetHeight(this.Width);
		}

		public int GetHeight(int width)
		{
			System.Windows.Forms.TextFormatFlags flags = System.Windows.Forms.TextFormatFlags.NoPrefix | System.Windows.Forms.TextFormatFlags.WordBreak;
            if(this.AutoEllipsis)
            {
				flags |= System.Windows.Forms.TextFormatFlags.EndEllipsis;
            }

			int maxHeight = this.MaximumHeight == 0 ? int.MaxValue : this.MaximumHeight;
			System.Drawing.Size textSize = System.Windows.Forms.TextRenderer.MeasureText(this.Text, this.Font, new System.Drawing.Size(width, maxHeight), flags);
			if(this.MaximumHeight > 0)
			{
				return Math.Min(textSize.Height, this.MaximumHeight);
			}

			return textSize.Height;
		}

		private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSizingLabel));
			this.SuspendLayout();
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Transparent;
            this.ResumeLayout(false);
        }

		#region IResizableHeight Members

		int Obnevio.ComponentModel.IResizableHeight.Height
		{
			get
			{
				return this.Height;
			}
			set
			{
				this.Height = value;
			}
		}

		#endregion
	}
}
