/*
 * Holds the points of one polygon ring and rejects a null array. ToString gives "(x y, x y, ...)"
 * with a comma and space between points, which Polygon joins inside its own tag. The internal
 * ToByte gives the ring's point count followed by each GeoPoint's packed coordinates, which
 * Polygon places after its ring count.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Obnevio.RepositoryAccess.Spatial
{
    /// <summary>
    /// LinearRing
    /// </summary>
    [Serializable]
    public class LinearRing
    {
        /// <summary>
        /// Points
        /// </summary>
        public GeoPoint[] Points { get;private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public LinearRing(GeoPoint[] points)
        {
            // Checked here so that ToString and ToByte can read Points.Length.
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }
            this.Points = points;
        }

        /// <summary>
        /// Override ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sb = new StringBuilder("(");
            for (int i = 0; i < Points.Length; i++)
            {
                if (i == 0)
                {
                    sb.Append(Points[0].ToString());
                }
                else
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, ", {0}", Points[i]);
                }
            }
            sb.Append(')');
            return sb.ToString();
        }

        internal byte[] ToByte()
        {
            var arr = new ArrayList();
            // There is no byte-order or type header, only the count. Four 2D points give 4 + 64 =
            // 68 bytes.
            arr.AddRange(BitConverter.GetBytes((uint)(Points.Length)));
            for (int i = 0; i < Points.Length; i++)
            {
                arr.AddRange(Points[i].ToByte());
            }
            return (byte[])arr.ToArray(typeof(byte));
        }
    }
}
