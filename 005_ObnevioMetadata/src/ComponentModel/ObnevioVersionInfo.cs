using Obnevio.Metadata.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Represents the Obnevio version changes.
    /// </summary>
    [Flags]
    public enum ObnevioVersionChanges //published enum
    {
        /// <summary>
        /// No change.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Has fields change.
        /// </summary>
        Fields = 0x1,
        /// <summary>
        /// Has templates change.
        /// </summary>
        Templates = 0x2,
        /// <summary>
        /// Has electronic file change.
        /// </summary>
        ElectFile = 0x4,
        /// <summary>
        /// Has page change.
        /// </summary>
        Page = 0x8,
        /// <summary>
        /// Has text change.
        /// </summary>
        Text = 0x10,
        /// <summary>
        /// Has image change.
        /// </summary>
        Image = 0x20,
        /// <summary>
        /// Has annotation change.
        /// </summary>
        Annotation = 0x40,
        // Names the Office connector uses.
        Field = Fields,
        Template = Templates,
        BinaryData = ElectFile,
        ImagePage = Image,
        TextPage = Text,
    } //ObnevioVersionChanges

    /// <summary>
    /// Represents the Obnevio version detailed information.
    /// </summary>
    public sealed class ObnevioVersionInfo : ObnevioItem //published class
    {
        /// <summary>
        /// Gets or sets the version comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the version labels.
        /// </summary>
        public string[] Labels
        {
            get
            {
                return labels;
            }
            set
            {
                // Resets the cache so the next GetLabelString rebuilds it. null is stored as
                // given.
                labels = value;
                labelCombined = false;
            }
        }

        /// <summary>
        /// Gets or sets the version signatures.
        /// </summary>
        public string[] Signatures
        {
            get
            {
                return this.sigs;
            }
            set
            {
                this.sigCombined = false;
                // null becomes an empty array, and null or empty entries are dropped, so ["a", "",
                // null] is stored as ["a"].
                if (value == null)
                {
                    this.sigs = new string[0];
                    return;
                }

                var trimmedSigs = new List<string>();
                foreach (var sig in value)
                {
                    if (!string.IsNullOrEmpty(sig))
                    {
                        trimmedSigs.Add(sig);
                    }
                }
                // This setter resets sigCombined, so the next GetSignatureString rebuilds it.
                this.sigs = trimmedSigs.ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the version number.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the name of the creator.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the SID of the creator (which is the Account Sid in DB).
        /// </summary>
        public string CreatorSID { get; set; }

        /// <summary>
        /// Gets or sets the creation date time of the version.
        /// </summary>
        public DateTime CreationDateTime { get; set; }

        /// <summary>
        /// Gets or sets the changes.
        /// </summary>
        public ObnevioVersionChanges Changes { get; set; }

        /// <summary>
        /// Gets or sets the electronic document extension.
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this version is marked deleted in DB.
        /// </summary>
        public bool Deleted { get; set; }

        string labelString = string.Empty;
        string sigString = string.Empty;
        string changesString = string.Empty;
        string[] labels = new string[0];
        string[] sigs = new string[0];

        /// <summary>
        /// Initializes a new instance of the ObnevioVersionInfo class.
        /// </summary>
        public ObnevioVersionInfo()
        {
        }

        /// <summary>
        /// Gets an array of labels from string.
        /// </summary>
        /// <param name="labelString">All labels in one string seperated by ';'.</param>
        /// <returns>An array of labels.</returns>
        public static string[] GetLabelsFromString(string labelString)
        {
            if (labelString == null)
            {
                return new string[0];
            }
            // Labels are lowercased and then de-duplicated, and empty parts are dropped. "A;;a;B"
            // gives ["a","b"].
            string[] allLabels = labelString.ToLowerInvariant().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return allLabels.Distinct().ToArray();
        }

        /// <summary>
        /// Gets a string that contains all labels.
        /// </summary>
        /// <returns>A string that contains all labels.</returns>
        public string GetLabelString()
        {
            // Cached until the Labels setter runs again. Changing elements of the array in place
            // does not reset the cache.
            if (this.labelCombined)
            {
                return this.labelString;
            }
            // A null Labels is not cached, so it is checked again on every call.
            if (this.Labels == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Join(";", this.Labels));
            this.labelString = sb.ToString();
            this.labelCombined = true;
            return this.labelString;
        }

        /// <summary>
        /// Gets the creation date string.
        /// </summary>
        /// <returns>The creation date string.</returns>
        public string GetCreationDateString()
        {
            return ObnevioCalendar.CurrentLfCalendar.GetDateTimeAsString(this.CreationDateTime);
        }

        /// <summary>
        /// Gets the version change string.
        /// </summary>
        /// <returns>The version change string.</returns>
        public string GetChangesString()
        {
            // The text is built once and kept; setting Changes afterwards does not rebuild it.
            if (this.changesFormated)
            {
                return this.changesString;
            }
            StringBuilder sb = new StringBuilder();

            // Pages comes first and needs no comma before it. Image has no text. Templates and
            // Fields share one Metadata entry, so it appears once even when both are set.
            if (HasAllChange(ObnevioVersionChanges.Page))
            {
                sb.Append(Resources.Metadata_Version_Changes_Pages);
            }
            if (HasAllChange(ObnevioVersionChanges.ElectFile))
            {
                AddChangeString(sb, Resources.Metadata_Version_Changes_Edoc);
            }
            if (HasAllChange(ObnevioVersionChanges.Text))
            {
                AddChangeString(sb, Resources.Metadata_Version_Changes_Text);
            }
            if (HasAllChange(ObnevioVersionChanges.Templates) || HasAllChange(ObnevioVersionChanges.Fields))
            {
                AddChangeString(sb, Resources.Metadata_Version_Changes_Metadata);
            }
            if (HasAllChange(ObnevioVersionChanges.Annotation))
            {
                AddChangeString(sb, Resources.Metadata_Version_Changes_Annots);
            }
            this.changesString = sb.ToString();
            this.changesFormated = true;
            return this.changesString;
        }

        /// <summary>
        /// Gets the signature string.
        /// </summary>
        /// <returns>The signature string.</returns>
        public string GetSignatureString()
        {
            if (this.sigCombined)
            {
                return this.sigString;
            }
            if (this.Signatures == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.Append(string.Join(";", this.Signatures));
            this.sigString = sb.ToString();
            this.sigCombined = true;
            return this.sigString;
        }

        /// <summary>
        /// Gets a value indicating whether this version has signatures.
        /// </summary>
        /// <returns>Returns true if this version has signatures. Otherwise false.</returns>
        public bool HasSignatures()
        {
            return this.Signatures != null && this.Signatures.Length != 0;
        }

        private bool labelCombined;
        private bool sigCombined;
        private bool changesFormated;

        private bool HasAllChange(ObnevioVersionChanges change)
        {
            return (this.Changes & change) == change;
        }

        private void AddChangeString(StringBuilder sb, string changeString)
        {
            // A comma goes before every part except the first, giving for example "Pages,Text".
            if (sb.Length > 0)
            {
                sb.Append(",");
            }
            sb.Append(changeString);
        }
    } //ObnevioVersionInfo
} //Obnevio.Metadata.Component.Model
