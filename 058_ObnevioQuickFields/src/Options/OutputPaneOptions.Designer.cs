using Obnevio.UI;

namespace Obnevio.QuickFields.Options
{
   partial class OutputPaneOptions
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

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

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputPaneOptions));
         this.uxSetErrorColor = new System.Windows.Forms.LinkLabel();
         this.uxSetWarningColor = new System.Windows.Forms.LinkLabel();
         this.uxSetMessageColor = new System.Windows.Forms.LinkLabel();
         this.uxSetTokenColor = new System.Windows.Forms.LinkLabel();
         this.uxColorPanel = new System.Windows.Forms.Panel();
         this.uxSetSummaryColor = new System.Windows.Forms.LinkLabel();
         this.uxSetProcessNameColor = new System.Windows.Forms.LinkLabel();
         this.uxAutosave = new System.Windows.Forms.CheckBox();
         this.uxAutosaveFrequency = new LfNumericUpDown();
         this.uxAutosaveFrequencyUnit = new System.Windows.Forms.Label();
         this.uxVerbosity = new System.Windows.Forms.ComboBox();
         this.label1 = new System.Windows.Forms.Label();
         this.uxVerbosityDesc = new System.Windows.Forms.Label();
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this.uxAutoClearExistingResults = new System.Windows.Forms.CheckBox();
         this.uxUseOutputPane = new System.Windows.Forms.CheckBox();
         this.uxResetFont = new System.Windows.Forms.Button();
         this.uxResetColors = new System.Windows.Forms.Button();
         this.uxShowOutputPaneOnSummary = new System.Windows.Forms.CheckBox();
         this.uxShowOutputPaneOnWarning = new System.Windows.Forms.CheckBox();
         this.label4 = new System.Windows.Forms.Label();
         this.uxShowOutputPaneOnError = new System.Windows.Forms.CheckBox();
         this.uxFont = new System.Windows.Forms.LinkLabel();
         this.label2 = new System.Windows.Forms.Label();
         this.uxDetailedSummary = new System.Windows.Forms.CheckBox();
         this.uxColorPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.uxAutosaveFrequency)).BeginInit();
         this.groupBox1.SuspendLayout();
         this.SuspendLayout();
         // 
         // uxSetErrorColor
         // 
         this.uxSetErrorColor.BackColor = System.Drawing.Color.Transparent;
         this.uxSetErrorColor.ForeColor = System.Drawing.Color.Red;
         this.uxSetErrorColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
         this.uxSetErrorColor.LinkColor = System.Drawing.Color.Red;
         resources.ApplyResources(this.uxSetErrorColor, "uxSetErrorColor");
         this.uxSetErrorColor.Name = "uxSetErrorColor";
         this.uxSetErrorColor.TabStop = true;
         this.uxSetErrorColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetErrorColor_LinkClicked);
         // 
         // uxSetWarningColor
         // 
         this.uxSetWarningColor.BackColor = System.Drawing.Color.Transparent;
         this.uxSetWarningColor.ForeColor = System.Drawing.Color.Orange;
         this.uxSetWarningColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
         this.uxSetWarningColor.LinkColor = System.Drawing.Color.Orange;
         resources.ApplyResources(this.uxSetWarningColor, "uxSetWarningColor");
         this.uxSetWarningColor.Name = "uxSetWarningColor";
         this.uxSetWarningColor.TabStop = true;
         this.uxSetWarningColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetWarningColor_LinkClicked);
         // 
         // uxSetMessageColor
         // 
         this.uxSetMessageColor.BackColor = System.Drawing.Color.Transparent;
         this.uxSetMessageColor.ForeColor = System.Drawing.Color.Black;
         this.uxSetMessageColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
         this.uxSetMessageColor.LinkColor = System.Drawing.Color.Black;
         resources.ApplyResources(this.uxSetMessageColor, "uxSetMessageColor");
         this.uxSetMessageColor.Name = "uxSetMessageColor";
         this.uxSetMessageColor.TabStop = true;
         this.uxSetMessageColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetMessageColor_LinkClicked);
         // 
         // uxSetTokenColor
         // 
         this.uxSetTokenColor.BackColor = System.Drawing.Color.Transparent;
         this.uxSetTokenColor.ForeColor = System.Drawing.Color.Green;
         this.uxSetTokenColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
         this.uxSetTokenColor.LinkColor = System.Drawing.Color.Green;
         resources.ApplyResources(this.uxSetTokenColor, "uxSetTokenColor");
         this.uxSetTokenColor.Name = "uxSetTokenColor";
         this.uxSetTokenColor.TabStop = true;
         this.uxSetTokenColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetTokenColor_LinkClicked);
         // 
         // uxColorPanel
         // 
         this.uxColorPanel.BackColor = System.Drawing.SystemColors.Window;
         this.uxColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.uxColorPanel.Controls.Add(this.uxSetSummaryColor);
         this.uxColorPanel.Controls.Add(this.uxSetProcessNameColor);
         this.uxColorPanel.Controls.Add(this.uxSetTokenColor);
         this.uxColorPanel.Controls.Add(this.uxSetErrorColor);
         this.uxColorPanel.Controls.Add(this.uxSetMessageColor);
         this.uxColorPanel.Controls.Add(this.uxSetWarningColor);
         resources.ApplyResources(this.uxColorPanel, "uxColorPanel");
         this.uxColorPanel.Name = "uxColorPanel";
         // 
         // uxSetSummaryColor
         // 
         this.uxSetSummaryColor.BackColor = System.Drawing.Color.Transparent;
         this.uxSetSummaryColor.ForeColor = System.Drawing.Color.Black;
         this.uxSetSummaryColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
         this.uxSetSummaryColor.LinkColor = System.Drawing.Color.Black;
         resources.ApplyResources(this.uxSetSummaryColor, "uxSetSummaryColor");
         this.uxSetSummaryColor.Name = "uxSetSummaryColor";
         this.uxSetSummaryColor.TabStop = true;
         this.uxSetSummaryColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetSummaryColor_LinkClicked);
         // 
         // uxSetProcessNameColor
         // 
         this.uxSetProcessNameColor.BackColor = System.Drawing.Color.Transparent;
         this.uxSetProcessNameColor.ForeColor = System.Drawing.Color.Black;
         this.uxSetProcessNameColor.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
         this.uxSetProcessNameColor.LinkColor = System.Drawing.Color.Black;
         resources.ApplyResources(this.uxSetProcessNameColor, "uxSetProcessNameColor");
         this.uxSetProcessNameColor.Name = "uxSetProcessNameColor";
         this.uxSetProcessNameColor.TabStop = true;
         this.uxSetProcessNameColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SetProcessNameColor_LinkClicked);
         // 
         // uxAutosave
         // 
         resources.ApplyResources(this.uxAutosave, "uxAutosave");
         this.uxAutosave.Name = "uxAutosave";
         this.uxAutosave.UseVisualStyleBackColor = true;
         this.uxAutosave.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // uxAutosaveFrequency
         // 
         resources.ApplyResources(this.uxAutosaveFrequency, "uxAutosaveFrequency");
         this.uxAutosaveFrequency.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
         this.uxAutosaveFrequency.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.uxAutosaveFrequency.Name = "uxAutosaveFrequency";
         this.uxAutosaveFrequency.UseCustomContextMenu = true;
         this.uxAutosaveFrequency.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.uxAutosaveFrequency.ValueChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // uxAutosaveFrequencyUnit
         // 
         resources.ApplyResources(this.uxAutosaveFrequencyUnit, "uxAutosaveFrequencyUnit");
         this.uxAutosaveFrequencyUnit.Name = "uxAutosaveFrequencyUnit";
         // 
         // uxVerbosity
         // 
         this.uxVerbosity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.uxVerbosity.FormattingEnabled = true;
         resources.ApplyResources(this.uxVerbosity, "uxVerbosity");
         this.uxVerbosity.Name = "uxVerbosity";
         this.uxVerbosity.SelectedIndexChanged += new System.EventHandler(this.Verbosity_SelectedIndexChanged);
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // uxVerbosityDesc
         // 
         resources.ApplyResources(this.uxVerbosityDesc, "uxVerbosityDesc");
         this.uxVerbosityDesc.AutoEllipsis = true;
         this.uxVerbosityDesc.Name = "uxVerbosityDesc";
         // 
         // groupBox1
         // 
         resources.ApplyResources(this.groupBox1, "groupBox1");
         this.groupBox1.Controls.Add(this.uxAutoClearExistingResults);
         this.groupBox1.Controls.Add(this.uxUseOutputPane);
         this.groupBox1.Controls.Add(this.uxResetFont);
         this.groupBox1.Controls.Add(this.uxResetColors);
         this.groupBox1.Controls.Add(this.uxShowOutputPaneOnSummary);
         this.groupBox1.Controls.Add(this.uxShowOutputPaneOnWarning);
         this.groupBox1.Controls.Add(this.label4);
         this.groupBox1.Controls.Add(this.uxShowOutputPaneOnError);
         this.groupBox1.Controls.Add(this.uxFont);
         this.groupBox1.Controls.Add(this.label2);
         this.groupBox1.Controls.Add(this.uxColorPanel);
         this.groupBox1.Controls.Add(this.uxAutosaveFrequency);
         this.groupBox1.Controls.Add(this.uxAutosaveFrequencyUnit);
         this.groupBox1.Controls.Add(this.uxDetailedSummary);
         this.groupBox1.Controls.Add(this.uxAutosave);
         this.groupBox1.Controls.Add(this.uxVerbosityDesc);
         this.groupBox1.Controls.Add(this.label1);
         this.groupBox1.Controls.Add(this.uxVerbosity);
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.TabStop = false;
         // 
         // uxAutoClearExistingResults
         // 
         resources.ApplyResources(this.uxAutoClearExistingResults, "uxAutoClearExistingResults");
         this.uxAutoClearExistingResults.Name = "uxAutoClearExistingResults";
         this.uxAutoClearExistingResults.UseVisualStyleBackColor = true;
         this.uxAutoClearExistingResults.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // uxUseOutputPane
         // 
         resources.ApplyResources(this.uxUseOutputPane, "uxUseOutputPane");
         this.uxUseOutputPane.Checked = true;
         this.uxUseOutputPane.CheckState = System.Windows.Forms.CheckState.Checked;
         this.uxUseOutputPane.Name = "uxUseOutputPane";
         this.uxUseOutputPane.UseVisualStyleBackColor = true;
         this.uxUseOutputPane.CheckedChanged += new System.EventHandler(this.uxUseOutputPane_CheckedChanged);
         // 
         // uxResetFont
         // 
         resources.ApplyResources(this.uxResetFont, "uxResetFont");
         this.uxResetFont.Name = "uxResetFont";
         this.uxResetFont.UseVisualStyleBackColor = true;
         this.uxResetFont.Click += new System.EventHandler(this.ResetFont_Click);
         // 
         // uxResetColors
         // 
         resources.ApplyResources(this.uxResetColors, "uxResetColors");
         this.uxResetColors.Name = "uxResetColors";
         this.uxResetColors.UseVisualStyleBackColor = true;
         this.uxResetColors.Click += new System.EventHandler(this.ResetColors_Clicked);
         // 
         // uxShowOutputPaneOnSummary
         // 
         resources.ApplyResources(this.uxShowOutputPaneOnSummary, "uxShowOutputPaneOnSummary");
         this.uxShowOutputPaneOnSummary.Checked = true;
         this.uxShowOutputPaneOnSummary.CheckState = System.Windows.Forms.CheckState.Checked;
         this.uxShowOutputPaneOnSummary.Name = "uxShowOutputPaneOnSummary";
         this.uxShowOutputPaneOnSummary.UseVisualStyleBackColor = true;
         this.uxShowOutputPaneOnSummary.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // uxShowOutputPaneOnWarning
         // 
         resources.ApplyResources(this.uxShowOutputPaneOnWarning, "uxShowOutputPaneOnWarning");
         this.uxShowOutputPaneOnWarning.Checked = true;
         this.uxShowOutputPaneOnWarning.CheckState = System.Windows.Forms.CheckState.Checked;
         this.uxShowOutputPaneOnWarning.Name = "uxShowOutputPaneOnWarning";
         this.uxShowOutputPaneOnWarning.UseVisualStyleBackColor = true;
         this.uxShowOutputPaneOnWarning.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // uxShowOutputPaneOnError
         // 
         resources.ApplyResources(this.uxShowOutputPaneOnError, "uxShowOutputPaneOnError");
         this.uxShowOutputPaneOnError.Checked = true;
         this.uxShowOutputPaneOnError.CheckState = System.Windows.Forms.CheckState.Checked;
         this.uxShowOutputPaneOnError.Name = "uxShowOutputPaneOnError";
         this.uxShowOutputPaneOnError.UseVisualStyleBackColor = true;
         this.uxShowOutputPaneOnError.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // uxFont
         // 
         resources.ApplyResources(this.uxFont, "uxFont");
         this.uxFont.AutoEllipsis = true;
         this.uxFont.Name = "uxFont";
         this.uxFont.TabStop = true;
         this.uxFont.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Font_LinkClicked);
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // uxDetailedSummary
         // 
         resources.ApplyResources(this.uxDetailedSummary, "uxDetailedSummary");
         this.uxDetailedSummary.Checked = true;
         this.uxDetailedSummary.CheckState = System.Windows.Forms.CheckState.Checked;
         this.uxDetailedSummary.Name = "uxDetailedSummary";
         this.uxDetailedSummary.UseVisualStyleBackColor = true;
         this.uxDetailedSummary.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
         // 
         // OutputPaneOptions
         // 
         this.Controls.Add(this.groupBox1);
         this.Name = "OutputPaneOptions";
         resources.ApplyResources(this, "$this");
         this.uxColorPanel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.uxAutosaveFrequency)).EndInit();
         this.groupBox1.ResumeLayout(false);
         this.groupBox1.PerformLayout();
         this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.LinkLabel uxSetErrorColor;
      private System.Windows.Forms.LinkLabel uxSetWarningColor;
      private System.Windows.Forms.LinkLabel uxSetMessageColor;
      private System.Windows.Forms.LinkLabel uxSetTokenColor;
      private System.Windows.Forms.Panel uxColorPanel;
      private System.Windows.Forms.CheckBox uxAutosave;
      private System.Windows.Forms.Label uxAutosaveFrequencyUnit;
      private System.Windows.Forms.ComboBox uxVerbosity;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label uxVerbosityDesc;
      private System.Windows.Forms.GroupBox groupBox1;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.LinkLabel uxFont;
      private System.Windows.Forms.LinkLabel uxSetSummaryColor;
      private System.Windows.Forms.LinkLabel uxSetProcessNameColor;
      private System.Windows.Forms.CheckBox uxDetailedSummary;
      private System.Windows.Forms.CheckBox uxShowOutputPaneOnWarning;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.CheckBox uxShowOutputPaneOnError;
      private LfNumericUpDown uxAutosaveFrequency;
      private System.Windows.Forms.CheckBox uxShowOutputPaneOnSummary;
      private System.Windows.Forms.Button uxResetColors;
      private System.Windows.Forms.Button uxResetFont;
      private System.Windows.Forms.CheckBox uxUseOutputPane;
      private System.Windows.Forms.CheckBox uxAutoClearExistingResults;
   }
}
