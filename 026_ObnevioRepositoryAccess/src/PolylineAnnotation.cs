using System;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Represents a polyline annotation.</summary>
    /// <remarks>A polyline is one or more line segments. Each segment is defined by two points.
    /// A polyline segment can be disjointed from the other segments in the polyline by adding a line break
    /// to the list of <see cref="Points">Points</see>. The first and last points create a break by default.</remarks>
    /// <example>
    /// <code language="cs">
    ///  // Calculate the coordinates.
    ///  LfRectangle bounds = RedactionPage.Image.Bounds;
    ///  LfPoint ptLine1 = new LfPoint(bounds.Left, bounds.Top);
    ///  LfPoint ptLine2 = new LfPoint(bounds.Right, bounds.Top);
    ///  LfPoint ptLine3 = new LfPoint(bounds.Right, (bounds.Bottom - bounds.Top) / 2);
    ///  LfPoint ptLine4 = new LfPoint(bounds.Right / 2, bounds.Bottom);
    ///  LfPoint ptLine5 = new LfPoint(bounds.Left, bounds.Bottom);
    /// 
    ///  // Add the annotation.
    ///  PolylineAnnotation polyLine = new PolylineAnnotation();
    ///  polyLine.AddPoint(ptLine1);
    ///  polyLine.AddPoint(ptLine2);
    ///  polyLine.AddPoint(ptLine3);
    ///  polyLine.AddPoint(ptLine4);
    ///  polyLine.AddPoint(ptLine5);
    ///  polyLine.Color = LfColor.RED;
    ///  RedactionPage.Annotations.Add(polyLine);
    /// </code>
    /// <code language="vb">
    ///  ' Calculate the coordinates.
    ///  Dim bounds As LfRectangle = RedactionPage.Image.Bounds
    ///  Dim ptLine1 As New LfPoint(bounds.Left, bounds.Top)
    ///  Dim ptLine2 As New LfPoint(bounds.Right, bounds.Top)
    ///  Dim ptLine3 As New LfPoint(bounds.Right, (bounds.Bottom - bounds.Top) / 2)
    ///  Dim ptLine4 As New LfPoint(bounds.Right / 2, bounds.Bottom)
    ///  Dim ptLine5 As New LfPoint(bounds.Left, bounds.Bottom)
    /// 
    ///  ' Add the annotation.
    ///  Dim polyline As New PolylineAnnotation
    ///  polyLine.AddPoint(ptLine1)
    ///  polyLine.AddPoint(ptLine2)
    ///  polyLine.AddPoint(ptLine3)
    ///  polyLine.AddPoint(ptLine4)
    ///  polyLine.AddPoint(ptLine5)
    ///  polyLine.Color = LfColor.RED
    ///  RedactionPage.Annotations.Add(polyLine)
    /// </code>
    /// </example>
    /// <seealso cref="PolygonAnnotation"/>
    /// <since>2.0</since>
    [Serializable]
    public class PolylineAnnotation : MultipointAnnotation, ISerializable
    {
        /// <summary>Initializes a new instance of the PolylineAnnotation class.</summary>
        public PolylineAnnotation()
        {
            // Sets the type reported to the server; the deserialization constructor leaves the
            // type to whatever the base class restores.
            AnnotationType = AnnotationType.Polyline;
        }

        /// <summary>Initializes a instance of the PolylineAnnotation class using the specified entry ID, page ID, and session.</summary>
        /// <param name="entryId">The entry ID of the entry to which the annotation is attached.</param>
        /// <param name="pageId">The page ID of the annotated page.</param>
        /// <param name="session">An Session instance containing the server, repository, and user performing the annotation operations.</param>
        /// <since>6.5</since>
        public PolylineAnnotation(int entryId, long pageId, ISession session)
            : base(entryId, pageId, session)
        {
            AnnotationType = AnnotationType.Polyline;
        }

        /// <summary>Initializes a new instance of the PolylineAnnotation class using deserialization.</summary>
        /// <param name="info">The SerializationInfo object created by the runtime.</param>
        /// <param name="context">The StreamingContext describing the source and destination of the serialized stream.</param>
        /// <since>3.0</since>
        protected PolylineAnnotation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>Populates a SerializationInfo object with the data needed to serialize the target PolylineAnnotation object.</summary>
        /// <param name="info">A SerializationInfo object containing the information required to serialize the PolylineAnnotation.</param>
        /// <param name="context">A StreamingContext structure containing the source and destination of the serialized stream associated with the object.</param>
        /// <since>3.0</since>
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Polyline adds no fields of its own; the override keeps the ISerializable chain
            // explicit so that every base value is written.
            base.GetObjectData(info, context);
        }
    }
}
