using System.Drawing.Drawing2D;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Line styles of a zone's rectangle, as a zone template's DefaultLineStyle takes them:
    /// numbered as the annotation line styles (<see cref="LineStyles"/>), by the drawn line's dash style.
    /// </summary>
    public static class QdRectangleLineStyle
    {
        public const int qdLineRectangle = LineStyles.Solid;

        public const int qdLineDot = (int)DashStyle.Dot;
    }

    /// <summary>
    /// Box styles of a zone, as a zone template's DefaultBoxStyle takes them: the grab border
    /// (hit box) of the zone's rectangle is normal or thick.
    /// </summary>
    public static class QdHitboxStyle
    {
        public const int qdBoxNormal = 0;

        public const int qdBoxThick = 1;
    }

    /// <summary>
    /// Styles of a feature point zone: a solid line, and a box with plain (linear) corners.
    /// </summary>
    public static class PointStyleEnum
    {
        public const int POINT_SOLID_LINE = LineStyles.Solid;

        public const int POINT_LINEAR_CORNERS = QdHitboxStyle.qdBoxNormal;
    }
}
