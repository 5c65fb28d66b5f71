/*
 * A ListBox used as a completion popup for a text box. The host forwards keys to the static
 * ProcessDialogKey and ProcessKeyEvent. Ctrl+Space, a key in PopupKeys or the PopupKey character
 * raises PopulateList, then places the box under the caret. While it is open, Typed collects
 * characters and SelectWord moves the selection to the first item, from the current one onward,
 * that starts with them. Enter, Tab or a double-click call AutoComplete to replace the typed span
 * with the selected item. Typed, WordMatched and WordFinished are shared state between these paths
 * and are reset whenever the box closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.UI
{
    public class SuggestBox : ListBox
    {
        /// <summary>
        /// Runs before any instance exists, so every box starts globally enabled. Setting the flag
        /// to false makes CanShowSuggestBox refuse to open any box.
        /// </summary>
        static SuggestBox()
        {
            GlobalSuggestBoxEnabled = true;
        }

        public SuggestBox()
        {
            // Owner drawing makes OnDrawItem paint every row at the fixed ItemHeight of 20 set
            // below.
            DrawMode = DrawMode.OwnerDrawFixed;

            DefaultImageIndex = -1;

            // Starts empty rather than null, so the Contains check in ProcessKeyEvent works
            // without any keys added. Until keys are added, only PopupKey or Ctrl+Space open the
            // box.
            this.PopupKeys = new List<Keys> { };
            this.ItemHeight = 20;
        }

        /// <summary>
        /// Raised through OnPopulateList just before the box is shown. A handler fills Items, and
        /// setting Cancel keeps the box hidden.
        /// </summary>
        public event CancelEventHandler<SuggestBox> PopulateList;

        /// <summary>
        /// Gets/sets if suggest box is globally enabled
        /// </summary>
        public static bool GlobalSuggestBoxEnabled { get; set; }

        /// <summary>
        /// Gets/sets the image index (ImageList) to be used as a default for items
        /// </summary>
        public int DefaultImageIndex { get; set; }

        /// <summary>
        /// Gets/sets the image list that suggest box items have their images drawn from
        /// </summary>
        public ImageList ImageList { get; set; }

        /// <summary>
        /// Compared against KeyEventArgs.KeyCode, so the modifier keys held with a listed key do
        /// not matter.
        /// </summary>
        public List<Keys> PopupKeys { get; set; }

        /// <summary>
        /// Gets/sets the key to show the suggestion box, independent of any other popup keys.
        /// Note: This is supposed to be a single character, not a sequence.
        /// </summary>
        public string PopupKey { get; set; }

        /// <summary>
        /// Gets the text typed in since the suggest box was shown
        /// </summary>
        protected string Typed { get; set; }

        /// <summary>
        /// Indicates whether the currently typed in text is a word matched
        /// </summary>
        protected bool WordMatched { get; set; }

        /// <summary>
        /// Indicates the host control, which the suggest box currently belongs to
        /// </summary>
        protected Control Host { get; set; }

        /// <summary>
        /// True when Typed equals an item's full text or insertion text. ProcessKeyEvent watches
        /// for it turning from true to false.
        /// </summary>
        private bool WordFinished { get; set; }

        /// <summary>
        /// Walks up the parent chain, starting with the control itself, and returns the box of the
        /// nearest ISuggestBoxContainer. It returns null once the chain runs out.
        /// </summary>
        public static SuggestBox FindSuggestBox(Control control)
        {
            if (control == null)
            {
                return null;
            }
            else if (control is ISuggestBoxContainer)
            {
                return ((ISuggestBoxContainer)control).SuggestBox;
            }
            else
            {
                return SuggestBox.FindSuggestBox(control.Parent);
            }
        }

        /// <summary>
        /// Returns true when the key was consumed, so the host can stop processing it. Enter, Tab
        /// and Escape are consumed only while the box is visible. Ctrl+Space must match exactly, so
        /// Ctrl+Shift+Space does not open the box. This path leaves Typed as the last close left
        /// it, which is empty.
        /// </summary>
        public static bool ProcessDialogKey(TextBoxBase textbox, SuggestBox suggestionBox, Keys keyCode)
        {
            if (suggestionBox != null)
            {
                if (keyCode == Keys.Return || keyCode == Keys.Tab)
                {
                    if (suggestionBox.Visible)
                    {
                        suggestionBox.Hide();
                        suggestionBox.AutoComplete(textbox, suggestionBox.Typed);
                        suggestionBox.WordMatched = false;
                        suggestionBox.WordFinished = false;
                        suggestionBox.Typed = String.Empty;
                        return true;
                    }
                }
                else if (keyCode == Keys.Escape)
                {
                    if (suggestionBox.Visible)
                    {
                        suggestionBox.Hide();
                        suggestionBox.WordMatched = false;
                        suggestionBox.WordFinished = false;
                        suggestionBox.Typed = String.Empty;
                        return true;
                    }
                }
                else if (keyCode == (Keys.Space | Keys.Control))
                {
                    if (CanShowSuggestBox(textbox, suggestionBox))
                    {
                        // A cancelled PopulateList leaves the box hidden and the key unconsumed.
                        if (suggestionBox.OnPopulateList())
                        {
                            var pos = GetPointToAppearAt(textbox, suggestionBox);
                            suggestionBox.SetHost(textbox);
                            suggestionBox.Location = pos;
                            suggestionBox.BringToFront();
                            suggestionBox.Show();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles a key event while the host is typing. It opens the box on a popup key, navigates
        /// the list on movement keys, completes on Enter or Tab, and otherwise extends Typed and
        /// reselects. Navigation and completion keys set Handled so the text box does not also act
        /// on them.
        /// </summary>
        public static void ProcessKeyEvent(TextBoxBase textbox, SuggestBox suggestionBox, KeyEventArgs args)
        {
            if (textbox != null)
            {
                // Only Shift and Control are marked pressed (high bit set). The translated
                // character therefore reflects those two modifiers and no others.
                byte[] keyboardState = new byte[256];
                if (args.Shift)
                {
                    keyboardState[(int)Keys.ShiftKey] = 0xFF;
                }

                if (args.Control)
                {
                    keyboardState[(int)Keys.ControlKey] = 0xFF;
                }

                var sb = new StringBuilder(64);
                WinAPI.ToUnicode((uint)args.KeyValue, 0, keyboardState, sb, 64, 0);

                // Keys that translate to no character give '\0'. That fails the letter, digit,
                // whitespace and punctuation test below, so nothing is appended for them.
                char nonDeadChar = (sb.Length == 0) ? '\0' : sb.ToString()[0];

                // A key opens the box if its KeyCode is listed, or if its translated text equals
                // PopupKey exactly.
                if (suggestionBox.PopupKeys.Contains(args.KeyCode)
                  || String.Equals(sb.ToString(), suggestionBox.PopupKey))
                {
                    if (SuggestBox.CanShowSuggestBox(textbox, suggestionBox))
                    {
                        suggestionBox.WordFinished = false;
                        suggestionBox.WordMatched = false;

                        if (suggestionBox.OnPopulateList())
                        {
                            var pos = SuggestBox.GetPointToAppearAt(textbox, suggestionBox);
                            suggestionBox.SetHost(textbox);
                            suggestionBox.Location = pos;
                            suggestionBox.BringToFront();
                            // Typed is seeded with the key's own translated text, so later
                            // matching and the span AutoComplete replaces both include it.
                            suggestionBox.Typed = sb.ToString();
                            suggestionBox.Show();
                        }
                    }
                    else
                    {
                        // Reached when the box cannot open, including when it is already visible.
                        // Pressing a popup key again therefore closes an open box.
                        suggestionBox.Hide();
                        suggestionBox.Typed = String.Empty;
                    }
                }
                else if (suggestionBox.Visible)
                {
                    // With Typed "ab", Backspace leaves "a", then "", and a third Backspace hides
                    // the box. The box stays open while Typed is empty until that extra press.
                    if (args.KeyCode == Keys.Back)
                    {
                        if (String.IsNullOrEmpty(suggestionBox.Typed))
                        {
                            suggestionBox.Hide();
                        }

                        if (!String.IsNullOrEmpty(suggestionBox.Typed))
                        {
                            suggestionBox.Typed = suggestionBox.Typed.Substring(0, suggestionBox.Typed.Length - 1);
                        }
                    }
                    else if (args.KeyCode == Keys.Up)
                    {
                        // Movement keys only change the selection. Handled keeps the caret in the
                        // text box from moving as well.
                        suggestionBox.WordMatched = true;
                        if (suggestionBox.SelectedIndex > 0)
                        {
                            suggestionBox.SelectedIndex--;
                        }

                        args.Handled = true;
                    }
                    else if (args.KeyCode == Keys.Down)
                    {
                        suggestionBox.WordMatched = true;
                        if (suggestionBox.SelectedIndex < suggestionBox.Items.Count - 1)
                        {
                            suggestionBox.SelectedIndex++;
                        }

                        args.Handled = true;
                    }
                    else if (args.KeyCode == Keys.PageUp)
                    {
                        suggestionBox.WordMatched = true;
                        // Steps back five but never below zero. Index 7 goes to 2; index 5 or 3
                        // goes to 0.
                        if (suggestionBox.SelectedIndex > 5)
                        {
                            suggestionBox.SelectedIndex -= 5;
                        }
                        else
                        {
                            suggestionBox.SelectedIndex = 0;
                        }

                        args.Handled = true;
                    }
                    else if (args.KeyCode == Keys.PageDown)
                    {
                        suggestionBox.WordMatched = true;
                        // With 10 items, index 3 goes to 8. Index 5 is not below 10-5, so it jumps
                        // to the last item, 9.
                        if (suggestionBox.SelectedIndex < suggestionBox.Items.Count - 5)
                        {
                            suggestionBox.SelectedIndex += 5;
                        }
                        else
                        {
                            suggestionBox.SelectedIndex = suggestionBox.Items.Count - 1;
                        }

                        args.Handled = true;
                    }
                    else if (args.KeyCode == Keys.Home && args.Control)
                    {
                        suggestionBox.WordMatched = true;
                        suggestionBox.SelectedIndex = 0;
                        args.Handled = true;
                    }
                    else if (args.KeyCode == Keys.End && args.Control)
                    {
                        suggestionBox.WordMatched = true;
                        suggestionBox.SelectedIndex = suggestionBox.Items.Count - 1;
                        args.Handled = true;
                    }
                    else if (args.KeyCode == Keys.Return || args.KeyCode == Keys.Tab)
                    {
                        // Same completion as ProcessDialogKey, for hosts that deliver Enter and
                        // Tab as key events instead.
                        suggestionBox.Hide();
                        suggestionBox.AutoComplete(textbox, suggestionBox.Typed);
                        suggestionBox.WordMatched = false;
                        suggestionBox.WordFinished = false;
                        suggestionBox.Typed = String.Empty;
                        args.Handled = true;

                    }
                    else
                    {
                        char keyChar = nonDeadChar;

                        if (Char.IsLetterOrDigit(keyChar) || Char.IsWhiteSpace(keyChar) || Char.IsPunctuation(keyChar))
                        {
                            suggestionBox.Typed += keyChar.ToString();

                            bool oldValue = suggestionBox.WordFinished;
                            // The search starts at the current selection, so typing more can only
                            // move the selection forward or clear it to -1.
                            suggestionBox.SelectedIndex = suggestionBox.SelectWord(suggestionBox.Typed, suggestionBox.SelectedIndex);

                            // Example: items "car" and "cart" with Typed "car" set WordFinished
                            // true. Typing "s" gives "cars", which matches nothing, so
                            // WordFinished turns false and this branch runs.
                            if (oldValue == true
                                && oldValue != suggestionBox.WordFinished)
                            {
                                // There was a suggestion previously but not anymore, and also kept trying with the same context
                                // It's probably better to not append the char and close the suggestion box

                                suggestionBox.Typed = suggestionBox.Typed.Substring(0, suggestionBox.Typed.Length - 1);
                                suggestionBox.Hide();
                                suggestionBox.AutoComplete(textbox, suggestionBox.Typed);
                                suggestionBox.WordMatched = false;
                                suggestionBox.WordFinished = false;
                                suggestionBox.Typed = String.Empty;
                            }
                        }
                    }
                }
                else
                {
                    // Keys pressed while the box is hidden discard any partial state, so the next
                    // opening starts fresh.
                    suggestionBox.WordMatched = false;
                    suggestionBox.Typed = String.Empty;
                }
            }
        }

        /// <summary>
        /// Requiring the box to be hidden is what sends a second popup key to the hide branch in
        /// ProcessKeyEvent.
        /// </summary>
        private static bool CanShowSuggestBox(TextBoxBase textbox, SuggestBox suggestionBox)
        {
            return !suggestionBox.Visible
              && suggestionBox.Enabled
              && !textbox.ReadOnly
              && textbox.Enabled
              && SuggestBox.GlobalSuggestBoxEnabled;
        }

        /// <summary>
        /// Returns a point in the box's Parent coordinates just below and right of the character at
        /// the caret. Because it converts to Parent coordinates, the box must already have a
        /// Parent.
        /// </summary>
        private static Point GetPointToAppearAt(TextBoxBase textbox, SuggestBox suggestionBox, int selectionStart = -1)
        {
            if (selectionStart < 0)
            {
                selectionStart = textbox.SelectionStart;
            }

            if (selectionStart == textbox.Text.Length)
            {
                // A caret after the last character is moved back onto that character, so the
                // measured position is of a real character.
                selectionStart--;
            }

            Point pos = textbox.GetPositionFromCharIndex(selectionStart);

            // With a font height of 13.2, lineHeight is 14, so the box appears 16 pixels below the
            // character. In a multiline box, below the first line, the height doubles to 28 and
            // the box appears 30 pixels below.
            int lineHeight = (int)Math.Ceiling(textbox.Font.GetHeight());
            if (textbox.Multiline && pos.Y != 0)
            {
                lineHeight += lineHeight;
            }

            pos.Y += lineHeight + 2;
            pos.X += 2;

            // Converting through screen coordinates lets the box live in a different container
            // from the text box.
            pos = textbox.PointToScreen(pos);

            pos = suggestionBox.Parent.PointToClient(pos);

            return pos;
        }

        /// <summary>
        /// Detaches the LostFocus handler from any earlier host, so only the current host can hide
        /// the box. Each new host resets the width to 300.
        /// </summary>
        protected virtual void SetHost(Control host)
        {
            if (this.Host != null)
            {
                this.Host.LostFocus -= new EventHandler(this.Host_LostFocus);
            }

            this.Host = host;

            if (this.Host != null)
            {
                this.Width = 300;
                this.Host.LostFocus += new EventHandler(this.Host_LostFocus);
            }
        }

        private void Host_LostFocus(object sender, EventArgs e)
        {
            // Focus moving into the list itself, such as a click on an item, does not close it.
            if (!this.ContainsFocus)
            {
                if (this.Visible)
                {
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// Returns the index of the first item, from the current one (-1 counts as 0), whose
        /// display text or insertion text starts with textTyped, ignoring case. Display text is
        /// tested first. Example: "Apple" with insertion text "apple()" and typed "apple(" matches
        /// on the insertion text, with WordFinished false. WordMatched is only ever set, not
        /// cleared, here.
        /// </summary>
        protected virtual int SelectWord(string textTyped, int currentSelectedIndex)
        {
            if (currentSelectedIndex == -1)
            {
                currentSelectedIndex = 0;
            }

            for (int i = currentSelectedIndex; i < this.Items.Count; i++)
            {
                object item = this.Items[i];
                string itemText = Convert.ToString(item);
                string insertionText = itemText;
                if (item is SuggestBoxItem)
                {
                    insertionText = ((SuggestBoxItem)item).InsertionText;
                }

                StringComparison comparisonApproach = StringComparison.OrdinalIgnoreCase;
                if (itemText.StartsWith(textTyped, comparisonApproach))
                {
                    this.WordMatched = true;
                    this.WordFinished = itemText.Equals(textTyped, comparisonApproach);
                    return i;
                }
                else if (insertionText.StartsWith(textTyped, comparisonApproach))
                {
                    this.WordMatched = true;
                    this.WordFinished = insertionText.Equals(textTyped, comparisonApproach);
                    return i;
                }
            }

            this.WordFinished = false;
            return -1;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Returns focus to the host after any selection change, so typing keeps reaching the
            // text box even after a click in the list.
            if (this.Host != null)
            {
                this.Host.Focus();
            }

            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// The base handler is not called. Keys pressed while the list has focus only send focus
        /// back to the host.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.Host != null)
            {
                this.Host.Focus();
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // A double-click with no selected item does nothing.
            if (this.SelectedIndex != -1)
            {
                if (this.Host != null)
                {
                    this.WordMatched = true;
                    this.AutoComplete(this.Host as TextBoxBase, this.Typed);
                    this.Hide();
                    this.Host.Focus();
                    this.WordMatched = false;
                    this.Typed = String.Empty;
                }
            }
        }

        /// <summary>
        /// Replaces from text.Length before the caret up to the caret.
        /// With "call ab", the caret at 7, "ab" typed and item "about", the span is 5 to 7 and the
        /// result is "call about" with the caret at 10. Typed must not be longer than the text
        /// before the caret.
        /// </summary>
        private void AutoComplete(TextBoxBase textbox, string text)
        {
            if (this.SelectedItem != null)
            {
                int selectionStart1 = textbox.SelectionStart - text.Length;
                int selectionEnd1 = textbox.SelectionStart;
                // Keeps the end of the replaced span within the text.
                if (selectionEnd1 >= textbox.Text.Length)
                {
                    selectionEnd1 = textbox.Text.Length;
                }

                string selectedText;
                if (this.SelectedItem is SuggestBoxItem)
                {
                    selectedText = ((SuggestBoxItem)this.SelectedItem).InsertionText;
                }
                else
                {
                    selectedText = Convert.ToString(this.SelectedItem);
                }

                string prefix = String.Empty;
                // For empty text the prefix stays empty instead of taking a substring.
                if (textbox.Text.Length > 0)
                {
                    prefix = textbox.Text.Substring(0, selectionStart1);
                }

                string suffix = textbox.Text.Substring(selectionEnd1, textbox.Text.Length - selectionEnd1);

                textbox.Text = prefix + selectedText + suffix;
                textbox.SelectionStart = prefix.Length + selectedText.Length;
            }
        }

        /// <summary>
        /// With no subscribers, it returns true and the box shows whatever Items already holds.
        /// </summary>
        protected virtual bool OnPopulateList()
        {
            if (this.PopulateList != null)
            {
                CancelEventArgs<SuggestBox> e = new CancelEventArgs<SuggestBox>(this);
                this.PopulateList(this, e);
                return !e.Cancel;
            }

            return true;
        }

        /// <summary>
        /// Draws an optional image and the item text on one row. The image comes from ImageIndex,
        /// or from ImageKey when the index is negative. If drawing the item throws, the exception
        /// message is shown in red in the row instead.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Index != -1)
            {
                Rectangle iconBoundingBox = e.Bounds;
                Size imageSize = this.ImageList != null ? this.ImageList.ImageSize : Size.Empty;
                // Centers the image in the row. With ItemHeight 20 and 16-pixel images, it sits 2
                // pixels below the row top, and the text starts at the same top.
                int imageTop = (this.ItemHeight - imageSize.Height) / 2 + e.Bounds.Top;
                // On the first row, a 24-pixel image gives (20-24)/2 = -2, which is raised to 0.
                if (imageTop < 0)
                {
                    imageTop = 0;
                }

                try
                {
                    object item = this.Items[e.Index];
                    string itemText = Convert.ToString(item);
                    int imageIndex = -1;
                    string imageKey = null;
                    if (item is SuggestBoxItem)
                    {
                        imageIndex = ((SuggestBoxItem)item).ImageIndex;
                        imageKey = ((SuggestBoxItem)item).ImageKey;
                    }

                    if (imageIndex < 0
                      && !string.IsNullOrEmpty(imageKey)
                      && this.ImageList != null)
                    {
                        imageIndex = this.ImageList.Images.IndexOfKey(imageKey);
                    }

                    using (SolidBrush b = new SolidBrush(e.ForeColor))
                    {
                        if (this.ImageList != null && imageIndex >= 0)
                        {
                            this.ImageList.Draw(e.Graphics, iconBoundingBox.Left, imageTop, imageIndex);
                            // The text is shifted right by the image width so it does not overlap
                            // the image.
                            e.Graphics.DrawString(itemText, e.Font, b, iconBoundingBox.Left + imageSize.Width, imageTop);
                        }
                        else
                        {
                            e.Graphics.DrawString(itemText, e.Font, b, iconBoundingBox.Left, imageTop);
                        }
                    }
                }
                catch (Exception ex)
                {
                    e.Graphics.DrawString(ex.Message, e.Font, Brushes.Red, iconBoundingBox);
                }
            }

            base.OnDrawItem(e);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuggestBox));
            this.SuspendLayout();
            // 
            // lstSuggest
            // 
            resources.ApplyResources(this, "$this");
            this.Sorted = true;
            this.ResumeLayout(false);

        }
    }

    /// <summary>
    /// An entry that shows Text in the list but inserts InsertionText on completion. Both start out
    /// equal to the constructor's text.
    /// </summary>
    public class SuggestBoxItem
    {
        /// <summary>
        /// An int cannot be null, so this calls the string overload, which chains to (text, -1).
        /// The result is ImageIndex -1 and ImageKey null.
        /// </summary>
        public SuggestBoxItem(string text)
          : this(text, null)
        {
        }

        public SuggestBoxItem(string text, int imageIndex)
        {
            this.Text = text;
            this.InsertionText = this.Text;
            this.Name = text;
            this.ImageKey = null;
            this.ImageIndex = imageIndex;
        }

        public SuggestBoxItem(string text, string imageKey)
            : this(text, -1)
        {
            this.ImageKey = imageKey;
        }

        public string Name { get; set; }
        public string Text { get; set; }
        public string InsertionText { get; set; }

        public int ImageIndex { get; set; }

        public string ImageKey { get; set; }

        /// <summary>
        /// Convert.ToString on items uses this, so an item with empty Text shows and matches by its
        /// Name.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.Text))
            {
                return this.Text;
            }

            return this.Name;
        }
    }
}
