/*
 * Describes one signature on a document: the signing certificate, an optional image, reason,
 * timestamps, verification status, and the ids of countersigning and countersigned signatures.
 * Dates go through ObnevioCalendar.CurrentLfCalendar, and the status maps to a resource message.
 * The image is decoded from ImageData unless one was set with SetImage. Equality compares the
 * signature fields but leaves out the inherited Name and Id, and Deletable.
 */
using System;
using System.Drawing;
using System.IO;
using Obnevio.Metadata.Properties;

namespace Obnevio.Metadata.ComponentModel
{
    public sealed class ObnevioSignatureInfo : ObnevioItem
    {
        private ObnevioCertificateDetails certifcate;
        private Image image;
        public ObnevioCertificateDetails Certificate
        {
            get
            {
                // Created on first read, so the getter never returns null; an explicit null
                // assignment is accepted and then replaced at the next read.
                if (certifcate == null)
                {
                    certifcate = new ObnevioCertificateDetails();
                }
                return certifcate;
            }
            set { certifcate = value; }
        }
        public byte[] ImageData { get; set; } = new byte[]{ };

        private string imageMimeType = string.Empty;
        public string ImageMimeType
        {
            get
            {
                // With image bytes present but no type recorded, the getter stores
                // "application/unknown" in the field, so the default persists after the first
                // read.
                if (ImageData != null
                    && ImageData.Length > 0 && string.IsNullOrEmpty(imageMimeType))
                {
                    imageMimeType = "application/unknown";
                }

                return imageMimeType;
            }
            set
            {
                imageMimeType = value;
            }
        }

        public string Reason { get; set; } = string.Empty;

        public DateTime TimeStamp { get; set; } = DateTime.MinValue;

        public string DocumentName {get; set;} = string.Empty;

        public int VersionNumber { get; set; } = -1;
        
        public bool DeletePending { get; set; } = false;

        public ObnevioVerificationStatus Status { get; set; }

        public DateTime ValidationDateTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Ids of related signatures; empty arrays by default, and the Has* methods also treat null
        /// as none.
        /// </summary>
        public int[] Countersigns { get; set; } = new int[] { };

        public int[] Countersigned { get; set; } = new int[] { };

        public bool HasCountersigns()
        {
            return Countersigns != null && Countersigns.Length > 0;
        }

        public bool HasCountersigned()
        {
            return Countersigned != null && Countersigned.Length > 0;
        }

        public bool IsValidated()
        {
            // Any status other than Unknown, including failures, counts as validated.
            return Status != ObnevioVerificationStatus.Unknown;
        }

        public string GetValidationTimeAsString()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateTimeAsString(this.ValidationDateTime);
        }

        public string GetStatusString()
        {
            string result = string.Empty;
            // Statuses not listed, such as Unknown, give an empty string; the two untrusted-chain
            // statuses share one message.
            switch(Status)
            {
                case ObnevioVerificationStatus.InvalidSignature:
                    result = Resources.Metadata_Signature_Document_Modified;
                    break;
                case ObnevioVerificationStatus.UnTrustedSignature:
                case ObnevioVerificationStatus.UnTrustedCertifcateChain:
                    result = Resources.Metadata_Signature_Untrusted_Certificate_Chain;
                    break;
                case ObnevioVerificationStatus.UntrustedCounterSignature:
                    result = Resources.Metadata_Signature_Untrusted_CounterSignature;
                    break;
                case ObnevioVerificationStatus.Success:
                    result = Resources.Metadata_Signature_Document_Valid;
                    break;
                    
            }
            return result;
        }

        public string GetTimeStampAsString()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateTimeAsString(this.TimeStamp);
        }

        public Image GetImage()
        {
            // An image set through SetImage wins over ImageData; decoded images are not cached, so
            // each call without one decodes the bytes again.
            if(image != null)
            {
                return image;
            }

            try
            {
                if (ImageData == null || ImageData.Length == 0)
                {
                    // No bytes gives a placeholder bitmap rather than null; only a decode failure
                    // returns null, after tracing the error.
                    return ImageHelper.GetNoImageBitmap();
                }
                else
                {
                    return Image.FromStream(new MemoryStream(ImageData));
                }
            }
            catch(Exception ex)
            {
                BaseProject.TraceDebugError(ex);
                return null;
            }
        }

        public void SetImage(Image img)
        {
            this.image = img;
        }

        public bool Deletable { get; set; } = true;


        /// <summary>
        /// The base constructor leaves Id at -1 and Name at the resource default.
        /// </summary>
        public ObnevioSignatureInfo()
            :
            base()
        {
        }

        #region object Members

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ObnevioSignatureInfo))
            {
                return false;
            }

            ObnevioSignatureInfo other = (ObnevioSignatureInfo)obj;
            // The certificate and both arrays are compared by reference, so copies with equal
            // contents still differ. The private certificate field is read, so one never accessed
            // (null) differs from an empty one created by the getter.
            if (this.certifcate != other.certifcate)
                return false;
            if (this.ImageData != other.ImageData)
                return false;
            if (this.Reason != other.Reason)
                return false;
            if (this.imageMimeType != other.imageMimeType)
                return false;
            if (this.TimeStamp != other.TimeStamp)
                return false;
            if (this.DocumentName != other.DocumentName)
                return false;
            if (this.VersionNumber != other.VersionNumber)
                return false;
            if (this.Status != other.Status)
                return false;
            if (this.DeletePending != other.DeletePending)
                return false;
            if (this.ValidationDateTime != other.ValidationDateTime)
                return false;
            if (this.Countersigns != other.Countersigns)
                return false;
            if (this.Countersigned != other.Countersigned)
                return false;

            return true;
        }

        #endregion
    }
}
