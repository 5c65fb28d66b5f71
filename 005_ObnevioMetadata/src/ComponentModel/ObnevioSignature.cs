namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// The signing page value: whether to sign the document when it is imported, and with what
    /// certificate, image and reason.
    /// </summary>
    public class ObnevioSignature
    {
        public bool SignOnImport { get; set; }

        public ObnevioSignatureInfo SignatureInfo { get; set; } = new ObnevioSignatureInfo();
    }
}
