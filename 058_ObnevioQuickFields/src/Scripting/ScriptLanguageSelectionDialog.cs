using System.Windows.Forms;

using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>
    /// Provides a user interface for selecting a <see cref="ScriptLanguage"/>.
    /// </summary>
    public partial class ScriptLanguageSelectionDialog : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptLanguageSelectionDialog"/> class.
        /// </summary>
        public ScriptLanguageSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the selected <see cref="ScriptLanguage" />/
        /// </summary>
        public ScriptLanguage ScriptLanguage
        {
            get
            {
                // The VB button closes with Yes and the C# button with No. Any other result,
                // including closing the dialog, reads as C#.
                if (DialogResult == DialogResult.Yes)
                {
                    return ScriptLanguage.VB;
                }

                return ScriptLanguage.CSharp;
            }
            set
            {
                // Setting the language only moves focus to the matching button, and the getter
                // still reports from DialogResult. Any value other than CSharp focuses the VB
                // button.
                if (value == ScriptLanguage.CSharp)
                {
                    uxCSharp.Focus();
                }
                else
                {
                    uxVB.Focus();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not to use the selection as the default value.
        /// </summary>
        public bool UseAsDefault
        {
            get { return uxUseAsDefault.Checked; }
            set { uxUseAsDefault.Checked = value; }
        }
    }
}
