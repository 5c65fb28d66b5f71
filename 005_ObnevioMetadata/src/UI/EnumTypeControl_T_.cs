/*
 * Builds a control that lets the user pick one value from a list: a single value is shown as a
 * plain label, and two or more become a vertical stack of radio buttons sized to their display
 * text. The constructor clamps the starting index before building the children. Each radio's Tag
 * holds its list index, which the CheckedChanged handler copies into selectedIndex so Operation
 * returns the chosen value.
 */
namespace Obnevio.Metadata.UI;

using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Obnevio.Metadata.Error;
using System.ComponentModel;

/// <summary>
/// Control to display selection of Enum type by <u>Radio Button</u>
/// </summary>
/// <typeparam name="T">Any enum type</typeparam>
public class EnumTypeControl<T> : RtlUserControl
{
	/// <summary>
	/// Pixels added to each radio's measured text width to leave room beside the text.
	/// </summary>
	private const int RadioTxtIndent = 24;

	private System.ComponentModel.IContainer components;
	private Label childLabel;

	private int selectedIndex = 0;
	/// <summary>
	/// Keyed by value, so a list holding the same value twice makes InitializeComponent throw when
	/// adding the second radio.
	/// </summary>
	private Dictionary<T, RadioButton> childRadios = new Dictionary<T, RadioButton>();
	protected List<T> enumValues = new List<T>();

	/// <summary>
	/// Construct new instance of <see cref="EnumTypeControl&#60;T&#62;"/>
	/// </summary>
	/// <param name="enumValues">Collection of valid values</param>
	/// <param name="selectedIndex">The default selection</param>
	public EnumTypeControl(List<T> enumValues, int selectedIndex)
	{
		// Null and empty lists are both rejected, so Operation can always index the list.
		if (enumValues == null || enumValues.Count == 0)
		{
			throw ER.NewArgumentNullException(nameof(enumValues));
		}

		// An index past the end becomes 0, and a negative one is set to 0 below; e.g. index 5 with
		// 3 values selects the first.
		if (selectedIndex >= enumValues.Count)
		{
			selectedIndex = 0; // convert it to 0
		}

		this.enumValues = enumValues;
		if (selectedIndex < 0)
		{
			this.selectedIndex = 0;
		}
		else
		{
			this.selectedIndex = selectedIndex;
		}

		this.InitializeComponent();
	}

	private void InitializeComponent()
	{
		if (enumValues.Count == 1)
		{
			childLabel = new Label();
		}
		else
		{
			foreach (T paramType in enumValues)
			{
				childRadios.Add(paramType, new RadioButton());
			}
		}

		this.SuspendLayout();

		// 
		// Children controls
		// 
		if (enumValues.Count == 1)
		{
			T paramType = enumValues[0];

			childLabel.AutoSize = true;
			childLabel.Location = new System.Drawing.Point(3, 3);
			childLabel.Name = $"ux{paramType.ToString()}";
			childLabel.Size = new System.Drawing.Size(25, 13);
			childLabel.TabIndex = 0;
			childLabel.Text = SR.GetEnumDisplayName(paramType.GetType(), paramType);
		}
		else
		{
			int i = 0;
			int positionY = 0;

			foreach (var kvP in childRadios)
			{
				T paramType = kvP.Key;
				string label = SR.GetEnumDisplayName(paramType.GetType(), paramType);
				int curWidth = TextRenderer.MeasureText(label, this.Font, System.Drawing.Size.Empty, TextFormatFlags.SingleLine).Width;

				RadioButton radio = kvP.Value;

				radio.AutoSize = true;
				radio.Checked = i == this.selectedIndex;
				radio.Location = new System.Drawing.Point(0, positionY);
				radio.Margin = new System.Windows.Forms.Padding(0);
				radio.Name = $"ux{paramType.ToString()}";
				radio.Size = new System.Drawing.Size(
					curWidth + RadioTxtIndent,
					17);
				radio.TabIndex = (i - this.selectedIndex + this.enumValues.Count) % this.enumValues.Count;
				radio.TabStop = true;
				radio.Tag = i;
				radio.Text = label;
				radio.UseVisualStyleBackColor = true;
				radio.CheckedChanged += Radio_CheckedChanged;

				i++;
				positionY += radio.Height;
			}
		}

		// 
		// EnumTypeControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		int width = 0;
		int height = 0;

		if (enumValues.Count == 1)
		{
			this.Controls.Add(this.childLabel);
			width = childLabel.Width + childLabel.Margin.Horizontal;
			height = childLabel.Height + childLabel.Margin.Vertical;
		}
		else
		{
			this.Controls.AddRange(childRadios.Values.ToArray());
			foreach (RadioButton radio in childRadios.Values)
			{
				if (width < radio.Width)
					width = radio.Width;
				height += radio.Height;
			}
		}

		this.Name = "EnumTypeControl";		
		this.Size = new System.Drawing.Size(width, height);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	private void Radio_CheckedChanged(object sender, EventArgs e)
	{
		RadioButton radio = sender as RadioButton;
		if (radio != null && radio.Checked)
		{
			// Only the radio becoming checked updates the index; the one being unchecked raises
			// the same event and is ignored.
			this.selectedIndex = (int)radio.Tag;
		}
	}

	/// <summary>
	/// The selected value
	/// </summary>
	[Browsable(false)]
	public T Operation
	{
		get { return enumValues[this.selectedIndex]; }
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}
