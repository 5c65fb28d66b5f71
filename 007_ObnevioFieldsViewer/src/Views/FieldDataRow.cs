using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;
using Obnevio.FieldsViewer.Properties;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Represents a container that wraps a data control, contains validation symbols 
    /// to display to the user when field validation fails, and a delete button to allow the user 
    /// to remove the value.
    /// </summary>
    /// <remarks>
    /// Please note that this class is designed to be used only by the FieldsViewer and will not work 
    /// outside of it.  This class was designed to take in more complicated controls so we expect an odd
    /// size and shape.  Other control types are forced into this shape by a simple layout operation.
    /// </remarks>
    internal class FieldDataRow : Panel
    {
        //images and sizes
        private static readonly Image deleteImage;
        private const int deleteButtonWidth = 22;
        private const int validationImageWidth = 10;

        //events
        /// <summary>
        /// Occurs when DeleteButton.Click occurs.
        /// </summary>
        public event EventHandler DeleteRow;

        /// <summary>
        /// Occurs when ValidationErrorPictureBox.Click occurs.
        /// </summary>
        public event EventHandler ValidationErrorClicked;

        #region Initialize Static Members
        static FieldDataRow()
        {
            // The 16x16 size is chosen from the icon resource. ToBitmap makes a separate copy, so
            // the icon can be disposed here. Every row then shares this one static bitmap.
            using (Icon deleteIcon = new Icon(Resources.Delete, new Size(16, 16)))
            {
                deleteImage = deleteIcon.ToBitmap();
            }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldDataRow"/> class.
        /// </summary>
        public FieldDataRow(Control dataControl, bool isBlankRow, int height = 26)
        {
            // Children are added while layout is suspended. ResumeLayout(false) at the end forces
            // no pass, so the first real layout comes from the parent.
            this.SuspendLayout();
            Helper.SetControlText(this, "FieldDataRow");
            this.Anchor = AnchorStyles.None;
            this.AutoSize = false;// we want to take up the full space of the parent so we can control layout
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Dock = DockStyle.None;
            this.DoubleBuffered = true; // Prevent flickering during layout and resizing
            // This height is also pushed onto the data control on every layout pass.
            this.Height = height;

            //do regular layout
            PictureBox validationPictureBox = new PictureBox() { Image = Resources.miniInvalid };
            validationPictureBox.Margin = new Padding(0, validationImageWidth, 0, 0);
            // The icon and the button keep these fixed Top values. Layout only moves children
            // horizontally.
            validationPictureBox.Top = 8;
            validationPictureBox.Visible = false;
            validationPictureBox.Size = Resources.miniInvalid.Size;
            validationPictureBox.Click += HandleValidationClick;
            Helper.SetControlText(validationPictureBox, "DataRowErrorIcon");

            Helper.SetControlText(dataControl, "DataControl");
            // Add order is a contract: index 0 is the validation icon, 1 the data control, 2 the
            // delete button. DataControl, ValidationControl and the delete button methods read
            // these indexes, so adding or inserting controls anywhere else shifts them.
            this.Controls.Add(validationPictureBox);
            this.Controls.Add(dataControl);            

            //create the delete button
            Button removeButton = new Button() { FlatStyle = FlatStyle.Flat};
            removeButton.Margin = new Padding(0, 8, 0, 0);
            removeButton.Top = 5;
            // A blank row starts without a delete button, and a hidden button takes no width in
            // layout.
            removeButton.Visible = !isBlankRow;
            removeButton.Size = deleteImage.Size;
            removeButton.Image = deleteImage;
            removeButton.FlatAppearance.BorderSize = 0;
            removeButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            removeButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            removeButton.Cursor = Cursors.Hand;
            removeButton.BackColor = System.Drawing.Color.Transparent;
            
            //add handlers and remove border effects
            removeButton.Click += HandleDeleteRow;

            //Add control to the container after all of the sizes and events have been set
            //we do this so that the layout will be fresh after we set the Bounds and Anchor
            this.Controls.Add(removeButton);
            this.ResumeLayout(false);
        }

        #region Properties
        public Control DataControl => Controls[1];

        public Control ValidationControl => Controls[0];
        #endregion
        #region Methods

        public void EnableDeleteButton()
        {
            // If the row has fewer than three children, the index throws and the call quietly does
            // nothing.
            try { Controls[2].Visible = true; }
            catch { }
        }

        public void DisableDeleteButton()
        {
            try { Controls[2].Visible = false; }
            catch { }
        }
        #endregion
        #region Version 8.2+
        /// <summary>
        /// Applies the width of the control to the entire row
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The target width comes from the parent, so layout waits until the row is parented.
            if (this.Parent == null)
            { return; }//skip while loading

            // Any exception during layout is swallowed, leaving sizes set as far as the pass got.
            try
            {
                int parentWidth = this.Parent.Width;
                // GetCurrentWidth and the dataControlWidth sum below add the same terms. Keep them
                // in step, or the width check will keep triggering a relayout.
                int currentWidth = GetCurrentWidth();
                //ensure that the dataControl is the same size as the row
                if (DataControl.Height != this.Height)
                {
                    // Height is synced before the width check, so it still applies when the width
                    // is already right.
                    DataControl.Height = this.Height;
                }
                //skip while loading, we only want to resize the control on width layouts
                if (currentWidth != parentWidth)
                {
                    Helper.Trace("Begin DataRow Layout: Bounds: {0}, FVCW: {1}", this.Bounds.ToString(), parentWidth);
                    //ensure that the right width is applied
                    this.Width = parentWidth;

                    //fill the space available to the sibling controls
                    int dataControlWidth = parentWidth - this.Margin.Size.Width;
                    // With a parent 400 wide, the row's default 3-pixel margins (6 in total), the
                    // icon hidden and a 16-wide delete button, dataControlWidth is 400 - 6 - 16 =
                    // 378.
                    dataControlWidth -= ValidationControl.Visible ? ValidationControl.Width : 0;
                    dataControlWidth -= Controls[2].Visible ? Controls[2].Width : 0;

                    //apply to the dataControl only because other controls have width constraints
                    if (dataControlWidth != DataControl.Width + DataControl.Margin.Size.Width)
                    {
                        Helper.Trace("\tDataControl Width {0}", dataControlWidth);
                        //see if the control supports additional controls on the far right
                        //set an additional control to auto size
                        FieldViewBase fieldViewBase = DataControl is FieldViewBase ? DataControl as FieldViewBase : null;
                        // Only a FieldViewBase with an InputControl gets inner layout. Its input
                        // takes whatever width the visible siblings inside DataControl leave.
                        Control inputControl = fieldViewBase != null ? fieldViewBase.InputControl : null;
                        if (inputControl != null)
                        {
                            //get the size of all the other controls
                            int otherControlWidth = 0;
                            foreach (Control ctl in DataControl.Controls)
                            {
                                if (ctl != inputControl && ctl.Visible)
                                {
                                    otherControlWidth += ctl.Width + ctl.Margin.Size.Width;
                                }
                            }
                            //ensure that the input control fills the space allowed by its constraints
                            //(do the same for data control)
                            DataControl.Width = dataControlWidth - DataControl.Margin.Size.Width;
                            // Continuing the example with DataControl margins of 6, other visible
                            // children taking 40 and input margins of 6: DataControl becomes 372
                            // and the input 378 - 40 - 6 - 6 = 326.
                            inputControl.Width = dataControlWidth - otherControlWidth - inputControl.Margin.Size.Width - DataControl.Margin.Size.Width;

                            Helper.Trace("\totherControls Width {0}", otherControlWidth);
                            Helper.Trace("\tinputControl Width {0}", inputControl.Width);

                            //always make sure that subviews conform to the row height
                            if (inputControl.Height != this.Height - inputControl.Margin.Size.Height)
                            {
                                inputControl.Height = this.Height - inputControl.Margin.Size.Height;
                            }
                        }
                        else
                        {
                            //a control with no special layout requirement was used,
                            //just resize it
                            DataControl.Width = dataControlWidth;
                        }

                        //ensure that all other controls are positioned correctly
                        int leftPositions = 0;
                        // Visible children are placed left to right in Controls order, each at the
                        // running sum of widths and horizontal margins. base.OnLayout is never
                        // called, so this is the only horizontal positioning they get.
                        foreach (Control ctl in this.Controls)
                        {
                            if (ctl.Visible)
                            {
                                //setup the left position
                                leftPositions += ctl.Margin.Left;
                                if (leftPositions != ctl.Left)
                                {
                                    ctl.Left = leftPositions;
                                }

                                //increment to the next position
                                leftPositions += ctl.Width + ctl.Margin.Right;
                            }
                        }
                    }

                    Helper.Trace("End DataRow Layout: Bounds: {0}", this.Bounds.ToString());
                }
            }
            catch { }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is forwarded to the FieldViewBase input control. base.OnGotFocus, and with it
            // the row's GotFocus event, only runs when the row has no children.
            if (Controls.Count > 0)
            {
                FieldViewBase contained = DataControl as FieldViewBase;
                if (contained != null && contained.InputControl != null)
                {
                    //redirect focus to the primary control within the data control
                    contained.InputControl.Focus();
                    return;
                }
            }
            else
            {
                //pass event through
                base.OnGotFocus(e);
            }
        }

        /// <summary>
        /// This event handler fires when someone clicks on the validation error picture box.
        /// </summary>
        private void HandleValidationClick(object sender, EventArgs e)
        {
            //Raise the event to anyone that is listening
            if (ValidationErrorClicked != null)
            { ValidationErrorClicked(this, e); }
        }

        /// <summary>
        /// This event handler fires when someone clicks the delete button.
        /// </summary>
        private void HandleDeleteRow(object sender, EventArgs e)
        {
            //Raise the event to anyone that is listening
            if (DeleteRow != null)
            { DeleteRow(this, e); }
        }

        /// <summary>
        /// Measures the space in use: the visible icon and button widths without their margins,
        /// plus the data control with its margin, plus the row's own margin.
        /// </summary>
        private int GetCurrentWidth()
        {
            int pos = 0;
            if (ValidationControl.Visible)
            {
                pos += ValidationControl.Width;
            }
            if (Controls[2].Visible)
            {
                pos += Controls[2].Width;
            }
            pos += DataControl.Width + DataControl.Margin.Size.Width + this.Margin.Size.Width;
            return pos;
        }

        #endregion
    }
}
