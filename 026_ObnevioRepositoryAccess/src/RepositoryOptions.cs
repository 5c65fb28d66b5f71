using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Activity;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Controls the options for a Obnevio Repository.
    /// </summary>
    /// <remarks>
    /// This class uses a "sparse cache" data model.  That is, the properties are cached
    /// until one or more are changed, at which point all outstanding changes are submitted
    /// to the Repository.  Use the Refresh method to get the current value for a single
    /// option, ignoring all pending changes.  Use the Save method to save the pending value
    /// for a single option.  You can also use Refresh() and Save() to operate on all
    /// of the options, but Refresh() will replace all pending changes.  Refresh(bool) will
    /// allow you to specify whether to keep pending changes.
    /// </remarks>
    [Serializable]
    public sealed class RepositoryOptions : MarshalByRefObject, IRepositoryOptions
    {
        // keep the values we currently know about
        private class OptionValue
        {
            // value of this option
            private string val;
            /// <summary>
            /// Set only by the Value setter when the text actually differs, and cleared only by
            /// Refresh and Save. Writing the original text back after an edit does not clear it.
            /// </summary>
            public bool IsChanged { get; set; }

            /// <summary>The current value of the option.</summary>
            /// <remarks>
            /// Setting this property will not change the
            /// Repository value, but will indicate the value
            /// to save in a later call to Save().
            /// </remarks>
            public string Value
            {
                get { return val; }
                set
                {
                    // Ordinal string comparison, so assigning identical text marks nothing as
                    // changed. A new entry starts from null, so its first assignment always marks
                    // it changed.
                    if (value != val)
                    {
                        val = value;
                        this.IsChanged = true;
                    }
                }
            }
        }
        /// <summary>Get the value of the repository option specified by name.</summary>
        /// <remarks>
        /// Available options are maintained by the Obnevio Repository and depend
        /// on the Repository version you are connected to.
        /// </remarks>
        /// <param name="name">Name of the option.</param>
        /// <param name="session"> Session for the server to send request to.</param>
        /// <returns>Value of the option.</returns>
        /// <seealso cref="Refresh(String)"/>
        /// <seealso cref="Save(String)"/>
        /// <seealso cref="SetOption(String, String, ISession)"/>
        public String GetOptionInstance(String name, ISession session)
        {
            // Goes straight to the server. It neither reads nor updates the cached values, so
            // pending edits are not seen here.
            return GetOption(name, session);
        }

        [Obsolete("Referencing RepositoryOptionsManager @Obnevio.RepositoryAccess")]
        public static String GetOption(String name, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("An option name cannot be null or empty.", "name");
            }
            // The option name becomes an extra path segment after dboption (singular), unlike the
            // bulk endpoint used by Refresh and Save.
            HttpUrl url = new HttpUrl("/+LF/dboption");
            url.AddPathComponent(name);
            using (HttpRequest request = SessionHelper.CreateRequest(session, url))
            {
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    if (response.ContentLength == 0L)
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    while (reader.ReadToFollowing("dboption", "http://obnevio.com/namespaces/cr/"))
                    {
                        // The name match ignores case, and the first matching element wins. If no
                        // element matches, the loop falls through to the exception below.
                        if (String.Compare(reader.GetAttribute("name"), name, true) == 0)
                        {
                            return reader.ReadString();
                        }
                    }
                    throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                }
            }
        }
        [Obsolete("Referencing RepositoryOptionsManager @Obnevio.RepositoryAccess")]
        public static void SetOption(String name, String newValue, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("An option name cannot be null or empty.", "name");
            }

            using (HttpRequest request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/dboptions")))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                // The writer must be closed before SendRequest so the whole body is flushed into
                // the request stream.
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                // The single dboption element is the root of the body here. Save wraps its
                // elements in a dboptions root instead.
                writer.WriteStartElement("LF", "dboption", "http://obnevio.com/namespaces/cr/");
                writer.WriteAttributeString("name", name);
                // A null value goes out as an empty element, so the server cannot tell null from
                // an empty string.
                writer.WriteValue(newValue ?? "");
                writer.WriteEndElement();
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }
                }
            }
        }
        /// <summary>The session used to get these options.</summary>
        /// <remarks>
        /// If the session is null, then this RepositoryOptions object will stay the same but will not
        /// be able to refresh itself or save itself to a repository.
        /// </remarks>
        public Session Session
        {
            // Interface.Session returns mySession. The explicit cast throws InvalidCastException
            // if that ISession is not a Session, and a null session stays null.
            get { return (Session)this.Interface.Session; }
        }


        ISession IRepositoryOptions.Session
        {
            get { return this.mySession; }
        }

        /// <summary>True if the Session property is non-null and a connection has been created by the session.</summary>
        public bool IsConnected
        {
            // Every Refresh and Save overload depends on this check and throws
            // NoConnectionException when it is false.
            get { return this.Session != null && this.Session.IsAuthenticated; }
        }

        /// <summary>
        /// The current value of an option that has already been downloaded with Refresh().
        /// </summary>
        /// <remarks>
        /// The raw option value provides access to a Repository option that has not already been implemented 
        /// as a RepositoryOption property.Additionally, you will need to convert any data to an appropriate datatype.
        /// If your project requires more than a few options, it is recommended that you build a class containing
        /// a set of public properties that client code can easilly use to interact with the Repository's data.
        /// </remarks>
        public String this[String key]
        {
            // Throws KeyNotFoundException for a key that was neither downloaded by the last
            // Refresh nor added through a typed setter.
            get { return options[key].Value; }
        }


        /// <summary>Check for the existance of the input Option.</summary>
        /// <param name="key">String for the Option key search.</param>
        /// <param name="value">String retrieved Option value.</param>
        /// <returns>True if an Option for this key exists.</returns>
        public Boolean TryGetValue(String key, out String value)
        {
            OptionValue val;
            if (options.TryGetValue(key, out val))
            {
                value = val.Value;
                return true;
            }
            value = null;
            return false;
        }


        /// <summary>The maximum number of rows in the ActivityLog table.</summary>
        /// <remarks>
        /// A value of -1 indicates no maximum.
        /// </remarks>
        public int ActivityLogMaxRows
        {
            get { return this.GetInt32("ActivityLogMaxRows"); }
            set { this.SetInt32("ActivityLogMaxRows", value); }
        }


        /// <summary>True if new Series Codes must be unique; false otherwise.</summary>
        public bool RequireUniqueSeriesCode
        {
            get { return this.GetBoolean("RequireUniqueSeriesCode"); }
            set { this.SetBoolean("RequireUniqueSeriesCode", value); }
        }


        /// <summary>Whether to use low resolution thumbnails.</summary>
        public bool UseLowResolutionThumbnail
        {
            get { return this.GetBoolean("UseLowResThumbnail"); }
            set { this.SetBoolean("UseLowResThumbnail", value); }
        }


        /// <summary>The current audit event ID.</summary>
        public int CurrentAuditEventId
        {
            get { return this.GetInt32("CurrentAuditEventID"); }
            set { this.SetInt32("CurrentAuditEventID", value); }
        }


        public bool RecoveryMarkCount
        {
            get { return this.GetBoolean("RecoveryMarkCount"); }
            set { this.SetBoolean("RecoveryMarkCount", value); }
        }


        /// <summary>The amount of rows deleted when the repository purges ActivityLog table (logpurge).</summary>
        /// <remarks>
        /// Can be an integer, or a percentage if it is suffixed with a %.
        /// <param>This property may be blank.</param>
        /// </remarks>
        public String ActivityLogTrimAmount
        {
            // The indexer throws KeyNotFoundException if the server did not return this option.
            // Unlike the numeric and boolean setters, this setter cannot add a missing key.
            get { return this.options["ActivityLogTrimAmount"].Value; }
            set
            {
                // Null is rejected so a pending value is never null. An empty string is allowed
                // and is sent as an empty element.
                if (value == null)
                    throw new ArgumentNullException("value");
                this.options["ActivityLogTrimAmount"].Value = value;
            }
        }


        /// <summary>Number of failed login attempts before account is locked.</summary>
        public int AccountLockoutThreshold
        {
            get { return this.GetInt32("Autolockout"); }
            set { this.SetInt32("Autolockout", value); }
        }



        /// <summary>The maximum number of days a Repository User password is valid.</summary>
        public int MaximumPasswordAgeDays
        {
            get { return GetInt32("PasswordMaxAge"); }
            set { SetInt32("PasswordMaxAge", value); }
        }

        /// <summary>The number of days before password expiration that a warning is given.</summary>
        public int PasswordExpirationWarningDays
        {
            get { return GetInt32("PasswordExpWarning"); }
            set { SetInt32("PasswordExpWarning", value); }
        }

        public int MinimumPasswordLength
        {
            get { return GetInt32("PasswordMinLength"); }
            set { SetInt32("PasswordMinLength", value); }
        }

        /// <summary>The minimum number of character sets required in a password.</summary>
        /// <remarks>
        ///   <para>The password must contain characters from the specified number of each of the following character sets:</para>
        ///   <para>Uppercase: A-Z</para>
        ///   <para>Lowercase: a-z</para>
        ///   <para>Base 10 digits: 0-9</para>
        ///   <para>Non-alphanumeric: all special characters (for example, !@#$%)</para>
        ///   <para>Unicode: all unicode characters beyond 255</para>
        /// </remarks>
        public int PasswordMinimumCharacterSets
        {
            get { return GetInt32("PasswordCharSets"); }
            set { SetInt32("PasswordCharSets", value); }
        }

        /// <summary>If <b>True</b>, the repository will check if the user name is part of the password.</summary>
        public bool CheckForNameInPassword
        {
            get { return GetBoolean("PasswordCheckName"); }
            set { SetBoolean("PasswordCheckName", value); }
        }

        /// <summary>The number of days that pass before a password may be reused.</summary>
        /// <remarks>
        /// A Repository administrator can enforce this option to prevent Users from re-using old passwords.
        /// </remarks>
        public int PasswordReuseCheckDays
        {
            get { return GetInt32("PasswordReusePeriod"); }
            set { SetInt32("PasswordReusePeriod", value); }
        }

        public int UnusedAccountLockoutDays
        {
            get { return GetInt32("UnusedAccountLockout"); }
            set { SetInt32("UnusedAccountLockout", value); }
        }

        public int IdleLogoutMinutes
        {
            get { return GetInt32("IdleLogoutMinutes"); }
            set { SetInt32("IdleLogoutMinutes", value); }
        }

        public bool DisplayLastLogin
        {
            get { return GetBoolean("DisplayLastLogin"); }
            set { SetBoolean("DisplayLastLogin", value); }
        }

        public AuditClasses GlobalAuditMask
        {
            // Stored as an unsigned decimal, so a mask with the top bit set, such as 0x80000000,
            // is written as 2147483648 rather than a negative number.
            get { return (AuditClasses)GetUInt32("AuditMask"); }
            set { SetUInt32("AuditMask", (uint)value); }
        }

        public bool SaveStickyNoteHistory
        {
            get { return GetBoolean("SaveStickyNoteHistory"); }
            set { SetBoolean("SaveStickyNoteHistory", value); }
        }

        /// <summary>Whether to use the Recycle Bin when deleting entries.</summary>
        /// <remarks>
        /// Enabling this option does not change the current contents of the Repository's Recycle Bin.
        /// </remarks>
        public bool UseRecycleBin
        {
            get { return GetBoolean("UseRecycleBin"); }
            set { SetBoolean("UseRecycleBin", value); }
        }
        /// <summary>The number of days to keep items in the Recycle Bin.</summary>
        public int RecycleBinRetentionDays
        {
            get { return GetInt32("RecycleBinDays"); }
            set { SetInt32("RecycleBinDays", value); }
        }

        /// <summary>The number of days to keep items in the log system tables.</summary>
        public int LogRetentionDays
        {
            get { return GetInt32("LogRetentionDays"); }
            set { SetInt32("LogRetentionDays", value); }
        }

        public int NumberOfWipePasses
        {
            get { return GetInt32("NumWipePasses"); }
            set { SetInt32("NumWipePasses", value); }

        }



        public WatermarkPosition WatermarkPosition
        {
            get
            {
                // A missing coordinate reads as 0, so a cache without either option still yields a
                // position.
                int xpos = WatermarkXPosition, ypos = WatermarkYPosition;
                return ProtocolUtil.ConvertToWMPosition(xpos, ypos);
            }
            set
            {
                int xpos, ypos;
                ProtocolUtil.ConvertFromWMPosition(value, out xpos, out ypos);
                // Each coordinate is its own option and gets its own changed flag. Save(String)
                // would need to be called for both names.
                WatermarkXPosition = xpos;
                WatermarkYPosition = ypos;
            }
        }

        public int WatermarkXPosition
        {
            get { return GetInt32("WatermarkHorizontalPosition"); }
            set { SetInt32("WatermarkHorizontalPosition", value); }
        }

        public int WatermarkYPosition
        {
            get { return GetInt32("WatermarkVerticalPosition"); }
            set { SetInt32("WatermarkVerticalPosition", value); }

        }

        /// <summary>The default text of the watermark header.</summary>
        public String WatermarkHeader
        {
            // The getter and setter both use the dictionary indexer, so both throw
            // KeyNotFoundException if the server did not send this option.
            get { return options["WatermarkHeader"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["WatermarkHeader"].Value = value;
            }
        }

        /// <summary>The default text of the watermark footer</summary>
        public String WatermarkFooter
        {

            get { return options["WatermarkFooter"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["WatermarkFooter"].Value = value;
            }
        }

        /// <summary>The font size of the watermark header.</summary>
        /// <remarks>
        /// The font size is expressed in postscript points where
        /// (1 pt = 1/72.27 inches).
        /// </remarks>
        public int WatermarkHeaderPointSize
        {
            get { return GetInt32("WatermarkHeaderPointSize"); }
            set { SetInt32("WatermarkHeaderPointSize", value); }
        }

        /// <summary>The font size of the watermark footer.</summary>
        /// <remarks>
        /// The font size is expressed in postscript points where
        /// (1 pt = 1/72.27 inches).
        /// </remarks>
        public int WatermarkFooterPointSize
        {
            get { return GetInt32("WatermarkFooterPointSize"); }
            set { SetInt32("WatermarkFooterPointSize", value); }
        }

        /// <summary>The font size of the watermark text.</summary>
        /// <remarks>
        /// The font size is expressed in postscript points where
        /// (1 pt = 1/72.27 inches).
        /// </remarks>
        public int WatermarkPointSize
        {
            get { return GetInt32("WatermarkPointSize"); }
            set { SetInt32("WatermarkPointSize", value); }
        }

        /// <summary>The rotation angle of the watermark.</summary>
        public int WatermarkRotationAngle
        {
            get { return GetInt32("WatermarkAngle"); }
            set { SetInt32("WatermarkAngle", value); }
        }

        /// <summary>The value used when counting Tokens.</summary>
        public int CounterTokenValue
        {
            get { return GetInt32("CountToken"); }
            set { SetInt32("CountToken", value); }
        }

        /// <summary>The number of digit-width to use for conflict numbers.</summary>
        public int ConflictNumberWidth
        {
            get { return GetInt32("ConflictNumberWidth"); }
            set { SetInt32("ConflictNumberWidth", value); }
        }

        /// <summary>
        /// True to return the child count of folders; false otherwise.
        /// </summary>
        public bool ReturnFolderChildCount
        {
            get { return GetBoolean("ReturnFolderChildCount"); }
            set { SetBoolean("ReturnFolderChildCount", value); }
        }

        /// <summary>The default entry owner is specified by user's Sid.</summary>
        public String DefaultEntryOwnerSid
        {
            get { return options["DefaultEntryOwner"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["DefaultEntryOwner"].Value = value;
            }
        }

        /// <summary>True to specify that entries be indexed automatically.</summary>
        public bool AutomaticallyIndex
        {
            get { return GetBoolean("AutoIndex"); }
            set { SetBoolean("AutoIndex", value); }
        }

        /// <summary>Enable Auditing.</summary>
        /// <remarks>
        ///   <para>True to specify that an audit log be generated; false otherwise.</para>
        /// </remarks>
        public bool AuditingEnabled
        {
            get { return GetBoolean("Audit"); }
            set { SetBoolean("Audit", value); }
        }



        public String AuditLogPath
        {
            get { return options["AuditLog"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["AuditLog"].Value = value;
            }
        }

        public String AuditLogArchivalDirectory
        {
            get { return options["AuditLogArchiveDir"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["AuditLogArchiveDir"].Value = value;
            }
        }

        public int MaximumAuditLogSizeMB
        {
            get { return GetInt32("MaxAuditLogSize"); }
            set { SetInt32("MaxAuditLogSize", value); }
        }

        public int MaximumAuditLogAgeDays
        {
            get { return GetInt32("MaxAuditLogInterval"); }
            set { SetInt32("MaxAuditLogInterval", value); }
        }

        public bool CompressAuditLogs
        {
            get { return GetBoolean("CompressAuditLogs"); }
            set { SetBoolean("CompressAuditLogs", value); }
        }

        public bool AdminLockout
        {
            get { return GetBoolean("AdminLockout"); }
            set { SetBoolean("AdminLockout", value); }
        }

        public bool TransferOrAccessionToNARA
        {
            get { return GetBoolean("TransferOrAccessionToNARA"); }
            set { SetBoolean("TransferOrAccessionToNARA", value); }
        }

        public int AuditCompressionLevel
        {
            get { return GetInt32("AuditCompressionLevel"); }
            set { SetInt32("AuditCompressionLevel", value); }
        }

        public int VolumeCompressionLevel
        {
            get { return GetInt32("VolumeCompressionLevel"); }
            set { SetInt32("VolumeCompressionLevel", value); }
        }

        public String Language
        {
            get { return this.options["Language"].Value; }
            set
            {
                if(value == null)
                    throw new ArgumentNullException("value");
                this.options["Language"].Value = value;
            }
        }

        public String EmailLanguage
        {
            get { return this.options["EmailLanguage"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this.options["EmailLanguage"].Value = value;
            }
        }

        public bool BackgroundThumbnailGenerator
        {
            get { return GetBoolean("BackgroundThumbnailGenerator"); }
            set { SetBoolean("BackgroundThumbnailGenerator", value); }
        }

        public String SearchCollationRule
        {
            get { return options["SearchCollationRule"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["SearchCollationRule"].Value = value;
            }
        }

        public String LFQLCollationRule
        {
            get { return options["LFQLCollationRule"].Value; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["LFQLCollationRule"].Value = value;
            }
        }

        public String DefaultCollationRule
        {
            // There is no setter. The value can only change by refreshing from the server.
            get { return options["DefaultCollationRule"].Value; }
        }

        public ActivityType[] LoggedEntryWriteActivities
        {
            get
            {
                int count = 0;
                int val = GetInt32("LoggedEntryWriteActivities");

                Array all = Enum.GetValues(typeof(ActivityType));
                // -1 is special-cased because the bit-count loop would report 32 for it. It stands
                // for every activity type except one, since count is all.Length - 1.
                if (val == -1) // ALL_ACTIVITY_TYPES = -1
                    count = all.Length - 1;
                else
                {
                    int x = val;
                    // Each pass of x &= x - 1 clears the lowest set bit, so the loop counts set
                    // bits. For val = 5 (binary 101) it runs twice.
                    while (x != 0)
                    {
                        x &= (x - 1);
                        count++;
                    }
                }

                ActivityType[] acts = new ActivityType[count];
                for (int i = 0, pos = 0; i < all.Length - 1 && pos < count; i++)
                {
                    // Bit i maps to ActivityType value i + 1. For val = 5, the result is {
                    // (ActivityType)1, (ActivityType)3 }.
                    if ((val & (1 << i)) != 0)
                        acts[pos++] = (ActivityType)(i + 1);
                }
                return acts;
            }
            set
            {
                int bits = 0;
                // A null or empty array stores 0. Passing every type stores an explicit bitmask,
                // not the -1 marker.
                if (value != null)
                {
                    foreach (ActivityType type in value)
                        bits |= (1 << ((int)type - 1));
                }
                SetInt32("LoggedEntryWriteActivities", bits);
            }
        }

        /// <summary>Add an activity to the LoggedEntryWriteActivities</summary>
        /// <param name="type">See <see cref="T:Obnevio.RepositoryAccess.Activity.ActivityType"/>.</param>
        public void AddLoggedEntryWriteActivity(ActivityType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // This edits the cached value without a server round trip. If that value is -1, adding
            // a type leaves it at -1.
            int bits = GetInt32("LoggedEntryWriteActivities");
            SetInt32("LoggedEntryWriteActivities", bits |= (1 << ((int)type - 1)));
        }

        /// <summary>Remove an activity from the LoggedEntryWriteActivities</summary>
        /// <param name="type">See <see cref="T:Obnevio.RepositoryAccess.Activity.ActivityType"/>.</param>
        public void RemoveLoggedEntryWriteActivity(ActivityType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int bits = GetInt32("LoggedEntryWriteActivities");
            // If the cached value is -1, removing type 1 gives -1 & ~1 = -2. That is no longer the
            // all marker, and the getter then reads it bit by bit.
            SetInt32("LoggedEntryWriteActivities", bits &= ~(1 << ((int)type - 1)));
        }

        /// <summary>Clears out all previous included activities from the LoggedEntryWriteActivities</summary>
        public void ResetLoggedEntryWriteActivities()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            SetInt32("LoggedEntryWriteActivities", 0);
        }

        public AuditorErrorMode AuditorErrorMode
        {
            // The number is cast straight to the enum, so a value with no named member passes
            // through without an error.
            get { return (AuditorErrorMode)GetInt32("AuditorErrorMode"); }
            set { SetInt32("AuditorErrorMode", (int)value); }

        }

        public bool TimestampAuditRecords
        {
            get { return GetBoolean("AuditTimestamp"); }
            set { SetBoolean("AuditTimestamp", value); }
        }

        public String AuditorTsaProfileName
        {
            get
            {
                return options["AuditorTsaProfileName"].Value;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                options["AuditorTsaProfileName"].Value = value;
            }
        }

        /// <summary>The audit data retention period.</summary>
        public int AuditDataRetentionPeriod
        {
            get { return GetInt32("AuditDataRetentionPeriod"); }
            set { SetInt32("AuditDataRetentionPeriod", value); }
        }

        /// <summary>On or off value of VERS Compliance.</summary>
        public bool VERSCompliance
        {
            get { return GetBoolean("VERSCompliance"); }
            set { SetBoolean("VERSCompliance", value); }
        }

        /// <summary>On or off value of Version Tracking for documents.</summary>
        public bool VersionTrackingDisabled
        {
            get { return GetBoolean("VersionTrackingDisabled"); }
            set { SetBoolean("VersionTrackingDisabled", value); }
        }

        /// <summary>On or off value of Always Redact for Web Link feature.</summary>
        public bool AlwaysRedactForWebLink
        {
            get { return GetBoolean("AlwaysRedactForWebLink"); }
            set { SetBoolean("AlwaysRedactForWebLink", value); }
        }

        /// <summary>On or off value of Retention Outside Record Series Disabled.</summary>
        public bool RetentionOutsideRecordSeriesDisabled
        {
            get { return GetBoolean("RetentionOutsideRecordSeriesDisabled"); }
            set { SetBoolean("RetentionOutsideRecordSeriesDisabled", value); }
        }

        public bool AllowModifyPageMetadataWhenClosed
        {
            get { return GetBoolean("AllowModifyPageMetadataWhenClosed"); }
            set { SetBoolean("AllowModifyPageMetadataWhenClosed", value); }
        }

        public bool AllowModifyPropMetadataWhenClosed
        {
            get { return GetBoolean("AllowModifyPropMetadataWhenClosed"); }
            set { SetBoolean("AllowModifyPropMetadataWhenClosed", value); }
        }

        /// <summary>On or off value of Automatic Transcription.</summary>
        public bool AutomaticTranscription
        {
            get { return GetBoolean("AutomaticTranscription"); }
            set { SetBoolean("AutomaticTranscription", value); }
        }

        /// <summary>On or off value of Allow Document Summary option.</summary>
        public bool AllowDocumentSummary
        {
            get { return GetBoolean("AllowDocumentSummary"); }
            set { SetBoolean("AllowDocumentSummary", value); }
        }

        /// <summary>On or off value of Allow AskLF option.</summary>
        public bool AllowAskLF
        {
            get { return GetBoolean("AllowAskLF"); }
            set { SetBoolean("AllowAskLF", value); }
        }

        /// <summary>On or off value of Allow Smart Fields option.</summary>
        public bool AllowSmartFields
        {
            get { return GetBoolean("AllowSmartFields"); }
            set { SetBoolean("AllowSmartFields", value); }
        }

        /// <summary>On or off value of Allow AI Features option.</summary>
        public bool AllowAIFeatures
        {
            get { return GetBoolean("AllowAIFeatures"); }
            set { SetBoolean("AllowAIFeatures", value); }
        }


        /// <summary>Create a new set of RepositoryOptions bound to a specific session.</summary>
        /// <param name="session">The Repository connection to use for option negotiation.</param>
        public RepositoryOptions(ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Must be assigned before Refresh, which reaches the session through Session and
            // IsConnected.
            this.mySession = session;
            // The constructor makes a network call. It throws NoConnectionException if the session
            // is null or not authenticated, and any server or parse error propagates.
            this.Refresh(false);
        }

        private bool GetBoolean(String key)
        {
            OptionValue val;
            // Only "1", "true" and "T" read as true, compared with case sensitivity. "True", "0",
            // an empty string or a missing key all read as false.
            return options.TryGetValue(key, out val) &&
                (val.Value == "1" || val.Value == "true" || val.Value == "T");
        }

        private void SetBoolean(String key, bool value)
        {
            OptionValue val;
            if (options.TryGetValue(key, out val))
            {
                // Booleans are always written as "1" or "0", whatever form the server sent.
                val.Value = value ? "1" : "0";
            }
            else
            {
                // A key the server never sent is added here. Its first value differs from null, so
                // it is marked changed and Save will send it.
                options[key] = new OptionValue() { Value = value ? "1" : "0" };
            }
        }

        private int GetInt32(String key)
        {
            OptionValue val;
            if (options.TryGetValue(key, out val))
                return XmlConvert.ToInt32(val.Value);
            return 0;
        }

        private void SetInt32(String key, int value)
        {
            OptionValue val;
            if (options.TryGetValue(key, out val))
            {
                // XmlConvert writes culture-invariant digits, for example -1 as "-1".
                val.Value = XmlConvert.ToString(value);
            }
            else
            {
                options[key] = new OptionValue() { Value = XmlConvert.ToString(value) };
            }
        }

        private UInt32 GetUInt32(String key)
        {
            OptionValue val;
            if (options.TryGetValue(key, out val))
                return XmlUtil.ToUInt32(val.Value);
            return 0;
        }

        private void SetUInt32(String key, UInt32 value)
        {
            OptionValue val;
            if (options.TryGetValue(key, out val))
                val.Value = XmlConvert.ToString(value);
            else
            {
                options[key] = new OptionValue() { Value = XmlConvert.ToString(value) };
            }
        }

        private bool HasOptionChanged(String name)
        {
            OptionValue val;
            return options.TryGetValue(name, out val) && val.IsChanged;
        }

        /// <summary>Replace the current pending value for an option with its current Repository
        /// value, ignoring any pending changes.</summary>
        public void Refresh(String name)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
                throw new NoConnectionException();

            // Value is assigned before IsChanged is cleared because the setter sets the flag
            // whenever the text differs. Both lines throw KeyNotFoundException for a name that is
            // not cached.
            options[name].Value = GetOption(name, Session);
            options[name].IsChanged = false;
        }

        /// <summary>Save the pending option value to the Repository.</summary>
        /// <remarks>
        /// If no change has been made, this method does nothing.
        /// </remarks>
        public void Save(String name)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
                throw new NoConnectionException();

            // Throws KeyNotFoundException for an uncached name, just as Refresh(String) does.
            if (!options[name].IsChanged)
                return;

            SetOption(name, options[name].Value, Session);
            // The flag is cleared only after SetOption returns without throwing, so a failed post
            // leaves the value pending.
            options[name].IsChanged = false;
        }

        /// <summary>Replace the pending values of the RepositoryOptions with the current
        /// Repository values.</summary>
        /// <param name="keepChanges">To ignore pending changes, specify false. To
        /// keep pending changes, specify true.</param>
        public void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
                throw new NoConnectionException();

            if (this.options == null)
                keepChanges = false;

            using (HttpRequest request = SessionHelper.CreateRequest(Session, new HttpUrl("/+LF/dboptions")))
            {
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    if (response.ContentLength == 0L)
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);

                    // The results are built in a separate dictionary and swapped in at the end. If
                    // the request or parse throws, the current cache and pending edits stay as
                    // they were.
                    var newOptions = new Dictionary<String, OptionValue>(8);

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    if (!reader.ReadToFollowing("dboptions", "http://obnevio.com/namespaces/cr/"))
                    {
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
                    }
                    // Steps from the dboptions start tag into its children.
                    reader.Read();

                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.EndElement
                            && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                            && reader.LocalName == "dboptions")
                        {
                            break;
                        }
                        else if (reader.NodeType == XmlNodeType.Element
                            && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"
                            && reader.LocalName == "dboption")
                        {
                            String name = reader.GetAttribute("name");
                            // ReadString consumes the text and leaves the reader on the closing
                            // tag, which the Read at the bottom of the loop then passes.
                            String optVal = reader.ReadString();
                            // When keeping changes, the server value for an edited option is
                            // dropped. If one name appears twice, the later element wins. A
                            // missing name attribute makes the dictionary throw
                            // ArgumentNullException.
                            if (!keepChanges || !HasOptionChanged(name))
                            {
                                newOptions[name] = new OptionValue() { Value = optVal, IsChanged = false };
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.Element)
                        {
                            // Skip already advances past the whole unknown element, so continue
                            // avoids a second Read that would swallow the next sibling.
                            reader.Skip();
                            continue;
                        }

                        reader.Read();
                    }

                    if (keepChanges)
                    {
                        // The same OptionValue instances are carried over. Locally added keys that
                        // the server did not return also survive.
                        foreach (var cur in options)
                            if (cur.Value.IsChanged)
                                newOptions[cur.Key] = cur.Value;
                    }

                    // With keepChanges false, every pending edit and every locally added key is
                    // discarded here.
                    this.options = newOptions;
                }
            }
        }

        /// <summary>Save all pending option changes to the Repository.</summary>
        public void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsConnected)
                throw new NoConnectionException();

            // All changed options go out in one request. If nothing has changed, an empty
            // dboptions element is still posted.
            using (HttpRequest request = SessionHelper.CreateRequest(Session, new HttpUrl("/+LF/dboptions")))
            {
                request.Method = "POST";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());

                writer.WriteStartElement("LF", "dboptions", "http://obnevio.com/namespaces/cr/");
                foreach (var cur in options)
                {
                    if (cur.Value.IsChanged)
                    {
                        writer.WriteStartElement("dboption", "http://obnevio.com/namespaces/cr/");
                        writer.WriteAttributeString("name", cur.Key);
                        writer.WriteValue(cur.Value.Value);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                // Closing the writer before sending flushes the body into the request stream.
                writer.Close();
                using (HttpResponse response = SessionHelper.SendRequest(Session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);

                    // Flags are cleared only after the server answers OK. If the post fails, every
                    // edit stays pending and a later Save resends all of them.
                    foreach (var cur in options)
                        if (cur.Value.IsChanged)
                            cur.Value.IsChanged = false;
                }
            }
        }

        /// <summary>
        /// These are server option names, not property names. For example, "Autolockout" backs
        /// AccountLockoutThreshold. The array is public and can be modified by callers.
        /// </summary>
        public static String[] SupportedOptions =
        {
            "Autolockout",
            "PasswordMaxAge",
            "PasswordExpWarning",
            "PasswordMinLength",
            "PasswordCharSets",
            "AuditMask",
            "PasswordCheckName",
            "SaveStickyNoteHistory",
            "UseRecycleBin",
            "RecycleBinDays",
            "LogRetentionDays",
            "NumWipePasses",
            "PasswordReusePeriod",
            "IdleLogoutMinutes",
            "DisplayLastLogin",
            "UnusedAccountLockout",
            "WatermarkHorizontalPosition",
            "WatermarkVerticalPosition",
            "WatermarkHeader",
            "WatermarkFooter",
            "WatermarkHeaderPointSize",
            "WatermarkFooterPointSize",
            "WatermarkPointSize",
            "WatermarkAngle",
            "ConflictNumberWidth",
            "AutoIndex",
            "UseLowResThumbnail",
            "Audit",
            "AuditLog",
            "MaxAuditLogSize",
            "MaxAuditLogInterval",
            "AuditLogArchiveDir",
            "CountToken",
            "DefaultEntryOwner",
            "ReturnFolderChildCount",
            "CompressAuditLogs",
            "CompressAuditLogs",
            "AdminLockout",
            "RequireUniqueSeriesCode",
            "TransferOrAccessionToNARA",
            "Language",
            "EmailLanguage",
            "BackgroundThumbnailGenerator",
            "SearchCollationRule",
            "LFQLCollationRule",
            "DefaultCollationRule",
            "LoggedEntryWriteActivities",
            "ActivityLogMaxRows",
            "ActivityLogTrimAmount",
            "AuditorErrorMode",
            "AuditTimestamp",
            "AuditorTsaProfileName",
            "VERSCompliance",
            "VersionTrackingDisabled",
            "AlwaysRedactForWebLink",
            "AuditDataRetentionPeriod",
            "RetentionOutsideRecordSeriesDisabled",
            "AllowModifyPageMetadataWhenClosed",
            "AllowModifyPropMetadataWhenClosed",
            "AutomaticTranscription",
            "AllowDocumentSummary",
            "AllowAskLF",
            "AllowSmartFields"
        };

        private Dictionary<String, OptionValue> options = new Dictionary<String, OptionValue>(8);

        private ISession mySession;
        /// <summary>
        /// Returns this so that Session goes through the explicit IRepositoryOptions.Session
        /// implementation, which returns mySession.
        /// </summary>
        private IRepositoryOptions Interface
        {
            get { return this; }
        }

    };
}
