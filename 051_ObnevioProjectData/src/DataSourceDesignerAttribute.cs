/*
 * Describes, as class metadata, how a data source's location page is laid out: whether
 * authentication is needed, the kind of location, which server, database and instance fields show,
 * and the heading, instruction, label and tooltip texts. The text properties store what was
 * assigned and translate it on every read through GetString, which looks the stored text up as a
 * resource key in SR unless LocalizeText is false. Visibility flags, the instance default value
 * and the other-options dialog name are returned exactly as stored.
 */
using System;

namespace Obnevio.Project.Data

{
    /// <summary>
    /// A class can carry only one designer description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DataSourceDesignerAttribute : Attribute
    {
        private bool requiresAuthentication;
        private LocationType locationType;
        private string otherOptionsDialogType;
        private bool instanceLocationVisible;
        private string instanceDefaultValue;
        private bool instanceReadOnlyUntilDoubleClick;
        /// <summary>
        /// Server and database fields show unless a user of the attribute turns them off.
        /// </summary>
        private bool serverLocationVisible = true;
        private bool databaseLocationVisible = true;

        /// <summary>
        /// Backs LocalizeText and is read only by the base GetString, so a subclass that overrides
        /// GetString can bypass it.
        /// </summary>
        private bool localizeNames = true;
        /// <summary>
        /// The text fields start empty, and GetString returns an empty value without a resource
        /// lookup, so unset texts read back as empty strings.
        /// </summary>
        private string wizardPageHeading = string.Empty;
        private string wizardPageHeadingText = string.Empty;
        private string locationInstructionText = string.Empty;
        private string serverLocationTooltip = string.Empty;
        private string databaseLocationTooltip = string.Empty;
        private string instanceLocationTooltip = string.Empty;
        private string serverLocationLabel = string.Empty;
        private string databaseLocationLabel = string.Empty;
        private string instanceLocationLabel = string.Empty;

        public DataSourceDesignerAttribute(bool requiresAuthentication, LocationType locationType)
        {
            this.requiresAuthentication = requiresAuthentication;
            this.locationType = locationType;
            // Only ServerDatabaseInstance shows the instance field by default. Attribute named
            // arguments are applied after this constructor runs, so InstanceLocationVisible =
            // false in a usage still overrides this value.
            instanceLocationVisible = locationType == LocationType.ServerDatabaseInstance;
        }

        public bool RequiresAuthentication
        {
            get { return requiresAuthentication; }
        }
        public LocationType LocationType
        {
            get { return locationType; }
        }
        /// <summary>
        /// Stored as a plain string and never translated.
        /// </summary>
        public string OtherOptionsDialog
        {
            get { return otherOptionsDialogType; }
            set { otherOptionsDialogType = value; }
        }
        public bool ServerLocationVisible
        {
            get { return serverLocationVisible; }
            set { serverLocationVisible = value; }
        }
        public bool DatabaseLocationVisible
        {
            get { return databaseLocationVisible; }
            set { databaseLocationVisible = value; }
        }

        public bool InstanceLocationVisible
        {
            get { return instanceLocationVisible; }
            set { instanceLocationVisible = value; }
        }
        /// <summary>
        /// Example: with WizardPageHeading = "X" and LocalizeText true, the getter calls
        /// SR.GetString("X"). If the resources have no "X" entry, the result is null and "X" itself
        /// is returned.
        /// </summary>
        public string WizardPageHeading
        {
            get { return GetString(wizardPageHeading); }
            set { wizardPageHeading = value; }
        }
        public string WizardPageHeadingText
        {
            get { return GetString(wizardPageHeadingText); }
            set { wizardPageHeadingText = value; }
        }
        public string LocationInstructionText
        {
            get { return GetString(locationInstructionText); }
            set { locationInstructionText = value; }
        }
        public string DatabaseLocationLabel
        {
            get { return GetString(databaseLocationLabel); }
            set { databaseLocationLabel = value; }
        }
        public string InstanceLocationLabel
        {
            get { return GetString(instanceLocationLabel); }
            set { instanceLocationLabel = value; }
        }

        /// <summary>
        /// Not routed through GetString. It stays null until it is set.
        /// </summary>
        public string InstanceDefaultValue
        {
            get { return instanceDefaultValue; }
            set { instanceDefaultValue = value; }
        }

        public bool InstanceReadOnlyUntilDoubleClick
        {
            get { return instanceReadOnlyUntilDoubleClick; }
            set { instanceReadOnlyUntilDoubleClick = value; }
        }

        public string ServerLocationLabel
        {
            get { return GetString(serverLocationLabel); }
            set { serverLocationLabel = value; }
        }

        public string DatabaseLocationTooltip
        {
            get { return GetString(databaseLocationTooltip); }
            set { databaseLocationTooltip = value; }
        }

        public string ServerLocationTooltip
        {
            get { return GetString(serverLocationTooltip); }
            set { serverLocationTooltip = value; }
        }

        public string InstanceLocationTooltip
        {
            get { return GetString(instanceLocationTooltip); }
            set { instanceLocationTooltip = value; }
        }

        public bool LocalizeText
        {
            get { return localizeNames; }
            set { localizeNames = value; }
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Otherwise the value is used as a resource key
        /// when localization is on, and the key itself is returned if no resource matches.
        /// </summary>
        protected virtual string GetString(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                if (localizeNames)
                {
                    string result = SR.GetString(value);
                    return (result == null) ? value : result;
                }
                return value;
            }
            return value;
        }
    }
}
