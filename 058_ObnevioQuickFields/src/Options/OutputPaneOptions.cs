/*
 * Edits the output pane settings held in QFSettings.Current: six message colors, the pane font,
 * autosave and its interval, when the pane is shown, the detailed summary, auto-clear, and whether
 * the pane is used at all. Values are copied into the controls on the first show and again on
 * cancel, and copied back into the settings on apply; control events in between only call
 * SetDirty. The use-output-pane checkbox enables or disables every dependent control and decides
 * whether anything besides verbosity is saved. When a session has a display mode other than None,
 * only the Administrator mode may edit autosave.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.QuickFields;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Options
{
   [SROptionGroup("OptionGroup_Application", "QuickFields")]
   [OptionGroupPriority(OptionPriorityAttribute.OptionPriority.High)]
   [OptionRank(70)]
   [HelpTopic(Keyword = "Options - Quick Fields - Output Pane")]
   public partial class OutputPaneOptions : OptionsPageBase
   {
      /// <summary>
      /// Descriptions shown under the verbosity list, looked up by the list's selected index in
      /// Verbosity_SelectedIndexChanged; the array has three slots.
      /// </summary>
      string[] verbosityDesc = new string[3];

      /// <summary>
      /// Set after the first load so later OnBeforeShow calls keep the user's unapplied edits
      /// instead of loading the settings over them again.
      /// </summary>
      bool valuesLoaded;
      /// <summary>
      /// Backing store for OutputPaneFont; it holds a clone made by the setter, never the caller's
      /// font object.
      /// </summary>
      Font outputPaneFont;

      private Font OutputPaneFont
      {
         get => outputPaneFont;
         set
         {
            // Assigning the reference already held does nothing; this also stops the setter from
            // disposing the very font it is being given.
            if (!ReferenceEquals(outputPaneFont, value))
            {
               // The old clone is disposed before it is replaced because this page created it.
               outputPaneFont?.Dispose();
               // Cloning keeps the stored font independent of the source, so a dialog's font or a
               // system font can be passed in and later freed or kept without touching this copy.
               outputPaneFont = (value != null) ? (Font)value.Clone() : null;
               if (outputPaneFont != null)
                  uxFont.Text = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(outputPaneFont);
               else
                  uxFont.Text = null;
            }
         }
      }
      public OutputPaneOptions()
      {
         this.InitializeComponent();
         // The icon resource is loaded at 16x16 and turned into a bitmap for the page image; the
         // using block disposes the icon once the bitmap exists.
         using (Icon icon = new Icon(Resources.OutputPaneOptions, new Size(16, 16)))
            this.Image = icon.ToBitmap();
      }

      protected override void OnBeforeShow()
      {
         // Settings are loaded only on the first show; afterwards the controls keep whatever the
         // user left in them.
         if (!this.valuesLoaded)
         {
            SetValuesToUI();
            valuesLoaded = true;
         }

         base.OnBeforeShow();
      }

      protected override void OnApplyChanges()
      {
         // Controls are written into QFSettings.Current before the base apply runs.
         this.GetValuesFromUI();
         base.OnApplyChanges();
      }

      protected override void OnCancelChanges()
      {
         // Cancel reloads the stored settings, overwriting every unapplied edit in the controls.
         this.SetValuesToUI();
         base.OnCancelChanges();
      }

      private void SetValuesToUI()
      {
         this.uxAutosave.Checked = QFSettings.Current.AutoSaveOutputPane;
         // The setting is in milliseconds and the spinner is in minutes, so 300000 becomes 5;
         // GetValuesFromUI multiplies back by 60000.
         this.uxAutosaveFrequency.Value = QFSettings.Current.AutoSaveOutputPaneFrequency / 60000;
         this.uxSetErrorColor.LinkColor = QFSettings.Current.OutputErrorColor;
         this.uxSetWarningColor.LinkColor = QFSettings.Current.OutputWarningColor;
         this.uxSetMessageColor.LinkColor = QFSettings.Current.OutputInformationColor;
         this.uxSetTokenColor.LinkColor = QFSettings.Current.OutputTokenColor;
         this.uxSetSummaryColor.LinkColor = QFSettings.Current.OutputProcessingSummaryColor;
         this.uxSetProcessNameColor.LinkColor = QFSettings.Current.OutputProcessNameColor;
         this.OutputPaneFont = QFSettings.Current.OutputPaneFont;
         this.uxShowOutputPaneOnError.Checked = QFSettings.Current.ShowOutputPaneOnError;
         this.uxShowOutputPaneOnWarning.Checked = QFSettings.Current.ShowOutputPaneOnWarning;
         this.uxShowOutputPaneOnSummary.Checked = QFSettings.Current.ShowOutputPaneOnSummary;
         this.uxDetailedSummary.Checked = QFSettings.Current.UseDetailedProcessingSummary;
         // With no session, or a session in mode None, the autosave controls keep their current
         // enabled state.
         if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != SessionDisplayMode.None)
         {
            uxAutosave.Enabled = QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
            // The &= can only turn the spinner off, so a spinner already disabled stays disabled
            // even for an Administrator.
            uxAutosaveFrequency.Enabled &= QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
         }

         this.uxAutoClearExistingResults.Checked = QFSettings.Current.AutoClearExistingOutput;
         // This is set last because its CheckedChanged handler recomputes every enabled state and
         // reads uxAutosave.Checked, which must already hold the loaded value; CheckBox raises the
         // event only when the value actually changes.
         this.uxUseOutputPane.Checked = QFSettings.Current.OutputPaneVerbosity != OutputVerbosity.None;
      }

      private void GetValuesFromUI()
      {
         // Only two verbosity values are written: Full when the pane is used, None otherwise.
         QFSettings.Current.OutputPaneVerbosity = this.uxUseOutputPane.Checked ? OutputVerbosity.Full : OutputVerbosity.None;
         // When the pane is turned off, none of the other controls are saved and the previously
         // stored values stay as they were.
         if (this.uxUseOutputPane.Checked)
         {
            QFSettings.Current.AutoSaveOutputPane = this.uxAutosave.Checked;
            // Minutes back to milliseconds: a spinner value of 5 gives 5 * 1000 * 60 = 300000.
            QFSettings.Current.AutoSaveOutputPaneFrequency = (int)((int)this.uxAutosaveFrequency.Value * 1000 * 60);
            // Color and font writes are placed between SuspendUpdate and ResumeUpdate, but only
            // when the output viewer implements IOutputViewControl.
            if (BPManager.Instance.OutputViewer is IOutputViewControl)
               ((IOutputViewControl)BPManager.Instance.OutputViewer).SuspendUpdate();
            QFSettings.Current.OutputErrorColor = this.uxSetErrorColor.LinkColor;
            QFSettings.Current.OutputWarningColor = this.uxSetWarningColor.LinkColor;
            QFSettings.Current.OutputInformationColor = this.uxSetMessageColor.LinkColor;
            QFSettings.Current.OutputTokenColor = this.uxSetTokenColor.LinkColor;
            QFSettings.Current.OutputProcessingSummaryColor = this.uxSetSummaryColor.LinkColor;
            QFSettings.Current.OutputProcessNameColor = this.uxSetProcessNameColor.LinkColor;
            QFSettings.Current.OutputPaneFont = this.OutputPaneFont;
            if (BPManager.Instance.OutputViewer is IOutputViewControl)
               ((IOutputViewControl)BPManager.Instance.OutputViewer).ResumeUpdate();
            QFSettings.Current.ShowOutputPaneOnError = this.uxShowOutputPaneOnError.Checked;
            QFSettings.Current.ShowOutputPaneOnWarning = this.uxShowOutputPaneOnWarning.Checked;
            QFSettings.Current.ShowOutputPaneOnSummary = this.uxShowOutputPaneOnSummary.Checked;
            QFSettings.Current.UseDetailedProcessingSummary = this.uxDetailedSummary.Checked;
            QFSettings.Current.AutoClearExistingOutput = this.uxAutoClearExistingResults.Checked;
         }
      }

      private void SetErrorColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         this.uxSetErrorColor.LinkColor = this.ShowCustomizeColorDialog(this.uxSetErrorColor.LinkColor);
      }

      private void SetWarningColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         this.uxSetWarningColor.LinkColor = this.ShowCustomizeColorDialog(this.uxSetWarningColor.LinkColor);
      }

      private void SetMessageColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         this.uxSetMessageColor.LinkColor = this.ShowCustomizeColorDialog(this.uxSetMessageColor.LinkColor);
      }

      private void SetTokenColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         this.uxSetTokenColor.LinkColor = this.ShowCustomizeColorDialog(this.uxSetTokenColor.LinkColor);
      }

      private void SetSummaryColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         this.uxSetSummaryColor.LinkColor = this.ShowCustomizeColorDialog(this.uxSetSummaryColor.LinkColor);
      }

      private void SetProcessNameColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         this.uxSetProcessNameColor.LinkColor = this.ShowCustomizeColorDialog(this.uxSetProcessNameColor.LinkColor);
      }

      /// <summary>
      /// Shows a color dialog preset to the given color, with the default theme's six message
      /// colors in the custom color slots, and returns the chosen color or the original one.
      /// </summary>
      private Color ShowCustomizeColorDialog(Color color)
      {
         using (ColorDialog dialog = new ColorDialog())
         {
            dialog.AllowFullOpen = true;
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            Obnevio.BatchProcessor.ComponentModel.Design.IOutputViewTheme theme = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default;
            foreach (Color customColor in
                  new Color[] { theme.ErrorMessageColor, theme.WarningMessageColor, theme.InformationMessageColor, theme.TokenMessageColor, theme.ProcessingSummaryColor, theme.ProcessNameColor })
            {
               // ColorDialog.CustomColors takes Win32 COLORREF values laid out as 0x00BBGGRR, so
               // blue is shifted 16 bits, green 8, and red stays low; pure red (255,0,0) becomes
               // 255 and orange (255,165,0) becomes 165*256+255 = 42495.
               int num = ((int)customColor.B << 0x10) + ((int)customColor.G << 8) + customColor.R;
               list.Add(num);
            }

            dialog.CustomColors = list.ToArray();
            dialog.Color = color;
            // On Cancel nothing is marked dirty and the original color is returned, so the
            // caller's assignment leaves the link color unchanged.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
               this.SetDirty();
               return dialog.Color;
            }
         }

         return color;
      }

      void ResetColors_Clicked(object sender, System.EventArgs e)
      {
         // Restores the six colors from BPTheme.Default, the same theme that fills the dialog's
         // custom slots; SetDirty is called even when nothing differed.
         this.uxSetErrorColor.LinkColor = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default.ErrorMessageColor;
         this.uxSetWarningColor.LinkColor = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default.WarningMessageColor;
         this.uxSetMessageColor.LinkColor = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default.InformationMessageColor;
         this.uxSetTokenColor.LinkColor = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default.TokenMessageColor;
         this.uxSetSummaryColor.LinkColor = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default.ProcessingSummaryColor;
         this.uxSetProcessNameColor.LinkColor = Obnevio.BatchProcessor.ComponentModel.Design.BPTheme.Default.ProcessNameColor;
         this.SetDirty();
      }

      private void Autosave_CheckedChanged(object sender, System.EventArgs e)
      {
         this.uxAutosaveFrequency.Enabled = this.uxAutosave.Checked;
         if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != SessionDisplayMode.None)
            uxAutosaveFrequency.Enabled &= QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;

         HandleValueChanged(sender, e);
      }

      private void Verbosity_SelectedIndexChanged(object sender, System.EventArgs e)
      {
         // An index of -1 means no selection, so the description is cleared instead of being read
         // from the array.
         if (this.uxVerbosity.SelectedIndex < 0)
            this.uxVerbosityDesc.Text = string.Empty;
         else
            this.uxVerbosityDesc.Text = verbosityDesc[this.uxVerbosity.SelectedIndex];
         HandleValueChanged(sender, e);
      }

      private void Font_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         using (FontDialog fontDialog = new FontDialog())
         {
            // The dialog starts on the page's current font, with color, script and effects choices
            // hidden.
            fontDialog.Font = this.OutputPaneFont;
            fontDialog.ShowColor = false;
            fontDialog.AllowScriptChange = false;
            fontDialog.ShowEffects = false;
            if (fontDialog.ShowDialog(this) == DialogResult.OK)
            {
               // The setter clones the dialog's font, so the page keeps its own copy after the
               // dialog is disposed at the end of the using block.
               this.OutputPaneFont = fontDialog.Font;
               SetDirty();
            }
         }
      }

      private void HandleValueChanged(object sender, EventArgs e)
      {
         SetDirty();
      }

      private void ResetFont_Click(object sender, EventArgs e)
      {
         // The setter clones SystemFonts.DefaultFont, so disposing the page's font later never
         // touches the shared system font.
         this.OutputPaneFont = SystemFonts.DefaultFont;
         HandleValueChanged(sender, e);
      }

      private void uxUseOutputPane_CheckedChanged(object sender, EventArgs e)
      {
         bool isUsingOP = this.uxUseOutputPane.Checked;
         // Autosave controls also keep the administrator lock, and the spinner stays off while autosave is unchecked.
         bool autosaveAllowed = QFManager.CurrentSession == null || QFManager.CurrentSession.DisplayMode == SessionDisplayMode.None || QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator;
         this.uxAutosave.Enabled = isUsingOP && autosaveAllowed;
         this.uxAutosaveFrequency.Enabled = isUsingOP && autosaveAllowed && this.uxAutosave.Checked;
         // The remaining controls depend only on the master checkbox, matching GetValuesFromUI,
         // which skips them when it is unchecked.
         this.uxShowOutputPaneOnError.Enabled = isUsingOP;
         this.uxShowOutputPaneOnSummary.Enabled = isUsingOP;
         this.uxShowOutputPaneOnWarning.Enabled = isUsingOP;
         this.uxDetailedSummary.Enabled = isUsingOP;
         this.uxFont.Enabled = isUsingOP;
         this.uxColorPanel.Enabled = isUsingOP;
         this.uxResetColors.Enabled = isUsingOP;
         this.uxResetFont.Enabled = isUsingOP;
         this.uxAutoClearExistingResults.Enabled = isUsingOP;
         // This runs on loads from SetValuesToUI as well as on clicks, so a load that flips the
         // checkbox also calls SetDirty.
         this.HandleValueChanged(sender, e);
      }
   }
}
