/*
 * Supplies fixed colors, a bold font, zero spacing and a table group border to a fields viewer.
 * The constructor flag picks one of two background colors, and when it is set the table group
 * background follows the main background.
 */
using Obnevio.FieldsViewer;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.BatchProcessor.UI
{
    internal class FieldsCollectionViewerTheme : IFieldViewerTheme
    {
        /// <summary>
        /// Chosen once at construction; both color properties read it on every access.
        /// </summary>
        private readonly bool useDocumentTheme;

        public FieldsCollectionViewerTheme(bool useDocumentTheme)
        {
            this.useDocumentTheme = useDocumentTheme;
        }

        public Color BackgroundColor
        {
            get
            {
                if (useDocumentTheme)
                {
                    //Use the same color with the Solution Manager's Document Class List Viewer
                    return ColorTranslator.FromHtml("#FAFAFA");
                }
                else
                {
                    //Use the same color with the Solution Manager's Page Class List Viewer
                    return ColorTranslator.FromHtml("#FFF9EF");
                }
            }
        }

        public Padding FieldMargin
        {
            get { return new Padding(0); }
        }

        public System.Drawing.Font FieldNameFont
        {
            get
            {
                // Each read builds a new bold Font from the system default font, so every caller
                // gets its own Font object.
                return new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            }
        }

        public Padding FieldPadding
        {
            get { return new Padding(0); }
        }

        public Color TableGroupBackgroundColor
        {
            get
            {
                // With the flag set the group background matches BackgroundColor, so table groups
                // blend into the panel.
                if (useDocumentTheme)
                {
                    return BackgroundColor;
                }
                else
                {
                    //Use the same color with the Solution Manager's Table Group Category 
                    return ColorTranslator.FromHtml("#FFF9EF");
                }
                
            }
        }

        public Color TableGroupBorderColor
        {
            // Border color and the 2-pixel width below are the same for both themes.
            get { return Color.FromArgb(187, 187, 187); }
        }

        public int TableGroupBorderSize
        {
            get { return 2; }
        }
    }
}
