/*
 * Stacks child controls, mostly ButtonItems, from top to bottom. Each added child is placed at its
 * left margin and stretched to the container width minus its horizontal margins. UpdateControls
 * reassigns every Top and recomputes PreferredHeight whenever a child is added, removed, resized
 * or has its margin changed. AddButton creates ButtonItems that share this container's padding,
 * highlight color and context menu, stores each click handler in clickHandlers under the button's
 * key, and forwards double-clicks through ButtonDoubleClicked. selectedItem is the single
 * highlighted button. ProcessDialogKey moves it with arrows, Home, End, page keys and
 * first-character search, and Enter or Space clicks it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Obnevio.ComponentModel;
using System.Collections.ObjectModel;
using Obnevio.Util;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace Obnevio.UI
{
    /// <summary>
    /// This class implements a container for a set of ButtonItems via the UserControl.Controls, as well as adding mouse double-click handling for each ButtonItem.
    /// The ButtonPadding, HighlightColor, and ContextMenuStrip properties allow configuration of this set simultaneously.
    /// </summary>
    public class ButtonListBox : RtlUserControl
    {
        private IContainer components;

        private ToolTip tooltip;
        private Color highlightColor = Color.CornflowerBlue;
        private Padding buttonPadding;
        /// <summary>
        /// Click handler per button key, kept so the delegate registered for a key can be looked up
        /// again at removal; AddButton rejects duplicate keys.
        /// </summary>
        private Dictionary<string, MouseEventHandler> clickHandlers = new Dictionary<string, MouseEventHandler>();
        /// <summary>
        /// Currently highlighted button, or null; it is assigned only through SelectedItem, which
        /// also deselects the previous button.
        /// </summary>
        private ButtonItem selectedItem;
        private ContextMenuStrip buttonContextMenuStrip;
        /// <summary>
        /// Total stacked height written by UpdateControls; it stays 100 until the first layout.
        /// </summary>
        private int preferredHeight = 100;

        public ButtonListBox()
        {
            InitializeComponent();
            // Focus on the container itself also scrolls the selected, checked or first button
            // into view.
            this.GotFocus += Control_GotFocus;
        }
        /// <summary>
        /// Accessor for the ToolTip component used by this container. The component is created on first use.
        /// </summary>
        public ToolTip ToolTip
        {
            get
            {
                // Created on first access with the RightToLeft setting of that moment; a later
                // RightToLeft change is not applied to an existing tooltip.
                if (tooltip == null)
                {
                    tooltip = new ToolTip(RightToLeft == RightToLeft.Yes);
                    tooltip.Popup += Tooltip_Popup;
                }
                return tooltip;
            }
        }

        public event MouseEventHandler ButtonDoubleClicked;

        public Color HighlightColor
        {
            get
            {
                return highlightColor;
            }
            set
            {
                if (highlightColor != value)
                {
                    highlightColor = value;
                    // Pushes the new color to buttons already added; AddButton copies it into
                    // buttons created later.
                    foreach (Control ctrl in Controls)
                    {
                        if (ctrl is ButtonItem) ((ButtonItem)ctrl).HighlightColor = highlightColor;
                    }
                }
            }
        }

        public Padding ButtonPadding
        {
            get 
            {
                return buttonPadding;
            }
            set 
            {
                if (buttonPadding != value)
                {
                    buttonPadding = value;
                    // Same rule as HighlightColor: existing buttons are updated here, later ones
                    // get the padding in AddButton.
                    foreach (Control ctrl in Controls)
                    {
                        if (ctrl is ButtonItem) ((ButtonItem)ctrl).Padding = buttonPadding;
                    }
                }
            }
        }

        public event EventHandler PreferredHeightChanged;

        /// <summary>
        /// The preferred height for this control if all buttons are visible.
        /// </summary>
        public int PreferredHeight
        {
            get { return preferredHeight; }
            set 
            {
                if (preferredHeight != value)
                {
                    preferredHeight = value;
                    // Raised only on an actual change, so re-running UpdateControls with an
                    // unchanged layout fires nothing.
                    if (PreferredHeightChanged != null) PreferredHeightChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// List of contained buttons. This is a snapshot of <c>Controls</c> filtered to <c>ButtonItem</c> Controls.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<UserControl> Buttons
        {
            get
            {
                // Built anew on each call, so the result does not follow later adds or removals,
                // and each access walks all Controls.
                List<UserControl> buttons = new List<UserControl>();
                foreach (Control ctrl in Controls)
                {
                    if (ctrl is ButtonItem)
                    {
                        buttons.Add((UserControl)ctrl);
                    }
                }
                return new ReadOnlyCollection<UserControl>(buttons);
            }
        }

        protected override void OnRightToLeftLayoutChanged()
        {
            // Every child, ButtonItem or not, gets its Margin converted; an assignment that
            // changes a margin fires MarginChanged, which re-positions that child and re-stacks
            // the list.
            foreach (Control ctrl in Controls)
            {
                ctrl.Margin = RtlConverter.Convert(ctrl.Margin);
            }
        }

        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        public void SetButtonDescriptions(Dictionary<string, string> descriptions)
        {
            foreach (KeyValuePair<string, string> kvp in descriptions)
            {
                // Keys are matched against control names, which AddButton sets to the button key;
                // keys with no ButtonItem behind them are skipped.
                if (Controls.ContainsKey(kvp.Key) && Controls[kvp.Key] is ButtonItem)
                {
                    ((ButtonItem)(Controls[kvp.Key])).Description = kvp.Value;
                }
            }
        }

        public ButtonItem AddButton(string text, Image image, MouseEventHandler clickHandler)
        {
            // The text doubles as the key, so two buttons with the same text cannot be added
            // through this overload.
            return AddButton(text, text, image, clickHandler, Padding.Empty);
        }

        public ButtonItem AddButton(string key, string text, Image image, MouseEventHandler clickHandler, Padding margin)
        {
            // A key already in use throws before anything is created or registered.
            foreach (Control ctrl in Controls)
            {
                if (ctrl is ButtonItem && ((ButtonItem)ctrl).Key == key)
                {
                    throw Obnevio.ER.NewInvalidOperationException(101, key);
                }
            }
            ButtonItem btn = new ButtonItem();
            btn.Margin = margin;
            btn.Description = text;
            btn.Key = key;
            btn.Name = key;
            btn.Image = image;
            btn.Padding = ButtonPadding;
            // This reads the list's own ContextMenuStrip property, so each new button shares the
            // list's menu.
            btn.ContextMenuStrip = ContextMenuStrip;
            btn.HighlightColor = HighlightColor;

            // Stored before subscribing so the handler can be found by key when the button is
            // removed.
            clickHandlers.Add(key, clickHandler);
            btn.MouseUp += clickHandlers[key];
            btn.MouseDoubleClick += ButtonItem_MouseDoubleClick;
            
            // Added last, so OnControlAdded sees a fully configured button when it positions it
            // and re-stacks the list.
            Controls.Add(btn);
            return btn;
        }

        private void ButtonItem_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ButtonDoubleClicked != null)
            {
                // The button, not the list, is passed as sender, so handlers can tell which button
                // was double-clicked.
                ButtonDoubleClicked(sender, e);
            }
        }

        public void RemoveButton(string key)
        {
            ButtonItem toRemove = null;
            foreach (Control ctrl in Controls)
            {
                if (ctrl is ButtonItem && ((ButtonItem)ctrl).Key == key)
                {
                    toRemove = (ButtonItem)ctrl;
                    break;
                }
            }
            // An unknown key leaves toRemove null, which the private overload ignores.
            RemoveButton(toRemove);
        }

        private void RemoveButton(ButtonItem itemToRemove)
        {
            if (itemToRemove != null)
            {
                itemToRemove.MouseClick -= clickHandlers[itemToRemove.Key];
                itemToRemove.MouseDoubleClick -= ButtonItem_MouseDoubleClick;
                itemToRemove.ContextMenuStrip = null;
                clickHandlers.Remove(itemToRemove.Key);
                Controls.Remove(itemToRemove);
                // It leaves Controls before disposal, so OnControlRemoved re-stacks the remaining
                // children first.
                itemToRemove.Dispose();
            }
        }

        /// <summary>
        /// Removes and discards all buttons encapsulated as ButtonItem objects.
        /// </summary>
        public void ClearButtons()
        {
            // Walks backwards because each removal shifts the indices of later controls; children
            // that are not ButtonItems stay.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                ButtonItem oldItem = Controls[i] as ButtonItem;

                if (oldItem != null)
                {
                    RemoveButton(oldItem);
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            // With AutoSize off, a label keeps the width set below instead of sizing itself to its
            // text.
            if (e.Control is Label)
            {
                ((Label)e.Control).AutoSize = false;
            }
            e.Control.Left = e.Control.Margin.Left;
            // Example: with Width 200 and Margin left 5 and right 5, the child gets Left 5 and
            // Width 190; the anchor below keeps that gap as the list resizes.
            e.Control.Width = Width - e.Control.Margin.Horizontal;

            e.Control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            
            e.Control.MarginChanged += Control_MarginChanged;
            // Controls implementing IResizable are re-stacked through their HeightChanged event;
            // all others are re-stacked on every Resize.
            if (e.Control is IResizable)
                ((IResizableHeight)(IResizable)e.Control).HeightChanged += Control_HeightChanged;
            else
                e.Control.Resize += Control_Resize;
            e.Control.GotFocus += Control_GotFocus;
            UpdateControls();
        }

        private void Control_GotFocus(object sender, EventArgs e)
        {
            // Scroll target in order of preference: the selected button, else the first checked
            // one, else the first button; with no buttons nothing scrolls.
            if (selectedItem != null)
            {
                ScrollControlIntoView(selectedItem);
            }
            else
            {
                ReadOnlyCollection<UserControl> buttons = Buttons;

                bool foundChecked = false;
                foreach (ButtonItem button in buttons)
                {
                    if (button.IsChecked)
                    {
                        ScrollControlIntoView(button);
                        foundChecked = true;
                        break;
                    }
                }

                if (!foundChecked && buttons.Count > 0)
                {
                    ScrollControlIntoView(buttons[0]);
                }
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            e.Control.MarginChanged -= Control_MarginChanged;
            e.Control.Resize -= Control_Resize;
            UpdateControls();
        }

        private void Control_Resize(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void Control_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            UpdateControls();
        }

        private void Control_MarginChanged(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;

            // Re-applies the same left and width rule as OnControlAdded for the new margin.
            ctrl.Left = ctrl.Margin.Left;
            ctrl.Width = Width - ctrl.Margin.Horizontal;
            UpdateControls();
        }

        private void Tooltip_Popup(object sender, PopupEventArgs e)
        {
            // Clears any title before each popup, so tips show without a title line.
            tooltip.ToolTipTitle = null;
        }

        /// <summary>
        /// Update the positions of the contained controls and the preferred height.
        /// </summary>
        private void UpdateControls()
        {
            // Child Top values are in scrolled client coordinates, so stacking starts at minus the
            // scroll offset.
            int top = (this.AutoScroll && this.VerticalScroll.Visible) ? -this.VerticalScroll.Value : 0;
            for (int i = 0; i < Controls.Count; i++)
            {
                // Every child is stacked in Controls order. Example: margins top 2 and bottom 3
                // with heights 20 and 30 give Top 2 and 27, ending at PreferredHeight 60; with
                // scroll offset 10 they get Top -8 and 17, while PreferredHeight stays 60.
                top += Controls[i].Margin.Top;
                Controls[i].Top = top;
                top += Controls[i].Height + Controls[i].Margin.Bottom;
            }
            // The scroll offset is added back, so the total does not depend on the scroll position.
            PreferredHeight = top + ((this.AutoScroll && this.VerticalScroll.Visible) ? this.VerticalScroll.Value : 0);
        }

        public ButtonItem SelectedItem 
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // Reference comparison: assigning the same button again does nothing, and null
                // clears the highlight.
                if (!System.Object.ReferenceEquals(selectedItem, value))
                {
                    if (selectedItem != null) selectedItem.Selected = false;
                    selectedItem = value;
                    if (selectedItem != null) selectedItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ContextMenuStrip" /> associated with this UserControl and all button items within.
        /// </summary>
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return buttonContextMenuStrip;
            }
            set
            {
                // No equality check; existing buttons get the menu here, AddButton gives it to
                // later ones, and Dispose disposes it.
                buttonContextMenuStrip = value;
                foreach (UserControl btn in Buttons)
                {
                    btn.ContextMenuStrip = buttonContextMenuStrip;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                foreach (UserControl btn in Buttons)
                {
                    // Buttons are detached from the menu before it is disposed below, so no button
                    // keeps a disposed menu.
                    btn.ContextMenuStrip = null;
                }
                if (buttonContextMenuStrip != null)
                {
                    buttonContextMenuStrip.Dispose();
                    buttonContextMenuStrip = null;
                }
                if (tooltip != null)
                {
                    tooltip.RemoveAll();
                    tooltip.Popup -= Tooltip_Popup;
                    tooltip.Dispose();
                    tooltip = null;
                }
            }
            base.Dispose(disposing);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            ButtonItem selectTarget = null;
            // Arrow keys search only ButtonItems, in Controls order, and wrap around; with no
            // selection, Down starts at the first button and Up at the last.
            if (keyData == Keys.Right || keyData == Keys.Down)
            {
                if (selectedItem != null)
                {
                    int selectedIndex = Controls.IndexOf(selectedItem);
                    // Example: with buttons A, B and C at indices 0 to 2 and C selected, the
                    // search from 3 finds nothing and the wrap over 0 to 2 returns A; with a
                    // single button the wrap returns that same button.
                    selectTarget = FindNextItem(selectedIndex + 1, Controls.Count, true);
                    if (selectTarget == null)
                    {
                        selectTarget = FindNextItem(0, selectedIndex + 1, true);
                    }
                }
                else
                    selectTarget = FindNextItem(0, Controls.Count, true);
            }
            else if (keyData == Keys.Left || keyData == Keys.Up)
            {
                if (selectedItem != null)
                {
                    int selectedIndex = Controls.IndexOf(selectedItem);
                    // From index 0 the backward search gets start -1, which FindNextItem rejects,
                    // so the wrap from the last index down to the selection runs.
                    selectTarget = FindNextItem(selectedIndex - 1, 0, false);
                    if (selectTarget == null)
                    {
                        selectTarget = FindNextItem(Controls.Count - 1, selectedIndex, false);
                    }
                }
                else
                    selectTarget = FindNextItem(Controls.Count - 1, 0, false);
            }
            else if (keyData == Keys.Home)
            {
                selectTarget = FindNextItem(0, Controls.Count, true);
            }
            else if (keyData == Keys.End)
            {
                selectTarget = FindNextItem(Controls.Count - 1, 0, false);
            }
            else if (keyData == Keys.Enter || keyData == Keys.Space) 
            {
                if (selectedItem != null)
                {
                    // Handled only when something is selected; otherwise the key goes to the base
                    // class.
                    selectedItem.PerformClick();
                    return true;
                }
            }
            else if (keyData == Keys.PageUp)
            {
                ReadOnlyCollection<UserControl> buttons = Buttons;

                // Page keys jump 10 positions in the Buttons list, clamped at its ends. Example:
                // from index 4, PageUp gives -6, clamped to 0; with no selection it goes to the
                // first button.
                int index = (selectedItem != null ? buttons.IndexOf(selectedItem) : 0) - 10;
                index = Math.Max(index, 0);
                if (buttons.Count > 0)
                    selectTarget = (ButtonItem)buttons[index];
            }
            else if (keyData == Keys.PageDown)
            {
                ReadOnlyCollection<UserControl> buttons = Buttons;

                // With no selection the start is Count + 10, clamped to the last button; an empty
                // list gives -1, so nothing is selected.
                int index = (selectedItem != null ? buttons.IndexOf(selectedItem) : buttons.Count) + 10;
                index = Math.Min(index, buttons.Count - 1);
                if (index >= 0)
                    selectTarget = (ButtonItem)buttons[index];
            }
            else if (AutoScroll)
            {
                // Keyboard selection operates only when AutoScroll = true. This ensures an application with its own set
                // of keyboard shortcuts will not sound the system error or focus some arbitrary control.
                // Letters and numbers trigger a search (navigation) to the next item having the pressed key as the first character of its description.
                // Continuing the search cycles between items matching the same description.
                if ((keyData >= Keys.A && keyData <= Keys.Z) || (keyData >= Keys.D0 && keyData <= Keys.D9))
                {
                    // Keys.A to Keys.Z and Keys.D0 to Keys.D9 share the character codes of A to Z
                    // and 0 to 9, so the cast yields the upper-case character; keyData with Shift
                    // or Ctrl bits falls outside these ranges and never gets here.
                    char ch = (char)keyData;
                    ReadOnlyCollection<UserControl> buttons = Buttons;

                    int matchIndex = -1;
                    int lastMatchIndex = -1;
                    // Records the first and last buttons whose description starts with the pressed
                    // character, ignoring case.
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        // An empty or null Description never matches, because its first character is
                        // read only after an emptiness check.
                        if (!string.IsNullOrEmpty(((ButtonItem)buttons[i]).Description) && Char.ToUpper(((ButtonItem)buttons[i]).Description[0]) == ch)
                        {
                            if (matchIndex == -1)
                            {
                                matchIndex = i;
                            }
                            lastMatchIndex = i;
                        }
                    }

                    if (matchIndex >= 0)
                    {
                        int currentIndex = (SelectedItem != null ? buttons.IndexOf(SelectedItem) : -1);
                        // Cycling applies only when there is more than one match and the current
                        // selection lies between the first and last match; otherwise the first
                        // match is chosen.
                        if (lastMatchIndex > matchIndex && currentIndex >= matchIndex && currentIndex <= lastMatchIndex)
                        {
                            // Example: matches at 2 to 4; from 2 the next is 2 + (1 % 3) = 3, and
                            // from 4 it is 2 + (3 % 3) = 2, wrapping to the first match.
                            int nextIndex = (matchIndex + ((currentIndex - matchIndex + 1) % (lastMatchIndex - matchIndex + 1)));
                            selectTarget = (ButtonItem)buttons[nextIndex];
                        }
                        else
                        {
                            selectTarget = (ButtonItem)buttons[matchIndex];
                        }
                    }
                    else
                    {
                        // With no match, the first button whose first character sorts at or after
                        // the pressed one is chosen: pressing C with "Apple" then "Dog" selects
                        // "Dog". If none qualifies, the key falls to the base class.
                        for (int i = 0; i < buttons.Count; i++)
                        {
                            ButtonItem item = (ButtonItem)buttons[i];

                            if (!string.IsNullOrEmpty(item.Description) && Char.ToUpper(item.Description[0]) >= ch)
                            {
                                selectTarget = item;
                                break;
                            }
                        }
                    }
                }
            }
            
            if (selectTarget != null)
            {
                // A key that found a target returns true, so the base dialog-key handling is
                // skipped for it.
                SelectedItem = selectTarget;
                if (AutoScroll)
                {
                    ScrollControlIntoView(selectedItem);
                }
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Finds the next ButtonItem starting at <c>start</c> and continuing to the index before <c>end</c>
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="forward">Direction of search; a value of <c>false</c> will cause a backwards search.</param>
        /// <returns>The first ButtonItem found; or <c>null</c> if not found or invalid indices are supplied.</returns>
        private ButtonItem FindNextItem(int start, int end, bool forward)
        {
            // Reversed ranges return null, and the callers treat null as the signal to wrap.
            if (forward && end < start)
            {
                return null;
            }
            if (!forward && end > start)
            {
                return null;
            }

            // Indices point into Controls, so children that are not ButtonItems are skipped; the
            // forward end is exclusive, while the backward end is inclusive.
            if (forward)
                for (int i = start; i < end; i++)
                {
                    ButtonItem item = Controls[i] as ButtonItem;

                    if (item != null)
                    {
                        return item;
                    }
                }
            else
                for (int i = start; i >= end; i--)
                {
                    ButtonItem item = Controls[i] as ButtonItem;

                    if (item != null)
                    {
                        return item;
                    }
                }

            return null;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ButtonListBox));
            
            this.SuspendLayout();
            // 
            // ButtonListBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ButtonListBox";
            this.ResumeLayout(false);
        }
    }
}
