/*
 * Holds one directory entry's attributes, filled by ActiveDirectory.LoadUserInfo, and presents
 * them through IUser, IProxied and IXmlSerializable. Identity is the distinguished name alone:
 * equality, hashing, the proxy and XML all use it. XML output is just that name as an attribute.
 * Reading XML looks the name up in the ActiveDirectory cache and copies the cached entry's values,
 * so a round trip depends on the directory still holding the entry. The paired type converter maps
 * to and from the ToString text through the cache's text map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    /// <summary>
    /// A data structure to encapsulate the user information in Active Directory
    /// </summary>
    [
    XmlRoot("ActiveDirectoryUser"),
    Serializable(),
    TypeConverter(typeof(ActiveDirectoryUserTypeConverter))
    ]
    public class ActiveDirectoryUser : IXmlSerializable, IProxied, IUser
    {
        private string distinguishedName;
        /// <summary>
        /// Domain and Group Name
        /// </summary>
        public string DistinguishedName
        {
            get { return distinguishedName; }
            set { distinguishedName = value; }
        }

        private string commonName;
        /// <summary>
        /// User name
        /// </summary>
        public string CommonName
        {
            get { return commonName; }
            set { commonName = value; }
        }

        private string displayName;
        /// <summary>
        /// Display name
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private string firstName;
        /// <summary>
        /// First name
        /// </summary>
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }

        private string name;
        /// <summary>
        /// Login
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string lastName;
        /// <summary>
        /// Last name
        /// </summary>
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }

        private string windowsLogOn;
        /// <summary>
        /// Windows login name
        /// </summary>
        public string WindowsLogOn
        {
            get { return windowsLogOn; }
            set { windowsLogOn = value; }
        }

        private string email;
        /// <summary>
        /// Email address
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// Exposed as the live list, so callers adding to ProxyAddresses change this object, which
        /// may be the one held in the cache.
        /// </summary>
        private List<string> proxyAddresses = new List<string>();
        public ICollection<string> ProxyAddresses
        {
            get { return proxyAddresses; }
        }

        private Guid guid;
        /// <summary>
        /// Active directory guid
        /// </summary>
        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// Set only through the UserFolder setters; nothing in the load path assigns it.
        /// </summary>
        private string userFolder;
        
        private ActiveDirectoryAccountType accountType;

        /// <summary>
        /// AccountType
        /// </summary>
        public ActiveDirectoryAccountType AccountType
        {
            get { return accountType; }
            set { accountType = value; }
        }

        /// <summary>
        /// These Guid lists are handed out as live collections through IUser.GroupMembers and
        /// IUser.Groups. ReadXml copies them from the cached entry.
        /// </summary>
        private List<Guid> groupMembers = new List<Guid>();

        private List<Guid> groups = new List<Guid>();

        /// <summary>
        /// Orders by ToString text, case-insensitively in the current culture. It fits List.Sort as
        /// a Comparison, as UsersWithEmail uses it. Null arguments throw ArgumentNullException.
        /// </summary>
        public static int CompareByDisplayName(ActiveDirectoryUser left, ActiveDirectoryUser right)
        {
            if (left == null)
            {
                throw ER.NewArgumentNullException("left");
            }
            if (right == null)
            {
                throw ER.NewArgumentNullException("right");
            }

            return String.Compare(left.ToString(), right.ToString(), true, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Compares distinguished names ordinally and case-sensitively, so this instance's
        /// DistinguishedName must be non-null. A null argument throws rather than returning false.
        /// </summary>
        public bool Equals(ActiveDirectoryUser obj)
        {
            if (obj == null)
            {
                throw ER.NewArgumentNullException("obj");
            }

            return this.DistinguishedName.Equals(obj.DistinguishedName);
        }

        /// <summary>
        /// Objects that are not users fall back to reference equality through object.Equals. Null
        /// throws ArgumentNullException, as in the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw ER.NewArgumentNullException("obj");
            }

            ActiveDirectoryUser user = obj as ActiveDirectoryUser;
            if (user != null)
            {
                return this.Equals(user);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Hashes the distinguished name so equal users land in the same bucket. DistinguishedName
        /// must be set before the user is used as a key.
        /// </summary>
        public override int GetHashCode()
        {
            return this.DistinguishedName.GetHashCode();
        }

        /// <summary>
        /// Gets the display name
        /// </summary>
        public override string ToString()
        {
            // Falls back to CommonName when DisplayName is null or empty. ActiveDirectory's text
            // map is keyed on this result, so changing it changes what the type converter can
            // resolve.
            if (!String.IsNullOrEmpty(this.DisplayName))
            {
                return this.DisplayName;
            }
            else
            {
                return this.CommonName;
            }
        }

        #region IUser Members

        Guid IUser.Id
        {
            get { return this.guid; }
        }

        // a string that represents the user to the user. should be displayed
        string IUser.DisplayName
        {
            get
            {
                return this.displayName;
            }

            // The setters on these IUser members discard the value, because the entry's data comes
            // only from the directory. This matches the provider reporting no updatable
            // properties.
            set
            {
                // no-op
            }
        }

        string IUser.LogOnName
        {
            get { return this.windowsLogOn; }
        }

        string IUser.FirstName
        {
            get
            {
                return this.firstName;
            }

            set
            {
                // no-op
            }
        }

        string IUser.LastName
        {
            get
            {
                return this.lastName;
            }

            set
            {
                // no-op
            }

        }

        string IUser.Email
        {
            get
            {
                return this.email;
            }

            set
            {
                // no-op
            }
        }

        /// <summary>
        /// True only for the two security group account types. Every other account type, including
        /// an unset one, gives false.
        /// </summary>
        bool IUser.IsGroup
        {
            get
            {
                return this.AccountType == ActiveDirectoryAccountType.SecurityLocalGroup
                    || this.AccountType == ActiveDirectoryAccountType.SecurityGlobalGroup;
            }
        }

        ICollection<Guid> IUser.Groups
        {
            get
            {
                return this.groups;
            }
        }

        /// <summary>
        /// The qualified name is the objectGUID in Guid's default text form. The setter discards
        /// values.
        /// </summary>
        string IUser.QualifiedName
        {
            get
            {
                return this.guid.ToString();
            }

            set
            {
                // no-op
            }
        }

        string IUser.UserFolder
        {
            get
            {
                return this.userFolder;
            }
            set
            {
                this.userFolder = value;
            }
        }

        /// <summary>
        /// Write-only public setter for the same field the IUser property reads.
        /// </summary>
        public string UserFolder
        {
            set
            {
                this.userFolder = value;
            }
        }

        ICollection<Guid> IUser.GroupMembers
        {
            get
            {
                return this.groupMembers;
            }
        }

        /// <summary>
        /// Held weakly so a cached user does not keep its provider alive. The getter returns null
        /// once the target is collected or when no provider was ever set.
        /// </summary>
        private WeakReference provider;
        public IUserProvider Provider
        {
            get
            {
                if (this.provider == null || !this.provider.IsAlive)
                {
                    return null;
                }

                return this.provider.Target as IUserProvider;
            }

            set
            {
                this.provider = new WeakReference(value);
            }
        }

        #endregion IUser Members

        #region IXmlSerializable Members

        /// <summary>
        /// With a distinguished name, the proxy refers to this entry. Without one, the
        /// parameterless proxy picks the first user of the whole cache instead.
        /// </summary>
        public IProxy GetProxy()
        {
            if (this.DistinguishedName != null)
            {
                return new ActiveDirectoryUserProxy(this.DistinguishedName);
            }
            else
            {
                return new ActiveDirectoryUserProxy();
            }
        }

        public XmlSchema GetSchema()
        {
            throw ER.NewNotImplementedException();
        }

        public void ReadXml(XmlReader reader)
        {
            // Reads the attribute before Skip, which moves the reader past this whole element. A
            // missing attribute gives null, which the cache's dictionary lookup rejects with
            // ArgumentNullException.
            string distinguishedName = reader.GetAttribute("DistinguishedName");
            reader.Skip();

            ActiveDirectoryUser user;
            // The lookup may trigger the first directory load. When the name is not cached, only
            // DistinguishedName is set and every other field keeps its current value.
            if (ActiveDirectory.TryGetUserByDistinguishedName(distinguishedName, out user))
            {
                this.DistinguishedName = user.DistinguishedName;
                this.CommonName = user.CommonName;
                this.DisplayName = user.DisplayName;
                this.FirstName = user.FirstName;
                this.Name = user.Name;
                this.LastName = user.LastName;
                this.WindowsLogOn = user.WindowsLogOn;
                this.Email = user.Email;
                this.Guid = user.Guid;
                // Copies the lists so that this instance shares none with the cached entry. The
                // user folder is not copied.
                this.proxyAddresses = new List<string>(user.ProxyAddresses);
                this.AccountType = user.AccountType;
                this.groups = new List<Guid>(user.groups);
                this.groupMembers = new List<Guid>(user.groupMembers);
            }
            else
            {
                this.DistinguishedName = distinguishedName;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw ER.NewArgumentNullException("writer");
            }

            // Only the distinguished name is written; ReadXml restores the other fields from the
            // cache.
            writer.WriteAttributeString("DistinguishedName", this.DistinguishedName);
        }

        #endregion IXmlSerializable Members
    }

    /// <summary>
    /// Lets designers and property grids show a user as its ToString text and turn such text back
    /// into the cached user.
    /// </summary>
    public class ActiveDirectoryUserTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }


        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if ((value != null) && (value is string))
            {
                ActiveDirectoryUser activeDirectoryUser;
                // The out value is null when the text is not in the cache's text map, so unknown
                // text converts to null instead of throwing.
                ActiveDirectory.TryGetUserByToString(value as string, out activeDirectoryUser);
                return activeDirectoryUser;
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((value != null) && (value is ActiveDirectoryUser) && (destinationType == typeof(string)))
            {
                // Uses ToString, giving the display name or common name, which is the form
                // ConvertFrom accepts back.
                return value.ToString();
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
