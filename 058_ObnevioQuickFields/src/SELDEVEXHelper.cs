/*
 * Reverses a character-wise XOR encoding: each three decimal digits of the input form one
 * character code, which is XORed with the key character at the same position, cycling through the
 * key.
 */
using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Provides methods to decrypt SELDEVEX passwords
    /// </summary>
    public static class SELDEVEXHelper
    {
        private static string Key = "DECRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Decrypts password
        /// </summary>
        /// <param name="password">Encrypted password string</param>
        /// <returns>Decrypted passowrd string</returns>
        public static string DecryptPassword(string password)
        {
            string keyData = Key;

            string decryptedData = string.Empty;
            int keyLength = keyData.Length;
            // Digits left over beyond a multiple of three are ignored.
            int count = password.Length / 3;

            for (int i = 0; i < count; i++)
            {
                // Subtracting 48 turns '0' to '9' into 0 to 9, so digits '072' give 0*100+7*10+2 =
                // 72.
                char dataTmp = (char)((((int)(password[3 * i + 0]) - 48) * 100) + (((int)(password[3 * i + 1]) - 48) * 10) + (((int)(password[3 * i + 2]) - 48) * 1));
                char keyTmp = keyData[i % keyLength];
                decryptedData += (Convert.ToChar(dataTmp ^ keyTmp)).ToString();
            }

            return decryptedData;

        }
    }
}
