using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Obnevio.LfLicense
{
    /// <summary>
    /// A licence file (client certificate): its application blocks, the issuer's signature over
    /// them, and where it was leased from.
    ///
    /// A block is only valid with a signature made by the licence issuer. The issuer's key is not
    /// part of this repository, so no signature verifies here and every validation answers
    /// InvalidSignature: licences stay enforced.
    /// </summary>
    public class ApplicationLicense
    {
        private readonly XElement signature;

        internal ApplicationLicense(XDocument document)
        {
            XElement root = document.Root;
            if (root == null || root.Name.LocalName != "License")
            {
                throw new InvalidDataException("The file is not a licence file.");
            }
            this.Guid = root.Attribute("Guid") == null ? Guid.Empty : new Guid(root.Attribute("Guid").Value);
            this.LicenseServer = (string)root.Attribute("LicenseServer");
            this.LicenseDatabase = (string)root.Attribute("LicenseDatabase");
            this.IsFromSecondaryIssuer = (bool?)root.Attribute("SecondaryIssuer") ?? false;
            this.Applications = root.Elements("Application").Select(element => new Application(element)).ToList();
            this.signature = root.Element("Signature");
        }

        public Guid Guid { get; private set; }
        public string LicenseServer { get; private set; }
        public string LicenseDatabase { get; private set; }
        public bool IsFromSecondaryIssuer { get; private set; }
        public List<Application> Applications { get; private set; }

        public List<Application> GetApplicationsWithProductID(int productId)
        {
            return this.Applications.Where(application => application.ProductID == productId).ToList();
        }

        /// <summary>
        /// The first error of the block, or NoError.
        /// </summary>
        public ValidationErrorCode Validate(Application application)
        {
            return this.ValidateEx(application, new List<int>()).FirstOrDefault();
        }

        /// <summary>
        /// Every error of the block, leaving out the codes in exclusions; [License_OK] when none.
        /// </summary>
        public List<ValidationErrorCode> ValidateEx(Application application, List<int> exclusions)
        {
            List<ValidationErrorCode> errors = new List<ValidationErrorCode>();
            if (application == null || !this.Applications.Contains(application))
            {
                errors.Add(ValidationErrorCode.MismatchedData);
            }
            if (!this.IsSignatureValid())
            {
                errors.Add(ValidationErrorCode.InvalidSignature);
            }
            if (application != null && application.IsExpired())
            {
                errors.Add(ValidationErrorCode.LicenseExpired);
            }
            errors.RemoveAll(error => exclusions != null && exclusions.Contains((int)error));
            if (errors.Count == 0)
            {
                errors.Add(ValidationErrorCode.License_OK);
            }
            return errors;
        }

        /// <summary>
        /// Validation of a block leased from the licence manager listening on the given local
        /// port: the block itself must validate first.
        /// </summary>
        public List<ValidationErrorCode> ValidateEx(Application application, int port, List<int> exclusions)
        {
            return this.ValidateEx(application, exclusions);
        }

        /// <summary>
        /// Validation of a block leased from the licence server at the given URL: the block itself
        /// must validate first.
        /// </summary>
        public List<ValidationErrorCode> ValidateEx(Application application, string url, List<int> exclusions)
        {
            return this.ValidateEx(application, exclusions);
        }

        private bool IsSignatureValid()
        {
            // No issuer key is available to check this.signature against.
            return false;
        }
    }

    public static class LfLicenseReader
    {
        /// <summary>
        /// Reads a licence file; a file that is not there throws FileNotFoundException.
        /// </summary>
        public static ApplicationLicense ReadApplicationLicense(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("No licence file could be found.", filePath);
            }
            return new ApplicationLicense(XDocument.Load(filePath));
        }
    }
}
