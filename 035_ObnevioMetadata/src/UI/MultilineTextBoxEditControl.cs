using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// A TextBoxEditControl that has <see cref="TextBoxEditControl.Multiline"/> set to true and a specified height set
    /// </summary>
    public class MultilineTextBoxEditControl : TextBoxEditControl
    {
        private IContainer components;

        /// <summary>
        /// Creates an instance of <see cref="MultilineTextBoxEditControl"/> set to a height to show 4 lines
        /// </summary>
        public MultilineTextBoxEditControl()
            : this(4)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="MultilineTextBoxEditControl"/> set to a height to show the specified lines
        /// </summary>
        /// <param name="lines">The number of lines the text box should show where the height of each line is based
        /// on the Font height</param>
        public MultilineTextBoxEditControl(int lines)
        {
            InitializeComponent();
            this.Multiline = true;
            // Font here is the text box font, because TextBoxEditControl.Font hides the control's.
            // With a Font.Height of 13 and 4 lines, the height is 13*4+7 = 59. The 7 is added
            // once, not per line.
            this.Height = this.Font.Height * lines + 7;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MultilineTextBoxEditControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EditMultilineTextBoxControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
