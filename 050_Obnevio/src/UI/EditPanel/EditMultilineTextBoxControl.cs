/*
 * A text box editor that turns on multiline mode and sets its height to fit a given number of text
 * lines, four when no count is given.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.UI.EditPanel
{
    public class EditMultilineTextBoxControl : EditTextBoxControl
    {
        private IContainer components;

        #region Constructor
        public EditMultilineTextBoxControl()
            : this(4)
        {
        }

        public EditMultilineTextBoxControl(int lines)
        {
            this.InitializeComponent();
            this.Multiline = true;
            // Height is one font line per requested line plus 7; for example a 13-pixel font and 4
            // lines give 13 * 4 + 7 = 59.
            this.Height = (this.Font.Height * lines) + 7;
        }
        #endregion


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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditMultilineTextBoxControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EditMultilineTextBoxControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
