using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Obnevio
{
    /// <summary>
    /// Represents the client library's application license.
    /// </summary>
    public class LicenseManager
    {
        #region Constructors/Destructors

        private LicenseManager (ILicenseFile file)
        {
            this.licenseFile = file;
        }

        #endregion

        /// <summary>
        /// Initializes the License with the specified file and product Id.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="productId"></param>
        public static bool InitializeLicense (ILicenseFile file, int productId)
        {
            // Each call replaces the previous instance, even when no license matches, so an
            // earlier application license is dropped.
            instance = new LicenseManager(file);
            // Returns false when the file is null or no entry has the given product id.
            return instance.SetApplicationLicense(productId);
        }

        /// <summary>
        /// Gets whether or not the client library has been licensed.
        /// </summary>
        public static bool HasLicense => instance != null && instance.applicationLicense != null || evaluationLicense != null;

        /// <summary>
        /// Gets or sets the evaluation license.
        /// </summary>
        public static IApplicationLicense EvaluationLicense
        {
            get { return evaluationLicense; }
            set { evaluationLicense = value; }
        }

        /// <summary>
        /// Gets the License. If the EvaluationLicense is set and an application license
        /// is not available, the EvaluationLicense will be returned.
        /// </summary>
        public static IApplicationLicense License
        {
            get 
            {
                // An application license always takes precedence. The evaluation license is used
                // only when none was matched, and the result is null if neither is set.
                if (instance == null || instance.applicationLicense == null)
                    return evaluationLicense;
                
                return instance.applicationLicense;
            }
        }

        /// <summary>
        /// Gets whether this library is using the EvaluationLicense.
        /// </summary>
        public static bool IsEvaluationLicense =>
                    (instance == null || instance.applicationLicense == null) && evaluationLicense != null;

        /// <summary>
        /// Determines whether or not the licensee has the specified feature.
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public static bool HasFeature (String feature) => HasLicense && License.Features.Contains(feature);

        /// <summary>
        /// Gets the process count for the specified process name
        /// </summary>
        public static int GetProcessCount(string processName)
        {
            // Any failure while enumerating processes is reported as a count of 0.
            try
            {
                return Process.GetProcessesByName(processName).Length;
            }
            catch { return 0; }
        }

        #region Object Retrieval Methods
        /// <summary>
        /// Gets whether or not the runtime type of the specified object is licensed.
        /// </summary>
        /// <param name="value">Object whose type is checked.</param>
        /// <returns>
        /// Returns true if there is no license, null if the type has no
        /// LicenseFlagAttributes, otherwise whether any of its flags is licensed.
        /// </returns>
        public static bool? CheckIfObjectIsLicensed (object value)
        {
            // Rejects null before calling GetType, which would otherwise throw
            // NullReferenceException.
            if (value == null)
                throw ER.NewArgumentNullException("value");

            return CheckIfTypeIsLicensed(value.GetType(), false);
        }

        /// <summary>
        /// Checks the base of the specified value to determine if it is licensed.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="baseTypeToStartCheck"></param>
        /// <returns></returns>
        public static bool? CheckIfObjectIsLicensed(object value, Type baseTypeToStartCheck)
        {
            if (value == null)
                throw ER.NewArgumentNullException("value");

            Stack<Type> licenseCheckStack = new Stack<Type>();
            // A Type argument is walked as given, rather than as the runtime type of the Type
            // object itself.
            Type t = value is Type ? (Type)value : value.GetType();
            Type processedType = null;

            // get the heirarchy of the type and store it in the stack.
            // The last item on the stack will be the first item added
            // which should be the type itself. The first item on the
            // stack will be the base type of the hiearchy.
            while (t != null && t != typeof(object))
            {
                licenseCheckStack.Push(t);

                processedType = t;
                t = t.BaseType;

                // if we've reached the base type, add it then stop
                if (t == baseTypeToStartCheck)
                {
                    // The start type is pushed here because the loop condition would not run again
                    // for it.
                    licenseCheckStack.Push(t);
                    break;
                }
                // if we're not really moving up the hierarchy, stop
                else if (t == processedType)
                    break;
            }

            // check each item on the stack until a result is determined
            // going from the base type to the derived type
            while (licenseCheckStack.Count > 0)
            {
                // The first type with LicenseFlagAttributes decides the result; types without
                // flags return null and the check moves on to the next, more derived type.
                bool? result = CheckIfTypeIsLicensed(licenseCheckStack.Pop(), false);
                if (result.HasValue)
                    return result;
            }

            // None of the checked types carries a flag.
            return null;
        }

        #endregion

        #region Type Retrieval Methods

        /// <summary>
        /// Gets whether or not the type is licensed.
        /// </summary>
        /// <param name="type">Type to get the attributes from.</param>
        /// <param name="mustHaveAllFlags">Whether every flag must be licensed rather than any one.</param>
        /// <returns>
        /// Returns true if there is no license, null if the type has no
        /// LicenseFlagAttributes, otherwise whether its flags are licensed.
        /// </returns>
        public static bool? CheckIfTypeIsLicensed(Type type, bool mustHaveAllFlags)
        {
            // With no license of any kind, nothing is restricted.
            if (!HasLicense)
                return true;

            // true includes attributes inherited from base types.
            var attributes = AttributeHelper.GetAttributes<LicenseFlagAttribute>(type, true);
            if (attributes.Length == 0)
                return null;

            // Seeding with mustHaveAllFlags makes "all" start at true and fail on any missing
            // feature, and "any" start at false and pass on the first feature found.
            bool hasLicense = mustHaveAllFlags;
            foreach (LicenseFlagAttribute attribute in attributes)
            {
                if (mustHaveAllFlags)
                    hasLicense &= LicenseManager.License.Features.Contains(attribute.FeatureFlag);
                else
                    hasLicense |= LicenseManager.License.Features.Contains(attribute.FeatureFlag);
            }

            return hasLicense;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the Application Licence.
        /// </summary>
        private bool SetApplicationLicense (int applicationId)
        {
            if (licenseFile == null)
                return false;

            // The first entry with a matching ProductId wins, and later duplicates are ignored.
            foreach (IApplicationLicense license in licenseFile.Applications)
            {
                if (license.ProductId == applicationId)
                {
                    this.applicationLicense = license;
                    break;
                }
            }

            // Remains null when there is no match, which leaves HasLicense depending on the
            // evaluation license.
            return applicationLicense != null;
        }

        #endregion

        #region Fields

        private static LicenseManager instance = null;
        /// <summary>
        /// Static and independent of the instance, so it survives a later InitializeLicense call.
        /// </summary>
        private static IApplicationLicense evaluationLicense;

        private IApplicationLicense applicationLicense;
        private ILicenseFile licenseFile;

        #endregion

    }

    /// <summary>
    /// Attribute for assigning features to an entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LicenseFlagAttribute : Attribute
    {
        /// <summary>
        /// Sets the feature that is required.
        /// </summary>
        /// <param name="featureFlag"></param>
        public LicenseFlagAttribute (string featureFlag)
        {
            // The string is compared exactly against License.Features; no normalization is done.
            this.featureFlagRequired = featureFlag;
        }

        /// <summary>
        /// Gets the feature flag.
        /// </summary>
        public string FeatureFlag => featureFlagRequired;

        /// <summary>
        /// Returns the feature flag.
        /// </summary>
        /// <returns></returns>
        public override string ToString () => featureFlagRequired;

        #region Fields (1)

        string featureFlagRequired;

        #endregion Fields
    }
}
