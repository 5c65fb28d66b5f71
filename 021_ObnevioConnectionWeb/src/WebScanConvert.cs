/*
 * Converts objects between the web access scanning types and the batch processor component model
 * in both directions, and maps web service errors to .NET exceptions. WebScanningResult carries
 * the outcome of an asynchronous web call. WebTrusteeInfoProvider answers questions about the
 * current user and their groups. It loads each set of data lazily through a short-lived web access
 * service and caches it. User attribute changes are buffered locally and sent only when Update is
 * called.
 */
using System;
using System.Collections.Generic;
using WebAccess = Obnevio.Connection.Web.WebAccess;
using BPComponentModel = Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.Connection.Web
{
    /// <summary>
    /// Each Convert overload is picked by its parameter type, so the same name serves both
    /// directions. Web-to-model entry conversion chains several of the overloads below.
    /// </summary>
    internal static class WebScanConvert
    {

        /// <summary>
        /// Only Id, Name and Path are carried over, so the entry type, fields, tags, template and
        /// volume are not part of this web entry.
        /// </summary>
        public static WebAccess.ScanningEntry Convert(BPComponentModel.EntryProperties properties)
        {
            return new WebAccess.ScanningEntry()
            {
                Id = properties.Id,
                Name = properties.Name,
                Path = properties.Path
            };
        }

        /// <summary>
        /// Builds one ScanningFieldValue per name in FieldNames, in that enumeration order. Each
        /// takes the value returned by the store's indexer for that name. Unlike the reverse
        /// direction, no string conversion is applied here.
        /// </summary>
        public static  WebAccess.ScanningFieldValue[] Convert( BPComponentModel.FieldValueStore fieldStore)
        {
            List<WebAccess.ScanningFieldValue> fieldValues = new List<WebAccess.ScanningFieldValue>();
            foreach (String fieldName in fieldStore.FieldNames)
            {
                WebAccess.ScanningFieldValue val = new WebAccess.ScanningFieldValue();
                val.FieldName = fieldName;
                val.FieldValue = fieldStore[fieldName];
                fieldValues.Add(val);
            }
            return fieldValues.ToArray();
        }

        /// <summary>
        /// An empty template is sent as Id -1. A non-empty template whose Id happens to be -1 is
        /// sent as 0, keeping -1 for empty templates only. For example, a non-empty Id of -1
        /// becomes 0, while Id 7 stays 7. DisplayName is not sent.
        /// </summary>
        public static WebAccess.ScanningTemplate Convert(BPComponentModel.TemplateProperties template)
        {
            WebAccess.ScanningTemplate scanningTemplate = new WebAccess.ScanningTemplate();
            scanningTemplate.Name = template.Name;
            if (template.IsEmptyTemplate)
                scanningTemplate.Id = -1;
            else
                scanningTemplate.Id = template.Id == -1 ? 0 : template.Id;
            return scanningTemplate;
        }

        /// <summary>
        /// Each tag name becomes a ScanningTagValue whose Comment is the store's value for that
        /// name.
        /// </summary>
        public static WebAccess.ScanningTagValue[] Convert(BPComponentModel.TagValueStore tagStore)
        {
            List<WebAccess.ScanningTagValue> tags = new List<WebAccess.ScanningTagValue>();
            foreach (string tagName in tagStore.TagNames)
            {
                WebAccess.ScanningTagValue tag = new WebAccess.ScanningTagValue();
                tag.Name = tagName;
                tag.Comment = tagStore[tagName];
                tags.Add(tag);
            }
            return tags.ToArray();
        }

        /// <summary>
        /// Each dictionary key becomes one trustee attribute, in the order the Keys collection
        /// enumerates them.
        /// </summary>
        public static WebAccess.ScanningTrusteeAttribute[] Convert(Dictionary<string, string> attributes)
        {
            List<WebAccess.ScanningTrusteeAttribute> retVal = new List<WebAccess.ScanningTrusteeAttribute>();
            foreach (string key in attributes.Keys)
            {
                WebAccess.ScanningTrusteeAttribute attr = new WebAccess.ScanningTrusteeAttribute();
                attr.Name = key;
                attr.Value = attributes[key];
                retVal.Add(attr);
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Builds the model entry from a web entry, delegating each part to the matching overload.
        /// The entry type is resolved first, so an unsupported type throws NotSupportedException
        /// before any object is created.
        /// </summary>
        public static BPComponentModel.EntryProperties Convert(WebAccess.ScanningEntry entry)
        {
            BPComponentModel.EntryProperties properties = null;
            BPComponentModel.EntryType entryType = Convert(entry.EntryType);
            // Document entries get DocumentProperties; Folder, the only other value the EntryType
            // overload accepts, gets FolderProperties.
            if (entryType == BPComponentModel.EntryType.Document)
                properties = new BPComponentModel.DocumentProperties();
            else
                properties = new BPComponentModel.FolderProperties();
            properties.EntryType = entryType;
            properties.FieldValues = Convert(entry.Fields);
            properties.TagValues = Convert(entry.Tags);
            properties.Volume = Convert(entry.Volume);
            properties.Template = Convert(entry.Template);


            // The field store is linked to the template only after both exist, so this must stay
            // after the FieldValues and Template assignments.
            properties.FieldValues.TemplateProperties = properties.Template;

            properties.Id = entry.Id;
            properties.Name = entry.Name;
            properties.Path = entry.Path;
            properties.IsMetadataReadOnly = entry.IsMetadataReadOnly;
            return properties;
        }

        /// <summary>
        /// A null tag array yields an empty store rather than null. Tags are stored by name in
        /// array order.
        /// </summary>
        public static BPComponentModel.TagValueStore Convert(WebAccess.ScanningTagValue[] tags)
        {
            BPComponentModel.TagValueStore retVal = new BPComponentModel.TagValueStore();
            if (tags != null)
            {
                foreach (WebAccess.ScanningTagValue tag in tags)
                {
                    retVal[tag.Name] = tag.Comment;
                }
            }
            return retVal;
        }

        /// <summary>
        /// A null template yields a default TemplateProperties. DisplayName falls back to Name when
        /// the service sends none.
        /// </summary>
        public static BPComponentModel.TemplateProperties Convert(WebAccess.ScanningTemplate template)
        {
            BPComponentModel.TemplateProperties retVal = new BPComponentModel.TemplateProperties();
            if (template != null)
            {
                retVal.Name = template.Name;
                retVal.Id = template.Id;
                retVal.DisplayName = template.DisplayName ?? template.Name;
            }
            return retVal;
        }

        /// <summary>
        /// A null volume yields a default VolumeProperties with no Id or Name set.
        /// </summary>
        public static BPComponentModel.VolumeProperties Convert(WebAccess.ScanningVolume volume)
        {
            BPComponentModel.VolumeProperties volumeProperties = new BPComponentModel.VolumeProperties();
            if (volume != null)
            {
                volumeProperties.Id = volume.Id;
                volumeProperties.Name = volume.Name;
            }
            return volumeProperties;
        }

        /// <summary>
        /// Turns web field values into a store whose non-null elements are all strings. A null
        /// array gives an empty store, and a null FieldValue is stored as null with no element
        /// conversion.
        /// </summary>
        public static BPComponentModel.FieldValueStore Convert(WebAccess.ScanningFieldValue[] fields)
        {
            BPComponentModel.FieldValueStore retVal = new BPComponentModel.FieldValueStore();
            if (fields != null)
            {
                foreach (WebAccess.ScanningFieldValue field in fields)
                {
                    // An empty value array is replaced by a one-element array holding null, so the
                    // field keeps a single empty slot instead of having no slots.
                    if (field.FieldValue != null && field.FieldValue.Length == 0)
                    {
                        retVal[field.FieldName] = new object[1];
                    }
                    else
                    {
                        retVal[field.FieldName] = field.FieldValue;
                    }
                    // Reads the value back from the store and treats it as object[]. Each non-null
                    // element is rewritten in place via GetValueAsString. For example, [DateTime,
                    // 5, null] becomes [the DateTimeToAscii text, "5", null].
                    if (retVal[field.FieldName] != null)
                    {
                        for (int i = 0; i < ((object[])retVal[field.FieldName]).Length; i++)
                        {
                            if (((object[])retVal[field.FieldName])[i] != null)
                            {
                                ((object[])retVal[field.FieldName])[i] = GetValueAsString(((object[])retVal[field.FieldName])[i]);
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only Document and Folder map across. Any other value throws NotSupportedException, which
        /// also aborts the entry conversion that calls this.
        /// </summary>
        public static BPComponentModel.EntryType Convert(WebAccess.ScanningEntryType entryType)
        {
            switch (entryType)
            {
                case Obnevio.Connection.Web.WebAccess.ScanningEntryType.Document:
                    return BatchProcessor.ComponentModel.EntryType.Document;
                case Obnevio.Connection.Web.WebAccess.ScanningEntryType.Folder:
                    return BatchProcessor.ComponentModel.EntryType.Folder;
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Each known web field type maps to the model type of the same name. Any unrecognised
        /// value becomes String instead of throwing.
        /// </summary>
        public static Obnevio.ComponentModel.FieldType Convert(WebAccess.ScanningFieldType scanningFieldType)
        {
            switch (scanningFieldType)
            {
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.String:
                    return Obnevio.ComponentModel.FieldType.String;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.Date:
                    return Obnevio.ComponentModel.FieldType.Date;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.Time:
                    return Obnevio.ComponentModel.FieldType.Time;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.DateTime:
                    return Obnevio.ComponentModel.FieldType.DateTime;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.List:
                    return Obnevio.ComponentModel.FieldType.List;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.Numeric:
                    return Obnevio.ComponentModel.FieldType.Numeric;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.Binary:
                    return Obnevio.ComponentModel.FieldType.Binary;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.Short:
                    return Obnevio.ComponentModel.FieldType.Short;
                case Obnevio.Connection.Web.WebAccess.ScanningFieldType.Long:
                    return Obnevio.ComponentModel.FieldType.Long;
                default:
                    return Obnevio.ComponentModel.FieldType.String;
            }
        }

        /// <summary>
        /// Only the first error in the array is converted and the rest are ignored. A null or empty
        /// array produces the default error from ER.
        /// </summary>
        public static Exception Convert(WebAccess.ScanningError[] errors)
        {
            if (errors == null || errors.Length == 0)
                return ER.NewException(ER.DefaultError);
            else
                return Convert(errors[0]);
        }

        /// <summary>
        /// A null error returns null, which ends the inner-error chain built by the recursion
        /// below.
        /// </summary>
        public static Exception Convert(WebAccess.ScanningError error)
        {
            if (error == null)
                return null;
            // A non-zero ErrorCode becomes a COMException carrying the message and that code. It
            // is wrapped in LFSOException when IsLFSOException recognises it.
            if (error.ErrorCode != 0)
            {
                System.Runtime.InteropServices.COMException val = new System.Runtime.InteropServices.COMException(error.Message, error.ErrorCode);

                if (BatchProcessor.LFSOException.IsLFSOException(val))
                {
                    return new BatchProcessor.LFSOException(val);
                }
                else
                {
                    return val;
                }
            }
            else return new InvalidOperationException(error.Message, Convert(error.InnerError));
        }

        /// <summary>
        /// Copies the Read, Create and Edit flags one by one and drops any other bits. For example,
        /// Read|Edit maps to Read|Edit, and no flags map to None.
        /// </summary>
        public static Obnevio.ComponentModel.FieldSecurity Convert(WebAccess.ScanningFieldSecurity scanningFieldSecurity)
        {
            Obnevio.ComponentModel.FieldSecurity retVal = Obnevio.ComponentModel.FieldSecurity.None;
            if ((scanningFieldSecurity & WebAccess.ScanningFieldSecurity.Read) == WebAccess.ScanningFieldSecurity.Read)
                retVal = retVal | Obnevio.ComponentModel.FieldSecurity.Read;

            if ((scanningFieldSecurity & WebAccess.ScanningFieldSecurity.Create) == WebAccess.ScanningFieldSecurity.Create)
                retVal = retVal | Obnevio.ComponentModel.FieldSecurity.Create;

            if ((scanningFieldSecurity & WebAccess.ScanningFieldSecurity.Edit) == WebAccess.ScanningFieldSecurity.Edit)
                retVal = retVal | Obnevio.ComponentModel.FieldSecurity.Edit;

            return retVal;
        }

        /// <summary>
        /// A null volume, or one marked as a folder volume template, is sent as a null volume.
        /// </summary>
        public static WebAccess.ScanningVolume Convert(BPComponentModel.VolumeProperties volumeProperties)
        {
            if(volumeProperties == null || volumeProperties.IsFolderVolumeTemplate)
                return null;
            return new WebAccess.ScanningVolume()
            {
                Name = volumeProperties.Name,
                Id = volumeProperties.Id
            };


        }

        /// <summary>
        /// DateTime values are formatted with DateTimeUtility.DateTimeToAscii; every other value
        /// uses its ToString. Callers pass only non-null values.
        /// </summary>
        private static string GetValueAsString(object fieldValue)
        {
            if (IsDateOrTimeField(fieldValue))
            {
                return Obnevio.DateTimeUtility.DateTimeToAscii((DateTime)fieldValue);
            }
            else
            {
                return fieldValue.ToString();
            }
        }

        /// <summary>
        /// Returns true for a DateTime, or for a non-empty Array whose first element is a DateTime.
        /// Null, empty arrays and any other value return false.
        /// </summary>
        private static bool IsDateOrTimeField(object tempValue)
        {
            if (tempValue != null)
            {
                if (tempValue is Array)
                {
                    Array tempArray = (tempValue as Array);
                    if (tempArray.Length > 0)
                    {
                        return tempArray.GetValue(0) is DateTime;
                    }
                }
                else
                {
                    return tempValue is DateTime;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Completion arguments for an asynchronous web call, holding the returned values as an object
    /// array alongside the error, cancel flag and user state.
    /// </summary>
    public class WebScanningResult : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        public WebScanningResult(object[] results, Exception exception, bool cancelled, Object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }


        /// <summary>
        /// Returns the first result, or null when there are no results at all.
        /// </summary>
        public object Result
        {
            get
            {
                if (results == null || results.Length == 0)
                    return null;
                return results[0];
            }
        }

        /// <summary>
        /// Returns -1 when no result array was supplied, which tells it apart from an empty array
        /// (0).
        /// </summary>
        public int ResultCount
        {
            get
            {
                if (results == null)
                    return -1;
                return results.Length;
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for a null array or an index outside 0..Length-1. A
        /// stored value that cannot be cast to Y throws on the cast.
        /// </summary>
        public Y GetResultAt<Y>(int index)
        {
            if (results == null || index < 0 || index >= results.Length)
                throw new ArgumentOutOfRangeException("index");
            return (Y)results[index];
        }

        /// <summary>
        /// A single shared instance for cancelled calls, with Cancelled true and no results. Its
        /// Result is null and its ResultCount is -1.
        /// </summary>
        public static WebScanningResult CancelledResult = new WebScanningResult(null, null, true, null);
    }

    internal class UserCancelledException : Exception
    {
        /// <summary>
        /// The message comes from the CancelledByUser resource.
        /// </summary>
        public UserCancelledException() : base(Resources.CancelledByUser)
        {

        }
    }

    internal class WebSecureString
    {
        public WebSecureString()
        {

        }
    }

    /// <summary>
    /// Each load opens a service from WebAccessServiceBase.Create and disposes it as soon as the
    /// call returns, so nothing stays open between calls.
    /// </summary>
    internal class WebTrusteeInfoProvider : BatchProcessor.ComponentModel.ITrusteeInfoProvider, IDisposable
    {
        /// <summary>
        /// Each flag is set only after its fetch succeeds, so a fetch that throws is retried on the
        /// next access.
        /// </summary>
        bool initializeGroups = false, initializeUser = false;
        List<string> groups = new List<string>();
        string userName;
        string repositoryName;
        Dictionary<string, string> userAttributes = new Dictionary<string, string>();
        Dictionary<string, Dictionary<string, string>> groupAttributes = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Holds values from SetAttribute until Update sends them to the service.
        /// </summary>
        Dictionary<string, string> pendingUserUpdates = new Dictionary<string, string>();
        private string url;


        public WebTrusteeInfoProvider(string url, string repository, string user)
        {
            this.url = url;
            this.repositoryName = repository;
            this.userName = user;
        }

        /// <summary>
        /// Fetches the group list for UserName on first use only. Later calls return the cached
        /// list, even if it was empty.
        /// </summary>
        private void InitializeGroups()
        {
            if (!initializeGroups)
            {
                using (IWebAccessService service = WebAccessServiceBase.Create())
                {
                    groups = service.RetrieveTrusteeGroups(this.UserName);
                }
                initializeGroups = true;
            }
        }

        /// <summary>
        /// Caches attributes per group name. The filters only apply to the first fetch of a group.
        /// For example, if GetGroupAttribute loads a group with no filters, a later
        /// GetGroupAttributes call with filters gets that cached result.
        /// </summary>
        private void InitializeGroup(string group, string[] filters)
        {
            if (!groupAttributes.ContainsKey(group))
            {
                using (IWebAccessService service = WebAccessServiceBase.Create())
                {
                    groupAttributes[group] = service.RetrieveTrusteeAttributes(group, filters);
                }
            }
        }

        /// <summary>
        /// Loads user attributes once, using the filters of the first call. Later calls return the
        /// cached dictionary whatever filters they pass.
        /// </summary>
        private void InitializeUser(string[] filters)
        {
            if (!initializeUser)
            {
                using (IWebAccessService service = WebAccessServiceBase.Create())
                {
                    userAttributes = service.RetrieveTrusteeAttributes(this.UserName, filters);
                }
                initializeUser = true;
            }

        }

        public IEnumerable<String> Groups
        {
            get
            {
                this.InitializeGroups();
                return groups;
            }
        }
        public string UserName
        {
            get
            {
                // A null or empty user name falls back to the process's Environment.UserName in
                // upper case. That value is stored, so later calls reuse it.
                if (String.IsNullOrEmpty(this.userName))
                {
                    this.userName = Environment.UserName.ToUpper();
                }
                return this.userName;
            }
            private set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    this.userName = value;
                }
            }
        }

        public string RepositoryName
        {
            get
            {
                return this.repositoryName;
            }
        }

        /// <summary>
        /// Looks for an exact key in pending updates, then in loaded attributes, then
        /// case-insensitively in each in the same order. It returns an empty string when nothing
        /// matches. It never triggers a load, so loaded values appear only after GetAttributes or
        /// Update.
        /// </summary>
        public string GetAttribute(string name)
        {
            if (pendingUserUpdates.ContainsKey(name))
            {
                return pendingUserUpdates[name];
            }
            else if (userAttributes.ContainsKey(name))
            {
                return userAttributes[name];
            }
            foreach (var attr in pendingUserUpdates)
            {
                if (attr.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return attr.Value;
                }
            }
            foreach (var attr in userAttributes)
            {
                if (attr.Key.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return attr.Value;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Only buffers the value. Nothing reaches the service until Update.
        /// </summary>
        public void SetAttribute(string name, string value)
        {
            pendingUserUpdates[name] = value;
        }

        public IDictionary<string, string> GetAttributes(string[] filters)
        {
            this.InitializeUser(filters);
            return this.userAttributes;
        }

        /// <summary>
        /// Loads the group with no filters if it is not cached yet. A missing attribute returns an
        /// empty string.
        /// </summary>
        public string GetGroupAttribute(string group, string attribute)
        {
            this.InitializeGroup(group, new string[0]);
            if (groupAttributes[group].ContainsKey(attribute))
            {
                return groupAttributes[group][attribute];
            }
            else
            {
                return String.Empty;
            }
        }

        public void SetGroupAttribute(string group, string attribute, string value)
        {
            throw new System.NotSupportedException();
        }

        public IDictionary<string, string> GetGroupAttributes(string group, string[] filters)
        {
            InitializeGroup(group, filters);
            return groupAttributes[group];
        }

        /// <summary>
        /// Sends all pending updates for UserName, then copies them into the cached user attributes
        /// and clears the buffer. If the service call throws, the pending values are kept and the
        /// cache is left unchanged.
        /// </summary>
        public void Update()
        {
            using (IWebAccessService service = WebAccessServiceBase.Create())
            {
                service.UpdateTrusteeAttributes(this.UserName, pendingUserUpdates);
            }
            foreach (string key in pendingUserUpdates.Keys)
            {
                this.userAttributes[key] = pendingUserUpdates[key];
            }
            pendingUserUpdates.Clear();
        }

        /// <summary>
        /// There is nothing to release, because each service is disposed right after its call.
        /// </summary>
        public void Dispose()
        {

        }
    }

}
