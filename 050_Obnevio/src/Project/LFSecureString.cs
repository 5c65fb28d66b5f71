/*
 * Keeps a string only in encrypted form: the constructors and the Value setter pass plaintext
 * through Encrypt, which uses Triple DES in ECB mode with PKCS7 padding and returns Base64.
 * Decrypt reverses this with the same static key. ToString and the Value getter return only
 * asterisks. The comparison, equality and cloning members all decrypt first and work on plaintext.
 * XML serialization writes and reads the Base64 ciphertext unchanged, so a written value reads
 * back as the same ciphertext.
 */
using Obnevio;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.CompilerServices;

namespace Obnevio.Project
{
	[Serializable]
	[Obsolete]
	public class LFSecureString: IComparable,  ICloneable,  IComparable<LFSecureString>, IComparable<String>, 
		IEquatable<LFSecureString>, IXmlSerializable
	{
		static String key = "{ENCRYPTION-KEY-PLACEHOLDER}";
		static Random m_Rand = new Random();

		internal static String Encrypt(String toEncrypt, bool useHashing)
		{
			if(toEncrypt == null)
			{
				// A null input is encrypted as the empty string rather than failing, so the stored
				// value is never null after construction.
				toEncrypt = String.Empty;
			}
			byte[] keyArray;
			byte[] ToEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
			if(useHashing)
			{
				MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
				// The MD5 digest always gives 16 bytes, whatever the key string's length.
				keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
				hashmd5.Clear();
			}
			else
			{
				keyArray = UTF8Encoding.UTF8.GetBytes(key);
			}

			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
			// When this block runs, the key is copied into an array of 8, 16 or 24 bytes,
			// truncated or zero-padded. For example, a 20-byte key becomes 24 bytes with the last
			// 4 zero.
			if (keyArray.Length != 8 && key.Length != 16 && key.Length != 24)
			{
				byte[] oldKey = keyArray;
				if (oldKey.Length < 8) keyArray = new byte[8];
				else if (oldKey.Length < 16) keyArray = new byte[16];
				else keyArray = new byte[24];

				for (int i=0; i < keyArray.Length && i < oldKey.Length; i++)
				{
					keyArray[i] = oldKey[i];
				}
			}

			tdes.Key = keyArray;
			// ECB with a fixed key is deterministic, so equal plaintexts always give equal
			// ciphertexts.
			tdes.Mode = CipherMode.ECB;
			tdes.Padding = PaddingMode.PKCS7;

			ICryptoTransform cTransform = tdes.CreateEncryptor();
			byte[] encryptedArray = cTransform.TransformFinalBlock( ToEncryptArray, 0, ToEncryptArray.Length );
			tdes.Clear();
			return Convert.ToBase64String( encryptedArray, 0, encryptedArray.Length );
		}

		internal static String Decrypt(String cipherString, bool useHashing) 
		{
			byte[] keyArray;
			// The input must be valid Base64 produced by Encrypt; FromBase64String throws
			// otherwise.
			byte[] ToDecryptArray = Convert.FromBase64String(cipherString); 
			
			if(useHashing)
			{
				MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
				keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key)); 
				hashmd5.Clear();
			}
			else
			{
				keyArray = UTF8Encoding.UTF8.GetBytes(key);
			}
			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
			// The key is derived exactly as in Encrypt; the two must stay identical or decryption
			// fails.
			if (keyArray.Length != 8 && key.Length != 16 && key.Length != 24)
			{
				byte[] oldKey = keyArray;
				if (oldKey.Length < 8) keyArray = new byte[8];
				else if (oldKey.Length < 16) keyArray = new byte[16];
				else keyArray = new byte[24];

				for (int i=0; i < keyArray.Length && i < oldKey.Length; i++)
				{
					keyArray[i] = oldKey[i];
				}
			}
			tdes.Key = keyArray;
			tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
			ICryptoTransform cTransform = tdes.CreateDecryptor();
			byte[] decryptedArray = cTransform.TransformFinalBlock( ToDecryptArray, 0, ToDecryptArray.Length );
			tdes.Clear();
			return UTF8Encoding.UTF8.GetString(decryptedArray);
		}

		/// <summary>
		/// Holds the Base64 ciphertext, never the plaintext.
		/// </summary>
		private String m_Value;
		
		public LFSecureString()
		{
			m_Value = Encrypt(String.Empty, true);
		}

		public LFSecureString(String password)
		{
			m_Value = Encrypt(password, true);
		}

		public LFSecureString(char[] password)
		{
			m_Value = Encrypt(new String(password), true);
		}

		public String Value
		{
			get
			{
				// The getter returns the masked ToString result, not the plaintext; callers need
				// Decrypt() for that.
				return this.ToString();
			}
			set
			{
				m_Value = Encrypt(value, true);
			}
		}

		public override String ToString()
		{
			// Pads the length by a random 1 to 10 characters. For example, 24 stored characters
			// give 25 to 34 asterisks.
			int strLen = (int)Math.Floor(m_Rand.NextDouble() * 10) + 1;
			char[] theChars = new char[m_Value.Length + strLen];
			for (int i = 0; i < theChars.Length; i++)
			{
				theChars[i] = '*';
			}
			return new String(theChars);
		}

		public String Decrypt()
		{
			return Decrypt(m_Value, true);
		}

		public int CompareTo(Object obj)
		{
			// String is tested before IConvertible because string also implements IConvertible.
			// Null and unsupported types match no branch and reach the throw.
			if ( obj is String )
			{
				String theString = (String) obj;
				return  (String.Compare(Decrypt(), theString)); 					 
			}
			else if ( obj is char[] )
			{
				String theString = new String((char[]) obj);
				return String.Compare(Decrypt(), theString);			
			}
			else if ( obj is LFSecureString)
			{
				String theString = ((LFSecureString) obj).Decrypt();
				return String.Compare(Decrypt(), theString);
			}
			else if( obj is IConvertible)
			{
				String theString = obj.ToString();
				return String.Compare(Decrypt(), theString);
			}
			throw ER.NewInvalidOperationException();
		}

		public Object Clone()
		{
			// Re-encrypting the decrypted plaintext yields the same ciphertext, because ECB with
			// one key is deterministic.
			return new LFSecureString(this.Decrypt());
		}

		public int CompareTo(LFSecureString other)
		{
			return String.Compare(Decrypt(), other.Decrypt());
		}

		public int CompareTo(String other)
		{
			return String.Compare(Decrypt(),other);
		}

		public bool Equals( LFSecureString other)
		{
			return String.Equals(other.Decrypt(), Decrypt());
		}

		public XmlSchema GetSchema()
		{
			throw ER.NewNotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			// This branch accepts the element written by WriteXml itself, taking the attribute as
			// ciphertext without re-encrypting it.
			if (reader.Name.CompareTo("SecureString") == 0 && reader.GetAttribute("Value") != null)
			{
				m_Value = reader.GetAttribute("Value");
				reader.Skip();
				return;
			}
			bool isEmpty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (isEmpty)
			{
				return;
			}
			// Otherwise a wrapper element is assumed. Each child named SecureString overwrites
			// m_Value, so the last one wins, and other children are skipped.
			while (reader.MoveToContent() == XmlNodeType.Element)
			{
				if (reader.Name.CompareTo("SecureString") == 0)
				{
					m_Value = reader.GetAttribute("Value");
				}
				reader.Skip();
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("SecureString");
			// Writes the ciphertext, which ReadXml restores verbatim.
			writer.WriteAttributeString("Value", m_Value);
			writer.WriteEndElement();
		}
	}
}
