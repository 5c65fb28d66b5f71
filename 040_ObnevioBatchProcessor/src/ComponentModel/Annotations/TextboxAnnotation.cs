using System;
using System.Drawing;

using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
	/// <summary>
	/// Allows you to work with a page textbox annotation.
	/// </summary>
	public class TextboxAnnotation : StyledAnnotation
	{
        /// <summary>
        /// Empty means zero width and height, so ShouldSave is false until a real area is set.
        /// </summary>
        private Rectangle rectangle = Rectangle.Empty;
        private String text = String.Empty;
        /// <summary>
        /// Minus one until set; SaveProperties writes it as is, so an unset size is stored as "-1".
        /// </summary>
        private int textSize = -1;
        private Color fillColor = Color.Empty;
        private int direction;

        /// <summary>Initializes a new instance of the <see cref="TextboxAnnotation"/> class. </summary>
        public TextboxAnnotation()
        {
            // Every constructor chains here, so each instance is typed as a text box before any
            // area is set.
            AnnotationType = BPAnnotationTypeEx.bpTextbox;
        }

        /// <summary>Initializes a new instance of the <see cref="TextboxAnnotation"/> class. </summary>
        /// <param name="location">Specifies the point representing the upper-left corner of the annotation.</param>
        /// <param name="size">Specifies the Size of the annotation.</param>
        public TextboxAnnotation(Point location, Size size) : this()
        {
            rectangle = new Rectangle(location, size);
        }

        /// <summary>Initializes a new instance of the <see cref="TextboxAnnotation"/> class. </summary>
        /// <param name="region">Specifies a <see cref="Rectangle"/> that represents the size and area of the annotation.</param>
        public TextboxAnnotation(Rectangle region) : this()
        {
            rectangle = region;
        }

        /// <summary>
        /// Gets or sets the rectangle containing this text box annotation.
        /// </summary>
        /// <value>The rectangle.</value>
        public virtual Rectangle Rectangle
        {
            get { return rectangle; }
            set { rectangle = value; }
        }

        /// <summary>
        /// Gets or sets the text displayed in this text box annotation.
        /// </summary>
        /// <value>The text.</value>
        public virtual String Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets the size in points of the font used for this text box annotation.
        /// </summary>
        /// <value>The size of the text in points.</value>
        public virtual int TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }

        /// <summary>
        /// Gets or sets the fill <see cref="Color"/> of this text box annotation.
        /// </summary>
        /// <value>The color of the fill.</value>
        public virtual Color FillColor
        {
            get { return fillColor; }
            set { fillColor = value; }
        }

        /// <summary>
        /// <para>Gets or sets the direction that the text will flow given the bounding
        /// box. </para>
        /// <para>In the user interface, this property is displayed as Flow if you set
        /// it for a Text Box annotation and displayed as Tail Position if you set it for
        /// a Callout annotation. If you set this property in Callout annotation, this
        /// setting indicates which portion of the Callout contains the text</para>
        /// <para>The default value for text boxes is RotateNone.</para>
        /// </summary>
        /// <value>The direction of the text flow angle.</value>
        public virtual int Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary> Creates a copy of this text box annotation. </summary>
        /// <returns>A copy of the text box annotation containing identical styles and values.</returns>
        public override Object Clone()
        {
            // The base clone supplies a TextboxAnnotation; the text box fields are copied over it
            // so the copy does not depend on how the base duplicates fields.
            TextboxAnnotation result = (TextboxAnnotation)base.Clone();

            if (result != null)
            {
                result.Rectangle = this.Rectangle;
                result.Text = this.Text;
                result.TextSize = this.TextSize;
                result.FillColor = this.FillColor;
                result.Direction = this.Direction;
            }

            return result;
        }

        internal protected override bool ShouldSave
        {
            get
            {
                // A rectangle with zero or negative width or height is not written at all; a load
                // from an inverted Right/Left or Bottom/Top pair gives negative sizes and so is
                // dropped on the next save.
                return (Rectangle.Height > 0 && Rectangle.Width > 0);
            }
        }

        [CLSCompliant(false)]
        protected internal override void SaveProperties(IBPXMLMarkup writer)
        {
            base.SaveProperties(writer);

            // Edges are stored rather than location and size; LoadProperties rebuilds width and
            // height from them, e.g. Left 10 and Right 110 give Width 100.
            writer.WriteAttribute("Top", Convert.ToString(Rectangle.Top));
            writer.WriteAttribute("Bottom", Convert.ToString(Rectangle.Bottom));
            writer.WriteAttribute("Left", Convert.ToString(Rectangle.Left));
            writer.WriteAttribute("Right", Convert.ToString(Rectangle.Right));

            writer.WriteAttribute("Text", this.Text);
            writer.WriteAttribute("TextSize", Convert.ToString(this.TextSize));
            writer.WriteAttribute("Direction", Convert.ToString(this.Direction));

            // Only the alpha is compared, so any fully transparent colour, including Color.Empty,
            // is stored as -1; the RGB of such a colour is lost.
            if (this.FillColor.A == Color.Transparent.A)
            {
                writer.WriteAttribute("FillColor", Convert.ToString(-1));
            }
            else
            {
                // OLE colours drop alpha, so a partly transparent fill comes back fully opaque
                // after a reload.
                writer.WriteAttribute("FillColor", Convert.ToString(System.Drawing.ColorTranslator.ToOle(this.FillColor)));
            }
        }

        [CLSCompliant(false)]
        protected internal override void LoadProperties(IBPXMLMarkup reader)
        {
            base.LoadProperties(reader);

            int top;
            int bottom;
            int left;
            int right;

            // A missing or unparsable edge reads as 0, since TryParse sets its output to 0 on
            // failure.
            Int32.TryParse(reader.ReadAttribute("Top"), out top);
            this.rectangle.Y = top;
            Int32.TryParse(reader.ReadAttribute("Bottom"), out bottom);
            Int32.TryParse(reader.ReadAttribute("Left"), out left);
            this.rectangle.X = left;
            Int32.TryParse(reader.ReadAttribute("Right"), out right);

            // Width and height are derived after all four edges are read; a missing Bottom with
            // Top 50 gives Height -50.
            this.rectangle.Height = bottom - top;
            this.rectangle.Width = right - left;

            this.Text = reader.ReadAttribute("Text");
            // On failure this sets the size to 0, not back to the -1 it starts with.
            Int32.TryParse(reader.ReadAttribute("TextSize"), out this.textSize);

            if (!Int32.TryParse(reader.ReadAttribute("Direction"), out this.direction))
            {
                this.direction = 0;
            }

            // Unlike the other attributes this is not TryParse: a null attribute gives 0, which
            // FromOle reads as black, and non-numeric text throws FormatException.
            int col = System.Convert.ToInt32(reader.ReadAttribute("FillColor"));
            // -1 is the marker written for a transparent fill.
            if (col != -1)
            {
                this.FillColor = System.Drawing.ColorTranslator.FromOle(col);
            }
            else
            {
                this.FillColor = Color.Transparent;
            }
        }

    }
}
