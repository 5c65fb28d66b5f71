using System;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields;
using Obnevio.UI;
using System.Drawing;

namespace Obnevio.QuickFields.Processes.UI
{
    /// <summary>
    /// A simple <see cref="Obnevio.UI.RtlUserControl"/> that facilitates regular expression input and testing.
    /// </summary>
    public class PatternWithTestControl : Obnevio.UI.RtlUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatternWithTestControl"/> class.
        /// </summary>
        public PatternWithTestControl()
        {
            this.InitializeComponent();

            // set the height to the default value, set by InitializeComponent().
            this.previousHeight = this.Height;
            this.uxTestBox.HasBorderWhileExpanded = false;

            // regular input testing only allows for a single input value
            this.uxTestControl.AllowMultipleInputs = false;
            this.uxTestControl.PerformTest += new EventHandler<RequestEventArgs<string[], string[]>>(uxTestControl_PerformTest);

            // Add each of the pattern matching types to the test mode drop-down
            this.uxMatchType.Items.Add(new Obnevio.Collections.Display<PatternMatchingTokenType>(PatternMatchingTokenType.OneMatch, Resources.PatternMatching_OneMatch));
            this.uxMatchType.Items.Add(new Obnevio.Collections.Display<PatternMatchingTokenType>(PatternMatchingTokenType.AllMatches, Resources.PatternMatching_AllMatches));
            this.uxMatchType.Items.Add(new Obnevio.Collections.Display<PatternMatchingTokenType>(PatternMatchingTokenType.AllMatchMV, Resources.PatternMatching_AllMatchesMV));

            this.uxRegularExpressionHost.UseDelimiters = false;
            // The designer already wires this TextChanged to HandleTestInformationChanged. This
            // handler also reruns the test and then raises RegularExpressionChanged.
            this.uxRegularExpression.TextChanged += new System.EventHandler(HandleRegularExpressionChanged);
        }

