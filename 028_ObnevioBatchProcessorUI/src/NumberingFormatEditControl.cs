/*
 * Edits a value stored as a pair of a text and a whole number, using a text box and a numeric
 * spinner. Load copies the pair's First into the text box and its Second into the spinner. Save
 * builds a new pair from both fields. Load runs after each base value change, and Save runs
 * whenever either field loses focus. Successive EditValue calls move focus from the text box to
 * the spinner and then on to the next property.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    public class NumberingFormatEditControl : EditPanelControlBase
    {
        private IContainer components;

        private Obnevio.UI.SelneDorBox textBox;

        private Obnevio.UI.LfNumericUpDown nudCount;

        private Label label1;

        private Label label2;

        public NumberingFormatEditControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the designer's maximum of 999999 and
            // lets the spinner accept counts up to int.MaxValue.
            nudCount.Maximum = (decimal)int.MaxValue;
            nudCount.LostFocus += new EventHandler(nudCount_LostFocus);
            textBox.LostFocus += new EventHandler(TextBox_LostFocus);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A selects all of the focused field's text and consumes the key. With neither
            // field focused, the key falls through to the base handler.
            if (keyData == (Keys.A | Keys.Control))
            {
                if (textBox.Focused)
                {
                    textBox.SelectAll();
                    return true;
                }
                if (nudCount.Focused)
                {
                    // The selection spans the length of the value's string form, so a value of 125
                    // selects three characters.
                    nudCount.Select(0, nudCount.Value.ToString().Length);
                    nudCount.Select();
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            Save();
        }

        private void nudCount_LostFocus(object sender, EventArgs e)
        {
            // LostFocus can fire while focus only moves inside the spinner's own parts. Testing
            // ContainsFocus keeps Save for when focus has left the spinner entirely.
            if (!nudCount.ContainsFocus)
            {
                Save();
            }
        }

        /// <summary>
        /// Each call advances one step: from the text box to the spinner, and from the spinner to
        /// the next property. With neither field focused, it starts at the text box.
        /// </summary>
        public override void EditValue()
        {
            if (textBox.Focused)
            {
                nudCount.Select(0, nudCount.Value.ToString().Length);
                nudCount.Select();
            }
            else if (nudCount.Focused)
            {
                SelectNextProperty();
            }
            else
            {
                textBox.SelectAll();
                textBox.Select();
            }
        }

        public override void EditProperty()
        {
            textBox.SelectAll();
            textBox.Select();
        }

        public override void Save()
        {
            // A new pair is built on every call, even when nothing changed. The cast to int drops
            // any fractional part of the spinner value.
            Value = new Obnevio.Collections.Pair<string, int>(textBox.Text, (int)nudCount.Value);
        }

        public override void Load()
        {
            // Value must hold a Pair<string, int>, matching ExpectedValueType, or the cast fails.
            textBox.Text = ((Obnevio.Collections.Pair<string, int>)base.Value).First;
            nudCount.Value = ((Obnevio.Collections.Pair<string, int>)base.Value).Second;
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads after the base has handled the change, so values set from outside the
            // control appear in both fields.
            Load();
        }

        protected override void OnReadOnlyChanged()
        {
            // Disabling the whole control also disables both fields and their labels.
            this.Enabled = !ReadOnly;
        }

        public override Type ExpectedValueType => typeof(Obnevio.Collections.Pair<string, int>);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Obnevio.BatchProcessor.UI.NumberingFormatEditControl));
            textBox = new Obnevio.UI.SelneDorBox();
            nudCount = new Obnevio.UI.LfNumericUpDown();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)nudCount).BeginInit();
            this.SuspendLayout();
            textBox.AllowDrop = true;
            componentResourceManager.ApplyResources(textBox, "textBox");
            textBox.Name = "textBox";
            componentResourceManager.ApplyResources(nudCount, "nudCount");
            nudCount.Maximum = new decimal(new int[4] { 999999, 0, 0, 0 });
            nudCount.Name = "nudCount";
            componentResourceManager.ApplyResources(label1, "label1");
            label1.Name = "label1";
            componentResourceManager.ApplyResources(label2, "label2");
            label2.Name = "label2";
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Controls.Add(nudCount);
            this.Controls.Add(textBox);
            this.MinimumSize = new System.Drawing.Size(76, 81);
            this.Name = "NumberingFormatEditControl";
            ((System.ComponentModel.ISupportInitialize)nudCount).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
