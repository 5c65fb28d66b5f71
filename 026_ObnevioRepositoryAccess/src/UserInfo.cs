namespace Obnevio.RepositoryAccess
{
    using System;

    using Obnevio.HttpClient;
    using MileVia;
    using MileVia.Globalization;
    using MileVia.Security;
    using MileVia.Security.Principal;
    using MileVia.Xml;

    /// <summary>Information about a user in a Repository.</summary>
    [Serializable]
    public sealed class UserInfo : AccountInfo, IUserInfo
    {
        /// <summary>
        /// Gets the type of the trustee entry.
        /// </summary>
        public override TrusteeType TrusteeType
        {
            get
            {
                return TrusteeType.ObnevioUser;
            }
        }

        /// <summary>Sets the user's password.</summary>
        /// <value>The user's password.</value>
        /// <exception cref="ArgumentNullException">The password is <see langword="null"/>.</exception>
        public string Password
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // The password is stored and sent on save, but it cannot be read back through this
                // property.
                this.password_ = value;
                this.NoteModification(AccountProperties.Password);
            }
        }

        /// <summary>Gets or sets whether the user can change his/her account password.</summary>
        /// <value>Whether the user can change his/her account password.</value>
        /// <remarks>
        ///	The direct read-write export method for this property is named "can_change_passwd",
        ///	and determines whether a user can change their own password.
        /// </remarks>
        public bool CanChangePassword
        {
            get
            {
                return this.canChangePassword;
            }

            set
            {
                if (value != this.canChangePassword)
                {
                    this.canChangePassword = value;
                    // The server flag has the opposite meaning to this property: ChangePass is set
                    // when the user may NOT change the password.
                    this.flags = value ? this.flags & ~AccountFlags.ChangePass : this.flags | AccountFlags.ChangePass;
                    this.NoteModification(AccountProperties.Flags);
                }
            }
        }

        /// <summary>Gets or sets whether the user can use his/her account password.</summary>
        /// <value>Whether the user can use his/her account password.</value>
        /// <remarks>
        /// <para>
        ///	The direct read-write export method for this property is named "can_use_passwd",
        ///	and determines whether a user can log on to Obnevio using their own username and
        ///	password.
        /// </para>
        /// </remarks>
        public bool CanUsePassword
        {
            get
            {
                return this.canUsePassword;
            }

            set
            {
                if (value != this.canUsePassword)
                {
                    this.canUsePassword = value;
                    // UsePass is inverted in the same way. The flag is set when the user may not
                    // use the password.
                    this.flags = value ? this.flags & ~AccountFlags.UsePass : this.flags | AccountFlags.UsePass;
                    this.NoteModification(AccountProperties.Flags);
                }
            }
        }

        /// <summary>Gets or sets whether the user is disabled.</summary>
        /// <value>Whether the user is disabled.</value>
        /// <remarks>
        ///	The direct read-write export method for this property is named "disabled",
        ///	and determines whether the user is able to log in with their user account through
        ///	the Web Access.
        /// </remarks>
        public bool IsDisabled
        {
            get
            {
                return this.disabled;
            }

            set
            {
                if (value != this.disabled)
                {
                    this.disabled = value;
                    this.flags = value ? this.flags | AccountFlags.Disabled : this.flags & ~AccountFlags.Disabled;
                    this.NoteModification(AccountProperties.Flags);
                }
            }
        }

        /// <summary>Gets the last time the user logged on, Coordinated Universal Time (UTC).</summary>
        /// <value>
        /// The last time the user logged on, Coordinated Universal Time (UTC), or 
        /// <see cref="DateTime.MinValue" /> if the user hasn't logged in before.
        /// </value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "lastlogondt",
        ///	and displays the date and time that the user's account last logged in to the
        ///	Repository.
        /// </remarks>
        public DateTime LastLogOnUtc
        {
            get
            {
                return this.lastLogOn;
            }
        }

        /// <summary>Gets the last time the user logged on, in local time.</summary>
        /// <value>The last time the user logged on, in local time.</value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "lastlogondt",
        ///	and displays the date and time that the user's account last logged in to the
        ///	Repository.
        /// </remarks>
        public DateTime LastLogOn
        {
            get
            {
                // MinValue marks "never" and is returned unconverted, because converting it to
                // local time could shift or overflow it.
                if (this.LastLogOnUtc == DateTime.MinValue)
                {
                    return this.LastLogOnUtc;
                }
                else
                {
                    return this.Session.GetSessionLocale().ToLocalTime(this.LastLogOnUtc);
                }
            }
        }

        /// <summary>Gets the last time the user logged off, Coordinated Universal Time (UTC).</summary>
        /// <value>
        /// The last time the user logged off, Coordinated Universal Time (UTC), or 
        /// <see cref="DateTime.MinValue"/> if the user hasn't logged in before.
        /// </value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "lastlogoutdt",
        ///	and displays the date and time that the user's account last logged out from the
        ///	Repository.
        /// </remarks>
        public DateTime LastLogOutUtc
        {
            get
            {
                return this.lastLogOut;
            }
        }

        /// <summary>Gets the last time the user logged off, in local time.</summary>
        /// <value>The last time the user logged off, in local time.</value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "lastlogoutdt",
        ///	and displays the date and time that the user's account last logged out from the
        ///	Repository.
        /// </remarks>
        public DateTime LastLogOut
        {
            get
            {
                if (this.LastLogOutUtc == DateTime.MinValue)
                {
                    return this.LastLogOutUtc;
                }
                else
                {
                    return this.Session.GetSessionLocale().ToLocalTime(this.LastLogOutUtc);
                }
            }
        }

        /// <summary>
        /// Gets the last time the user changed his/hers password, Coordinated Universal Time (UTC).
        /// </summary>
        /// <value>
        /// The last time the user changed his/hers password, Coordinated Universal Time (UTC), or 
        /// <see cref="DateTime.MinValue"/> if the user hasn't logged in before.
        /// </value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "lastpasswdchangedt",
        ///	and displays the date and time that the user's account password was last changed.
        /// </remarks>
        public DateTime LastPasswordChangeUtc
        {
            get
            {
                return this.lastPasswordChange;
            }
        }

        /// <summary>Gets the last time the user changed his/hers password, in local time.</summary>
        /// <value>The last time the user changed his/hers password in local time.</value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "lastpasswdchangedt",
        ///	and displays the date and time that the user's account password was last changed.
        /// </remarks>
        public DateTime LastPasswordChange
        {
            get
            {
                if (this.LastPasswordChangeUtc == DateTime.MinValue)
                {
                    return this.LastPasswordChangeUtc;
                }
                else
                {
                    return this.Session.GetSessionLocale().ToLocalTime(this.LastPasswordChangeUtc);
                }
            }
        }

        /// <summary>Gets or sets whether the user is required to change the password on next logon.</summary>
        /// <value>
        /// Whether the user is required to change the password on next logon.
        /// </value>
        /// <remarks>
        ///	For setting, the direct read-write export method for this property is named "must_change_passwd",
        ///	and determines whether the user is required to change his/her password after the user's
        ///	last logon.
        /// </remarks>
        public bool MustChangePassword
        {
            get
            {
                // -1 means no temporary password. Any value of 0 or more means the password must
                // be changed.
                return this.TemporaryPasswordAgeLimit != -1;
            }

            set
            {
                if (value)
                {
                    // Setting true gives the value 0. Setting false gives -1, discarding any
                    // positive limit that was set.
                    this.TemporaryPasswordAgeLimit = 0;
                }
                else
                {
                    this.TemporaryPasswordAgeLimit = -1;
                }
            }
        }

        /// <summary>Gets or sets whether the user password never expires.</summary>
        /// <value>
        /// Whether the user password never expires.
        /// </value>
        /// <remarks>
        ///	The direct read-write export method for this property is named "pass_never_expires",
        ///	and determines whether the user's password is set to expire.
        /// </remarks>
        public bool PasswordNeverExpires
        {
            get
            {
                return this.passwordNeverExpires;
            }

            set
            {
                if (value != this.passwordNeverExpires)
                {
                    this.passwordNeverExpires = value;
                    this.flags = value ? this.flags | AccountFlags.NeverExpire : this.flags & ~AccountFlags.NeverExpire;
                    this.NoteModification(AccountProperties.Flags);
                }
            }
        }

        /// <summary>Gets or sets the temporary password age limit. </summary>
        /// <value>The number of successful logins that a temporary password can be used.</value>
        /// <exception cref="ArgumentOutOfRangeException">The number is less than <c>-1</c>.</exception>
        public int TemporaryPasswordAgeLimit
        {
            get
            {
                return this.tempPassword;
            }

            set
            {
                // -1 is the "not required" sentinel. Values of 0 and above are allowed.
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                if (value != this.tempPassword)
                {
                    this.tempPassword = value;
                    this.NoteModification(AccountProperties.TempPassword);
                }
            }
        }

        /// <summary>Gets if a Named User License is assigned to the user.</summary>
        /// <value>Whether the user has a named user license.</value>
        /// <remarks>
        ///	The direct read-only export method for this property is named "status",
        ///	and displays the named user's status.
        /// </remarks>
        public NamedUserStatus NamedUserStatus
        {
            get
            {
                return this.status;
            }
            // The status is read-only to callers and is only assigned inside the class, including
            // in the copy constructor. It is not flagged as modified.
            private set
            {
                if (this.status != value)
                {
                    this.status = value;
                }
            }
        }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserInfo"/> class for accessing users in the repository.
        /// </summary>
        public UserInfo() { }

        /// <summary>Initializes a new instance of the <see cref="UserInfo"/> class for accessing from the given repository.</summary>
        /// <param name="userId">The user ID.</param>
        /// <param name="session">A valid session.</param>
        internal UserInfo(int userId, ISession session)
            : base(session)
        {
            this.id = userId;
        }

        /// <summary>Initializes a new instance of the <see cref="UserInfo"/> class for accessing from the given repository.</summary>
        /// <param name="session">A valid session.</param>
        internal UserInfo(ISession session)
            : base(session) { }

        //
        // ensure this constructor also copies all new properties
        //

        /// <summary>Initializes a new instance of the <see cref="UserInfo"/> class from another <see cref="UserInfo"/>.</summary>
        /// <param name="source">The <see cref="UserInfo"/> object to clone.</param>
        public UserInfo(UserInfo source)
            : base(source)
        {
            // The setters are used, so each copied value is flagged as modified. A null source
            // password throws ArgumentNullException.
            this.Password = source.password_;
            this.IsDisabled = source.disabled;
            // This is copied from the source temporary password age limit, so the copy keeps
            // the same limit.
            this.TemporaryPasswordAgeLimit = source.tempPassword;
            this.PasswordNeverExpires = source.passwordNeverExpires;
            this.CanChangePassword = source.canChangePassword;
            this.CanUsePassword = source.canUsePassword;
            this.NamedUserStatus = source.status;
        }
        #endregion
    }
}
