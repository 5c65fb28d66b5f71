namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// The signatures page value: the version whose signatures are listed.
    /// </summary>
    public class ObnevioSignatures
    {
        public ObnevioSignatures()
        {
        }

        public ObnevioSignatures(int versionNumber)
        {
            this.VersionNumber = versionNumber;
        }

        public int VersionNumber { get; set; }
    }
}
