using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents bounds of a control
    /// </summary>
    public class Bounds
    {
        #region Fields

        /// <summary>
        /// A mutable holder with no checks; negative sizes are stored as given.
        /// </summary>
        private int x, y, width, height;

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Bounds"/> class.
        /// </summary>
        public Bounds()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bounds"/> class.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        public Bounds(Rectangle rectangle)
        {
            x = rectangle.X;
            y = rectangle.Y;
            width = rectangle.Width;
            height = rectangle.Height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bounds"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public Bounds(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bounds"/> class.
        /// </summary>
        /// <param name="control">The control.</param>
        public Bounds(Control control)
        {
            // A null control leaves every value at zero, as the parameterless constructor does.
            if (control != null)
            {
                x = control.Left;
                y = control.Top;
                width = control.Width;
                height = control.Height;
            }
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Gets or sets the X.
        /// </summary>
        /// <value>The X.</value>
        public int X
        {
            [DebuggerStepThrough]
            set { x = value; }
            [DebuggerStepThrough]
            get { return x; }
        }

        /// <summary>
        /// Gets or sets the Y.
        /// </summary>
        /// <value>The Y.</value>
        public int Y
        {
            [DebuggerStepThrough]
            set { y = value; }
            [DebuggerStepThrough]
            get { return y; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            [DebuggerStepThrough]
            set { width = value; }
            [DebuggerStepThrough]
            get { return width; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            [DebuggerStepThrough]
            set { height = value; }
            [DebuggerStepThrough]
            get { return height; }
        }

        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        public int Right
        {
            // The right and bottom edges are exclusive, as in Rectangle: x 10 and width 5 give
            // Right 15.
            get { return x + width; }
        }

        /// <summary>
        /// Gets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        public int Bottom
        {
            get { return y + height; }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public Point Location
        {
            [DebuggerStepThrough]
            set
            {
                x = value.X;
                y = value.Y;
            }
            [DebuggerStepThrough]
            get { return new Point(x, y); }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public Size Size
        {
            [DebuggerStepThrough]
            set
            {
                width = value.Width;
                height = value.Height;
            }
            [DebuggerStepThrough]
            get { return new Size(width, height); }
        }

        /// <summary>
        /// Gets or sets the rectangle.
        /// </summary>
        /// <value>The rectangle.</value>
        public Rectangle Rectangle
        {
            [DebuggerStepThrough]
            set
            {
                x = value.X;
                y = value.Y;
                width = value.Width;
                height = value.Height;
            }
            [DebuggerStepThrough]
            get { return new Rectangle(x, y, width, height); }
        }

        #endregion Properties


        #region Methods (1)

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            x = 0;
            y = 0;
            width = 0;
            height = 0;
        } 

        #endregion Methods
    }
}
