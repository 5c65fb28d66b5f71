using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Represents the default properties for a <see cref="Annotation"/>.
    /// </summary>
    public class AnnotationPropertiesTemplate
    {
        /// <summary>
        /// The -1 defaults for line style, box style, opacity and text size are passed through
        /// unchanged to the annotation setters.
        /// </summary>
        private Color backgroundColor = Color.Transparent;
        private Color lineColor = Color.Black;
        private int defaultLineThickness = 2;
        private int defaultLineStyle = -1;
        private int defaultBoxStyle = -1;
        private bool defaultDoNotDrawText;
        private int defaultOpacity = -1;
        private int defaultTextSize = -1;
        private bool defaultIsVisible = true;
        private bool defaultSelectable = true;
        /// <summary>
        /// A new textbox annotation defaults to 400 by 400 at the origin, unless a subclass
        /// overrides the value.
        /// </summary>
        private Size defaultTextboxSize = new Size(400, 400);
        private Point defaultTextboxLocation = Point.Empty;
        /// <summary>
        /// Gets the default location of the textbox for an annotation that displays a textbox.
        /// </summary>
        public virtual Point DefaultTextboxLocation
        {
            get { return defaultTextboxLocation; }
            protected set
            {
                defaultTextboxLocation = value;
            }
        }

        /// <summary>
        /// Gets the default size of the textbox for an annotation that displays a textbox.
        /// </summary>
        public virtual Size DefaultTextboxSize
        {
            get { return defaultTextboxSize; }
            protected set
            {
                defaultTextboxSize = value;
            }
        }

        /// <summary>
        /// Gets the default thickness of the frame around the annotation.
        /// </summary>
        public virtual int DefaultLineThickness
        {
            get { return defaultLineThickness; }
            protected set
            {
                defaultLineThickness = value;
            }
        }

        /// <summary>
        /// Gets whether the annotation should be initially visible.
        /// </summary>
        public virtual bool DefaultIsVisible
        {
            get { return defaultIsVisible; }
            protected set
            {
                defaultIsVisible = value;
            }
        }

        /// <summary>
        /// Gets whether the annotation should be initially selectable.
        /// </summary>
        public virtual bool DefaultIsSelectable
        {
            get { return defaultSelectable; }
            protected set
            {
                defaultSelectable = value;
            }
        }

        /// <summary>
        /// Gets the default fill color of an annotation that can display a color.
        /// </summary>
        public virtual Color DefaultFillColor
        {
            get { return backgroundColor; }
            protected set
            {
                backgroundColor = value;
            }
        }

        /// <summary>
        /// Gets the default line color of an annotation that can display a color.
        /// </summary>
        public virtual Color DefaultLineColor
        {
            get { return lineColor; }
            protected set
            {
                lineColor = value;
            }
        }

        /// <summary>
        /// Gets the default line style of an annotation as an int.
        /// </summary>
        public virtual int DefaultLineStyle
        {
            get { return defaultLineStyle; }
            protected set
            {
                defaultLineStyle = value;
            }
        }

        /// <summary>
        /// Gets the default box style as an int.
        /// </summary>
        public virtual int DefaultBoxStyle
        {
            get { return defaultBoxStyle; }
            protected set
            {
                defaultBoxStyle = value;
            }
        }

        /// <summary>
        /// Gets the default value indicating if the zone should not draw its text.
        /// </summary>
        public virtual bool DefaultDoNotDrawText
        {
            get { return defaultDoNotDrawText; }
            protected set
            {
                defaultDoNotDrawText = value;
            }
        }

        /// <summary>
        /// Gets the default opacity of an annotation that can display opacity.
        /// </summary>
        public virtual int DefaultOpacity
        {
            get { return defaultOpacity; }
            protected set
            {
                defaultOpacity = value;
            }
        }

        /// <summary>
        /// Gets the default text size for an annotation that can display text.
        /// </summary>
        public virtual int DefaultTextSize
        {
            get { return defaultTextSize; }
            protected set
            {
                defaultTextSize = value;
            }
        }

        /// <summary>
        /// Applies the default settings to the annotation.
        /// </summary>
        /// <param name="annotation">The annotation</param>
        public virtual void ApplyAnnotationProperties(Annotation annotation)
        {
            // Visibility and selectability apply to every annotation. The blocks below apply only
            // to the types each annotation derives from, so one object can receive several of
            // them.
            annotation.IsVisible = this.DefaultIsVisible;
            annotation.CanBeSelected = this.DefaultIsSelectable;

            StyledAnnotation styledAnnotation = annotation as StyledAnnotation;
            if (styledAnnotation != null)
            {
                ApplyStyledProperties(styledAnnotation);
            }

            // A textbox annotation has its rectangle reset to the template default here, so any
            // location set earlier is overwritten.
            TextboxAnnotation textboxAnnotation = annotation as TextboxAnnotation;
            if (textboxAnnotation != null)
            {
                ApplyTextboxProperties(textboxAnnotation);
            }

            RectangleAnnotation rectangleAnnotation = annotation as RectangleAnnotation;
            if (rectangleAnnotation != null)
            {
                ApplyRectangleProperties(rectangleAnnotation);
            }
        }

        /// <summary>
        /// Applies the default settings to a <see cref="StyledAnnotation"/> object.
        /// </summary>
        /// <param name="styledAnnotation">The annotation object.</param>
        protected virtual void ApplyStyledProperties(StyledAnnotation styledAnnotation)
        {
            styledAnnotation.LineColor = this.DefaultLineColor;
            styledAnnotation.Thickness = this.DefaultLineThickness;
            styledAnnotation.LineStyle = this.DefaultLineStyle;
            styledAnnotation.Opacity = this.DefaultOpacity;
        }

        /// <summary>
        /// Applies the default settings to a <see cref="RectangleAnnotation"/> object.
        /// </summary>
        /// <param name="rectangleAnnotation">The annotation object.</param>
        protected virtual void ApplyRectangleProperties(RectangleAnnotation rectangleAnnotation)
        {
            rectangleAnnotation.BoxStyle = this.DefaultBoxStyle;
            rectangleAnnotation.DoNotDrawText = this.DefaultDoNotDrawText;
        }

        /// <summary>
        /// Applies the default settings to a <see cref="TextboxAnnotation"/> object.
        /// </summary>
        /// <param name="textboxAnnotation">The annotation object.</param>
        protected virtual void ApplyTextboxProperties(TextboxAnnotation textboxAnnotation)
        {
            textboxAnnotation.FillColor = this.DefaultFillColor;
            textboxAnnotation.TextSize = DefaultTextSize;
            // The rectangle is built from the virtual getters, so subclass overrides of the
            // location and size take effect.
            textboxAnnotation.Rectangle = new Rectangle(this.DefaultTextboxLocation, this.DefaultTextboxSize);
        }
    }
}
