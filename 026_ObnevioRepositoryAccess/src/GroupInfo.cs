using System;
using System.Security.Permissions;
using Obnevio.HttpClient;
using Properties = Obnevio.RepositoryAccess.Properties;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Describes a Obnevio Server group account.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <listheader>Required permissions (See <see cref="EntryAccessRight"> EntryAccessRights</see>)</listheader>
    /// <item><see cref="GroupInfo(int, ISession)"/>: <see cref="EntryAccessRight.EntryAccessManageUsers"/></item>
    /// <listheader>Return codes</listheader>
    /// <item>EIC_ACCESS_DENIED</item>
    /// <item>EIC_GROUP_NOT_FOUND</item> 
    /// </list>
    /// </remarks>
    [Serializable]
    public sealed class GroupInfo : AccountInfo, IGroupInfo, IAccountInfo
    {

        #region Properties

        /// <summary>
        /// Gets the type of the entry which matches <see cref="TrusteeType.ObnevioGroup"/>
        /// </summary>
        public override TrusteeType TrusteeType
        {
            get
            {
                return TrusteeType.ObnevioGroup;
            }
        }


        /// <summary>
        /// List of group members. Note: read only, to update members use various AddMember and RemoveMember methods.
        /// </summary>
        public AccountReferenceCollection Members
        {
            // Each get wraps members_ in a new collection, and when members_ is null that is a
            // fresh empty list, so such a result is detached from later changes.
            get { return (AccountReferenceCollection)Interface.Members; }
        }

        #endregion

        /// <summary>
        /// Casting to the interface lets Members reach the explicit IGroupInfo.Members
        /// implementation below.
        /// </summary>
        private IGroupInfo Interface { get { return this; } }

        #region Construction

        /// <summary>
        /// Creates a new empty instance of the <see cref="GroupInfo"/> class.
        /// </summary>
        public GroupInfo() : base() { }


        /// <summary>
        /// Creates new instance bound to an existing group.  Exceptions are deferred until Refresh() or PendingList.Apply() is called.
        /// </summary>
        /// <param name="groupId">ID of the group.</param>
        /// <param name="session">The <see cref="ISession"/> that created this instance.</param>
        internal GroupInfo(int groupId, ISession session) : this(session)
        {
            // Only the id is set here; no request is made at construction.
            this.id = groupId;
        }

        internal GroupInfo(ISession session) : base(session) { }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">Source</param>
        public GroupInfo(GroupInfo source) : base(source)
        {
            if ((source.members_ != null))
            {
                foreach (AccountReference memberAcct in source.members_)
                {
                    // Copying goes through AddMember, so every copied member is also queued in
                    // membersToAdd and noted as a modification.
                    this.AddMember(memberAcct);
                }
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Adds a group to the list of members.  If a member already exists in the list, this method does nothing.
        /// </summary>
        /// <param name="newMember">new group member to add</param>
        public void AddMember(GroupInfo newMember)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (newMember == null)
                throw new ArgumentNullException("newMember");
            this.AddMember(new AccountReference(newMember.LFSid, newMember.Name, newMember.Name, false, TrusteeType.ObnevioGroup));
        }

        /// <summary>
        /// Adds a user to the list of members.  If a member already exists in the list, this method does nothing.
        /// </summary>
        /// <param name="newMember">new user member to add</param>
        public void AddMember(UserInfo newMember)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (newMember == null)
                throw new ArgumentNullException("newMember");
            this.AddMember(new AccountReference(newMember.LFSid, newMember.Name, newMember.Name, true, TrusteeType.ObnevioUser));
        }

        /// <summary>
        /// Adds an account reference to the list of members. Last one wins and overwrites.
        /// </summary>
        /// <param name="newMember">new member to add</param>
        public void AddMember(AccountReference newMember)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (newMember == null)
                throw new ArgumentNullException("newMember");

            // Members are matched by AccountName only; a second add of a name already queued is
            // ignored even if the other fields differ.
            if (membersToAdd == null)
                membersToAdd = new List<IAccountReference>();
            else if (membersToAdd.Find(rule => rule.AccountName == newMember.AccountName) != null)
                return;

            // Adding a name that is queued for removal cancels that removal instead of queueing an
            // add. Example: remove then add "x" leaves both pending lists without "x" and "x" back
            // in members_.
            if (membersToRemove != null && membersToRemove.RemoveAll(rule => (rule.AccountName == newMember.AccountName)) > 0)
            {
                if (members_ == null)
                    members_ = new List<IAccountReference>();
                if (members_.Find(rule => rule.AccountName == newMember.AccountName) == null)
                    members_.Add(newMember);
                return;
            }

            // A name already in members_ but not queued is an existing member, so nothing is
            // queued and no modification is noted.
            if (members_ == null)
                members_ = new List<IAccountReference>();
            else if (members_.Find(rule => rule.AccountName == newMember.AccountName) != null)
                return;
            membersToAdd.Add(newMember);
            members_.Add(newMember);
            NoteModification(AccountProperties.Members);
        }

        /// <summary>
        /// Removes a member. If the member doesn't exist, this method does nothing.
        /// </summary>
        /// <param name="acctName">member name to remove</param>
        public void RemoveMember(string acctName)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (acctName == null)
                throw new ArgumentNullException("acctName");

            // A name already queued for removal is ignored, so removals are never queued twice.
            if (membersToRemove == null)
                membersToRemove = new List<IAccountReference>();
            else if (membersToRemove.Find(rule => rule.AccountName == acctName) != null)
                return;

            // Removing a name that was only queued for addition just undoes that add; nothing is
            // sent to the server for it.
            if (membersToAdd != null && membersToAdd.RemoveAll(rule => (rule.AccountName == acctName)) > 0)
            {
                if (members_ != null)
                    members_.RemoveAll(rule => rule.AccountName == acctName);
                return;
            }
            if (members_ == null)
                members_ = new List<IAccountReference>();

            // Only names present in members_ are queued for removal; unknown names are ignored
            // without noting a modification.
            IAccountReference acctRef = members_.Find(rule => rule.AccountName == acctName);
            if (acctRef != null)
            {
                membersToRemove.Add(acctRef);
                members_.RemoveAll(rule => rule.AccountName == acctName);
                NoteModification(AccountProperties.Members);
            }

        }

        /// <summary>
        /// Clears the list of group members.
        /// </summary>
        public void ClearMembers()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (members_ != null && members_.Count > 0)
            {
                if (membersToRemove == null)
                {
                    membersToRemove = new List<IAccountReference>();
                }
                foreach (IAccountReference acct in members_)
                {
                    // Members that were only pending additions are dropped rather than queued for
                    // removal, since they never reached the server.
                    if (membersToAdd == null || ((membersToAdd.Find(rule => rule.AccountName == acct.AccountName)) == null))
                    {
                        membersToRemove.Add(acct);
                    }
                }
                members_.Clear();

                if (membersToAdd != null)
                {
                    membersToAdd.Clear();
                }
                // No modification is noted when the list was already empty or null.
                NoteModification(AccountProperties.Members);
            }
        }
        #endregion

        #region IGroupInfo implementaion
        IAccountReferenceCollection IGroupInfo.Members
        {
            get
            {
                // This builds a new collection over the list instead of storing one, so it
                // reflects the current pending state at the time of the call.
                return new AccountReferenceCollection(this.members_ ?? new List<IAccountReference>());
            }
        }
        #endregion
    }
}
