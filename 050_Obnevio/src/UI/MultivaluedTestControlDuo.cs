using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.UI
{
	/// <summary>
	/// User control for performing simple tests on multi-valued inputs, returning multi-valued results.<br/>
	/// <b>Hint:</b> Use the <seealso cref="PerformTest"/> event to respond to test requests.
	/// </summary>
	public class MultivaluedTestControlDuo : UserControl
	{
		/// <summary>
		/// Creates a new instance of <seealso cref="MultivaluedTestControlDuo" />.
		/// </summary>
		public MultivaluedTestControlDuo()
		{
			InitializeComponent();

			uxInputs.TestValues = new string[] { string.Empty }; //Need at least one value.
			uxResults.TestValues = new string[] { string.Empty };

			// Subscribed only after the initial values are set, so those assignments cannot start
			// a test through this handler.
			uxInputs.TestValuesChanged += Inputs_TestValuesChanged;
		}

		#region Events
		/// <summary>
		/// Occurs when the user initiates a test.
		/// </summary>
		public event EventHandler<RequestEventArgs<string[], string[]>> PerformTest;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets whether the user can enter multiple input values.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowMultipleInputs
		{
			get
			{
				return uxInputs.AllowMultipleValues;
			}
			set
			{
				uxInputs.AllowMultipleValues = value;
			}
		}

		/// <summary>
		/// Gets or sets whether hidden characters should be replaced by codes.
		/// </summary>
		public bool ReplaceHiddenCharactersWithCodes
		{
			get
			{
				return uxReplaceHiddenCharacters.Checked;
			}
			set
			{
				uxReplaceHiddenCharacters.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets the user inputs.
		/// </summary>
		[Browsable(false)]
		public string[] InputValues
		{
			get
			{
				return uxInputs.TestValues;
			}
			set
			{
				uxInputs.TestValues = value;
			}
		}

		/// <summary>
		/// Gets or sets the test/function results.
		/// </summary>
		[Browsable(false)]
		public string[] ResultValues
		{
			get
			{
				return uxResults.TestValues;
			}
			set
			{
				uxResults.Visible = false; //Avoid rendering for each item.
				uxResults.TestValues = value;
				uxResults.Visible = true;
			}
		}
		#endregion

		#region Protected
		/// <summary>
		/// Raises the <seealso cref="MultivaluedTestControlDuo.PerformTest"/> event when the user wants to initiate a test.
		/// </summary>
		/// <param name="inputs"></param>
		/// <returns></returns>
		protected virtual string[] OnPerformTest(string[] inputs)
		{
			// Null or empty input never raises the event. Requests that are not raised or not
			// handled fall through to the single-empty-string result below.
			if (PerformTest != null)
			{
				if (inputs != null)
				{
					if (inputs.Length > 0)
					{
						var e = new RequestEventArgs<string[], string[]>((string[])null, inputs);
						PerformTest(this, e);

						if (e.Handled)
						{
							// Recorded only when a handler marks the request handled.
							lastInput = inputs;
							return e.Value;
						}
					}
				}
			}

			//Return value with empty string if request was not handled.
			//  This makes it distinguishable from the value returned when there is an empty input list.
			return new string[] { string.Empty };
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
		#endregion

		#region Public
		/// <summary>
		/// Requests test inputs and displays test results.
		/// </summary>
		public virtual void PerformTestWithCurrentValues()
		{
			string[] results = OnPerformTest(uxInputs.TestValues);

			//Replace hidden characters in results
			if (results != null && ReplaceHiddenCharactersWithCodes)
			{
				for (int i = 0; i < results.Length; i++)
				{
					// This writes into the array the handler returned, so the handler's own array
					// ends up holding the coded text.
					results[i] = ReplaceHiddenCharacters(results[i]);
				}
			}

			//Display results
			ResultValues = results;
		}
		#endregion

		#region Private
		private string ReplaceHiddenCharacters(string text)
		{
			// Results equal to either resource string are returned as they are.
			if (text == Resource.RegexEmpty || text == Resource.RegexEmptyMatch)
				return text;

			// Example: the result "a", CR, LF, "b" becomes "a\r\nb", shown as six visible
			// characters.
			return text.Replace("\r", "\\r").Replace("\n", "\\n");
		}
		#endregion

		#region Event Handlers
		private void Inputs_TestValuesChanged(object sender, EventArgs e)
		{
			PerformTestWithCurrentValues();
		}

		/// <summary>
		/// Results are fetched again from the raw inputs, so unchecking brings back real line
		/// breaks.
		/// </summary>
		private void ReplaceHiddenCharacters_CheckedChanged(object sender, EventArgs e)
		{
			PerformTestWithCurrentValues();
		}

		//Last input is restored once the multi-valued test control has loaded.
		private void UxInputsLoad(object sender, EventArgs e)
		{
			InputValues = lastInput;
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultivaluedTestControlDuo));
			this.uxContainer = new System.Windows.Forms.SplitContainer();
			this.uxInputsBorder = new System.Windows.Forms.Panel();
			this.uxInputs = new MultivaluedTestControl();
			this.uxTestValueLabel = new System.Windows.Forms.Label();
			this.uxReplaceHiddenCharacters = new System.Windows.Forms.CheckBox();
			this.uxResultValueLabel = new System.Windows.Forms.Label();
			this.uxResultsBorder = new System.Windows.Forms.Panel();
			this.uxResults = new MultivaluedTestControl();
			((System.ComponentModel.ISupportInitialize)(this.uxContainer)).BeginInit();
			this.uxContainer.Panel1.SuspendLayout();
			this.uxContainer.Panel2.SuspendLayout();
			this.uxContainer.SuspendLayout();
			this.uxInputsBorder.SuspendLayout();
			this.uxResultsBorder.SuspendLayout();
			this.SuspendLayout();
			// 
			// uxContainer
			// 
			resources.ApplyResources(this.uxContainer, "uxContainer");
			this.uxContainer.Name = "uxContainer";
			// 
			// uxContainer.Panel1
			// 
			this.uxContainer.Panel1.Controls.Add(this.uxInputsBorder);
			this.uxContainer.Panel1.Controls.Add(this.uxTestValueLabel);
			// 
			// uxContainer.Panel2
			// 
			this.uxContainer.Panel2.Controls.Add(this.uxReplaceHiddenCharacters);
			this.uxContainer.Panel2.Controls.Add(this.uxResultValueLabel);
			this.uxContainer.Panel2.Controls.Add(this.uxResultsBorder);
			// 
			// uxInputsBorder
			// 
			resources.ApplyResources(this.uxInputsBorder, "uxInputsBorder");
			this.uxInputsBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.uxInputsBorder.Controls.Add(this.uxInputs);
			this.uxInputsBorder.Name = "uxInputsBorder";
			// 
			// uxInputs
			// 
			this.uxInputs.ArrangeByTabOrder = true;
			resources.ApplyResources(this.uxInputs, "uxInputs");
			this.uxInputs.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.uxInputs.Name = "uxInputs";
			this.uxInputs.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.uxInputs.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.GrowAndShrink;
			this.uxInputs.ResizeControlsToFitVertically = FlowPanel.AutoResize.GrowAndShrink;
			this.uxInputs.TestValues = new string[0];
			this.uxInputs.Load += new System.EventHandler(this.UxInputsLoad);
			// 
			// uxTestValueLabel
			// 
			resources.ApplyResources(this.uxTestValueLabel, "uxTestValueLabel");
			this.uxTestValueLabel.Name = "uxTestValueLabel";
			// 
			// uxReplaceHiddenCharacters
			// 
			resources.ApplyResources(this.uxReplaceHiddenCharacters, "uxReplaceHiddenCharacters");
			this.uxReplaceHiddenCharacters.AutoEllipsis = true;
			this.uxReplaceHiddenCharacters.Name = "uxReplaceHiddenCharacters";
			this.uxReplaceHiddenCharacters.UseVisualStyleBackColor = true;
			this.uxReplaceHiddenCharacters.CheckedChanged += new System.EventHandler(this.ReplaceHiddenCharacters_CheckedChanged);
			// 
			// uxResultValueLabel
			// 
			resources.ApplyResources(this.uxResultValueLabel, "uxResultValueLabel");
			this.uxResultValueLabel.Name = "uxResultValueLabel";
			// 
			// uxResultsBorder
			// 
			resources.ApplyResources(this.uxResultsBorder, "uxResultsBorder");
			this.uxResultsBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.uxResultsBorder.Controls.Add(this.uxResults);
			this.uxResultsBorder.Name = "uxResultsBorder";
			// 
			// uxResults
			// 
			this.uxResults.ArrangeByTabOrder = true;
			resources.ApplyResources(this.uxResults, "uxResults");
			this.uxResults.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.uxResults.Name = "uxResults";
			this.uxResults.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.uxResults.ReadOnly = true;
			this.uxResults.ResizeControlsToFitHorizontally = FlowPanel.AutoResize.GrowAndShrink;
			this.uxResults.ResizeControlsToFitVertically = FlowPanel.AutoResize.GrowAndShrink;
			this.uxResults.TestValues = new string[0];
			// 
			// MultivaluedTestControlDuo
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxContainer);
			this.Name = "MultivaluedTestControlDuo";
			this.uxContainer.Panel1.ResumeLayout(false);
			this.uxContainer.Panel1.PerformLayout();
			this.uxContainer.Panel2.ResumeLayout(false);
			this.uxContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.uxContainer)).EndInit();
			this.uxContainer.ResumeLayout(false);
			this.uxInputsBorder.ResumeLayout(false);
			this.uxResultsBorder.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Fields
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer uxContainer;
		private System.Windows.Forms.Label uxTestValueLabel;
		private System.Windows.Forms.Label uxResultValueLabel;
		private MultivaluedTestControl uxInputs;
		private MultivaluedTestControl uxResults;
		private System.Windows.Forms.Panel uxInputsBorder;
		private System.Windows.Forms.Panel uxResultsBorder;
		private System.Windows.Forms.CheckBox uxReplaceHiddenCharacters;

		/// <summary>
		/// Static, so every instance shares it: the last handled input of any instance is what a
		/// newly loaded instance shows.
		/// </summary>
		private static string[] lastInput = new string[] { string.Empty };
		#endregion
	}
}
