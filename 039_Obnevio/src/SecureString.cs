using System;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Xml.Schema;

using Obnevio.Encryption;
using Obnevio.Serialization;

namespace Obnevio
{
    /// <summary>
    /// Represents a value that we read from an encrypted source, wish to keep an
    /// encrypted copy of in memory, and only decrypt on demand. Only the
    /// encrypted value can be read from XML. The clear text version is never
    /// saved.
    /// </summary>
    /// <remarks>
    /// WARNING: This class must not change when the encryption algorithm is changed. Only in very extreme cases.
    /// Otherwise, the application upgrade program will not function properly.
    /// </remarks>
    [Serializable]
    [XmlRoot("LfSecureString")]
    public class SecureString : IComparable, ICloneable, IComparable<SecureString>, IComparable<System.String>, IEquatable<SecureString>, IXmlSerializable, ILfSerializable
    {
        /// <summary>
        /// Name is matched exactly by ReadXml and written by WriteXml. If it changes, stored
        /// elements are no longer recognised and their cipher is never loaded.
        /// </summary>
        public const String XmlElementName = "SecureString";
        /// <summary>
        /// Ciphers at this version use AES. ReadXml re-encrypts anything lower, and a missing
        /// Version attribute counts as 1.
        /// </summary>
        public const int Version = 3;

        /// <summary>
        /// When set, this replaces LfEncryptionProvider for every encryption by this instance, and
        /// Clone copies it.
        /// </summary>
        public EncryptDelegate EncryptFunction;
        public DecryptDelegate DecryptFunction;

        /// <summary>
        /// Encrypted version of an empty string. Since the data is encrypted, the random initialization
        /// value used during encryption causes it to vary. Need a consistent empty string in order to
        /// evaluate the empty string.
        /// </summary>
        private static String emptyEncryptString = null;
        /// <summary>
        /// Key for supporting a larger range of legacy data.
        /// </summary>
        private static String legacyKey = "<LEGACY_KEY>";
        /// <summary>
        /// Key that will be used for all string objects that are not legacy strings.
        /// </summary>
        private static String nonLegacykey = "<NON_LEGACY_KEY>";
        /// <summary>
        /// Key that will be used for all string objects that are not of encryption version 1 or 2.
        /// </summary>
        private static String aesKey = "<AES_KEY>";
        /// <summary>
        /// Only the encrypted form is kept in a field. Clear text exists only in return values.
        /// </summary>
        private String m_CipherValue;
        /// <summary>
        /// Chooses the algorithm and key in Decrypt: 3 means AES, any other value means TripleDES.
        /// Every Encrypt call resets it to Version.
        /// </summary>
        private int m_CurrentEncryptionVersion = Version;
        private String m_CustomKey;

        /// <summary>
        /// Default constructor for an empty secure string.
        /// </summary>
        public SecureString()
        {
            // Cached once in a static field and shared by every instance. Because encryption
            // output differs on each call, Decrypt can only recognise an empty value by comparing
            // against this one cipher.
            if (emptyEncryptString == null)
            {
                emptyEncryptString = this.Encrypt(String.Empty, aesKey);
            }
            m_CipherValue = emptyEncryptString;
        }

        /// <summary>
        /// Constructor for an encrypted value by
        /// providing a clear text value to encrypt.
        /// </summary>
        /// <param name="password">The password to keep a
        /// secure copy of.</param>
        public SecureString(String password)
        {
            // Encrypt also sets the version to 3, so this instance always holds an AES cipher.
            m_CipherValue = Encrypt(password);
        }

        /// <summary>
        /// Constructor for an encrypted value by
        /// providing either the clear text value (isCipher = false) or the
        /// encrypted value (isCipher = true).
        /// </summary>
        /// <param name="password">The password to keep a
        /// secure copy of.</param>
        /// <param name="isCipher">Indicates if the value is
        /// clear text or an encrypted value.</param>
        public SecureString(String password, Boolean isCipher)
        {
            if (isCipher)
            {
                // Stored as given with the version left at 3, so the cipher must already be AES
                // under the default key.
                m_CipherValue = password;
            }
            else
            {
                m_CipherValue = Encrypt(password);
            }
        }

