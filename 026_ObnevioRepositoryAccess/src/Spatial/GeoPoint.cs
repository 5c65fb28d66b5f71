/*
 * Holds one coordinate: X and Y are always present, and Z and M are optional. All four are set
 * only by the constructors, since every setter is private. Value equality goes through the ==
 * operator, which Equals reuses, and GetHashCode mixes the same four parts. ToString gives the
 * space-separated numbers that the geometry classes place inside their tagged text. The internal
 * ToByte gives the packed doubles that they place after their binary headers.
 */
using System;
using System.Globalization;

namespace Obnevio.RepositoryAccess.Spatial
{
    /// <summary>
    /// Class for coordinates
    /// </summary>
    [Serializable]
    public class GeoPoint
    {
        /// <summary>
        /// X Coordinate
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Y Coordinate
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Z Coordinate
        /// </summary>
        public double? Z { get; private set; }

        /// <summary>
        /// M Coordinate
        /// </summary>
        public double? M { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public GeoPoint(double x, double y)
        {
            X = x;
            Y = y;
            // Leaving Z and M null makes ToString and ToByte emit only X and Y.
            Z = null;
            M = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="m"></param>
        public GeoPoint(double x, double y, double? z, double? m = null) : this(x, y)
        {
            // The chained constructor clears Z and M first, and these lines then overwrite them.
            // So a null z with a value for m gives a point with M but no Z.
            Z = z;
            M = m;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The as cast turns any non-GeoPoint argument into null, which == treats as unequal to
            // this instance.
            return this == obj as GeoPoint;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // XOR of the parts' hashes, where an absent Z or M adds nothing. Points that are equal
            // under == hold the same parts, so they hash alike.
            var hashcode = X.GetHashCode() ^ Y.GetHashCode();
            if (Z.HasValue)
            {
                hashcode = hashcode ^ Z.Value.GetHashCode();
            }
            if(M.HasValue)
            {
                hashcode = hashcode ^ M.Value.GetHashCode();
            }
            return hashcode;
        }

        /// <summary>
        /// Override ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Invariant culture fixes the decimal point, so (1.5, 2) prints as "1.5 2" on any
            // machine. A point with only Z and a point with only M both print three numbers, and
            // the enclosing geometry's Z or M tag tells which one it is.
            if (Z.HasValue)
            {
                if (M.HasValue)
                {
                    return string.Format(CultureInfo.InvariantCulture,
                                         "{0} {1} {2} {3}",
                                         X, Y, Z.Value, M.Value);
                }
                else
                {
                    return string.Format(CultureInfo.InvariantCulture,
                                         "{0} {1} {2}",
                                         X, Y, Z.Value);
                }
            }
            else
            {
                if (M.HasValue)
                {
                    return string.Format(CultureInfo.InvariantCulture,
                                         "{0} {1} {2}",
                                         X, Y, M.Value);
                }
                else
                {
                    return string.Format(CultureInfo.InvariantCulture,
                                         "{0} {1}",
                                         X, Y);
                }
            }
        }

        internal byte[] ToByte()
        {
            // BitConverter gives eight bytes per double: 16 for X and Y, plus 8 for each optional
            // part that is present. So X, Y and Z give 24 bytes, and all four give 32.
            int length = 16;
            if (Z.HasValue)
            {
                length = length + 8;
            }
            if (M.HasValue)
            {
                length = length + 8;
            }
            byte[] arr = new byte[length];
            Array.Copy(BitConverter.GetBytes(X), arr, 8);
            Array.Copy(BitConverter.GetBytes(Y), 0, arr, 8, 8);
            int index = 16;
            if (Z.HasValue)
            {
                Array.Copy(BitConverter.GetBytes(Z.Value), 0, arr, index, 8);
                // The index moves past Z only when Z was written, so M lands at offset 16 without
                // Z and at 24 with it.
                index = index + 8;
            }
            if (M.HasValue)
            {
                Array.Copy(BitConverter.GetBytes(M.Value), 0, arr, index, 8);
            }
            return arr;
        }

        /// <summary>
        /// ==
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(GeoPoint a, GeoPoint b)
        {
            // Reference equality covers the same instance and two nulls. Otherwise both must be
            // non-null with equal parts: two null Z (or M) values match, and a null against a
            // value does not.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            else if (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.X == b.X && a.Y == b.Y &&
                     a.Z == b.Z && a.M == b.M)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// !=
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(GeoPoint a, GeoPoint b)
        {
            // Repeats the component test instead of calling ==. It returns false when both are
            // null, or both are non-null with matching parts, and true otherwise.
            if ((ReferenceEquals(a, null) && ReferenceEquals(b, null)) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.X == b.X && a.Y == b.Y &&
                     a.Z == b.Z && a.M == b.M))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
