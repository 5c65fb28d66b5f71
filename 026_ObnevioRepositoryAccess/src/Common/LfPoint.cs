/*
 * Mutable integer point that can be built from a size, shifted by a size and compared field by
 * field. Add, Subtract and the + and - operators return new points, while the Offset overloads
 * change the point in place.
 */
using System;
using System.Globalization;

namespace Obnevio.RepositoryAccess.Common
{
    [Serializable]
    public struct LfPoint : IEquatable<LfPoint>
    {
        int x;
        int y;

        public static readonly LfPoint Origin = new LfPoint(0, 0);

        public static readonly LfPoint Break = new LfPoint(-1, -1);

        public LfPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public LfPoint(LfSize size)
        {
            this.x = size.Width;
            this.y = size.Height;
        }

        public int X
        {
            get 
            {
                return x;
            }
            set 
            { 
                this.x = value;
            }
        }

        public int Y
        {
            get
            {
                return y;
            }
            set 
            { 
                this.y = value; 
            }
        }
        
        public static bool operator ==(LfPoint p1, LfPoint p2)
        {
            return ((p1.x == p2.x) && (p1.y == p2.y));
        }

        public static bool operator !=(LfPoint p1, LfPoint p2)
        {
            return ((p1.x != p2.x) || (p1.y != p2.y));
        }

        public bool Equals(LfPoint other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LfPoint))
            {
                return false;
            }

            return this == (LfPoint)obj;
        }

        public override int GetHashCode()
        {
            // Shift-and-xor mix, so distinct points can share a hash; for example, (1, 0) and (0,
            // 16) both give 16.
            return (x << 4 ^ y);
        }

        public override string ToString()
        {
            // The invariant culture keeps the text in the same (x, y) form whatever the current
            // culture is.
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
        }

        public static LfPoint Add(LfPoint pt, LfSize sz)
        {
            return new LfPoint(pt.X + sz.Width, pt.Y + sz.Height);
        }

        public static LfPoint Subtract(LfPoint pt, LfSize sz)
        {
            return new LfPoint(pt.X - sz.Width, pt.Y - sz.Height);
        }

        /// <summary>
        /// Changes this value in place. Called on a copy, such as one read from a property or from
        /// the static readonly Origin field, only that copy moves.
        /// </summary>
        public void Offset(int dx, int dy)
        {
            this.x += dx;
            this.y += dy;
        }

        public void Offset(LfSize sz)
        {
            this.x += sz.Width;
            this.y += sz.Height;
        }

        public static LfPoint operator +(LfPoint pt, LfSize sz)
        {
            return new LfPoint(pt.X + sz.Width, pt.Y + sz.Height);
        }

        public static LfPoint operator -(LfPoint pt, LfSize sz)
        {
            return new LfPoint(pt.X - sz.Width, pt.Y - sz.Height);
        }
    }
}
