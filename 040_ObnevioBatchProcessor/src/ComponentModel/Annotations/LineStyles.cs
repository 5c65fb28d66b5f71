using System.Drawing.Drawing2D;

namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
    /// <summary>
    /// Values of an annotation's <see cref="StyledAnnotation.LineStyle"/>, numbered as
    /// <see cref="DashStyle"/> numbers the drawn line.
    /// </summary>
    public static class LineStyles
    {
        public const int Solid = (int)DashStyle.Solid;

        public const int Dashed = (int)DashStyle.Dash;
    }
}
