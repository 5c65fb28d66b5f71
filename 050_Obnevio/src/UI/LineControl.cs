using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace Obnevio.UI
{
    /// <summary>
    /// Summary description for  <c>LineControl</c>.
    /// </summary>
    [Obsolete("Use a label with autosize off, 3d border style, height 2")]
    public class LineControl : UserControl
    {
        private int m_LeftMargin;
        private Pen m_pen;
        private Point m_leftPoint;
        private Point m_rightPoint;
        private int m_RightMargin;
        private float m_thickness;
        private int m_Length;	//in pixels
        private Color m_Color;
        private Brush m_Brush;
        private int m_Opacity;        // alpha value
        private bool m_bVertical;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructs <c>LineControl</c>
        /// </summary>
        public LineControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Until Thickness, Color or Brush is set, the pen is DarkGray and ignores m_Brush.
            // m_Color starts as the empty Color.
            this.m_thickness = 0.1F;
            m_pen = new Pen(Brushes.DarkGray, this.m_thickness);
            this.m_Color = new Color();
            this.m_Brush = new SolidBrush(this.m_Color);
            // Uses the size applied by InitializeComponent. With both margins 0, Length equal to
            // Width spans the whole control.
            this.m_leftPoint = new Point(0, this.Height / 2);
            this.m_rightPoint = new Point(this.Width, this.Height / 2);
            this.m_Length = this.Width;
            this.m_Opacity = 255;
            this.m_bVertical = false;
        }

        /// <summary>
        /// Repaint control.
        /// <seealso cref="System.Windows.Forms.Control.Refresh" />
        /// </summary>
        public override void Refresh()
        {
            // Recompute the size and end points before painting, so every property change that
            // calls Refresh relayouts.
            this.DoLayout();

            base.Refresh();
        }

        /// <summary>
        /// Override - must be done
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.DoLayout();
            base.OnResize(e);
        }

        /// <summary>
        /// Forces the control's extent along the line to LeftMargin + Length + RightMargin; when
        /// vertical, the margins are top and bottom. With margins 5 and length 100, a horizontal
        /// control becomes 110 wide and draws from x 5 to 105.
        /// </summary>
        private void DoLayout()
        {
            this.SuspendLayout();
            if (this.m_bVertical == true)
            {
                // Setting Height or Width raises OnResize, which calls DoLayout again. This
                // equality check stops that from repeating.
                if (this.Height != this.m_LeftMargin + this.m_Length + this.m_RightMargin)
                {
                    // changing the height will execute Refresh, but not vice versa, not sure why.
                    this.Height = this.m_LeftMargin + this.m_Length + this.m_RightMargin;
                }
                this.m_leftPoint = new Point(this.Width / 2, this.m_LeftMargin);
                this.m_rightPoint = new Point(this.Width / 2, this.m_LeftMargin + this.m_Length);
            }
            else
            {
                if (this.Width != this.m_LeftMargin + this.m_Length + this.m_RightMargin)
                {
                    // changing the width will execute Refresh, but not vice versa, not sure why.
                    this.Width = this.m_LeftMargin + this.m_Length + this.m_RightMargin;
                }
                this.m_leftPoint = new Point(this.m_LeftMargin, this.Height / 2);
                this.m_rightPoint = new Point(this.m_LeftMargin + this.m_Length, this.Height / 2);
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Override the OnPaint function, to get custom painting.
        /// Creates a line that is length pixels long, with left and  right margins, the given thickness, in the given color with opacity, horizontal or vertical.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // For a solid pen, replaces only the alpha on each paint and keeps the pen's RGB. 255 is opaque.
            if (this.m_pen.PenType == System.Drawing.Drawing2D.PenType.SolidColor)
                this.m_pen.Color = Color.FromArgb(this.Opacity, this.m_pen.Color);
            e.Graphics.DrawLine(this.m_pen, this.m_leftPoint, this.m_rightPoint);

            base.OnPaint(e);
        }

        #region Public Properties


        /// <summary>
        /// Gets or sets the left margin of the line.
        /// </summary>
        [Browsable(true)]
        public int LeftMargin
        {
            [DebuggerStepThrough]
            get { return this.m_LeftMargin; }
            set
            {
                if (this.m_LeftMargin != value)
                {
                    this.m_LeftMargin = value;
                    this.NotifyLeftMarginChanged();
                }
            }
        }
        /// <summary>
        /// Raised when left margin changes.
        /// </summary>
        public event EventHandler LeftMarginChanged;
        /// <summary>
        /// Raises the LeftMarginChanged event.
        /// </summary>
        protected void NotifyLeftMarginChanged()
        {
            if (this.LeftMarginChanged != null)
                this.LeftMarginChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the right margin of the line.
        /// </summary>
        [Browsable(true)]
        public int RightMargin
        {
            [DebuggerStepThrough]
            get { return this.m_RightMargin; }
            set
            {
                if (this.m_RightMargin != value)
                {
                    this.m_RightMargin = value;
                    this.NotifyRightMarginChanged();
                }
            }
        }
        /// <summary>
        /// Raised when right margin changes.
        /// </summary>
        public event EventHandler RightMarginChanged;
        /// <summary>
        /// Raises the RightMarginChanged event.
        /// </summary>
        protected void NotifyRightMarginChanged()
        {
            if (this.RightMarginChanged != null)
                this.RightMarginChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the thickness of the line.
        /// </summary>
        [Browsable(true)]
        public float Thickness
        {
            [DebuggerStepThrough]
            get { return this.m_thickness; }
            set
            {
                if (this.m_thickness != value)
                {
                    this.m_thickness = value;
                    this.NotifyThicknessChanged();
                }
            }
        }
        /// <summary>
        /// Raised when thickness changes.
        /// </summary>
        public event EventHandler ThicknessChanged;
        /// <summary>
        /// Raises the ThicknessChanged event.
        /// </summary>
        protected void NotifyThicknessChanged()
        {
            // A new pen from m_Brush replaces the previous one, including the DarkGray default.
            this.m_pen = new Pen(this.m_Brush, this.Thickness);
            if (this.ThicknessChanged != null)
                this.ThicknessChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the length of the line.
        /// </summary>
        [Browsable(true)]
        public int Length
        {
            [DebuggerStepThrough]
            get { return this.m_Length; }
            set
            {
                if (this.m_Length != value)
                {
                    this.m_Length = value;
                    this.NotifyLengthChanged();
                }
            }
        }
        /// <summary>
        /// Raised when length changes.
        /// </summary>
        public event EventHandler LengthChanged;
        /// <summary>
        /// Raises the LengthChanged event.
        /// </summary>
        protected void NotifyLengthChanged()
        {
            if (this.LengthChanged != null)
                this.LengthChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        [Browsable(true)]
        public Color Color
        {
            [DebuggerStepThrough]
            get { return this.m_Color; }
            set
            {
                if (this.m_Color != value)
                {
                    this.m_Color = value;
                    this.NotifyColorChanged();
                }
            }
        }
        /// <summary>
        /// Raised when color changes.
        /// </summary>
        public event EventHandler ColorChanged;
        /// <summary>
        /// Raises the ColorChanged event.
        /// </summary>
        protected void NotifyColorChanged()
        {
            // Setting Color rebuilds both brush and pen. Setting Brush directly leaves m_Color
            // unchanged.
            this.m_Brush = new SolidBrush(this.m_Color);
            this.m_pen = new Pen(this.m_Brush, this.Thickness);
            if (this.ColorChanged != null)
                this.ColorChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the brush of the line.
        /// </summary>
        [Browsable(true)]
        public Brush Brush
        {
            [DebuggerStepThrough]
            get { return this.m_Brush; }
            set
            {
                // Reference comparison: only a different Brush instance counts as a change.
                if (this.m_Brush != value)
                {
                    this.m_Brush = value;
                    this.NotifyBrushChanged();
                }
            }
        }
        /// <summary>
        /// Raised when brush changes.
        /// </summary>
        public event EventHandler BrushChanged;
        /// <summary>
        /// Raises the BrushChanged event.
        /// </summary>
        protected void NotifyBrushChanged()
        {
            this.m_pen = new Pen(this.m_Brush, this.m_thickness);
            if (this.BrushChanged != null)
                this.BrushChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets the opacity of the line.  A value of 255 means the color is opaque, 
        /// values less than zero are set to zero, and values above 255 are set to 255.
        /// </summary>
        [Browsable(true)]
        public int Opacity
        {
            [DebuggerStepThrough]
            get { return this.m_Opacity; }
            set
            {
                // Clamped to 0–255, so -10 becomes 0 and 300 becomes 255. It notifies and
                // refreshes even when the value is unchanged.
                if (value < 0)
                    this.m_Opacity = 0;
                else if (value > 255)
                    this.m_Opacity = 255;
                else
                    this.m_Opacity = value;

                this.NotifyOpacityChanged();
            }
        }
        /// <summary>
        /// Raised when opacity changes.
        /// </summary>
        public event EventHandler OpacityChanged;
        /// <summary>
        /// Raises the OpacityChanged event.
        /// </summary>
        protected void NotifyOpacityChanged()
        {
            if (this.OpacityChanged != null)
                this.OpacityChanged(this, EventArgs.Empty);

            this.Refresh();
        }

        /// <summary>
        /// Gets or sets whether the line will be vertical.
        /// </summary>
        [Browsable(true)]
        public bool Vertical
        {
            [DebuggerStepThrough]
            get { return this.m_bVertical; }
            set
            {
                if (this.m_bVertical != value)
                {
                    this.m_bVertical = value;
                    this.NotifyVerticalChanged();
                    // NotifyVerticalChanged does not refresh, unlike the other notifiers, so the
                    // setter does it here.
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Raised when orientation changes.
        /// </summary>
        public event EventHandler VerticalChanged;
        /// <summary>
        /// Raises the VerticalChanged event.
        /// </summary>
        protected void NotifyVerticalChanged()
        {
            if (this.VerticalChanged != null)
                this.VerticalChanged(this, EventArgs.Empty);
        }
        #endregion Public Properties

        #region Private Members
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LineControl));
            this.SuspendLayout();
            // 
            // LineControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LineControl";
            this.ResumeLayout(false);

        }
        #endregion
    }

}
