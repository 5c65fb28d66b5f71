using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the simplified version of a class that implements lfIVersionOptions
    /// </summary>
    public class CommonNewVersionOptions
    {
        #region Field
        /// <summary>
        /// Both stay null until set, unlike most string fields here, so callers must allow for null
        /// label and comment.
        /// </summary>
        private string label = null;
        private string comment = null;
        #endregion

        #region Property
        /// <summary>
        /// Gets and set the label of Version.
        /// </summary>
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>
        ///  Gets and set the comment to use when a new version is created.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        #endregion
    }
}
