using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using Obnevio.Collections;
using Obnevio.Configuration;
using Obnevio.Serialization;
using Obnevio.Project.Data.Design;

namespace Obnevio.Project.Data
{
    /// <summary>
    /// Represents the data source that a project interacts with.
    /// </summary>
	[Serializable()]
    public sealed class SourceInformation:IEquatable<SourceInformation>,ILfSerializable
    {
        #region Constants
        public const string XmlElementName = "SourceInformation";
        #endregion

        #region Member Variables
        private DSNType dsnType;
        private LocationType locationType;
        private TypeConfigurationFile adapterType;
        private DataProvider customAdapter;
        /// <summary>
        /// A new instance starts in DSN mode, with authentication required.
        /// </summary>
        private DataSourceType dataSource = DataSourceType.Dsn;
        private string applicationName = string.Empty;
        private SecureString manualConnectionString = new SecureString();
        private string hostName = string.Empty;
        private string databaseName = string.Empty;
        private string serverInstanceName = string.Empty;
        private string username = string.Empty;
        private SecureString password = new SecureString();
        private PropertyBag otherOptions = new PropertyBag();
        private bool authenticated = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public SourceInformation()
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        public SourceInformation(SourceInformation sourceInformation)
        {
            // Strings are shared, secure strings are cloned and the property bag is rebuilt, so
            // the copy owns its secrets and its options.
            dsnType = sourceInformation.dsnType;
            dataSource = sourceInformation.dataSource;
            applicationName = sourceInformation.applicationName;
            hostName = sourceInformation.hostName;
            serverInstanceName = sourceInformation.serverInstanceName;
            databaseName = sourceInformation.databaseName;
            username = sourceInformation.username;
            authenticated = sourceInformation.authenticated;

            if (sourceInformation.adapterType != null)
                adapterType = sourceInformation.adapterType.Clone();

            manualConnectionString = sourceInformation.manualConnectionString.Clone();
            password = sourceInformation.password.Clone();
            locationType = sourceInformation.locationType;
            otherOptions = new PropertyBag(sourceInformation.otherOptions);
            if (sourceInformation.customAdapter != null)
            {
                // Rebuilding the provider means a copy of the not-found sentinel is no longer
                // recognised by IsNotFoundProvider.
                customAdapter = new DataProvider(sourceInformation.customAdapter);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Specifies the name of the сlass of <see cref="System.Data.Common.DbConnection"/> that the source information will use to establish
        /// a connection with the data.
        /// </summary>
        public TypeConfigurationFile AdapterType
        {
            get { return adapterType; }
            set { adapterType = value; }
        }
        /// <summary>
        /// Whether the connection to the data will use the SqlClient driver.
        /// </summary>
        public bool UseDSN
        {
            // True only when DsnSource is Dsn; every other source type gives false.
            get { return this.DsnSource == DataSourceType.Dsn; }
        }
        /// <summary>
        /// Type of DataBase that the project will connect to using the SqlClient driver.
        ///<para>See <see cref="SourceInformation.UseDSN"/></para>.
        /// </summary>
        public DSNType DsnType
        {
            get { return dsnType; }
            set { dsnType = value; }
        }
        /// <summary>
        /// Specifies how <see cref="Obnevio.Project.Data.Database"/> should locate the database.
        /// </summary>
        public DataSourceType DsnSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// Application Name that will use the Sql Client connection
        /// </summary>
        public string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }
        /// <summary>
        /// Provides the name of a data adapter that will be used to  establish a connection with the data.
        /// </summary>
        public DataProvider CustomAdapter
        {
            get { return customAdapter; }
            set { customAdapter = value; }
        }
        /// <summary>
        /// Gets or sets a connection string that tells an adapter how to connect to  a database.
        /// </summary>
        public string ManualConnectionString
        {
            get { return manualConnectionString.Value; }
            set { manualConnectionString.Value = value; }
        }
        /// <summary>
        /// Gets or sets the username for authenticating against the database.
        /// </summary>
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        /// <summary>
        /// Whether or not to use windows authentication for establishing a connection to the database.
        /// </summary>
        public bool UseSSPI
        {
            // Derived only from the user name: an empty or null user name means SSPI. There is no
            // separate setting.
            get { return string.IsNullOrEmpty(username); }
        }
        /// <summary>
        /// Gets or sets the password for authenticating against the database.
        /// </summary>
        public string Password
        {
            get { return password.Value; }
            set { password.Value = value; }
        }
        /// <summary>
        /// Gets or sets the host or ip address that contains the database.
        /// </summary>
        public string HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }
        /// <summary>
        /// Gets or sets the server instance that contains the database.
        /// </summary>
        public string ServerInstanceName
        {
            get { return serverInstanceName; }
            set { serverInstanceName = value; }
        }
        /// <summary>
        /// Gets or sets the name of the database that the project refrences.
        /// </summary>
        public string DatabaseName
        {
            get { return databaseName; }
            set { databaseName = value; }
        }
        /// <summary>
        /// Determines whether the Location information has been configured
        /// </summary>
        public bool HasHostConfigured
        {
            get
            {
                // In DSN mode only the host counts. For ServerDatabase either the host or the
                // database is enough. Otherwise only the database name counts.
                if (this.dataSource == DataSourceType.Dsn)
                    return !string.IsNullOrEmpty(this.HostName);
                if(locationType==LocationType.ServerDatabase )
                   return !string.IsNullOrEmpty(this.HostName) || !string.IsNullOrEmpty(this.DatabaseName);
                return !string.IsNullOrEmpty(this.DatabaseName);
            }
        }
        /// <summary>
        /// Determines whether the connection string has been configured
        /// </summary>
        public bool HasManualConnectionString
        {
            // The connection string is decrypted on every call just to test whether it is empty.
            get { return !string.IsNullOrEmpty(this.manualConnectionString.Decrypt()); }
        }
        /// <summary>
        /// Property that used to serialize the encrypted manual connection string.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string ManualConnectionStringCipher
        {
            get { return manualConnectionString.Cipher; }
            set { manualConnectionString.Cipher = value; }
        }
        /// <summary>
        /// Gets or sets the cipher for the password.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string PasswordCipher
        {
            get { return password.Cipher; }
            set { password.Cipher = value; }
        }
        /// <summary>
        /// Provides a identifying string for the source information.
        /// </summary>
        [Browsable(false)]
        public string Key { get { return GenerateKey(); } }
        /// <summary>
        /// A collection of key and values for holding additional properties that are not well known to the <see cref="SourceInformation"/>.
        /// </summary>
        [Browsable(false)]
        public PropertyBag AdditionalOptions
        {
            get { return this.otherOptions; }
            // The setter stores a copy of the given bag, while the getter returns the live bag.
            set { otherOptions = new PropertyBag(value); }
        }
        /// <summary>
        /// Type of location that the serve information is referencing.
        /// </summary>
        public LocationType LocationType
        {
            get { return this.locationType; }
            set { this.locationType = value; }
        }
        /// <summary>
        /// Whether the data source requires the user to authenticate
        /// </summary>
        public bool RequiresAuthentication
        {
            get { return authenticated; }
            set { authenticated = value; }
        }
        /// <summary>
        /// Retrieves the unencrypted password
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        internal string DecryptedPassword { get { return password.Decrypt(); } }