        /// <summary>
        /// Constructor for an encrypted value by
        /// providing either the clear text value (isCipher = false) or the
        /// encrypted value (isCipher = true).
        /// </summary>
        /// <param name="password">The password or cipher to keep a
        /// secure copy of.</param>
        /// <param name="isCipher">Indicates if the value is
        /// clear text or an encrypted value.</param>
        /// <param name="isLegacyKey">Indicates to use a legacy key in which we use TripleDES over SHA1.</param>
        /// <param name="customKey">An optional key to use instead of the default one.</param>
        public SecureString(String password, Boolean isCipher, Boolean isLegacyKey, string customKey = null)
        {
            // Set first because Decrypt and Encrypt below both read the custom key.
            m_CustomKey = customKey;
            if (isCipher)
            {
                // Must precede the Decrypt call so that it selects TripleDES rather than AES. A
                // version 2 cipher is kept as given and decrypted later with the non-legacy key.
                m_CurrentEncryptionVersion = isLegacyKey ? 1 : 2;
            }
            if (isCipher & isLegacyKey)
            {
                // A legacy cipher is decrypted with hashing and re-encrypted below, which resets
                // the version to 3. It is never kept in legacy form.
                password = Decrypt(password, true);
                isCipher = false;
            }

            if (isCipher)
            {
                m_CipherValue = password;
            }
            else
            {
                m_CipherValue = Encrypt(password);
            }
        }

        /// <summary>
        /// Constructor for an encrypted value by
        /// providing either the clear text value (isCipherValue = false) or the
        /// encrypted value (isCipherValue = true).
        /// </summary>
        /// <param name="password">The password to keep a
        /// secure copy of.</param>
        /// <param name="isCipherValue">Indicates if the value is
        /// clear text or an encrypted value.</param>
        public SecureString(string password, bool isCipherValue, string customKey)
        {
            m_CustomKey = customKey;
            if (isCipherValue)
            {
                // Version stays 3, so the cipher must be AES under customKey, or under the default
                // key when customKey is empty.
                m_CipherValue = password;
            }
            else
            {
                m_CipherValue = Encrypt(password);
            }
        }

        /// <summary>
        /// Copy constructor for a secure value only if the source
        /// value is also encrypted. Not going to allow
        /// copying of non-encrypted values.
        /// </summary>
        private SecureString(SecureString copy)
        {
            // Copies the cipher, never clear text. The version and key are copied so the clone
            // decrypts the same way.
            m_CipherValue = copy.m_CipherValue;
            m_CustomKey = copy.m_CustomKey;
            m_CurrentEncryptionVersion = copy.m_CurrentEncryptionVersion;
            EncryptFunction = copy.EncryptFunction;
            DecryptFunction = copy.DecryptFunction;
        }

        /// <summary>
        /// The encrypted version of the value.
        /// </summary>
        /// <remarks>This is useful only for writing to a database. For all other cases, use NetworkPassword.Value
        /// to access the actual password.</remarks>
        public String Cipher
        {
            get { return m_CipherValue; }
            // Does not touch the version, so the assigned cipher must match the current version
            // and key.
            set { m_CipherValue = value; }
        }

        public bool IsFIPSAware { get; set; }

        /// <summary>
        /// The password or string in its decrypted state.
        /// </summary>
        public String Value
        {
            get { return this.Decrypt(); }
            set
            {
                // Only an exactly empty string reuses the shared empty cipher; null goes through
                // Encrypt.
                if (value == string.Empty)
                {
                    if (emptyEncryptString == null)
                    {
                        emptyEncryptString = this.Encrypt(String.Empty, aesKey);
                    }
                    m_CipherValue = emptyEncryptString;
                }
                else
                {
                    // Re-encrypts with the current key and sets the version to 3, which also
                    // upgrades a version 2 instance.
                    m_CipherValue = Encrypt(value);
                }
            }
        }

        /// <summary>
        /// The encrypted version of the value.
        /// </summary>
        /// <param name="cipher">The value to assign to the instance.</param>
        /// <remarks>This is useful only for writing to a database. For all other cases, use Value property
        /// to access the actual password.</remarks>
        public void AssignKey(String cipher)
        {
            this.m_CipherValue = cipher;
        }

        internal string CustomKey
        {
            get
            {
                return m_CustomKey;
            }
            set { m_CustomKey = value; }
        }

