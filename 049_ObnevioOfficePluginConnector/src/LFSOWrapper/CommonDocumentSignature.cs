using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits data model for document signature
    /// </summary>
    public sealed class CommonDocumentSignature
    {
        #region field

        /// <summary>
        /// -1 marks ids and versions not yet known.
        /// </summary>
        private int docid = -1;
        private int version = -1;
        private byte[] publicCertData = new byte[0];
        private byte[] manifestData = new byte[0];
        private bool signExistingSignature = false;
        private bool removeExistingSignature = false;

        #endregion

        #region property
        /// <summary>
        /// the certificate information 
        /// </summary>
        public CommonCertificateInfo Certificate
        {
            // Auto-property with no default, so Certificate is null until assigned.
            get;
            set;
        }

        private string comment = string.Empty;
        private byte[] signingImage = new byte[0];
        private string imageMimeType = string.Empty;
        private string certThumbPrint = string.Empty;

        /// <summary>
        /// signer certificate thumbprint
        /// </summary>
        public string CertificateThumbprint
        {
            get { return certThumbPrint; }
            set { certThumbPrint = value; }
        }
        /// <summary>
        /// -1 until the signature has an id.
        /// </summary>
        private int id = -1;
        /// <summary>
        /// DateTime.MinValue means the signing time has not been set.
        /// </summary>
        private DateTime signingtime = DateTime.MinValue;
        /// <summary>
        /// Id lists start empty, so a new signature has no targets and no countersignatures.
        /// </summary>
        private int[] targetSigIds = new int[] { };
        private int[] counterSigIds = new int[] { };
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string signer = string.Empty;


        /// <summary>
        /// Gets the array of counter signatures Ids.
        /// </summary>
        public int[] CounterSignatures
        {
            get { return counterSigIds; }
            set { counterSigIds = value; }
        }

        /// <summary>
        /// Gets the id of the signature this signature countersigns.
        /// </summary>
        public int[] TargetSignature
        {
            get { return targetSigIds; }
            set { targetSigIds = value; }
        }

        /// <summary>
        /// Gets a unique identifier for the digital signature.
        /// </summary>
        public int SignatureId
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets the unique identifier for the document version the signature was applied to.
        /// </summary>
        public int DocumentId
        {
            get { return docid; }
            set { docid = value; }
        }

        /// <summary>
        /// Gets the document version number the signature was applied to.
        /// </summary>
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets the comment attached.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Gets the date and time the sginature was created.
        /// </summary>
        public DateTime SigingTime
        {
            get { return signingtime; }
            set { signingtime = value; }
        }

        /// <summary>
        /// Gets the data bytes of the image to display on the document when it is viewed.
        /// </summary>
        public byte[] SigningImage
        {
            get { return signingImage; }
            set { signingImage = value; }
        }
        /// <summary>
        /// Gets the MIME type of the image to display on the document.
        /// </summary>
        public string SigningImageMimeType
        {
            get { return imageMimeType; }
            set { imageMimeType = value; }
        }


        /// <summary>
        /// Gets the certificate issuer and subject.
        /// </summary>
        public string Signer
        {
            get { return signer; }
            set { signer = value; }
        }

        #endregion
    }
}
