using Obnevio.BatchProcessor;
using Obnevio.LfLicense;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Represents the license details.
    /// </summary>
    public static class QFLicenseManager
    {
        /// <summary>
        /// The length of time (in days) the software will run without an activation key.
        /// </summary>
        public const int GracePeriodLength = 7;

        /// <summary>
        /// The length of an evaluation
        /// </summary>
        public const int EvaluationPeriodLength = 15;

        /// <summary>
        /// The QuickFields product id.
        /// </summary>
        private const int QuickFieldsProductId = 26;

        /// <summary>
        /// Represents the last activation error (if any).
        /// </summary>
        private static Exception lastActivationError = null;

        /// <summary>
        /// Represents the activation tool executable file name.
        /// </summary>
        private const string ActivationTool = "ActivationToolNet4.exe";

        /// <summary>
        /// Represents the minimum valid license version.
        /// </summary>
        private const string ValidLicenseVersion = "10.3";

        /// <summary>
        /// Gets the license for this instance.
        /// </summary>
        public static IApplicationLicense License
        {
            get
            {
                return LicenseManager.License;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any license has been provided.
        /// </summary>
        public static bool HasLicense
        {
            get
            {
                return LicenseManager.HasLicense;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether an evaluation license is being used.
        /// </summary>
        public static bool IsEvaluationLicense
        {
            get
            {
                return LicenseManager.IsEvaluationLicense;
            }
        }

        /// <summary>
        /// Gets information about the license state from the configuration.
        /// </summary>
        public static QFLicenseInformation GetLicenseStateFromConfiguration()
        {
            // Stays NeverInitialized when activation info exists but has no activation time and no
            // license file.
            QFLicenseState licenseState = QFLicenseState.NeverInitialized;
            QFLicenseInformation licenseInformation = new QFLicenseInformation();

            ActivationInformation info = ActivationInformation.ReadActivationInformation();

            if (info != null)
            {
                licenseInformation.LicenseFile = info.LicenseFile;

                // A positive ActivationFileTime marks an activated install. The checks run in
                // priority order: expired, then missing file, then grace.
                if (info.ActivationFileTime > 0)
                {
                    // regardless of other details, we are initialized.
                    licenseState = QFLicenseState.Initialized;

                    if (info.ActivationExpired)
                    {
                        licenseState = QFLicenseState.Expired;
                    }
                    else if (string.IsNullOrEmpty(licenseInformation.LicenseFile) ||
                        !File.Exists(licenseInformation.LicenseFile))
                    {
                        licenseState = QFLicenseState.MissingLicenseFile;
                    }
                    else if (info.GracePeriod > 0)
                    {
                        licenseState = QFLicenseState.GracePeriod;
                        licenseInformation.TotalDaysOfGrace = GracePeriodLength;
                        // Truncates toward zero, e.g. an ActivationDate 3.6 days ago gives 3 days
                        // into grace.
                        licenseInformation.DaysIntoGrace = (int)(DateTime.Now - info.ActivationDate).TotalDays;
                    }
                }
                else if (!string.IsNullOrEmpty(licenseInformation.LicenseFile))
                {
                    // Validating here also saves the activation info and clears
                    // lastActivationError before the check below reads it.
                    if (ValidateLicense(licenseInformation.LicenseFile, true, info.ActivationKey) == null)
                    {
                        licenseState = QFLicenseState.Initialized;
                    }
                    else
                    {
                        licenseState = QFLicenseState.InvalidLicense;
                        licenseInformation.InvalidLicenseDetails = Errors.LicenseProductNotFound;
                    }
                }

                // Indepedent of whether or not we're activated, we can look at the license at any time...
                if (licenseState == QFLicenseState.Initialized && License is QFApplicationLicense)
                {
                    QFApplicationLicense license = License as QFApplicationLicense;
                    if (license != null)
                    {
                        if (!license.IsDomainAllowed())
                        {
                            licenseState = QFLicenseState.InvalidLicense;
                            licenseInformation.InvalidLicenseDetails = Resources.InvalidDomain;
                        }
                       else if (license.IsExpired())
                       {
                           licenseState = QFLicenseState.Expired;
                       }
                       else if (!CheckVersions(license.Version, QFLicenseManager.ValidLicenseVersion))
                       {
                           licenseState = QFLicenseState.InvalidVersion;
                       }
                    }
                }
            }
            else
            {
                // No activation info means evaluation, reported as day 0 of
                // EvaluationPeriodLength.
                licenseInformation.DaysIntoGrace = 0;
                licenseInformation.TotalDaysOfGrace = QFLicenseManager.EvaluationPeriodLength;
            }

            // An error kept from the last validation overrides the state, except during grace, so
            // the grace countdown still shows with the error text.
            if (lastActivationError != null)
            {
                if (licenseState != QFLicenseState.GracePeriod)
                {
                    licenseState = QFLicenseState.InvalidLicense;
                }
                licenseInformation.InvalidLicenseDetails = lastActivationError.Message;
            }

            licenseInformation.LicenseState = licenseState;
            return licenseInformation;
        }

        /// <summary>
        /// Checks if the license provides a specific feature.
        /// </summary>
        /// <param name="feature">The feature to check.</param>
        public static bool HasFeature(string feature)
        {
            return LicenseManager.HasFeature(feature);
        }

        /// <summary>
        /// Loads the license from the provided activation information.
        /// </summary>
        public static bool LoadLicenseFile()
        {
            // Load the license file specified in the activation information
            ActivationInformation info = ActivationInformation.ReadActivationInformation();
            return (info != null) && LoadLicenseFile(info.LicenseFile);
        }

        /// <summary>
        /// Load the license from the given file.
        /// </summary>
        /// <param name="file">The license file.</param>
        /// <returns><c>true</c> if the license could be loaded, <c>false</c> otherwise.</returns>
        /// <remarks> If the license is invalid or there is an error loading it, we will throw an exception. Otherwise,
        /// the license will be made available to all clients.</remarks>
        public static bool LoadLicenseFile(string file)
        {
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                // Replaces the cached license file even when InitializeLicense then returns false,
                // so later Validate calls use this file.
                licenseFile = new QFLicenseFile(LfLicenseReader.ReadApplicationLicense(file));

                if (LicenseManager.InitializeLicense(licenseFile, QuickFieldsProductId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates a license file.
        /// </summary>
        public static bool ValidateLicenseFile(string filepath)
        {
            if (!string.IsNullOrEmpty(filepath) && File.Exists(filepath))
            {
                // Side effect: this also replaces the cached license file used by ValidateLicense.
                licenseFile = new QFLicenseFile(LfLicenseReader.ReadApplicationLicense(filepath));
                // Only the first entry with the product id is checked. Validate throws on failure,
                // so false means only a missing file or no matching entry.
                foreach (IApplicationLicense appLicense in licenseFile.Applications)
                {
                    if (appLicense.ProductId == QFLicenseManager.QuickFieldsProductId)
                    {
                        licenseFile.Validate(appLicense);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Validates the license stored in the configuration.
        /// </summary>
        /// <returns>The exception if there is one, <c>null</c> otherwise.</returns>
        public static Exception ValidateLicense()
        {
            return ValidateLicense(null, true, null);
        }

        /// <summary>
        /// Validates the license stored in the configuration or the specified license file.
        /// </summary>
        /// <param name="licenseFilePath">The license file.</param>
        /// <param name="runLicenseCheck">Whether or not to run liceense check.</param>
        /// <returns>The exception if there is one, <c>null</c> otherwise.</returns>
        public static Exception ValidateLicense(string licenseFilePath, bool runLicenseCheck)
        {
            return ValidateLicense(licenseFilePath, runLicenseCheck, null);
        }

        /// <summary>
        /// Validates the license stored in the configuration, the specified license file
        /// or the specified activation key.
        /// </summary>
        /// <param name="licenseFilePath">The license file.</param>
        /// <param name="runLicenseCheck">Whether or not to run liceense check.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <returns>The exception if there is one, <c>null</c> otherwise.</returns>
        public static Exception ValidateLicense(string licenseFilePath, bool runLicenseCheck, string activationKey)
        {
            // Cleared first so the returned value reflects only this call.
            lastActivationError = null;

            // Overrides below change only the in-memory copy. The finally block persists them.
            ActivationInformation information = ActivationInformation.ReadActivationInformation();
            if (licenseFilePath != null && information.LicenseFile != licenseFilePath)
            {
                information.LicenseFile = licenseFilePath;
            }
            if (activationKey != null)
            {
                information.ActivationKey = activationKey;
            }

            try
            {
                if (!string.IsNullOrEmpty(information.LicenseFile))
                {
                    // A file that is missing or holds no entry for this product (leaving at most the
                    // evaluation license) is recorded as an error, but processing continues.
                    if (!QFLicenseManager.LoadLicenseFile(information.LicenseFile))
                    {
                        lastActivationError = ER.NewInvalidOperationException(105);
                    }
                }

                IApplicationLicense license = QFLicenseManager.License;

                if (!QFLicenseManager.IsEvaluationLicense)
                {
                    if (licenseFile != null && license != null)
                    {
                        // Validate throws on failure, so the flag resets below run only for a
                        // license that passed.
                        licenseFile.Validate(license);

                        // if we got here, it is verified, update our activation flags
                        information.ActivationExpired = false;
                        // ActivationDate is the base for the grace count, so a successful
                        // validation restarts it.
                        information.ActivationDate = DateTime.Today;
                        information.GracePeriod = 0;
                    }
                }
            }
            catch (ApplicationValidationException ex)
            {
                lastActivationError = ex;

                // A reset needs both an expiry-type code and a Demo or Training feature. Any other
                // combination falls through to the switch.
                bool needReset = (ex.ErrorCode == ValidationErrorCode.ActivationExpired ||
                                ex.ErrorCode == ValidationErrorCode.VersionExpired ||
                                ex.ErrorCode == ValidationErrorCode.ExpirationDateExpired) &&
                               (QFLicenseManager.HasFeature("Demo") || QFLicenseManager.HasFeature("Training"));

                // a demo or training license cannot expire - so it may need to be reset. 
                if (needReset)
                {
                    // Demo or training - don't expire
                    information.ActivationDate = DateTime.Today;
                    information.GracePeriod = 0;
                }
                else
                {
                    switch (ex.ErrorCode)
                    {
                        // These codes leave GracePeriod unchanged. Any other validation error
                        // starts or extends grace.
                        case ValidationErrorCode.ActivationExpired:
                        case ValidationErrorCode.VersionExpired:
                        case ValidationErrorCode.ExpirationDateExpired:
                        case ValidationErrorCode.InvalidSignature:
                        case ValidationErrorCode.InvalidMachine:
                            break;
                        default:
                            // One-based day count, e.g. an ActivationDate 5.5 days ago gives 5 + 1
                            // = 6.
                            information.GracePeriod = (int)((DateTime.Now - information.ActivationDate).TotalDays) + 1;
                            // GracePeriod - 1 is whole days since activation, so expiry happens
                            // once it exceeds 7, on day 8. Expiry applies only when the install
                            // was activated.
                            if (information.ActivationFileTime > 0 && information.GracePeriod - 1 > QFLicenseManager.GracePeriodLength)
                            {
                                information.ActivationExpired = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                lastActivationError = ex;
            }
            finally
            {
                // Saved on every path, including errors, so the grace counters persist between
                // runs.
                if (information != null)
                {
                    information.Save();
                }
            }

            return lastActivationError;
        }

        /// <summary>
        /// Compares the license version with the minimum valid version.
        /// </summary>
        /// <param name="appLicVersion">The version of the application license.</param>
        /// <param name="minValidVersion">The minimum valid version.</param>
        /// <returns><c>true</c> if the license version is valid, <c>false</c> otherwise.</returns>
        private static bool CheckVersions(string appLicVersion, string minValidVersion)
        {
            float licenseVersion = 0f;
            float minimumVersion = 0f;
            // Numeric comparison with invariant culture, e.g. "11" against "10.3" passes and
            // "10.2" fails.
            if (float.TryParse(appLicVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out licenseVersion) &&
                float.TryParse(minValidVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out minimumVersion))
            {
                return licenseVersion >= minimumVersion;
            }
            // When either value is not numeric, only a case-insensitive exact match passes.
            return string.Equals(appLicVersion, minValidVersion, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Check to see if the license is locally cached, and return the filepath if it is.
        /// </summary>
        /// <returns>The file path of the license file that is found, or null</returns>
        internal static string CopyLicenseFileLocally(string licenseFilePath, string activationKey)
        {
            try
            {
                String commonAppPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                commonAppPath = Path.Combine(commonAppPath, "Obnevio/Quick Fields/Licenses");
                if (!Directory.Exists(commonAppPath))
                {
                    Directory.CreateDirectory(commonAppPath);
                }

                // we don't check for the file existing, we just copy and overwrite.
                // if it's the same file overtop of itself, it's no big loss.
                // if it was available, then we don't have to resort to messing with file names.
                try
                {
                    String newFile = commonAppPath + "\\lf.licx";
                    // Skipped when the source already is the local target, so the key-activation
                    // delete below cannot remove the only copy.
                    if (!string.Equals(newFile, licenseFilePath, StringComparison.OrdinalIgnoreCase))
                    {
                        File.Copy(licenseFilePath, newFile, true);

                        try
                        {
                            // When using an activation key, we'll expect there to be an ActivationKey file in the local license
                            // folder. If we should activate again (by license file), then we need to remove this file or we'll
                            // be taken back to that license.
                            // If we have an activation key, we don't need its local version (since we copied it above).
                            //
                            // If we're copying the license where it's already installed, we need to avoid deleting the file!
                            if (!string.IsNullOrEmpty(activationKey))
                            {
                                // With an activation key, the source license is removed after it
                                // has been copied locally.
                                File.Delete(licenseFilePath);
                            }
                        }
                        catch
                        {
                            // if we couldn't delete the license file
                        }
                    }

                    // check for ActivationKey file, and copy local if found
                    string activationFileOld = Path.Combine(Path.GetDirectoryName(licenseFilePath), "ActivationKey");
                    if (File.Exists(activationFileOld))
                    {
                        string activationFileNew = Path.Combine(commonAppPath, "ActivationKey");

                        // try a delete before copy
                        if (File.Exists(activationFileNew))
                        {
                            try
                            {
                                File.Delete(activationFileNew);
                            }
                            catch
                            {
                                // it is okay, we'll copy it over here
                            }
                        }

                        // Copies without overwrite. If the delete above failed, this throws, and
                        // the numbered-name path below is taken.
                        File.Copy(activationFileOld, activationFileNew);

                        // now delete the old license activation file
                        try
                        {
                            File.Delete(activationFileOld);
                        }
                        catch
                        {
                            // leave it there
                        }
                    }

                    return newFile;
                }
                catch
                {
                    // if we could not overwrite the existing file, we need to write a new one with a new name.
                    DirectoryInfo directory = new DirectoryInfo(commonAppPath);
                    FileInfo[] licenseFiles = directory.GetFiles("lf (*).licx");

                    int highestNumberFound = 0;

                    // check the outstanding files, if any, and get the last one made
                    for (int i = 0; i < licenseFiles.Length; i++)
                    {
                        int index;
                        // Names whose extracted text does not parse as a number are ignored.
                        if (int.TryParse(RegExUtility.Extract(licenseFiles[i].Name, @"\d", true), out index))
                        {
                            if (index > highestNumberFound)
                            {
                                highestNumberFound = index;
                            }
                        }
                    }

                    // we're naming this file one number above the highest found. So, 'lf (0).licx' becomes 'lf (1).licx'
                    String fileName = commonAppPath + string.Format("\\lf ({0}).licx", highestNumberFound + 1);
                    File.Copy(licenseFilePath, fileName, true);
                    return fileName;
                }
            }
            catch (Exception ex)
            {
                // On failure, the error is shown and the original path is returned so the caller
                // can still validate it.
                BaseProject.ShowErrorMessage(ex, true);
            }
            return licenseFilePath;
        }

        /// <summary>
        /// Performs the steps for reactive the license if the user has deleted
        /// the license but left the activation key on disk.
        /// </summary>
        internal static void ReactivateLicense()
        {
            try
            {
                // Only Yes proceeds. No and Cancel leave everything unchanged.
                if (BPManager.ShowMessageBox(Resources.ReactivateLicensePrompt,
                    BaseProject.Name, MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    // Get the old values from the current activation profile, including key
                    ActivationInformation information = ActivationInformation.ReadActivationInformation();
                    string key = information.ActivationKey;

                    using (QuickFieldsActivation activation = new QuickFieldsActivation())
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(key))
                            {
                                activation.SetActivationKey(key);
                            }
                            activation.Reactivation = true;
                            activation.LicenseFile = information.LicenseFile;

                            // make sure that our dialog is right-to-left if our mailform and deskforms are
                            activation.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

                            // Handlers are attached before showing and detached in finally, even
                            // if the dialog throws.
                            RegisterActivationDialog(activation);
                            activation.ShowDialog(BPManager.Instance.MainForm);
                        }
                        finally
                        {
                            UnregisterActivationDialog(activation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BPManager.ShowErrorBox(ex.Message);
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Deactivates the license from the configuration.
        /// </summary>
        /// <returns>Any exception that occured, <c>null</c> otherwise.</returns>
        public static Exception DeactivateLicense()
        {
            return DeactivateLicense(false);
        }

        /// <summary>
        /// Deactivates the license from the configuration.
        /// </summary>
        /// <returns>Any exception that occured, <c>null</c> otherwise.</returns>
        public static Exception DeactivateLicense(bool setExitCode)
        {
            ActivationInformation info = null;
            try
            {
                info = ActivationInformation.ReadActivationInformation();
                // Without an activation key there is nothing to deactivate. The info is still
                // saved in finally.
                if (string.IsNullOrEmpty(info.ActivationKey))
                {
                    return null;
                }

                Exception ex = DeactivateLicense(info.LicenseFile);

                if (ex != null)
                {
                    BaseProject.ShowErrorMessage(ex, true);
                    // Failures set the process exit code to -1.
                    Environment.ExitCode = -1;
                    return ex;
                }

                // Activation fields are cleared only after the tool succeeded, and persisted in
                // finally.
                info.LicenseFile = string.Empty;
                info.ActivationKey = string.Empty;
                info.ActivationFileTime = 0;
                info.ActivationExpired = false;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                Environment.ExitCode = -1;
                return ex;
            }
            finally
            {
                if (info != null)
                {
                    info.Save();
                }
            }

            return null;
        }

        /// <summary>
        /// Deactivates the given license location.
        /// </summary>
        /// <param name="licenseFile">The license file (lf.licx) that represents the license.</param>
        /// <returns>Any exception that occured, <c>null</c> otherwise.</returns>        
        private static Exception DeactivateLicense(string licenseFile)
        {
            // A missing license file is treated as already deactivated.
            if (!File.Exists(licenseFile))
            {
                return null;
            }

            int exitCode = RunActivationTool(string.Format("-deactivate -silent -licpath \"{0}\" -lang \"{1}\"",
                licenseFile, CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName.ToUpperInvariant()));
            // A negative exit code is failure. Zero or positive is success.
            if (exitCode < 0)
            {
                return GenerateActivationError(exitCode);
            }
            return null;
        }

        /// <summary>
        /// Generates an exception based on the activation tool error code.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns>The exception corresponding with the code.</returns>
        private static Exception GenerateActivationError(int errorCode)
        {
            Exception resultEx = null;
            switch (errorCode)
            {
                case -1:
                    resultEx = ER.NewException(108);
                    break;
                case -2:
                    resultEx = ER.NewException(109);
                    break;
                case -3:
                    resultEx = ER.NewException(110);
                    break;
                case -4:
                    resultEx = ER.NewException(111);
                    break;
                case -6:
                    resultEx = ER.NewException(113);
                    break;
                // Any code without its own case, including other negatives, maps to the default
                // error.
                default:
                    resultEx = ER.NewException(112);
                    break;
            }
            return resultEx;
        }

        /// <summary>
        /// Runs the activation tool process.
        /// </summary>
        /// <param name="arguments">The activation arguments.</param>
        /// <returns>The exit code of the process.</returns>
        private static int RunActivationTool(string arguments)
        {
            // The tool must sit beside the application executable. This call blocks until the tool
            // exits.
            Process activationPro = Process.Start(new ProcessStartInfo(Path.Combine(
                 Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), ActivationTool), arguments));

            activationPro.WaitForExit();
            return activationPro.ExitCode;
        }

        /// <summary>
        /// Gets a list of license paths adhering to standards.
        /// </summary>
        /// <returns>The license paths.</returns>
        private static IEnumerable<string> GetStandardLicensePaths()
        {
            // Two candidates are returned in order: the common application data folder, then the
            // temp folder.
            List<string> licensePaths = new List<string>();
            string commonAppPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!commonAppPath.EndsWith("\\"))
            {
                commonAppPath += "\\";
            }
            commonAppPath += "Obnevio/Quick Fields/Lf.licx";
            licensePaths.Add(commonAppPath);

            commonAppPath = Path.GetTempPath();
            if (!commonAppPath.EndsWith("\\"))
            {
                commonAppPath += "\\";
            }
            commonAppPath += "Lf.licx";
            licensePaths.Add(commonAppPath);

            return licensePaths;
        }

        /// <summary>
        /// Handles when license is needed from activation dialog.
        /// </summary>
        private static void HandleLicenseNeededFromActivationForm(object sender, QuickFieldsActivationArgs e)
        {
            try
            {
                // handle Deactivation if a key is given and an activation was started
                if (!string.IsNullOrEmpty(e.DeactivationKey))
                {
                    // The old license is deactivated before the new key is activated. A failure is
                    // thrown into the catch and reported through e.
                    Exception ex = DeactivateLicense(e.LicenseFile);
                    if (ex != null) { throw ex; }
                }

                // Activation always writes to the fixed lf.licx path in the common licenses
                // folder.
                string destination = GetLicenseFileName();

                // after we've deactivated, reactivate with the new key
                ActivateLicenseEx(e.ActivationKey, destination);

                // The tool can exit without error and still write no file, so the file's presence
                // is checked.
                if (!File.Exists(destination))
                {
                    Exception ex = ER.NewInvalidOperationException(223);
                    ex.Data["license"] = destination;
                    throw ex;
                }

                e.LicenseFile = destination;
            }
            catch (Exception ex)
            {
                // Errors go back through the event args rather than propagating into the dialog.
                e.ActivationError = ex;
            }
        }

        /// <summary>
        /// Activates the key and save the license in the provided directory.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="licenseFile">The license file location.</param>
        private static void ActivateLicenseEx(string activationKey, string licenseFile)
        {
            string activationArgs = null;
            string language = CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName.ToUpperInvariant();

            // Without a key, the tool is invoked with no -key argument.
            if (string.IsNullOrEmpty(activationKey))
            {
                activationArgs = string.Format("-noui -silent -overwrite -licpath \"{0}\" -lang \"{1}\" -productclass \"QUICK_FIELDS\" -version \"{2}\"",
                    licenseFile, language, ValidLicenseVersion);
            }
            else
            {
                // The key must be five groups of five uppercase letters or digits joined by
                // hyphens, e.g. ABCDE-12345-FGHIJ-67890-KLMNO. Lowercase is rejected.
                if (!Regex.IsMatch(activationKey, @"^[A-Z0-9]{5}(\-[A-Z0-9]{5}){4}$"))
                {
                    throw ER.NewException(108);
                }
                activationArgs = string.Format("-noui -silent -overwrite -key \"{0}\" -licpath \"{1}\" -lang \"{2}\" -productclass \"QUICK_FIELDS\" -version \"{3}\"",
                    activationKey, licenseFile, language, ValidLicenseVersion);
            }

            int result = RunActivationTool(activationArgs);

            if (result < 0)
            {
                throw GenerateActivationError(result);
            }
        }

        /// <summary>Gets the current license file name in the common application folder.</summary>
        /// <returns>The license path/filename string.</returns>
        private static string GetLicenseFileName()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Obnevio/Quick Fields/Licenses"), "lf.licx");
        }

        /// <summary>
        /// Unregister all events from the activation dialog.
        /// </summary>
        /// <param name="activation">The activation dialog.</param>
        internal static void UnregisterActivationDialog(QuickFieldsActivation activation)
        {
            activation.ValidateLicense -= ValidateLicenseFromActivationForm;
            activation.LicenseNeeded -= HandleLicenseNeededFromActivationForm;
        }

        /// <summary>
        /// Register all events from the activation dialog.
        /// </summary>
        /// <param name="activation">The activation dialog.</param>
        internal static void RegisterActivationDialog(QuickFieldsActivation activation)
        {
            activation.ValidateLicense += new EventHandler<QuickFieldsActivationArgs>(ValidateLicenseFromActivationForm);
            activation.LicenseNeeded += new EventHandler<QuickFieldsActivationArgs>(HandleLicenseNeededFromActivationForm);
        }

        /// <summary>
        /// Validates the license from the activation form.
        /// </summary>
        private static void ValidateLicenseFromActivationForm(object sender, QuickFieldsActivationArgs e)
        {
            try
            {
                // The file must hold an entry for the product id. Otherwise the activation fails
                // with a generic error.
                if (ValidateLicenseFile(e.LicenseFile))
                {
                    string destination;
                    // A file the user picked is copied into the common folder. A key-activated
                    // file is already at its destination.
                    if (e.ActivatedByLicenseFile)
                    {
                        // if we're here from the file place we need to copy it local
                        destination = CopyLicenseFileLocally(e.LicenseFile, e.ActivationKey);
                    }
                    else
                    {
                        destination = e.LicenseFile;
                    }

                    e.ActivationError = QFLicenseManager.ValidateLicense(destination, true, e.ActivationKey);
                }
                else
                {
                    e.ActivationError = ER.NewInvalidOperationException(105);
                }
            }
            catch (Exception ex)
            {
                e.ActivationError = ex;
            }

            // Check for errors
            if (e.ActivationError != null)
            {
                // Rollback applies only to key activations, since those contacted the activation
                // tool.
                if (!string.IsNullOrEmpty(e.ActivationKey))
                {
                    // roll back the validation if the validation failed
                    try
                    {
                        QFLicenseManager.DeactivateLicense();
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex, true);
                    }
                }
            }
        }

        /// <summary>
        /// Represents the license file.
        /// </summary>
        private static ILicenseFile licenseFile = null;

        /// <summary>
        /// Represents the license file path.
        /// </summary>
        private static string licenseFilePath = string.Empty;
    }
}
