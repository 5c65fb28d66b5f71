using System;
using System.Security.Cryptography;
using System.Text;

namespace Obnevio
{
	/// <summary>
	/// Holds only Base64 TripleDES cipher text; the plain text is rebuilt on each Decrypt call.
	/// Instances with no custom key share the static key.
	/// </summary>
	[Serializable]
	public class SecureString : IComparable, ICloneable, IComparable<SecureString>, IComparable<string>, IEquatable<SecureString>
	{
		private static string emptyEncryptString;
		static string key = "{SECURE-STRING-KEY-PLACEHOLDER}";

		private string cipherValue;
		private string customKey = null;

		/// <summary>
		/// Encrypts the empty string once with the static key. ECB uses no IV, so this equals what
		/// Encrypt(string.Empty) gives any instance without a custom key.
		/// </summary>
		static SecureString()
		{
			emptyEncryptString = Encrypt(string.Empty, true, key);
		}

		public SecureString()
		{
			this.cipherValue = emptyEncryptString;
		}

		public SecureString(string password)
		{
			this.cipherValue = this.Encrypt(password, true);
		}

		public SecureString(char [] password)
		{
			this.cipherValue = this.Encrypt(new string(password), true);
		}

		/// <summary>
		/// customKey must be set before Encrypt runs, because Encrypt picks its key from it; a null
		/// or empty customKey falls back to the static key. With isCipherValue true the text is
		/// stored unchecked and must have been made under that same key.
		/// </summary>
		public SecureString(string password, bool isCipherValue, string customKey)
		{
			this.customKey = customKey;
			if (isCipherValue)
				this.cipherValue = password;
			else
				this.cipherValue = this.Encrypt(password, true);
		}

		/// <summary>
		/// Copies the key along with the cipher text, so a clone decrypts and compares exactly like
		/// its source.
		/// </summary>
		private SecureString(SecureString copy)
		{
			this.cipherValue = copy.cipherValue;
			this.customKey = copy.customKey;
		}

		public string Cipher
		{
			get
			{
				return this.cipherValue;
			}
			set
			{
				this.cipherValue = value;
			}
		}

		/// <summary>
		/// The getter returns the mask from ToString, never the plain text; use Decrypt for that.
		/// The setter encrypts with the current key.
		/// </summary>
		public string Value
		{
			get
			{
				return this.ToString();
			}
			set
			{
				this.cipherValue = this.Encrypt(value, true);
			}
		}

		/// <summary>
		/// This method assigns the cipher value as it is.
		/// </summary>
		/// <param name="cipher">The already encrypted value.</param>
		public void AssignKey(string cipher)
		{
			// Stores the cipher text unchecked; Decrypt later needs it to be Base64 made under
			// this instance's current key.
			this.cipherValue = cipher;
		}

		/// <summary>
		/// This method redefines the encryption key by first
		/// decrypting the value before assigning the new key.
		/// </summary>
		/// <param name="key">The new encryption key.</param>
		public void AssignCustomKey(string key)
		{
			// Order matters: decrypt under the old key before replacing it, then re-encrypt.
			// Passing null or empty returns to the static key. Re-encryption always uses the
			// hashed-key path.
			String decrypt = this.Decrypt();
			this.customKey = key;
			this.cipherValue = this.Encrypt(decrypt, true);
		}

		/// <summary>
		/// Convert the cipher value to a string of asterisks such that the
		/// cipher value is no longer recognizable.
		/// </summary>
		public override string ToString()
		{
			// diff cancels the length, so the buffer is always 10 characters: a 24-character
			// cipher gives diff -14 and 24 + -14 = 10. The mask hides the cipher length. A null
			// cipher throws here.
			int diff = 10 - cipherValue.Length;
			char[] buffer = new char[cipherValue.Length + diff];
			for (int i = 0; i < buffer.Length; i++)
				buffer[i] = '*';
			return new string(buffer);
		}

		/// <summary>
		/// Uses the hashed-key path, the one every encryption in this class uses.
		/// </summary>
		public string Decrypt()
		{
			return Decrypt(this.cipherValue, true);
		}

		/// <summary>
		/// isLegacy is passed as useHashing: true hashes the key with MD5, false needs the key
		/// itself to be Base64 of 16 or 24 bytes.
		/// </summary>
		public string Decrypt(bool isLegacy)
		{
			return Decrypt(this.cipherValue, isLegacy);
		}

		/// <summary>
		/// string is tested before IConvertible, which it also implements; both compare decrypted
		/// plain text with culture-sensitive String.Compare. Types outside these branches throw
		/// InvalidOperationException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				throw new ArgumentNullException();
			if( obj is String)
			{
				string compare = (string) obj;
				return String.Compare(this.Decrypt(), compare);
			}
			else if (obj is char[])
			{
				string compare = new string((char[]) obj);
				return String.Compare(this.Decrypt(), compare);
			}
			else if( obj is SecureString)
			{
				// obj as SecureString binds to CompareTo(SecureString), which compares cipher
				// text, not plain text.
				return CompareTo(obj as SecureString);
			}
			else if( obj is IConvertible)
			{
				string compare = ((IConvertible)obj).ToString();
				return String.Compare(this.Decrypt(), compare);
			}
			else
				throw new InvalidOperationException();
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public SecureString Clone()
		{
			return new SecureString(this);
		}

		/// <summary>
		/// Compares cipher text. Equal plain text under the same key gives equal cipher text, but
		/// under different keys it never compares equal, and the order is not plain-text order.
		/// </summary>
		public int CompareTo(SecureString other)
		{
			if (other == null)
				throw new ArgumentNullException();

			return String.Compare(this.cipherValue, other.cipherValue);
		}

