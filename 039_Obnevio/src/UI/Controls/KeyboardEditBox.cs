using System;
using System.Windows.Forms;
using Obnevio.Project;

namespace Obnevio.UI
{
    /// <summary>
    /// A text box that shows the key combination pressed in it instead of typing it, for
    /// assigning shortcut keys.
    /// </summary>
    public class KeyboardEditBox : TextBox
    {
        private Keys key = Keys.None;

        /// <summary>
        /// Raised with the pressed combination each time it changes.
        /// </summary>
        public event KeyEventHandler KeyTextChanged;

        public KeyboardEditBox()
        {
            ShortcutsEnabled = false;
        }

        /// <summary>
        /// The key combination shown.
        /// </summary>
        public Keys Key
        {
            get { return key; }
            set
            {
                key = value;
                Text = value == Keys.None ? string.Empty : AcceleratorKey.FormatKey(value & Keys.KeyCode, (value & Keys.Shift) != 0, (value & Keys.Alt) != 0, (value & Keys.Control) != 0);
            }
        }

        public new void Clear()
        {
            key = Keys.None;
            base.Clear();
        }

        /// <summary>
        /// When set, a press of modifier keys alone shows them but assigns no key.
        /// </summary>
        public bool ValidateKey { get; set; }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool modifierOnly = e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Menu;
            key = ValidateKey && modifierOnly ? Keys.None : e.KeyData;
            Text = AcceleratorKey.FormatKey(e.KeyCode, e.Shift, e.Alt, e.Control);
            SelectionStart = Text.Length;
            e.Handled = true;
            e.SuppressKeyPress = true;
            KeyEventHandler handler = KeyTextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
        }
    }
}
