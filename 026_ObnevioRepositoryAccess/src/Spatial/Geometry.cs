/*
 * Models point, line, polygon and multi-part shapes in plain, Z, M and ZM variants, and each class
 * reports its WkbGeoType code through the abstract Type. The multi-part ToString methods call each
 * child's ToString and cut off the child's tag with a fixed-length Substring, so those lengths
 * must match the tags exactly. ToByte writes byte 1, then the Type code as a 4-byte unsigned
 * integer, then usually a count, then the children's bytes. The Z, M and ZM subclasses of Point2D,
 * LineString and Polygon inherit ToByte, which picks up their code through the virtual Type.
 */
using System;
using System.Collections;
namespace Obnevio.RepositoryAccess.Spatial
{
    /// <summary>
    /// Base Geometry class
    /// </summary>
    public abstract class Geometry
    {
        /// <summary>
        /// WkbGeoType
        /// </summary>
        public abstract WkbGeoType Type { get; }

        /// <summary>
        /// Each override returns the complete binary record for its shape, header included, so a
        /// multi-part shape can append its children's results unchanged. LinearRing's headerless
        /// ToByte is what Polygon uses for its rings.
        /// </summary>
        public abstract byte[] ToByte();
    }

    /// <summary>
    /// Point2D
    /// </summary>
    public class Point2D : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // Point2D's code for a plain point. PointZ, PointM and PointZM override Type, and
            // ToByte reads it through the virtual property, so one ToByte serves all four.
            get { return WkbGeoType.WkbPoint; }
        }

        /// <summary>
        /// P
        /// </summary>
        public GeoPoint P { get; private set; }

        /// <summary>
        /// IsEmpty
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p"></param>
        public Point2D(GeoPoint p)
        {
            // Marks the point non-empty, and ToString and ToByte then read P.
            this.P = p;
            IsEmpty = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Point2D()
        {
            // P stays null here, which is why ToString and ToByte test IsEmpty before touching P.
            this.P = null;
            IsEmpty = true;
        }

        /// <summary>
        /// ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For GeoPoint(1, 2) this gives "POINT (1 2)". This Format call names no culture, but
            // the numbers come from GeoPoint.ToString, which uses the invariant one. MultiPoint
            // strips the five-character "POINT" tag from this text.
            if (!IsEmpty)
                return string.Format("POINT ({0})", P);
            return "POINT EMPTY";
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            if (!IsEmpty)
            {
                // Bytes are collected in an ArrayList and turned into a typed array at the end.
                // The record is byte 1, then the Type code as four bytes, then the coordinates,
                // with no count.
                var arr = new ArrayList();
                arr.AddRange(new byte[] { 1 });
                arr.AddRange(BitConverter.GetBytes((uint)(Type)));
                // How many coordinates follow depends on which of Z and M the GeoPoint holds, not
                // on Type.
                arr.AddRange(P.ToByte());
                // For GeoPoint(1, 2) the result is 1 + 4 + 16 = 21 bytes; with Z and M present it
                // is 37.
                return (byte[])arr.ToArray(typeof(byte));
            }
            // An empty point returns this fixed nine-byte array as written, without reading the
            // null P or the Type property.
            return new byte[] { 1, 4, 0, 0, 0, 0, 0, 0, 0 };
        }
    }

    /// <summary>
    /// PointZ
    /// </summary>
    public class PointZ : Point2D
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p"></param>
        public PointZ(GeoPoint p) : base(p) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // PointZ has only the constructor that takes a point, so its IsEmpty is false. The
            // inherited ToByte writes this code.
            get { return WkbGeoType.WkbPointZ; }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // No IsEmpty test is needed, for the reason above. GeoPoint(1, 2, 3) gives "POINT Z (1
            // 2 3)", and MultiPointZ removes the seven-character "POINT Z" tag from this text.
            return string.Format("POINT Z ({0})", P);
        }
    }

    /// <summary>
    /// PointM
    /// </summary>
    public class PointM : Point2D
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p"></param>
        public PointM(GeoPoint p) : base(p) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The inherited ToByte writes this code, followed by whichever parts the GeoPoint
            // holds.
            get { return WkbGeoType.WkbPointM; }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // GeoPoint(1, 2, null, 5) gives "POINT M (1 2 5)", since GeoPoint prints M third when
            // Z is absent. MultiPointM removes the seven-character "POINT M" tag.
            return string.Format("POINT M ({0})", P);
        }
    }

    /// <summary>
    /// PointZM
    /// </summary>
    public class PointZM : Point2D
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p"></param>
        public PointZM(GeoPoint p) : base(p) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // As with PointZ and PointM, only the non-empty constructor exists, and ToByte is
            // inherited.
            get { return WkbGeoType.WkbPointZM; }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // GeoPoint(1, 2, 3, 4) gives "POINT ZM (1 2 3 4)", and MultiPointZM removes the
            // eight-character "POINT ZM" tag.
            return string.Format("POINT ZM ({0})", P);
        }
    }

    /// <summary>
    /// LineString
    /// </summary>
    public class LineString : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The Z, M and ZM subclasses override this code and inherit ToByte, which reads it.
            get { return WkbGeoType.WkbLineString; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public LineString(GeoPoint[] points)
        {
            // The array reference is kept as passed, so later changes to the caller's array show
            // through. IsEmpty is false even for a zero-length array.
            Points = points;
            IsEmpty = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LineString()
        {
            // A zero-length array rather than null lets ToByte run on an empty line, writing a
            // count of 0.
            Points= new GeoPoint[0];
            IsEmpty = true;
        }

        /// <summary>
        /// Points
        /// </summary>
        public GeoPoint[] Points { get; private set;}

        /// <summary>
        /// IsEmpty
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// ToString() Method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Points (1, 2) and (3, 4) give "LINESTRING (1 2,3 4)": points are joined by a bare
            // comma, unlike LinearRing's comma and space. MultiLineString cuts the ten-character
            // "LINESTRING" tag from this text.
            if (!IsEmpty)
            {
                string points = "LINESTRING (";
                for (var i = 0; i < Points.Length; i++)
                {
                    if (i == 0)
                    {
                        // Only the first point is written without a leading comma.
                        points += string.Format("{0}", Points[0].ToString());
                    }
                    else
                    {
                        points += string.Format(",{0}", Points[i]);
                    }
                }
                points += ")";
                return points;
            }
            return "LINESTRING EMPTY";
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // The record is byte 1, the Type code, the point count as a 4-byte unsigned integer,
            // then each point's coordinates with no per-point header. IsEmpty is not consulted: an
            // empty line has zero points and yields 9 bytes.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Points.Length)));
            for (int i = 0; i < Points.Length; i++)
            {
                // Each point adds 16 to 32 bytes depending on its own Z and M, so two 2D points
                // give 1 + 4 + 4 + 32 = 41 bytes.
                arr.AddRange(Points[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// LineStringZ
    /// </summary>
    public class LineStringZ : LineString
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public LineStringZ(GeoPoint[] points) : base (points){}

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // Only the non-empty constructor exists, so ToString below skips the IsEmpty test.
            // ToByte is inherited and writes this code.
            get { return WkbGeoType.WkbLineStringZ; }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Points (1, 2, 3) and (4, 5, 6) give "LINESTRING Z (1 2 3,4 5 6)". MultiLineStringZ
            // relies on "LINESTRING Z" being twelve characters.
            string points = "LINESTRING Z (";
            for (var i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    points += string.Format("{0}", Points[0].ToString());
                }
                else
                {
                    points += string.Format(",{0}", Points[i]);
                }
            }
            points += ")";
            return points;
        }
    }

    /// <summary>
    /// LineStringM
    /// </summary>
    public class LineStringM : LineString
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public LineStringM(GeoPoint[] points) : base(points) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The inherited ToByte writes this code, and the non-empty constructor is the only
            // one.
            get { return WkbGeoType.WkbLineStringM; }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Same layout as LineStringZ but with the M tag, which is also twelve characters
            // before the space, as MultiLineStringM expects.
            string points = "LINESTRING M (";
            for (var i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    points += string.Format("{0}", Points[0].ToString());
                }
                else
                {
                    points += string.Format(",{0}", Points[i]);
                }
            }
            points += ")";
            return points;
        }
    }

    /// <summary>
    /// LineStringZM
    /// </summary>
    public class LineStringZM : LineString
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public LineStringZM(GeoPoint[] points) : base(points) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The inherited ToByte writes this code ahead of the count and points.
            get { return WkbGeoType.WkbLineStringZM; }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Points with all four parts give "LINESTRING ZM (1 2 3 4,5 6 7 8)". The tag
            // "LINESTRING ZM" is thirteen characters, matching MultiLineStringZM's Substring.
            string points = "LINESTRING ZM (";
            for (var i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    points += string.Format("{0}", Points[0].ToString());
                }
                else
                {
                    points += string.Format(",{0}", Points[i]);
                }
            }
            points += ")";
            return points;
        }
    }

    /// <summary>
    /// Polygon class
    /// </summary>
    public class Polygon : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The Z, M and ZM subclasses override this code and inherit ToByte.
            get { return WkbGeoType.WkbPolygon; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Polygon()
        {
            // Zero rings rather than null, so ToByte writes a count of 0 for an empty polygon.
            Rings = new LinearRing[0];
            IsEmpty = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rings"></param>
        public Polygon(LinearRing[] rings)
        {
            // The array is kept as passed, and IsEmpty is false even for a zero-length array.
            Rings = rings;
            IsEmpty = false;
        }

        /// <summary>
        /// Rings
        /// </summary>
        public LinearRing[] Rings { get; private set; }

        /// <summary>
        /// IsEmpty
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // One ring of (0 0), (1 0), (1 1), (0 0) gives "POLYGON ((0 0, 1 0, 1 1, 0 0))". Each
            // ring supplies its own parentheses and comma-space separators, while rings are joined
            // by a bare comma.
            if (!IsEmpty)
            {
                string ring = "POLYGON (";
                for (var i = 0; i < Rings.Length; i++)
                {
                    if (i == 0)
                    {
                        // A null ring formats as empty text: the first through ?., and later rings
                        // through string.Format's handling of a null argument.
                        ring += string.Format("{0}", Rings[0]?.ToString());
                    }
                    else
                    {
                        ring += string.Format(",{0}", Rings[i]);
                    }
                }
                ring += ")";
                return ring;
            }
            return "POLYGON EMPTY";
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // The record is byte 1, the Type code, the ring count, then each ring's count and
            // coordinates. Rings carry no byte-order or type header of their own.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Rings.Length)));
            for (int i = 0; i < Rings.Length; i++)
            {
                // One ring of four 2D points adds 4 + 64 = 68 bytes, so the whole polygon is 1 + 4
                // + 4 + 68 = 77 bytes.
                arr.AddRange(Rings[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// PolygonZ class
    /// </summary>
    public class PolygonZ : Polygon
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rings"></param>
        public PolygonZ(LinearRing[] rings) : base(rings) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // Only the non-empty constructor exists, and ToByte is inherited and writes this code.
            get { return WkbGeoType.WkbPolygonZ; }
        }

        /// <summary>
        /// ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Produces "POLYGON Z (" followed by the rings. MultiPolygonZ removes the
            // nine-character "POLYGON Z" tag.
            string ring = "POLYGON Z (";
            for (var i = 0; i < Rings.Length; i++)
            {
                if (i == 0)
                {
                    ring += string.Format("{0}", Rings[0]?.ToString());
                }
                else
                {
                    ring += string.Format(",{0}", Rings[i]);
                }
            }
            ring += ")";
            return ring;
        }
    }

    /// <summary>
    /// PolygonM class
    /// </summary>
    public class PolygonM : Polygon
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rings"></param>
        public PolygonM(LinearRing[] rings) : base(rings) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The inherited ToByte writes this code ahead of the ring count.
            get { return WkbGeoType.WkbPolygonM; }
        }

        /// <summary>
        /// ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The tag "POLYGON M" is nine characters, the length MultiPolygonM cuts off.
            string ring = "POLYGON M (";
            for (var i = 0; i < Rings.Length; i++)
            {
                if (i == 0)
                {
                    ring += string.Format("{0}", Rings[0]?.ToString());
                }
                else
                {
                    ring += string.Format(",{0}", Rings[i]);
                }
            }
            ring += ")";
            return ring;
        }
    }

    /// <summary>
    /// PolygonZM class
    /// </summary>
    public class PolygonZM : Polygon
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rings"></param>
        public PolygonZM(LinearRing[] rings) : base(rings) { }

        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The inherited ToByte writes this code, and there is no empty form.
            get { return WkbGeoType.WkbPolygonZM; }
        }

        /// <summary>
        /// ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The tag "POLYGON ZM" is ten characters, the length MultiPolygonZM cuts off.
            string ring = "POLYGON ZM (";
            for (var i = 0; i < Rings.Length; i++)
            {
                if (i == 0)
                {
                    ring += string.Format("{0}", Rings[0]?.ToString());
                }
                else
                {
                    ring += string.Format(",{0}", Rings[i]);
                }
            }
            ring += ")";
            return ring;
        }
    }

    /// <summary>
    /// MultiPoint class
    /// </summary>
    public class MultiPoint : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // The children are Point2D, so each child's ToByte writes its own full record with the
            // child's own code.
            get { return WkbGeoType.WkbMultiPoint; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MultiPoint()
        {
            Points = new Point2D[0];
            IsEmpty = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public MultiPoint(Point2D[] points)
        {
            // IsEmpty is false even for a zero-length array, in which case ToString gives
            // "MULTIPOINT ()".
            Points = points;
            IsEmpty = false;
        }

        /// <summary>
        /// Points
        /// </summary>
        public Point2D[] Points { get; private set; }

        /// <summary>
        /// IsEmpty
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// ToString() method 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Points (1, 2) and (3, 4) give "MULTIPOINT (1 2,3 4)": each child's text loses its
            // tag and parentheses.
            if (!IsEmpty)
            {
                string point = "MULTIPOINT (";
                for (var i = 0; i < Points.Length; i++)
                {
                    if (i == 0)
                    {
                        // Trace for "POINT (1 2)": Substring(5) leaves " (1 2)", Trim gives "(1
                        // 2)", and trimming the parentheses gives "1 2". An empty child, "POINT
                        // EMPTY", becomes "EMPTY".
                        point += string.Format("{0}", Points[0].ToString().Substring(5).Trim().Trim(new char[] { '(', ')' }));
                    }
                    else
                    {
                        point += string.Format(",{0}", Points[i].ToString().Substring(5).Trim().Trim(new char[] { '(', ')' }));
                    }
                }
                point += ")";
                return point;
            }
            return "MULTIPOINT EMPTY";
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Byte 1, the Type code, the point count, then each child's complete point record. Two
            // 2D points give 1 + 4 + 4 + 2 × 21 = 51 bytes.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Points.Length)));
            for (int i = 0; i < Points.Length; i++)
            {
                arr.AddRange(Points[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPointZ class
    /// </summary>
    public class MultiPointZ : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty constructor or IsEmpty here, so ToString always builds the
            // bracketed list.
            get { return WkbGeoType.WkbMultiPointZ; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public MultiPointZ(PointZ[] points)
        {
            // The array is kept as passed. A zero-length one yields "MULTIPOINT Z ()" and a count
            // of 0.
            this.Points = points;
        }

        /// <summary>
        /// Points
        /// </summary>
        public PointZ[] Points { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string point = "MULTIPOINT Z (";
            for (var i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    // Trace for "POINT Z (1 2 3)": Substring(7) leaves " (1 2 3)", the first Trim
                    // removes the space, and the second removes the parentheses, giving "1 2 3".
                    point += string.Format("{0}", Points[0].ToString().Substring(7).Trim().Trim(new char[] { '(', ')' }));
                }
                else
                {
                    // A single Trim over parentheses and space gives the same "1 2 3" as the
                    // two-step form above.
                    point += string.Format(",{0}", Points[i].ToString().Substring(7).Trim(new char[] { '(', ')', ' ' }));
                }
            }
            point += ")";
            return point;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Each PointZ writes its own record with the PointZ code. One point (1, 2, 3) gives 1
            // + 4 + 4 + (1 + 4 + 24) = 38 bytes.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Points.Length)));
            for (int i = 0; i < Points.Length; i++)
            {
                arr.AddRange(Points[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPointM class
    /// </summary>
    public class MultiPointM : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's own ToByte supplies the PointM code in its
            // nested record.
            get { return WkbGeoType.WkbMultiPointM; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public MultiPointM(PointM[] points)
        {
            this.Points = points;
        }

        /// <summary>
        /// Points
        /// </summary>
        public PointM[] Points { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string point = "MULTIPOINT M (";
            for (var i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    // Trace for "POINT M (1 2 5)": Substring(7) leaves " (1 2 5)", and trimming
                    // the space and parentheses leaves "1 2 5".
                    point += string.Format("{0}", Points[0].ToString().Substring(7).Trim().Trim(new char[] { '(', ')', ' ' }));
                }
                else
                {
                    point += string.Format(",{0}", Points[i].ToString().Substring(7).Trim(new char[] {'(', ')', ' '}));
                }
            }
            point += ")";
            return point;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Header, count, then each PointM's full record. A point with X, Y and M nests 1 + 4 +
            // 24 = 29 bytes.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Points.Length)));
            for (int i = 0; i < Points.Length; i++)
            {
                arr.AddRange(Points[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPointZM class
    /// </summary>
    public class MultiPointZM : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each nested record carries the PointZM code.
            get { return WkbGeoType.WkbMultiPointZM; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public MultiPointZM(PointZM[] points)
        {
            this.Points = points;
        }

        /// <summary>
        /// Points
        /// </summary>
        public PointZM[] Points { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string point = "MULTIPOINT ZM (";
            for (var i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    // Trace for "POINT ZM (1 2 3 4)": Substring(8) leaves " (1 2 3 4)", and
                    // trimming the parentheses and space leaves "1 2 3 4".
                    point += string.Format("{0}", Points[0].ToString().Substring(8).Trim(new char[] { '(', ')', ' ' }));
                }
                else
                {
                    point += string.Format(",{0}", Points[i].ToString().Substring(8).Trim(new char[] { '(', ')', ' ' }));
                }
            }
            point += ")";
            return point;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // A point with all four parts nests 1 + 4 + 32 = 37 bytes after the 9-byte header and
            // count.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Points.Length)));
            for (int i = 0; i < Points.Length; i++)
            {
                arr.AddRange(Points[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiLineString Class
    /// </summary>
    public class MultiLineString : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // Each child LineString writes its own full record, so a LineStringZ child carries its
            // own code inside this record.
            get { return WkbGeoType.WkbMultiLineString; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MultiLineString()
        {
            LineString = new LineString[0];
            IsEmpty = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lineString"></param>
        public MultiLineString(LineString[] lineString)
        {
            // IsEmpty is false even for a zero-length array, in which case ToString gives
            // "MULTILINESTRING ()".
            LineString = lineString;
            IsEmpty = false;
        }

        /// <summary>
        /// LineString
        /// </summary>
        public LineString[] LineString { get; private set; }

        /// <summary>
        /// IsEmpty
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lines (1 2, 3 4) and (5 6, 7 8) give "MULTILINESTRING ((1 2,3 4),(5 6,7 8))".
            if (!IsEmpty)
            {
                string line = "MULTILINESTRING (";
                for (var i = 0; i < LineString.Length; i++)
                {
                    if (i == 0)
                    {
                        // Substring(10) drops "LINESTRING" from "LINESTRING (1 2,3 4)", and Trim
                        // removes the space, keeping the parentheses. An empty child, "LINESTRING
                        // EMPTY", contributes "EMPTY".
                        line += string.Format("{0}", LineString[0].ToString().Substring(10).Trim());
                    }
                    else
                    {
                        line += string.Format(",{0}", LineString[i].ToString().Substring(10).Trim());
                    }
                }
                line += ")";
                return line;
            }
            return "MULTILINESTRING EMPTY";
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Byte 1, the Type code, the line count, then each child line's full record. One line
            // of two 2D points gives 9 + 41 = 50 bytes.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(LineString.Length)));
            for (int i = 0; i < LineString.Length; i++)
            {
                arr.AddRange(LineString[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiLineStringZ Class
    /// </summary>
    public class MultiLineStringZ : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's record carries the LineStringZ code.
            get { return WkbGeoType.WkbMultiLineStringZ; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lineString"></param>
        public MultiLineStringZ(LineStringZ[] lineString)
        {
            LineString = lineString;
        }

        /// <summary>
        /// LineString
        /// </summary>
        public LineStringZ[] LineString { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string line = "MULTILINESTRING Z (";
            for (var i = 0; i < LineString.Length; i++)
            {
                if (i == 0)
                {
                    // Substring(12) drops "LINESTRING Z" from the child's text, leaving "(1 2 3,4
                    // 5 6)" after Trim.
                    line += string.Format("{0}", LineString[0].ToString().Substring(12).Trim());
                }
                else
                {
                    line += string.Format(",{0}", LineString[i].ToString().Substring(12)).Trim();
                }
            }
            line += ")";
            return line;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // A line of two points with Z is 1 + 4 + 4 + 48 = 57 bytes, so one such child gives 66
            // bytes in total.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(LineString.Length)));
            for (int i = 0; i < LineString.Length; i++)
            {
                arr.AddRange(LineString[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiLineStringM Class
    /// </summary>
    public class MultiLineStringM : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's record carries the LineStringM code.
            get { return WkbGeoType.WkbMultiLineStringM; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lineString"></param>
        public MultiLineStringM(LineStringM[] lineString)
        {
            LineString = lineString;
        }

        /// <summary>
        /// LineString
        /// </summary>
        public LineStringM[] LineString { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string line = "MULTILINESTRING M (";
            for (var i = 0; i < LineString.Length; i++)
            {
                if (i == 0)
                {
                    // Substring(12) drops "LINESTRING M", which is the same length as the Z tag.
                    line += string.Format("{0}", LineString[0].ToString().Substring(12).Trim());
                }
                else
                {
                    line += string.Format(",{0}", LineString[i].ToString().Substring(12)).Trim();
                }
            }
            line += ")";
            return line;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Header and line count, then each LineStringM's full record.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(LineString.Length)));
            for (int i = 0; i < LineString.Length; i++)
            {
                arr.AddRange(LineString[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiLineStringZM Class
    /// </summary>
    public class MultiLineStringZM : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's record carries the LineStringZM code.
            get { return WkbGeoType.WkbMultiLineStringZM; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lineString"></param>
        public MultiLineStringZM(LineStringZM[] lineString)
        {
            LineString = lineString;
        }

        /// <summary>
        /// LineString
        /// </summary>
        public LineStringZM[] LineString { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string line = "MULTILINESTRING ZM (";
            for (var i = 0; i < LineString.Length; i++)
            {
                if (i == 0)
                {
                    // Substring(13) drops "LINESTRING ZM", which is one character longer than the
                    // Z and M tags.
                    line += string.Format("{0}", LineString[0].ToString().Substring(13).Trim());
                }
                else
                {
                    line += string.Format(",{0}", LineString[i].ToString().Substring(13).Trim());
                }
            }
            line += ")";
            return line;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Each child line record holds 32 bytes per point after its own 9-byte header and
            // count.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(LineString.Length)));
            for (int i = 0; i < LineString.Length; i++)
            {
                arr.AddRange(LineString[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPolygon Class
    /// </summary>
    public class MultiPolygon : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // Each child Polygon writes its own full record, rings included.
            get { return WkbGeoType.WkbMultiPolygon; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MultiPolygon()
        {
            Polygons = new Polygon[0];
            IsEmpty = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="polygons"></param>
        public MultiPolygon(Polygon[] polygons)
        {
            // IsEmpty is false even for a zero-length array, in which case ToString gives
            // "MULTIPOLYGON ()".
            Polygons = polygons;
            IsEmpty = false;
        }

        /// <summary>
        /// Polygons
        /// </summary>
        public Polygon[] Polygons { get; private set; }

        /// <summary>
        /// IsEmpty
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // One square polygon gives "MULTIPOLYGON (((0 0, 1 0, 1 1, 0 0)))", with the child
            // keeping its own ring brackets.
            if (!IsEmpty)
            {
                string poly = "MULTIPOLYGON (";
                for (var i = 0; i < Polygons.Length; i++)
                {
                    if (i == 0)
                    {
                        // Substring(7) drops "POLYGON", and Trim removes the space before the
                        // child's outer parenthesis. An empty child, "POLYGON EMPTY", contributes
                        // "EMPTY".
                        poly += string.Format("{0}", Polygons[0].ToString().Substring(7).Trim());
                    }
                    else
                    {
                        poly += string.Format(",{0}", Polygons[i].ToString().Substring(7)).Trim();
                    }
                }
                poly += ")";
                return poly;
            }
            return "MULTIPOLYGON EMPTY";
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Byte 1, the Type code, the polygon count, then each polygon's record. One 77-byte
            // square gives 9 + 77 = 86 bytes.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Polygons.Length)));
            for (int i = 0; i < Polygons.Length; i++)
            {
                arr.AddRange(Polygons[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPolygonZ Class
    /// </summary>
    public class MultiPolygonZ : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's record carries the PolygonZ code.
            get { return WkbGeoType.WkbMultiPolygonZ; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="polygons"></param>
        public MultiPolygonZ(PolygonZ[] polygons)
        {
            Polygons = polygons;
        }

        /// <summary>
        /// Polygons
        /// </summary>
        public PolygonZ[] Polygons { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string poly = "MULTIPOLYGON Z (";
            for (var i = 0; i < Polygons.Length; i++)
            {
                if (i == 0)
                {
                    // Substring(9) drops "POLYGON Z" from the child's text.
                    poly += string.Format("{0}", Polygons[0].ToString().Substring(9).Trim());
                }
                else
                {
                    poly += string.Format(",{0}", Polygons[i].ToString().Substring(9)).Trim();
                }
            }
            poly += ")";
            return poly;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Header and polygon count, then each PolygonZ record with its rings.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Polygons.Length)));
            for (int i = 0; i < Polygons.Length; i++)
            {
                arr.AddRange(Polygons[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPolygonM class
    /// </summary>
    public class MultiPolygonM : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's record carries the PolygonM code.
            get { return WkbGeoType.WkbMultiPolygonM; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="polygons"></param>
        public MultiPolygonM(PolygonM[] polygons)
        {
            Polygons = polygons;
        }

        /// <summary>
        /// Polygons
        /// </summary>
        public PolygonM[] Polygons { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string poly = "MULTIPOLYGON M (";
            for (var i = 0; i < Polygons.Length; i++)
            {
                if (i == 0)
                {
                    // Substring(9) drops "POLYGON M", which is the same length as the Z tag.
                    poly += string.Format("{0}", Polygons[0].ToString().Substring(9).Trim());
                }
                else
                {
                    poly += string.Format(",{0}", Polygons[i].ToString().Substring(9)).Trim();
                }
            }
            poly += ")";
            return poly;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Header and polygon count, then each PolygonM record with its rings.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Polygons.Length)));
            for (int i = 0; i < Polygons.Length; i++)
            {
                arr.AddRange(Polygons[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }

    /// <summary>
    /// MultiPolygonZM class
    /// </summary>
    public class MultiPolygonZM : Geometry
    {
        ///<inheritdoc/>
        public override WkbGeoType Type
        {
            // There is no empty form, and each child's record carries the PolygonZM code.
            get { return WkbGeoType.WkbMultiPolygonZM; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="polygons"></param>
        public MultiPolygonZM(PolygonZM[] polygons)
        {
            Polygons = polygons;
        }

        /// <summary>
        /// Polygons
        /// </summary>
        public PolygonZM[] Polygons { get; private set; }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string poly = "MULTIPOLYGON ZM (";
            for (var i = 0; i < Polygons.Length; i++)
            {
                if (i == 0)
                {
                    // Substring(10) drops "POLYGON ZM", which is one character longer than the Z
                    // and M tags.
                    poly += string.Format("{0}", Polygons[0].ToString().Substring(10).Trim());
                }
                else
                {
                    poly += string.Format(",{0}", Polygons[i].ToString().Substring(10)).Trim();
                }
            }
            poly += ")";
            return poly;
        }

        ///<inheritdoc/>
        public override byte[] ToByte()
        {
            // Header and polygon count, then each PolygonZM record with its rings.
            var arr = new ArrayList();
            arr.AddRange(new byte[] { 1 });
            arr.AddRange(BitConverter.GetBytes((uint)(Type)));
            arr.AddRange(BitConverter.GetBytes((uint)(Polygons.Length)));
            for (int i = 0; i < Polygons.Length; i++)
            {
                arr.AddRange(Polygons[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }
}
