using System;
using System.IO;
using System.Linq;
using Obnevio.LfLicense;
using Obnevio.QuickFields.Configuration;
using Xunit;

namespace Obnevio.QuickFields.Tests
{
    /// <summary>
    /// The licence state the program reads from its encrypted activation file and the licence
    /// file it names. The machine's activation file is put aside for each test and restored.
    /// </summary>
    public class LicenseStateTests : IDisposable
    {
        private static readonly string ActivationFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio/Quick Fields/activation.xml");

        private readonly string savedActivationFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public LicenseStateTests()
        {
            Directory.CreateDirectory(folder);
            if (File.Exists(ActivationFile))
            {
                File.Move(ActivationFile, savedActivationFile);
            }
            // a fresh install: no licence loaded, and no error kept from an earlier validation
            LicenseManager.InitializeLicense(null, 0);
            Assert.Null(QFLicenseManager.ValidateLicense());
        }

        public void Dispose()
        {
            LicenseManager.InitializeLicense(null, 0);
            File.Delete(ActivationFile);
            if (File.Exists(savedActivationFile))
            {
                File.Move(savedActivationFile, ActivationFile);
            }
            Directory.Delete(folder, true);
        }

        private string MakeLicenceFile(int productId)
        {
            string path = Path.Combine(folder, "LF.licx");
            File.WriteAllText(path,
                "<License Guid=\"" + Guid.NewGuid() + "\">" +
                "<Application ProductID=\"" + productId + "\" Name=\"Quick Fields\" Version=\"11.0\" Expiration=\"2020-01-01T00:00:00Z\">" +
                "<Feature>Quick Fields Agent</Feature></Application>" +
                "<Signature>AAAA</Signature></License>");
            return path;
        }

        private static void SaveActivation(string licenseFile, bool expired, int gracePeriod, DateTime activationDate)
        {
            ActivationInformation information = ActivationInformation.ReadActivationInformation();
            information.LicenseFile = licenseFile;
            information.ActivationExpired = expired;
            information.GracePeriod = gracePeriod;
            information.ActivationDate = activationDate;
            information.Save();
        }

        [Fact]
        public void AFreshInstallIsNeverInitializedAndHasNoFeatures()
        {
            QFLicenseInformation information = QFLicenseManager.GetLicenseStateFromConfiguration();

            Assert.Equal(QFLicenseState.NeverInitialized, information.LicenseState);
            Assert.False(QFLicenseManager.HasLicense);
            Assert.False(QFLicenseManager.HasFeature("Quick Fields Agent"));
        }

        [Fact]
        public void AnActivatedInstallIsExpiredMissingItsFileOrInGraceAsItsEncryptedActivationSays()
        {
            string licenseFile = MakeLicenceFile(26);

            SaveActivation(licenseFile, true, 0, DateTime.Now.AddDays(-1));
            // the details are kept encrypted on disk and read back
            string saved = File.ReadAllText(ActivationFile);
            Assert.Contains("encrypted=\"true\"", saved);
            Assert.DoesNotContain(licenseFile, saved);
            Assert.Equal(licenseFile, ActivationInformation.ReadActivationInformation().LicenseFile);
            Assert.Equal(QFLicenseState.Expired, QFLicenseManager.GetLicenseStateFromConfiguration().LicenseState);

            SaveActivation(Path.Combine(folder, "gone.licx"), false, 2, DateTime.Now.AddDays(-1));
            Assert.Equal(QFLicenseState.MissingLicenseFile, QFLicenseManager.GetLicenseStateFromConfiguration().LicenseState);

            SaveActivation(licenseFile, false, 4, DateTime.Now.AddDays(-3.5));
            QFLicenseInformation grace = QFLicenseManager.GetLicenseStateFromConfiguration();
            Assert.Equal(QFLicenseState.GracePeriod, grace.LicenseState);
            Assert.Equal(QFLicenseManager.GracePeriodLength, grace.TotalDaysOfGrace);
            Assert.Equal(3, grace.DaysIntoGrace);
        }

        [Fact]
        public void ALicenceFileForAnotherProductLeavesTheInstallInvalid()
        {
            string licenseFile = MakeLicenceFile(5);
            Assert.False(QFLicenseManager.ValidateLicenseFile(licenseFile));

            Exception error = QFLicenseManager.ValidateLicense(licenseFile, true);
            Assert.IsType<InvalidOperationException>(error);

            QFLicenseInformation information = QFLicenseManager.GetLicenseStateFromConfiguration();
            Assert.Equal(QFLicenseState.InvalidLicense, information.LicenseState);
            Assert.Equal(error.Message, information.InvalidLicenseDetails);
            Assert.False(QFLicenseManager.HasFeature("Quick Fields Agent"));
        }

        [Fact]
        public void AnUnsignedLicenceFileIsRefusedAndLeavesTheInstallInvalid()
        {
            string licenseFile = MakeLicenceFile(26);
            ApplicationValidationException refused =
                Assert.Throws<ApplicationValidationException>(() => QFLicenseManager.ValidateLicenseFile(licenseFile));
            Assert.Equal(ValidationErrorCode.InvalidSignature, refused.ErrorCode);

            // the expired block fails on its date as well as its signature
            ApplicationLicense license = LfLicenseReader.ReadApplicationLicense(licenseFile);
            Assert.Equal(new[] { ValidationErrorCode.InvalidSignature, ValidationErrorCode.LicenseExpired },
                license.ValidateEx(license.GetApplicationsWithProductID(26).Single(), null).ToArray());

            ApplicationValidationException error =
                Assert.IsType<ApplicationValidationException>(QFLicenseManager.ValidateLicense(licenseFile, true));
            Assert.Equal(ValidationErrorCode.InvalidSignature, error.ErrorCode);
            // a bad signature starts no grace period
            Assert.Equal(0, ActivationInformation.ReadActivationInformation().GracePeriod);

            QFLicenseInformation information = QFLicenseManager.GetLicenseStateFromConfiguration();
            Assert.Equal(QFLicenseState.InvalidLicense, information.LicenseState);
            Assert.Equal(error.Message, information.InvalidLicenseDetails);
        }
    }
}
