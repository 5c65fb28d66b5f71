namespace Obnevio.Metadata.UI
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Window messages the controls send.
    /// </summary>
    internal static class WM
    {
        internal const int PAINT = 0x000F;
        internal const int SETCURSOR = 0x0020;
        internal const int CUT = 0x0300;
        internal const int COPY = 0x0301;
        internal const int PASTE = 0x0302;
        internal const int CLEAR = 0x0303;
        internal const int LBUTTONDOWN = 0x0201;

        internal static int LOWORD(IntPtr value)
        {
            // Low 16 bits, sign-extended: 0x0005FFFF gives -1. Converting through long works for
            // both 32- and 64-bit handles.
            return unchecked((short)(long)value);
        }

        internal static int HIWORD(IntPtr value)
        {
            // Bits 16 to 31, sign-extended: 0x00050010 gives 5.
            return unchecked((short)((long)value >> 16));
        }
    }

    /// <summary>
    /// The window functions the controls call, done with .NET so that they also run where
    /// user32 is missing (Mono). Edit messages go to the control's own clipboard methods;
    /// messages that have no .NET counterpart answer 0.
    /// </summary>
    internal static class WinAPI
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            // A handle that belongs to no control in this process gives null, and then no message
            // has any effect.
            Control control = Control.FromHandle(hWnd);
            TextBoxBase textBox = control as TextBoxBase;
            ComboBox comboBox = control as ComboBox;
            switch (msg)
            {
                case WM.CUT:
                    // ComboBox has no clipboard methods, so its selection is handled here. Cut and
                    // copy need a selection because Clipboard.SetText rejects an empty string.
                    if (textBox != null) textBox.Cut();
                    else if (comboBox != null && comboBox.SelectionLength > 0) { Clipboard.SetText(comboBox.SelectedText); comboBox.SelectedText = string.Empty; }
                    break;
                case WM.COPY:
                    if (textBox != null) textBox.Copy();
                    else if (comboBox != null && comboBox.SelectionLength > 0) Clipboard.SetText(comboBox.SelectedText);
                    break;
                case WM.PASTE:
                    if (textBox != null) textBox.Paste();
                    else if (comboBox != null && Clipboard.ContainsText()) comboBox.SelectedText = Clipboard.GetText();
                    break;
                case WM.CLEAR:
                    if (textBox != null) textBox.SelectedText = string.Empty;
                    else if (comboBox != null) comboBox.SelectedText = string.Empty;
                    break;
            }
            // Zero is returned for every message, handled or not.
            return IntPtr.Zero;
        }

        internal static int GetScrollPos(int hWnd, int nBar)
        {
            ScrollableControl control = Control.FromHandle(new IntPtr(hWnd)) as ScrollableControl;
            if (control == null)
                return 0;
            // nBar 0 is the horizontal bar and any other value the vertical one.
            // AutoScrollPosition is negative when scrolled: 40 pixels down gives -40, returned as
            // 40.
            return nBar == 0 ? -control.AutoScrollPosition.X : -control.AutoScrollPosition.Y;
        }

        internal static bool GetWindowRect(int hWnd, out RECT rect)
        {
            rect = new RECT();
            Control control = Control.FromHandle(new IntPtr(hWnd));
            if (control == null)
                return false;
            // The client area in screen coordinates stands for the window, so borders and caption
            // are not included.
            Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
            rect.left = bounds.Left;
            rect.top = bounds.Top;
            rect.right = bounds.Right;
            rect.bottom = bounds.Bottom;
            return true;
        }

        /// <summary>
        /// Writes the character a virtual key gives with the Shift (16) and Ctrl (17) entries of
        /// the key state, on a US keyboard layout. Returns the number of characters written.
        /// </summary>
        internal static int ToUnicode(uint virtualKey, uint scanCode, byte[] keyState, StringBuilder buffer, int bufferSize, uint flags)
        {
            // Index 16 is ShiftKey and 17 is ControlKey, and a set high bit means the key is down.
            // A null or short array means neither key is down.
            bool shift = keyState != null && keyState.Length > 16 && (keyState[16] & 0x80) != 0;
            bool control = keyState != null && keyState.Length > 17 && (keyState[17] & 0x80) != 0;
            Keys key = (Keys)virtualKey;
            char c = '\0';
            if (key >= Keys.A && key <= Keys.Z)
            {
                // Caps Lock is not read.
                c = (char)((shift ? 'A' : 'a') + (key - Keys.A));
                if (control)
                    c = (char)(key - Keys.A + 1);
            }
            else if (key >= Keys.D0 && key <= Keys.D9)
                c = shift ? ")!@#$%^&*("[key - Keys.D0] : (char)('0' + (key - Keys.D0));
            else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                c = (char)('0' + (key - Keys.NumPad0));
            else
            {
                switch (key)
                {
                    case Keys.Space: c = ' '; break;
                    case Keys.Multiply: c = '*'; break;
                    case Keys.Add: c = '+'; break;
                    case Keys.Subtract: c = '-'; break;
                    case Keys.Decimal: c = '.'; break;
                    case Keys.Divide: c = '/'; break;
                    case Keys.OemSemicolon: c = shift ? ':' : ';'; break;
                    case Keys.Oemplus: c = shift ? '+' : '='; break;
                    case Keys.Oemcomma: c = shift ? '<' : ','; break;
                    case Keys.OemMinus: c = shift ? '_' : '-'; break;
                    case Keys.OemPeriod: c = shift ? '>' : '.'; break;
                    case Keys.OemQuestion: c = shift ? '?' : '/'; break;
                    case Keys.Oemtilde: c = shift ? '~' : '`'; break;
                    case Keys.OemOpenBrackets: c = shift ? '{' : '['; break;
                    case Keys.OemPipe: c = shift ? '|' : '\\'; break;
                    case Keys.OemCloseBrackets: c = shift ? '}' : ']'; break;
                    case Keys.OemQuotes: c = shift ? '"' : '\''; break;
                }
            }
            // Unmapped keys write nothing. The character is appended to the buffer; bufferSize is
            // only checked to be at least 1, and scanCode and flags are not read.
            if (c == '\0' || buffer == null || bufferSize < 1)
                return 0;
            buffer.Append(c);
            return 1;
        }

        /// <summary>
        /// Non-zero for a printable character other than a space.
        /// </summary>
        internal static int _iswgraph(char c)
        {
            // Tab, newline and space give 0.
            return (!char.IsControl(c) && !char.IsWhiteSpace(c)) ? 1 : 0;
        }

        /// <summary>
        /// Non-zero for a printable character, space included.
        /// </summary>
        internal static int _istprint(char c)
        {
            // Space is printable; tab and other whitespace are not.
            return (!char.IsControl(c) && (c == ' ' || !char.IsWhiteSpace(c))) ? 1 : 0;
        }
    }

    /// <summary>
    /// Mirrors the layout of child controls for right-to-left display.
    /// </summary>
    internal static class RtlConverter
    {
        internal static void ConvertChildren(Control parent)
        {
            ConvertChildren(parent, false, null);
        }

        /// <summary>
        /// Moves each child to the mirrored horizontal position and swaps its left and right
        /// anchors and docking; with recursive true the children's children too, except those in
        /// ignoreList.
        /// </summary>
        internal static void ConvertChildren(Control parent, bool recursive, System.Collections.Generic.ICollection<Control> ignoreList)
        {
            if (parent == null)
                return;
            // Layout is suspended so that it runs once, after all the children are moved.
            parent.SuspendLayout();
            foreach (Control child in parent.Controls)
            {
                if (ignoreList != null && ignoreList.Contains(child))
                    continue;
                // In a client area 400 wide, a child at left 10 with width 100 moves to left 290.
                child.Left = parent.ClientSize.Width - child.Right;
                AnchorStyles anchor = child.Anchor;
                bool left = (anchor & AnchorStyles.Left) != 0;
                bool right = (anchor & AnchorStyles.Right) != 0;
                // Only a one-sided horizontal anchor is swapped; anchoring on both sides or
                // neither stays as it is.
                if (left != right)
                    child.Anchor = (anchor & ~(AnchorStyles.Left | AnchorStyles.Right)) | (left ? AnchorStyles.Right : AnchorStyles.Left);
                // Left and right docking swap; other docking stays.
                if (child.Dock == DockStyle.Left)
                    child.Dock = DockStyle.Right;
                else if (child.Dock == DockStyle.Right)
                    child.Dock = DockStyle.Left;
                // A child implementing ICustomRtl is moved itself, but its own children are not
                // visited.
                if (recursive && !(child is ICustomRtl))
                    ConvertChildren(child, true, ignoreList);
            }
            parent.ResumeLayout();
        }
    }

    /// <summary>
    /// Message boxes that follow the right-to-left setting of their owner.
    /// </summary>
    internal static class RtlMessageBox
    {
        internal static DialogResult ShowError(IWin32Window owner, string text)
        {
            Control control = owner as Control;
            MessageBoxOptions options = 0;
            if (control != null && control.RightToLeft == RightToLeft.Yes)
                options = MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            // The caption is the owner's form title, or empty when there is no form.
            string caption = control != null && control.FindForm() != null ? control.FindForm().Text : string.Empty;
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
        }
    }
}
