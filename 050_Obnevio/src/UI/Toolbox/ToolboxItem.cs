using Obnevio.ComponentModel;
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox
{
    /// <summary>Represents a single item in a toolbox.</summary>
    /// <seealso cref="System.Windows.Forms.UserControl" /> 
    /// <seealso cref="Obnevio.UI.Toolbox.IToolboxElement" /> 
    public class ToolboxItem : UserControl, IToolboxElement, ICommandControl
    {
        #region Members
        public static readonly Color HighlightedColor = Color.FromArgb(75, Color.CornflowerBlue);
        public static readonly Color SelectedColor = Color.FromArgb(50, Color.CornflowerBlue);
        public static readonly Color HighlightedSelectedColor = Color.FromArgb(125, Color.CornflowerBlue);
        private const int ImageTextGap = 4;
        private const int Border = 2;
        private const int EditBorder = 3;
        private const int ItemHeight = 20;

        private Toolbox toolbox;
        private object data;
        private string category;
        private Image image;
        private bool highlighted;
        private string toolTipText;
        private string key;
        private Rectangle dragBoxFromMouseDown;
        private bool doingDragDrop;
        private bool drawBottomLine;
        private bool drawTopLine;
        private bool editing;
        private TextBox editBox;
        #endregion Members

        #region Events
        /// <summary>Occurs when the item's name changes.</summary> 
        public event EventHandler<NameChangedEventArgs> NameChanged;

        /// <summary>Occurs when the item's edit state (enabled or disabled) changes.</summary> 
        public event EventHandler EditingChanged;
        #endregion Events

        #region Public Properties
        /// <summary>Gets or sets the category this item belongs to.</summary> 
        /// <value>The category this item belongs to.</value> 
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>Gets or sets whether this item is highlighted. Once highlighted, the <see cref="ToolboxItem" /> will be repainted with its highlighted style/color.</summary> 
        /// <value>Whether this item is highlighted.</value> 
        public bool Highlighted
        {
            get { return highlighted; }
            set
            {
                if (highlighted != value)
                {
                    highlighted = value;
                    // While editing, the background takes the edit box's colour, so repainting for
                    // highlight changes is skipped.
                    if (!Editing)
                        Refresh();
                }
            }
        }

        /// <summary>Gets whether this item is selected.</summary>
        /// <value>Whether this item is selected.</value>
        public new bool Selected
        {
            // Reference comparison with the toolbox's current selection; the item keeps no
            // selected flag of its own.
            get { return this == toolbox.SelectedItem; }
        }

        /// <summary>Gets or sets the image displayed to the left of the item's name.</summary> 
        /// <value>The image displayed to the left of the item's name.</value> 
        public new Image Image
        {
            get { return image; }
            set
            {
                // A clone is stored so the right-to-left flip below does not alter the caller's
                // image; a null value throws here.
                image = (Image)value.Clone();
                if (RightToLeft == RightToLeft.Yes)
                {
                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
            }
        }

        /// <summary>Gets the data associated with this item.</summary> 
        /// <value>The data associated with this item.</value> 
        /// <remarks>The type of data contained by this item will vary, depending on the type of component for this toolbox item.</remarks> 
        public object Data
        {
            get { return data; }
        }

        /// <summary>Gets or sets the item's tool tip text.</summary> 
        /// <value>The item's tool tip text.</value> 
        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                toolbox.ToolTip.SetToolTip(this, toolTipText);
            }
        }

        /// <summary>Gets the item's key.</summary> 
        /// <value>The item's key.</value> 
        public string Key
        {
            get { return key; }
        }

        /// <summary>Gets or sets whether a line is drawn along the item's bottom border if the item is not currently being edited.</summary> 
        /// <value>Whether a line is drawn along the item's bottom border.</value> 
        public bool DrawBottomLine
        {
            get { return drawBottomLine; }
            set
            {
                if (drawBottomLine != value)
                {
                    drawBottomLine = value;
                    // The top and bottom lines are mutually exclusive: turning one on clears the
                    // other, and the last one set wins.
                    if (drawBottomLine && drawTopLine)
                        drawTopLine = false;
                    Refresh();
                }
            }
        }

        /// <summary>Gets or sets whether a line is drawn along the item's top border if the item is not currently being edited.</summary> 
        /// <value>Whether a line is drawn along the item's top border.</value> 
        public bool DrawTopLine
        {
            get { return drawTopLine; }
            set
            {
                if (drawTopLine != value)
                {
                    drawTopLine = value;
                    if (drawBottomLine && drawTopLine)
                        drawBottomLine = false;
                    Refresh();
                }
            }
        }

        /// <summary>Gets the item's index.</summary> 
        /// <value>The item's index.</value> 
        public int Index
        {
            // Depends on Category naming an existing category in the toolbox; the lookup fails if
            // it does not.
            get { return toolbox.Categories[Category].Items.IndexOf(this); }
        }

        /// <summary>Gets whether the item is being edited (see <see cref="Rename" />).</summary> 
        /// <value>Whether the item is being edited (see <see cref="Rename" />).</value> 
        public bool Editing
        {
            get { return editing; }
            private set
            {
                if (editing != value)
                {
                    editing = value;
                    if (EditingChanged != null)
                        EditingChanged(this, EventArgs.Empty);
                }
            }
        }
        #endregion Public Properties

        #region Constructor(s)
        /// <summary>Creates a <see cref="ToolboxItem" />.</summary>
        /// <param name="toolbox">The toolbox this tool box item resides in.</param>
        /// <param name="name">The item's name.</param>
        /// <param name="category">The category this item belongs to.</param>
        /// <param name="key">The item's key.</param>
        /// <param name="description">The item's tool tip text.</param>
        /// <param name="image">The image displayed to the left of the item's name.</param>
        /// <param name="data">The data associated with this item.</param>
        public ToolboxItem(Toolbox toolbox, string name, string category,
            string key, string description, Image image, object data)
        {
            this.toolbox = toolbox;
            Name = name;
            this.category = category;
            // Unlike the Image setter, the constructor stores the caller's image without cloning
            // or flipping it.
            this.image = image;
            // Must come after the toolbox is assigned, because the ToolTipText setter registers
            // the tip with the toolbox.
            ToolTipText = description;
            this.key = key;
            this.data = data;
            TabStop = false;

            editBox = new TextBox();
            editBox.BorderStyle = BorderStyle.None;
            editBox.KeyDown += new KeyEventHandler(EditBox_KeyDown);
            editBox.LostFocus += new EventHandler(EditBox_LostFocus);

            AllowDrop = true;
            Size = new Size(toolbox.Width, ItemHeight);
            Highlighted = false;
            doingDragDrop = false;

            RightToLeft = RightToLeft.Inherit;
            // The item subscribes to the toolbox's Resize event and keeps its width equal to the
            // toolbox width.
            this.toolbox.Resize += new EventHandler(Toolbox_Resize);

            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
        }
        #endregion Constructor(s)

        #region Methods
        /// <summary>Processes keys on input to determine whether a key is an input key.</summary> 
        /// <param name="key">One of the <see cref="Keys" /> values.</param> 
        /// <returns><c>true</c> if the key is an input key, otherwise <c>false</c>.</returns> 
        protected override bool IsInputKey(Keys key)
        {
            // Up and Down are treated as input keys so they reach this control rather than moving
            // focus between controls.
            if (key == Keys.Up || key == Keys.Down)
                return true;
            return base.IsInputKey(key);
        }

        /// <summary>Paints the background.</summary> 
        /// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            SolidBrush brush = null;
            if (!Editing)
            {
                if (Highlighted)
                {
                    if (Selected)
                        brush = new SolidBrush(HighlightedSelectedColor);
                    else
                        brush = new SolidBrush(HighlightedColor);
                }
                else
                {
                    if (Selected)
                        brush = new SolidBrush(SelectedColor);
                    else
                        brush = new SolidBrush(BackColor);
                }
            }
            else
                brush = new SolidBrush(editBox.BackColor);
            // Fills one pixel short on each side, leaving the bottom row and right column to the
            // border lines drawn in OnPaint.
            e.Graphics.FillRectangle(brush, 0, 0, Size.Width - 1, Size.Height - 1);
            brush.Dispose();
        }

        /// <summary>Raises the <see cref="Paint" /> event.</summary>
        /// <param name="pevent">A <see cref="PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (Highlighted || Editing || Selected)
                pevent.Graphics.DrawRectangle(Pens.CornflowerBlue, 0, 0, Size.Width - 1, Size.Height - 1);
            if (image != null)
            {
                if (RightToLeft == RightToLeft.No)
                {
                    // The image is drawn unscaled and clipped to 16x16, centred vertically; larger
                    // images are cut off.
                    pevent.Graphics.DrawImageUnscaledAndClipped(image, new Rectangle(new Point(Border,
                           (Height - image.Height) / 2), new Size(16, 16)));
                }
                else
                {
                    pevent.Graphics.DrawImageUnscaledAndClipped(image, new Rectangle(new Point(Width - (Border +
                        image.Width), (Height - image.Height) / 2), new Size(16, 16)));
                }
            }

            Color textColor = Selected ? SystemColors.HighlightText : SystemColors.ControlText;
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoClipping |
                TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
            if (RightToLeft == RightToLeft.Yes)
                flags = flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;

            // The text rectangle loses the image width plus the gap; with a 16-pixel image, x = 2
            // + 20 = 22 and the width is Width - 24.
            int imageWidth = (image != null) ? image.Width + ImageTextGap : 0;
            int x = (RightToLeft == RightToLeft.No) ? Border + imageWidth : Border;
            Rectangle rect = new Rectangle(x, 0, Width - (Border * 2 + imageWidth), Height);
            TextRenderer.DrawText(pevent.Graphics, Name, toolbox.Font, rect, textColor, flags);

            Pen borderPen = Selected ? SystemPens.ActiveBorder : SystemPens.InactiveBorder;
            if (drawBottomLine)
                pevent.Graphics.DrawLine(borderPen, new Point(0, Size.Height - 1),
                    new Point(Size.Width - 1, Size.Height - 1));
            if (drawTopLine)
                pevent.Graphics.DrawLine(borderPen, new Point(0, 0), new Point(Size.Width - 1, 0));
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>Raise the <see cref="NameChanged" /> event.</summary>
        /// <param name="sender">The object who raised the event.</param> 
        /// <param name="e">A <see cref="NameChangedEventArgs" /> that contains the event data.</param>
        public void OnNameChanged(object sender, NameChangedEventArgs e)
        {
            if (NameChanged != null)
                NameChanged(sender, e);
        }

        /// <summary>Raises the <see cref="MouseEnter" /> event.</summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param> 
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Highlighted = true;
        }

        /// <summary>Raises the <see cref="MouseLeave" /> event.</summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param> 
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (!doingDragDrop)
                Highlighted = false;
        }

        /// <summary>Raises the <see cref="MouseDown" /> event.</summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            toolbox.Focus();
            toolbox.SelectedItem = this;
            if (e.Button == MouseButtons.Left)
            {
                Size dragSize = SystemInformation.DragSize;
                // Centres a DragSize box on the press point; with a 4x4 drag size and a press at
                // (10,8) the box spans (8,6) to (12,10).
                dragBoxFromMouseDown = new Rectangle(e.X - (dragSize.Width >> 1),
                    e.Y - (dragSize.Height >> 1), dragSize.Width, dragSize.Height);
            }
        }

        /// <summary>Raises the <see cref="MouseMove" /> event.</summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A drag starts only once the pointer leaves the system drag rectangle centred on the
            // mouse-down point, and only when the item carries data.
            if (dragBoxFromMouseDown != Rectangle.Empty &&
                !dragBoxFromMouseDown.Contains(e.X, e.Y) && data != null)
            {
                // Set before the drag starts so OnMouseLeave keeps the item highlighted while the
                // pointer is outside during the drag.
                doingDragDrop = true;
                // Cleared first so further mouse moves during and after this drag do not start a
                // second drag.
                dragBoxFromMouseDown = Rectangle.Empty;
                Highlighted = true;

                string sourceFile = null;
                string tempFileCopied = null;
                if (data is IDataObject && (data as IDataObject).GetDataPresent(DataFormats.FileDrop))
                {
                    // If dropping a file, make a copy of the file temporarily so that the component being dropped
                    // does not actually move or rename the file.
                    sourceFile = ((data as IDataObject).GetData(DataFormats.FileDrop) as string[])[0];
                    // The copy sits beside the source as "Copy of <name>", so the source folder
                    // must be writable; an existing copy is overwritten.
                    tempFileCopied = $"{Path.GetDirectoryName(sourceFile)}{Path.DirectorySeparatorChar}Copy of {Path.GetFileName(sourceFile)}";
                    System.IO.File.Copy(sourceFile, tempFileCopied, true);
                    System.IO.File.SetAttributes(sourceFile, FileAttributes.Normal);
                }

                toolbox.OnDragDropBegin(this, EventArgs.Empty);
                toolbox.DragItem = this;
                // DoDragDrop blocks until the drop completes, so everything after it runs once the
                // target has finished with the data.
                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
                // DragItem is cleared only after the drag returns; OnDragDrop and OnDragEnter on
                // other items read it while the drag is in progress.
                toolbox.DragItem = null;
                toolbox.OnDragDropEnd(this, EventArgs.Empty);

                // Revert any changes made to the file.
                if (sourceFile != null && tempFileCopied!= null)
                {
                    // If the component erased the file, copy the temp file back to its original filename and location.
                    if (!System.IO.File.Exists(sourceFile))
                        System.IO.File.Copy(tempFileCopied, sourceFile, true);
                    // A failure to delete the temporary copy is reported rather than thrown, so
                    // the highlight and drag state below are still reset.
                    try
                    {
                        System.IO.File.Delete(tempFileCopied);
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(209, ex, tempFileCopied));
                    }
                }

                Highlighted = false;
                doingDragDrop = false;
            }
        }

        /// <summary>Raises the <see cref="MouseUp" /> event.</summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                dragBoxFromMouseDown = Rectangle.Empty;
            }
            else if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu(e.Location);
            }
        }

        private void ShowContextMenu(Point location)
        {
            // The menu is built for each open and detached after Show, so the item keeps no
            // context menu between opens.
            ContextMenuStrip = LfContextMenu.GenerateContextMenuStrip(BaseProject.MenuSystem.GetContextMenu("ToolboxItemContextMenu"), this);
            ContextMenuStrip.Show(this, location);
            ContextMenuStrip = null;
        }

        /// <summary>Raises the <see cref="MouseDoubleClick" /> event.</summary>
        /// <param name="e">A <see cref="MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            toolbox.Activate(key, data);
        }

        private void Toolbox_Resize(object sender, EventArgs e)
        {
            Size = new Size(toolbox.Width, ItemHeight);
            Refresh();
        }

        /// <summary>Raises the <see cref="DragDrop" /> event.</summary>
        /// <param name="e">A <see cref="DragEventArgs" /> that contains the event data.</param>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            if (toolbox.DragItem != null)
            {
                toolbox.Categories[toolbox.DragItem.Category].Items.Remove(toolbox.DragItem);
                toolbox.Categories[toolbox.DragItem.Category].UpdateSize();
                // Insert uses this item's index read after the removal, so the dragged item lands
                // directly below the drop target.
                toolbox.Categories[Category].Items.Insert(Index + 1, toolbox.DragItem);
                toolbox.Categories[Category].UpdateSize();
                toolbox.DragItem.Category = Category;
                if (toolbox.EnforceAlphabeticalOrder)
                    toolbox.Categories[Category].Items.Sort(toolbox.ItemComparer);
                toolbox.UpdateToolbox();
                drawBottomLine = false;
                Refresh();
            }
        }

        /// <summary>Raises the <see cref="DragLeave" /> event.</summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            drawBottomLine = false;
            Refresh();
        }

        /// <summary>Raises the <see cref="DragEnter" /> event.</summary>
        /// <param name="e">A <see cref="DragEventArgs" /> that contains the event data.</param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            if (this != toolbox.DragItem && toolbox.DragItem != null && toolbox.DragCategory == null)
            {
                e.Effect = DragDropEffects.Move;
                // DragItem was already checked to be non-null in the condition, so this always
                // sets the line and marks the drop position.
                drawBottomLine = (toolbox.DragItem != null);
                Refresh();
            }
            else
            {
                e.Effect = DragDropEffects.None;
                toolbox.ResetDrawLines();
            }
        }

        /// <summary>Raises the <see cref="RightToLeftChanged" /> event.</summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // Flips the image on every direction change so that its orientation tracks the current
            // layout direction.
            if (Image != null)
                Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        /// <summary>Cuts this tool box item.</summary>
        public void Cut()
        {
            Clipboard.Clear();
            DataObject o = new DataObject();
            // Only the name, category and key go to the clipboard; Paste rebuilds the description,
            // image and data from the key.
            o.SetData(typeof(ToolboxItemProxy), new ToolboxItemProxy(Name, Category, Key));
            Clipboard.SetDataObject(o);
            // The next item is selected before removal, while this item's position is still known.
            toolbox.SelectNext();
            toolbox.Remove(this);
            toolbox.UpdateToolbox();
            toolbox.Refresh();
        }

        /// <summary>Copies this tool box item.</summary>
        public void Copy()
        {
            Clipboard.Clear();
            DataObject o = new DataObject();
            o.SetData(typeof(ToolboxItemProxy), new ToolboxItemProxy(Name, Category, Key));
            Clipboard.SetDataObject(o);
        }

        /// <summary>Determines whether a tool box item can be pasted.</summary> 
        /// <returns><c>true</c> if a tool box item can be pasted, otherwise <c>false</c>.</returns>
        public bool CanPaste()
        {
            IDataObject dataObj = Clipboard.GetDataObject();
            if (dataObj == null)
                return false;
            else
                return dataObj.GetDataPresent(typeof(ToolboxItemProxy));
        }

        /// <summary>Pastes a tool box item.</summary>
        public void Paste()
        {
            IDataObject dataObj = Clipboard.GetDataObject();
            // A null clipboard object throws here; callers are expected to check CanPaste first.
            if (dataObj.GetDataPresent(typeof(ToolboxItemProxy)))
            {
                ToolboxItemProxy proxy = (ToolboxItemProxy)dataObj.GetData(typeof(ToolboxItemProxy));
                try
                {
                    ToolboxItemInfo info = toolbox.GetItemInfo(proxy.Key);
                    ToolboxItem item = new ToolboxItem(toolbox, proxy.Name, Category, proxy.Key, info.Description, info.Image, info.Data);
                    toolbox.Insert(Index + 1, item);
                    if (toolbox.EnforceAlphabeticalOrder)
                        toolbox.Categories[Category].Items.Sort(toolbox.ItemComparer);
                    toolbox.UpdateToolbox();
                    toolbox.SelectedItem = item;
                    toolbox.Refresh();
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(211, ex, proxy.Name));
                }
            }
        }

        /// <summary>Deletes this tool box item.</summary> 
        public void Delete()
        {
            toolbox.SelectNext();
            toolbox.Remove(this);
            toolbox.UpdateToolbox();
        }

        /// <summary>Activates the name editing mode.</summary>
        public void Rename()
        {
            Editing = true;
            editBox.Text = Name;
            if (image != null)
            {
                // With a 16-pixel image the edit box is Width - 4 - 16 - 4 - 3 = Width - 27 pixels
                // wide.
                editBox.Width = Width - Border * 2 - image.Width - ImageTextGap - EditBorder;
                if (RightToLeft == RightToLeft.No)
                    editBox.Location = new Point(Border + image.Width + ImageTextGap + Border,
                        (Height - Font.Height) / 2);
                else
                    editBox.Location = new Point(Width - editBox.Width - (Border + image.Width + ImageTextGap + Border),
                        (Height - Font.Height) / 2);
            }
            else
            {
                editBox.Width = Width - (Border + ImageTextGap) - 1;
                if (RightToLeft == RightToLeft.No)
                    editBox.Location = new Point(ImageTextGap, (Height - Font.Height) / 2);
                else
                    editBox.Location = new Point(Width - editBox.Width - ImageTextGap, (Height - Font.Height) / 2);
            }
            Controls.Add(editBox);
            Refresh();
            editBox.Select();
        }

        /// <summary>Determines whether the item can be moved up.</summary> 
        /// <returns><c>true</c> if the item can be moved up, otherwise <c>false</c>.</returns> 
        public bool CanMoveUp()
        {
            // Also false when the item is missing from its category, because Index is then -1.
            return Index != 0;
        }

        /// <summary>Moves the item up.</summary>
        public void MoveUp()
        {
            ToolboxCategory category = toolbox.Categories[Category];
            int index = category.Items.IndexOf(this);
            category.Items.Remove(this);
            // The index must be read before the removal; reinserting at index - 1 swaps the item
            // with the one above it.
            category.Items.Insert(index - 1, this);
            toolbox.UpdateToolbox();
        }

        /// <summary>Determines whether the item can be moved down.</summary> 
        /// <returns><c>true</c> if the item can be moved down, otherwise <c>false</c>.</returns> 
        public bool CanMoveDown()
        {
            return Index != toolbox.Categories[Category].Items.Count - 1;
        }

        /// <summary>Moves the item down.</summary>
        public void MoveDown()
        {
            ToolboxCategory category = toolbox.Categories[Category];
            int index = category.Items.IndexOf(this);
            category.Items.Remove(this);
            // After the removal, index + 1 is one position further down the shorter list, so the
            // item swaps with the one below it.
            category.Items.Insert(index + 1, this);
            toolbox.UpdateToolbox();
        }

        private void EditBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return moves focus back to the toolbox, which ends editing through
            // EditBox_LostFocus.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
                toolbox.Select();
        }

        private void EditBox_LostFocus(object sender, EventArgs e)
        {
            // Editing is cleared first so the background and the Highlighted setter return to
            // their normal painting.
            Editing = false;
            string oldName = Name;
            Name = editBox.Text;
            // The event fires even when the text is unchanged; old and new names are then the
            // same.
            OnNameChanged(this, new NameChangedEventArgs(oldName, Name));
            Controls.Remove(editBox);
            Refresh();
        }

        /// <summary>Processes a dialog key.</summary> 
        /// <param name="keyData">One of the <see cref="Keys" /> values that represents the key to process.</param> 
        /// <returns><c>true</c> if the keystroke was processed and consumed by the control, otherwise <c>false</c> to allow further processing.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Apps)
            {
                // The Apps (menu) key opens the context menu at the item's centre, because it has
                // no mouse position.
                ShowContextMenu(new Point(Width / 2, Height / 2));
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Process a command hotkey
        /// </summary>
        /// <param name="keydata">The pressed hotkey.</param>
        /// <returns><see langword="true"/> if this instance processed the command.</returns>
        public bool ProcessCommandKey(Keys keydata)
        {
            return toolbox.ProcessCommandKey(keydata);
        }
        #endregion Methods

        #region IToolboxElement Properties

        Point IToolboxElement.Location
        {
            get { return Location; }
        }

        Size IToolboxElement.Size
        {
            get { return Size; }
        }

        Control IToolboxElement.Parent
        {
            get { return Parent; }
        }
        #endregion IToolboxElement Properties
    }
}
