using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
   partial class QFEndIdentificationEditControl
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

      #region Windows Form Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QFEndIdentificationEditControl));
         this.uxUseFirstPageIdentification = new Obnevio.UI.AutoSizingRadioButton();
         this.uxUseLastPageIdentification = new Obnevio.UI.AutoSizingRadioButton();
         this.uxUseDocumentLength = new System.Windows.Forms.CheckBox();
         this.uxDocumentLength = new System.Windows.Forms.NumericUpDown();
         this.uxDocumentLengthUnit = new System.Windows.Forms.Label();
         this.uxDocumentLengthContainer = new Obnevio.UI.FlowPanel();
         this.uxPresortMessage = new Obnevio.UI.AutoSizingLabel();
         this.uxContainer = new Obnevio.UI.FlowPanel();
         ((System.ComponentModel.ISupportInitialize)(this.uxDocumentLength)).BeginInit();
         this.uxDocumentLengthContainer.SuspendLayout();
         this.uxContainer.SuspendLayout();
         this.SuspendLayout();
         // 
         // uxUseFirstPageIdentification
         // 
         resources.ApplyResources(this.uxUseFirstPageIdentification, "uxUseFirstPageIdentification");
         this.uxUseFirstPageIdentification.Name = "uxUseFirstPageIdentification";
         this.uxUseFirstPageIdentification.TabStop = true;
         this.uxUseFirstPageIdentification.UseVisualStyleBackColor = true;
         this.uxUseFirstPageIdentification.CheckedChanged += new System.EventHandler(this.uxUseFirstPageIdentification_CheckedChanged);
         // 
         // uxUseLastPageIdentification
         // 
         resources.ApplyResources(this.uxUseLastPageIdentification, "uxUseLastPageIdentification");
         this.uxUseLastPageIdentification.Name = "uxUseLastPageIdentification";
         this.uxUseLastPageIdentification.TabStop = true;
         this.uxUseLastPageIdentification.UseVisualStyleBackColor = true;
         this.uxUseLastPageIdentification.CheckedChanged += new System.EventHandler(this.uxUseLastPageIdentification_CheckedChanged);
         // 
         // uxUseDocumentLength
         // 
         resources.ApplyResources(this.uxUseDocumentLength, "uxUseDocumentLength");
         this.uxUseDocumentLength.Name = "uxUseDocumentLength";
         this.uxUseDocumentLength.UseVisualStyleBackColor = true;
         this.uxUseDocumentLength.CheckedChanged += new System.EventHandler(this.uxUseDocumentLength_CheckedChanged);
         // 
         // uxDocumentLength
         // 
         resources.ApplyResources(this.uxDocumentLength, "uxDocumentLength");
         this.uxDocumentLength.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
         this.uxDocumentLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.uxDocumentLength.Name = "uxDocumentLength";
         this.uxDocumentLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.uxDocumentLength.ValueChanged += new System.EventHandler(this.uxDocumentLength_ValueChanged);
         // 
         // uxDocumentLengthUnit
         // 
         resources.ApplyResources(this.uxDocumentLengthUnit, "uxDocumentLengthUnit");
         this.uxDocumentLengthUnit.Name = "uxDocumentLengthUnit";
         // 
         // uxDocumentLengthContainer
         // 
         resources.ApplyResources(this.uxDocumentLengthContainer, "uxDocumentLengthContainer");
         this.uxDocumentLengthContainer.ArrangeByTabOrder = true;
         this.uxDocumentLengthContainer.Controls.Add(this.uxDocumentLengthUnit);
         this.uxDocumentLengthContainer.Controls.Add(this.uxUseDocumentLength);
         this.uxDocumentLengthContainer.Controls.Add(this.uxDocumentLength);
         this.uxDocumentLengthContainer.Name = "uxDocumentLengthContainer";
         this.uxDocumentLengthContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.ExpandToFit;
         // 
         // uxPresortMessage
         // 
         resources.ApplyResources(this.uxPresortMessage, "uxPresortMessage");
         this.uxPresortMessage.MaximumHeight = 0;
         this.uxPresortMessage.Name = "uxPresortMessage";
         // 
         // uxContainer
         // 
         resources.ApplyResources(this.uxContainer, "uxContainer");
         this.uxContainer.ArrangeByTabOrder = true;
         this.uxContainer.AutoSizeHeight = true;
         this.uxContainer.Controls.Add(this.uxPresortMessage);
         this.uxContainer.Controls.Add(this.uxDocumentLengthContainer);
         this.uxContainer.Controls.Add(this.uxUseLastPageIdentification);
         this.uxContainer.Controls.Add(this.uxUseFirstPageIdentification);
         this.uxContainer.Name = "uxContainer";
         this.uxContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
         this.uxContainer.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.ExpandToFit;
         // 
         // QFEndIdentificationEditControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.uxContainer);
         this.Name = "QFEndIdentificationEditControl";
         ((System.ComponentModel.ISupportInitialize)(this.uxDocumentLength)).EndInit();
         this.uxDocumentLengthContainer.ResumeLayout(false);
         this.uxDocumentLengthContainer.PerformLayout();
         this.uxContainer.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion

      private Obnevio.UI.AutoSizingRadioButton uxUseFirstPageIdentification;
      private Obnevio.UI.AutoSizingRadioButton uxUseLastPageIdentification;
      private System.Windows.Forms.CheckBox uxUseDocumentLength;
      private System.Windows.Forms.NumericUpDown uxDocumentLength;
      private System.Windows.Forms.Label uxDocumentLengthUnit;
      private Obnevio.UI.FlowPanel uxDocumentLengthContainer;
      private Obnevio.UI.AutoSizingLabel uxPresortMessage;
      private Obnevio.UI.FlowPanel uxContainer;
   }
}
