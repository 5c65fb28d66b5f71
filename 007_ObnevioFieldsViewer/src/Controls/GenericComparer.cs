using System;
using System.Collections.Generic;
using System.Collections;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// The <c>GenericComparer</c> class implements the <see cref="System.Collections.IComparer"/> interface 
    /// in a way that allows any objects to be compared.
    /// </summary>
    /// <remarks>
    /// Objects are compared as though they are text. There are ways to change this behavior 
    /// by overriding <see cref="InnerCompare"/>, but this class is best for doing generic comparison, 
    /// i.e. if you wish to sort objects by their type name, not a specific member.
    /// </remarks>
    internal class GenericComparer : IComparer, IComparer<object>
    {
        #region Fields

        private IComparer innerComparer;
        /// <summary>
        /// Ascending is the default; descending order is achieved by negating each comparison
        /// result.
        /// </summary>
        private bool ascending = true;

        #endregion Fields

        #region Constructors

        /// <param name="ascending">Specifies whether to sort in ascending order or not.</param>
        public GenericComparer(bool ascending)
        {
            this.ascending = ascending;
        }

        /// <param name="ascending">Specifies whether to sort in ascending order or not.</param>
        /// <param name="innerComparer">The <see cref="System.Collections.IComparer"/> instance 
        /// the comparison will be performed with.</param>
        public GenericComparer(IComparer innerComparer, bool ascending) : this(ascending)
        {
            this.innerComparer = innerComparer;
        }

        #endregion Constructors

        #region Properties

        public IComparer InnerComparer
        {
            set
            {
                innerComparer = value;
            }
            get
            {
                return innerComparer;
            }
        }

        #endregion Properties

        #region Methods

        public int Compare(object x, object y)
        {
            int direction = ascending ? 1 : -1;

            if (InnerComparer != null)
            {
                // When an inner comparer is present it replaces the text-based comparison
                // completely.
                return innerComparer.Compare(x, y) * direction;
            }
            else
            {
                // Throws when x or y is null, because ToString is called on them directly.
                return InnerCompare(x.ToString(), y.ToString()) * direction;
            }
        }

        protected virtual int InnerCompare(string textX, string textY)
        {
            DateTime dateX, dateY;
            decimal numX, numY;

            var okDateX = DateTime.TryParse(textX, out dateX);
            var okDateY = DateTime.TryParse(textY, out dateY);

            // Dates are tried before numbers, so any text that parses as both is compared as a
            // date.
            if (okDateX && okDateY)
            {
                return DateTime.Compare(dateX, dateY);
            }

            var okNumX = decimal.TryParse(textX, out numX);
            var okNumY = decimal.TryParse(textY, out numY);

            if (okNumX && okNumY)
            {
                return decimal.Compare(numX, numY);
            }

            // Mixed values: a value that parses as a date or number sorts before plain text,
            // whatever its content.
            if (okDateX || okDateY || okNumX || okNumY)
            {
                // if only one is a date or number put the 
                // one that is a date or number above the other
                if (okDateX || (okNumX && !okDateY))
                {
                    return -1;
                }
                else if (okDateY || okNumY)
                {
                    return 1;
                }
            }

            // The last resort is a culture-sensitive, case-sensitive text comparison.
            return String.Compare(textX, textY);
        }

        #endregion Methods
    }
}
