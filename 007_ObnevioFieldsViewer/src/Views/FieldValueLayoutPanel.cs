using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Views
{
    /// <summary>
    /// Represents a control that contains both an icon indicating validation state and the control that is consumed by
    /// FieldDataRow. This is an internal control that is not expected to be used in outside libraries.
    /// </summary>
    /// <remarks>
    /// This class uses a simple layout mechanism such that the containing control, designed to be an instance of FieldDataRow, can make updates
    /// that coordinate entire rows rather than individual columns.  This was the only reasonable way to make sure that 
    /// all rows are laid out the same way.  This class also prevents some usability problems inside the FieldsViewer 
    /// control from occurring.
    /// </remarks>
    internal class FieldValueLayoutPanel : Panel
    {
        private System.ComponentModel.IContainer components;

        public FieldValueLayoutPanel() : base()
        {
            InitializeComponent();
            this.Anchor = AnchorStyles.None;
            this.AutoSize = false;
            this.Dock = DockStyle.None;
        }

        /// <summary>
        /// Relies on child order: index 0 must be the validation icon and index 1 the field value
        /// control.
        /// </summary>
        public Control ValidationIcon => Controls[0];
        public Control FieldValueControl => Controls[1];
        public Control InputControl
        {
            get
            {
                FieldViewBase fieldValueControl = (FieldValueControl as FieldViewBase);
                return fieldValueControl != null ? fieldValueControl.InputControl : null;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (Parent == null)
            { return; }

            try
            {
                int parentWidth = Parent.Width;
                int controlLeft = 0;
                //get the size of the other controls within ourselves
                foreach (Control ctl in Controls)
                {
                    // Each other visible child's width, without margins, is taken from the parent
                    // width. A parent 300 wide with a visible 10-wide icon leaves 290.
                    if (ctl != FieldValueControl && ctl.Visible)
                    {
                        parentWidth -= ctl.Width;
                    }
                }
                //leave room for the validation icon on the left side
                if (ValidationIcon.Visible)
                {
                    controlLeft = ValidationIcon.Width + ValidationIcon.Margin.Size.Width;
                }

                
                // The constructor turns AutoSize off, so height follows the input control plus its
                // vertical margin only if a caller turns AutoSize back on.
                if (AutoSize && InputControl != null)
                {
                    if (Height != InputControl.Height)
                    {
                        Height = InputControl.Height + InputControl.Margin.Size.Height;
                    }
                }
                //at this point, parentWidth is the preferred Width of the Remaining Control
                bool parentWidthChanged = parentWidth != FieldValueControl.Width;
                bool controlLeftChanged = controlLeft != FieldValueControl.Left;
                if (parentWidthChanged)
                {
                    //only spend time changing the screen if the dimensions actually changed
                    //resize the whole control container first
                    if (InputControl != null)
                    {
                        if (parentWidthChanged)
                        {
                            //save some input variables to calculate resizing better
                            int widthDiff = FieldValueControl.Width - InputControl.Width;
                            // widthDiff keeps the fixed space around the input. At 200 and 150 it
                            // is 50, so growing to 290 gives the input 240.
                            FieldValueControl.Width = parentWidth;
                            //since the container can only be at its minimum size, take the difference between the full size and the inner 
                            //component and apply it to the new size
                            InputControl.Width = parentWidth - widthDiff;
                        }
                        // Left is only corrected during a width change with an input control
                        // present. A change of left alone is never applied.
                        if (controlLeftChanged)
                        {
                            //reset the left
                            FieldValueControl.Left = controlLeft;
                        }
                    }
                    else
                    {
                        FieldValueControl.Width = parentWidth;
                    }
                }
            }
            catch { }

            // The base layout still runs after this code, even when the code above threw.
            base.OnLayout(levent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
