using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#nullable disable

namespace Obnevio.UI
{
    /// <summary>
    /// Owner-drawn drop-down list of colours. Items mirrors Colors, with an optional transparent
    /// label at index zero and an optional "more" label kept last.
    /// </summary>
    [Serializable]
    public class ColorCombo : System.Windows.Forms.ComboBox
    {
		#region Private Members
		private bool allowChooseAnyColor; //the user can specify any color or just colors in the combo box list
		private bool customColorHasBeenAdded; //when the user specifies a custom color, it is added in place of the previous customly chosen color
		private string moreItemLabel = string.Empty; //this is the label of the itemized choice
        private bool allowChooseTransparent; //adds the label of the transparent itemized choice
		private string transparentItemLabel = string.Empty; //this is the label of the itemized choice
		private int[] customColors;
		private int previousIndex; //should always be represent the index of the color which is selected
        #endregion

        #region Constructors
        public ColorCombo()
        {
			this.Colors = new Obnevio.Collections.NoisyList<Color>();
			this.Colors.ItemAdded += this.Colors_ItemAdded;
			this.Colors.ItemRemoved += this.Colors_ItemRemoved;
			this.Colors.ItemRemovedAt += this.Colors_ItemRemovedAt;
			this.Colors.ItemInserted += this.Colors_ItemInserted;
			this.Colors.ItemRangeAdded += this.Colors_ItemRangeAdded;
			this.Colors.ItemRangeInserted += this.Colors_ItemRangeInserted;
			this.Colors.ItemsCleared += this.OnCleared;
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        #endregion

        #region Events
        public event EventHandler<Obnevio.RequestEventArgs<string, Color>> ResolveColorName;
        #endregion

        #region Protected/Private Methods
        /// <summary>
        /// Clearing Colors empties Items, labels included, so the enabled labels are added back and
        /// the custom colour slot is forgotten.
        /// </summary>
        private void OnCleared(object sender, Obnevio.Collections.NoisyList<Color>.ItemsClearedEventArgs e)
        {
			this.Items.Clear();
			this.customColorHasBeenAdded = false;

            if(this.AllowChooseAnyColor)
            {
				this.AddMoreItemChoice();
            }

            if(this.AllowChooseTransparent)
            {
				this.AddTransparentItemChoice(this.TransparentItemLabel);
            }
        }

		/// <summary>
		/// Hidden so callers change the list through Colors; the handlers below keep Items in step
		/// with it.
		/// </summary>
		private new ComboBox.ObjectCollection Items
		{
			get
			{
				return base.Items;
			}
		}

        #endregion

        #region Public Properties/Methods

        /// <summary>
        /// Gets/sets whether a custom color can be chosen. When a custom color is chosen,
        /// it is added in place of the previous color selected custom
        /// </summary>
        public bool AllowChooseAnyColor
		{
			get
			{
				return this.allowChooseAnyColor;
			}

            set
            {				
				this.allowChooseAnyColor = value;
				if(this.allowChooseAnyColor)
				{
                    // The Contains check stops a second "more" label when the flag is set twice.
                    if(!this.Items.Contains(this.MoreItemLabel))
					{
						this.Items.Add(this.MoreItemLabel);
					}
				}
				else
				{
					this.Items.Remove(this.MoreItemLabel);
				}	
            }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Obnevio.Collections.NoisyList<Color> Colors
		{
			get;
			private set;
		}

        /// <summary>
        /// Gets/sets the the label that represents an itemized choice on opening a color dialog to chose
        /// any color
        /// </summary>
        [Localizable(true)]
		public string MoreItemLabel
		{
			get
			{
				return this.moreItemLabel;
			}

			set
			{
                if(this.moreItemLabel != value)
				{
					// The old label is removed before the new one is stored, otherwise it would no
					// longer match and would stay in the list.
					this.Items.Remove(this.moreItemLabel);
					// Null becomes an empty string so Items never holds a null label.
					this.moreItemLabel = value != null ? value : string.Empty;

					if(this.AllowChooseAnyColor)
					{
						this.Items.Add(this.moreItemLabel);
					}					
				}				
			}			
		}

		/// <summary>
		/// Convenience method that adds identical behavior to <see cref="M:ColorCombo.AllowChooseAnyColor"/>. 
		/// Sets the itemized text to display when a custom color can be chosen, calls <see cref="M:Obnevio.UI.ColorCombo.AddMoreItemChoice"/>
		/// </summary>
		/// <param name="text"></param>
		public void AddMoreItemChoice(string text)
		{
			this.MoreItemLabel = text;
			this.AllowChooseAnyColor = true;
		}

        /// <summary>
        ///	Convenience method that adds identical behavior to <see cref="M:Obnevio.UI.ColorCombo.AllowChooseAnyColor"/>
        /// </summary>
        public void AddMoreItemChoice()
		{
			this.AllowChooseAnyColor = true;
		}
        /// <summary>
        /// Convenience method that sets <see cref="P:Obnevio.UI.ColorCombo.AllowChooseTransparent"/> to true
        /// and sets the <see cref="P:Obnevio.UI.ColorCombo.TransparentItemLabel"/> given the text is not null
        /// </summary>
        /// <param name="text"></param>
        public void AddTransparentItemChoice(string text)
        {
			this.TransparentItemLabel = text;
            this.AllowChooseTransparent = true;
        }

		/// <summary>
		/// Gets/sets the text to display when the user is given the choice of
		/// using a transparent color. This label will always be at position index zero.
		/// </summary>
		public string TransparentItemLabel
        {
            get
            {
				return this.transparentItemLabel;
            }

            set
            {
				if(this.transparentItemLabel != value)
                {
					// Same order as MoreItemLabel: remove under the old text, then insert the new
					// text at index zero.
					this.Items.Remove(this.transparentItemLabel);
					this.transparentItemLabel = value ?? string.Empty;
					if(this.allowChooseTransparent)
                    {
						this.Items.Insert(0, this.transparentItemLabel);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets whether a transparent color can be chosen by
        /// adding a <see cref="P:Obnevio.UI.ColorCombo.TransparentItemLabel"/> as the first item in the list of <see cref="T:Obnevio.UI.ColorCombo.Items"/>
        /// </summary>
        public bool AllowChooseTransparent
        {
            get
            {
				return this.allowChooseTransparent;
            }

            set
            {
				this.allowChooseTransparent = value;
                if(this.allowChooseTransparent)
                {
					if(!this.Items.Contains(this.TransparentItemLabel))
					{						
						//index zero always represents the the item which is the transparent label
						this.Items.Insert(0, this.TransparentItemLabel);
					}
                }
                else
                {
					this.Items.Remove(this.TransparentItemLabel);
                }
            }
        }

		/// <summary>
		/// This methods selects the indexed value given the color. If the color is not contained with
		/// in any of the items, and allowChooseAnyColor is set to true then the index value represents
		/// an added color which has not been identified in the default colors of the combo box
		/// </summary>
		/// <param name="color"></param>
		public void SetToColor(Color color)
		{
			// Only Color items are compared, so the text labels are skipped.
			for(int i = 0; i < this.Items.Count; i++)
			{
                if(this.Items[i] is Color)
				{
					Color comboColor = (Color) this.Items[i];
					if(this.SameColor(color, comboColor))
					{
						this.SelectedIndex = i;
						return;
					}
				}
			}

            if(this.AllowChooseAnyColor)
			{
				// Only reached when no item matches. The added colour sits just before the "more"
				// label, at Count − 2 in Items.
				this.Colors.Add(color);
				this.SelectedIndex = this.Items.Count - 2;
				this.customColorHasBeenAdded = true;
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
            TextFormatFlags flags = TextFormatFlags.EndEllipsis |
                                    TextFormatFlags.NoClipping |
                                    TextFormatFlags.NoPrefix |
                                    TextFormatFlags.SingleLine |
                                    TextFormatFlags.VerticalCenter |
                                    TextFormatFlags.LeftAndRightPadding;

			if(this.RightToLeft == RightToLeft.Yes)
			{
                flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
			}

            // Label rows are found by position: index zero when transparency is on, the last index
            // when custom colours are on.
            if((e.Index == 0 && this.AllowChooseTransparent) || (e.Index == this.Items.Count - 1 && this.AllowChooseAnyColor))
            {
				e.DrawBackground();
				string text = e.Index == 0 ? this.TransparentItemLabel : this.MoreItemLabel;
				TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, e.ForeColor, flags);
				return;
			}


			if(e.Index >= 0 && e.Index < this.Items.Count && this.Items[e.Index] is Color)
			{
                if(e.State.HasFlag(DrawItemState.Focus) && e.State.HasFlag(DrawItemState.Selected)
						&& e.State.HasFlag(DrawItemState.ComboBoxEdit))
                {
					// Change background color
					e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                }
				else
                {
					// Change background color
					e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                }

				Color drawColor = (Color)this.Items[e.Index];
				string drawText = this.OnResolveColorName(drawColor);

				// Set the color of the background
				if(drawColor == Color.Transparent)
				{
					// Transparent is shown as the window colour so the swatch stays visible.
					drawColor = SystemColors.Window;
				}

				// Draw a rectangle representing the current color value
				Brush b = null;
				try
				{
					// System brushes are shared and must not be disposed, so only brushes created
					// here are freed in the finally block.
					if(drawColor.IsSystemColor)
						b = SystemBrushes.FromSystemColor(drawColor);
					else
						b = new SolidBrush(drawColor);

					e.Graphics.FillRectangle(b, e.Bounds.X + 2, e.Bounds.Y + 2,
							e.Bounds.Width - 4, e.Bounds.Height - 4);
				}
				finally
				{
					if(!drawColor.IsSystemColor && b != null)
						b.Dispose();
				}

				// Draw a black rectangle around the selected item
				if((e.State & DrawItemState.Focus) == DrawItemState.Focus
						&& (e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
				{
					// Draw a black rectangle around the color do draw
					e.Graphics.DrawRectangle(Pens.Black, e.Bounds.X + 1, e.Bounds.Y + 1,
							e.Bounds.Width - 3, e.Bounds.Height - 3);
				}


				// Since the fore color was not changed the color sent is null
				// set a decent color for the text based on the background
				decimal grayscale = drawColor.R * .30M + drawColor.G * .59M + drawColor.B * .11M;

				// Text colour follows the swatch brightness. For pure red (255, 0, 0) the grey
				// value is 255 × 0.30 = 76.5, below 128, so the text is white. For yellow (255,
				// 255, 0) it is 76.5 + 150.45 = 226.95, so the text is black.
				Color txtColor;
				if(Enabled)
				{
					if(grayscale < 128)
					{
						txtColor = Color.White;
					}
					else
					{
						txtColor = Color.Black;
					}
				}
				else
				{
					txtColor = Color.Gray;
				}

                TextRenderer.DrawText(e.Graphics, drawText, e.Font, e.Bounds, txtColor, flags);
				return;
			}

			// Pass the Draw event to the default handler if
			// the highlighted color is not drawn by this handler
			base.OnDrawItem(e);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// Choosing the last row while custom colours are on opens the colour dialog instead of
			// keeping the label selected.
			if(this.SelectedIndex == this.Items.Count - 1 && this.AllowChooseAnyColor)
			{
				ColorDialog colDialog = new ColorDialog();
				if(this.customColors != null)
				{
					// Custom colours from the previous dialog are handed back so they persist
					// between openings.
					colDialog.CustomColors = this.customColors;
				}

				if(colDialog.ShowDialog(this) == DialogResult.OK)
				{
					this.customColors = colDialog.CustomColors;
					Color colStore = colDialog.Color;
					if(this.Items.Contains(colStore))
					{
                        //if the color the user chose is already in the drop down list, then set the selected item to that
						this.SelectedItem = colStore;
					}
					else
					{
						//remove the previous custom color if there was one 
                        if(this.customColorHasBeenAdded)
						{
							// The previous custom colour is the last of Colors, just before the "more"
							// label at Count − 2 in Items, and is replaced rather than kept.
							this.Colors.RemoveAt(this.Colors.Count - 1);
						}
						this.Colors.Add(colStore);
						// After inserting before the last row, the new colour is at Count − 2.
						this.SelectedIndex = this.Items.Count - 2;
						this.customColorHasBeenAdded = true;
					}
				}
				else
				{
					// On cancel the selection goes back to the index recorded after the last
					// change.
					this.SelectedIndex = this.previousIndex;
				}
			}
			base.OnSelectedIndexChanged(e);
			// Recorded after the base call, so the next cancel can restore it.
			this.previousIndex = this.SelectedIndex;
		}

		/// <summary>
		/// Handlers can supply a display name by setting Handled. Otherwise named colours show
		/// their name and other colours are formatted from their R, G and B values.
		/// </summary>
		protected virtual string OnResolveColorName(Color color)
		{
			if(this.ResolveColorName != null)
			{
				Obnevio.RequestEventArgs<string, Color> resolveEventArgs = new Obnevio.RequestEventArgs<string, Color>(color.Name, color);
				this.ResolveColorName(this, resolveEventArgs);
				if(resolveEventArgs.Handled)
				{
					return resolveEventArgs.Value;
				}
			}
			if(color.IsNamedColor)
			{
				return color.Name;
			}
			else
			{
				return string.Format(Obnevio.Resource.CustomColor, color.R, color.G, color.B);
			}
		}

		private void Colors_ItemRangeInserted(object sender, Obnevio.Collections.NoisyList<Color>.ItemRangeInsertedEventArgs e)
		{
			// An insert at the very end goes before the "more" label so that label stays last.
			if(this.AllowChooseAnyColor && e.Index == this.Items.Count)
			{
				//insert the item before the last item in the collection
                foreach(Color color in e.Collection)
				{
					this.Items.Insert(this.Items.Count - 1, color);
				}
			}
			else
			{
				//just add the items in the order they are received
                int index = e.Index;
				foreach(Color color in e.Collection)
				{
					this.Items.Insert(index++, color);
				}
			}
		}

		private void Colors_ItemRangeAdded(object sender, Obnevio.Collections.NoisyList<Color>.ItemRangeAddedEventArgs e)
		{
            if(this.AllowChooseAnyColor)
			{
				foreach(Color color in e.Collection)
				{
					this.Items.Insert(this.Items.Count - 1, color);
				}
			}
			else
			{
                foreach(Color color in e.Collection)
				{
					this.Items.Add(color);
				}
			}

		}

        private void Colors_ItemInserted(object sender, Obnevio.Collections.NoisyList<Color>.ItemInsertedEventArgs e)
		{
			int index = this.AllowChooseTransparent ? e.Index + 1 : e.Index;
			//there has not been any item placed yet which equates to nothing being opened when the list pops up 
            if(index == this.Items.Count && e.Index != 0 && this.AllowChooseAnyColor)
			{
				//insert the item before the last item in the collection
                this.Items.Insert(index - 1, e.Item);
			}
			else
			{
				this.Items.Insert(index, e.Item);
			}
		}

		private void Colors_ItemRemovedAt(object sender, Obnevio.Collections.NoisyList<Color>.ItemRemovedAtEventArgs e)
		{
            // A removal at the last index is skipped when custom colours are on, since that index
            // holds the "more" label.
            int index = this.AllowChooseTransparent ? e.Index + 1 : e.Index;
            if(index == this.Items.Count - 1 && this.AllowChooseAnyColor)
			{
				return;
			}			
			this.Items.RemoveAt(index);
		}

		private void Colors_ItemRemoved(object sender, Obnevio.Collections.NoisyList<Color>.ItemRemovedEventArgs e)
		{
			this.Items.Remove(e.Item);
		}

		private void Colors_ItemAdded(object sender, Obnevio.Collections.NoisyList<Color>.ItemAddedEventArgs e)
        {
            // Added colours go before the "more" label so it stays last.
            if(this.AllowChooseAnyColor)
			{
				this.Items.Insert(this.Items.Count - 1, e.Item);
			}
			else
			{
				this.Items.Add(e.Item);
			}
		}

		/// <summary>
		/// Compares ARGB only. Color's == operator also compares the name, so a named colour and an
		/// equal unnamed one would not match that way.
		/// </summary>
		public bool SameColor(Color color1, Color color2)
		{
			return color1.A == color2.A && color1.R == color2.R && color1.G == color2.G && color1.B == color2.B;
		}
		#endregion
	}
}
