using System;
using System.Security.Cryptography;
using System.Text;

namespace Obnevio.OfficePlugin.Base.Utility
{
    /// <summary>
    /// Encrypts the passwords the add-ins store (repository log-ins, e-mail archiving profiles)
    /// for the current user only, as base64 text; Decrypto gives the password back.
    /// </summary>
    public static class SymmetricMethod
    {
        public static string Encrypto(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>The password; empty when the text is empty or cannot be decrypted by this user.</summary>
        public static string Decrypto(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
                return string.Empty;
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
