using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Chooses the console's language from the installed ones, and right-to-left layout.
    /// </summary>
    public class LanguagePicker : Form
    {
        readonly ComboBox uxLanguages = new ComboBox();
        readonly CheckBox uxRightToLeft = new CheckBox();

        public LanguagePicker()
        {
            this.Text = "Language";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = this.MaximizeBox = false;
            this.ClientSize = new System.Drawing.Size(300, 110);
            this.uxLanguages.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxLanguages.SetBounds(12, 12, 276, 21);
            this.uxRightToLeft.Text = "Right to left";
            this.uxRightToLeft.SetBounds(12, 42, 276, 20);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(132, 76, 75, 23);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(213, 76, 75, 23);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.Controls.AddRange(new Control[] { this.uxLanguages, this.uxRightToLeft, ok, cancel });
        }

        /// <summary>
        /// Lists the languages (culture name to display text) and selects the current one.
        /// </summary>
        public void SetInstalledLanguages(Dictionary<string, string> languages, string current)
        {
            this.uxLanguages.Items.Clear();
            foreach (KeyValuePair<string, string> language in languages)
            {
                // Each item is the pair itself: SelectedLanguage casts it back, so items must stay
                // KeyValuePair<string, string>.
                int index = this.uxLanguages.Items.Add(new KeyValuePair<string, string>(language.Key, language.Value));
                // Names are compared case-sensitively. With no match nothing is selected, and
                // SelectedLanguage is then empty.
                if (language.Key == current)
                {
                    this.uxLanguages.SelectedIndex = index;
                }
            }
            // Without this the list would show each pair as "[key, value]"; with it the list shows
            // the display text.
            this.uxLanguages.DisplayMember = "Value";
        }

        public string SelectedLanguage
        {
            get { return this.uxLanguages.SelectedItem == null ? string.Empty : ((KeyValuePair<string, string>)this.uxLanguages.SelectedItem).Key; }
        }

        public bool IsRtlChecked
        {
            get { return this.uxRightToLeft.Checked; }
            set { this.uxRightToLeft.Checked = value; }
        }
    }
}
