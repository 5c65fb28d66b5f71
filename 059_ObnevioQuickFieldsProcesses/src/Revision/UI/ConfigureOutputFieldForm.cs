/*
 * A dialog edits a single output field and its value. Callers load choices with SetFields and
 * SetTokens, or fix one field with SetOutputField, which stores a new DataOutputField built from
 * the argument and disables the field list. After OnLoad sets the loaded flag, field selection and
 * value edits are written into that stored object, which Result returns. Whenever the instructions
 * label changes height, the form height and the vertical positions of the controls are
 * recalculated. The form is registered with DordaRio on construction and unregistered on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
   /// <summary>
   /// Form for setting the value of an output field.
   /// </summary>
   [HelpTopic(Keyword = "Field Lookup")]
   public partial class ConfigureOutputFieldForm : Form
   {
      /// <summary>
      /// Height of everything except the instructions label, which UpdateUI adds on top.
      /// </summary>
      const int FORM_DEFAULT_HEIGHT = 146;

      /// <summary>
      /// Stays null until SetOutputField runs, or OnLoad creates an empty one.
      /// </summary>
      DataOutputField outputField;
      /// <summary>
      /// False until OnLoad, so handlers fired while the form is being filled in do not write into
      /// outputField.
      /// </summary>
      bool isLoaded;


      /// <summary>
      /// Instantiates a new instance of ConfigureOutputFieldForm.
      /// </summary>
      public ConfigureOutputFieldForm()
      {
         this.InitializeComponent();

         this.uxFieldValue.SupportsGoToDefinition = false;
         this.uxFieldValue.ResolveTokens += this.FieldValue_ResolveTokens;
         this.uxInstructions.HeightChanged += this.Instructions_HeightChanged;

         DordaRio.RegisterControl(this);

         this.UpdateUI();
      }


      /// <summary>
      /// The data output field to be configured by this form.
      /// </summary>
      public DataOutputField Result { get { return this.outputField; } }

      /// <summary>
      /// Set the output field and value to be caputured by this form.
      /// </summary>
      /// <param name="outputField">The output field and field value.</param>
      public void SetOutputField(DataOutputField outputField)
      {
         this.outputField = new DataOutputField(outputField);

         this.uxFields.Items.Clear();
         this.uxFields.Items.Add(outputField.Field);
         this.uxFields.Enabled = false;
         // Setting the index raises HandleFieldSelected before load, so it only enables OK when
         // the given field is not null.
         this.uxFields.SelectedIndex = 0;

         this.uxFieldValue.Text = outputField.Value;
      }

      /// <summary>
      /// Set the list of fields available to this form.
      /// </summary>
      /// <param name="fields">List of field properties.</param>
      public void SetFields(object[] fields)
      {
         this.uxFields.Items.AddRange(fields);
      }

      /// <summary>
      /// Set the list of tokens available to this form.
      /// </summary>
      /// <param name="tokens">List of tokens.</param>
      public void SetTokens(List<ControlWithTokens.TokenListMenuItem> tokens)
      {
         this.uxValueTokens.Tokens = tokens.AsReadOnly();
      }


      protected override void OnLoad(EventArgs e)
      {
         // With no field supplied, an empty one is created; otherwise focus goes straight to the
         // value box.
         if (this.outputField == null)
         {
            this.outputField = new DataOutputField();
         }
         else
         {
            this.uxFieldValue.Select();
         }

         this.isLoaded = true;
         base.OnLoad(e);
      }

      void HandleHelpClicked(object sender, EventArgs e)
      {
         DordaRio.ShowHelp(this);
      }

      void HandleFieldSelected(object sender, EventArgs e)
      {
         if (this.isLoaded)
         {
            this.outputField.Field = this.uxFields.SelectedItem as FieldProperties;
         }
         // The as cast yields null for items that are not FieldProperties, which keeps OK
         // disabled.
         this.uxOK.Enabled = (this.outputField.Field != null);
      }

      void HandleFieldValueChanged(object sender, EventArgs e)
      {
         if (this.isLoaded)
         {
            this.outputField.Value = this.uxFieldValue.Text;
         }
      }

      void FieldValue_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
      {
         // The value box resolves tokens against every token held by the token control.
         e.Tokens = this.uxValueTokens.AllTokens;
      }


      void Instructions_HeightChanged(object sender, ChangedEventArgs<int> e)
      {
         this.UpdateUI();
      }

      void UpdateUI()
      {
         // For example, a 40-pixel instructions label gives a form height of 186.
         int formHeight =
            this.uxInstructions.Height
            + FORM_DEFAULT_HEIGHT;

         // Setting minimum and maximum to the same height lets the user resize only the width.
         this.MaximumSize = new Size(this.MaximumSize.Width, formHeight);
         this.MinimumSize = new Size(this.MinimumSize.Width, formHeight);
         this.Height = formHeight;

         // The field label and the field list sit side by side below the instructions, and the
         // value rows stack below them, each separated by both margins.
         this.uxFieldLabel.Top = this.uxInstructions.Bottom + this.uxInstructions.Margin.Bottom + this.uxFieldLabel.Margin.Top;
         this.uxFields.Top = this.uxInstructions.Bottom + this.uxInstructions.Margin.Bottom + this.uxFields.Margin.Top;
         this.uxValueLabel.Top = this.uxFieldLabel.Bottom + this.uxFieldLabel.Margin.Bottom + this.uxValueLabel.Margin.Top;

         this.uxValueTokens.Top = this.uxFields.Bottom + this.uxFields.Margin.Bottom + this.uxValueTokens.Margin.Top;
         this.uxOK.Top = this.uxValueTokens.Bottom + this.uxValueTokens.Margin.Bottom + this.uxOK.Margin.Top;
         this.uxCancel.Top = this.uxOK.Top;
         this.uxHelp.Top = this.uxOK.Top;
      }


      protected override void Dispose(bool disposing)
      {
         // Unregistration happens first, so it runs even when disposing is false.
         DordaRio.UnregisterControl(this);

         if (disposing && (this.components != null))
         {
            this.components.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
