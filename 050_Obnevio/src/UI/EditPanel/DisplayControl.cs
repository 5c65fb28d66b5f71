/*
 * Shows a property value as text in a borderless text box inside a self-painted frame, optionally
 * with a small value preview image, a modal edit button and a drop-down button; which of these
 * appear depends on the UITypeEditor's edit style and paint support. Typed text is committed
 * through the TypeConverter when the text box loses focus, while the buttons run
 * UITypeEditor.EditValue and assign its result unless the control is ReadOnly. Value changes,
 * refreshes and null assignments all go back through Load, which rewrites the text with
 * ConvertToString and repaints. UpdateControls repositions the children whenever the editor, size
 * or right-to-left setting changes, and OnPaintBackground and OnPaint draw the frame, fill and
 * preview image around them.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System.Windows.Forms.VisualStyles;

namespace Obnevio.UI.EditPanel
{
    internal class DisplayControl : EditPanelControlBase, ISupportEditMenu
    {
        /// <summary>
        /// Pixel gap left beside each visible button, and between the preview image and the text
        /// box, used by both UpdateControls and OnPaintBackground.
        /// </summary>
        const int margin = 3;
        private System.ComponentModel.IContainer components;

        private DragDropTextBox textBox;
        private bool readOnlyText;
        private System.Windows.Forms.Button EditButton;
        private DropDownButton dropDownButton1;
        
        /// <summary>
        /// UpdateControls does nothing until this is true, so resize events raised while
        /// InitializeComponent applies resources don't lay out the children early.
        /// </summary>
        private bool hasBeenInitialized = false;
        /// <summary>
        /// True while the drop-down editor is running; a second click on the drop-down button then
        /// closes the drop-down instead of opening another.
        /// </summary>
        private bool dropDownOpen = false; 
        /// <summary>
        /// Area of the 20 by 14 preview image set by UpdateControls; Empty when the editor cannot
        /// paint values, which makes OnPaint skip the image.
        /// </summary>
        private Rectangle editorPaintBounds = Rectangle.Empty;
        /// <summary>
        /// Thickness of the painted frame, used to inset the drop-down button and the background
        /// fill; the constructor raises it to 2 when visual-style text boxes cannot be drawn.
        /// </summary>
        private int border = 1;


        public DisplayControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Set only after InitializeComponent has created every child, so layout can now run
            // safely.
            this.hasBeenInitialized = true;

            // Focus handlers select the text on entry and commit it through the TypeConverter on
            // exit.
            this.textBox.GotFocus    += new EventHandler(this.TextBox_GotFocus);
            this.textBox.LostFocus   += new EventHandler(this.TextBox_LostFocus);
            this.textBox.TabStopChanged += new EventHandler(this.TextBox_TabStopChanged);

            // if not WinXP border, make it a WinXP border
            if(!TextBoxRenderer.IsSupported)
            {
                // Example: border goes from 1 to 2, so Height grows by 2 * (2 - 1) = 2 pixels, one
                // extra for each of the top and bottom edges.
                int oldBorder = this.border;
                this.border = 2;
                this.Height += 2 * (this.border - oldBorder);
            }
        }

        public override UITypeEditor UITypeEditor
        {
            get
            {
                return base.UITypeEditor; 
            }
            set
            {
                // Layout depends on the editor's edit style and paint support, so the children are
                // repositioned only when a different editor is assigned.
                if (base.UITypeEditor != value)
                {
                    base.UITypeEditor = value;
                    this.UpdateControls();
                }
            }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                return base.TypeConverter;
            }
            set
            {
                if (base.TypeConverter != value)
                {
                    base.TypeConverter = value;
                    // Typing is allowed only when the control is editable and the converter can
                    // parse strings; a null converter leaves the text read-only.
                    this.ReadOnlyText = this.ReadOnly || 
                        (this.TypeConverter == null || !this.TypeConverter.CanConvertFrom(Context, typeof(System.String)));
                }
            }
        }


        #region ControlHeightProperties
        public override bool RequiresUITypeEditor
        {
            get
            {
                return true;
            }
        }

        public override bool RequiresTypeConverter
        {
            get
            {
                return true;
            }
        }
        #endregion

        protected override void OnRightToLeftLayoutChanged()
        {
            // Buttons are mirrored through RtlConverter only while EditButton still has its
            // Right|Top anchor; the layout is recomputed in every case.
            if (this.RightToLeftLayout &&
                this.EditButton.Anchor == (AnchorStyles.Right | AnchorStyles.Top))
            {
                RtlConverter.Convert(this.EditButton);
                RtlConverter.Convert(this.dropDownButton1);
            }
            this.UpdateControls();
        }
        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        public bool ReadOnlyText
        {
            get 
            { 
                return readOnlyText; 
            }
            set 
            { 
                // Read-only text gets the Control color and no tab stop; the control's own
                // BackColor follows, so OnPaintBackground fills the frame in the same color as the
                // text box.
                this.readOnlyText = value;
                this.textBox.ReadOnly = value;
                this.textBox.BackColor = ReadOnlyText ? SystemColors.Control : SystemColors.Window;
                this.textBox.TabStop = !ReadOnlyText;
                this.BackColor = this.textBox.BackColor;
            }
        }

        #region EditPanelControlBase Overrides
        protected override void OnReadOnlyChanged()
        {
            // The button stays usable when read-only but is relabelled to view; EditButton_Click
            // then drops the editor's result.
            this.EditButton.Text = this.ReadOnly ? Resource.View : Resource.Edit;

            this.ReadOnlyText = this.ReadOnly ||
                (this.TypeConverter == null || !this.TypeConverter.CanConvertFrom(Context, typeof(System.String)));
        }

        public override bool IsResizable
        {
            get
            {
                // Only a drop-down editor that reports a resizable drop-down makes this control
                // resizable.
                return (this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.DropDown && this.UITypeEditor.IsDropDownResizable);
            }
        }

        public override void EditProperty()
        {
            // Opens whichever editor matches the edit style; for any other style the text box is
            // focused with all its text selected.
            if(this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.Modal)
            {
                this.EditButton_Click(this.EditButton, EventArgs.Empty);
            }
            else if(this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.DropDown)
            {
                this.dropDownButton1_Click(this.dropDownButton1, EventArgs.Empty);
            }
            else
            {
                this.textBox.SelectAll();
                this.textBox.Select();
            }
        }
        public override void EditValue()
        {
            // Like EditProperty, but after a modal or drop-down editor returns, or when the text
            // box already has focus, the panel moves on to the next property.
            if(this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.Modal)
            {
                this.EditButton_Click(this.EditButton, EventArgs.Empty);
                this.SelectNextProperty();
            }
            else if(this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.DropDown)
            {
                this.dropDownButton1_Click(this.dropDownButton1, EventArgs.Empty);
                this.SelectNextProperty();
            }
            else if(textBox.ContainsFocus)
            {
                SelectNextProperty();
            }
            else
            {
                this.textBox.SelectAll();
                this.textBox.Select();
            }
        }


        /// <summary>
        /// Nothing to do here: text is committed in TextBox_LostFocus, and editor results are
        /// assigned directly in the button handlers.
        /// </summary>
        public override void Save()
        {
        }
        public override void Load()
        {
            // With no converter the text box keeps its current text. Invalidate(true) also
            // repaints the children, so the preview image shows the new value.
            if (this.TypeConverter != null)
            {
                this.textBox.Text =   this.TypeConverter.ConvertToString(Context, this.Value);
                this.Invalidate(true);
            }
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }
        
        /// <summary>
        /// A null value takes the same Load path as any other value.
        /// </summary>
        protected override void OnValueSetToNull()
        {
            Load();
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            Load();
        }
        #endregion

        #region Create/Update Controls
        private void UpdateControls()
        {
            // Lays out the children from the current size, border, editor and reading direction;
            // OnResize, OnRightToLeftChanged, OnRightToLeftLayoutChanged and the UITypeEditor
            // setter call it.
            bool rightToLeft = (this.RightToLeft == RightToLeft.Yes);
            if (hasBeenInitialized)
            {
                // The drop-down button sits just inside the frame, at the left edge for
                // right-to-left and at the right edge otherwise, and fills the inner height.
                int xDropButton = rightToLeft ? this.border : this.Width - dropDownButton1.Width - this.border;
                
                // set the dropDownButton
                dropDownButton1.Bounds = new Rectangle(
                    xDropButton,
                    this.border,
                    dropDownButton1.Width,
                    this.Height - 2 * border);
                    
                
                // Centers the edit button vertically; its horizontal place comes from its anchor
                // and resources.
                EditButton.Top = (this.Height - EditButton.Height) / 2;

                // place the image and textbox
                bool paintMethodSupported = false;
                bool modalPaintMethodSupported = false;
                bool dropDownButtonPaintMethodSupported = false;

                if (this.UITypeEditor != null)
                {
                    modalPaintMethodSupported = (this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.Modal);
                    dropDownButtonPaintMethodSupported = (this.UITypeEditor.GetEditStyle(Context) == UITypeEditorEditStyle.DropDown);
                    paintMethodSupported = this.UITypeEditor.GetPaintValueSupported(Context);
                }
                // Space taken by the visible buttons, each with its margin. Example: a drop-down
                // button 17 wide and no modal button gives 17 + 3 = 20.
                int buttonWidth = (modalPaintMethodSupported ? EditButton.Width + margin : 0) + (dropDownButtonPaintMethodSupported ? dropDownButton1.Width + margin : 0);
                // Inset that centers a 14-pixel-high row and is also used as the horizontal inset.
                // Example: Height 20 gives (20 - 14) / 2 = 3.
                int imageOffset = (Height - 14) / 2;

                // it is not possible to paint the images anywhere but top/left, so we compensate.
                if (paintMethodSupported)
                {
                    // Right-to-left puts the preview image at the right edge and starts the text
                    // box after the buttons on the left.
                    if(rightToLeft)
                    {
                        editorPaintBounds = new Rectangle(
                            this.Width - imageOffset - 20,
                            imageOffset,
                            20,
                            14);

                        this.textBox.Location = new Point((rightToLeft ? buttonWidth : 0) + imageOffset, imageOffset);
                        this.textBox.Width = Width - this.textBox.Location.X - (imageOffset + 20);
                    }
                    else
                    {
                        // Left-to-right puts the image at the left; with imageOffset 3 the text
                        // box starts at 3 + 20 + 3 = 26 and stops before the buttons.
                        editorPaintBounds = new Rectangle(
                            imageOffset,
                            imageOffset,
                            20,
                            14);

                        this.textBox.Location = new Point(imageOffset + 20 + margin, imageOffset);
                        this.textBox.Width = Width - this.textBox.Location.X - buttonWidth - imageOffset;
                    }
                }
                else
                {
                    editorPaintBounds = Rectangle.Empty;
                    this.textBox.Location = new Point((rightToLeft ? buttonWidth : 0) + imageOffset, imageOffset);
                    // Example without an image: Width 200, imageOffset 3 and buttonWidth 20 give a
                    // text box at x 3 and 200 - 3 - 20 - 3 = 174 wide; right-to-left starts it at
                    // 23 and ends it 3 short of the right edge.
                    this.textBox.Width = Width - this.textBox.Location.X - (rightToLeft ? 0 : buttonWidth) - imageOffset;
                }

                // make all controls visible if desired.  Done last, so that we don't flicker controls drifting around.
                this.EditButton.Visible = modalPaintMethodSupported;
                this.dropDownButton1.Visible = dropDownButtonPaintMethodSupported;
            }
        }

        #endregion     

        #region Events
        private void TextBox_TabStopChanged(object sender, EventArgs e)
        {
            // Keeps a read-only text box out of the tab order even if something else turns TabStop
            // back on.
            if (this.ReadOnlyText)
            {
                this.textBox.TabStop = false;
            }
        }
        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            // Editable text is fully selected so typing replaces it; read-only text gets no
            // selection.
            if (!this.ReadOnlyText)
            {
                this.textBox.SelectAll();
            }
            else
            {
                this.textBox.SelectionLength = 0;
            }
        }
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            if (!this.ReadOnlyText)
            {
                try
                {
                    // Commits the typed text; an exception from the conversion or the assignment
                    // lands in the catch below.
                    this.Value = this.TypeConverter.ConvertFromString(Context, this.textBox.Text);
                    this.ValidationMessage = null;
                    this.IsValid = true;
                }
                catch(Exception)
                {
                    // The message is built from the typed text and the property type's name, and
                    // IsValid turns false; the typed text stays in the box.
                    this.ValidationMessage = String.Format(Resource.PropertyValidation_BadString, this.textBox.Text, Context.PropertyDescriptor.PropertyType.Name);
                    this.IsValid = false;
                }
            }
        }
        protected override void OnResize(EventArgs e)
        {
            // Children are placed by hand in UpdateControls, so every resize repositions them and
            // repaints the frame.
            base.OnResize (e);
            this.UpdateControls();
            this.Invalidate(true);
        }
        protected override void OnRightToLeftChanged (EventArgs e)
        {
            base.OnRightToLeftChanged (e);
            this.UpdateControls();
            this.Invalidate(true);
        }
        protected override void OnPaintBackground (PaintEventArgs e)
        {
            // Width of the strip kept for the edit button and its margin, which the frame leaves
            // out.
            int width = this.EditButton.Visible ? this.EditButton.Width + margin : 0;
            bool rightToLeft = (this.RightToLeft == RightToLeft.Yes);
            // Example: EditButton 75 wide gives a strip of 78, so on a 200-wide control the frame
            // is 122 wide, starting at x 0, or at 78 for right-to-left.
            Rectangle boundsToPaint = new Rectangle(rightToLeft ? width : 0, 0, this.Width - width, this.Height);

            #region Draw Border
            if (TextBoxRenderer.IsSupported)
            {
                TextBoxRenderer.DrawTextBox(e.Graphics, boundsToPaint, TextBoxState.Normal);
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, boundsToPaint, Border3DStyle.Sunken);
            }
            #endregion

            //paint background
            Rectangle boundsBackToPaint = new Rectangle(rightToLeft ? width + 1 : this.border, this.border, boundsToPaint.Width - 2 * this.border, boundsToPaint.Height - 2 * this.border);
            // Fills the area inside the frame, inset by border on each side, with the color that
            // ReadOnlyText gave this control.
            using (SolidBrush brush = new SolidBrush(this.BackColor))
            {
                e.Graphics.FillRectangle(brush, boundsBackToPaint);
            }
                        
            if(EditButton.Visible)
            {
                // find containing control background color
                Color controlColor = Color.Transparent;
                // Walks up the parent chain to the first ancestor whose BackColor isn't
                // Transparent; with no such ancestor SystemColors.Control is used.
                Control c = this.Parent;  
                while(controlColor == Color.Transparent)
                {
                    if(c == null)
                    {
                        controlColor = SystemColors.Control;
                        break;
                    }
                    else
                    {
                        controlColor = c.BackColor;
                        c = c.Parent;
                    }
                }

                // paint gap between button and textfield
                using (SolidBrush brush = new SolidBrush(controlColor))
                {
                    // Paints the strip beside the frame in the surrounding color, so the gap
                    // around the edit button matches the container.
                    if (rightToLeft)
                    {
                        e.Graphics.FillRectangle(brush, 0, 0, width, boundsToPaint.Height);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(brush, boundsToPaint.Right, 0, this.Width - boundsToPaint.Right, boundsToPaint.Height);
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws the preview only when UpdateControls found paint support; the 1-pixel black
            // frame is drawn with width and height minus 1 so it stays inside the 20 by 14 area.
            if(!editorPaintBounds.IsEmpty)
            {
                // draw image
                Rectangle paintBounds = new Rectangle(editorPaintBounds.Location, editorPaintBounds.Size);
                paintBounds.Inflate(-1, -1); // shrink by one because of black box drawn at end of this method
                // The painted value is read from the property descriptor on Context.Instance, not
                // from Value.
                this.UITypeEditor.PaintValue(
                    new PaintValueEventArgs(
                    Context, 
                    Context.PropertyDescriptor.GetValue(Context.Instance), 
                    e.Graphics, 
                    paintBounds)
                    );

                // draw border
                e.Graphics.DrawRectangle(Pens.Black, new Rectangle(editorPaintBounds.Location, new Size(editorPaintBounds.Width - 1, editorPaintBounds.Height - 1)));
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged (e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A selects all of the text box's text and is reported as handled, so it goes no
            // further.
            if(keyData == (Keys.A | Keys.Control))
            {
                this.textBox.SelectAll();
                return true;
            }
            return base.ProcessDialogKey (keyData);
        }

        #region Button Clicks
        private void EditButton_Click(object sender, System.EventArgs e)
        {
            // With no editor nothing happens. The editor runs even when ReadOnly, so values can be
            // viewed, but its result is assigned only when editable; any exception is passed to
            // BaseProject.ShowErrorMessage.
            if (this.UITypeEditor != null)
            {
                try
                {
                    object newObject = this.UITypeEditor.EditValue(Context, this.Provider, this.Value);
                    if (!this.ReadOnly)
                    {
                        this.Value = newObject; 
                    }
                }
                catch (System.Exception ex)
                {
                    BaseProject.ShowErrorMessage(ER.NewException(0, ex));
                }
            }
        }


        private void dropDownButton1_Click(object sender, System.EventArgs e)
        {
            // EditValue of a drop-down editor stays in the call while the drop-down is shown, so
            // the flag is held for that span and cleared once it returns; exceptions from the
            // editor are dropped.
            if (!dropDownOpen)
            {
                dropDownOpen = true;
                // Focus moves to this control before the drop-down opens.
                this.Focus();
                if(this.UITypeEditor != null)
                {
                    try
                    {
                        object newObject = this.UITypeEditor.EditValue(Context, this.Provider, this.Value);
                        if (!this.ReadOnly)
                        {
                            this.Value = newObject;
                        }
                    }
                    catch(Exception)
                    {
                    }
                }
                dropDownOpen = false;
            }
            else
            {
                // A click while the drop-down is open asks the editor service from Provider to
                // close it, if one is available.
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)Provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    edSvc.CloseDropDown();
                }
            }
        }
        #endregion
        #endregion
        #region ISupportEditMenu Members

        /// <summary>
        /// Edit-menu queries and commands act on the text box. Undo, redo, delete and the Can*
        /// checks go through SelneDorBox members.
        /// </summary>
        public bool CanUndo()
        {
            return ((SelneDorBox)this.textBox).CanUndo();
        }

        public bool CanRedo()
        {
            return ((SelneDorBox)this.textBox).CanRedo();
        }

        public bool CanCut()
        {
            return ((SelneDorBox)this.textBox).CanCut();
        }

        public bool CanCopy()
        {
            return ((SelneDorBox)this.textBox).CanCopy();
        }

        public bool CanPaste()
        {
            return ((SelneDorBox)this.textBox).CanPaste();
        }

        public bool CanDelete()
        {
            return ((SelneDorBox)this.textBox).CanDelete();
        }

        public bool CanSelectAll()
        {
            return ((SelneDorBox)this.textBox).CanSelectAll();
        }

        public void Undo()
        {
            ((SelneDorBox)this.textBox).Undo();
        }

        public void Redo()
        {
            ((SelneDorBox)this.textBox).Redo();
        }

        public void Cut()
        {
            this.textBox.Cut();
        }

        public void Copy()
        {
            this.textBox.Copy();
        }

        public void Paste()
        {
            this.textBox.Paste();
        }

        public void Delete()
        {
            ((SelneDorBox)this.textBox).Delete();
        }

        public void SelectAll()
        {
            this.textBox.SelectAll();
        }
        #endregion


        #region Component Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        
        /// <summary>
        /// Creates the text box and both buttons and applies their resource settings;
        /// UpdateControls later overrides their positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayControl));
            this.textBox = new DragDropTextBox();
            this.EditButton = new System.Windows.Forms.Button();
            this.dropDownButton1 = new Obnevio.UI.DropDownButton();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.AllowDrop = true;
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.CaptionText = null;
            this.textBox.CaptionTextColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.textBox.DrawDragMark = true;
            this.textBox.Name = "textBox";
            // 
            // EditButton
            // 
            resources.ApplyResources(this.EditButton, "EditButton");
            this.EditButton.Name = "EditButton";
            this.EditButton.UseVisualStyleBackColor = true;
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // dropDownButton1
            // 
            resources.ApplyResources(this.dropDownButton1, "dropDownButton1");
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.State = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
            this.dropDownButton1.Click += new System.EventHandler(this.dropDownButton1_Click);
            // 
            // DisplayControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dropDownButton1);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.EditButton);
            this.Name = "DisplayControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
