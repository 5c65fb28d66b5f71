using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits argument for doc signature
    /// </summary>
    public class CommonDocSigArguments
    {
        #region field

        /// <summary>
        /// -1 marks a document id or version that has not been set.
        /// </summary>
        private int docid = -1;
        private int version = -1;
        /// <summary>
        /// Byte arrays start empty rather than null, so Length can be read before anything is
        /// assigned.
        /// </summary>
        private byte[] publicCertData = new byte[0];
        private byte[] manifestData = new byte[0];
        private bool signExistingSignature = false;
        private bool removeExistingSignature = false;
        /// <summary>
        /// All three switches are off by default.
        /// </summary>
        private bool noValidCounterSigs = false;

        #endregion
        /// <summary>
        /// These fields sit outside the field region but are the backing store for the properties
        /// below.
        /// </summary>
        private string comment = string.Empty;
        private byte[] signingImage = new byte[0];
        /// <summary>
        /// Backs SigData; starts empty until signature bytes are assigned.
        /// </summary>
        private byte[] sigData = new byte[0];
        private string imageMimeType = string.Empty;
        private string certThumbPrint = string.Empty;

        #region  property

        /// <summary>
        /// whether Disallow signing document which have been counter-signed an invalid signature
        /// </summary>
        public  bool NoValidCounterSignatures
        {
            get { return noValidCounterSigs; }
            set { noValidCounterSigs = value; }
        }

        /// <summary>
        /// if target specific signature is true
        /// </summary>
        public bool SignExistingSignatures
        {
            get { return signExistingSignature; }
            set { signExistingSignature = value; }
        }

        /// <summary>
        /// if remove the existing signature
        /// </summary>
        public bool RemoveExisingSignatures
        {
            get { return removeExistingSignature; }
            set { removeExistingSignature = value; }
        }

        /// <summary>
        /// Gets and set the thumb print.
        /// </summary>
        public string CertificateThumbprint
        {
            get { return certThumbPrint; }
            set { certThumbPrint = value; }
        }

        /// <summary>
        /// the docid value
        /// </summary>
        public int DocumentId
        {
            get { return docid; }
            set { docid = value; }
        }

        /// <summary>
        /// the verison value
        /// </summary>
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// the  comment value
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// the signing image value
        /// </summary>
        public byte[] SigningImage
        {
            get { return signingImage; }
            set { signingImage = value; }
        }

        /// <summary>
        /// the signing image mimetype value
        /// </summary>
        public string SigningImageMimeType
        {
            get { return imageMimeType; }
            set { imageMimeType = value; }
        }

        /// <summary>
        /// signer public certificate
        /// </summary>
        public byte[] PublicCertData
        {
            get { return publicCertData; }
            set { publicCertData = value; }
        }


        /// <summary>
        /// the manifest data for signing
        /// </summary>
        public byte[] ManifestData
        {
            get { return manifestData; }
            set { manifestData = value; }
        }

        /// <summary>
        /// the actual signature data
        /// </summary>
        public byte[] SigData
        {
            get { return sigData; }
            set { sigData = value; }
        }
        #endregion
    }
}
