using System;
using Obnevio.Encryption;

namespace Obnevio
{
    /// <summary>
    /// Delegate for Encrypting strings
    /// </summary>
    /// <param name="stringToEncrypt">The string to encrypt.</param>
    /// <param name="key">The key used to encrypt the string.</param>
    /// <returns>The encrypted string</returns>
    public delegate string EncryptDelegate(string stringToEncrypt, string key);

    /// <summary>
    /// Delegate for Decrypting strings
    /// </summary>
    /// <param name="algo">The algorithm used to decrypt the string.</param>
    /// <param name="cipherString">The string to decrypt.</param>
    /// <param name="useMD5">Whether the key is hashed with MD5.</param>
    /// <param name="key">The key used to decrypt the string.</param>
    /// <returns>The decrypted string</returns>
    public delegate string DecryptDelegate(EncryptionAlgorithm algo, string cipherString, bool useMD5, string key);

    /// <summary>
    /// Event argument for delegates for events that can be canceled.
    /// </summary>
	/// <typeparam name="T">The type of the cancel event argument data.</typeparam>
    public delegate void CancelEventHandler<T>(object sender, CancelEventArgs<T> e);    
}
