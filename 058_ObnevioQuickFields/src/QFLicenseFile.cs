using System;
using System.Collections.Generic;
using Obnevio.LfLicense;
using System.Net.NetworkInformation;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Provides information about the contents of a license client certificate
    /// </summary>
    public sealed class QFLicenseFile : ILicenseFile
    {
        private ApplicationLicense licenseFile;
        private List<IApplicationLicense> applications;

        /// <summary>
        /// Create a new instance of the QuickFieldsLicenseFile type from an ApplicationLicense object
        /// </summary>
        /// <param name="license">ApplicationLicense object to wrap as a QuickFieldsApplicationLicense object</param>
        internal QFLicenseFile(ApplicationLicense license)
        {
            licenseFile = license;
        }

        #region ILicenseFile < QuickFieldsApplicationLicense > Members

        /// <summary>
        /// Gets a list containing each of the applications specified in the license certificate
        /// </summary>
        public IList<IApplicationLicense> Applications
        {
            get
            {
                // Built on first access and cached, so repeated calls return the same list and
                // wrapper instances.
                if (applications == null)
                {
                    applications = new List<IApplicationLicense>();
                    foreach (Application appLicense in InternalFile.Applications)
                    {
                        QFApplicationLicense qfLicense = new QFApplicationLicense(appLicense);
                        applications.Add(qfLicense);
                    }
                }
                return applications;
            }
        }

        /// <summary>
        /// Gets the GUID of the file embedded in the client certificate
        /// </summary>
        public ValueType Guid
        {
            get { return InternalFile.Guid; }
        }

        /// <summary>
        /// Gets if the client certificate was from a secondary issuer
        /// </summary>
        public bool IsFromSecondaryIssuer
        {
            get { return InternalFile.IsFromSecondaryIssuer; }
        }

        /// <summary>
        /// Gets the license database that the client certificate was leased from
        /// </summary>
        public string LicenseDatabase
        {
            get { return InternalFile.LicenseDatabase; }
        }

        /// <summary>
        /// Gets the URL of the license server that the client certificate was leased from
        /// </summary>
        public string LicenseServer
        {
            get { return InternalFile.LicenseServer; }
        }

        /// <summary>
        /// Exposes the wrapped license object itself for callers that need members this wrapper
        /// does not show.
        /// </summary>
        public object ActualObject
        {
            get { return InternalFile; }
        }

        /// <summary>
        /// Validates that a license is available.
        /// </summary>
        /// <param name="license">The QuickFields license to validate.</param>
        public void Validate(IApplicationLicense license)
        {
            Application qfLicense = (license.ApplicationLicense as Application);
            // These codes are passed to ValidateEx as an exclusion list; LicenseErrorCheck still
            // has messages for them in case they are returned.
            List<int> exclusion = new List<int>();
            exclusion.Add((int)ValidationErrorCode.UnknownException);
            exclusion.Add((int)ValidationErrorCode.UnknownWebException);
            List<ValidationErrorCode> result = InternalFile.ValidateEx(qfLicense, exclusion);

            LicenseErrorCheck(result);
        }

        /// <summary>
        /// Validates that a license is available with the given port number.
        /// </summary>
        /// <param name="license">The license to validate.</param>
        public void Validate(IApplicationLicense license, int port)
        {
            Application qfLicense = (license.ApplicationLicense as Application);
            List<int> exclusion = new List<int>();
            exclusion.Add((int)ValidationErrorCode.UnknownException);
            exclusion.Add((int)ValidationErrorCode.UnknownWebException);
            List<ValidationErrorCode> result = InternalFile.ValidateEx(qfLicense, port, exclusion);

            LicenseErrorCheck(result);
        }

        /// <summary>
        /// Validates that a license is available with the given Url.
        /// </summary>
        /// <param name="license">The license to validate.</param>
        public void Validate(IApplicationLicense license, string url)
        {
            Application qfLicense = (license.ApplicationLicense as Application);
            List<int> exclusion = new List<int>();
            exclusion.Add((int)ValidationErrorCode.UnknownException);
            exclusion.Add((int)ValidationErrorCode.UnknownWebException);
            List<ValidationErrorCode> errorCodes = InternalFile.ValidateEx(qfLicense, url, exclusion);

            LicenseErrorCheck(errorCodes);
        }
        #endregion

        #region Implementation Helper Methods
        private ApplicationLicense InternalFile
        {
            get { return licenseFile; }
        }

        /// <summary>
        /// Throws on the first recognised error in list order, so at most one error is reported
        /// even when several are returned.
        /// </summary>
        private void LicenseErrorCheck(List<ValidationErrorCode> errorCodes)
        {
            // The message is reassigned on every mapped code before the throw, so the empty
            // initial value is never thrown.
            string message = string.Empty;
            foreach (ValidationErrorCode error in errorCodes)
            {
                switch (error)
                {
                    case ValidationErrorCode.LicenseExpired:
                        message = Resources.LicenseErrorExpired;
                        break;
                    case ValidationErrorCode.NotRegistered:
                        message = Resources.LicenseNotRegistered;
                        break;
                    case ValidationErrorCode.BadResponse:
                        message = Resources.LicenseErrorBadResponse;
                        break;
                    case ValidationErrorCode.ConnectionFailed:
                        message = Resources.LicenseErrorConnectionFailed;
                        break;
                    case ValidationErrorCode.ExceededCPUCount:
                        message = Resources.LicenseErrorExceededCPUCount;
                        break;
                    case ValidationErrorCode.InvalidSignature:
                        message = Resources.LicenseErrorInvalidSignature;
                        break;
                    case ValidationErrorCode.ManagerNotFound:
                        message = Resources.LicenseErrorManagerNotFound;
                        break;
                    case ValidationErrorCode.MismatchedData:
                        message = Resources.LicenseErrorMismatchedData;
                        break;
                    case ValidationErrorCode.MismatchedFingerPrint:
                        message = Resources.LicenseErrorMismatchedFingerprint;
                        break;
                    case ValidationErrorCode.MismatchedHostID:
                        message = Resources.LicenseErrorMismatchedHostID;
                        break;
                    case ValidationErrorCode.Timeout:
                        message = Resources.LicenseErrorTimeout;
                        break;
                    case ValidationErrorCode.UnknownException:
                        message = Resources.LicenseErrorUnknownException;
                        break;
                    case ValidationErrorCode.UnknownWebException:
                        message = Resources.LicenseErrorUnknownWebException;
                        break;
                    // A success code is skipped, so a list holding only License_OK, or an empty
                    // list, passes validation without throwing.
                    case ValidationErrorCode.License_OK:
                        // dont care
                        continue;
                    default:
                        // Codes without a message mapping are silently ignored and do not fail
                        // validation.
                        continue;
                }

                throw new ApplicationValidationException((ValidationErrorCode)error, message);
            }
        }
        #endregion
    }

    /// <summary>
    /// Class that describes the license contents for QuickFields application
    /// </summary>
    public sealed class QFApplicationLicense : IApplicationLicense
    {
        private Application applicationLicense;

        // Constructs an object wrapping the application object
        internal QFApplicationLicense(Application application)
        {
            applicationLicense = application;
        }

        /// <summary>
        /// Gets a List of the legacy add-on modules that are enabled in the license
        /// </summary>
        public List<string> AddOns
        {
            get { return InternalLicense.AddOns; }
        }

        /// <summary>
        /// Gets the number of allowed Agenda Manager profiles
        /// </summary>
        public int? AgendaManagerProfiles
        {
            get { return InternalLicense.AgendaManagerProfiles; }
        }

        /// <summary>
        /// Gets the name of the company that the license is registered to
        /// </summary>
        public string Company
        {
            get { return InternalLicense.Company; }
        }

        /// <summary>
        /// Gets a list of connections that must be to a server and not when the
        /// connection is set to local
        /// </summary>
        public List<string> Connections
        {
            get { return InternalLicense.Connections; }
        }

        /// <summary>
        /// Gets the maximum number of databases that are allowed to be defined
        /// and how many are defined
        /// </summary>
        public int? Databases
        {
            get { return InternalLicense.Databases; }
        }

        /// <summary>
        /// Gets the expiration date of the license or null if it never expires
        /// </summary>
        public DateTime? Expiration
        {
            get { return InternalLicense.Expiration; }
        }

        /// <summary>
        /// Gets a list of features that are enabled
        /// </summary>
        public List<string> Features
        {
            get { return InternalLicense.Features; }
        }

        /// <summary>
        /// Gets the server fingerprint embedded in the license when (re)leased
        /// </summary>
        public string FingerPrint
        {
            get { return InternalLicense.Fingerprint; }
        }

        /// <summary>
        /// Gets the GUID of the license
        /// </summary>
        public ValueType Guid
        {
            get { return InternalLicense.Guid; }
        }

        /// <summary>
        /// Gets the host id of the license
        /// </summary>
        public string HostId
        {
            get { return InternalLicense.HostID; }
        }

        /// <summary>
        /// Gets the Obnevio product name
        /// </summary>
        public string Name
        {
            get { return InternalLicense.Name; }
        }

        /// <summary>
        /// Gets the page limit that may be processed by the Quick Fields application
        /// </summary>
        public int? PageLimit
        {
            get { return InternalLicense.PageLimit; }
        }

        /// <summary>
        /// Gets the rate that the Quick Fields application may process pages
        /// </summary>
        public int? PageRate
        {
            get { return InternalLicense.PageRate; }
        }

        /// <summary>
        /// Gets the Id of the product
        /// </summary>
        public int ProductId
        {
            get { return InternalLicense.ProductID; }
        }

        /// <summary>
        /// Gets the number of public portal licenses; always null for this application
        /// </summary>
        public int? PublicPortalLicenses
        {
            // Fixed at null for this application whatever the license holds.
            get { return null; }
        }

        /// <summary>
        /// Gets the maximum number of Read-Only license allowed for the Quick Fields
        /// application or null if there is no limitation
        /// </summary>
        public int? ReadOnlyNamedUsers
        {
            get { return InternalLicense.ReadOnlyNamedUsers; }
        }

        /// <summary>
        /// Gets the maximum number of concurrent Read-Only license for the Quick Fields
        /// application or null if there is no limitation
        /// </summary>
        public int? ReadOnlyUsers
        {
            get { return InternalLicense.ReadOnlyUsers; }
        }

        /// <summary>
        /// Gets the maximum number of Read-Write license for the Quick Fields
        /// application or null if there is no limitation
        /// </summary>
        public int? ReadWriteNamedUsers
        {
            get { return InternalLicense.ReadWriteNamedUsers; }
        }

        /// <summary>
        /// Gets the maximum number of concurrent Read-Write license for the Quick Fields
        /// application or null if there is no limitation
        /// </summary>
        public int? ReadWriteUsers
        {
            get { return InternalLicense.ReadWriteUsers; }
        }

        /// <summary>
        /// Gets the serial number of the product
        /// </summary>
        public string Serial
        {
            get { return InternalLicense.Serial; }
        }

        /// <summary>
        /// Gets the username of the license
        /// </summary>
        public string User
        {
            get { return InternalLicense.User; }
        }

        /// <summary>
        /// Gets the version of the product
        /// </summary>
        public string Version
        {
            get
            {
                return InternalLicense.Version;
            }
        }

        /// <summary>
        /// Checks the license exipiration against the current time
        /// </summary>
        /// <returns>True if expired, false if not.</returns>
        public bool IsExpired()
        {
            return InternalLicense.IsExpired();
        }

        /// <summary>
        /// Checks to see if the domain name of this machine is an allowed
        /// domain name for this Server License
        /// </summary>
        /// <returns>True if allowed, false if not.</returns>
        public bool IsDomainAllowed()
        {
            // A null or empty domain list means the license has no domain restriction.
            if (InternalLicense.DomainNames != null && InternalLicense.DomainNames.Count > 0)
            {
                // Names are compared in lower case, so "Corp.Local" matches "corp.local"; ToLower
                // uses the current culture.
                string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower();
                // A machine that is not joined to a domain reports an empty name and is allowed
                // even when the license lists domains.
                if (!string.IsNullOrEmpty(domain))
                {
                    foreach (string domainName in InternalLicense.DomainNames)
                    {
                        if (domainName.ToLower().Equals(domain))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            // This license has no Domain Name restrictions
            return true;
        }

        /// <summary>
        /// Gets a copy of the underlying ApplicationLicense object
        /// </summary>
        public object ApplicationLicense { get { return applicationLicense; } }

        private Application InternalLicense { get { return applicationLicense; } }
    }
}
