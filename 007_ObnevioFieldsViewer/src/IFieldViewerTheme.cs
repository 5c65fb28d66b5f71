using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Each member is read-only, so a theme is supplied whole and cannot be altered through this
    /// interface.
    /// </summary>
    public interface IFieldViewerTheme
    {
        /// <summary>
        /// The background color of the Fields Viewer.
        /// </summary>
        Color BackgroundColor { get; }

        /// <summary>
        /// The font for all <see cref="FieldViewerControlExtended"/>, including those in <see cref="FieldTableGroup"/>.
        /// </summary>
        Font FieldNameFont { get; }

        /// <summary>
        /// Margin for all <see cref="FieldViewerControlExtended"/>.
        /// </summary>
        Padding FieldMargin { get; }

        /// <summary>
        /// Padding for all <see cref="FieldViewerControlExtended"/>.
        /// </summary>
        Padding FieldPadding { get; }

        /// <summary>
        /// The background color for the <see cref="FieldControl"/> found in <see cref="FieldTableGroup"/>.
        /// </summary>
        Color TableGroupBackgroundColor { get; }

        /// <summary>
        /// The width of the border for <see cref="FieldTableGroup"/>.
        /// </summary>
        int TableGroupBorderSize { get; }

        /// <summary>
        /// Set the table group control border color.
        /// </summary>
        Color TableGroupBorderColor { get; }
    }
}
