using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

using Obnevio.RepositoryAccess.Properties;
using System.Diagnostics.Tracing;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a Obnevio trustee (user, obnevio group, windows user, windows group)
	/// </summary>
    [Serializable]
    public sealed class TrusteeInfo : ObnevioObject, ITrusteeInfo, IObnevioObject
	{
		[Flags]
		public enum TrusteeFields
		{
			Sid						= 0x0001,
			TrusteeType				= 0x0002,
			FeatureRights			= 0x0004,
			Privileges				= 0x0008,
			AuditMasks				= 0x0010,
			AuditMaskAssigned		= 0x0020,
			ReadonlyAccess			= 0x0040,
			Tags					= 0x0080,
			LastLogOn				= 0x0100,
			LastLogOut				= 0x0200,
			LinkedAccounts			= 0x0400,
			EffectivePrivileges		= 0x0800,
			EffectiveFeatureRights	= 0x1000,
			EffectiveAuditMasks		= 0x2000,
			EffectiveTags			= 0x4000,
			EffectiveReadonly		= 0x8000,
			/// <summary>
			/// This value spans two bits, so testing it with HasFlag matches when either bit is
			/// set.
			/// </summary>
			NamedUserStatus			= 0x30000,
			AllDirect				= Sid | TrusteeType | FeatureRights | Privileges | AuditMasks | AuditMaskAssigned | ReadonlyAccess | Tags | LastLogOn | LastLogOut | LinkedAccounts,
			All						= AllDirect | EffectivePrivileges | EffectiveFeatureRights | EffectiveAuditMasks | EffectiveTags | EffectiveReadonly | NamedUserStatus
		}

		#region fields
		/// <summary>
		/// The sid is not serialized, so a deserialized instance reports IsNew until it is
		/// refreshed or rebuilt with a sid.
		/// </summary>
		[NonSerialized]
        LFSecurityIdentifier lfSid;

        string distinguishedName;
        string friendlyName;
        string lfdsName;
        string lfdsOrganization;

		bool isUser;
		bool auditMaskAssigned;
		bool isSecured;
		bool readonlyaccess;
		TrusteeType tt;


		Privileges privileges;
		FeatureRights featureRights;
		AuditClasses successAuditMask;
		AuditClasses failureAuditMask;
		List<AssignedTag> tags;
		List<AssignedTag> tagsToAssign;
		List<AssignedTag> tagsToUnassign;

		List<string> watermarks;
		List<string> watermarksToRemove;
		List<string> watermarksToAdd;

        List<IAccountReference> linkedAccounts;
        NamedUserStatus nameduserStatus;
		#endregion
        #region ObnevioObject
		#region nested types
        [Flags]
        internal enum TrusteeProperties
        {
            Privileges = 0x1,
            FeatureRights = 0x2,
            AuditMask = 0x4,
            ReadonlyAccess = 0x20,
            AuditMaskAssigned = 0x40,
            /// <summary>
            /// Tags has its own bit, so changes to other properties do not count as a tag change
            /// in IsPropertyModified.
            /// </summary>
            Tags = 0x80
        }
		#endregion
		#region fields
		[NonSerialized]
		internal TrusteeProperties setProps;
		#endregion

		#region  properties
		/// <summary>
		/// Checks if the objects members have been changed locally
		/// </summary>
		public override bool IsModified
		{
			get { return (setProps != 0); }
		}

		/// <summary>
		/// Checks if the structure is new or came from the server
		/// </summary>
		public override bool IsNew
		{
			// A trustee counts as new until it has a sid. Save also clears the sid after deleting
			// the security settings, which makes the object new again.
			get { return (lfSid == null); }
		}

		/// <summary>
		/// True to enforce the use of the audit masks when a trustee creates an element.
		/// </summary>
		public bool AuditMaskAssigned
		{
			get { return auditMaskAssigned; }
			set
			{
				// Setting the flag to false first resets both audit masks to None, which also
				// marks AuditMask as modified. The save then sends zeroed masks together with the
				// flag.
				if (value != auditMaskAssigned)
				{
					if (!value)
					{
						SuccessAuditMask = AuditClasses.None;
						FailureAuditMask = AuditClasses.None;
					}
					auditMaskAssigned = value;
					NoteModification(TrusteeProperties.AuditMaskAssigned);
				}
			}
		}
		#endregion
        #endregion

        #region api members
		#region  properties that are set in constructor
		/// <summary>
		/// The trustee's LF security identifier.
		/// </summary>
        public LFSecurityIdentifier LFSid
        {
            get { return this.lfSid; }
        }

		/// <summary>
		/// The trustee's Windows security identifier.
		/// </summary>
        public SecurityIdentifier Sid
        {
            get { return this.lfSid.ToSid(); }
        }

		/// <summary>
		/// The type of trustee.
		/// </summary>
		public TrusteeType TrusteeType
		{
			get
			{
				return tt;
			}
		}

		/// <summary>
		/// If the trustee is an LDAP user or group, this is its 'distinguished name.'
		/// </summary>
		public string LdapDistinguishedName
		{
			get
			{
				return this.distinguishedName ?? "";
			}
		}

		/// <summary>
		/// If the trustee is an LDAP user or group, this is its 'canonical name.'
		/// </summary>
		public string LdapFriendlyName
		{
			get
			{
				return this.friendlyName ?? "";
			}
		}

		/// <summary>
		/// Indicates whether the trustee is an LDAP user.
		/// </summary>
		public bool IsLdapUser
		{
			get
			{
				return isUser;
			}
		}

		public bool IsSecured
		{
			get { return isSecured; }
		}

		/// <summary>
		/// If the trustee is LFDSAccount, this returns its
		/// LoginName.
		/// </summary>
		public String LfdsName
		{
			get
			{
				return this.lfdsName ?? "";
			}
		}

		/// <summary>
		/// Indicates whether the trustee is an LFDS user.
		/// </summary>
		public bool IsLfdsUser
		{
			get
			{
				return isUser;
			}
		}

		/// <summary>
		/// If the trustee is LFDSAccount, this returns its
		/// Organization
		/// </summary>
		public String LfdsOrganization
		{
			get
			{
				return this.lfdsOrganization ?? "";
			}
		}

		/// <summary>
		/// Returns whether the trustee is the LF or Windows account representation of the user.
		/// </summary>
		public bool IsObnevioAccount
		{
			get
			{
				return (this.tt == TrusteeType.ObnevioGroup || this.tt == TrusteeType.ObnevioUser);
			}
		}
		#endregion
		#region  properties that can be set
		/// <summary>
        /// Gets or sets the privileges for the trustee.
		/// </summary>
		public Privileges Privileges
		{
			get
			{
				return privileges;
			}

			set
			{
				if (value != privileges)
				{
					privileges = value;
					NoteModification(TrusteeProperties.Privileges);
				}
			}
		}

		/// <summary>
        /// Gets or sets the feature rights for the trustee.
		/// </summary>
		public FeatureRights FeatureRights
		{
			get
			{
				return featureRights;
			}

			set
			{
				if (value != featureRights)
				{
					featureRights = value;
					NoteModification(TrusteeProperties.FeatureRights);
				}
			}
		}

		/// <summary>
        /// Gets or sets the audit mask for successful file operations for the trustee.
		/// </summary>
		public AuditClasses SuccessAuditMask
		{
			get
			{
				return successAuditMask;
			}

			set
			{
				if (value != successAuditMask)
				{
					successAuditMask = value;
					NoteModification(TrusteeProperties.AuditMask);
				}
			}
		}

		/// <summary>
        /// Gets or sets the audit mask for failed file operations for the trustee.
		/// </summary>
		public AuditClasses FailureAuditMask
		{
			get
			{
				return failureAuditMask;
			}

			set
			{
				if (value != failureAuditMask)
				{
					failureAuditMask = value;
					NoteModification(TrusteeProperties.AuditMask);
				}
			}
		}

		/// <summary>
        /// Gets or sets whether the trustee's access is read-only.
		/// </summary>
		public bool ReadOnlyAccess
		{
			get
			{
				return readonlyaccess;
			}
			set
			{
				if (value != readonlyaccess)
				{
					readonlyaccess = value;
					NoteModification(TrusteeProperties.ReadonlyAccess);
				}
			}
		}
		#endregion

		#region additional properties
        private DateTime lastLogin = DateTime.MinValue;

		/// <summary>
		/// Gets the date and time of the most recent login, expressed in UTC (Coordinated Universal Time).
		/// </summary>
		public DateTime LastLogOnUtc
		{
			get
			{
                return this.lastLogin;
			}
		}

        /// <summary>
		/// Gets the date and time of the most recent login, expressed in local time.
		/// </summary>
		public DateTime LastLogOn
        {
            get
            {
                if (this.lastLogin == DateTime.MinValue)
                {
                    return this.lastLogin;
                }

                // The MinValue sentinel is returned as-is so that "never" is not shifted by a time
                // zone offset.
                return base.Session.GetSessionLocale().ToLocalTime(this.lastLogin);
            }
        }

        private DateTime lastLogOut = DateTime.MinValue;

		/// <summary>
		/// Gets the date and time of the most recent logout, expressed in UTC (Coordinated Universal Time).
		/// </summary>
		public DateTime LastLogOutUtc
		{
			get
			{
                return this.lastLogOut;
			}
		}

        /// <summary>
		/// Gets the date and time of the most recent logout, expressed in local time.
		/// </summary>
		public DateTime LastLogOut
        {
            get
            {
                if (this.lastLogOut == DateTime.MinValue)
                {
                    return this.lastLogOut;
                }

                return base.Session.GetSessionLocale().ToLocalTime(this.lastLogOut);
            }
        }

        /// <summary>
        /// Gets the accounts linked to this trustee.
        /// </summary>
        public AccountReferenceCollection LinkedAccounts
        {
            get
            {
                return new AccountReferenceCollection(this.linkedAccounts ?? new List<IAccountReference>());
            }
        }

        /// <summary>
        /// Gets trustee's named user status on what's in its work queue.
        /// </summary>
        public NamedUserStatus NamedUserStatus
        {
            get { return nameduserStatus; }
        }

        /// <summary>
        /// Gets name of the named user license that will be used when the user logs on
        /// </summary>
        public string NamedUserLicenseName { get; internal set; }
		#endregion
		#endregion

        #region constructors
		/// <summary>
		/// Only for XmlSerializer
		/// </summary>
		public TrusteeInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TrusteeInfo"/> class.
		/// </summary>
        internal TrusteeInfo(LFSecurityIdentifier sid, ISession session)
            : base (session)
		{
            // A sid that matches none of the checks leaves tt at its default value.
            if (AccountReference.IsLFDSAccountSid(sid))
            {
                this.tt = TrusteeType.LfdsAccount;
            }
            else if (AccountReference.IsAccountSid(sid))
            {
				this.tt = TrusteeType.ObnevioUser;
            }
            else if (AccountReference.IsWindowsAccountSid(sid))
			{
				this.tt = TrusteeType.WindowsAccount;
            }
            else if (AccountReference.IsLdapAccountSid(sid))
            {
                this.tt = TrusteeType.LdapAccount;
            }

            this.lfSid = sid;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrusteeInfo"/> class.
        /// </summary>
        internal TrusteeInfo(SecurityIdentifier sid, ISession session)
            : this(LFSecurityIdentifier.ToLFSid(sid), session)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TrusteeInfo"/> class.
		/// </summary>
        internal TrusteeInfo(ISession session)
            : base(session)
		{
		}
        #endregion

		#region methods
        /// <summary>
        /// Returns collection of attributes for this trustee
        /// </summary>
        public TrusteeAttributeCollection GetAttributes()
        {
            return (TrusteeAttributeCollection)this.Interface.GetAttributes();
        }

        /// <summary>
        /// Returns collection of attribute for this trustee based on the
        /// filter provided
        /// </summary>
        public TrusteeAttributeCollection GetAttributes(string filter)
        {
            return (TrusteeAttributeCollection)this.Interface.GetAttributes(filter);
        }

		#region association management
		/// <summary>
        /// Gets the tags that are assigned to this trustee.
		/// </summary>
        public AssignedTagCollection Tags
		{
			get
			{
				return new AssignedTagCollection(this.tags ?? new List<AssignedTag>());
			}
		}

        /// <summary>
        /// Gets a list of the server's watermarks that have been applied to the trustee.
        /// </summary>
        /// <returns>A WatermarkCollection containing the watermarks assigned to this trustee, or null if this trustee's type is not a LF group, LDAP account, LFDS account, or Windows account.</returns>
		public WatermarkCollection GetWatermarks()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
            // Only groups and external accounts carry watermarks. Obnevio users get null here
            // instead of a collection.
            if (this.tt != TrusteeType.ObnevioGroup
                && this.tt != TrusteeType.WindowsAccount
                && this.tt != TrusteeType.LdapAccount
                && this.tt != TrusteeType.LfdsAccount)
			{
                return null;
			}

			this.RetriveWatermarks();

			return new WatermarkCollection(this.watermarks);
		}
		#endregion

		#region rights determination
		/// <summary>
        /// Determines whether the trustee has a particular failure audit mask.
		/// </summary>
		/// <param name="auditmask">The mask to check for.</param>
		/// <returns>True if the trustee has the mask, or false otherwise.</returns>
		public bool HasFailureAuditMask(AuditClasses auditmask)
		{
			return (this.FailureAuditMask & auditmask) == auditmask;
        }

		/// <summary>
        /// Determines whether the trustee has a particular success audit mask.
		/// </summary>
		/// <param name="auditmask">The mask to check for.</param>
		/// <returns>True if the trustee has the mask, or false otherwise.</returns>
		public bool HasSuccessAuditMask(AuditClasses auditmask)
		{
			return (this.SuccessAuditMask & auditmask) == auditmask;
        }

		/// <summary>
        /// Determines whether the trustee has all specified privileges.
		/// </summary>
		/// <param name="pr">The privileges to check for.</param>
        /// <returns>True if the trustee has all the einputted privileges, or false otherwise.</returns>
		public bool HasAllPrivileges(Privileges pr)
		{
			return (this.Privileges & pr) == pr;
		}

		/// <summary>
        /// Determines whether the trustee has at least one of the specified privileges.
		/// </summary>
		/// <param name="pr">The privileges to check for.</param>
        /// <returns>True if the trustee has at least one of the inputted privileges, or false otherwise.</returns>
		public bool HasAnyPrivileges(Privileges pr)
		{
            // An empty request counts as satisfied, which matches HasAllPrivileges for 0.
            return (pr == 0) || (this.Privileges & pr) != 0;
		}

		/// <summary>
        /// Determines whether the trustee has all of the inputted feature rights.
		/// </summary>
		/// <param name="fr">The feature rights to check for.</param>
        /// <returns>True if the trustee has all of the inputted feature rights, or false otherwise.</returns>
		public bool HasAllFeatureRights(FeatureRights fr)
		{
			return (this.FeatureRights & fr) == fr;
		}

		/// <summary>
        /// Determines whether the trustee has at least one of the inputted feature rights.
		/// </summary>
		/// <param name="fr">The feature rights to check for.</param>
        /// <returns>True if the trustee has at least one of the inputted feature rights, or false otherwise.</returns>
		public bool HasAnyFeatureRights(FeatureRights fr)
		{
            // An empty request counts as satisfied, the same as for privileges.
            return (fr == 0) || (this.FeatureRights & fr) != 0;
        }
		#endregion

		#region modifiers
		/// <summary>
		/// Applies a tag to the trustee.
		/// </summary>
		public void AssignTag(TagInfo tagInfo)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (tagInfo == null)
			{
				throw new ArgumentNullException("tagInfo");
			}
			if (tagInfo.IsNew)
			{
				throw new ArgumentException("Tag must be saved before it can be assigned.", "tagInfo");
			}

			this.AssignTag(new AssignedTag(tagInfo.Id, tagInfo.Name, tagInfo.IsSecure));
		}

		/// <summary>
		/// Assigns a tag to the trustee.
		/// </summary>
		public void AssignTag(AssignedTag tagReference)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// A new trustee has no server identity to load tags from, so assigning a tag before
			// the trustee is identified is refused.
			if (this.tags == null)
			{
				if (this.IsNew)
				{
					throw new InvalidOperationException();
				}
				else
				{
					//user's may have no initial tags, so treat this like we retrieved an empty list.
					this.tags = new List<AssignedTag>();
				}
			}
			else if (this.tags.Contains(tagReference))
			{
				return;
			}

			// If the tag was unassigned locally and is now assigned again, the two edits cancel
			// out, so nothing is queued for the server.
			if (this.tagsToUnassign != null && this.tagsToUnassign.Remove(tagReference))
			{
				this.tags.Add(tagReference);
				return;
			}

			this.tags.Add(tagReference);
			if (this.tagsToAssign == null)
			{
				this.tagsToAssign = new List<AssignedTag>();
			}
			this.tagsToAssign.Add(tagReference);
		}

		/// <summary>
		/// Removes a tag from the trustee.
		/// </summary>
		public bool UnassignTag(TagInfo tagInfo)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (tagInfo == null)
			{
				throw new ArgumentNullException("tagInfo");
			}
			if (tagInfo.IsNew)
			{
				throw new ArgumentException("Tag must be saved before it can be unassigned.", "tagInfo");
			}
			return this.UnassignTag(new AssignedTag(tagInfo.Id, tagInfo.Name, tagInfo.IsSecure));
		}

		/// <summary>
		/// Removes a tag from the trustee.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "It is known that tagReference is not null, or if it were, it wouldn't matter.")]
		public bool UnassignTag(AssignedTag tagReference)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			// A new trustee simply has no tags. A stored trustee whose tags were never loaded
			// cannot tell whether the tag exists, so the call throws.
			if (this.tags == null)
			{
				if (this.IsNew)
				{
					return false;
				}
				else
				{
					throw new InvalidOperationException("The set of tags must be retrieved first.");
				}
			}

			if (this.tags.Remove(tagReference))
			{
				// Removing a tag that was only assigned locally just drops the pending assignment,
				// and the server is never told about it.
				if (this.tagsToAssign != null && this.tagsToAssign.Remove(tagReference))
				{
					return true;
				}
				if (this.tagsToUnassign == null)
				{
					this.tagsToUnassign = new List<AssignedTag>();
				}
				this.tagsToUnassign.Add(tagReference);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Adds a watermark to the trustee.
		/// </summary>
		public void AddWatermark(string watermark)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (watermark == null)
			{
				throw new ArgumentNullException("watermark");
			}

			// The server list is loaded first, so Contains and Remove work against the real set
			// rather than an empty one.
			this.RetriveWatermarks();

			if (this.watermarks.Contains(watermark))
			{
				return;
			}

			this.watermarks.Add(watermark);

			if (this.watermarksToAdd == null)
			{
				this.watermarksToAdd = new List<string>();
			}
			this.watermarksToAdd.Add(watermark);
		}

		/// <summary>
		/// Removes a watermark from the trustee.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We know that watermark is not null or we would have thrown by now.")]
		public bool RemoveWatermark(string watermark)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (watermark == null)
			{
				throw new ArgumentNullException("watermark");
			}

			this.RetriveWatermarks();

			if (this.watermarks.Remove(watermark))
			{
				// This mirrors the tag logic: a watermark that was added and then removed before
				// any save cancels out.
				if (this.watermarksToAdd != null && this.watermarksToAdd.Remove(watermark))
				{
					return true;
				}
				if (this.watermarksToRemove == null)
				{
					this.watermarksToRemove = new List<string>();
				}
				this.watermarksToRemove.Add(watermark);
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

        #region persistence
		/// <summary>
		/// Deletes the trustee from the server.
		/// </summary>
		public void Delete()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (this.IsNew)
			{
				throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
			}
			this.WillDelete = true;
		}

        /// <summary>
        /// Refreshes the trustee from the server.
        /// </summary>
        /// <param name="keepChanges">True to retain any changes that were made since the last data was retrieved from the server.  The default is false.</param>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            TrusteeFields fields = TrusteeFields.All;
            // The default refresh loads every direct field plus NamedUserStatus and leaves out the
            // effective values, so the fields hold the trustee's own settings.
            fields &= ~TrusteeFields.EffectiveAuditMasks;
            fields &= ~TrusteeFields.EffectiveFeatureRights;
            fields &= ~TrusteeFields.EffectivePrivileges;
            fields &= ~TrusteeFields.EffectiveReadonly;
            fields &= ~TrusteeFields.EffectiveTags;
            Refresh(fields, keepChanges);
        }

		/// <summary>
		/// Refreshes the trustee from the server.
		/// </summary>
        /// <param name="fields">The fields to retrieve from the server.</param>
        /// <param name="keepChanges">True to retain any changes that were made since the last data was retrieved from the server.  The default is false.</param>
        public void Refresh(TrusteeFields fields, bool keepChanges)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (this.IsNew)
			{
				throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
			}
			if (!this.IsConnected)
			{
				throw new NoConnectionException();
			}

            // The server reply goes into a fresh instance so that a partial or failed read leaves
            // this object's values untouched until the merge below.
            TrusteeInfo requestItem = new TrusteeInfo(lfSid, Session);

			Trustee.GetFromServer(requestItem, this.GetRefreshUrl(fields), Session);

			if (!keepChanges)
			{
				this.WillDelete = false;
				this.setProps = 0;
			}


			// Each server value is copied only when the matching local property is unmodified.
			// With keepChanges set, local edits survive the refresh. Without it, setProps was just
			// cleared, so every value is overwritten.
			if (!this.IsPropertyModified(TrusteeProperties.Privileges))
			{
				this.privileges = requestItem.privileges;
			}

			if (!this.IsPropertyModified(TrusteeProperties.FeatureRights))
			{
				this.featureRights = requestItem.featureRights;
			}

			if (!this.IsPropertyModified(TrusteeProperties.AuditMask))
			{
				this.successAuditMask = requestItem.successAuditMask;
				this.failureAuditMask = requestItem.failureAuditMask;
			}
			if (!this.IsPropertyModified(TrusteeProperties.AuditMaskAssigned))
			{
				this.auditMaskAssigned = requestItem.auditMaskAssigned;
			}

			if (!this.IsPropertyModified(TrusteeProperties.ReadonlyAccess))
			{
				this.readonlyaccess = requestItem.readonlyaccess;
			}

			// The pending tag lists are dropped together with the local tag list. Otherwise a
			// later Save would replay assignments against a list the server has already replaced.
			if (!this.IsPropertyModified(TrusteeProperties.Tags))
			{
				this.tags = requestItem.tags;
				tagsToAssign = tagsToUnassign = null;
			}

			//properties that can never be modified without refreshing
			this.lastLogin = requestItem.lastLogin;
            this.lastLogOut = requestItem.lastLogOut;
			this.isSecured = requestItem.isSecured;
			this.linkedAccounts = requestItem.linkedAccounts;

			this.tt = requestItem.tt;
			this.lfSid = requestItem.lfSid;
			this.isUser = requestItem.isUser;
			this.friendlyName = requestItem.friendlyName;
			this.distinguishedName = requestItem.distinguishedName;
            this.nameduserStatus = requestItem.nameduserStatus;
            this.lfdsName = requestItem.LfdsName;
            this.lfdsOrganization = requestItem.LfdsOrganization;

            // The pending state is cleared only when nothing is left to save. With keepChanges,
            // pending edits keep the object flagged.
            if (!this.WillDelete && this.setProps == 0)
			{
				this.ClearPending();
			}
        }

		/// <summary>
		/// Saves all changes to the server made to this trustee since the last save.
		/// </summary>
		public override void Save()
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if (this.IsNew)
			{
				throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);
			}

			if (!this.IsConnected)
			{
				throw new NoConnectionException();
			}

			// Deleting the security settings skips the property save. The tag and watermark calls
			// below still run with the trustee's sid, which is cleared afterwards.
			if (this.WillDelete)
			{
                Trustee.DeleteSecurity(lfSid, Session);
				this.isSecured = false;
			}
			else
			{
				if (this.IsModified)
				{
					// Obnevio users and groups are saved at their own trustee path. Windows, LDAP
					// and LFDS accounts all go to the shared account security endpoint, and the
					// account reference passed alongside carries their identity.
					HttpUrl url = new HttpUrl((this.tt != TrusteeType.LdapAccount) && (this.tt != TrusteeType.WindowsAccount) && (this.tt != TrusteeType.LfdsAccount) ? "/+LF/trustee/" + this.lfSid.Value : "/+LF/setacctsec");
					Trustee.SaveToServer(this, new AccountReference(lfSid, this.distinguishedName, this.friendlyName, this.isUser, this.tt), url, Session);
				}
			}

			// Unassignments are sent before assignments, and watermark removals before additions.
			// Both pairs are kept disjoint by the modifier methods, so the order only matters on
			// the server side.
			if (this.tagsToUnassign != null && this.tagsToUnassign.Count > 0)
			{
				foreach (AssignedTag assignedTag in this.tagsToUnassign)
				{
                    Trustee.UnassignTag(new AccountReference(lfSid, distinguishedName, friendlyName, isUser, tt), assignedTag.TagId, Session);
                }
			}

			if (this.tagsToAssign != null && this.tagsToAssign.Count > 0)
			{
				foreach (AssignedTag assignedTag in this.tagsToAssign)
				{
                    Trustee.AssignTag(new AccountReference(lfSid, distinguishedName, friendlyName, isUser, tt), assignedTag.TagId, Session);
                }
			}

			if (this.watermarksToRemove != null && this.watermarksToRemove.Count > 0)
			{
				foreach (String watermark in this.watermarksToRemove)
				{
                    Trustee.RemoveWatermark(lfSid, watermark, Session);
                }
			}

			if (this.watermarksToAdd != null && this.watermarksToAdd.Count > 0)
			{
				foreach (String watermark in this.watermarksToAdd)
				{
                    Trustee.AddWatermark(lfSid, watermark, Session);
                }
			}

			// All pending lists and flags are reset after a save, including the tag and watermark
			// queues, which IsModified does not track.
			this.tagsToAssign = this.tagsToUnassign = null;
			this.watermarksToRemove = this.watermarksToAdd = null;
			if (this.WillDelete)
			{
				// Clearing lfSid makes IsNew true again, so any later Save, Refresh or Delete
				// throws until the object is identified again.
				this.lfSid = null;
			}
			this.setProps = 0;
			this.ClearPending();
        }

		/// <summary>
		/// Windows, LDAP and LFDS accounts are looked up by a sid query parameter. Obnevio
		/// trustees use the sid as a path segment.
		/// </summary>
		private HttpUrl GetRefreshUrl(TrusteeFields fields)
		{
            HttpUrl url = null;
            if (this.tt == TrusteeType.WindowsAccount)
			{
				url = new HttpUrl("/+LF/winacct");
				url.InsertQuery("sid", this.lfSid.Value);
			}
            else if (this.tt == TrusteeType.LdapAccount)
            {
                url = new HttpUrl("/+LF/ldapacct");
                url.InsertQuery("sid", this.lfSid.Value);
            }
            else if (this.tt == TrusteeType.LfdsAccount)
            {
                url = new HttpUrl("/+LF/lfdsacct");
                url.InsertQuery("sid", this.lfSid.Value);
            }
            else
			{
				url = new HttpUrl("/+LF/trustee");
				url.AddPathComponent(this.lfSid.Value);
			}

			url.InsertQuery("fields", Trustee.GetFragmentFromFields(fields));
            return url;
		}
        #endregion
        #region watermarks
        private void RetriveWatermarks()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The list is fetched lazily, at most once per object. A new trustee starts with an
            // empty list because it has no sid to query by.
            if (this.watermarks == null)
            {
                if (this.IsNew)
                {
                    this.watermarks = new List<string>();
                }
                else
                {
                    string xpath = "/+LF/watermark?sid=" + this.lfSid.Value;
                    this.watermarks = (List<string>)Trustee.GetWatermarksFromServer(
                        new HttpUrl(xpath),
                        this.Session);
                }
            }
        }
        #endregion
        #endregion
        #region internal members
        #region (de)serialization
		/// <summary>
		/// Populates the trustee from XML information.
		/// </summary>
		/// <param name="reader">The reader to use for extracting the XML info.</param>
        internal void FromXml(XmlReader reader)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			string tag = reader.LocalName;

			if (tag == "winacct")
			{
				this.tt = TrusteeType.WindowsAccount;
				if (reader.MoveToFirstAttribute())
				{
					do
					{
						if (reader.LocalName == "sid")
						{
                            this.lfSid = new LFSecurityIdentifier(reader.Value);
						}
					}
					while (reader.MoveToNextAttribute());
				}
			}
            else if (tag == "lfdsacct")
            {
                this.tt = TrusteeType.LfdsAccount;
				if (reader.MoveToFirstAttribute())
				{
					do
					{
						if (reader.LocalName == "sid")
						{
                            this.lfSid = new LFSecurityIdentifier(reader.Value);
						}
                        else if (reader.LocalName == "organization")
                        {
                            this.lfdsOrganization = reader.Value;
                        }
                        else if (reader.LocalName == "name")
                        {
                            this.lfdsName = reader.Value;
                        }
                        else if (reader.LocalName == "isuser")
                        {
                            this.isUser = reader.Value == "1";
                        }
					}
					while (reader.MoveToNextAttribute());
                }
            }
            else if (tag == "ldapacct")
            {
                this.tt = TrusteeType.LdapAccount;
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.LocalName == "sid")
                        {
                            this.lfSid = new LFSecurityIdentifier(reader.Value);
                        }
                        else if (reader.LocalName == "distinguishedname")
                        {
                            this.distinguishedName = reader.Value;
                        }
                        else if (reader.LocalName == "name")
                        {
                            this.friendlyName = reader.Value;
                        }
                        else if (reader.LocalName == "isuser")
                        {
                            this.isUser = (reader.Value == "1");
                        }
                    }
                    while (reader.MoveToNextAttribute());
				}
            }
			else if (tag == "trustee")
			{
				this.isSecured = true;
			}

			// The loop reads child elements in the CR namespace until the end tag of the element
			// it started on. The "eff" elements fill the same fields as the direct ones, so
			// whichever comes last in the reply wins.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ServerXmlNamespaces.CR)
				{
					if (reader.LocalName == "sid")
					{
                        this.lfSid = new LFSecurityIdentifier(reader.ReadString());
					}
					else if (reader.LocalName == "tt")
					{
						// Any trustee type value other than "group" is treated as a user.
						this.tt = reader.ReadString() == "group" ? TrusteeType.ObnevioGroup : TrusteeType.ObnevioUser;
					}
					else if (reader.LocalName == "priv" || reader.LocalName == "effpriv")
					{
						this.privileges = (Privileges)(XmlUtil.ToUInt32(reader.ReadString()));
					}
					else if (reader.LocalName == "uif" || reader.LocalName == "effuif")
					{
						this.featureRights = (FeatureRights)(XmlUtil.ToUInt32(reader.ReadString()));
					}
					else if (reader.LocalName == "auditmaskassigned")
					{
						this.auditMaskAssigned = reader.ReadString() == "T";
					}
					else if (reader.LocalName == "auditmask" || reader.LocalName == "effauditmask")
					{
						// An empty audit mask element reads as 0, which clears both masks.
						uint encodedAuditMask = 0;
						string encodedUintString = reader.ReadString();

						if (!String.IsNullOrEmpty(encodedUintString))
						{
							encodedAuditMask = XmlUtil.ToUInt32(encodedUintString);
						}

						// The server packs both audit masks into one value: success bits sit in
						// the even positions and failure bits in the odd ones. Masking with
						// 0x55555555 keeps the even bits, and shifting right by one first brings
						// the odd bits down. For example, 0b1110 gives success 0b0100 and failure
						// 0b0101.
						this.successAuditMask = (AuditClasses)(int)((uint)encodedAuditMask & 0x55555555);
						this.failureAuditMask = (AuditClasses)(int)((uint)(encodedAuditMask >> 1) & 0x55555555);
					}
					else if (reader.LocalName == "readonlyaccess" || reader.LocalName == "effreadonly")
					{
						this.readonlyaccess = reader.ReadString() == "T";
					}
                    else if (reader.LocalName == "lastlogon")
                    {
                        DateTime dt;

                        // The timestamps are normalized to UTC. A value that cannot be parsed
                        // falls back to MinValue, which the LastLogOn and LastLogOut getters
                        // return unconverted as "never".
                        if (DateTime.TryParse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dt))
                        {
                            lastLogin = dt;
                        }
                        else
                        {
                            lastLogin = DateTime.MinValue;
                        }
					}
                    else if (reader.LocalName == "lastlogout")
                    {
                        DateTime dt;

                        if (DateTime.TryParse(reader.ReadString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dt))
                        {
                            lastLogOut = dt;
                        }
                        else
                        {
                            lastLogOut = DateTime.MinValue;
                        }
                    }
                    else if (reader.LocalName == "nameduserstatus")
                    {
                        // Named user status comes from different elements by type: nameduserstatus
                        // for external accounts, lfnameduserstatus for Obnevio users and groups.
                        // The other element is skipped without being read.
                        if (this.tt != TrusteeType.ObnevioUser && this.tt != TrusteeType.ObnevioGroup)
                        {
                            string status = reader.ReadString();
                            if (!String.IsNullOrEmpty(status))
                            {
                                nameduserStatus = (NamedUserStatus)XmlConvert.ToInt32(status);
                            }
                        }
                    }
                    else if (reader.LocalName == "lfnameduserstatus")
                    {
                        if (this.tt == TrusteeType.ObnevioUser || this.tt == TrusteeType.ObnevioGroup)
                        {
                            string status = reader.ReadString();
                            if (!String.IsNullOrEmpty(status))
                            {
                                nameduserStatus = (NamedUserStatus)XmlConvert.ToInt32(status);
                            }
                        }
                    }
                    else if (reader.LocalName == "nameduserlicensename")
                    {
                        if (this.tt == TrusteeType.ObnevioUser || this.tt == TrusteeType.ObnevioGroup)
                        {
                            this.NamedUserLicenseName = reader.ReadString();
                        }
                    }
					else if (reader.LocalName == "issecured")
					{
						this.isSecured = reader.ReadString() == "T";
					}
                    else if (reader.LocalName == "linkedaccts")
                    {
                        // The list is replaced even when the element is empty, so a reply without
                        // linked accounts clears any previous list. Only winacct, ldapacct and
                        // trustee children are kept.
                        this.linkedAccounts = new List<IAccountReference>();
                        if (!reader.IsEmptyElement)
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ServerXmlNamespaces.CR)
                                {
                                    if (reader.LocalName == "winacct" || reader.LocalName == "ldapacct" || reader.LocalName == "trustee")
                                    {
                                        linkedAccounts.Add(new AccountReference(reader));
                                    }
                                }
                                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "linkedaccts")
                                {
                                    break;
                                }
                            }
                        }
                    }
					else if (reader.LocalName == "tags")
					{
						// The tags and efftags elements both overwrite the same tag list. An
						// assigned tag that lacks an attribute keeps its default: id 0, empty
						// name, not secure.
						this.tags = new List<AssignedTag>();
						if (!reader.IsEmptyElement)
						{
							while (reader.Read())
							{
								if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ServerXmlNamespaces.CR && reader.LocalName == "tag")
								{
									int id = 0;
									string name = "";
									bool isSecure = false;
									if (reader.MoveToFirstAttribute())
									{
										do
										{
											if (reader.LocalName == "id")
											{
												id = XmlConvert.ToInt32(reader.Value);
											}
											else if (reader.LocalName == "name")
											{
												name = reader.Value;
											}
											else if (reader.LocalName == "secure")
											{
												isSecure = reader.Value == "1";
											}
										}
										while (reader.MoveToNextAttribute());
									}
									this.tags.Add(new AssignedTag(id, name, isSecure));
								}
								else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == ServerXmlNamespaces.CR && reader.LocalName == "tags")
								{
									break;
								}
							}
						}
					}
					else if (reader.LocalName == "efftags")
					{
						this.tags = new List<AssignedTag>();
						if (!reader.IsEmptyElement)
						{
							while (reader.Read())
							{
								if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == ServerXmlNamespaces.CR && reader.LocalName == "tag")
								{
									int id = 0;
									string name = "";
									bool isSecure = false;
									if (reader.MoveToFirstAttribute())
									{
										do
										{
											if (reader.LocalName == "id")
											{
												id = XmlConvert.ToInt32(reader.Value);
											}
											else if (reader.LocalName == "name")
											{
												name = reader.Value;
											}
											else if (reader.LocalName == "secure")
											{
												isSecure = reader.Value == "1";
											}
										}
										while (reader.MoveToNextAttribute());
                                    }
									this.tags.Add(new AssignedTag(id, name, isSecure));
                                }
								else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == ServerXmlNamespaces.CR && reader.LocalName == "efftags")
								{
									break;
                                }
                            }
                        }
                    }
                }
				else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == ServerXmlNamespaces.CR && reader.LocalName == tag)
				{
					break;
				}
            }
        }

		/// <summary>
		/// Serializes the trustee's modified data to XML.
		/// </summary>
		/// <param name="writer">The XmlWriter to which output is written.</param>
		/// <param name="allProps">Indicates whether all properties migrate to the Xml, even those that are not modified, or only those that are modified.</param>
        internal void ToXml(XmlWriter writer, bool allProps, AccountReference acctRef)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
			bool hasAcctTag = false;
			// Windows, LDAP and LFDS accounts are wrapped in a col element with an account child,
			// and hasAcctTag makes sure the extra wrapper is closed at the end.
			if (acctRef != null)
			{
				if (acctRef.TrusteeType == TrusteeType.WindowsAccount)
				{
					writer.WriteStartElement("LF", "col", ServerXmlNamespaces.CR);
					writer.WriteAttributeString("xmlns", "D", null, ServerXmlNamespaces.DAV);
					writer.WriteStartElement("winacct", ServerXmlNamespaces.CR);
                    writer.WriteAttributeString("sid", acctRef.LFToSecurityIdentifier().Value);
					hasAcctTag = true;
				}
				else if (acctRef.TrusteeType == TrusteeType.LdapAccount)
                {
                    writer.WriteStartElement("LF", "col", ServerXmlNamespaces.CR);
					writer.WriteAttributeString("xmlns", "D", null, ServerXmlNamespaces.DAV);
					writer.WriteStartElement("ldapacct", ServerXmlNamespaces.CR);
                    writer.WriteAttributeString("sid", acctRef.LFToSecurityIdentifier().Value);
                    writer.WriteAttributeString("distinguishedname", acctRef.AccountName);
					hasAcctTag = true;
				}
                else if (acctRef.TrusteeType == TrusteeType.LfdsAccount)
                {
                    writer.WriteStartElement("LF", "col", ServerXmlNamespaces.CR);
					writer.WriteAttributeString("xmlns", "D", null, ServerXmlNamespaces.DAV);
					writer.WriteStartElement("lfdsacct", ServerXmlNamespaces.CR);
                    writer.WriteAttributeString("sid", acctRef.LFToSecurityIdentifier().Value);
					hasAcctTag = true;
				}
				else
				{
					writer.WriteStartElement("LF", "trustee", ServerXmlNamespaces.CR);
				}
			}
			else
			{
				writer.WriteStartElement("LF", "trustee", ServerXmlNamespaces.CR);
			}

			// Privileges and the audit flag are written only when modified, even when allProps is
			// true. Feature rights and read-only access follow allProps.
			if (this.IsPropertyModified(TrusteeProperties.Privileges))
			{
				writer.WriteElementString("priv", ServerXmlNamespaces.CR, XmlConvert.ToString((uint)this.privileges));
			}

			if (allProps || this.IsPropertyModified(TrusteeProperties.FeatureRights))
			{
				writer.WriteElementString("uif", ServerXmlNamespaces.CR, XmlConvert.ToString((uint)this.featureRights));
			}

			if (allProps || this.IsPropertyModified(TrusteeProperties.ReadonlyAccess))
			{
				writer.WriteElementString("readonlyaccess", ServerXmlNamespaces.CR, this.readonlyaccess ? "T" : "F");
			}

            if (this.IsPropertyModified(TrusteeProperties.AuditMaskAssigned))
            {
                writer.WriteElementString("auditmaskassigned", ServerXmlNamespaces.CR, this.auditMaskAssigned ? "T" : "F");
            }

			// A change to the flag alone also resends the packed mask, so the server gets a
			// consistent pair.
			if (this.IsPropertyModified(TrusteeProperties.AuditMask) || this.IsPropertyModified(TrusteeProperties.AuditMaskAssigned))
			{
				// This is the inverse of the packing in FromXml: failure bits shift into the odd
				// positions and success bits stay in the even ones. The result is only lossless
				// while each AuditClasses value uses even bit positions alone.
				uint auditMask = ((uint)this.failureAuditMask << 1) | ((uint)this.successAuditMask);

				writer.WriteElementString("auditmask", ServerXmlNamespaces.CR, XmlConvert.ToString(auditMask));
			}

			writer.WriteEndElement();

			if (hasAcctTag)
			{
				writer.WriteEndElement();
			}
		}
		#endregion

		#region modifications
		private void NoteModification(TrusteeProperties property)
		{
			this.setProps |= property;
			this.SetPending();
		}

		private bool IsPropertyModified(TrusteeProperties property)
		{
			return (this.setProps & property) != 0;
		}
		#endregion

		#region ObnevioObject
		ITrusteeAttributeCollection ITrusteeInfo.GetAttributes()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return this.GetAttributes(null);
        }

        ITrusteeAttributeCollection ITrusteeInfo.GetAttributes(string filter)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
            {
                throw new NoConnectionException();
            }

            TrusteeAttributeCollection retval = new TrusteeAttributeCollection(lfSid, Session);

            retval.Filter = filter;

            // The collection is loaded from the server straight away, so the caller gets it
            // populated.
            retval.Refresh(false);

            return retval;
        }
        /// <summary>
        /// Calls go through the interface so that the explicit ITrusteeInfo implementations run,
        /// including their connection check.
        /// </summary>
        private ITrusteeInfo Interface
        {
            get { return this; }
        }
        #endregion
        #endregion
    }
}
