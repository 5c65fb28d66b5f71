/*
 * A fixed-width row of string cells, sized once at construction.
 */
namespace Obnevio.Project.Data
{
    /// <summary>
    /// Summary description for Row.
    /// </summary>
    public class Row
    {
        #region Constructors
        public Row(int size)
        {
            this.columns = new string[size];
        }
        #endregion

        #region Member Variables
        private string[] columns;
        #endregion

        #region Public Indexers and Properties

        /// <summary>
        /// Returns the backing array itself, so writes through it change the row.
        /// </summary>
        public string[] Column
        {
            get { return columns; }

        }

        /// <summary>
        /// The index must be from 0 to size minus one, or the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string this[int index]
        {
            get
            {
                return this.columns[index];
            }

            set
            {
                this.columns[index] = value;
            }
        }
        #endregion
    }
}
