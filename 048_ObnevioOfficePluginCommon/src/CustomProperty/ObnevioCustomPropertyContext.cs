/*
 * Supplies custom property definitions and values for a repository document through
 * ICustomPropertyContext. A property is either one of the built-in tokens, identified by a short
 * constant, or a template field, identified by "F_" plus the Base64 of the field name's UTF-16
 * bytes. Each definition carries a localized name and an invariant name, and
 * GetDefintionFromInvarabileName maps the invariant name back to a definition. Document metadata
 * and the entry row are fetched from the connector on first use and then cached for the life of
 * the instance, so later calls see the data from that first fetch. With no connector, the
 * definition lists come back empty and every value comes back as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.CustomProperty
{
    /// <summary>
    /// The custom property context that provides data for GetCustomProperty.
    /// </summary>
    internal class ObnevioCustomPropertyContext : ICustomPropertyContext
    {
        private IOPConnector connector;
        private CommonEntry doc;
        /// <summary>
        /// The entry row that GetValue fetches on its first call; it stays null until then.
        /// </summary>
        private CommonEntryItem entryItem;
        /// <summary>
        /// Metadata of doc, loaded by whichever of GetDefinitionsOfDocument or GetValue runs first
        /// and then shared by both.
        /// </summary>
        private CommonMetadataValue docMetadata;

        /// <summary>
        /// These are the definition ids of the built-in properties, and GetDefinition and GetValue
        /// switch on these exact values. None of them starts with "F_", so they cannot collide with
        /// field ids.
        /// </summary>
        public const string RepositoryPath = "lfcpRp";

        public const string RepositoryParentPath = "lfcpRpp";

        public const string WebAccessUrl = "lfcpUrl";

        public const string LastModifiedDate = "lfcpLmt";

        public const string Creator = "lfCrt";

        public const string EntryId = "lfId";

        public const string VersionNumber = "lfVerNum";

        public const string EntryName = "lfEntryName";

        public const string TemplateName = "lfTemplate";

        /// <summary>
        /// This order sets the order of the built-in definitions in GetDefinitionsOfDocument and
        /// GetAllDefinitions. Both methods skip WebAccessUrl unless RepositoryAdapter.IsWeb is
        /// true.
        /// </summary>
        public static readonly string[] SupportedTokens
            = { WebAccessUrl, RepositoryPath, RepositoryParentPath, LastModifiedDate, Creator, EntryId, VersionNumber, EntryName, TemplateName };

        /// <summary>
        /// doc must be non-null whenever connector is, because its Id is read for the metadata,
        /// entry and URL lookups.
        /// </summary>
        public ObnevioCustomPropertyContext(IOPConnector connector, CommonEntry doc)
        {
            this.connector = connector;
            this.doc = doc;
        }

        private CustomPropertyDefinition GetFieldDefinition(string fieldName, string fieldLocalizedName, string description)
        {
            // The invariant name is "Obnevio Field: " plus the raw field name, which is the prefix
            // that GetDefintionFromInvarabileName strips to find the field again.
            return new CustomPropertyDefinition(FieldNameToDefinitionId(fieldName), fieldLocalizedName,
                    "Obnevio Field: " + fieldName, description);
        }

        /// <summary>
        /// Reverses FieldNameToDefinitionId. An id without the "F_" prefix returns false. A prefix
        /// followed by text that is not valid Base64 makes Convert.FromBase64String throw a
        /// FormatException.
        /// </summary>
        private static bool TryDefinitionIdToFieldName(string defId, out string fieldName)
        {
            if (!defId.StartsWith("F_"))
            {
                fieldName = null;
                return false;
            }

            string b64Str = defId.Substring("F_".Length);
            fieldName = Encoding.Unicode.GetString(Convert.FromBase64String(b64Str));
            return true;
        }

        /// <summary>
        /// For example, field name "A" becomes the UTF-16 bytes 41 00, which is "QQA=" in Base64,
        /// so the id is "F_QQA=".
        /// </summary>
        private static string FieldNameToDefinitionId(string fieldName)
        {
            return "F_" + Convert.ToBase64String(Encoding.Unicode.GetBytes(fieldName));
        }

        /// <summary>
        /// List definitions of properties of the document.
        /// </summary>
        /// <returns>A enumerable list containing all the properties of the document.</returns>
        public IEnumerable<CustomPropertyDefinition> GetDefinitionsOfDocument()
        {
            List<CustomPropertyDefinition> result = new List<CustomPropertyDefinition>();
            if (connector != null)
            {
                foreach (string token in SupportedTokens)
                {
                    if (connector.RepositoryAdapter.IsWeb || token != WebAccessUrl)
                        result.Add(GetDefinition(token));
                }

                // Because the metadata is cached, a second call reuses it without another
                // connector request.
                if (docMetadata == null)
                    docMetadata = connector.GetEntryMetadata(doc.Id);

                // Only fields that have values on this document are listed. A field whose name no
                // longer resolves through GetFieldsByName is skipped without error.
                if (docMetadata.FieldValues != null)
                {
                    foreach (string fieldName in docMetadata.FieldValues.Keys)
                    {
                        CommonField field = connector.GetFieldsByName(fieldName).FirstOrDefault();
                        if (field != null)
                            result.Add(GetFieldDefinition(fieldName, field.DisplayName, Resource.Properties.Resources.CustomProperty_Field_Description));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps an invariant name, as set by GetDefinition or GetFieldDefinition, back to a
        /// definition. A null or unknown name returns null instead of throwing.
        /// </summary>
        public CustomPropertyDefinition GetDefintionFromInvarabileName(string name)
        {
            if (name == null)
                return null;
            CustomPropertyDefinition definition = null;
            if (name.StartsWith("Obnevio Field: "))
            {
                // Any exception from the field lookup is swallowed and the switch below is tried
                // instead. No case there starts with the field prefix, so in that situation the
                // result is null.
                try
                {
                    string fieldName = name.Substring("Obnevio Field: ".Length);
                    CommonField field = connector.GetFieldsByName(fieldName).FirstOrDefault();
                    if (field != null)
                    {
                        definition = GetFieldDefinition(fieldName, field.DisplayName, Resource.Properties.Resources.CustomProperty_Field_Description);
                    }
                }
                catch
                {
                    // Do nothing, continue.
                }
            }

            if (definition == null)
            {
                // These strings must match the invariant names given in GetDefinition, or a round
                // trip through the invariant name returns null.
                switch (name)
                {
                    case "Obnevio Repository Path":
                        definition = GetDefinition(RepositoryPath);
                        break;
                    case "Obnevio Parent Path":
                        definition = GetDefinition(RepositoryParentPath);
                        break;
                    case "Obnevio Web Access Url":
                        definition = GetDefinition(WebAccessUrl);
                        break;
                    case "Obnevio Last Modified Time":
                        definition = GetDefinition(LastModifiedDate);
                        break;
                    case "Obnevio Creator":
                        definition = GetDefinition(Creator);
                        break;
                    case "Obnevio EntryId":
                        definition = GetDefinition(EntryId);
                        break;
                    case "Obnevio Version Number":
                        definition = GetDefinition(VersionNumber);
                        break;
                    case "Obnevio Entry Name":
                        definition = GetDefinition(EntryName);
                        break;
                    case "Obnevio Template Name":
                        definition = GetDefinition(TemplateName);
                        break;
                }
            }
            return definition;
        }

        /// <summary>
        /// List definitions of all supported property.
        /// </summary>
        /// <param name="builtInOnly">Only returns definitions of built-in properties.</param>
        /// <returns>All supported property definitions.</returns>
        public IEnumerable<CustomPropertyDefinition> GetAllDefinitions(bool builtInOnly)
        {
            // Unlike GetDefinitionsOfDocument, the field definitions here cover every field the
            // connector returns, not just those with values on this document. builtInOnly leaves
            // them out.
            List<CustomPropertyDefinition> result = new List<CustomPropertyDefinition>();
            if (connector != null)
            {
                foreach (string token in SupportedTokens)
                {
                    if (connector.RepositoryAdapter.IsWeb || token != WebAccessUrl)
                        result.Add(GetDefinition(token));
                }
                if (!builtInOnly)
                {
                    ICollection<CommonField> docFields = connector.GetFields();
                    foreach (CommonField field in docFields)
                    {
                        result.Add(GetFieldDefinition(field.Name, field.DisplayName, Resource.Properties.Resources.CustomProperty_Field_Description));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// List definitions of all supported property.
        /// </summary>
        /// <param name="definitionId">Get a special definition by its ID.</param>
        /// <returns>The desired property definition.</returns>
        public CustomPropertyDefinition GetDefinition(string definitionId)
        {
            // A built-in id returns a new definition without using the connector. Any other id is
            // treated as a field id, which needs a non-null connector.
            switch (definitionId)
            {
                case RepositoryPath:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_RepositoryPath,
                        "Obnevio Repository Path", Resource.Properties.Resources.CustomProperty_RepositoryPath_Description);
                case RepositoryParentPath:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_RepositoryParent,
                        "Obnevio Parent Path", Resource.Properties.Resources.CustomProperty_RepositoryParent_Description);
                case WebAccessUrl:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_WAUrl,
                        "Obnevio Web Access Url", Resource.Properties.Resources.CustomProperty_WAUrl_Description);
                case LastModifiedDate:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_LastModifiedTime,
                        "Obnevio Last Modified Time", Resource.Properties.Resources.CustomProperty_LastModifiedTime_Description);
                case Creator:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_Creator,
                        "Obnevio Creator", Resource.Properties.Resources.CustomProperty_Creator_Description);
                case EntryId:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_EntryId,
                        "Obnevio EntryId", Resource.Properties.Resources.CustomProperty_EntryId_Description);
                case VersionNumber:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_VersionNumber,
                        "Obnevio Version Number", Resource.Properties.Resources.CustomProperty_VersionNumber_Description);
                case EntryName:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_EntryName,
                        "Obnevio Entry Name", Resource.Properties.Resources.CustomProperty_EntryName_Description);
                case TemplateName:
                    return new CustomPropertyDefinition(definitionId, Resource.Properties.Resources.CustomProperty_TemplateName,
                        "Obnevio Template Name", Resource.Properties.Resources.CustomProperty_Template_Description);
                default:
                    string fieldName;
                    // A null or empty id, an id that is not a field id, or a field id whose field
                    // is not found breaks out of the switch and reaches the exception below.
                    if (!string.IsNullOrEmpty(definitionId) && TryDefinitionIdToFieldName(definitionId, out fieldName))
                    {
                        CommonField field = connector.GetFieldsByName(fieldName).FirstOrDefault();
                        if (field != null)
                            return GetFieldDefinition(fieldName, field.DisplayName, Resource.Properties.Resources.CustomProperty_Field_Description);
                    }
                    break;

            }

            throw new Exception(Resource.Properties.Resources.CustomProperty_Error_NotFound);
        }

        /// <summary>
        /// Gets value of the property by ID.
        /// </summary>
        /// <param name="definitionId">The ID of the property.</param>
        /// <param name="options">Additional options of how value should be retrieved.</param>
        /// <returns>The value of property.</returns>
        public string GetValue(string definitionId, CustomPropertyValueOptions options)
        {
            // With no connector, every id yields an empty string.
            if (connector != null)
            {
                if (entryItem == null)
                {
                    // The row is requested once, with the built-in columns the switch below reads
                    // plus one column per metadata field.
                    List<string> columns = new List<string>();
                    columns.AddRange(new string[] { "N", "I", "B", "H", "L", "T", "XL", "XV" });
                    if (docMetadata == null)
                        docMetadata = connector.GetEntryMetadata(doc.Id);

                    if (docMetadata.FieldValues != null)
                        columns.AddRange(from r in docMetadata.FieldValues.Keys
                                         select "F_" + r);

                    entryItem = connector.GetSingleEntry(doc.Id, columns.ToArray());
                }

                switch (definitionId)
                {
                    case RepositoryPath:
                        {
                            // For example, an empty parent path becomes "\" and "\Folder" becomes
                            // "\Folder\". With entry name "Doc", the result is the repository
                            // display name followed by "\Folder\Doc".
                            string parentPath = entryItem.GetColumnAsString("H");
                            if (string.IsNullOrEmpty(parentPath))
                                parentPath = "\\";
                            if (!parentPath.EndsWith("\\"))
                                parentPath += "\\";
                            return connector.RepositoryAdapter.DisplayName + parentPath + entryItem.GetColumnAsString("N");
                        }
                    case RepositoryParentPath:
                        // Unlike RepositoryPath, no separator is added here, so the parent column
                        // is appended exactly as returned.
                        return connector.RepositoryAdapter.DisplayName + entryItem.GetColumnAsString("H");
                    case WebAccessUrl:
                        {
                            // Builds the web server address + "index.aspx?db=" + repository name +
                            // "#id=" + entry id. The id comes from doc, not from the fetched row.
                            StringBuilder url = new StringBuilder(64);
                            url.Append(connector.RepositoryAdapter.GetWebServer());
                            url.Append("index.aspx");
                            url.Append("?");
                            url.Append("db=");
                            url.Append(connector.RepositoryAdapter.Name);
                            url.Append("#id=");
                            url.Append(doc.Id);
                            return url.ToString();
                        }
                    case LastModifiedDate:
                        {
                            DateTime date = DateTime.Now;

                            // The LastModifiedNow flag substitutes the current date for the stored
                            // one. Otherwise the L column is cast to DateTime, which throws if it
                            // holds null or another type. Either date is formatted with the
                            // current culture's short date pattern.
                            if ((options & CustomPropertyValueOptions.LastModifiedNow) != CustomPropertyValueOptions.LastModifiedNow)
                            {
                                date = (DateTime)entryItem.GetColumnAsObject("L");
                            }
                            return date.ToShortDateString();
                        }
                    case Creator:
                        return entryItem.GetColumnAsString("B");
                    case EntryId:
                        return entryItem.GetColumnAsString("I");
                    case VersionNumber:
                        {
                            // No version label and no version control gives "". Version control
                            // with no label gives "1", even with UseNextVersion. A label of "3"
                            // gives "3", or "4" with UseNextVersion. A non-numeric label with
                            // UseNextVersion gives an empty string.
                            bool isVer = Convert.ToBoolean(entryItem.GetColumnAsObject("XV"));
                            object sVer = entryItem.GetColumnAsObject("XL");
                            string sV = sVer == null ? string.Empty : sVer.ToString();
                            if (string.IsNullOrEmpty(sV))
                            {
                                //version control is not enabled,return empty string
                                if (!isVer)
                                {
                                    return "";
                                }
                                else
                                {
                                    //version control is enabled but no versions created
                                    return "1";
                                }
                            }

                            int v;
                            if ((options & CustomPropertyValueOptions.UseNextVersion) == CustomPropertyValueOptions.UseNextVersion)
                            {
                                if (!int.TryParse(sV, out v))
                                    return string.Empty;
                                v = v + 1;
                                return v.ToString();
                            }
                            return sV;
                        }
                    case EntryName:
                        return entryItem.GetColumnAsString("N");
                    case TemplateName:
                        {
                            // A non-empty template name is replaced by the display name of the
                            // template the connector finds under that name. An empty or null name
                            // is returned as is.
                            string templateName = entryItem.GetColumnAsString("T");
                            if (!string.IsNullOrEmpty(templateName))
                            {
                                return connector.GetTemplateByName(templateName).DisplayName;
                            }
                            return templateName;
                        }
                    default:
                        string fieldName;
                        // A decoded field id reads the matching "F_" column. Ids that are neither
                        // built-in nor field ids fall through to the empty string.
                        if (!string.IsNullOrEmpty(definitionId) && TryDefinitionIdToFieldName(definitionId, out fieldName))
                        {
                            return entryItem.GetColumnAsString("F_" + fieldName);
                        }
                        else
                            break;
                }
            }
            return string.Empty;
        }
    }
}
