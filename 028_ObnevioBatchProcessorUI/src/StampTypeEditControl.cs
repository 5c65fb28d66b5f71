/*
 * Edits a StampTypeInfo. Radio buttons choose a text or an image stamp; textBox1, hosted in
 * controlWithTokens1, holds the text with inserted tokens; fontDialog1 holds the font; and
 * textBox2 holds an image path that is typed or picked with openFileDialog1. The StampTypeInfo
 * getter builds a new value from these controls, the setter pushes one into them, and Save and
 * Load move it to and from the inherited Value. Changes are saved when a radio button becomes
 * checked, when a text box loses focus with a changed value, and when a dialog returns OK.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    public partial class StampTypeEditControl : EditPanelControlBase
    {
        #region Constructor

        public StampTypeEditControl()
        {
            InitializeComponent();
            controlWithTokens1.ShowingMenu += new CancelEventHandler(controlWithTokens1_ShowingMenu);
            controlWithTokens1.TokenSelected += new ControlWithTokens.TokenSelectedHandler(controlWithTokens1_TokenSelected);
            textBox1.LostFocus += new EventHandler(textBox1_LostFocus);
            textBox2.LostFocus += new EventHandler(textBox2_LostFocus);
        }

        #endregion

        #region ControlWithTokens Event Handling

        /// <summary>
        /// Inserts the chosen token into textBox1, wrapped in the start and end characters from
        /// resources.
        /// </summary>
        void controlWithTokens1_TokenSelected(object sender, StringArgs args)
        {
            ControlWithTokens.InsertTokenIntoTextBox(textBox1, args.StringData, Resources.TokenStartChar, Resources.TokenEndChar);
        }

        /// <summary>
        /// Rebuilds the token menu from the current session item each time the menu opens. When
        /// there is no current item, the previous list stays in place.
        /// </summary>
        void controlWithTokens1_ShowingMenu(object sender, CancelEventArgs e)
        {
            List<ControlWithTokens.TokenListMenuItem> list = new List<ControlWithTokens.TokenListMenuItem>();
            ISessionItem item = BPManager.Instance.CurrentItem;
            ComponentModel.Session session = BPManager.Instance.CurrentSession as ComponentModel.Session;

            if (item != null)
            {
                foreach (ComponentModel.Token token in session.GetItemAvailableTokens(item))
                {
                    list.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                }
                this.controlWithTokens1.MenuTokenList = list;
            }
        }
        #endregion

        /// <summary>
        /// Gets/sets the stamp that the edit control is viewing/editing.
        /// </summary>
        private string textColor;

        public StampTypeInfo StampTypeInfo
        {
            get
            {
                // Any state other than rbText checked counts as Image.
                StampType type = rbText.Checked ? StampType.Text : StampType.Image;
                string text = textBox1.Text;
                // The font travels as a string built by FontToString; a null font gives an empty
                // string.
                string font = FontToString(this.fontDialog1.Font);
                string imageLocation = textBox2.Text;
                // textColor is passed through unchanged from the last value set.
                return new StampTypeInfo(type, text, this.textColor, font, imageLocation);
            }
            set
            {
                this.textBox1.Text = value.Text;
                this.textBox2.Text = value.ImageLocation;
                // The text color has no editor here; the color of the value set is kept.
                this.textColor = value.TextColor;

                // The dialog's old font is disposed only when it is not a system font and its
                // string differs from the incoming one.
                if (this.fontDialog1.Font != null
                    && !this.fontDialog1.Font.IsSystemFont
                    && value.Font != FontToString(this.fontDialog1.Font))
                {
                    this.fontDialog1.Font.Dispose();
                }
                // A null or empty font string leaves the dialog with a null font.
                this.fontDialog1.Font = FontFromString(value.Font);
                // The radio buttons are set last because their CheckedChanged handlers call Save.
                // That Save then reads the text, location and font loaded above.
                this.rbText.Checked = (value.Type == StampType.Text);
                this.rbImage.Checked = (value.Type == StampType.Image);
            }
        }

        #region EditPanelControlBase implementation

        /// <summary>
        /// Each call moves one step forward: from the checked radio button to its text box with all
        /// text selected, then to its link, then to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.rbText.Checked)
            {
                if (this.rbText.Focused)
                {
                    this.textBox1.SelectAll();
                    this.textBox1.Select();
                }
                else if (this.controlWithTokens1.ContainsFocus)
                {
                    this.lnkChangeFont.Focus();
                }
                else
                {
                    this.SelectNextProperty();
                }
            }
            else // rbImage is checked
            {
                if (this.rbImage.Focused)
                {
                    this.textBox2.SelectAll();
                    this.textBox2.Select();
                }
                else if (this.textBox2.ContainsFocus)
                {
                    this.lnkSelectImage.Focus();
                }
                else
                {
                    this.SelectNextProperty();
                }
            }
        }

        public override void EditProperty()
        {
            if (this.rbText.Checked)
            {
                this.rbText.Focus();
            }
            else // rbImage is checked
            {
                this.rbImage.Focus();
            }
        }

        public override void Save()
        {
            this.Value = this.StampTypeInfo;
        }

        public override void Load()
        {
            // Value must be a non-null StampTypeInfo; the setter reads its members directly.
            this.StampTypeInfo = (StampTypeInfo)this.Value;
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.Enabled = !this.ReadOnly;
        }

        public override Type ExpectedValueType
        {
            get { return typeof(StampTypeInfo); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs for both checking and unchecking, so each radio button disables its own controls
        /// when the other one takes over.
        /// </summary>
        void rbText_CheckedChanged(object sender, EventArgs e)
        {
            if (rbText.Checked)
            {
                this.Save();
            }
            this.controlWithTokens1.Enabled = rbText.Checked;
            this.lnkChangeFont.Enabled = rbText.Checked;
        }

        void rbImage_CheckedChanged(object sender, EventArgs e)
        {
            if (rbImage.Checked)
            {
                this.Save();
            }
            this.textBox2.Enabled = rbImage.Checked;
            this.lnkSelectImage.Enabled = rbImage.Checked;
        }

        /// <summary>
        /// Saves only when no StampTypeInfo is stored yet or the text differs from the stored text,
        /// so a plain focus change writes nothing.
        /// </summary>
        void textBox1_LostFocus(object sender, EventArgs e)
        {
            StampTypeInfo value = this.Value as StampTypeInfo;
            StampTypeInfo newValue = this.StampTypeInfo;

            if (value == null || value.Text != newValue.Text)
            {
                this.Save();
            }
        }

        void textBox2_LostFocus(object sender, EventArgs e)
        {
            StampTypeInfo value = this.Value as StampTypeInfo;
            StampTypeInfo newValue = this.StampTypeInfo;

            if (value == null || value.ImageLocation != newValue.ImageLocation)
            {
                this.Save();
            }
        }

        void lnkChangeFont_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // FontDialog changes its Font only on OK, so Cancel leaves nothing to save.
            DialogResult result = fontDialog1.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                this.Save();
            }
        }

        void lnkSelectImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the dialog on the current path. With an empty box, the dialog keeps its
            // previous FileName.
            if (!string.IsNullOrEmpty(textBox2.Text))
            {
                openFileDialog1.FileName = textBox2.Text;
            }
            DialogResult result = openFileDialog1.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                textBox2.Text = openFileDialog1.FileName;
                this.Save();
            }
        }

        string FontToString(Font font)
        {
            if (font == null)
            {
                return string.Empty;
            }
            else
            {
                // Arial at 12 points, bold and italic, gives "Arial; 12; Bold, Italic". The size
                // uses the current culture, the same one float.Parse reads it back with.
                return string.Format("{0}; {1}; {2}", font.FontFamily.Name, font.Size, font.Style);
            }
        }

        Font FontFromString(string fontString)
        {
            if (string.IsNullOrEmpty(fontString))
            {
                return null;
            }
            else
            {
                // The string must have at least three "; "-separated parts. The style part "Bold,
                // Italic" survives the split because it has no semicolon, and Enum.Parse accepts
                // comma-separated flags.
                string[] parts = fontString.Split(new string[] { "; " }, System.StringSplitOptions.None);
                string family = parts[0];
                float size = float.Parse(parts[1]);
                FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), parts[2]);
                return new Font(family, size, style);
            }
        }
        #endregion
    }
}