		public int CompareTo(string other)
		{
			return String.Compare(this.Decrypt(), other);
		}

		/// <summary>
		/// Same cipher-text rule as CompareTo(SecureString); null throws instead of returning
		/// false.
		/// </summary>
		public bool Equals(SecureString other)
		{
			if (other == null)
				throw new ArgumentNullException();

			return String.Equals(other.cipherValue, this.cipherValue);
		}

		/// <summary>
		/// A string, char[] or other IConvertible is compared with the decrypted plain text, a
		/// SecureString by cipher text. Any other type is unequal rather than throwing.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is char[] || obj is SecureString || obj is IConvertible))
				return false;
			return this.CompareTo(obj) == 0;
		}

		public override int GetHashCode()
		{
			return this.cipherValue.GetHashCode();
		}

		/// <summary>
		/// This method encrypts the "stringToEncrypt" using the Triple DES algorithm.
		/// </summary>
		/// <param name="stringToEncrypt">The string to encrypt.</param>
		/// <param name="useHashing">true if use 16Byte MD5 Hash, otherwise false</param>
		/// <param name="key">If useHashing is true -> the key is used as a string to hash, otherwise if false
		/// -> the key argument is used as the Encryption Key (A Base64 encoded string)</param>
		/// <returns>returns Base64 encoded encrypted string</returns>
		internal static string Encrypt(string stringToEncrypt, bool useHashing, string key)
		{
			// Null is encrypted as the empty string. PKCS7 always adds 1 to 8 padding bytes: 3
			// UTF-8 bytes become 8 (12 Base64 characters), 8 bytes become 16 (24 characters), and
			// empty input still yields one 8-byte block.
			if (stringToEncrypt == null)
				stringToEncrypt = string.Empty;
			byte[] keyArray;
			byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(stringToEncrypt);
			
			//if hashing was selected, do md5 on the string to obtain 128 bit key
			if (useHashing)
			{
				using (MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider())
				{
					keyArray = md5Hash.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
					md5Hash.Clear();
				}
			}
			//otherwise just convert the string given as the key to an array
			else
				keyArray = Convert.FromBase64String(key);
			
			//using a tripple des crypto provider to encrypt
			using (TripleDESCryptoServiceProvider triDes = new TripleDESCryptoServiceProvider())
			{
				// MD5 output is 16 bytes, which TripleDES accepts; a Base64 key from the other
				// branch must decode to 16 or 24 bytes or this setter throws.
				triDes.Key = keyArray;
				// ECB uses no IV, so the same plain text and key always give the same cipher text;
				// the cipher-text comparisons in this class depend on that.
				triDes.Mode = CipherMode.ECB;
				triDes.Padding = PaddingMode.PKCS7;
				
				//perform the encryption
				using (ICryptoTransform transform = triDes.CreateEncryptor())
				{
					byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
					
					//Release resources held by TrippleDes encryptor
					triDes.Clear();
					
					//return the encrypted data as a Base64
					return Convert.ToBase64String(resultArray, 0, resultArray.Length);
				}
			}
		}

		/// <summary>
		/// This method decrypts the cipherString using the Triple DES algorithm.
		/// </summary>
		/// <param name="cipherString">The string to decrypt.</param>
		/// <param name="useHashing">true if use 16Byte MD5 Hash, otherwise false</param>
		/// <param name="key">If useHashing is true -> the key is used as a string to hash, otherwise if false
		/// -> the key argument is used as the Decryption Key (A Base64 encoded string)</param>
		/// <returns>returns decrypted string</returns>
		internal static string Decrypt(string cipherString, bool useHashing, string key)
		{
			byte[] keyArray;
			// Throws FormatException for text that is not Base64; the instance overload filters
			// out null and empty first.
			byte[] toDecryptArray = Convert.FromBase64String(cipherString);

			//if hashing was selected, do md5 on the string to obtain 128 bit key
			if (useHashing)
			{
				using (MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider())
				{
					keyArray = md5Hash.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
					md5Hash.Clear();
				}
			}
			//otherwise just convert the string given as the key to an array
			else
				keyArray = Convert.FromBase64String(key);
			
			//using a tripple des crypto provider to decrypt
			using (TripleDESCryptoServiceProvider triDes = new TripleDESCryptoServiceProvider())
			{
				triDes.Key = keyArray;
				// Mode and padding must match Encrypt; otherwise decryption throws or returns
				// wrong bytes.
				triDes.Mode = CipherMode.ECB;
				triDes.Padding = PaddingMode.PKCS7;
				
				//perform the decryption
				using (ICryptoTransform transform = triDes.CreateDecryptor())
				{
					// With a wrong key the padding check can throw CryptographicException.
					byte[] resultArray = transform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

					//Release resources held by TrippleDes decryptor
					triDes.Clear();

					//return the decrypted data as a UTF8 string
					return UTF8Encoding.UTF8.GetString(resultArray);
				}
			}
		}

		private string Encrypt(string stringToEncrypt, bool useHashing)
		{
			if (String.IsNullOrEmpty(this.customKey))
				return Encrypt(stringToEncrypt, useHashing, key);
			else
				return Encrypt(stringToEncrypt, useHashing, this.customKey);
		}

		private string Decrypt(string cipherString, bool useHashing)
		{
			// A null or empty cipher reads back as empty without touching the key.
			if (String.IsNullOrEmpty(cipherString))
				return string.Empty;  // nothing to decrypt
			if (String.IsNullOrEmpty(this.customKey))
				return Decrypt(cipherString, useHashing, key);
			else
				return Decrypt(cipherString, useHashing, this.customKey);
		}
	}
}