        /// <summary>
        /// The value of the secure string for display purposes.
        /// </summary>
        /// <returns>A masked string of asterisks.</returns>
        public override String ToString()
        {
            // get the string we need to pad with
            Int32 padCount = (10 - this.m_CipherValue.Length);
            // Length is always 10, whatever the cipher length: a 44-character cipher gives
            // padCount -34 and an array of 44 - 34 = 10. So the display never reveals length. A
            // null cipher throws here.
            Char[] padChar = new Char[m_CipherValue.Length + padCount];
            for (Int32 i = 0; i < padChar.Length; i++)
            {
                padChar[i] = '*';
            }
            String displayPad = new String(padChar);

            return displayPad;
        }

        /// <summary>
        /// Obtain the clear text value.
        /// </summary>
        /// <returns>The original value in the form of a
        /// string. If the value is null or
        /// empty then a null or empty string is returned.</returns>
        public String Decrypt()
        {
            return Decrypt(m_CipherValue);
        }

        /// <summary>
        /// Obtain the clear text value.
        /// </summary>
        /// <returns>The original value in the form of a
        /// string. If the value is null or
        /// empty then a null or empty string is returned.</returns>
        public String Decrypt(Boolean isLegacy)
        {
            return Decrypt(m_CipherValue, isLegacy);
        }

        #region IComparable

        /// <summary>
        /// Compares this instance to a specified object and returns an integer that
        /// indicates whether the value of this instance is less than, equal to,
        /// or greater than the value of the specified object.
        /// </summary>
        /// <param name="obj">An System.Object or null.</param>
        /// <returns>
        /// A signed integer that indicates the relative order of this instance and value.
        /// </returns>
        public int CompareTo(Object obj)
        {
            if (obj == null)
            {
                throw ER.NewArgumentNullException("obj");
            }
            // String must be tested before IConvertible, because String implements it. Any
            // unlisted type throws below.
            if (obj is String)
            {
                return String.Compare(Decrypt(), (String)obj);
            }
            else if (obj is char[])
            {
                String s = new String((char[])obj);
                return String.Compare(Decrypt(), s);
            }
            else if (obj is SecureString)
            {
                return this.CompareTo(obj as SecureString);
            }
            else if (obj is IConvertible)
            {
                String val = ((IConvertible)obj).ToString();
                return String.Compare(Decrypt(), val);
            }
            else
            {
                throw ER.NewInvalidOperationException(ErrorCode.NumberValueTooHigh);
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Explicit implementation so the public Clone can return the typed SecureString.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        public SecureString Clone()
        {
            return new SecureString(this);
        }

        #endregion

        #region IComparable<SecureString> Members
        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects
        /// being compared. The return value has these meanings: Value Meaning Less
        /// than zero This instance is less than obj. Zero This instance is equal to
        /// obj. Greater than zero This instance is greater than obj.
        /// </returns>
        public Int32 CompareTo(SecureString other)
        {
            // the decrypted value of this instance and the other instance.
            if (other == null)
            {
                throw ER.NewArgumentNullException("other");
            }
            // Culture-sensitive comparison of the two clear texts.
            return String.Compare(Decrypt(), other.Decrypt());
        }

        public Int32 CompareTo(String other)
        {
            // Unlike the other overloads, null does not throw here; String.Compare orders null
            // before any string.
            return String.Compare(Decrypt(), other);
        }
        #endregion

        #region IEquatable<SecureString> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public Boolean Equals(SecureString other)
        {
            // Throws on null, whereas Equals(Object) returns false.
            if (other == null)
            {
                throw ER.NewArgumentNullException("other");
            }
            // Ordinal equality, whereas Equals(Object) goes through the culture-sensitive
            // CompareTo.
            return String.Equals(other.Decrypt(), this.Decrypt());
        }
        #endregion

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw ER.NewArgumentNullException("reader");
            }
            // On any other element nothing is read and the reader is not advanced.
            if (reader.Name.CompareTo(XmlElementName) == 0)
            {
                // A missing attribute means version 1, the oldest format.
                int version = XmlUtility.GetAttributeAsInt32(reader, "Version", 1);
                // Null when the attribute is absent.
                this.m_CipherValue = reader.GetAttribute("Value");
                this.m_CurrentEncryptionVersion = version;
                if (version < 3)
                {
                    // Older ciphers are converted to AES on load, so the next WriteXml writes
                    // version 3.
                    TryConvertingCipherFormat();
                }
                // Advances past the element. This expects the attribute-only element that WriteXml
                // produces.
                reader.Read();
            }
        }

