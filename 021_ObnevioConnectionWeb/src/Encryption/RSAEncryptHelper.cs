using System;
using System.Security.Cryptography;
using System.Text;

namespace Obnevio.Connection.Web.Encryption
{
    /// <summary>
    /// Static class to provide RSA encryption  
    /// </summary>
    public static class RSAEncryptHelper
    {
        /// <summary>
        /// Encrypts the given string with the given key
        /// </summary>
        public static string RsaEncrypt(string password, string key, bool useOAEP)
        {
            // The provider is not disposed here.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            {
                // The key is an RSA key in XML form; without private parameters this helper can
                // only encrypt.
                rsa.FromXmlString(key);

                // The password is UTF-8 encoded, and the RSA key size caps how long it can be;
                // useOAEP must match the padding the receiver expects.
                byte[] encryptOutput = rsa.Encrypt(Encoding.UTF8.GetBytes(password), useOAEP);

                // Base64 keeps the ciphertext safe to send as text.
                return Convert.ToBase64String(encryptOutput);
            }
        }


    }
}
