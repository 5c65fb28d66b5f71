/*
 * Zone that adds Row, Column and Index integers to the base Zone. Clone copies all three onto the
 * base clone.
 */
using System;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public class AutoOMRZone : Zone
    {
        /// <summary>
        /// These fields start at 0 and change only through their properties; no constructor takes
        /// them.
        /// </summary>
        private int row;
        private int column;
        private int index;

        #region constructors

        /// <summary>
		/// Instantiate a new Zone
		/// </summary>
        public AutoOMRZone() : base() { }

        public AutoOMRZone(string name) : base(name) { }

        /// <summary>
        /// Instantiate a new Zone, specifying locaiton and size
        /// </summary>
        public AutoOMRZone(Rectangle region, string name) :
            base(region, name)
        { }

        public AutoOMRZone(Point location, Size size, string name) :
            base(location, size, name)
        { }

        public AutoOMRZone(int id, Point location, Size size, string name) :
            base(id, location, size, name)
        { }

        /// <summary>
        /// The zone type is not kept: a <see cref="Zone"/> holds no type of its own.
        /// </summary>
        public AutoOMRZone(int id, Point location, Size size, string name, string type) :
            base(id, location, size, name)
        { }

        #endregion

        #region public properties

        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public int Column
        {
            get { return column; }
            set { column = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        #endregion

        #region public methods

        public override object Clone()
        {
            // The cast throws if base.Clone returns something other than an AutoOMRZone. A null
            // result passes the cast and is returned as is.
            AutoOMRZone zone = (AutoOMRZone)base.Clone();
            if (zone != null)
            {
                zone.Row = Row;
                zone.Column = Column;
                zone.Index = Index;
            }
            return zone;
        }

        #endregion
    }
}
