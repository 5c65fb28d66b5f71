using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using Obnevio.Encryption;
using Obnevio.Serialization;
using static Obnevio.QuickFields.QFSettings;

namespace Obnevio.QuickFields;

/// <summary>
/// This class represents security settings for a Quickfields session.
/// </summary>
public class SessionSecuritySettings : ICloneable
{
    private QFSettings.OperatorRightsSetting operatorRights = QFSettings.OperatorRightsSetting.ScanSettings;

    private bool useAdminPassword;
    private bool useSessionPassword;
    private SecureString? adminPassword;
    private SecureString? sessionPassword;

    /// <summary>
    /// Gets or sets a value indicating whether to use admin password.
    /// </summary>
    /// <value><c>true</c> if [use admin password]; otherwise, <c>false</c>.</value>
    public bool UseAdminPassword
    {
        get { return this.useAdminPassword; }
        set { this.useAdminPassword = value; }
    }

    /// <summary>
    /// Gets or sets the admin password.
    /// </summary>
    /// <value>The admin password.</value>
    public SecureString? AdminPassword
    {
        get { return this.adminPassword; }
        set { this.adminPassword = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [use session password].
    /// </summary>
    /// <value><c>true</c> if [use session password]; otherwise, <c>false</c>.</value>
    public bool UseSessionPassword
    {
        get { return this.useSessionPassword; }
        set { this.useSessionPassword = value; }
    }

    /// <summary>
    /// Gets or sets the session password.
    /// </summary>
    /// <value>The session password.</value>
    public SecureString? SessionPassword
    {
        get { return this.sessionPassword; }
        set { this.sessionPassword = value; }
    }

    /// <summary>
    /// Gets or sets the operator rights.
    /// </summary>
    /// <value>The operator rights.</value>
    public OperatorRightsSetting OperatorRights 
    {
        get {  return operatorRights; }
        set { operatorRights = value; }
    }

    /// <summary>
    /// Write to xml.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void WriteXml(XmlWriter writer, IServiceProvider provider)
    {
        int time = DateTime.Now.GetHashCode();
        string hash = CalculateSecurityHash(time);

        writer.WriteStartElement("security");
        XmlUtility.WriteAttributeString(writer, "bits", time);
        writer.WriteAttributeString("hash", hash);
        writer.WriteAttributeString("rights", operatorRights.ToString());

        writer.WriteStartElement("adminPassword");
        if (this.adminPassword == null || !this.useAdminPassword)
            XmlUtility.WriteAttributeString(writer, "isNil", true);
        else
            adminPassword.WriteXml(writer);
        writer.WriteEndElement();

        writer.WriteStartElement("sessionPassword");
        if (this.sessionPassword == null || !this.useSessionPassword)
            XmlUtility.WriteAttributeString(writer, "isNil", true);
        else
            this.sessionPassword.WriteXml(writer);
        writer.WriteEndElement();

        writer.WriteEndElement();

    }

    /// <summary>
    /// Read from xml
    /// </summary>
    /// <param name="reader">The reader.</param>
    public void ReadXml(XmlReader reader, Version? version, IServiceProvider provider)
    {
        if (reader.Name == "security")
        {
            int bits = XmlUtility.GetAttributeAsInt32(reader, "bits");
            string hash = reader.GetAttribute("hash");

            this.operatorRights = XmlUtility.GetAttributeAsEnum<OperatorRightsSetting>(reader, "rights");

            reader.Read();

            //adminPassword
            if (reader.Name == "adminPassword")
            {
                if (string.IsNullOrEmpty(reader.GetAttribute("isNil")))
                {
                    reader.Read();
                    this.adminPassword = new SecureString();
                    this.adminPassword.ReadXml(reader);
                    this.useAdminPassword = true;
                    if (reader.NodeType != XmlNodeType.EndElement)
                        reader.Read();
                    reader.ReadEndElement();
                }
                else
                {
                    this.useAdminPassword = false;
                    reader.Read();
                }
            }

            //sessionPassword
            if (reader.Name == "sessionPassword")
            {
                if (string.IsNullOrEmpty(reader.GetAttribute("isNil")))
                {
                    reader.Read();
                    this.sessionPassword = new SecureString();
                    this.sessionPassword.ReadXml(reader);
                    this.useSessionPassword = true;
                    if (reader.NodeType != XmlNodeType.EndElement)
                        reader.Read();
                    reader.ReadEndElement();
                }
                else
                {
                    this.useSessionPassword = false;
                    reader.Read();
                }
            }

            // rights that do not match the hash saved with them were not saved by the program; the default rights are kept instead
            if (!String.Equals(hash, CalculateSecurityHash(bits)))
                this.operatorRights = QFSettings.OperatorRightsSetting.ScanSettings;
            reader.ReadEndElement();
        }

    }

    object ICloneable.Clone()
    {
        return this.Clone();
    }

    /// <summary>
    /// Create clone copy of the instance.
    /// </summary>
    /// <returns></returns>
    public virtual SessionSecuritySettings Clone()
    {
        SessionSecuritySettings clone = new SessionSecuritySettings();
        if (this.adminPassword != null)
            clone.adminPassword = this.adminPassword.Clone();
        if (this.sessionPassword != null)
            clone.sessionPassword = this.sessionPassword.Clone();
        clone.useAdminPassword = this.useAdminPassword;
        clone.useSessionPassword = this.useSessionPassword;
        clone.operatorRights = this.operatorRights;
        return clone;
    }

    /// <summary>
    /// Returns a bool if the operator has every single setting in a flag-like enum.
    /// </summary>
    /// <param name="operatorRightsSetting"></param>
    /// <returns></returns>

    public bool HasOperatorRight(OperatorRightsSetting operatorRightsSetting)
    {
        return (OperatorRights & operatorRightsSetting) == operatorRightsSetting;
    }

    /// <summary>
    /// Add the rights parameter to the setting for the duration of the token. When the token is disposed, the operator's rights are reset.
    /// </summary>
    /// <param name="rights"></param>
    /// <returns></returns>
    public IDisposable ElevateOperatorRights(OperatorRightsSetting rights)
    {
        OperatorRightsSetting elevatedRights = OperatorRightsSetting.None;
        foreach (OperatorRightsSetting right in Enum.GetValues(typeof(OperatorRightsSetting)))
        {
            if ((rights & right) == right && (operatorRights & right) != right)
            {
                double log = Math.Log((int)right, 2);
                if (log == Math.Floor(log))
                    elevatedRights |= right;
            }
        }
        operatorRights |= elevatedRights;

        return new SessionSecurityToken(this, elevatedRights);

    }

    internal class SessionSecurityToken : IDisposable
    {
        SessionSecuritySettings? settings;
        OperatorRightsSetting grantedRights;

        public SessionSecurityToken(SessionSecuritySettings settings, OperatorRightsSetting grantedRights)
        {
            this.grantedRights = grantedRights;
            this.settings = settings;
        }

        public void Dispose()
        {
            if (settings != null)
            {
                settings.OperatorRights &= ~grantedRights;
            }
        }
    }

    /// <summary>
    /// scrambles the bits of the operator rights in a deterministic way, then creates a hash from them; for validation purposes
    /// </summary>
    /// <param name="bits"></param>
    /// <returns></returns>
    string CalculateSecurityHash(int bits)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            byte[] buffer = BitConverter.GetBytes(bits);
            stream.Write(buffer, 0, buffer.Length);

            buffer = BitConverter.GetBytes(this.useAdminPassword);
            stream.Write(buffer, 0, buffer.Length);

            buffer = BitConverter.GetBytes(this.useSessionPassword);
            stream.Write(buffer, 0, buffer.Length);

            buffer = BitConverter.GetBytes((Int32)this.operatorRights);
            stream.Write(buffer, 0, buffer.Length);

            // a password that is not in use is not saved, so it is left out of the hash
            if (this.useSessionPassword && sessionPassword != null)
                buffer = BitConverter.GetBytes(this.sessionPassword.GetHashCode());
            else
                buffer = BitConverter.GetBytes(bits.GetHashCode());
            stream.Write(buffer, 0, buffer.Length);

            if (this.useAdminPassword && adminPassword != null)
                buffer = BitConverter.GetBytes(this.adminPassword.GetHashCode());
            else
                buffer = BitConverter.GetBytes(bits.GetHashCode());
            stream.Write(buffer, 0, buffer.Length);

            return BitConverter.ToString(LfEncryptionProvider.ComputeHash(stream));
        }

    }

}