        /// <summary>
        /// Retrieves the unencrypted connection string
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        internal string DecryptedConnectionString { get { return manualConnectionString.Decrypt(); } }
        #endregion

        /// <summary>
        /// Clones the object.
        /// </summary>
        public SourceInformation Clone()
        {
            return new SourceInformation(this);
        }

        #region Serialization


        /// <summary>
        /// Deserializes from an XMl node
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                // When the attribute is missing it defaults to None, which selects the
                // connection-string branch below.
                dataSource= XmlUtility.GetAttributeAsEnum<DataSourceType>(reader, "DataSourceType", DataSourceType.None);
                authenticated = XmlUtility.GetAttributeAsBoolean(reader, "Authenticated", true);
                if (this.dataSource== DataSourceType.None)
                {
                    string providerInvariantName = reader.GetAttribute("DataProvider");
                    // An unknown or missing invariant name yields the shared not-found provider
                    // rather than null.
                    customAdapter = DataProvider.FindProvider(providerInvariantName);
                    // Moves the reader from the SourceInformation start tag to its first child.
                    reader.Read();
                    if (reader.Name == "ConnectionString")
                    {
                        reader.Read();
                        manualConnectionString = new SecureString();
                        manualConnectionString.ReadXml(reader);

                        // Some serialization formatters may already move past the EndElement
                        if (reader.NodeType != XmlNodeType.EndElement)
                            reader.Read();

                        reader.ReadEndElement();
                    }
                }
                else
                {
                    dsnType = XmlUtility.GetAttributeAsEnum<DSNType>(reader, "DSNType");
                    reader.Read();
                    if (reader.Name == "Location")
                    {
                        reader.Read();
                        // HostName is read unconditionally as the first child of Location.
                        // ServerInstance is optional, and DatabaseName must follow it.
                        hostName = reader.ReadElementContentAsString();
                        if (reader.Name == "ServerInstance")
                        {
                            serverInstanceName = reader.ReadElementContentAsString();
                        }
                        databaseName = reader.ReadElementContentAsString();
                        if (reader.Name == "LocationType")
                        {
                            locationType = XmlUtility.ReadElementContentAsEnum<LocationType>(reader,"LocationType");
                        }
                        reader.ReadEndElement();
                    }
                    if (reader.Name == "Authentication")
                    {
                        reader.Read();
                        username = reader.ReadElementContentAsString();
                        // Two password forms are accepted: a plain Password element, or the
                        // SecureString element that WriteXml produces.
                        if (reader.Name == "Password")
                        {
                            this.password = new SecureString( reader.ReadElementContentAsString(), true, true, null );
                        }
                        else if (reader.Name == "SecureString")
                        {
                            this.password = new SecureString();
                            this.password.ReadXml(reader);
                        }
                        reader.ReadEndElement();
                    }
                    if (reader.Name == "Adapter")
                    {
                        // An empty Adapter element, or one marked IsNil, leaves adapterType
                        // unchanged.
                        var isNil = reader.GetAttribute("IsNil");
                        if(reader.IsEmptyElement)
                        {
                            reader.Read();
                        }
                        else if (string.IsNullOrEmpty(isNil))
                        {
                            reader.Read();

                            adapterType = new TypeConfigurationFile();
                            // A null version is passed on as an empty string.
                            if (version == null)
                                adapterType.ReadXml(reader, string.Empty);
                            else
                                adapterType.ReadXml(reader, version.ToString());
                            reader.ReadEndElement();
                        }
                    }
                }

