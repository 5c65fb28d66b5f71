/*
 * Edits a QFEndIdentificationOptions value with two radio buttons (first-page or last-page
 * identification) and an optional document length. Load copies Value into the controls; the
 * control event handlers call Save, which builds new options from the controls and writes them
 * back. Because Load itself triggers those handlers, the isLoading flag makes Save do nothing
 * while Load runs. The control's height follows the vertical flow panel, and RefreshContext shows
 * a presort note for two engine names.
 */
using System;

namespace Obnevio.QuickFields.UI
{
   public partial class QFEndIdentificationEditControl : Obnevio.UI.EditPanel.EditPanelControlBase, Obnevio.ComponentModel.IHeightDependsOnWidth
   {
      #region Private Fields

      /// <summary>
      /// True only while Load is setting controls, so handler-driven Save calls do not write a
      /// half-updated value back.
      /// </summary>
      private bool isLoading;

      #endregion

      #region Constructors

      public QFEndIdentificationEditControl()
      {
         InitializeComponent();

         // The flow panel sizes its own height to its content, so the control copies each new
         // height.
         uxContainer.HeightChanged += uxContainer_HeightChanged;
      }

      #endregion

      #region Overridden Properties

      /// <summary>
      /// Load and Save cast Value to this type.
      /// </summary>
      public override Type ExpectedValueType => typeof(Obnevio.QuickFields.ComponentModel.QFEndIdentificationOptions);

      #endregion

      #region Overridden Methods

      protected override void OnReadOnlyChanged()
      {
         base.OnReadOnlyChanged();
      }

      protected override void OnContextChanged()
      {
         base.OnContextChanged();

         // The presort note depends on the current engine, so it is re-evaluated whenever the
         // context changes.
         RefreshContext();
      }

      public override void RefreshContext()
      {
         base.RefreshContext();

         // The context might not always contain an engine, or it could contain the incorrect engine.
         // We can manually check the current engine instead, if we can be confident that the current engine
         // will never become stale.
         try
         {
            // If there is no session, engine manager or engine, the name becomes empty and no note
            // is shown.
            BatchProcessor.ComponentModel.EngineProxy engine = QFManager.CurrentSession?.EngineManager?.CurrentEngine;
            string engineName = engine?.Name ?? string.Empty;
            string presortMessage = string.Empty;
            // Only these two engine names can produce a note, and only when the engine has Presort
            // set; any other engine clears the label.
            if (engineName == "Obnevio Capture Engine")
            {
               if (QFManager.CurrentSession.EngineManager.CurrentEngine.Presort)
               {
                  presortMessage = Resources.EndIdentification_SELDEVEXPresort;
               }
            }
            else if (engineName == "Universal Capture")
            {
               if (QFManager.CurrentSession.EngineManager.CurrentEngine.Presort)
               {
                  presortMessage = Resources.EndIdentification_UCPresort;
               }
            }
            uxPresortMessage.Text = presortMessage;
            // The label is hidden whenever no note applies.
            uxPresortMessage.Visible = !string.IsNullOrEmpty(presortMessage);
         }
         catch
         {
         }
      }

      public override void Load()
      {
         isLoading = true;

         var value = (Obnevio.QuickFields.ComponentModel.QFEndIdentificationOptions)Value;

         // A DocumentLength of zero or less means the length is off; the spinner then shows 1, its
         // minimum. For example, 0 gives unchecked and 1, while 5 gives checked and 5.
         uxUseDocumentLength.Checked = value.DocumentLength > 0;
         uxDocumentLength.Value = value.DocumentLength > 0 ? value.DocumentLength : 1;
         // Exactly one radio button ends up checked.
         uxUseFirstPageIdentification.Checked = !value.UseEndPageIdentification;
         uxUseLastPageIdentification.Checked = value.UseEndPageIdentification;

         isLoading = false;
      }

      public override void Save()
      {
         // Ignores the handler calls made while Load is setting controls.
         if (isLoading)
         {
            return;
         }

         var value = new Obnevio.QuickFields.ComponentModel.QFEndIdentificationOptions();

         // This is the reverse of Load: an unchecked box stores 0 whatever the spinner shows, and
         // a checked box with 3 stores 3.
         value.DocumentLength = uxUseDocumentLength.Checked ? (int)uxDocumentLength.Value : 0;
         value.UseEndPageIdentification = uxUseLastPageIdentification.Checked;

         // Value is replaced only when the new options differ, so a click that changes nothing
         // leaves Value untouched.
         if (!Obnevio.QuickFields.ComponentModel.QFEndIdentificationOptions.Equals(value, (Obnevio.QuickFields.ComponentModel.QFEndIdentificationOptions)Value))
         {
            Value = value;
         }
      }

      public override int GetHeight(int proposedWidth)
      {
         return uxContainer.GetHeight(proposedWidth);
      }

      /// <summary>
      /// Focus goes to whichever radio button is checked.
      /// </summary>
      public override void EditProperty()
      {
         if (uxUseFirstPageIdentification.Checked)
         {
            uxUseFirstPageIdentification.Focus();
         }
         else
         {
            uxUseLastPageIdentification.Focus();
         }
      }

      /// <summary>
      /// Each call moves focus one step. From outside the control it goes to the checked radio
      /// button, from a radio button it goes to the length checkbox, and from the length row it
      /// goes to the next property. Anywhere else, nothing happens.
      /// </summary>
      public override void EditValue()
      {
         if (!ContainsFocus)
         {
            EditProperty();
         }
         else if (uxUseFirstPageIdentification.Focused || uxUseLastPageIdentification.Focused)
         {
            uxUseDocumentLength.Focus();
         }
         else if (uxDocumentLengthContainer.ContainsFocus)
         {
            SelectNextProperty();
         }
      }

      protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
      {
         base.OnValueChanged(e);
         // When Value is changed from outside, the controls are reloaded to match it.
         Load();
      }

      #endregion

      #region Event Handlers

      private void uxContainer_HeightChanged(object sender, ChangedEventArgs<int> e)
      {
         Height = uxContainer.Height;
      }

      /// <summary>
      /// Switching options fires both radio handlers; saving only on the newly checked one gives
      /// one Save per switch.
      /// </summary>
      private void uxUseFirstPageIdentification_CheckedChanged(object sender, EventArgs e)
      {
         if (uxUseFirstPageIdentification.Checked)
         {
            Save();
         }
      }

      private void uxUseLastPageIdentification_CheckedChanged(object sender, EventArgs e)
      {
         if (uxUseLastPageIdentification.Checked)
         {
            Save();
         }
      }

      private void uxUseDocumentLength_CheckedChanged(object sender, EventArgs e)
      {
         // The spinner's enabled state follows the checkbox even during Load, because only Save
         // checks isLoading.
         uxDocumentLength.Enabled = uxUseDocumentLength.Checked;
         Save();
      }

      private void uxDocumentLength_ValueChanged(object sender, EventArgs e)
      {
         // Every spinner change is saved at once; Save ignores it if the box is unchecked.
         Save();
      }

      #endregion
   }
}
