/*
 * Lets the user view and change the OCR settings held in QFSampleImageImporter's static
 * properties. The constructor reads the current language, optimization, decolumnize and
 * auto-rotate values into the controls. The OK click handler writes them back, while Cancel writes
 * nothing. The language items come from the importer, and the optimization items are built from
 * every OcrOptimization enum value paired with its display name.
 */
using System;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.Runtime;
using Obnevio.Collections;

namespace Obnevio.QuickFields.UI
{
    [HelpTopic(Keyword = "Adding a Custom Sample Page")]
    public class SampleImageOCROptionsDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private ComboBox uxOCROptimization;
        private Label label2;
        private CheckBox uxOCRDecolumnize;
        private CheckBox uxOCRAutoRotate;
        private ComboBox uxOCRLanguage;
        private Label label1;
        private Obnevio.UI.FlowPanelWithLabels flowPanelWithLabels1;
        private Button uxHelp;
        private Button uxCancel;
        private Button uxOK;

        public SampleImageOCROptionsDialog()
        {
            this.InitializeComponent();

            string langCode = QFSampleImageImporter.CurrentOCRLanguage;

            System.Collections.ObjectModel.ReadOnlyCollection<Display<object>> languageComboBoxItems =
                QFSampleImageImporter.SupportedOCRLanguagesAsComboBoxItems;

            // With a null language list the combo box stays empty. OK then skips the language, so
            // CurrentOCRLanguage keeps its old value.
            if (languageComboBoxItems != null)
            {
                foreach (var comboBoxItem in languageComboBoxItems)
                {
                    this.uxOCRLanguage.Items.Add(comboBoxItem);
                    // This uses plain string equality. If no item's value equals the current code,
                    // no language is preselected.
                    if ((string)comboBoxItem.Value == langCode)
                    {
                        this.uxOCRLanguage.SelectedItem = comboBoxItem;
                    }
                }
            }

            // Enum.GetValues lists the values sorted by their underlying number, so that is the
            // drop-down order.
            foreach (OcrOptimization ocrOptimization in Enum.GetValues(typeof(OcrOptimization)))
            {
                string ocrOptimizationDisplayName = AttributeHelper.GetDisplayName<OcrOptimization>(ocrOptimization);
                Display<OcrOptimization> display = new Display<OcrOptimization>(ocrOptimization, ocrOptimizationDisplayName);

                this.uxOCROptimization.Items.Add(display);
                // The current setting is preselected while items are added. A value missing from
                // the enum leaves no selection.
                if (ocrOptimization == QFSampleImageImporter.OCROptimization)
                {
                    this.uxOCROptimization.SelectedItem = display;
                }
            }

            this.uxOCRDecolumnize.Checked = QFSampleImageImporter.OCRDecolumnize;
            this.uxOCRAutoRotate.Checked = QFSampleImageImporter.OCRAutoRotate;

            DordaRio.RegisterControl(this);
        }

        private void uxOK_Click(object sender, EventArgs e)
        {
            // If nothing is selected, the as-cast yields null and the stored setting is left
            // unchanged.
            Display<object> langComboBoxItem = this.uxOCRLanguage.SelectedItem as Display<object>;
            if (langComboBoxItem != null)
            {
                QFSampleImageImporter.CurrentOCRLanguage = (string)langComboBoxItem.Value;
            }

            Display<OcrOptimization> ocrOptimizationComboBoxItem = this.uxOCROptimization.SelectedItem as Display<OcrOptimization>;
            if (ocrOptimizationComboBoxItem != null)
            {
                QFSampleImageImporter.OCROptimization = ocrOptimizationComboBoxItem.Value;
            }

            // The check boxes are written back unconditionally, unlike the combo boxes.
            QFSampleImageImporter.OCRAutoRotate = this.uxOCRAutoRotate.Checked;
            QFSampleImageImporter.OCRDecolumnize = this.uxOCRDecolumnize.Checked;
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer adds non-visual components to it.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SampleImageOCROptionsDialog));
            this.uxOCROptimization = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uxOCRDecolumnize = new System.Windows.Forms.CheckBox();
            this.uxOCRAutoRotate = new System.Windows.Forms.CheckBox();
            this.uxOCRLanguage = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.flowPanelWithLabels1 = new Obnevio.UI.FlowPanelWithLabels();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.flowPanelWithLabels1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOCROptimization
            // 
            this.uxOCROptimization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxOCROptimization.FormattingEnabled = true;
            resources.ApplyResources(this.uxOCROptimization, "uxOCROptimization");
            this.uxOCROptimization.Name = "uxOCROptimization";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxOCRDecolumnize
            // 
            resources.ApplyResources(this.uxOCRDecolumnize, "uxOCRDecolumnize");
            this.uxOCRDecolumnize.Name = "uxOCRDecolumnize";
            this.uxOCRDecolumnize.UseVisualStyleBackColor = true;
            // 
            // uxOCRAutoRotate
            // 
            resources.ApplyResources(this.uxOCRAutoRotate, "uxOCRAutoRotate");
            this.uxOCRAutoRotate.Name = "uxOCRAutoRotate";
            this.uxOCRAutoRotate.UseVisualStyleBackColor = true;
            // 
            // uxOCRLanguage
            // 
            this.uxOCRLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxOCRLanguage.FormattingEnabled = true;
            resources.ApplyResources(this.uxOCRLanguage, "uxOCRLanguage");
            this.uxOCRLanguage.Name = "uxOCRLanguage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // flowPanelWithLabels1
            // 
            this.flowPanelWithLabels1.Control1 = this.uxOCRLanguage;
            this.flowPanelWithLabels1.Control2 = this.uxOCROptimization;
            this.flowPanelWithLabels1.Controls.Add(this.uxOCRLanguage);
            this.flowPanelWithLabels1.Controls.Add(this.uxOCROptimization);
            this.flowPanelWithLabels1.Controls.Add(this.label1);
            this.flowPanelWithLabels1.Controls.Add(this.label2);
            this.flowPanelWithLabels1.Label1 = this.label1;
            this.flowPanelWithLabels1.Label2 = this.label2;
            resources.ApplyResources(this.flowPanelWithLabels1, "flowPanelWithLabels1");
            this.flowPanelWithLabels1.MinimumControlWidth = 0;
            this.flowPanelWithLabels1.Name = "flowPanelWithLabels1";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // SampleImageOCROptionsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.flowPanelWithLabels1);
            this.Controls.Add(this.uxOCRDecolumnize);
            this.Controls.Add(this.uxOCRAutoRotate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SampleImageOCROptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.flowPanelWithLabels1.ResumeLayout(false);
            this.flowPanelWithLabels1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
