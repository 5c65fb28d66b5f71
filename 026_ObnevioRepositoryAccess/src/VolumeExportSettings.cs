using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Defines settings for exporting a repository volume.
    /// </summary>
    [Serializable]
    public sealed class VolumeExportSettings
    {
        private string path;

        /// <summary>
        /// Gets or sets whether or not to copy the files.
        /// If false, only the headers and checksum files will be copied.
        /// </summary>
        public bool CopyFiles { get; set; }
        /// <summary>
        /// Gets or sets whether or not shortcut documents should be included.
        /// </summary>
        public bool IncludeShortcuts { get; set; }

        /// <summary>
        /// Gets or sets the destination path for the files/headers/contents.
        /// The path must be relative to <see cref="IEngine.ServerMachineName"/>.
        /// </summary>
        /// <exception cref="ArgumentException" />
        public String Path
        {
            // This is null until set; the setter does not allow null or empty.
            get { return path; }
            set 
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("Path cannot be the empty string.","value");
                path = value;
            }
        }
        /// <summary>The volume format that will be exported.</summary>
        public VolumeFormatVersion VolumeFormatVersion { get; set; }
        /// <summary>
        /// Optional password for securing the contents of the new volume.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// If set to true, all exported files will be compressed using the XPress compression algorithm.
        /// </summary>
        public bool CompressFiles { get; set; }
        /// <summary>
        /// If set to true, all exported files will be encrypted with either
        /// <see cref="VolumeEncryptionAlgorithm.AESV1"/> or <see cref="VolumeEncryptionAlgorithm.AESV2"/>, depending
        /// on the Obnevio Volume version. AESV2 encryption is only supported with version 10 and above.
        /// If the Obnevio Server does not support 256-bit AES, FIPS compliant 3DES encryption will be used. This can
        /// be changed by modifying the <c>Volume_DefaultEncryptionAlgorithm</c> Obnevio Server Kernel Settings.
        /// </summary>
        public bool EncryptFiles { get; set; }

        /// <summary>
        /// Constructs a <see cref="VolumeExportSettings"/> object.
        /// </summary>
        public VolumeExportSettings()
        {
            // Copying files is on by default, and the format defaults to Version8. The other
            // flags, Password and Path, start at false or null.
            this.CopyFiles = true;
            this.VolumeFormatVersion = VolumeFormatVersion.Version8;
        }
    }

}
