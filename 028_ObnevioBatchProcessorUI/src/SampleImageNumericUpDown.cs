using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.UI
{
	/// <summary>
	/// Sample image up-down control.
	/// </summary>
	public class SampleImageNumericUpDown : UpDownBase
	{
		/// <summary>
		/// The amount to increment by for down button clicks
		/// </summary>
		private const int DownDirectionIncrement = -1;
		/// <summary>
		/// The amount to increment by for up button clicks
		/// </summary>
		private const int UpDirectionIncrement = 1;
		/// <summary>
		/// return value of FindNextValue function when no applicable sample image can be found in the container.
		/// </summary>
		private const int FindNextValueFailed = -1;

		/// <summary>
		/// Container searched for free numbers and for swaps. With none, the buttons and typed
		/// numbers change nothing.
		/// </summary>
		private SampleImages container = null;
		private SampleImage sampleImage = null;

		/// <summary>
		/// True if the value of this control or the underlayer sampleImage is being changed programmatically.
		/// False if it is changing due to direct user action.
		/// </summary>
		private bool changingValue = false;

		/// <summary>
		/// An event that is raised when the value of sample image number changes.
		/// </summary>
		public event EventHandler ValueChanged;

		#region Public Properties

		[System.ComponentModel.Browsable( false )]
		[System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public SampleImages ImageContainer
		{
			get 
			{ 
				return this.container; 
			}
			set 
			{ 
				this.container = value; 
			}
		}

		[System.ComponentModel.Browsable( false )]
		[System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public SampleImage SampleImage
		{
			get 
			{ 
				return this.sampleImage; 
			}
			set
			{
				this.changingValue = true;
				// Only a different image refreshes the text.
				if (this.sampleImage != value)
				{
					this.sampleImage = value;
					this.UpdateEditText();
				}
			}
		}

		/// <summary>
		/// Provide an override that hides this to avoid accidentally displaying the sample image number 
		/// in the property grid.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never), 
		 System.ComponentModel.Browsable(false), 
		 System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Handles the click of the down button.
		/// </summary>
		public override void DownButton() 
		{
			int sampleNumber = this.SampleImage.SampleImageNumber;
			int sampleImageNumber = this.FindNextSampleImageNumber(sampleNumber, DownDirectionIncrement);
			// A failed search or an unchanged number leaves the image and the text alone.
			if (sampleImageNumber != FindNextValueFailed && sampleNumber != sampleImageNumber)
			{
				this.changingValue = true;
				this.SampleImage.SampleImageNumber = sampleImageNumber;
				this.UpdateEditText();
			}
		}

		/// <summary>
		/// Handles the click of the up button.
		/// </summary>
		public override void UpButton()
		{
			int sampleNumber = this.SampleImage.SampleImageNumber;
			int sampleImageNumber = this.FindNextSampleImageNumber(sampleNumber, UpDirectionIncrement);
			// A number already used in the container is stepped past, never taken.
			if (sampleImageNumber != FindNextValueFailed)
			{
				this.changingValue = true;
				this.SampleImage.SampleImageNumber = sampleImageNumber;
				this.UpdateEditText();
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Update the editing field.
		/// </summary>
		protected override void UpdateEditText()
		{
			//If user is editing, parse the text. This needs to occur even when this.changingValue is false so that the 
			//sample image number will be updated when the user focus changes. 
			if (UserEdit)
			{
				this.ParseEditText();
			}

			if (this.changingValue)
			{
				// Tells the base class the next Text change is programmatic, so assigning Text
				// does not mark a user edit.
				this.ChangingText = true;

				// Zero or negative numbers show as an empty box.
				if ((this.sampleImage != null) && 
					(this.sampleImage.SampleImageNumber > 0))
				{
					this.Text = this.sampleImage.SampleImageNumber.ToString();
				}
				else
				{
					this.Text = String.Empty;
				}

				// Raised after the text is set, and only for changes flagged by changingValue;
				// typing alone raises nothing until it is parsed.
				this.OnValueChanged();
				changingValue = false;
			}
		}

		/// <summary>
		/// The event that is raised whenever the sample image number changes.
		/// </summary>
		protected virtual void OnValueChanged()
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Parse the editing field and update this.SampleImage according to the input value.
		/// </summary>
		protected virtual void ParseEditText()
		{
			// Empty, non-numeric, non-positive or failing input leaves every number unchanged.
			// UserEdit is cleared in every case.
			try
			{
				if (String.IsNullOrEmpty(this.Text))
				{
					return;
				}

				if (this.ImageContainer == null)
				{
					return;
				}

				int newSampleImageNumber;

				if (Int32.TryParse(this.Text, out newSampleImageNumber))
				{
					// Do not allow to assign non-positive number to the sample image
					if (newSampleImageNumber <= 0)
					{
						return;
					}

					SampleImage sampleImageFound = this.ImageContainer.FindPage(newSampleImageNumber);
					
					// Not find any sample image that holds this number. Use this number for current sample image.
					if (sampleImageFound == null)
					{
						this.changingValue = true;
						this.sampleImage.SampleImageNumber = newSampleImageNumber;
					}
					// If the sample image found is not current one: exchange sample image number.
					else if (sampleImageFound != this.sampleImage)
					{
						this.changingValue = true;
						// The swap keeps numbers unique. With this image at 2 and another at 5,
						// typing 5 gives the other image 2 and this one 5. The other image takes
						// its number first, because the old number is read from this image.
						sampleImageFound.SampleImageNumber = this.sampleImage.SampleImageNumber;
						this.sampleImage.SampleImageNumber = newSampleImageNumber;
					}
				}
				else
				{
					return;
				}
			}
			catch
			{
				return;
			}
			finally
			{
				this.UserEdit = false;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// When the focus is lost, update the sample image number.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);

			if (this.UserEdit)
			{
				this.UpdateEditText();
			}
		}

		protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
		{
			base.OnTextBoxKeyPress (source, e);

			// Digits and backspace pass. Ctrl and Alt combinations pass so shortcuts still work.
			// Any other key is swallowed and commits a pending edit.
			if (!char.IsDigit(e.KeyChar) && 
				e.KeyChar != (char) Keys.Back &&
				(Control.ModifierKeys & (Keys.Control | Keys.Alt)) == 0)
			{
				e.Handled = true;
				if (this.UserEdit)
				{
					this.UpdateEditText();
				}
			}
		}

		/// <summary>
		/// When ENTER is hit, update the sample image number.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			// Enter commits the typed number and is marked handled before the base class sees it.
			if (e.KeyCode == Keys.Return && this.UserEdit)
			{
				this.UpdateEditText();
				e.Handled = true;
			}
			
			base.OnKeyDown (e);
		}

		#endregion

		/// <summary>
		/// Find the next sample image number that can be used in the container.
		/// </summary>
		/// <param name="currentValue">The current sample image number being used.</param>
		/// <param name="incrementAmount">A positive/negative number used to adjust the current value.</param>
		/// <returns>
		/// The new sample image number incremented by the incrementAmount that can be used in the container.
		/// A negative number indicates that no sample image can be found in the container.
		/// </returns>
		protected virtual int FindNextSampleImageNumber(int currentValue, int incrementAmount)
		{
			if (this.ImageContainer == null)
			{
				return FindNextValueFailed;
			}

			SampleImage sampleImage = null;

			int newValue = currentValue + incrementAmount;
			// Walks past every number already held. With 4 and 5 held, up from 3 tries 4 and 5 and
			// returns 6. With 2 and 1 held, down from 3 reaches 0 and fails.
			for (sampleImage = ImageContainer.FindPage(newValue); 
				 (sampleImage != null) && (newValue > 0); 
				 newValue += incrementAmount, sampleImage = ImageContainer.FindPage(newValue))
			{
			}

			// Reaching 0 means no free positive number lies below the start.
			return (newValue == 0) ? FindNextValueFailed : newValue;
		}
	}
}
