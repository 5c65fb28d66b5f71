/*
 * Converts geometry objects from two encodings: Well-Known Text strings and little-endian
 * Well-Known Binary byte arrays. It also bridges to a variant with a 4-byte SRID prefix. Each text
 * parser lowercases its input, strips the keyword and outer parentheses, splits the rest with
 * commas or regexes, and passes each coordinate string to a ParseGeoPoint helper that expects two,
 * three or four numbers. The multi-geometry parsers rebuild single-geometry text for each member
 * and reuse the single parsers. Each binary decoder checks the order flag and type code, reads
 * counts and doubles, and advances a position passed by ref, so nested decoders resume where the
 * previous one stopped. ParseWkt and DecodeWkb pick the right parser or decoder from the keyword
 * or type code.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Obnevio.RepositoryAccess.Spatial
{
    /// <summary>
    /// Static Class that converts Geomertries to several formats
    /// </summary>
    public static class GeoConverter
    {
        #region Helper Functions

        /// <summary>
        /// Turns one coordinate pair, already stripped of keywords and parentheses, into a 2D
        /// GeoPoint; the 2D text parsers send their coordinates through here.
        /// </summary>
        private static GeoPoint ParseGeoPoint(string wkt)
        {
            // The length test runs on untrimmed text, so it only rejects null and one-character
            // input; whitespace-only text passes here and then fails the token count below.
            if (wkt == null || wkt.Length < 2)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();
            // The pattern splits on runs of spaces only, so "1.5   2" yields two tokens; a tab or
            // newline between numbers is not a separator and leaves a single token, which fails
            // the count check.
            string delims = @" +";
            // Because the text was trimmed first, the split produces no empty leading or trailing
            // token; whitespace-only input becomes one empty token.
            string[] tokens = Regex.Split(wkt, delims);

            // Exactly two tokens are required, so "1 2 3" is rejected here; three- and four-value
            // coordinates have their own helpers below.
            if (tokens.Length != 2)
                throw new Exception("Invalid Well-Known Text");

            return new GeoPoint(Convert.ToDouble(tokens[0], CultureInfo.InvariantCulture), Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Three-token counterpart used by the PointZ, LineStringZ and PolygonZ parsers; the third
        /// number becomes Z.
        /// </summary>
        private static GeoPoint ParseGeoPointZ(string wkt)
        {
            // Same untrimmed length pre-check as the 2D helper, with a floor of three characters.
            if (wkt == null || wkt.Length < 3)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();
            string delims = @" +";
            string[] tokens = Regex.Split(wkt, delims);

            // Anything but exactly three space-separated numbers is rejected, so 2D or ZM
            // coordinates cannot slip into a Z geometry.
            if (tokens.Length != 3)
                throw new Exception("Invalid Well - Known Text");

            // "1 2 3" gives X=1, Y=2, Z=3, with Z passed as the third constructor argument.
            return new GeoPoint(Convert.ToDouble(tokens[0], CultureInfo.InvariantCulture), Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture), Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Also takes three tokens, but the third is stored as the measure M, not as an elevation.
        /// </summary>
        private static GeoPoint ParseGeoPointM(string wkt)
        {
            if (wkt == null || wkt.Length < 3)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();
            string delims = @" +";
            string[] tokens = Regex.Split(wkt, delims);

            // Three tokens are required, the same count as for Z; only the constructor call below
            // tells the two apart.
            if (tokens.Length != 3)
                throw new Exception("Invalid Well - Known Text");

            // Null in the third slot leaves Z unset and puts the third number in the fourth slot,
            // so "1 2 7" gives X=1, Y=2, M=7.
            return new GeoPoint(Convert.ToDouble(tokens[0], CultureInfo.InvariantCulture), Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture), null, Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture));
        }
        
        /// <summary>
        /// Four-token helper for ZM coordinates, read in the order X Y Z M, as in "1 2 3 4".
        /// </summary>
        private static GeoPoint ParseGeoPointZM(string wkt)
        {
            if (wkt == null || wkt.Length < 4)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();
            string delims = @" +";
            string[] tokens = Regex.Split(wkt, delims);

            // Exactly four numbers are needed; three-value text fails here instead of being read
            // as Z or M.
            if (tokens.Length != 4)
                throw new Exception("Invalid Well - Known Text");

            // Tokens map positionally to X, Y, Z and M; all four are parsed with the invariant
            // culture.
            return new GeoPoint(Convert.ToDouble(tokens[0], CultureInfo.InvariantCulture),
                            Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture),
                            Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture),
                            Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Parses the inside of one ring, "x y, x y, ...", after the caller has removed its
        /// parentheses; ParsePolygon calls it once for each ring it splits off.
        /// </summary>
        private static LinearRing ParseLinearRingNoBlacket(string wkt)
        {
            if (wkt == null || wkt.Length < 2)
                throw new Exception("Invalid Well-Known Text");
            // Trimming here only removes spaces at the ends of the whole ring; the spaces around
            // each point are removed later in ParseGeoPoint.
            wkt = wkt.Trim();

            // RemoveEmptyEntries drops the empty pieces left by doubled or trailing commas, so "0
            // 0,,1 1," gives two points, not an empty one that would fail parsing.
            string[] pts = wkt.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);

            // Points keep their text order, and however many the text holds are passed to
            // LinearRing unchanged.
            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                gpPts[i] = ParseGeoPoint(pts[i]);
            }

            return new LinearRing(gpPts);
        }

        /// <summary>
        /// Z ring variant for ParsePolygonZ: the same comma split, but each point must carry
        /// exactly three numbers.
        /// </summary>
        private static LinearRing ParseLinearRingNoBlacketZ(string wkt)
        {
            if (wkt == null || wkt.Length < 2)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                gpPts[i] = ParseGeoPointZ(pts[i]);
            }

            return new LinearRing(gpPts);
        }

        /// <summary>
        /// M ring variant for ParsePolygonM: each point's third number becomes the measure.
        /// </summary>
        private static LinearRing ParseLinearRingNoBlacketM(string wkt)
        {
            if (wkt == null || wkt.Length < 2)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                gpPts[i] = ParseGeoPointM(pts[i]);
            }

            return new LinearRing(gpPts);
        }

        /// <summary>
        /// ZM ring variant for ParsePolygonZM: each point must carry four numbers, X Y Z M.
        /// </summary>
        private static LinearRing ParseLinearRingNoBlacketZM(string wkt)
        {
            if (wkt == null || wkt.Length < 2)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                gpPts[i] = ParseGeoPointZM(pts[i]);
            }

            return new LinearRing(gpPts);
        }

        /// <summary>
        /// Guards array allocation in the binary decoders. A count read from the bytes is accepted
        /// only if that many elements of elementSize bytes could still fit between pos and the end
        /// of the array.
        /// </summary>
        private static void CheckElementCount(byte[] wkb, int pos, uint count, int elementSize)
        {
            // Dividing the remaining length, not multiplying count by size, keeps huge counts from
            // overflowing uint. Example: a 100-byte array at pos 9 with count 6 and size 16 gives
            // (100-9)/16 = 5, and 6 > 5 throws. Each caller reads the count just before advancing,
            // so pos is at most wkb.Length and the subtraction is not negative.
            if (count > (uint)(wkb.Length - pos) / (uint)elementSize)
                throw new Exception("Invalid Well-Known Binary");
        }

        /// <summary>
        /// Takes a ring still wrapped in parentheses, "(x y, ...)", checks both ends, strips them
        /// and passes the bare list to ParseLinearRingNoBlacket.
        /// </summary>
        private static LinearRing ParseLinearRing(string wkt)
        {
            if (wkt == null || wkt.Length < 2)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");
            // Trim with a character set removes every leading and trailing parenthesis, not just
            // one pair, so "((0 0,1 1))" also reduces to the bare list.
            wkt = wkt.Trim(new char[] { '(', ')' });

            return ParseLinearRingNoBlacket(wkt);
        }
        #endregion


        #region 2D
        /// <summary>
        /// Decodes Point2D from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>Point2D instance</returns>
        public static Point2D DecodePoint2D(byte[] wkb, ref int pos)
        {
            // Byte 0 is the byte-order flag, where 1 means little-endian; only that value is
            // accepted, so a big-endian point fails before anything else is read.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            // The four bytes after the flag hold the type code, and 1 is a 2D point. DecodeWkb has
            // already dispatched on this value, but the check also covers direct calls and points
            // embedded in DecodeMultiPoint.
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1u)
                throw new Exception("Invalid object type");
            // Skips the flag and type code (1 + 4 bytes) to reach the coordinates.
            pos += 5;
            // X and Y are consecutive 8-byte doubles, at offsets 0 and 8 from the coordinate
            // start.
            GeoPoint gp = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8));
            // pos now sits just past the 21-byte point (5 header bytes and 16 coordinate bytes),
            // so DecodeMultiPoint can read the next point at once.
            pos += 16;
            return new Point2D(gp);
        }

        /// <summary>
        /// parses Point2D object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>Point2D instance</returns>
        public static Point2D ParsePoint2D(string wkt)
        {
            // Input shorter than 8 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 8)
                throw new Exception("Invalid Well-Known Text");
            // Lowercasing makes the keyword match case-insensitive here, so "POINT", "Point" and
            // "point" all pass; ParseWkt, in contrast, dispatches only on uppercase prefixes.
            wkt = wkt.Trim().ToLower();

            // "point z (1 2 3)" also starts with "point", but the parenthesis check below then
            // fails because the remainder starts with "z"; dimensioned text has to go to the Z, M
            // or ZM parser instead.
            if (!wkt.StartsWith("point"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the five-character keyword; the Trim lets "point (1 2)" and "point(1 2)"
            // both through.
            wkt = wkt.Substring(5).Trim();

            // "point empty" gives a point from the parameterless constructor. Only the 2D parsers
            // in this class accept EMPTY; the Z, M and ZM ones require parentheses.
            if (wkt == "empty")
                return new Point2D();

            // Both ends must be parentheses, so trailing text after the closing parenthesis is
            // rejected.
            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Example: "point (1.5 2)" becomes "(1.5 2)" after the keyword is removed, then "1.5
            // 2", and ParseGeoPoint returns X=1.5, Y=2.
            wkt = wkt.Trim(new char[] { '(', ')' });
            return new Point2D(ParseGeoPoint(wkt));
        }
        #endregion

        #region Z
        /// <summary>
        /// Decodes PointZ from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>PointZ instance</returns>
        public static PointZ DecodePointZ(byte[] wkb, ref int pos)
        {
            // Same header as the 2D point, but the type code is 1001: in the ISO WKB numbering, Z
            // types add 1000 to the base code.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1001u)
                throw new Exception("Invalid object type");
            pos += 5;
            // Three doubles, X, Y and Z, at offsets 0, 8 and 16 from the coordinate start.
            GeoPoint gp = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8), BitConverter.ToDouble(wkb, pos + 16));
            // pos ends 29 bytes after the point's start (5 header bytes and 24 coordinate bytes);
            // 29 is also the minimum element size in DecodeMultiPointZ.
            pos += 24;
            return new PointZ(gp);
        }

        /// <summary>
        /// parses PointZ object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>PointZ instance</returns>
        public static PointZ ParsePointZ(string wkt)
        {
            // Input shorter than 10 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 10)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Exactly one space must separate "point" from "z", so "pointz(1 2 3)" and "point  z
            // (1 2 3)" are rejected.
            if (!wkt.StartsWith("point z"))
                throw new Exception("Invalid Well-Known Text Input");

            // The seven characters cover "point z". For "point zm (...)", the remainder would
            // start with "m" and fail the next check, which is why ParseWkt tests for ZM first.
            wkt = wkt.Substring(7).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });
            // The coordinates go through ParseGeoPointZ, which requires exactly three numbers.
            return new PointZ(ParseGeoPointZ(wkt));
        }
        #endregion

        #region M
        /// <summary>
        /// Decodes PointM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>PointM instance</returns>
        public static PointM DecodePointM(byte[] wkb, ref int pos)
        {
            // Type 2001 is a point with a measure (the base code plus 2000).
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2001u)
                throw new Exception("Invalid object type");
            pos += 5;
            // The third double is read as M, and Z is passed as null so the measure is not taken
            // for an elevation.
            GeoPoint gp = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8), null, BitConverter.ToDouble(wkb, pos + 16));
            // 24 coordinate bytes, so 29 bytes per point in total, the same as a Z point.
            pos += 24;
            return new PointM(gp);
        }
        
        /// <summary>
        /// parses PointM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>PointM instance</returns>
        public static PointM ParsePointM(string wkt)
        {
            // Input shorter than 10 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 10)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Matches "point m" with exactly one space; the lowercased keyword comes from the
            // ToLower above.
            if (!wkt.StartsWith("point m"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the seven characters of "point m", leaving the parenthesised coordinates.
            wkt = wkt.Substring(7).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });
            // Three numbers are expected, and the third becomes M through ParseGeoPointM.
            return new PointM(ParseGeoPointM(wkt));
        }
        #endregion

        #region ZM
        /// <summary>
        /// Decodes PointZM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>PointZM instance</returns>
        public static PointZM DecodePointZM(byte[] wkb, ref int pos)
        {
            // Type 3001 is a point with both Z and M.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3001u)
                throw new Exception("Invalid object type");
            pos += 5;
            // Four doubles in the order X, Y, Z, M, at offsets 0, 8, 16 and 24.
            GeoPoint gp = new GeoPoint(
                BitConverter.ToDouble(wkb, pos),
                BitConverter.ToDouble(wkb, pos + 8),
                BitConverter.ToDouble(wkb, pos + 16),
                BitConverter.ToDouble(wkb, pos + 24)
            );

            // 32 coordinate bytes, so 37 bytes per point in total; 37 is the minimum element size
            // in DecodeMultiPointZM.
            pos += 32;
            return new PointZM(gp);
        }
        
        /// <summary>
        /// parses PointZM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>PointZM instance</returns>
        public static PointZM ParsePointZM(string wkt)
        {
            // Input shorter than 11 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 11)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // The "point zm" prefix also rules out "point z" and "point m" text, which lack the
            // second letter.
            if (!wkt.StartsWith("point zm"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the eight characters of "point zm".
            wkt = wkt.Substring(8).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });
            // Four numbers are required, read in the order X Y Z M.
            return new PointZM(ParseGeoPointZM(wkt));
        }
        #endregion

        #region LineString
        /// <summary>
        /// Decodes LineString from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>LineString instance</returns>
        public static LineString DecodeLineString(byte[] wkb, ref int pos)
        {
            // Type 2. The header is the flag, the type code and a uint32 point count, 9 bytes in
            // all, followed by the vertices as bare doubles with no header for each point.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2u)
                throw new Exception("Invalid object type");
            // The count is read at pos + 5, before pos moves, so it sits right after the type
            // code.
            uint dataNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // Each 2D vertex is 16 bytes. Example: a 41-byte array leaves 32 bytes after the
            // 9-byte header, which allows a count of 2 but not 3; the check runs before the array
            // is allocated.
            CheckElementCount(wkb, pos, dataNum, 16);

            // A zero count gives an empty LineString from the parameterless constructor; pos has
            // already moved past the header, so a caller decoding several members continues
            // correctly.
            if (dataNum == 0)
                return new LineString();

            GeoPoint[] pts = new GeoPoint[dataNum];
            // The loop index is an int compared with the uint count; CheckElementCount has already
            // limited the count to what the array can hold.
            for (int i = 0; i < dataNum; i++)
            {
                pts[i] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8));
                // pos moves forward 16 bytes per vertex, so after the loop it sits right after
                // this linestring; DecodeMultiLineString relies on that to find the next member.
                pos += 16;
            }
            return new LineString(pts);
        }
        
        /// <summary>
        /// parses LineString object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>LineString instance</returns>
        public static LineString ParseLineString(string wkt)
        {
            // Input shorter than 8 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 8)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("linestring"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the ten characters of "linestring".
            wkt = wkt.Substring(10).Trim();

            // "linestring empty" gives an empty LineString.
            if (wkt == "empty")
                return new LineString();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Strips every outer parenthesis, leaving only the comma-separated point list.
            wkt = wkt.Trim(new char[] { '(', ')' });

            // Example: "linestring(0 0, 1 1,2 2)" reduces to "0 0, 1 1,2 2" and splits into three
            // pieces; the leading space in " 1 1" is trimmed inside ParseGeoPoint.
            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                gpPts[i] = ParseGeoPoint(pts[i]);
            }

            return new LineString(gpPts);
        }
        #endregion

        #region LineStringZ
        /// <summary>
        /// Decodes LineStringZ from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>LineStringZ instance</returns>
        public static LineStringZ DecodeLineStringZ(byte[] wkb, ref int pos)
        {
            // Type 1002. The layout matches the 2D linestring, but each vertex carries a third
            // double.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1002u)
                throw new Exception("Invalid object type");
            uint dataNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // Each Z vertex takes 24 bytes, so the count is checked against the remaining bytes
            // divided by 24.
            CheckElementCount(wkb, pos, dataNum, 24);

            // There is no separate empty branch: a count of 0 gives a zero-length array, which is
            // passed to the LineStringZ constructor.
            GeoPoint[] pts = new GeoPoint[dataNum];
            for (int i = 0; i < dataNum; i++)
            {
                pts[i] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8),
                    BitConverter.ToDouble(wkb, pos + 16));
                // Advances 24 bytes per vertex, leaving pos right after the linestring.
                pos += 24;
            }
            return new LineStringZ(pts);
        }

        /// <summary>
        /// parses LineStringZ object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>LineStringZ instance</returns>
        public static LineStringZ ParseLineStringZ(string wkt)
        {
            // Input shorter than 10 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 10)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // "linestring zm" text also passes this prefix test and then fails the parenthesis
            // check, because the remainder starts with "m".
            if (!wkt.StartsWith("linestring z"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the twelve characters of "linestring z".
            wkt = wkt.Substring(12).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            // Empty pieces from stray commas are dropped before the points are parsed.
            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // Each point must carry exactly three numbers.
                gpPts[i] = ParseGeoPointZ(pts[i]);
            }

            return new LineStringZ(gpPts);
        }
        #endregion

        #region LineStringM
        /// <summary>
        /// Decodes LineStringM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>LineStringM instance</returns>
        public static LineStringM DecodeLineStringM(byte[] wkb, ref int pos)
        {
            // Type 2002. Each vertex is X, Y, M, 24 bytes in all.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2002u)
                throw new Exception("Invalid object type");
            uint dataNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // Same 24-byte element size as the Z variant, since only the meaning of the third
            // double differs.
            CheckElementCount(wkb, pos, dataNum, 24);

            GeoPoint[] pts = new GeoPoint[dataNum];
            for (int i = 0; i < dataNum; i++)
            {
                // The third double goes to the M slot, with Z left null.
                pts[i] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8),
                    null, BitConverter.ToDouble(wkb, pos + 16));
                pos += 24;
            }
            return new LineStringM(pts);
        }
        
        /// <summary>
        /// parses LineStringM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>LineStringM instance</returns>
        public static LineStringM ParseLineStringM(string wkt)
        {
            // Input shorter than 10 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 10)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Requires "linestring m" with exactly one space.
            if (!wkt.StartsWith("linestring m"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the twelve characters of "linestring m".
            wkt = wkt.Substring(12).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // The third number of each point becomes M through ParseGeoPointM.
                gpPts[i] = ParseGeoPointM(pts[i]);
            }

            return new LineStringM(gpPts);
        }
        #endregion

        #region LineStringZM
        /// <summary>
        /// Decodes LineStringZM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>LineStringZM instance</returns>
        public static LineStringZM DecodeLineStringZM(byte[] wkb, ref int pos)
        {
            // Type 3002. Each vertex is four doubles, 32 bytes.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3002u)
                throw new Exception("Invalid object type");
            uint dataNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // The count is checked against the remaining bytes divided by 32.
            CheckElementCount(wkb, pos, dataNum, 32);

            GeoPoint[] pts = new GeoPoint[dataNum];
            for (int i = 0; i < dataNum; i++)
            {
                pts[i] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8),
                    BitConverter.ToDouble(wkb, pos + 16), BitConverter.ToDouble(wkb, pos + 24));
                // Advances 32 bytes per vertex.
                pos += 32;
            }
            return new LineStringZM(pts);
        }
        
        /// <summary>
        /// parses LineStringZM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>LineStringZM instance</returns>
        public static LineStringZM ParseLineStringZM(string wkt)
        {
            // Input shorter than 11 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 11)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // The "linestring zm" prefix leaves the parenthesised list after thirteen characters.
            if (!wkt.StartsWith("linestring zm"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Substring(13).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            GeoPoint[] gpPts = new GeoPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // Each point must carry exactly four numbers.
                gpPts[i] = ParseGeoPointZM(pts[i]);
            }

            return new LineStringZM(gpPts);
        }
        #endregion

        #region Polygon
        /// <summary>
        /// Decodes Polygon from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>Polygon instance</returns>
        public static Polygon DecodePolygon(byte[] wkb, ref int pos)
        {
            // Type 3. A uint32 ring count follows the type code; each ring is its own uint32 point
            // count and that many 16-byte vertices, with no header for each ring.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3u)
                throw new Exception("Invalid object type");
            uint ringNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;

            // Zero rings gives an empty Polygon, and the count check below runs only when there
            // are rings.
            if (ringNum == 0)
                return new Polygon();

            // Each ring needs at least its 4-byte point count, so the ring count cannot exceed the
            // remaining bytes divided by 4; for example, 20 bytes after the header allow at most 5
            // rings.
            CheckElementCount(wkb, pos, ringNum, 4);
            LinearRing[] rings = new LinearRing[ringNum];
            for (int i = 0; i < ringNum; i++)
            {
                // The point count is read at the current pos, not at a fixed offset, because the
                // rings before it vary in length.
                uint pointNum = BitConverter.ToUInt32(wkb, pos);
                pos += 4;
                // Each ring's vertices are checked against the bytes left after its own count.
                CheckElementCount(wkb, pos, pointNum, 16);
                GeoPoint[] pts = new GeoPoint[pointNum];
                for (int j = 0; j < pointNum; j++)
                {
                    pts[j] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8));
                    pos += 16;
                }
                // Rings are stored in the order they appear in the bytes.
                rings[i] = new LinearRing(pts);
            }
            return new Polygon(rings);
        }
        
        /// <summary>
        /// parses Polygon object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>Polygon instance</returns>
        public static Polygon ParsePolygon(string wkt)
        {
            // Input shorter than 10 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 10)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("polygon"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the seven characters of "polygon".
            wkt = wkt.Substring(7).Trim();

            // "polygon empty" gives an empty Polygon.
            if (wkt == "empty")
                return new Polygon();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Trimming spaces as well as parentheses removes the outer "((" and "))" even with
            // spaces between them, so "( (0 0,1 0,1 1,0 0) )" reduces to "0 0,1 0,1 1,0 0".
            wkt = wkt.Trim(new char[] { ' ', '(', ')' });

            // The pattern matches a closing parenthesis, a comma and an opening parenthesis, with
            // optional spaces between them, which is the boundary between two rings.
            string delims = @"\) *, *\(";
            // Example: "polygon((0 0,4 0,4 4,0 0),(1 1,2 1,2 2,1 1))" trims to "0 0,4 0,4 4,0
            // 0),(1 1,2 1,2 2,1 1" and splits into two ring strings.
            string[] rings = Regex.Split(wkt, delims);

            LinearRing[] plgRings = new LinearRing[rings.Length];
            // Each ring string is a bare point list with no parentheses, which is the form
            // ParseLinearRingNoBlacket expects.
            for (int i = 0; i < rings.Length; i++)
                plgRings[i] = ParseLinearRingNoBlacket(rings[i]);

            return new Polygon(plgRings);
        }
        #endregion

        #region PolygonZ
        /// <summary>
        /// Decodes PolygonZ from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>PolygonZ instance</returns>
        public static PolygonZ DecodePolygonZ(byte[] wkb, ref int pos)
        {
            // Type 1003. The layout matches the 2D polygon, with 24-byte vertices.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1003u)
                throw new Exception("Invalid object type");
            uint ringNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;

            // There is no zero-ring shortcut here: a count of 0 passes the check and gives a
            // zero-length ring array.
            CheckElementCount(wkb, pos, ringNum, 4);
            LinearRing[] rings = new LinearRing[ringNum];
            for (int i = 0; i < ringNum; i++)
            {
                // Each ring's point count is read where the previous ring ended.
                uint pointNum = BitConverter.ToUInt32(wkb, pos);
                pos += 4;
                // Vertices are checked at 24 bytes each.
                CheckElementCount(wkb, pos, pointNum, 24);
                GeoPoint[] pts = new GeoPoint[pointNum];
                for (int j = 0; j < pointNum; j++)
                {
                    pts[j] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8),
                        BitConverter.ToDouble(wkb, pos + 16));
                    pos += 24;
                }
                rings[i] = new LinearRing(pts);
            }
            return new PolygonZ(rings);
        }
        
        /// <summary>
        /// parses PolygonZ object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>PolygonZ instance</returns>
        public static PolygonZ ParsePolygonZ(string wkt)
        {
            // Input shorter than 12 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 12)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // "polygon zm" text also matches this prefix and then fails the parenthesis check,
            // because the remainder starts with "m".
            if (!wkt.StartsWith("polygon z"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the nine characters of "polygon z".
            wkt = wkt.Substring(9).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Strips the outer parentheses and spaces, as the 2D parser does, before the ring
            // split.
            wkt = wkt.Trim(new char[] { ' ', '(', ')' });

            string delims = @"\) *, *\(";
            string[] rings = Regex.Split(wkt, delims);

            LinearRing[] plgRings = new LinearRing[rings.Length];
            // Each ring's points must carry exactly three numbers.
            for (int i = 0; i < rings.Length; i++)
                plgRings[i] = ParseLinearRingNoBlacketZ(rings[i]);

            return new PolygonZ(plgRings);
        }
        #endregion

        #region PolygonM
        /// <summary>
        /// Decodes PolygonM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>PolygonM instance</returns>
        public static PolygonM DecodePolygonM(byte[] wkb, ref int pos)
        {
            // Type 2003. Rings of X, Y, M vertices, 24 bytes each.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2003u)
                throw new Exception("Invalid object type");
            uint ringNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;

            CheckElementCount(wkb, pos, ringNum, 4);
            LinearRing[] rings = new LinearRing[ringNum];
            for (int i = 0; i < ringNum; i++)
            {
                uint pointNum = BitConverter.ToUInt32(wkb, pos);
                pos += 4;
                // Vertices are checked at 24 bytes each.
                CheckElementCount(wkb, pos, pointNum, 24);
                GeoPoint[] pts = new GeoPoint[pointNum];
                for (int j = 0; j < pointNum; j++)
                {
                    // The third double goes to the M slot, with Z left null.
                    pts[j] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8),
                        null, BitConverter.ToDouble(wkb, pos + 16));
                    pos += 24;
                }
                rings[i] = new LinearRing(pts);
            }
            return new PolygonM(rings);
        }
        
        /// <summary>
        /// parses PolygonM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>PolygonM instance</returns>
        public static PolygonM ParsePolygonM(string wkt)
        {
            // Input shorter than 12 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 12)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Requires "polygon m" with exactly one space.
            if (!wkt.StartsWith("polygon m"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the nine characters of "polygon m".
            wkt = wkt.Substring(9).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { ' ', '(', ')' });

            string delims = @"\) *, *\(";
            string[] rings = Regex.Split(wkt, delims);

            LinearRing[] plgRings = new LinearRing[rings.Length];
            // Ring points are parsed with ParseGeoPointM, so the third number is a measure.
            for (int i = 0; i < rings.Length; i++)
                plgRings[i] = ParseLinearRingNoBlacketM(rings[i]);

            return new PolygonM(plgRings);
        }
        #endregion

        #region PolygonZM
        /// <summary>
        /// Decodes PolygonZM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>PolygonZM instance</returns>
        public static PolygonZM DecodePolygonZM(byte[] wkb, ref int pos)
        {
            // Type 3003. Rings of four-double vertices, 32 bytes each.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3003u)
                throw new Exception("Invalid object type");
            uint ringNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;

            CheckElementCount(wkb, pos, ringNum, 4);
            LinearRing[] rings = new LinearRing[ringNum];
            for (int i = 0; i < ringNum; i++)
            {
                uint pointNum = BitConverter.ToUInt32(wkb, pos);
                pos += 4;
                // Vertices are checked at 32 bytes each.
                CheckElementCount(wkb, pos, pointNum, 32);
                GeoPoint[] pts = new GeoPoint[pointNum];
                for (int j = 0; j < pointNum; j++)
                {
                    // Doubles are read in the order X, Y, Z, M.
                    pts[j] = new GeoPoint(BitConverter.ToDouble(wkb, pos), BitConverter.ToDouble(wkb, pos + 8),
                        BitConverter.ToDouble(wkb, pos + 16), BitConverter.ToDouble(wkb, pos + 24));
                    pos += 32;
                }
                rings[i] = new LinearRing(pts);
            }
            return new PolygonZM(rings);
        }
        
        /// <summary>
        /// parses PolygonZM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>PolygonZM instance</returns>
        public static PolygonZM ParsePolygonZM(string wkt)
        {
            // Input shorter than 13 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 13)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Removing the "polygon zm" prefix takes ten characters.
            if (!wkt.StartsWith("polygon zm"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Substring(10).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { ' ', '(', ')' });

            string delims = @"\) *, *\(";
            // Same ring split as the other polygon parsers: a ")" then "," then "(" boundary, with
            // optional spaces.
            string[] rings = Regex.Split(wkt, delims);

            LinearRing[] plgRings = new LinearRing[rings.Length];
            // Each ring's points must carry four numbers.
            for (int i = 0; i < rings.Length; i++)
                plgRings[i] = ParseLinearRingNoBlacketZM(rings[i]);

            return new PolygonZM(plgRings);
        }
        #endregion

        #region MultiPoint
        /// <summary>
        /// Decodes MultiPoint from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPoint instance</returns>
        public static MultiPoint DecodeMultiPoint(byte[] wkb, ref int pos)
        {
            // Type 4. Unlike linestring vertices, each member is a complete WKB point with its own
            // flag and type code.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 4u)
                throw new Exception("Invalid object type");
            uint pointNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 21 is the size of one embedded 2D point: 1 flag byte, 4 type bytes and 16 coordinate
            // bytes.
            CheckElementCount(wkb, pos, pointNum, 21);

            // Zero members gives an empty MultiPoint.
            if (pointNum == 0)
                return new MultiPoint();

            Point2D[] pts = new Point2D[pointNum];
            for (int i = 0; i < pointNum; i++)
                pts[i] = DecodePoint2D(wkb, ref pos);

            return new MultiPoint(pts);
        }

        /// <summary>
        /// parses MultiPoint object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPoint instance</returns>
        public static MultiPoint ParseMultiPoint(string wkt)
        {
            // Input shorter than 12 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 12)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multipoint"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the ten characters of "multipoint".
            wkt = wkt.Substring(10).Trim();

            // "multipoint empty" gives an empty MultiPoint.
            if (wkt == "empty")
                return new MultiPoint();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes every leading and trailing parenthesis from the member list.
            wkt = wkt.Trim(new char[] { '(', ')' });

            // Members are split on commas only, so any parentheses around individual members stay
            // attached to the pieces.
            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            Point2D[] mpPts = new Point2D[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // Each member is rewrapped as point text and parsed by ParsePoint2D, whose own
                // parenthesis trim removes the leftovers. Both "multipoint(1 2,3 4)" and
                // "multipoint((1 2),(3 4))" therefore give the points (1,2) and (3,4).
                mpPts[i] = ParsePoint2D("point(" + pts[i] + ")");
            }

            return new MultiPoint(mpPts);
        }
        #endregion

        #region MultiPointZ
        /// <summary>
        /// Decodes MultiPointZ from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPointZ instance</returns>
        public static MultiPointZ DecodeMultiPointZ(byte[] wkb, ref int pos)
        {
            // Type 1004. Each member is a complete 29-byte PointZ.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1004u)
                throw new Exception("Invalid object type");
            uint pointNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 29 bytes is one embedded Z point: 1 + 4 + 24.
            CheckElementCount(wkb, pos, pointNum, 29);

            // There is no empty branch: a count of 0 gives a zero-length array.
            PointZ[] pts = new PointZ[pointNum];
            for (int i = 0; i < pointNum; i++)
                pts[i] = DecodePointZ(wkb, ref pos);

            return new MultiPointZ(pts);
        }
        
        /// <summary>
        /// parses MultiPointZ object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPointZ instance</returns>
        public static MultiPointZ ParseMultiPointZ(string wkt)
        {
            // Input shorter than 14 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 14)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Requires "multipoint z"; "multipoint zm" text would fail the parenthesis check after
            // the prefix is removed.
            if (!wkt.StartsWith("multipoint z"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the twelve characters of "multipoint z".
            wkt = wkt.Substring(12).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            PointZ[] mpPts = new PointZ[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // The wrapper "point z (" matches ParsePointZ's prefix and its Substring(7)
                // exactly, so each member is read as three numbers.
                mpPts[i] = ParsePointZ("point z (" + pts[i] + ")");
            }

            return new MultiPointZ(mpPts);
        }
        #endregion

        #region MultiPointM
        /// <summary>
        /// Decodes MultiPointM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPointM instance</returns>
        public static MultiPointM DecodeMultiPointM(byte[] wkb, ref int pos)
        {
            // Type 2004. Each member is a complete 29-byte PointM.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2004u)
                throw new Exception("Invalid object type");
            uint pointNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 29 bytes is one embedded M point: 1 + 4 + 24.
            CheckElementCount(wkb, pos, pointNum, 29);

            PointM[] pts = new PointM[pointNum];
            for (int i = 0; i < pointNum; i++)
                pts[i] = DecodePointM(wkb, ref pos);

            return new MultiPointM(pts);
        }

        /// <summary>
        /// parses MultiPointM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPointM instance</returns>
        public static MultiPointM ParseMultiPointM(string wkt)
        {
            // Input shorter than 14 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 14)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            // Requires "multipoint m" with exactly one space.
            if (!wkt.StartsWith("multipoint m"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Substring(12).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            PointM[] mpPts = new PointM[pts.Length];
            for (int i = 0; i < pts.Length; i++)
                mpPts[i] = ParsePointM("point m (" + pts[i] + ")");

            return new MultiPointM(mpPts);
        }
        #endregion

        #region MultiPointZM
        /// <summary>
        /// Decodes MultiPointZM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPointZM instance</returns>
        public static MultiPointZM DecodeMultiPointZM(byte[] wkb, ref int pos)
        {
            // Type 3004. Each member is a complete 37-byte PointZM.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3004u)
                throw new Exception("Invalid object type");
            uint pointNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 37 bytes is one embedded ZM point: 1 + 4 + 32.
            CheckElementCount(wkb, pos, pointNum, 37);

            PointZM[] pts = new PointZM[pointNum];
            for (int i = 0; i < pointNum; i++)
                pts[i] = DecodePointZM(wkb, ref pos);

            return new MultiPointZM(pts);
        }

        /// <summary>
        /// parses MultiPointZM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPointZM instance</returns>
        public static MultiPointZM ParseMultiPointZM(string wkt)
        {
            // Input shorter than 15 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 15)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multipoint zm"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the thirteen characters of "multipoint zm".
            wkt = wkt.Substring(13).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string[] pts = wkt.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            PointZM[] mpPts = new PointZM[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                // Each member is rewrapped as "point zm (...)" and must carry four numbers.
                mpPts[i] = ParsePointZM("point zm (" + pts[i] + ")");
            }

            return new MultiPointZM(mpPts);
        }
        #endregion

        #region MultiLineString
        /// <summary>
        /// Decodes MultiLineString from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiLineString instance</returns>
        public static MultiLineString DecodeMultiLineString(byte[] wkb, ref int pos)
        {
            // Type 5. Each member is a complete WKB linestring with its own header.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 5u)
                throw new Exception("Invalid object type");
            uint lineNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 9 bytes is the smallest possible member, a linestring with zero points (flag, type
            // and count); this only bounds the member count, and each member checks its own vertex
            // count.
            CheckElementCount(wkb, pos, lineNum, 9);

            // Zero members gives an empty MultiLineString.
            if (lineNum == 0)
                return new MultiLineString();

            LineString[] lines = new LineString[lineNum];
            for (int i = 0; i < lineNum; i++)
                lines[i] = DecodeLineString(wkb, ref pos);

            return new MultiLineString(lines);
        }
        
        /// <summary>
        /// parses MultiLineString object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiLineString instance</returns>
        public static MultiLineString ParseMultiLineString(string wkt)
        {
            // Input shorter than 18 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 18)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multilinestring"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the fifteen characters of "multilinestring".
            wkt = wkt.Substring(15).Trim();

            // "multilinestring empty" gives an empty MultiLineString.
            if (wkt == "empty")
                return new MultiLineString();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Only parentheses are trimmed here, not spaces, so the split below sees the inner
            // text as written.
            wkt = wkt.Trim(new char[] { '(', ')' });

            // The pattern ")" then "," then "(", with optional spaces, marks the boundary between
            // two member linestrings.
            string delims = @"\) *, *\(";
            // Example: "multilinestring((0 0,1 1),(2 2,3 3))" trims to "0 0,1 1),(2 2,3 3" and
            // splits into "0 0,1 1" and "2 2,3 3".
            string[] lines = Regex.Split(wkt, delims);

            LineString[] lnLns = new LineString[lines.Length];
            for (int i = 0; i < lines.Length; i++)
                lnLns[i] = ParseLineString("linestring(" + lines[i] + ")");

            return new MultiLineString(lnLns);
        }
        #endregion

        #region MultiLineStringZ
        /// <summary>
        /// Decodes MultiLineStringZ from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiLineStringZ instance</returns>
        public static MultiLineStringZ DecodeMultiLineStringZ(byte[] wkb, ref int pos)
        {
            // Type 1005. Each member is a complete LineStringZ.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1005u)
                throw new Exception("Invalid object type");
            uint lineNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 9 bytes is the smallest possible member header; each member's vertices are checked
            // by DecodeLineStringZ.
            CheckElementCount(wkb, pos, lineNum, 9);

            LineStringZ[] lines = new LineStringZ[lineNum];
            for (int i = 0; i < lineNum; i++)
                lines[i] = DecodeLineStringZ(wkb, ref pos);

            return new MultiLineStringZ(lines);
        }
        
        /// <summary>
        /// parses MultiLineStringZ object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiLineStringZ instance</returns>
        public static MultiLineStringZ ParseMultiLineStringZ(string wkt)
        {
            // Input shorter than 20 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 20)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multilinestring z"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the seventeen characters of "multilinestring z".
            wkt = wkt.Substring(17).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string delims = @"\) *, *\(";
            string[] lines = Regex.Split(wkt, delims);

            LineStringZ[] lnLns = new LineStringZ[lines.Length];
            for (int i = 0; i < lines.Length; i++)
                lnLns[i] = ParseLineStringZ("linestring z (" + lines[i] + ")");

            return new MultiLineStringZ(lnLns);
        }
        #endregion

        #region MultiLineStringM
        /// <summary>
        /// Decodes MultiLineStringM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiLineStringM instance</returns>
        public static MultiLineStringM DecodeMultiLineStringM(byte[] wkb, ref int pos)
        {
            // Type 2005. Each member is a complete LineStringM.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2005u)
                throw new Exception("Invalid object type");
            uint lineNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            CheckElementCount(wkb, pos, lineNum, 9);

            LineStringM[] lines = new LineStringM[lineNum];
            for (int i = 0; i < lineNum; i++)
                lines[i] = DecodeLineStringM(wkb, ref pos);

            return new MultiLineStringM(lines);
        }

        /// <summary>
        /// parses MultiLineStringM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiLineStringM instance</returns>
        public static MultiLineStringM ParseMultiLineStringM(string wkt)
        {
            // Input shorter than 20 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 20)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multilinestring m"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the seventeen characters of "multilinestring m".
            wkt = wkt.Substring(17).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string delims = @"\) *, *\(";
            string[] lines = Regex.Split(wkt, delims);

            LineStringM[] lnLns = new LineStringM[lines.Length];
            for (int i = 0; i < lines.Length; i++)
                lnLns[i] = ParseLineStringM("linestring m (" + lines[i] + ")");

            return new MultiLineStringM(lnLns);
        }
        #endregion

        #region MultiLineStringZM
        /// <summary>
        /// Decodes MultiLineStringZM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiLineStringZM instance</returns>
        public static MultiLineStringZM DecodeMultiLineStringZM(byte[] wkb, ref int pos)
        {
            // Type 3005. Each member is a complete LineStringZM.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3005u)
                throw new Exception("Invalid object type");
            uint lineNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            CheckElementCount(wkb, pos, lineNum, 9);

            LineStringZM[] lines = new LineStringZM[lineNum];
            for (int i = 0; i < lineNum; i++)
                lines[i] = DecodeLineStringZM(wkb, ref pos);

            return new MultiLineStringZM(lines);
        }
        
        /// <summary>
        /// parses MultiLineStringZM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiLineStringZM instance</returns>
        public static MultiLineStringZM ParseMultiLineStringZM(string wkt)
        {
            // Input shorter than 21 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 21)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multilinestring zm"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the eighteen characters of "multilinestring zm".
            wkt = wkt.Substring(18).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')' });

            string delims = @"\) *, *\(";
            string[] lines = Regex.Split(wkt, delims);

            LineStringZM[] lnLns = new LineStringZM[lines.Length];
            for (int i = 0; i < lines.Length; i++)
                lnLns[i] = ParseLineStringZM("linestring zm (" + lines[i] + ")");

            return new MultiLineStringZM(lnLns);
        }
        #endregion

        #region MultiPolygon
        /// <summary>
        /// Decodes MultiPolygon from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPolygon instance</returns>
        public static MultiPolygon DecodeMultiPolygon(byte[] wkb, ref int pos)
        {
            // Type 6. Each member is a complete WKB polygon with its own header and rings.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 6u)
                throw new Exception("Invalid object type");
            uint plgNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // 9 bytes is the smallest possible member, a polygon with zero rings (flag, type and
            // ring count).
            CheckElementCount(wkb, pos, plgNum, 9);

            // Zero members gives an empty MultiPolygon.
            if (plgNum == 0)
                return new MultiPolygon();

            Polygon[] plgns = new Polygon[plgNum];
            for (int i = 0; i < plgNum; i++)
                plgns[i] = DecodePolygon(wkb, ref pos);

            return new MultiPolygon(plgns);
        }

        /// <summary>
        /// parses MultiPolygon object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPolygon instance</returns>
        public static MultiPolygon ParseMultiPolygon(string wkt)
        {
            // Input shorter than 15 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 15)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multipolygon"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the twelve characters of "multipolygon".
            wkt = wkt.Substring(12).Trim();

            // "multipolygon empty" gives an empty MultiPolygon.
            if (wkt == "empty")
                return new MultiPolygon();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            // Strips the outer "(((" and ")))" along with any spaces between them.
            wkt = wkt.Trim(new char[] { '(', ')', ' ' });

            // The boundary needs "))", a comma and "((", which occurs only between polygons; a
            // ring boundary "),(" inside one polygon does not match, so holes stay with their
            // polygon.
            string delims = @"\) *\) *, *\( *\(";
            // Example: "multipolygon(((0 0,4 0,4 4,0 0),(1 1,2 1,2 2,1 1)),((5 5,6 5,6 6,5 5)))"
            // splits into "0 0,4 0,4 4,0 0),(1 1,2 1,2 2,1 1" and "5 5,6 5,6 6,5 5".
            string[] polygons = Regex.Split(wkt, delims);

            Polygon[] plgPlgns = new Polygon[polygons.Length];
            for (int i = 0; i < polygons.Length; i++)
                plgPlgns[i] = ParsePolygon("polygon((" + polygons[i] + "))");

            return new MultiPolygon(plgPlgns);
        }
        #endregion

        #region MultiPolygonZ
        /// <summary>
        /// Decodes MultiPolygonZ from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPolygonZ instance</returns>
        public static MultiPolygonZ DecodeMultiPolygonZ(byte[] wkb, ref int pos)
        {
            // Type 1006. Each member is a complete PolygonZ.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 1006u)
                throw new Exception("Invalid object type");
            uint plgNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            // Each member needs at least a 9-byte header.
            CheckElementCount(wkb, pos, plgNum, 9);

            PolygonZ[] plgns = new PolygonZ[plgNum];
            for (int i = 0; i < plgNum; i++)
                plgns[i] = DecodePolygonZ(wkb, ref pos);

            return new MultiPolygonZ(plgns);
        }

        /// <summary>
        /// parses MultiPolygonZ object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPolygonZ instance</returns>
        public static MultiPolygonZ ParseMultiPolygonZ(string wkt)
        {
            // Input shorter than 17 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 17)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multipolygon z"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the fourteen characters of "multipolygon z".
            wkt = wkt.Substring(14).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')', ' ' });

            string delims = @"\) *\) *, *\( *\(";
            string[] polygons = Regex.Split(wkt, delims);

            PolygonZ[] plgPlgns = new PolygonZ[polygons.Length];
            for (int i = 0; i < polygons.Length; i++)
                plgPlgns[i] = ParsePolygonZ("polygon z ((" + polygons[i] + "))");

            return new MultiPolygonZ(plgPlgns);
        }
        #endregion

        #region MultiPolygonM
        /// <summary>
        /// Decodes MultiPolygonM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPolygonM instance</returns>
        public static MultiPolygonM DecodeMultiPolygonM(byte[] wkb, ref int pos)
        {
            // Type 2006. Each member is a complete PolygonM.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 2006u)
                throw new Exception("Invalid object type");
            uint plgNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            CheckElementCount(wkb, pos, plgNum, 9);

            PolygonM[] plgns = new PolygonM[plgNum];
            for (int i = 0; i < plgNum; i++)
                plgns[i] = DecodePolygonM(wkb, ref pos);

            return new MultiPolygonM(plgns);
        }

        /// <summary>
        /// parses MultiPolygonM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPolygonM instance</returns>
        public static MultiPolygonM ParseMultiPolygonM(string wkt)
        {
            // Input shorter than 17 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 17)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multipolygon m"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the fourteen characters of "multipolygon m".
            wkt = wkt.Substring(14).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')', ' ' });

            string delims = @"\) *\) *, *\( *\(";
            string[] polygons = Regex.Split(wkt, delims);

            PolygonM[] plgPlgns = new PolygonM[polygons.Length];
            for (int i = 0; i < polygons.Length; i++)
                plgPlgns[i] = ParsePolygonM("polygon m ((" + polygons[i] + "))");

            return new MultiPolygonM(plgPlgns);
        }
        #endregion

        #region MultiPolygonZM
        /// <summary>
        /// Decodes MultiPolygonZM from WKB format 
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="pos">index into the input array that is being decoded</param>
        /// <returns>MultiPolygonZM instance</returns>
        public static MultiPolygonZM DecodeMultiPolygonZM(byte[] wkb, ref int pos)
        {
            // Type 3006. Each member is a complete PolygonZM.
            if (wkb[pos] != 1)
                throw new Exception("Sorry, only Little Endian format is supported");
            if (BitConverter.ToUInt32(wkb, pos + 1) != 3006u)
                throw new Exception("Invalid object type");
            uint plgNum = BitConverter.ToUInt32(wkb, pos + 5);
            pos += 9;
            CheckElementCount(wkb, pos, plgNum, 9);

            PolygonZM[] plgns = new PolygonZM[plgNum];
            for (int i = 0; i < plgNum; i++)
                plgns[i] = DecodePolygonZM(wkb, ref pos);

            return new MultiPolygonZM(plgns);
        }
        /// <summary>
        /// parses MultiPolygonZM object from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>MultiPolygonZM instance</returns>
        public static MultiPolygonZM ParseMultiPolygonZM(string wkt)
        {
            // Input shorter than 18 characters is rejected before it is trimmed.
            if (wkt == null || wkt.Length < 18)
                throw new Exception("Invalid Well-Known Text");
            wkt = wkt.Trim().ToLower();

            if (!wkt.StartsWith("multipolygon zm"))
                throw new Exception("Invalid Well-Known Text Input");

            // Removes the fifteen characters of "multipolygon zm".
            wkt = wkt.Substring(15).Trim();

            if (!wkt.StartsWith("(") || !wkt.EndsWith(")"))
                throw new Exception("Invalid Well-Known Text Input");

            wkt = wkt.Trim(new char[] { '(', ')', ' ' });

            string delims = @"\) *\) *, *\( *\(";
            string[] polygons = Regex.Split(wkt, delims);

            PolygonZM[] plgPlgns = new PolygonZM[polygons.Length];
            for (int i = 0; i < polygons.Length; i++)
                plgPlgns[i] = ParsePolygonZM("polygon zm ((" + polygons[i] + "))");

            return new MultiPolygonZM(plgPlgns);
        }
        #endregion

        #region General
        /// <summary>
        /// decodes Geometry instance from WKB format
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="index">index into the input array that is being decoded</param>
        /// <returns>Geometry instance</returns>
        public static Geometry DecodeWkb(byte[] wkb, ref int index)
        {
            // This entry point checks its arguments; the type-specific decoders index the array
            // directly.
            if (wkb == null)
                throw new ArgumentNullException("wkb");
            // The range check only ensures that the order byte exists; the type read below throws
            // if fewer than four bytes follow it.
            if (index < 0 || index >= wkb.Length)
                throw new ArgumentOutOfRangeException("index");

            // Dispatch uses the type code alone. The chosen decoder then checks the order flag
            // itself and reads the code again.
            switch (BitConverter.ToUInt32(wkb, index + 1))
            {
                // The 2D base codes 1 to 6 are point, linestring, polygon, multipoint,
                // multilinestring and multipolygon.
                case 1:
                    return DecodePoint2D(wkb, ref index);
                case 2:
                    return DecodeLineString(wkb, ref index);
                case 3:
                    return DecodePolygon(wkb, ref index);
                case 4:
                    return DecodeMultiPoint(wkb, ref index);
                case 5:
                    return DecodeMultiLineString(wkb, ref index);
                case 6:
                    return DecodeMultiPolygon(wkb, ref index);
                // The Z variants use the base code plus 1000.
                case 1001:
                    return DecodePointZ(wkb, ref index);
                case 1002:
                    return DecodeLineStringZ(wkb, ref index);
                case 1003:
                    return DecodePolygonZ(wkb, ref index);
                case 1004:
                    return DecodeMultiPointZ(wkb, ref index);
                case 1005:
                    return DecodeMultiLineStringZ(wkb, ref index);
                case 1006:
                    return DecodeMultiPolygonZ(wkb, ref index);
                // The M variants use the base code plus 2000.
                case 2001:
                    return DecodePointM(wkb, ref index);
                case 2002:
                    return DecodeLineStringM(wkb, ref index);
                case 2003:
                    return DecodePolygonM(wkb, ref index);
                case 2004:
                    return DecodeMultiPointM(wkb, ref index);
                case 2005:
                    return DecodeMultiLineStringM(wkb, ref index);
                case 2006:
                    return DecodeMultiPolygonM(wkb, ref index);
                // The ZM variants use the base code plus 3000.
                case 3001:
                    return DecodePointZM(wkb, ref index);
                case 3002:
                    return DecodeLineStringZM(wkb, ref index);
                case 3003:
                    return DecodePolygonZM(wkb, ref index);
                case 3004:
                    return DecodeMultiPointZM(wkb, ref index);
                case 3005:
                    return DecodeMultiLineStringZM(wkb, ref index);
                case 3006:
                    return DecodeMultiPolygonZM(wkb, ref index);
                // Any code outside these 24 ends here, including a big-endian header whose type
                // bytes, read in the other order, give a large number.
                default:
                    throw new ArgumentException("The input is not a supported Well-Known Binary (WKB) object.");
            }
        }

        /// <summary>
        /// decodes the given WKB
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <returns>Geometry instance</returns>
        public static Geometry DecodeWkb(byte[] wkb)
        {
            // This overload starts at the first byte and discards the end position that the ref
            // overload reports.
            int index = 0;
            return DecodeWkb(wkb, ref index);
        }

        /// <summary>
        /// parses Geometry instance from Well-Known Text
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>Geometry instance</returns>
        public static Geometry ParseWkt(string wkt)
        {
            // Matching below is case-sensitive on uppercase keywords with no leading whitespace,
            // so "point(1 2)" or " POINT(1 2)" falls through to the ArgumentException.
            if (wkt == null)
                throw new ArgumentNullException("wkt");

            // Longer prefixes are tested first because "POINT Z" is a prefix of "POINT ZM", and
            // "POINT" is a prefix of both. Testing the shorter one first would send ZM text to a
            // parser that throws on the leftover "m". The MULTI keywords do not start with the
            // single ones, so their order relative to them does not matter.
            if (wkt.StartsWith("POINT ZM"))
                return ParsePointZM(wkt);
            else if (wkt.StartsWith("POINT Z"))
                return ParsePointZ(wkt);
            else if (wkt.StartsWith("POINT M"))
                return ParsePointM(wkt);
            else if (wkt.StartsWith("POINT"))
                return ParsePoint2D(wkt);
            else if (wkt.StartsWith("LINESTRING ZM"))
                return ParseLineStringZM(wkt);
            else if (wkt.StartsWith("LINESTRING Z"))
                return ParseLineStringZ(wkt);
            else if (wkt.StartsWith("LINESTRING M"))
                return ParseLineStringM(wkt);
            else if (wkt.StartsWith("LINESTRING"))
                return ParseLineString(wkt);
            else if (wkt.StartsWith("POLYGON ZM"))
                return ParsePolygonZM(wkt);
            else if (wkt.StartsWith("POLYGON Z"))
                return ParsePolygonZ(wkt);
            else if (wkt.StartsWith("POLYGON M"))
                return ParsePolygonM(wkt);
            else if (wkt.StartsWith("POLYGON"))
                return ParsePolygon(wkt);
            else if (wkt.StartsWith("MULTIPOINT ZM"))
                return ParseMultiPointZM(wkt);
            else if (wkt.StartsWith("MULTIPOINT Z"))
                return ParseMultiPointZ(wkt);
            else if (wkt.StartsWith("MULTIPOINT M"))
                return ParseMultiPointM(wkt);
            else if (wkt.StartsWith("MULTIPOINT"))
                return ParseMultiPoint(wkt);
            else if (wkt.StartsWith("MULTILINESTRING ZM"))
                return ParseMultiLineStringZM(wkt);
            else if (wkt.StartsWith("MULTILINESTRING Z"))
                return ParseMultiLineStringZ(wkt);
            else if (wkt.StartsWith("MULTILINESTRING M"))
                return ParseMultiLineStringM(wkt);
            else if (wkt.StartsWith("MULTILINESTRING"))
                return ParseMultiLineString(wkt);
            else if (wkt.StartsWith("MULTIPOLYGON ZM"))
                return ParseMultiPolygonZM(wkt);
            else if (wkt.StartsWith("MULTIPOLYGON Z"))
                return ParseMultiPolygonZ(wkt);
            else if (wkt.StartsWith("MULTIPOLYGON M"))
                return ParseMultiPolygonM(wkt);
            else if (wkt.StartsWith("MULTIPOLYGON"))
                return ParseMultiPolygon(wkt);
            else
                throw new ArgumentException("The input is not a supported Well-Known Text (WKT) object.");
        }
            
        /// <summary>
        /// converts WellKnown Text to WellKnown Binary
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <returns>resulting WKB</returns>
        public static byte[] WktToWkb(string wkt)
        {
            // Parses the text through ParseWkt, so its uppercase-prefix rule and any parse
            // exception apply, then serialises with the geometry's ToByte.
            return ParseWkt(wkt).ToByte();
        }

        /// <summary>
        /// converts WellKnown Text to Extended WellKnown Binary format
        /// </summary>
        /// <param name="wkt">input WKT</param>
        /// <param name="srid">SRID included in EWKB</param>
        /// <returns>resulting EWKB</returns>
        public static byte[] WktToEwkb(string wkt, int srid = 4326)
        {
            // The output is a 4-byte SRID followed by the unchanged WKB; EwkbToWkt reads back this
            // same layout.
            byte[] wkb = WktToWkb(wkt);
            // BitConverter.GetBytes writes the SRID in the host's byte order.
            byte[] sridBytes = BitConverter.GetBytes(srid);
            // Example: a 21-byte WKB gives a 25-byte result, with the SRID in bytes 0 to 3 and the
            // WKB from byte 4.
            byte[] result = new byte[wkb.Length + 4];
            Array.Copy(sridBytes, result, 4);
            // The WKB is copied in full starting at offset 4, right after the SRID.
            Array.Copy(wkb, 0, result, 4, wkb.Length);
            return result;
        }

        /// <summary>
        /// converts Extended WellKnown Binary to WellKnown Text format
        /// </summary>
        /// <param name="ewkb">input EWKB</param>
        /// <param name="startIndex">starting index in EWKB from which to start the translation</param>
        /// <param name="srid">output SRID</param>
        /// <returns>resulting WKT</returns>
        public static string EwkbToWkt(byte[] ewkb, int startIndex, out int srid)
        {
            if (ewkb == null)
                throw new ArgumentNullException("ewkb");
            // The startIndex + 4 < 0 test catches int overflow when startIndex is near
            // int.MaxValue. Requiring startIndex + 4 to be inside the array ensures the SRID and
            // at least the WKB order byte are present.
            if (startIndex < 0 || startIndex + 4 < 0 || startIndex + 4 >= ewkb.Length)
                throw new ArgumentOutOfRangeException("startIndex");

            // The SRID is read as a signed 32-bit value from the four bytes at startIndex,
            // matching what WktToEwkb writes.
            srid = BitConverter.ToInt32(ewkb, startIndex);
            // WKB decoding starts right after the SRID; srid is already set before the decode
            // runs.
            return WkbToWkt(ewkb, startIndex + 4);
        }

        /// <summary>
        /// converts WKB to WKT
        /// </summary>
        /// <param name="wkb">input WKB</param>
        /// <param name="startIndex">starting index to start decoding</param>
        /// <returns>resulting WKT</returns>
        public static string WkbToWkt(byte[] wkb, int startIndex)
        {
            if (wkb == null)
                throw new ArgumentNullException("wkb");
            // Rejects a negative start or one past the end before the order byte is read.
            if (startIndex < 0 || startIndex >= wkb.Length)
                throw new ArgumentOutOfRangeException("startIndex");
            // Checking the flag here makes non-little-endian input throw an ArgumentException
            // instead of the generic exception the decoders throw.
            if (wkb[startIndex] != 1)
                throw new ArgumentException("Only little endian format is supported.");

            // startIndex is a local copy, so the position advanced by DecodeWkb is discarded; the
            // text comes from the decoded geometry's ToString.
            return DecodeWkb(wkb, ref startIndex).ToString();
        }
		#endregion
	}
}
