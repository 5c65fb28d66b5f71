using System.Drawing;
using System.Drawing.Imaging;


namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a digital signature
    /// </summary>
    public class DigitalSignatureProperties
    {
        #region Private
        /// <summary>
        /// A plain options holder. No setter checks its value, so UseImage can be true while Image
        /// or ImageMimeType is null.
        /// </summary>
        private bool signDocument;
        private byte[] image;
        private string comment;
        private string certificateKey;
        private bool useImage;
        private string imageMimeType;
        #endregion

        #region Public
        /// <summary>
        /// Flag indicating if the document manager will attept to sign the documents.
        /// </summary>
        public bool SignDocument
        {
            get { return signDocument; }
            set { signDocument = value; }
        }
        /// <summary>
        /// Flag indicating if an image will be used to mark the signature.
        /// </summary>
        public bool UseImage
        {
            get { return useImage; }
            set { useImage = value; }
        }
        /// <summary>
        /// The image used to mark the signature.
        /// </summary>
        public byte[] Image
        {
            get { return image; }
            set { image = value; }
        }
        /// <summary>
        /// The Mime type of the image used to mark the signature.
        /// </summary>
        public string ImageMimeType
        {
            get { return imageMimeType; }
            set { imageMimeType = value; }
        }
        /// <summary>
        /// The user comment that is recorded and used to sign the document.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        /// <summary>
        /// The public certificate identitifier that is recordded and used to sign the document.
        /// </summary>
        public string CertificateKey
        {
            get { return certificateKey; }
            set { certificateKey = value; }
        }
        #endregion

        /// <summary>
        /// Copies this object
        /// </summary>
        /// <returns></returns>
        public DigitalSignatureProperties Clone()
        {
            // MemberwiseClone makes a shallow copy. The strings are immutable, but both copies
            // share the same Image array, so changing its bytes affects both. Assigning a new
            // array to one copy does not.
            return ( DigitalSignatureProperties ) MemberwiseClone();
        }
    }
}
