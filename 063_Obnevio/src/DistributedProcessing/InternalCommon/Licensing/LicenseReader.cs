/*
 * Reads a license file and turns the application block for product code 62 into a LicenseConfig.
 * ReadLicense validates the first matching block, retrying with growing delays while validation
 * fails for network or registry reasons. It then splits the block's module entries into the one
 * named DCC, whose attributes set cluster-wide limits, and the rest, each of which becomes an
 * AllowedModuleManifest. Attribute keys are trimmed and upper-cased before lookup so the constant
 * names match regardless of case or padding. Internal failures are raised as exceptions and turned
 * by ReadLicense into a result with LicenseValid false; WorkerLicense is a serializable map from
 * task type to module license.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Config;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.DistributedProcessing.Common.Modules;
using Obnevio.DistributedProcessing.Common.Utilities;
using Obnevio.LfLicense;

namespace Obnevio.DistributedProcessing.InternalCommon.Licensing
{
    public class LicenseReader
    {
        static ClassLogWriter2 logWriter = new ClassLogWriter2(typeof(LicenseReader));
        /// <summary>
        /// Product code that selects the application block in the license and is stamped on every
        /// returned config, valid or not.
        /// </summary>
        private const int DccProductCode = 62;
        private readonly String licenseFilePath;
        /// <summary>
        /// Sanitized attributes of the DCC-named module block; stays empty when the license has
        /// none, which leaves the default limits in place.
        /// </summary>
        private Dictionary<String, String> applicationAttributes = new Dictionary<string, string>();
        /// <summary>
        /// Sanitized attribute maps of every other module block, in license order; each must carry
        /// the required attributes or the whole read fails.
        /// </summary>
        private List<Dictionary<String, String>> moduleAttributesList = new List<Dictionary<String, String>>();
        /// <summary>
        /// Filled step by step by the private methods and returned by ReadLicense on success;
        /// LicenseValid is set only after every step completes.
        /// </summary>
        private LicenseConfig licenseConfig = new LicenseConfig();

        /// <summary>
        /// Constructor for LicenseReader.
        /// </summary>
        public LicenseReader(String licenseFilePath)
        {
            this.licenseFilePath = licenseFilePath;
        }

        /// <summary>
        /// No exception escapes: any failure is logged and reported as a fresh LicenseConfig with
        /// LicenseValid false and the exception message. On success it returns this reader's own
        /// licenseConfig instance rather than a new object.
        /// </summary>
        public LicenseConfig ReadLicense()
        {
            try
            {
                ReadLicense_();
                return licenseConfig;
            }
            catch (Exception e)
            {
                 logWriter.WriteGeneralException("ReadLicense", e);
                 return new LicenseConfig
                 {
                     LicenseValid = false,
                     ErrorMessage = e.Message,
                     ProductId = DccProductCode
                 };
            }
        }

        /// <summary>
        /// Order matters: validation must pass before attributes are split, and the split fills
        /// applicationAttributes and moduleAttributesList, which the two Process steps then read.
        /// </summary>
        private void ReadLicense_()
        {
            Application dpsApplicationBlock = GetValidDpsApplicationBlock();
            InitializeAttributes(dpsApplicationBlock);
            ProcessApplicationBlockAttributes();
            ProcessModuleBlocks();
            licenseConfig.LicenseValid = true;
        }

        /// <summary>
        /// This method will sleep the current thread up to nine times before throwing a DpsException if the license validation fails.
        /// The thread sleeps because the server that the license is reading from might be experiencing a temporary outage,
        /// which prohibits the license from being read correctly.
        /// </summary>
        /// <exception cref="DpsException">Thrown when the license file is invalid.</exception>
        private Application GetValidDpsApplicationBlock()
        {
            if (!File.Exists(licenseFilePath))
            {
                throw new DpsException(string.Format("No license file could be found at, \"{0}\".", licenseFilePath));
            }

            ApplicationLicense applicationLicense = LfLicenseReader.ReadApplicationLicense(licenseFilePath);

            // A null result is treated like no matches; when several blocks carry code 62, only
            // the first is validated and used.
            List<Application> dpsApplicationBlocks = applicationLicense.GetApplicationsWithProductID(DccProductCode) ?? new List<Application>();
            if (dpsApplicationBlocks.Count == 0)
            {
                throw new DpsException(string.Format("No application block with the Distributed Computing Cluster product code, {0}, could be found.", DccProductCode));
            }
            Application dpsApplicationBlock = dpsApplicationBlocks[0];

            ValidationErrorCode resultCode = applicationLicense.Validate(dpsApplicationBlock);
            // Only codes that ShouldRetry treats as transient start the retry loop; any other
            // failure falls straight through to the throw below.
            bool shouldRetry = ShouldRetry(resultCode);

            if (shouldRetry) // Sleep and retry
            {
                const int initialMilliseconds = 5000;
                int milliseconds = initialMilliseconds;
                int numTries = 1;
                const int maxTries = 10;

                // numTries already counts the first validation, so at most nine sleeps and ten
                // validations happen. Delays double from 5 s to a 320 s cap: 5, 10, 20, 40, 80,
                // 160, 320, 320, 320, about 1275 s in all before giving up.
                while (shouldRetry && numTries < maxTries)
                {
                    string warningMessage = string.Format("License check failed with error: {0}. Will retry in {1} seconds.", resultCode.ToString(), milliseconds / 1000);
                    logWriter.WriteGeneralEvent("GetValidDpsApplicationBlock", EventOutcome.Failure, warningMessage, EventLevel.warning);

                    Thread.Sleep(milliseconds);
                    resultCode = applicationLicense.Validate(dpsApplicationBlock);
                    shouldRetry = ShouldRetry(resultCode);
                    numTries++;

                    // The cap holds because 5000 doubles exactly to 320000 (5000 × 64); once
                    // reached, the delay stays there.
                    if (milliseconds != initialMilliseconds * 64)
                    {
                        milliseconds *= 2;
                    }
                }
            }

            // Reached after success, after a non-retryable code, or with a transient code still
            // present once retries run out; anything but NoError throws.
            if (resultCode != ValidationErrorCode.NoError)
            {
                throw new DpsException(String.Format("Validation Error code: \"{0}\"", resultCode.ToString()));
            }
            const int expectedMajorVersion = 10;
            const int expectedMinorVersion = 0;
            // The version is checked only after validation passes, against major 10, minor 0 using
            // the library's Compatible comparison.
            if (!dpsApplicationBlock.IsMatchingVersion(expectedMajorVersion, expectedMinorVersion, VersionCheckType.Compatible))
            {
                throw new DpsException(String.Format("The version in the application block does not match this version of Obnevio Distributed Computing Cluster.  License Version: {0}; Application Version: {1}.{2}",
                    dpsApplicationBlock.Version, expectedMajorVersion, expectedMinorVersion));
            }
                                                                                                                                                                  
            return dpsApplicationBlock;

        }

        /// <summary>
        /// Network and registry failures count as transient; every other code, NoError included,
        /// ends the retry loop.
        /// </summary>
        private bool ShouldRetry(ValidationErrorCode code)
        {
            return code == ValidationErrorCode.NetworkNotFound
                || code == ValidationErrorCode.NetworkInaccessible
                || code == ValidationErrorCode.NetworkUnavailable
                || code == ValidationErrorCode.RegistryEntriesNotFound
                || code == ValidationErrorCode.RegistryNotClosed;
        }

        /// <summary>
        /// Extracts specific attributes blocks from DPS Application block and set up attributes.
        /// Sets up applicationAttributes, moduleAttributesList, licenseConfig.DemoMode.
        /// </summary>
        /// <param name="dpsApplicationBlock">DPS Application block.</param>
        private void InitializeAttributes(Application dpsApplicationBlock)
        {
            ArgumentContract.AssertNotNull(dpsApplicationBlock);
            // Fresh collections on each call, so blocks from an earlier read are not carried over.
            moduleAttributesList = new List<Dictionary<String, String>>();
            applicationAttributes = new Dictionary<string, string>();

            foreach (Dictionary<String, String> moduleBlock in dpsApplicationBlock.Modules.Values)
            {
                Dictionary<String, String> sanitizedModuleBlock = CreateSantizedDictionary(moduleBlock);
                // If more than one block is named DCC, the last one seen replaces the earlier ones
                // as the application attributes.
                if (IsModuleBlockSpecial(sanitizedModuleBlock))
                {
                    applicationAttributes = sanitizedModuleBlock;
                }
                else
                {
                    moduleAttributesList.Add(sanitizedModuleBlock);
                }
            }

            licenseConfig.DemoMode = dpsApplicationBlock.IsFeaturePresent("Demo");
            licenseConfig.HasExpirationDate = dpsApplicationBlock.Expiration.HasValue;
            if (dpsApplicationBlock.Expiration.HasValue)
            {
                licenseConfig.HasExpirationDate = true;
                licenseConfig.ExpirationDate = dpsApplicationBlock.Expiration.Value;
            }
            // Default that ProcessApplicationBlockAttributes may override from the DCC block's
            // ALLOWUNDEFINEDMODULES value.
            licenseConfig.AllowUndefinedModules = true;
            licenseConfig.ProductId = DccProductCode;
            // Serial limiting applies only when the block lists at least one connection; an empty
            // list means no limit.
            licenseConfig.ShouldLimitLfsConnectionsBySerials = dpsApplicationBlock.Connections != null && dpsApplicationBlock.Connections.Count > 0;
            licenseConfig.LfsSerials = new List<string>(dpsApplicationBlock.Connections);
        }

        /// <summary>
        /// Processes application block's attributes.
        /// </summary>
        private void ProcessApplicationBlockAttributes()
        {
            // MAXIMUMINSTANCES counts all nodes, so one is subtracted to get the number of
            // additional workers: a value of 4 allows 3 more, and 1 allows none. Without the
            // attribute there is no limit and the count stays 0.
            if (applicationAttributes.ContainsKey(ApplicationAttributes.MaxNumberOfDccNodes))
            {
                int maxTotalWorkers = ParseIntAttribute(applicationAttributes, ApplicationAttributes.MaxNumberOfDccNodes, "module");
                licenseConfig.ShouldLimitNumAdditionalWorkers = true;
                licenseConfig.MaxNumAdditionalWorkers = maxTotalWorkers - 1;
            }
            else
            {
                licenseConfig.ShouldLimitNumAdditionalWorkers = false;
                licenseConfig.MaxNumAdditionalWorkers = 0;
            }

            if (applicationAttributes.ContainsKey(ApplicationAttributes.AllowUndefinedModules))
            {
                // An absent attribute keeps the default of true set in InitializeAttributes.
                licenseConfig.AllowUndefinedModules = ParseBoolAttribute(applicationAttributes, ApplicationAttributes.AllowUndefinedModules, "module");
            }
        }

        /// <summary>
        /// A block without NAME is not special, so it goes to the module list, where the
        /// required-attribute check rejects it.
        /// </summary>
        private bool IsModuleBlockSpecial(Dictionary<String, String> moduleBlockWithSanitizedKeys)
        {
            if (moduleBlockWithSanitizedKeys == null || (!moduleBlockWithSanitizedKeys.ContainsKey(ModuleAttributes.Name)))
            {
                return false;
            }

            return SpecialModuleNames.IsSpecial(moduleBlockWithSanitizedKeys[ModuleAttributes.Name]);
        }

        /// <summary>
        /// Each non-DCC block becomes one manifest appended to the config's list in license order;
        /// the first invalid block aborts the whole read.
        /// </summary>
        private void ProcessModuleBlocks()
        {
            foreach (Dictionary<String, String> moduleBlockAttributes in moduleAttributesList)
            {
                AllowedModuleManifest allowedModuleManifest = GetAllowedModuleManifest(moduleBlockAttributes);
                licenseConfig.AllowedModuleManifests.Add(allowedModuleManifest);
            }
        }

        /// <summary>
        /// Required keys are asserted first, so the four indexer reads below cannot throw
        /// KeyNotFoundException.
        /// </summary>
        private AllowedModuleManifest GetAllowedModuleManifest(Dictionary<String, String> moduleBlockAttributes)
        {
            AssertThatModuleBlockHasRequiredAttributes(moduleBlockAttributes);

            string moduleName = moduleBlockAttributes[ModuleAttributes.Name];
            AllowedModuleManifest allowedModuleManifest = new AllowedModuleManifest()
            {
                ModuleDisplayName = moduleName,
                ManifestAssemblyName = moduleBlockAttributes[ModuleAttributes.ModuleManifestAssemblyName],
                ManifestAssemblyPublicKeyToken = moduleBlockAttributes[ModuleAttributes.ModuleManifestAssemblyPublicKeyToken],
                ModuleManifestTypeName = moduleBlockAttributes[ModuleAttributes.ModuleManifestTypeName]
            };

            // Unlike in the DCC block, a module's MAXIMUMINSTANCES is stored as is, with no
            // subtraction.
            if (moduleBlockAttributes.ContainsKey(ModuleAttributes.MaxNumberOfDccNodes))
            {
                allowedModuleManifest.NumberOfNodes = ParseIntAttribute(moduleBlockAttributes, ModuleAttributes.MaxNumberOfDccNodes, moduleName);
                allowedModuleManifest.LimitNumberOfNodes = true;
            }
            // PAGELIMIT is optional as well; each limit flag is set only after its value parses as
            // an integer.
            if (moduleBlockAttributes.ContainsKey(ModuleAttributes.DemoModePageLimit))
            {
                allowedModuleManifest.PageLimit = ParseIntAttribute(moduleBlockAttributes, ModuleAttributes.DemoModePageLimit, moduleName);
                allowedModuleManifest.LimitPages = true;
            }
            return allowedModuleManifest;

        }

        private void AssertThatModuleBlockHasRequiredAttributes(Dictionary<String, String> moduleBlockAttributes)
        {
            // Collects every missing name, so one exception reports them all rather than only the
            // first.
            List<string> missingAttributes = (from string requiredAttribute in ModuleAttributes.RequiredAttributes
                                              where !moduleBlockAttributes.ContainsKey(requiredAttribute)
                                              select requiredAttribute).ToList();

            if (missingAttributes.Count > 0)
            {
                throw new DpsException(string.Format("Module block did not have required attributes.  Missing attributes: {0}", StringUtility.CreateSequenceString(missingAttributes, "")));
            }
        }

        /// <summary>
        /// Keys are normalised by SanitizeKey, e.g. ' MaximumInstances ' becomes
        /// 'MAXIMUMINSTANCES'. When two keys normalise alike, the one enumerated later overwrites
        /// the earlier value.
        /// </summary>
        private Dictionary<String, String> CreateSantizedDictionary(Dictionary<String, String> attributes)
        {
            Dictionary<String, String> sanitizedDictionary = new Dictionary<string, string>();
            foreach (String key in attributes.Keys)
            {
                String sanitizedKey = SanitizeKey(key);
                sanitizedDictionary[sanitizedKey] = attributes[key];
            }
            return sanitizedDictionary;
        }

        /// <summary>
        /// The key must already be present; a value int.TryParse rejects, such as '12a' or one
        /// outside Int32 range, raises a DpsException naming the key, block and value.
        /// </summary>
        private int ParseIntAttribute(Dictionary<String, String> attributes, String key, String blockName)
        {
            string attributeValue = attributes[key];

            int value;
            if (!int.TryParse(attributeValue, out value))
            {
                throw new DpsException(string.Format("The value of the {0} attribute of the {1} block, ({2}), was expected to be an integer.", key, blockName, attributeValue));
            }
            return value;
        }

        /// <summary>
        /// bool.TryParse accepts only 'true' or 'false', ignoring case, so values such as 'yes' or
        /// '1' raise a DpsException.
        /// </summary>
        private bool ParseBoolAttribute(Dictionary<String, String> attributes, String key, String blockName)
        {
            string attributeValue = attributes[key];
            bool value;
            if (!bool.TryParse(attributeValue, out value))
            {
                throw new DpsException(
                    string.Format("The value of the {0} attribute of the {1} block, ({2}), was expected to be a boolean.",
                        key, blockName, attributeValue));
            }
            return value;
        }

        private string SanitizeKey(string key)
        {
            return key == null ? string.Empty : key.Trim().ToUpperInvariant();
        }
        /// <summary>
        /// Static copy of SanitizeKey so the static nested SpecialModuleNames class can use it
        /// without a reader instance.
        /// </summary>
        private static string SanitizeKey_(string key)
        {
            return key == null ? string.Empty : key.Trim().ToUpperInvariant();
        }

        /// <summary>
        /// Key constants are already upper case with no spaces, matching keys after sanitizing.
        /// </summary>
        private static class ModuleAttributes
        {
            public const string Name = "NAME";
            public const string MaxNumberOfDccNodes = "MAXIMUMINSTANCES";
            public const string ModuleManifestTypeName = "MODULEMANIFESTTYPENAME";
            public const string ModuleManifestAssemblyName = "MODULEMANIFESTASSEMBLYNAME";
            public const string ModuleManifestAssemblyPublicKeyToken = "MODULEMANIFESTASSEMBLYPUBLICKEYTOKEN";
            public const string DemoModePageLimit = "PAGELIMIT";

            /// <summary>
            /// A new array on each read; these four keys must exist in every non-DCC module block.
            /// </summary>
            public static IEnumerable<String> RequiredAttributes
            {
                get
                {
                    return new string[] { Name, ModuleManifestTypeName, ModuleManifestAssemblyName, ModuleManifestAssemblyPublicKeyToken };
                }
            }
        }

        private static class SpecialModuleNames
        {
            public const string Cluster = "DCC";

            /// <summary>
            /// Sanitizes the name value itself, so ' dcc ' also counts as special.
            /// </summary>
            public static bool IsSpecial(string moduleName)
            {
                return SanitizeKey_(moduleName) == Cluster;
            }
        }

        /// <summary>
        /// Keys read from the DCC block; MAXIMUMINSTANCES has the same spelling as the module-level
        /// key but is interpreted differently.
        /// </summary>
        private static class ApplicationAttributes
        {
            public const string MaxNumberOfDccNodes = "MAXIMUMINSTANCES";
            public const string AllowUndefinedModules = "ALLOWUNDEFINEDMODULES";
        }
    }

    /// <summary>
    /// Data-contract type holding one license per task type; ModuleLicenses is its only serialized
    /// member.
    /// </summary>
    [DataContract]
    public class WorkerLicense
    {
        public WorkerLicense()
            : this(new Dictionary<TaskType, ModuleLicense>())
        {
        }

        public WorkerLicense(IDictionary<TaskType, ModuleLicense> moduleLicenses)
        {
            // Copies the entries into a new dictionary, so later changes to the passed-in
            // dictionary do not reach this instance; a null argument throws from the Dictionary
            // constructor.
            ModuleLicenses = new Dictionary<TaskType, ModuleLicense>(moduleLicenses);
        }

        [DataMember]
        public Dictionary<TaskType, ModuleLicense> ModuleLicenses { get; set; }

        public override string ToString()
        {
            // The text form comes from DebugSerializer rather than a hand-written format.
            var serializer = new DebugSerializer();
            return serializer.Serialize(this);
        }
    }
}
