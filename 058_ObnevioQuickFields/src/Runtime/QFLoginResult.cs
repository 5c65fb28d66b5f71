using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Provides information about results from a QuickFields login result.
    /// </summary>
    public class QFLoginResult : PermissionLoginResult
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="QFLoginResult"/> class.
        /// </summary>
        public QFLoginResult() { }
        /// <summary>
        /// Instantiates a new instance of the <see cref="QFLoginResult"/> class.
        /// </summary>
        public QFLoginResult(string password, SessionDisplayMode mode, bool encrypted)
        {
            // The argument is kept as-is when not encrypted; otherwise it is replaced by its
            // decrypted form before wrapping.
            var pw = password;
            if (encrypted)
            {
                // Decryption runs here with a fixed key string, so Password always holds the plain
                // value wrapped in a SecureString, while Encrypted only records how the argument
                // arrived.
                var s = new SecureString(password, true, "{00000000-0000-0000-0000-000000000000}");
                pw = s.Decrypt();
            }
            // The result is a fresh SecureString around the plain value, whichever path was taken.
            Password = new SecureString(pw);
            DisplayMode = mode;
            Encrypted = encrypted;
        }
        /// <summary>
        /// Gets or sets the Session password
        /// </summary>
        /// <value>The password.</value>
        public SecureString Password { get; set; }
        /// <summary>
        /// Gets or sets the encrypted
        /// </summary>
        /// <value>The encrypted.</value>
        public bool Encrypted { get; set; }
        /// <summary>
        /// Gets or sets the display mode.
        /// </summary>
        /// <value>The display mode.</value>
        public SessionDisplayMode DisplayMode { get; set; }
    }
}
