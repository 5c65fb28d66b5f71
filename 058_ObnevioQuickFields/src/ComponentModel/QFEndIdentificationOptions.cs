/*
 * Holds two end-of-document settings, a document length and an end-page flag, and compares two
 * instances by value.
 */
namespace Obnevio.QuickFields.ComponentModel
{
    public class QFEndIdentificationOptions
    {
        #region Public Properties
        public int DocumentLength { get; set; }

        public bool UseEndPageIdentification { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Two nulls or the same reference give true, exactly one null gives false, and otherwise
        /// both properties must match.
        /// </summary>
        public static bool Equals(QFEndIdentificationOptions first, QFEndIdentificationOptions second)
        {
            if (first == second)
            {
                return true;
            }
            if (first == null || second == null)
            {
                return false;
            }
            else
            {
                return ((first.DocumentLength == second.DocumentLength)
                            && (first.UseEndPageIdentification == second.UseEndPageIdentification));
            }
        }
        #endregion
    }
}
