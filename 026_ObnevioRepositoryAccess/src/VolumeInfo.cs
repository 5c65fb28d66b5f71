using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Security;
using System.Security.Principal;

using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// This class defines the Volume object in Obnevio. This class implements the IVolumeInfo interface.
    /// </summary>
    [Serializable]
    public class VolumeInfo : SecureObnevioObject, IVolumeInfo
    {
        #region Constants

        /// <summary>
        /// Defines an unlimited size restriction on a volume.
        /// </summary>
        public const long UNLIMITED_SIZE = -1L;

        const string XmlNamespace = "http://obnevio.com/namespaces/cr/";

        #endregion

        #region Internal methods

        /// <summary>
        /// With allProps a name is required. Either way, at least one path must be set whenever a
        /// path or storage flag is checked. For example, with the defaults (all three flags true)
        /// only FixedPath is needed. Once any one flag is false, RemovablePath is also required.
        /// </summary>
        internal bool IsValid(bool allProps)
        {
            if (allProps && name == null)
                return false;

            // When allProps is false, paths are checked only if a path or one of the
            // storage-location flags changed.
            if (allProps || IsPropertyModified(VolumeProperties.FixedPath 
                    | VolumeProperties.RemovablePath 
                    | VolumeProperties.IsImageFixed
                    | VolumeProperties.IsTextFixed 
                    | VolumeProperties.IsEDocFixed))
            {
                if (String.IsNullOrEmpty(this.FixedPath) && String.IsNullOrEmpty(this.RemovablePath))
                    return false;

                if (this.IsImageFixed || this.IsTextFixed || this.IsEDocFixed)
                {
                    if (String.IsNullOrEmpty(this.FixedPath))
                        return false;
                }
                if (!this.IsImageFixed || !this.IsTextFixed || !this.IsEDocFixed)
                {
                    if (String.IsNullOrEmpty(this.RemovablePath))
                        return false;
                }
            }

            return true;
        }

        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Attributes are read first, so the reader must be positioned on the volume element
            // itself when this is called.
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "name")
                {
                    this.name = reader.Value;
                }
            }

            // Elements outside the namespace are skipped. The loop ends at the closing volume
            // element in the namespace, or at the end of input if that element is never reached.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == XmlNamespace)
                {
                    if (reader.LocalName == "id")
                    {
                        Id = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "localid")
                    {
                        this.localId = reader.ReadString();
                    }
                    else if (reader.LocalName == "volflags")
                    {
                        // The flags arrive as one integer, and each bit is copied to its own
                        // field. Bits not listed here are ignored.
                        VolumeFlags volFlags = (VolumeFlags)XmlConvert.ToInt32(reader.ReadString());
                        this.readOnly = (volFlags & VolumeFlags.ReadOnly) != 0;
                        this.imageFixed = (volFlags & VolumeFlags.ImageFixed) != 0;
                        this.textFixed = (volFlags & VolumeFlags.TextFixed) != 0;
                        this.offline = (volFlags & VolumeFlags.Offline) != 0;
                        this.writeOnce = (volFlags & VolumeFlags.WriteOnce) != 0;
                        this.edocFixed = (volFlags & VolumeFlags.EDocFixed) != 0;
                        // The type is assigned to the field directly, which bypasses the setter's
                        // IsNew check.
                        this.volumeType = (volFlags & VolumeFlags.Logical) != 0 ? VolumeType.Logical : VolumeType.Physical;
                        this.compress = (volFlags & VolumeFlags.Compress) != 0;
                        this.encrypt = (volFlags & VolumeFlags.Encrypt) != 0;
                        // The encrypt field is filled here, but IsEncrypted and the volflags
                        // written back depend only on the encryption algorithm.
                        this.checksummed = (volFlags & VolumeFlags.Checksums) != 0;
                    }
                    else if (reader.LocalName == "ismounted")
                    {
                        // Only the exact text "T" counts as true; any other value, including "t"
                        // or empty, is false.
                        this.mounted = reader.ReadString() == "T";
                    }
                    else if (reader.LocalName == "fpath")
                    {
                        this.fixedPath = reader.ReadString();
                    }
                    else if (reader.LocalName == "rpath")
                    {
                        this.removablePath = reader.ReadString();
                    }
                    else if (reader.LocalName == "sourceid")
                    {
                        this.sourceVolumeId = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "maxsize")
                    {
                        this.maxSize = XmlConvert.ToInt64(reader.ReadString());
                    }
                    else if (reader.LocalName == "islocked")
                    {
                        // The same exact "T" rule applies to the lock state.
                        this.isLocked = reader.ReadString() == "T";
                    }
                    else if (reader.LocalName == "encalgfullid")
                    {
                        // An unrecognised algorithm string leaves the current algorithm unchanged.
                        // Assigning through the property also marks Encrypt as modified on this
                        // instance.
                        switch (reader.ReadString())
                        {
                            // These strings must match what ToDescription produces in ToXml, or
                            // the algorithm will not survive a round trip.
                            case "AES128-CTR":
                                this.EncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes128Ctr;
                                break;
                            case "AES128-GCM":
                                this.EncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes128Gcm;
                                break;
                            case "AES192-GCM":
                                this.EncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes192Gcm;
                                break;
                            case "AES256-GCM":
                                this.EncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes256Gcm;
                                break;
                        }
                    }
                    else if (reader.LocalName == "rolloverschedule")
                    {
                        // The element names and meanings are crossed: "rolloverschedule" holds the
                        // rollover unit and "rolloverunit" holds the period count. ToXml uses the
                        // same crossed names, and both sides must stay matched.
                        this.runit = (VolumeRolloverUnit)XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "rolloverunit")
                    {
                        // This is the period length (the rperiod field), despite the element name.
                        this.rperiod = XmlConvert.ToInt32(reader.ReadString());
                    }
                    else if (reader.LocalName == "rolloverbasedate")
                    {
                        // An empty element leaves the date untouched. On a parse failure,
                        // TryParseExact sets the out field to DateTime.MinValue, which overwrites
                        // any earlier value.
                        if (!reader.IsEmptyElement)
                        {
                            // "r" is the invariant RFC 1123 pattern with a GMT suffix, and
                            // AdjustToUniversal keeps the parsed value in UTC.
                            DateTime.TryParseExact(reader.ReadString(), 
                                "r", 
                                CultureInfo.InvariantCulture, 
                                DateTimeStyles.AdjustToUniversal, 
                                out this.rBaseDate);
                        }
                    }
                    else if (reader.LocalName == "rolloverdate" && !reader.IsEmptyElement)
                    {
                        DateTime.TryParseExact(reader.ReadString(),
                            "r",
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal,
                            out this.rDate);
                    }
                }
                else
                {
                    // Stopping here leaves the reader on the volume end element, so the caller can
                    // continue with the sibling nodes.
                    if (reader.NodeType == XmlNodeType.EndElement && 
                        reader.NamespaceURI == XmlNamespace &&
                        reader.LocalName == "volume")
                        break;
                }
            }
        }

        internal void ToXml(XmlWriter writer, bool allProps)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The opening element uses the "LF" prefix and also declares the "D" prefix for the
            // DAV: namespace.
            writer.WriteStartElement("LF", "volume", XmlNamespace);
            writer.WriteAttributeString("xmlns", "D", null, "DAV:");

            if (allProps || IsPropertyModified(VolumeProperties.Name))
            {
                writer.WriteAttributeString("name", this.Name);
            }

            if (allProps)
            {
                // The volume type is written only for a full write (a create), because the type
                // cannot change afterwards.
                writer.WriteElementString("voltype",
                    XmlNamespace,
                    this.VolumeType == VolumeType.Physical ? "physical" : "logical");
            }

            // The clear request is sent only when ClearPasswords was called; allProps alone never
            // sends it.
            if (IsPropertyModified(VolumeProperties.ClearPassword))
            {
                writer.WriteElementString("clearpasswords", XmlNamespace, "T");
            }

            // Changing any one flag resends the complete flag set, so the server always receives
            // every bit from the current local values.
            if (allProps || IsPropertyModified(VolumeProperties.IsOffline
                    | VolumeProperties.IsReadOnly
                    | VolumeProperties.IsImageFixed
                    | VolumeProperties.IsTextFixed
                    | VolumeProperties.IsEDocFixed
                    | VolumeProperties.IsWriteOnce
                    | VolumeProperties.Compress
                    | VolumeProperties.Encrypt
                    | VolumeProperties.DataChecksummed))
            {
                VolumeFlags volflags = 0;
                if (this.IsReadOnly)
                    volflags |= VolumeFlags.ReadOnly;
                if (this.IsImageFixed)
                    volflags |= VolumeFlags.ImageFixed;
                if (this.IsTextFixed)
                    volflags |= VolumeFlags.TextFixed;
                if (this.IsEDocFixed)
                    volflags |= VolumeFlags.EDocFixed;
                if (this.IsWriteOnce)
                    volflags |= VolumeFlags.WriteOnce;
                if (this.VolumeType == VolumeType.Logical)
                    volflags |= VolumeFlags.Logical;
                if (this.IsOffline)
                    volflags |= VolumeFlags.Offline;
                // The Encrypt bit follows IsEncrypted, which means any algorithm other than None.
                if (this.IsEncrypted)
                    volflags |= VolumeFlags.Encrypt;
                if (this.IsCompressed)
                    volflags |= VolumeFlags.Compress;
                if (this.IsDataChecksummed)
                    volflags |= VolumeFlags.Checksums;
                writer.WriteElementString("volflags", XmlNamespace, XmlConvert.ToString((int)volflags));
            }

            // Rollover fields are written only when changed, even when allProps is true, so a
            // newly created volume sends them only if a setter ran.
            if (IsPropertyModified(VolumeProperties.RolloverBaseDate))
            {
                // Formatting with "r" does not convert to UTC. It appends GMT to the value as
                // stored, so rBaseDate must already hold a UTC time for the round trip with
                // FromXml to hold.
                writer.WriteElementString("rolloverbasedate", XmlNamespace, this.rBaseDate.ToString("r", CultureInfo.InvariantCulture));
            }

            if (IsPropertyModified(VolumeProperties.RolloverDate))
            {
                // RolloverDate has the same UTC requirement as the base date above.
                writer.WriteElementString("rolloverdate", XmlNamespace, this.rDate.ToString("r", CultureInfo.InvariantCulture));
            }

            if (IsPropertyModified(VolumeProperties.RolloverUnit))
            {
                // The unit is sent as its integer enum value under the "rolloverschedule" name;
                // see FromXml.
                writer.WriteElementString("rolloverschedule", XmlNamespace, ((int)this.runit).ToString(CultureInfo.InvariantCulture));
            }

            // The period count is written under "rolloverunit", matching FromXml.
            if (IsPropertyModified(VolumeProperties.RolloverPeriod))
            {
                writer.WriteElementString("rolloverunit", XmlNamespace, this.rperiod.ToString(CultureInfo.InvariantCulture));
            }

            if (allProps || IsPropertyModified(VolumeProperties.RemovablePath))
            {
                writer.WriteElementString("rpath", XmlNamespace, this.RemovablePath);
            }

            if (allProps || IsPropertyModified(VolumeProperties.FixedPath))
            {
                writer.WriteElementString("fpath", XmlNamespace, this.FixedPath);
            }

            if (allProps || IsPropertyModified(VolumeProperties.MaximumSize))
            {
                // A value of -1 (UNLIMITED_SIZE) is sent as-is to mean no limit.
                writer.WriteElementString("maxsize", XmlNamespace, XmlConvert.ToString(this.maxSize));
            }

            if (allProps || IsPropertyModified(VolumeProperties.Encrypt))
            {
                // With no algorithm set, encalgfullid is left out, but the col element is still
                // written, possibly empty.
                if (this.EncryptionAlgorithm != VolumeEncryptionAlgorithm.None)
                {
                    writer.WriteElementString("encalgfullid", XmlNamespace, this.EncryptionAlgorithm.ToDescription());
                }

                // Every password added since the last save goes into the collection, in the order
                // it was added.
                writer.WriteStartElement("LF", "col", XmlNamespace);

                for (int i = 0; i < passwords.Count; i++)
                {
                    writer.WriteElementString("passwd", XmlNamespace, passwords[i]);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        internal HttpUrl GetUri()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // The Id takes priority. The name is used only for an object that has no Id yet, such
            // as one built with the name constructor.
            if (Id != 0)
                return Volume.GetUri(Id);
            else if (!string.IsNullOrEmpty(name))
                return Volume.GetUri(name);
            else
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
        }

        internal override ObnevioObjectSecurity CreateNewSecurity()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return new VolumeSecurity();
        }

        internal override HttpUrl GetSecurityUri()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetUri();
        }

        /// <summary>
        /// Enumeration used to record what fields have been modified.
        /// </summary>
        [Flags]
        internal enum VolumeProperties
        {
            Id = 1,
            Name = 2,
            FixedPath = 4,
            RemovablePath = 8,
            IsOffline = 0x10,
            IsReadOnly = 0x20,
            IsImageFixed = 0x40,
            IsTextFixed = 0x80,
            IsEDocFixed = 0x100,
            VolumeType = 0x200,
            MaximumSize = 0x400,
            IsWriteOnce = 0x800,
            Compress = 0x1000,
            Encrypt = 0x2000,
            RolloverUnit = 0x4000,
            RolloverBaseDate = 0x8000,
            RolloverDate = 0x10000,
            RolloverPeriod = 0x20000,
            DataChecksummed = 0x40000,
            LocalId = 0x80000,
            SourceVolumeId = 0x100000,
            IsMounted = 0x200000,
            /// <summary>
            /// No setter in this class marks this bit.
            /// </summary>
            Flags = 0x400000,
            IsLocked = 0x800000,
            ClearPassword = 0x1000000,
            /// <summary>
            /// All is every bit from Id (0x1) through ClearPassword (0x1000000), which is 2^25 - 1.
            /// A new flag must extend All, or InternalSave will not treat it as a change worth
            /// sending.
            /// </summary>
            All = 0x1FFFFFF
        }

        #endregion

        #region Fields

        /// <summary>
        /// A null name with an Id of 0 makes the object count as new.
        /// </summary>
        string name = null;
        string localId = null;
        string fixedPath = "";
        string removablePath = "";
        int sourceVolumeId = 0;
        /// <summary>
        /// The default is no size limit.
        /// </summary>
        long maxSize = UNLIMITED_SIZE;
        int rperiod = 0;
        VolumeType volumeType = VolumeType.Physical;
        bool mounted = true;
        bool offline = false;
        bool readOnly = false;
        bool writeOnce = false;
        /// <summary>
        /// All three content types default to fixed storage, so a default volume needs a FixedPath
        /// to pass IsValid.
        /// </summary>
        bool imageFixed = true;
        bool textFixed = true;
        bool edocFixed = true;
        bool isLocked = false;
        /// <summary>
        /// This is set by Delete and read by InternalSave when the deletion is sent.
        /// </summary>
        internal VolumeDeleteOptions deleteOptions;
        bool encrypt = false;
        bool checksummed = false;
        bool compress = false;
        VolumeRolloverUnit runit;
        DateTime rBaseDate;
        DateTime rDate;
        VolumeEncryptionAlgorithm encryptionAlgorithm = VolumeEncryptionAlgorithm.None;

        List<string> passwords = new List<string>();

        /// <summary>
        /// The modification bits are not serialized. A deserialized object starts from zero, and
        /// the setters in the serialization constructor mark the values they change.
        /// </summary>
        [NonSerialized]
        internal VolumeProperties setProps = 0;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeInfo"/> class.
        /// </summary>
        public VolumeInfo() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeInfo"/> class.
        /// </summary>
        /// <param name="session">The <see cref="ISession"/> in which the new  instance will be used.</param>
        public VolumeInfo(ISession session) : base(session) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeInfo"/> class.
        /// </summary>
        /// <param name="volId">The volume ID.</param>
        /// <param name="session">The <see cref="ISession"/> in which the new  instance will be used.</param>
        public VolumeInfo(int volId, ISession session) : base(session)
        {
            this.Id = volId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeInfo"/> class.
        /// </summary>
        /// <param name="volName">The volume name.</param>
        /// <param name="session">The <see cref="ISession"/> in which the new  instance will be used.</param>
        internal VolumeInfo(string volName, ISession session) : base(session)
        {
            // The name is assigned without marking it modified. With an Id of 0 and a non-empty
            // name, IsNew is false, so this instance addresses an existing volume by name.
            this.name = volName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeInfo"/> class.
        /// </summary>
        /// <param name="source">The <see cref="VolumeInfo"/>  whose settings this instance will copy.</param>
        public VolumeInfo(VolumeInfo source)
        {
            // The copy gets no Id, local id or passwords, so it is a new object. Each value is
            // assigned through its setter, which marks it modified, so Save creates a volume with
            // these settings.
            if (!String.IsNullOrEmpty(source.name))
                this.Name = source.name;

            this.VolumeType = source.volumeType;

            if (!String.IsNullOrEmpty(source.fixedPath))
                this.FixedPath = source.fixedPath;
            if (!String.IsNullOrEmpty(source.removablePath))
                this.RemovablePath = source.removablePath;
            if (source.maxSize >= UNLIMITED_SIZE)
                this.MaximumSize = source.maxSize;
            this.IsOffline = source.IsOffline;
            this.IsReadOnly = source.IsReadOnly;
            this.IsWriteOnce = source.IsWriteOnce;

            this.IsImageFixed = source.IsImageFixed;
            this.IsTextFixed = source.IsTextFixed;
            this.IsEDocFixed = source.IsEDocFixed;

            // The EncryptionAlgorithm setter has no equality check, so the Encrypt bit is always
            // marked on the copy, even when the algorithm is None.
            this.EncryptionAlgorithm = source.EncryptionAlgorithm;

            this.IsCompressed = source.IsCompressed;
            this.IsDataChecksummed = source.IsDataChecksummed;

            // Unset rollover values (MinValue, or a period of 0 or less) are not copied, so they
            // stay unmarked and are not sent.
            if (source.rBaseDate != DateTime.MinValue)
            {
                this.RolloverBaseDate = source.RolloverBaseDate;
            }
            if (source.rperiod > 0)
            {
                this.RolloverPeriod = source.rperiod;
            }
            this.RolloverUnit = source.RolloverUnit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeInfo"/> class and 
        /// deserializes the object with the supplied <see cref="SerializationInfo"/> and 
        /// <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that contains 
        /// information required to initialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains 
        /// source and destination of the class being initialized.</param>
        [SecurityCritical]
        protected VolumeInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The id entry is optional; if it is missing or unreadable, Id stays 0.
            try
            {
                this.Id = (int)info.GetValue("id", typeof(int));
            }
            catch { }

            // The name, type, paths and size are assigned to fields without marking them modified.
            // The remaining values go through setters and are marked only where they differ from
            // the defaults, except the algorithm, which is always marked.
            this.name = (string)info.GetValue("name", typeof(string));
            this.volumeType = (VolumeType)info.GetValue("volumeType", typeof(VolumeType));
            this.fixedPath = (string)info.GetValue("fixedPath", typeof(string));
            this.removablePath = (string)info.GetValue("removablePath", typeof(string));
            this.maxSize = (long)info.GetValue("maxSize", typeof(long));
            this.IsOffline = (bool)info.GetValue("IsOffline", typeof(bool));
            this.IsReadOnly = (bool)info.GetValue("IsReadOnly", typeof(bool));
            this.IsWriteOnce = (bool)info.GetValue("IsWriteOnce", typeof(bool));

            this.IsImageFixed = (bool)info.GetValue("IsImageFixed", typeof(bool));
            this.IsTextFixed = (bool)info.GetValue("IsTextFixed", typeof(bool));
            this.IsEDocFixed = (bool)info.GetValue("IsEDocFixed", typeof(bool));

            this.EncryptionAlgorithm = (VolumeEncryptionAlgorithm)info.GetValue("EncryptionAlgorithm", typeof(VolumeEncryptionAlgorithm));

            this.IsCompressed = (bool)info.GetValue("IsCompressed", typeof(bool));
            this.IsDataChecksummed = (bool)info.GetValue("IsDataChecksummed", typeof(bool));

            this.RolloverBaseDate = (DateTime)info.GetValue("RolloverBaseDate", typeof(DateTime));
            this.RolloverPeriod = (int)info.GetValue("RolloverPeriod", typeof(int));
            this.RolloverUnit = (VolumeRolloverUnit)info.GetValue("RolloverUnit", typeof(VolumeRolloverUnit));
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("id", this.Id);
            info.AddValue("name", this.name);
            info.AddValue("volumeType", this.volumeType);
            info.AddValue("fixedPath", this.fixedPath);
            info.AddValue("removablePath", this.removablePath);
            info.AddValue("maxSize", this.maxSize);
            info.AddValue("IsOffline", this.IsOffline);
            info.AddValue("IsReadOnly", this.IsReadOnly);
            info.AddValue("IsWriteOnce", this.IsWriteOnce);

            info.AddValue("IsImageFixed", this.IsImageFixed);
            info.AddValue("IsTextFixed", this.IsTextFixed);
            info.AddValue("IsEDocFixed", this.IsEDocFixed);

            info.AddValue("EncryptionAlgorithm", this.EncryptionAlgorithm);

            info.AddValue("IsCompressed", this.IsCompressed);
            info.AddValue("IsDataChecksummed", this.IsDataChecksummed);

            info.AddValue("RolloverBaseDate", this.RolloverBaseDate);
            info.AddValue("RolloverPeriod", this.RolloverPeriod);
            info.AddValue("RolloverUnit", this.RolloverUnit);
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets a value indicating whether this volume has any uncommitted modification.
        /// </summary>
        /// <value><see langword="true" /> if there is at least one modification that has not
        /// been committed to the server; otherwise, <see langword="false" />.</value>
        public override bool IsModified
        {
            get
            {
                // Changes held in the base class, such as security edits, also count as
                // uncommitted.
                return this.setProps != 0 || base.IsModified;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object is a new object or represents 
        /// an existing object on the server.
        /// </summary>
        /// <value><see langword="true" /> if the represented volume has not been 
        /// committed or if the volume identification (name) and volume ID
        /// are not set; otherwise, <see langword="false" />.</value>
        public override bool IsNew
        {
            get
            {
                // For example, with an Id of 0 and a name set through the Name property, IsNew is
                // true. With an Id of 0 and the name assigned only by the name constructor, IsNew
                // is false.
                return (this.Id == 0 && (this.IsPropertyModified(VolumeProperties.Name) || 
                       String.IsNullOrEmpty(this.name)));
            }
        }

        /// <summary>
        /// Gets the ID of the volume.
        /// </summary>
        public int Id
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets the name of the volume.
        /// </summary>
        /// <value>The name of the volume. Cannot be <see langword="null" /> or empty string.
        /// </value>
        public string Name
        {
            get
            {
                return name;
            }
            set 
            {
                // A null or empty name is rejected, so the setter never clears a name once it is
                // set.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");

                // Assigning the current value marks nothing, so it does not force a save.
                if(value != name)
                {
                    this.name = value;
                    NoteModification(VolumeProperties.Name);
                }
            }
        }

        /// <summary>
        /// Gets the local volume ID.
        /// </summary>
        /// <value>For Repository Server, this is the same as the <see cref="Name"/>. For
        /// Root Server, this is the system-defined unique ID of the volume.</value>
        public string LocalId
        {
            get
            {
                return localId;
            }
        }

        /// <summary>
        /// Gets or sets the part of the path of fixed storage of the volume which is
        /// inaccessible to the user.
        /// </summary>
        /// <value>The part of the path inaccessible to the user. Can be empty string.</value>
        public string FixedPath
        {
            get
            {
                return fixedPath;
            }
            set
            {
                if (value != this.fixedPath)
                {
                    this.fixedPath = value;
                    NoteModification(VolumeProperties.FixedPath);
                }
            }
        }

        /// <summary>
        /// Gets or sets the removable storage path of the volume excluding the volume name.
        /// </summary>
        /// <value>The removable storage path of the volume excluding the volume name.
        /// Can be empty string.</value>
        public string RemovablePath
        {
            get
            {
                return removablePath;
            }
            set
            {
                if (value != this.removablePath)
                {
                    this.removablePath = value;
                    NoteModification(VolumeProperties.RemovablePath);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum total bytes of fixed storage the volume can use.
        /// </summary>
        /// <value>The maximum total bytes of fixed storage the volume can use.
        /// using <see cref="UNLIMITED_SIZE"/> to specify no limit.</value>
        public long MaximumSize
        {
            get
            {
                return maxSize;
            }
            set 
            {
                // Any value from -1 upward is accepted. Zero is a real limit of zero bytes, while
                // -1 means no limit.
                if (value < UNLIMITED_SIZE)
                    throw new ArgumentOutOfRangeException("value");

                if (value != this.maxSize)
                {
                    this.maxSize = value;
                    NoteModification(VolumeProperties.MaximumSize);
                }
            }
        }

        /// <summary>
        /// Gets the ID of the source volume if this volume is a target in a volume
        /// synchronization process. Zero if none.
        /// </summary>
        public int SourceVolumeId
        {
            get
            {
                return sourceVolumeId;
            }
        }

        /// <summary>
        /// Gets or sets the volume type.
        /// </summary>
        /// <value>The <see cref="RepositoryAccess.VolumeType"/> of the volume.</value>
        /// <exception cref="InvalidOperationException">This operation is
        /// not allowed if the object is not new.</exception>
        /// <remarks>This property cannot be set after the volume object
        /// has been saved.</remarks>
        public VolumeType VolumeType
        {
            get
            {
                return this.volumeType;
            }
            set
            {
                // The type is fixed once the object is not new. The setter also marks no
                // modification bit; the type reaches the server only through a full write in
                // ToXml.
                if (!this.IsNew)
                    throw new InvalidOperationException("Only new objects support this operation.");

                this.volumeType = value;
            }
        }

        /// <summary>
        /// Gets whether this volume is mounted on the server, even if this volume may 
        /// be offline.
        /// </summary>
        public bool IsMounted
        {
            get
            {
                return this.mounted;
            }
        }

        /// <summary>
        /// Gets or sets whether the volume is to be taken offline.
        /// </summary>
        /// <value><see langword="true"/> to take or keep the volume offline;
        /// otherwise, <see langword="false"/>.</value>
        public bool IsOffline
        {
            get
            {
                return offline;
            }
            set 
            {
                if (value != offline)
                {
                    this.offline = value;
                    NoteModification(VolumeProperties.IsOffline);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the files in this volume can be modified after they
        /// are created.
        /// </summary>
        /// <value><see langword="false"/> if the files can be modified; otherwise, 
        /// <see langword="true"/>. The default is <see langword="false"/>.</value>
        public bool IsReadOnly
        {
            get
            {
                return readOnly;
            }
            set 
            {
                if (value != readOnly)
                {
                    this.readOnly = value;
                    NoteModification(VolumeProperties.IsReadOnly);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the data in the volume can be overwritten once that
        /// are written.
        /// </summary>
        /// <value><see langword="true"/> if data in the volume cannot be overwritten; 
        /// otherwise, <see langword="false"/>. The default is <see langword="false"/>.</value>
        public bool IsWriteOnce
        {
            get
            {
                return writeOnce;
            }
            set 
            {
                if (value != writeOnce)
                {
                    this.writeOnce = value;
                    NoteModification(VolumeProperties.IsWriteOnce);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether page image files in this volume must be stored
        /// in the fixed path.
        /// </summary>
        /// <value><see langword="true"/> if page images must be stored in fixed path; 
        /// otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
        public bool IsImageFixed
        {
            get
            {
                return imageFixed;
            }
            set 
            {
                if (value != imageFixed)
                {
                    this.imageFixed = value;
                    NoteModification(VolumeProperties.IsImageFixed);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether page text files in this volume must be stored
        /// in the fixed path.
        /// </summary>
        /// <value><see langword="true"/> if page text must be stored in fixed path; 
        /// otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
        public bool IsTextFixed
        {
            get
            {
                return textFixed;
            }
            set 
            {
                if (value != textFixed)
                {
                    this.textFixed = value;
                    NoteModification(VolumeProperties.IsTextFixed);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether electronic document files in this volume must be stored
        /// in the fixed path.
        /// </summary>
        /// <value><see langword="true"/> if electronic document must be stored in fixed path; 
        /// otherwise, <see langword="false"/>. The default is <see langword="true"/>.</value>
        public bool IsEDocFixed
        {
            get
            {
                return this.edocFixed;
            }
            set 
            {
                if (value != this.edocFixed)
                {
                    this.edocFixed = value;
                    NoteModification(VolumeProperties.IsEDocFixed);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a physical volume is locked on the server.
        /// </summary>
        /// <value><see langword="true" /> if the volume is locked; otherwise, <see langword="false" />.</value>
        public bool IsLocked
        {
            get
            {
                return isLocked;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the volume's encryption scheme is enabled.
        /// </summary>
        /// <value><see langword="true" /> if the volume will be encrypted; otherwise, 
        /// <see langword="false" />.</value>
        public bool IsEncrypted
        {
            get
            {
                // The encryption state comes only from the algorithm, not from the encrypt field.
                return this.encryptionAlgorithm != VolumeEncryptionAlgorithm.None;
            }
        }

        /// <summary>
        /// Gets or sets the encryption algorithm.
        /// </summary>
        public VolumeEncryptionAlgorithm EncryptionAlgorithm
        {
            get
            {
                return this.encryptionAlgorithm;
            }
            set
            {
                // This setter runs even when the value is unchanged, so every assignment marks the
                // Encrypt group for sending.
                this.encryptionAlgorithm = value;
                this.NoteModification(VolumeProperties.Encrypt);
            }
        }

        /// <summary>
        /// Gets or sets whether the volume's compression scheme is enabled.
        /// </summary>
        /// <value><see langword="true" /> if the volume will be compressed; otherwise, 
        /// <see langword="false" />.</value>
        public bool IsCompressed
        {
            get
            {
                return compress;
            }
            set 
            {
                if (value != compress)
                {
                    this.compress = value;
                    NoteModification(VolumeProperties.Compress);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the volume's check sum scheme is enabled.
        /// </summary>
        /// <value><see langword="true" /> if the data checksums will be generated; otherwise, 
        /// <see langword="false" />.</value>
        public bool IsDataChecksummed
        {
            get
            {
                return checksummed;
            }
            set 
            {
                if (value != checksummed)
                {
                    this.checksummed = value;
                    NoteModification(VolumeProperties.DataChecksummed);
                }
            }
        }

        /// <summary>
        /// Gets or sets the date at which a schedule of rollover is based.
        /// </summary>
        /// <value>The date on which the schedule of volume rollover is based.</value>
        public DateTime RolloverBaseDate
        {
            get
            {
                return rBaseDate;
            }
            set
            {
                if (value != rBaseDate)
                {
                    this.rBaseDate = value;
                    NoteModification(VolumeProperties.RolloverBaseDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the rollover period.
        /// </summary>
        /// <value>The number of <see cref="VolumeRolloverUnit"/>
        /// that make up one rollover period.</value>
        public int RolloverPeriod
        {
            get
            {
                return rperiod;
            }
            set 
            {
                if (value != rperiod)
                {
                    this.rperiod = value;
                    NoteModification(VolumeProperties.RolloverPeriod);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last date the volume rolled over.
        /// </summary>
        public DateTime RolloverDate
        {
            get
            {
                return rDate;
            }
            set 
            {
                if (value != rDate)
                {
                    this.rDate = value;
                    NoteModification(VolumeProperties.RolloverDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rollover interval type.
        /// </summary>
        /// <value>The <see cref="RepositoryAccess.VolumeRolloverUnit"/> the volume uses to
        /// rollover periodically.</value>
        public VolumeRolloverUnit RolloverUnit
        {
            get
            {
                return runit;
            }
            set 
            {
                if (value != runit)
                {
                    this.runit = value;
                    NoteModification(VolumeProperties.RolloverUnit);
                }
            }
        }
        
        #endregion

        #region Public methods

        /// <summary>
        /// Clears all the encryption passwords associated with the volume,
        /// in memory and on the server.
        /// </summary>
        public void ClearPasswords()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Clearing marks ClearPassword, and setting the algorithm to None marks Encrypt. The
            // next save therefore sends clearpasswords, leaves out encalgfullid and writes an
            // empty password collection.
            this.NoteModification(VolumeProperties.ClearPassword);
            passwords.Clear();
            this.EncryptionAlgorithm = VolumeEncryptionAlgorithm.None;
        }

        /// <summary>
        /// Adds an encryption password to this <see cref="VolumeInfo"/> instance to be
        /// saved to the server connected in <see cref="ObnevioObject.Session"/>.
        /// </summary>
        /// <param name="password">The password to be added.</param>
        /// <returns><see langword="true" /> if the password is added; <see langword="false" />
        /// if the password exists in this instance already.</returns>
        public bool AddPassword(string password)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (password == null)
                throw new ArgumentNullException("password");

            // Passwords are compared with ordinal string equality, so a password that differs only
            // in case is added as a separate entry.
            if (passwords.IndexOf(password) == -1)
            {
                // Adding a password does not mark Encrypt by itself. It reaches the server only
                // because the Encrypt group is already marked, or is marked by the default above.
                passwords.Add(password);

                // The first password turns encryption on with AES-128-GCM. An algorithm that was
                // chosen before is kept.
                if (this.EncryptionAlgorithm == VolumeEncryptionAlgorithm.None)
                {
                    this.EncryptionAlgorithm = VolumeEncryptionAlgorithm.Aes128Gcm;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the volume from the server using
        /// <see cref="VolumeDeleteOptions.DeleteFiles"/>.
        /// </summary>
        /// <seealso cref="Delete(VolumeDeleteOptions)"/>
        public void Delete()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            this.Delete(VolumeDeleteOptions.DeleteFiles);
        }

        /// <summary>
        /// Deletes the volume, along with the files it contains if
        /// specified, from the server.
        /// </summary>
        /// <param name="options"><see cref="RepositoryAccess.VolumeDeleteOptions" />
        /// to determine if the files within the volume will also be deleted.</param>
        /// <remarks>
        /// <para>Deleting the files is an asychronous operation that will not be
        /// completed before this method returns. If you cannot carry out other
        /// operations against the server before the files are completely deleted,
        /// use <see cref="VolumeInfo.SaveAsync()" /> to save the deletion
        /// instead.</para>
        /// </remarks>
        public void Delete(VolumeDeleteOptions options)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // Delete only records the request; nothing is sent until Save or SaveAsync runs.
            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            WillDelete = true;
            this.deleteOptions = options;
        }

        /// <summary>
        /// Discards any changes in the <see cref="VolumeInfo" /> instance 
        /// that have not been committed.
        /// </summary>
        /// <remarks>
        /// <para><b>Behavior Changes</b><br />If the <see cref="VolumeInfo" /> instance has uncommitted changes 
        /// on properties, and reconnection to the server has happened after the connection is
        /// lost, before <see cref="Refresh" /> is called,
        /// properties with uncommitted changes will be reset to what they are on the server.</para>
        /// </remarks>
        public override void Refresh(bool keepChanges)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            // A separate instance receives the server state, so local values with modification
            // bits survive the copy below.
            VolumeInfo temp = new VolumeInfo(this.Id, this.Session);
            Volume.GetFromServer(temp, this.GetUri(), this.Session);

            if (!keepChanges)
            {
                // These flags must be cleared before the copy steps below. Once setProps is zero,
                // every IsPropertyModified check is false and all server values overwrite local
                // ones. With keepChanges, properties that still carry a modification bit keep
                // their local value.
                this.WillDelete = false;
                this.setProps = 0;
            }

            // update with information from the server
            if (!IsPropertyModified(VolumeProperties.Name))
                this.name = temp.name;
            if (!IsPropertyModified(VolumeProperties.IsReadOnly))
                this.readOnly = temp.readOnly;
            if (!IsPropertyModified(VolumeProperties.IsImageFixed))
                this.imageFixed = temp.imageFixed;
            if (!IsPropertyModified(VolumeProperties.IsTextFixed))
                this.textFixed = temp.textFixed;
            if (!IsPropertyModified(VolumeProperties.IsOffline))
                this.offline = temp.offline;
            if (!IsPropertyModified(VolumeProperties.IsWriteOnce))
                this.writeOnce = temp.writeOnce;
            if (!IsPropertyModified(VolumeProperties.IsEDocFixed))
                this.edocFixed = temp.edocFixed;
            if (!IsPropertyModified(VolumeProperties.Compress))
                this.compress = temp.compress;
            // One Encrypt bit covers the encrypt flag, the password list and the algorithm, so all
            // three are taken from the server or kept locally together. FromXml never adds to the
            // password list, so the list taken from temp is always empty.
            if (!IsPropertyModified(VolumeProperties.Encrypt))
            {
                this.encrypt = temp.encrypt;
                this.passwords = temp.passwords;
                this.encryptionAlgorithm = temp.encryptionAlgorithm;
            }
            if (!IsPropertyModified(VolumeProperties.DataChecksummed))
                this.checksummed = temp.checksummed;
            if (!IsPropertyModified(VolumeProperties.FixedPath))
                this.fixedPath = temp.fixedPath;
            if (!IsPropertyModified(VolumeProperties.RemovablePath))
                this.removablePath = temp.removablePath;
            if (!IsPropertyModified(VolumeProperties.MaximumSize))
                this.maxSize = temp.maxSize;
            if (!IsPropertyModified(VolumeProperties.RolloverUnit))
                this.runit = temp.runit;
            if (!IsPropertyModified(VolumeProperties.RolloverPeriod))
                this.rperiod = temp.rperiod;
            if (!IsPropertyModified(VolumeProperties.RolloverBaseDate))
                this.rBaseDate = temp.rBaseDate;
            // VolumeType can only be set on new objects, and Refresh rejects new objects, so the
            // server value is always taken.
            this.volumeType = temp.volumeType;

            // These values are read-only to callers and come only from the server, so they are
            // always overwritten.
            this.Id = temp.Id;
            this.localId = temp.localId;

            this.mounted = temp.mounted;
            this.sourceVolumeId = temp.sourceVolumeId;
            this.isLocked = temp.isLocked;
            this.rDate = temp.rDate;
            
            base.Refresh(keepChanges);

            // Pending state is dropped only when nothing local remains: no delete was requested
            // and no property bit was kept by keepChanges.
            if (!this.WillDelete && this.setProps == 0) // reset flags
                ClearPending();
        }

        /// <inheritdoc/>
        public override void Save()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            InternalSave(false);
        }

        /// <summary>
        /// Saves the current changes to the server and creates an <see cref="LongOperation" />
        /// to keep track the state of the operations.
        /// </summary>
        /// <returns>A <see cref="LongOperation" /> that represents the asynchronous operation on 
        /// the server if there is any, or <see langword="null" /> if no asynchronous 
        /// operations is performed.</returns>
        public LongOperation SaveAsync()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // A new volume is always created synchronously (asyn is false). Only updates and
            // deletes of an existing volume can return a LongOperation.
            return this.InternalSave(!this.IsNew);
        }

        /// <summary>
        /// Gets a newly created <see cref="VolumeStatistics" /> object to reflect
        /// the current usage statistics of the volume without any extra statistics information
        /// other than the <see cref="VolumeStatistics.Flags.None" /> value.
        /// </summary>
        /// <returns>An <see cref="VolumeStatistics" /> to reflect the current usage
        /// statistics of the volume with no additional information as specified by the
        /// flags parameter.</returns>
        public VolumeStatistics GetStatistics()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return GetStatistics(VolumeStatistics.Flags.None);
        }

        /// <summary>
        /// Gets a newly created <see cref="VolumeStatistics" /> object to reflect
        /// the current usage statistics on the server including information specified
        /// in the flags parameter.
        /// </summary>
        /// <param name="flags">Determines what statistics information will be included.</param>
        /// <returns>An <see cref="VolumeStatistics" /> to reflect the current usage
        /// statistics of the volume with additional information as specified by the
        /// flags parameter.</returns>
        public VolumeStatistics GetStatistics(VolumeStatistics.Flags flags)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            HttpUrl uri = this.GetUri();
            // The l=2 query asks for the statistics form. The flags parameter is added only when
            // extra information is requested.
            uri.InsertQuery("l", 2);
            if(flags != VolumeStatistics.Flags.None)
            {
                uri.InsertQuery("flags", (int)flags);
            }

            VolumeStatistics statistics = new VolumeStatistics(this.Session);
            Volume.GetFromServer(statistics, uri, this.Session);

            return statistics;
        }

        /// <summary>
        /// Gets a newly created <see cref="VolumeInfoReader" /> instance containing
        /// the underlying physical volumes.
        /// </summary>
        /// <returns>A <see cref="VolumeInfoReader" /> instance containing
        /// the underlying physical volumes.</returns>
        public VolumeInfoReader GetPhysicalVolumes()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            return Volume.EnumPhysicalVolumes(this.Id, this.Session);
        }

        /// <summary>
        /// Exports the files of this volume to the target volume with the specifications
        /// given in the given <see cref="VolumeExportSettings" /> instance, and generates a 
        /// <see cref="LongOperation" /> to keep track the state of the exporting operations.</summary>
        /// <param name="settings">The settings from which the export will be performed.</param>
        /// <exception cref="InvalidOperationException">Source volume not identified.</exception>
        /// <exception cref="NoConnectionException">No connection to server.</exception>
        /// <returns>A <see cref="LongOperation" /> that represents the asynchronous operation 
        /// on the server if there is any, or <see langword="null" /> if no asynchronous 
        /// operations is performed.</returns>
        public LongOperation Export(VolumeExportSettings settings)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (settings == null)
                throw new ArgumentNullException("settings");

            // The null check on settings runs after the state checks, so an unidentified or
            // disconnected volume reports that error first.
            return new LongOperation(Volume.SendExportRequest(settings, this.GetUri(), this.Session), this.Session);
        }

        /// <summary>
        /// Forces the volume to rollover now, regardless of the last date
        /// rolled over or the rollover schedule.
        /// </summary>
        public void Rollover()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            Volume.SendRolloverRequest(this.GetUri(), this.Session);
        }

        /// <summary>
        /// Indexes the content within the volume according to
        /// the indexing option specified.
        /// </summary>
        /// <param name="indexOpt">The index option.</param>
        public void Index(IndexOption indexOpt)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            Volume.Index(Id, indexOpt, this.Session);
        }

        /// <summary>
        /// Verifies the integrity of an electronic document in the volume.
        /// </summary>
        /// <param name="samplePercent">The percentage of the total documents to be verified.</param>
        /// <returns>
        /// A <see cref="VolumeChecksumReport" /> instance that has the information about the 
        /// verification on the electronic documents.
        /// </returns>
        public VolumeChecksumReport VerifyChecksums(int samplePercent)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            // The report is built from this instance. The sample percentage is passed through
            // without a range check here.
            return new VolumeChecksumReport(this, samplePercent);
        }

        /// <summary>
        /// Unlocks the volume for use in the current session.
        /// </summary>
        /// <param name="password">The password used to encrypt the volume.</param>
        public void Unlock(string password)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            if (password == null)
                throw new ArgumentNullException("password");

            Volume.UnlockVolume(this.GetUri(), password, this.Session);
            // The local lock state changes only after the request returns without throwing.
            this.isLocked = false;
        }

        /// <summary>
        /// Relocks a volume so that no document from the volume can be
        /// accessed.
        /// </summary>
        public void Relock()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (this.IsNew)
                throw new InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);

            if (!this.IsConnected)
                throw new NoConnectionException();

            Volume.RelockVolume(this.GetUri(), this.Session);
            // Relocking likewise sets the local state only after the server call has succeeded.
            this.isLocked = true;
        }

        /// <inheritdoc cref="ObnevioObject.GetAccessControl" />
        /// <exception cref="InvalidOperationException">The <see cref="VolumeInfo.Id" /> not set.</exception>
        /// <exception cref="NoConnectionException">No connection to the server.</exception>
        public VolumeSecurity GetAccessControl()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return (VolumeSecurity)GetSecurity();
        }

        /// <inheritdoc cref="ObnevioObject.SetAccessControl(MileVia.Security.LFObjectSecurity)" />
        /// <exception cref="InvalidOperationException">The <see cref="VolumeInfo.Id" /> not set.</exception>
        /// <exception cref="NoConnectionException">No connection to the server.</exception>
        public void SetAccessControl(VolumeSecurity volumeSecurity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            SetSecurity(volumeSecurity);
        }

        /// <summary>
        /// Retrieves the effective access rights granted by all Allow ACEs on the
        /// <see cref="VolumeInfo" /> instance to the current user.
        /// </summary>
        /// <returns>A <see cref="VolumeRights" /> to indicate the effective
        /// rights the current user has.</returns>
        public VolumeRights GetEffectiveRights()
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return (VolumeRights)GetEffectiveMask();
        }

        /// <summary>
        /// Retrieves the effective access rights granted by all Allow ACEs on the
        /// <see cref="VolumeInfo" /> instance to the given user and groups.
        /// </summary>
        /// <param name="ident">The <see cref="LFIdentityReference" /> that specifies the user
        /// and/or groups to check for the effective permission.</param>
        /// <returns>A <see cref="VolumeRights" /> to indicate the effective
        /// rights the current user and the given user and groups have.</returns>
        public VolumeRights GetEffectiveRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return (VolumeRights)GetEffectiveMask(ident);
        }

        /// <summary>
        /// Retrieves the effective access rights granted by all Allow ACEs on the
        /// <see cref="VolumeInfo" /> instance to the Repository Access User and given
        /// user and groups.
        /// </summary>
        /// <param name="lfAcct">The <see cref="AccountReference" /> that specifies the user
        /// and/or groups to check for the effective permission.</param>
        /// <returns>A <see cref="VolumeRights" /> to indicate the effective
        /// rights the Repository Access User and the given user and groups have.</returns>
        public VolumeRights GetEffectiveRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return (VolumeRights)GetEffectiveMask(lfAcct);
        }

        /// <summary>
        /// Retrieves the effective access rights granted by all Allow ACEs on the
        /// <see cref="VolumeInfo" /> instance to the given user or group and union effective 
        /// access rights to the <see cref="VolumeInfo" /> instance to the user or groups included in the 
        /// AccountReference.
        /// </summary>
        /// <param name="lfAcct">The <see cref="AccountReference" /> that specifies the user
        /// and/or groups to check for the effective permission.</param>
        /// <returns>A <see cref="VolumeRights" /> to indicate the union of
        /// rights the the given user or group and union effective access rights to the 
        /// user plus the user's groups have.</returns>
        /// <remarks>If specified, the union will not include Repository Access User's 
        /// permissions.</remarks>
        public VolumeRights GetAclDisplayRights(AccountReference lfAcct)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return (VolumeRights)GetAclDisplayMask(lfAcct);
        }

        /// <summary>
        /// Retrieves the effective access rights granted by all Allow ACEs on the
        /// <see cref="VolumeInfo" /> instance to the given user or group and union effective 
        /// access rights to the <see cref="VolumeInfo" /> instance to the user or groups included in the 
        /// LFIdentityReference.
        /// </summary>
        /// <param name="ident">The <see cref="LFIdentityReference" /> that specifies the user
        /// and/or groups to check for the effective permission.</param>
        /// <returns>A <see cref="VolumeRights" /> to indicate the union of
        /// rights the the given user or group and union effective access rights to the 
        /// user plus the user's groups have.</returns>
        public VolumeRights GetAclDisplayRights(LFIdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            return (VolumeRights)GetAclDisplayMask(ident);
        }

        /// <summary>
        /// Retrieves the effective access rights granted by all Allow ACEs on the
        /// <see cref="VolumeInfo" /> instance to the given user or group and union effective 
        /// access rights to the <see cref="VolumeInfo" /> instance to the user or groups included in the 
        /// IdentityReference.
        /// </summary>
        /// <param name="ident">The <see cref="IdentityReference" /> that specifies the user
        /// and/or groups to check for the effective permission.</param>
        /// <returns>A <see cref="VolumeRights" /> to indicate the union of
        /// rights the the given user or group and union effective access rights to the 
        /// user plus the user's groups have.</returns>
        /// <remarks>If specified, the union will not include Repository Access User's 
        /// permissions.</remarks>
        public VolumeRights GetAclDisplayRights(IdentityReference ident)
        {
            // The identity is converted so that the same mask calculation as the
            // LFIdentityReference overload applies.
            return GetAclDisplayRights(LFIdentityReference.ConvertToLFIdentityReference(ident));
        }

        #endregion

        #region Private methods

        LongOperation InternalSave(bool asyn)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (!this.IsConnected)
                throw new NoConnectionException();

            LongOperation longOp = null;

            if (this.WillDelete)
            {
                // With asyn false this call can still return a LongOperation, and the method
                // passes it back unchanged.
                longOp = Volume.DeleteFromServer(this.GetUri(), this.deleteOptions, asyn, this.Session);

                // After a delete the Id is cleared and every property bit, Name included, is
                // marked modified. IsNew then becomes true, so a later Save sends the whole object
                // to create the volume again instead of updating one that is gone.
                this.Id = 0;
                this.setProps = VolumeProperties.All;
            }
            else if(this.IsNew || this.IsModified)
            {
                // setProps can be zero while IsModified is still true, because base.IsModified
                // also counts changes held by the base class, such as security. In that case no
                // volume request is sent, and only base.Save below commits those changes.
                if (this.IsNew || (this.setProps & VolumeProperties.All) != 0)
                {
                    longOp = Volume.SaveToServer(this, this.GetUri(), this.IsNew, asyn, this.Session);
                }

                // Passwords are sent only once. After a save the list is emptied, so the next
                // ToXml that includes the Encrypt group writes an empty col element unless
                // AddPassword is called again.
                this.passwords.Clear();
                this.setProps = 0;

                // The list was already emptied above; this second clear changes nothing.
                passwords.Clear();
                this.security.IgnoreOwnerChanges();
                base.Save();
            }
            else
            {
                return longOp;
            }

            ClearPending();
            return longOp;
        }

        void NoteModification(VolumeProperties property)
        {
            this.setProps |= property;
            // Each recorded change also marks the object pending, and ClearPending after a
            // successful save or refresh undoes that.
            SetPending();
        }

        bool IsPropertyModified(VolumeProperties property)
        {
            // The test is true if any bit in the mask is set, which lets one call check a whole
            // group of properties.
            return (this.setProps & property) != 0;
        }

        #endregion
    }
}