                // Other Options
                if (reader.Name == "OtherOptions")
                {
                    otherOptions = ObjectSerializer.Instance.Deserialize<PropertyBag>(reader, "OtherOptions");
                }

                // Consumes the closing SourceInformation tag. Both branches must leave the reader
                // positioned there.
                reader.ReadEndElement();
            }
        }


        /// <summary>
        /// Serializes this object to an XmlElement
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            // The branch is taken when a connection string is present or dataSource is None, and
            // it writes None so that ReadXml takes the connection-string path.
            if (this.HasManualConnectionString || this.dataSource == DataSourceType.None)
            {
                writer.WriteAttributeString("DataSourceType", DataSourceType.None.ToString());
                // A missing customAdapter is written as an empty provider name.
                writer.WriteAttributeString("DataProvider", customAdapter != null ? customAdapter.InvariantName : string.Empty);
                XmlUtility.WriteAttributeString(writer, "Authenticated", false);
                writer.WriteStartElement("ConnectionString");
                this.manualConnectionString.WriteXml(writer);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttributeString("DataSourceType", dataSource.ToString());
                writer.WriteAttributeString("DSNType", this.dsnType.ToString());
                XmlUtility.WriteAttributeString(writer, "Authenticated", authenticated);
                writer.WriteStartElement("Location");
                writer.WriteElementString("HostName", this.hostName);
                // ServerInstance is always written, even when empty, so the reader sees it between
                // HostName and DatabaseName.
                writer.WriteElementString("ServerInstance", this.serverInstanceName);
                writer.WriteElementString("DatabaseName", this.databaseName);
                writer.WriteElementString("LocationType", locationType.ToString());
                writer.WriteEndElement();
                writer.WriteStartElement("Authentication");
                writer.WriteElementString("UserName", this.UserName);
                
                // Writes the SecureString element, which ReadXml reads back through its
                // SecureString branch.
                password.WriteXml(writer);
                
                writer.WriteEndElement();
                
                writer.WriteStartElement("Adapter");
                if (adapterType != null)
                {
                    adapterType.WriteXml(writer, provider);
                }
                else
                {
                    // An empty Adapter element marked IsNil stands for a null adapterType.
                    XmlUtility.WriteAttributeString(writer, "IsNil", true);
                }
                writer.WriteEndElement();
            }
            // Other Options
            ObjectSerializer.Instance.Serialize(typeof(PropertyBag), otherOptions, writer, "OtherOptions");

            writer.WriteEndElement();
        }
        #endregion

        #region IEquatable<SourceInformation> Members

        public bool Equals(SourceInformation other)
        {
           if( other==null ) 
              return false;
           // Equality is key-based, so it covers only the fields that GenerateKey includes.
           return string.Equals(this.GenerateKey(), other.Key);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Genereates a unique key given the state of the SourceInformation.
        /// </summary>
        public string GenerateKey()
        {
            // Secrets enter the key only as ciphers. Application name, server instance, location
            // type, the authentication flag, other options and the custom adapter are left out, so
            // instances that differ only in those produce the same key.
            StringBuilder key = new StringBuilder();
            key.AppendFormat( "DSN:{0} ", this.dsnType );
            key.AppendFormat( "DS:{0} ", this.dataSource );
            key.AppendFormat( "CS:{0} ", this.manualConnectionString.Cipher );
            key.AppendFormat( "HN:{0} ", this.hostName );
            key.AppendFormat( "DN:{0} ", this.databaseName );
            key.AppendFormat( "UN:{0} ", this.username );
            key.AppendFormat( "PW:{0} ", this.password.Cipher );
            if (adapterType != null)
            {
                key.AppendFormat("ATK:{0} ", this.adapterType.Key);
                key.AppendFormat("ATC:{0} ", this.adapterType.Category);
            }
            return key.ToString();
        }
        #endregion
    }
}
