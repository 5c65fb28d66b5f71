namespace Obnevio.Metadata.UI;

#region Using Namespaces

using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Metadata.Error;
using Obnevio.Metadata.Properties;

#endregion

public class LfHintTextBox : SelneDorBox
{
	/// <summary>
	/// Construct a new LfHintTextBox
	/// </summary>
	public LfHintTextBox()
		: base()
	{
		// Remembers the starting colour so it can be restored once the grey hint colour is no
		// longer needed.
		this.foreColor = this.ForeColor;
	}

	/// <summary>
	/// Text to be displayed as hint. The hint is a quick way for a
	/// control to prompt input of a certain type from the user.
	/// </summary>
	public string HintText
	{
		get { return hintText; }
		set
		{
			this.hintText = value;
			// Setting the hint also overwrites whatever text the box held, so the hint shows at
			// once.
			this.Text = this.hintText;
		}
	}

	/// <summary>
	/// Text inputed from the user, only return non-empty
	/// string if the user actually input something instead 
	/// of <see cref="LfHintTextBox.HintText"/>.
	/// </summary>
	public string InputText
	{
		get
		{
			// Text equal to the hint counts as empty, so typing exactly the hint text reads back
			// as no input.
			if (this.Text == this.HintText)
			{
				return String.Empty;
			}

			return this.Text;
		}
	}

	private string hintText = string.Empty;
	private Color foreColor;

	private void UpdateCharFormat()
	{
		Color frColor = foreColor;
		if (!this.Focused
			&& !string.IsNullOrEmpty(hintText)
			&& string.IsNullOrEmpty(this.InputText))
		{
			// Grey marks the hint; it applies only while unfocused with no real input.
			frColor = Color.Gray;
		}

		this.ForeColor = frColor;
	}

	/// <summary>
	/// Overwrite of OnCreateControl
	/// </summary>
	protected override void OnCreateControl()
	{
		base.OnCreateControl();
		UpdateCharFormat();
	}

	/// <summary>
	/// Overwrite of OnGotFocus
	/// </summary>
	/// <param name="e"></param>
	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);

		if (!string.IsNullOrEmpty(hintText) && string.IsNullOrEmpty(this.InputText))
		{
			// Removes the hint on entry so typing begins in an empty box.
			this.SelectedText = this.Text = String.Empty;
			this.Clear();
		}

		UpdateCharFormat();
	}

	/// <summary>
	/// Overwrite of OnLostFocus
	/// </summary>
	/// <param name="e"></param>
	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);

		if (!string.IsNullOrEmpty(hintText) && string.IsNullOrEmpty(this.InputText))
		{
			// Puts the hint back when the user leaves the box empty.
			this.Text = hintText;
		}

		UpdateCharFormat();
	}
}