        /// <summary>
        /// Errors are swallowed, leaving the cipher and version as read. For a version below 3
        /// other than 1 or 2, plainText stays empty and the value becomes an encrypted empty
        /// string.
        /// </summary>
        private void TryConvertingCipherFormat()
        {
            try
            {
                string plainText = string.Empty;
                if (m_CurrentEncryptionVersion == 1)
                {
                    plainText = this.Decrypt(this.m_CipherValue, true);    
                }
                else if (m_CurrentEncryptionVersion == 2)
                {
                    plainText = this.Decrypt(this.m_CipherValue, false);
                }
                this.m_CipherValue = this.Encrypt(plainText);
            }
            catch {}
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw ER.NewArgumentNullException("writer");
            }
            writer.WriteStartElement(XmlElementName);
            // The version must be written with the cipher, because ReadXml uses it to pick the
            // algorithm.
            XmlUtility.WriteAttributeString(writer, "Version", m_CurrentEncryptionVersion);
            writer.WriteAttributeString("Value", this.m_CipherValue);
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Only types CompareTo can handle reach it, so other types give false instead of an
        /// exception.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            // compare the decrypted values.
            if (obj == null || !(obj is IConvertible || obj is char[] || obj is SecureString))
            {
                return false;
            }
            return CompareTo(obj) == 0;
        }

        public override Int32 GetHashCode()
        {
            // Hashing the clear text keeps this consistent with Equals, since equal values have
            // different ciphers.
            String clearText = Decrypt();
            return clearText == null ? 0 : clearText.GetHashCode();
        }

        #region ILfSerializable Members
        void ILfSerializable.ReadXml(XmlReader reader, System.Version version, IServiceProvider provider)
        {
            // Version and provider are ignored; the cipher version comes from the XML attribute.
            this.ReadXml(reader);
        }

        void ILfSerializable.WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            this.WriteXml(writer);
        }
        #endregion

        private String Encrypt(String stringToEncrypt, String key)
        {
            // Any call marks the instance as version 3, including the empty-string cache built in
            // the constructor. So it must only produce AES ciphers.
            m_CurrentEncryptionVersion = Version;
            if (EncryptFunction != null)
            {
                return EncryptFunction(stringToEncrypt, key);
            }
            else
            {
                return LfEncryptionProvider.Encrypt(stringToEncrypt, key);
            }
        }

        private String Decrypt(EncryptionAlgorithm algo, String cipherString, bool useHashing, String key)
        {
            if (DecryptFunction != null)
            {
                return DecryptFunction(algo, cipherString, useHashing, key);
            }
            else
            {
                return LfEncryptionProvider.Decrypt(cipherString, key, true, algo, useHashing, true);
            }
        }

        private String Encrypt(String stringToEncrypt)
        {
            // An empty custom key is treated as no custom key.
            if (string.IsNullOrEmpty(this.m_CustomKey))
            {
                return Encrypt(stringToEncrypt, aesKey);
            }
            else
            {
                return Encrypt(stringToEncrypt, this.m_CustomKey);
            }
        }

        private String Decrypt(String cipherString, bool isLegacyValue = false)
        {
            // Checked before any decryption. Before the cache exists, a null cipher also returns
            // an empty string.
            if (cipherString == emptyEncryptString)
            {
                return String.Empty;
            }

            // Decrypting can only be used on the type of this instance, not the target class.
            // You can ask this instance to decrypt an arbitrarily string value in the data base.
            EncryptionAlgorithm algo = EncryptionAlgorithm.TripleDES;
            String usedKey = String.Empty;
            // Hashing is used only for legacy values, following isLegacyValue.
            if (m_CurrentEncryptionVersion == 3)
            {
                algo = EncryptionAlgorithm.AES;
                usedKey = String.IsNullOrEmpty(m_CustomKey) ? aesKey : m_CustomKey;
            }
            else
            {
                // A custom key overrides the choice between the legacy and non-legacy keys.
                usedKey = m_CustomKey;
                if (string.IsNullOrEmpty(m_CustomKey))
                {
                    usedKey = isLegacyValue ? legacyKey : nonLegacykey;
                }
            }
            return Decrypt(algo, cipherString, isLegacyValue, usedKey);
        }

    }
}
