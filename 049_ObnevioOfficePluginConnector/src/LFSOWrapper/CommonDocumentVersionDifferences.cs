using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents version difference object
    /// </summary>
    public class CommonDocumentVersionDifferences
    {
        #region field
        /// <summary>
        /// Both version numbers stay 0 until set.
        /// </summary>
        private int prevVersion;
        private int curVersion;
        /// <summary>
        /// None means no change has been recorded.
        /// </summary>
        private CommonVersionChanges changes = CommonVersionChanges.None;

        #endregion

        #region property

        /// <summary>
        /// Gets the version number of the version to compare
        /// </summary>
        public int PrevVersionNumber
        {
            get { return prevVersion; }
            set { prevVersion = value; }
        }

        /// <summary>
        /// Gets the version number of the version to compare to
        /// </summary>
        public int CurVersionNumber
        {
            get { return curVersion; }
            set { curVersion = value; }
        }

        /// <summary>
        /// Gets the changes that occurred between the two versions
        /// </summary>
        public CommonVersionChanges Changes
        {
            get { return changes; }
            set { changes = value; }
        }
        #endregion

        #region method
        /// <summary>
        /// Determines whether the specified changes have occured between the two versions.
        /// </summary>
        /// <param name="change">The change.</param>
        /// <returns>
        ///   <c>true</c> if the specified change has occured between the two versions; otherwise, <c>false</c>.
        /// </returns>
        public bool HasChange(CommonVersionChanges change)
        {
            // True only when every bit of change is set. None always returns true, since x & 0 ==
            // 0.
            return (changes & change) == change;
        }
        #endregion
    }
}
