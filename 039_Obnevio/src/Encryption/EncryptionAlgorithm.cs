namespace Obnevio.Encryption
{
    /// <summary>
    /// Enumerates the different algorithms available for cryptography.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        /// <summary>
        /// Uses/Specifies the Triple-DES encryption algorithm.
        /// </summary>
        TripleDES = 1,
        /// <summary>
        /// Uses/Specifies the AES encryption algorithm.
        /// </summary>
        AES = 2,
        /// <summary>
        /// The name the activation details give AES with the provider's own key.
        /// </summary>
        AesCmuamid5151 = AES
    }
}
