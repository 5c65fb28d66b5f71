using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits model for the version detail
    /// </summary>
    public sealed class CommonVersionDetails
    {
        #region field
        private string comment = string.Empty;
        /// <summary>
        /// Label arrays start empty rather than null, so they can be enumerated right away.
        /// </summary>
        private string[] addedLabels = new string[]{};
        private string[] deletedLabels = new string[]{};
        /// <summary>
        /// Off by default, so Comment is not saved unless this is set.
        /// </summary>
        private bool saveComment = false;
        #endregion

        #region property
        /// <summary>
        /// Perform some operating for property , "Comment"
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        /// <summary>
        /// Perform some operating for property , "AddedLabels"
        /// </summary>
        public string[] AddedLabels
        {
            get
            {
                return addedLabels;
            }
            set
            {
                addedLabels = value;
            }
        }

        /// <summary>
        /// Perform some operating for property , "DeletedLabels"
        /// </summary>
        public string[] DeletedLabels
        {
            get
            {
                return deletedLabels;
            }
            set
            {
                deletedLabels = value;
            }
        }

        /// <summary>
        /// if to save the comment
        /// </summary>
        public bool SaveComment
        {
            get
            {
                return saveComment;
            }
            set
            {
                saveComment = value;
            }
        }

        #endregion
    }
}
