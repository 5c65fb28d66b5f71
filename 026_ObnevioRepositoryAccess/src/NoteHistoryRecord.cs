using System;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Contains information about the history of a sticky note annotation.</summary>
    /// <since>2.0</since>
    [Serializable]
    public class NoteHistoryRecord
    {
        /// <summary>Gets the text of the update to the annotation.</summary>
        public string Text { get; internal set; }

        /// <summary>Gets the Windows security ID of the user who performed the modification.</summary>
        /// <remarks>The user could also have be authenticated using ObnevioServer authentication. 
        /// In this case, User's is the user's immutable <see cref="T:Obnevio.RepositoryAccess.User">User</see> security ID.</remarks>
        public LFSecurityIdentifier User { get; internal set; }

        /// <summary>Gets the full name of the user who made the change.</summary>
        public string UserName { get; internal set; }

        /// <summary>Gets the date and time of the change.</summary>
        public DateTime ModificationDate { get; internal set; }

    }
}