        /// <summary>
        /// Gets or sets the regular expression.
        /// </summary>
        public string RegularExpression
        {
            get
            {
                return this.uxRegularExpression.Text;
            }
            set
            {
                this.uxRegularExpression.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [match case].
        /// </summary>
        /// <value><c>true</c> if [match case]; otherwise, <c>false</c>.</value>
        public bool MatchCase
        {
            get
            {
                return this.uxMatchCase.Checked;
            }
            set
            {
                this.uxMatchCase.Checked = value;
            }
        }
        /// <summary>
        /// With Singleline enabled, the period (.) quantifier matches on 0 or more of any
        /// character, including carriage return(\n) and new line (\r) characters. With Singleline
        /// disabled, the period (.) quantifier matches on 0 or more of any character present
        /// on the same line, stopping at the first occurance of carriage return (\n) or new
        /// line (\r) characters.
        /// </summary>
        /// <value><c>true</c> if [single line]; otherwise, <c>false</c>.</value>
        public bool SingleLine { get; set; }

        /// <summary>
        /// Gets or sets the type of the match.
        /// </summary>
        /// <value>The type of the match.</value>
        public PatternMatchingTokenType MatchType
        {
            get
            {
                Obnevio.Collections.Display<PatternMatchingTokenType> display = this.uxMatchType.SelectedItem as Obnevio.Collections.Display<PatternMatchingTokenType>;

                // No item is selected until MatchType is set, so until then the getter reports
                // OneMatch.
                return display == null ? PatternMatchingTokenType.OneMatch : display.Value;
            }
            set
            {
                // Every item is cast to Display<PatternMatchingTokenType>, so items of any other
                // type would throw here. A value with no matching item leaves the selection
                // unchanged.
                foreach (Obnevio.Collections.Display<PatternMatchingTokenType> option in this.uxMatchType.Items)
                {
                    if (option.Value == value)
                    {
                        this.uxMatchType.SelectedItem = option;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PatternWithTestControl"/> is read only.
        /// </summary>
        /// <value><c>true</c> if this <see cref="PatternWithTestControl"/> is read only; otherwise, <c>false</c>.</value>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }

            set
            {
                // Controls are toggled only on a real change. The initial false matches the
                // designer's enabled state.
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.uxRegularExpressionHost.ReadOnly = value;
                    this.uxMatchCase.Enabled = !value;
                    this.uxMatchType.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Hides the match type controls. Also, resizes this control to accomendate the removal of the the match type controls.
        /// </summary>
        public void HideMatchType()
        {
            this.uxMatchTypeLabel.Visible = false;
            this.uxMatchType.Visible = false;

            // the user control's height and the test group box's container's height will have to be shortened
            this.Height = this.Height - (this.uxTestBox.Location.Y - this.uxMatchTypeLabel.Location.Y);
            this.uxTestBox.Location = new Point(this.uxTestBox.Location.X, this.uxMatchTypeLabel.Location.Y);
        }

        /// <summary>
        /// Handles the CollapsedChanged event of the uxTestBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void HandleCollapsedChanged(object sender, EventArgs e)
        {
            // the user control's height will have to be shortened if the test box is collapsed
            if (this.uxTestBox.Collapsed)
            {
                // The change is ExpandedSize.Height minus CollapsedSize.Height. For example, with
                // the designer's expanded height of 202 and a collapsed height of 20, the control
                // shrinks or grows by 182, and OnResize passes that on to the parent.
                this.Height = this.Height - (this.uxTestBox.ExpandedSize.Height - this.uxTestBox.CollapsedSize.Height);
            }

            // the user control's height will have to be heightened if the test box is being expanded
            else
            {
                this.Height = this.Height + (this.uxTestBox.ExpandedSize.Height - this.uxTestBox.CollapsedSize.Height);
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the uxRegularExpression control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void HandleRegularExpressionChanged(object sender, EventArgs e)
        {
            this.HandleTestInformationChanged(sender, e);
            if (this.RegularExpressionChanged != null)
            {
                // Subscribers receive a null sender, not this control.
                this.RegularExpressionChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the PerformTest event of the uxTestControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Obnevio.RequestEventArgs{String[], String[]}" /> instance containing the event data.</param>
        private void uxTestControl_PerformTest(object sender, RequestEventArgs<string[], string[]> e)
        {
            // Multiple inputs are turned off, so only the first value is tested. Null or empty
            // UserData leaves e.Value unset.
            string testInput = e.UserData != null && e.UserData.Length > 0 ? e.UserData[0] : null;
            if (testInput != null)
            {
                try
                {
                    string[] result = null;

                    // perform the appropriate pattern matching operation based on the selected match type
                    switch (this.MatchType)
                    {
                        case PatternMatchingTokenType.OneMatch:
                            // OneMatch and AllMatches each yield exactly one result entry.
                            // AllMatches joins every match with an empty separator.
                            result = new string[] { RegExUtility.Extract(testInput, this.RegularExpression, false, this.MatchCase, false, this.SingleLine) };
                            break;

                        case PatternMatchingTokenType.AllMatches:
                            result = new string[] { RegExUtility.ExtractAll(testInput, this.RegularExpression, string.Empty, this.MatchCase, false, this.SingleLine) };
                            break;

                        default:
                            // Any other type, including AllMatchMV, returns each match as its own
                            // entry.
                            result = RegExUtility.ExtractAllValues(testInput, this.RegularExpression, this.MatchCase, false, this.SingleLine);
                            break;
                    }

                    // If there is a single empty match, then substitute "(empty)"
                    if (result != null)
                    {
                        for (int i = 0; i < result.Length; i++)
                        {
                            // Every null or empty entry is shown as the RegexEmpty text, not just
                            // a lone empty result.
                            result[i] = String.IsNullOrEmpty(result[i]) ? Resources.RegexEmpty : result[i];
                        }
                    }

                    // Any exception thrown while matching, such as one from an invalid pattern, is
                    // caught below and shown as the single result value.
                    e.Value = result;
                }
                catch (Exception x)
                {
                    // display the exception message to the user in the output value box
                    e.Value = new string[] { x.Message };
                }
            }
        }

        /// <summary>
        /// Handles the TestInformationChanged event of the uxRegularExpressionHost and uxMatchCase controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void HandleTestInformationChanged(object sender, EventArgs e)
        {
            this.uxTestControl.PerformTestWithCurrentValues();
        }

        /// <summary>
        /// Resizes the control's container to follow changes in this control's height.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            // Sometimes this could be well be null (the AdvancedLaunchOptionsDialog was one of those cases).
            if (this.Parent != null)
            {
                // previousHeight is updated only while a parent exists, so height changes made
                // with no parent add up and are applied to the parent on the first resize after
                // the control is parented.
                if (this.Height != this.previousHeight)
                {
                    int heightDelta = this.Height - this.previousHeight;
                    int newParentHeight = this.Parent.Height + heightDelta;

                    // The parent's maximum and minimum height are both pinned to the new height.
                    // The maximum is set first so the minimum never exceeds it. A shrink reaches
                    // the parent through the lowered MaximumSize; only a growth sets Height
                    // explicitly.
                    this.Parent.MaximumSize = new Size(99999, newParentHeight);
                    this.Parent.MinimumSize = new Size(this.Parent.MinimumSize.Width, newParentHeight);

                    if (heightDelta > 0)
                    {
                        this.Parent.Height = newParentHeight;
                    }

                    this.previousHeight = this.Height;
                }
            }

            base.OnResize(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternWithTestControl));
            this.uxRegularExpressionHost = new Obnevio.UI.ControlWithRegularExpressions();
            this.uxRegularExpression = new Obnevio.UI.SelneDorBox();
            this.uxMatchCase = new System.Windows.Forms.CheckBox();
            this.uxMatchType = new System.Windows.Forms.ComboBox();
            this.uxMatchTypeLabel = new System.Windows.Forms.Label();
            this.uxTestControl = new Obnevio.UI.MultivaluedTestControlDuo();
            this.uxGroupBox = new System.Windows.Forms.GroupBox();
            this.uxTestBox = new Obnevio.UI.CollapsibleGroupBox();
            this.uxRegularExpressionHost.SuspendLayout();
            this.uxGroupBox.SuspendLayout();
            this.uxTestBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxRegularExpressionHost
            // 
            resources.ApplyResources(this.uxRegularExpressionHost, "uxRegularExpressionHost");
            this.uxRegularExpressionHost.BackColor = System.Drawing.Color.Transparent;
            this.uxRegularExpressionHost.Controls.Add(this.uxRegularExpression);
            this.uxRegularExpressionHost.EnableRegexButton = true;
            this.uxRegularExpressionHost.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uxRegularExpressionHost.InputControl = this.uxRegularExpression;
            this.uxRegularExpressionHost.Name = "uxRegularExpressionHost";
            this.uxRegularExpressionHost.ReadOnly = false;
            this.uxRegularExpressionHost.RegexTestDisplaysAllGroups = false;
            this.uxRegularExpressionHost.RegexTestDisplaysAllMatches = false;
            this.uxRegularExpressionHost.RegexTestDisplaysMultiValued = false;
            this.uxRegularExpressionHost.RegexTestIsCaseSensitive = true;
            this.uxRegularExpressionHost.RightToLeftLayout = false;
            this.uxRegularExpressionHost.ShowMatchGroupsInTestResult = false;
            this.uxRegularExpressionHost.ShowRegexTest = false;
            this.uxRegularExpressionHost.TextBoxButtonSpacing = 6;
            this.uxRegularExpressionHost.UseDelimiters = false;
            // 
            // uxRegularExpression
            // 
            resources.ApplyResources(this.uxRegularExpression, "uxRegularExpression");
            this.uxRegularExpression.Name = "uxRegularExpression";
            this.uxRegularExpression.UseInternalContextMenu = true;
            this.uxRegularExpression.TextChanged += new System.EventHandler(this.HandleTestInformationChanged);
            // 
            // uxMatchCase
            // 
            resources.ApplyResources(this.uxMatchCase, "uxMatchCase");
            this.uxMatchCase.Name = "uxMatchCase";
            this.uxMatchCase.UseVisualStyleBackColor = true;
            this.uxMatchCase.CheckedChanged += new System.EventHandler(this.HandleTestInformationChanged);
            this.uxMatchCase.TextChanged += new System.EventHandler(this.HandleTestInformationChanged);
            // 
            // uxMatchType
            // 
            resources.ApplyResources(this.uxMatchType, "uxMatchType");
            this.uxMatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxMatchType.FormattingEnabled = true;
            this.uxMatchType.Name = "uxMatchType";
            this.uxMatchType.SelectedIndexChanged += new System.EventHandler(this.HandleTestInformationChanged);
            // 
            // uxMatchTypeLabel
            // 
            resources.ApplyResources(this.uxMatchTypeLabel, "uxMatchTypeLabel");
            this.uxMatchTypeLabel.Name = "uxMatchTypeLabel";
            // 
            // uxTestControl
            // 
            resources.ApplyResources(this.uxTestControl, "uxTestControl");
            this.uxTestControl.InputValues = new string[0];
            this.uxTestControl.Name = "uxTestControl";
            this.uxTestControl.ReplaceHiddenCharactersWithCodes = false;
            this.uxTestControl.ResultValues = new string[0];
            // 
            // uxGroupBox
            // 
            this.uxGroupBox.Controls.Add(this.uxTestBox);
            this.uxGroupBox.Controls.Add(this.uxMatchTypeLabel);
            this.uxGroupBox.Controls.Add(this.uxMatchType);
            this.uxGroupBox.Controls.Add(this.uxMatchCase);
            this.uxGroupBox.Controls.Add(this.uxRegularExpressionHost);
            resources.ApplyResources(this.uxGroupBox, "uxGroupBox");
            this.uxGroupBox.Name = "uxGroupBox";
            this.uxGroupBox.TabStop = false;
            // 
            // uxTestBox
            // 
            resources.ApplyResources(this.uxTestBox, "uxTestBox");
            this.uxTestBox.Collapsed = true;
            this.uxTestBox.Controls.Add(this.uxTestControl);
            this.uxTestBox.ExpandedSize = new System.Drawing.Size(248, 202);
            this.uxTestBox.HasBorderWhileExpanded = true;
            this.uxTestBox.Name = "uxTestBox";
            this.uxTestBox.RightToLeftLayout = false;
            this.uxTestBox.SingleClickExpandsMode = true;
            this.uxTestBox.CollapsedChanged += new System.EventHandler(this.HandleCollapsedChanged);
            // 
            // PatternWithTestControl
            // 
            this.Controls.Add(this.uxGroupBox);
            this.Name = "PatternWithTestControl";
            resources.ApplyResources(this, "$this");
            this.uxRegularExpressionHost.ResumeLayout(false);
            this.uxRegularExpressionHost.PerformLayout();
            this.uxGroupBox.ResumeLayout(false);
            this.uxGroupBox.PerformLayout();
            this.uxTestBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Occurs when the regular expression has been changed.
        /// </summary>
        public event EventHandler RegularExpressionChanged;

        bool readOnly;
        private int previousHeight;
        private bool showTokenTesting = true;

        private System.ComponentModel.IContainer components;
        private Obnevio.UI.ControlWithRegularExpressions uxRegularExpressionHost;
        private Obnevio.UI.SelneDorBox uxRegularExpression;
        private System.Windows.Forms.CheckBox uxMatchCase;
        private System.Windows.Forms.ComboBox uxMatchType;
        private System.Windows.Forms.Label uxMatchTypeLabel;
        private System.Windows.Forms.GroupBox uxGroupBox;
        private Obnevio.UI.MultivaluedTestControlDuo uxTestControl;
        private Obnevio.UI.CollapsibleGroupBox uxTestBox;
    }
}
