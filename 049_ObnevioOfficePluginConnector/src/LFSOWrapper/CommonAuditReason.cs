using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents an audit reason.
    /// </summary>
    public class CommonAuditReason
    {
        #region Field

        /// <summary>
        /// Left at 0 until assigned, so a fresh reason carries neither a positive id nor -1.
        /// </summary>
        private int id;

        /// <summary>
        /// Both strings start empty rather than null, but the setters take null as given.
        /// </summary>
        private string comment = string.Empty;
        private string reasonText = string.Empty;
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the id of a reason.
        /// </summary>
        /// <value>A positive integer or -1 if this is a localized reason.</value>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the comment of the reason, use for localization.
        /// </summary>
        /// <value>
        /// A non-null string.
        /// </value>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Gets or sets the reason text.
        /// </summary>
        /// <value>
        /// A non-null string.
        /// </value>
        public string ReasonText
        {
            get { return reasonText; }
            set { reasonText = value; }
        }

        #endregion

        #region method override
        /// <summary>
        /// Returns a System.String.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows only the reason text, so a list bound to these objects displays ReasonText and
            // never Comment or Id.
            return this.reasonText;
        }
        #endregion
    }
}
