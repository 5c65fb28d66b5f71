/*
 * Answers repository questions (volumes, templates, tags, entries, folders) by calling a web
 * access service; each call opens its own IWebAccessService from WebAccessServiceBase.Create and
 * disposes it right after. UpdateVolume and UpdateTemplate match a local object with the server by
 * id first and then by name, and write any server-side difference back into the caller's object.
 * RetrieveFullTemplate loads a template with its form-field list values and parent links, then
 * caches it in a project data store. UpdateFormFields relies on those parent links to report which
 * fields depend on a changed field. Building an instance installs a process-wide calendar if none
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.LFSO92;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Connection.Web.FolderBrowser;

namespace Obnevio.Connection.Web
{
    partial class WebRepositoryInfo : IRepositoryInfoProvider, IDisposable, IConnectionProgress
    {
        /// <summary>
        /// Connection settings given at construction; only RepositoryName reads them.
        /// </summary>
        WebConnectionInfo wci;


        /// <summary>
        /// The calendar is only created when LfCalendar.CurrentLfCalendar is still null, so a
        /// calendar already installed elsewhere in the process is kept.
        /// </summary>
        public WebRepositoryInfo(WebConnectionInfo wci)
        {
            this.wci = wci;
            if (this.Calendar == null)
                this.Calendar = new Lfso90Calendar();
        }

        IFieldFactory fieldFactory;
        /// <summary>
        /// A default factory is created lazily on the first get; assigning null makes the next get
        /// create a new default.
        /// </summary>
        public IFieldFactory FieldFactory
        {
            get
            {
                if (this.fieldFactory == null)
                    this.fieldFactory = ConnectionManager.CreateDefaultVersionFieldFactory();
                return this.fieldFactory;
            }
            set
            {
                this.fieldFactory = value;
            }
        }

        #region volumes

        /// <summary>
        /// Each read of this property makes a new service call, so enumerating it twice queries the
        /// server twice.
        /// </summary>
        public IEnumerable<VolumeProperties> Volumes
        {
            get
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    return s.RetrieveWriteableVolumes();
                }
            }
        }


        /// <summary>
        /// Example: a local volume with Id 5 named "A", where the server's volume 5 is named "B",
        /// comes back renamed to "B" with NameUpdated. A volume with Id -1, or whose id lookup
        /// fails or finds nothing, is then looked up by name; a match with a different id gets that
        /// id and IDUpdated.
        /// </summary>
        public UpdateResult<VolumeProperties> UpdateVolume(VolumeProperties volume)
        {
            // Keeps the id lookup's exception; a later failure in the name lookup only fills this
            // if the id lookup did not throw (see the catch below).
            Exception idEx = null;
            UpdateResults results = UpdateResults.None;
            UpdateProperties props = UpdateProperties.None;
            VolumeProperties testVol = null;
            // An Id of -1 marks a volume with no known id, so only the name lookup is attempted.
            if (volume.Id != -1)
            {
                try
                {
                    using (IWebAccessService s = WebAccessServiceBase.Create())
                    {
                        testVol = s.GetVolumeById(volume.Id);
                    }
                    if (testVol != null && testVol.Id == volume.Id)
                    {
                        if (testVol.Name == volume.Name)
                            return new UpdateResult<VolumeProperties>(volume, results, props);
                        else
                        {
                            // The caller's object is changed in place and returned inside the
                            // result.
                            volume.Name = testVol.Name;
                            results |= UpdateResults.NameUpdated;
                            return new UpdateResult<VolumeProperties>(volume, results, props);
                        }
                    }
                }
                catch (Exception ex)
                {
                    idEx = ex;
                }
            }

            // After a failed id match, the name lookup may replace testVol; if it throws, testVol
            // keeps the value from the id lookup.
            try
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    testVol = s.GetVolumeByName(volume.Name);
                }
                if (testVol != null && testVol.Name == volume.Name)
                {
                    if (testVol.Id == volume.Id)
                        return new UpdateResult<VolumeProperties>(volume, results, props);
                    else
                    {
                        volume.Id = testVol.Id;
                        results |= UpdateResults.IDUpdated;
                        return new UpdateResult<VolumeProperties>(volume, results, props);
                    }
                }
            }
            catch (Exception ex)
            {
                if (idEx == null)
                    idEx = ex;
            }

            // Only a null testVol counts as NoMatch. A non-null testVol that matched neither way
            // yields a failed result carrying idEx, which may be null if nothing threw.
            if (testVol == null)
            {
                results |= UpdateResults.NoMatch;
                return new UpdateResult<VolumeProperties>(volume, results, props);
            }
            else
                return new UpdateResult<VolumeProperties>(volume, idEx);
        }

        #endregion

        #region templates

        public IEnumerable<TemplateProperties> Templates
        {

            get
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    return s.RetrieveAllTemplates();
                }
            }
        }

        /// <summary>
        /// Uses the same id-then-name matching as UpdateVolume, with the same NameUpdated,
        /// IDUpdated and NoMatch outcomes and the same precedence for the id lookup's exception.
        /// </summary>
        public UpdateResult<TemplateProperties> UpdateTemplate(TemplateProperties template)
        {
            Exception idEx = null;
            UpdateResults results = UpdateResults.None;
            UpdateProperties props = UpdateProperties.None;
            TemplateProperties testTemplate = null;
            if (template.Id != -1)
            {
                try
                {
                    using (IWebAccessService s = WebAccessServiceBase.Create())
                    {
                        testTemplate = s.GetTemplateById(template.Id);
                    }
                    if (testTemplate != null && testTemplate.Id == template.Id)
                    {
                        if (testTemplate.Name == template.Name)
                            return new UpdateResult<TemplateProperties>(template, results, props);
                        else
                        {
                            template.Name = testTemplate.Name;
                            results |= UpdateResults.NameUpdated;
                            return new UpdateResult<TemplateProperties>(template, results, props);
                        }
                    }
                }
                catch (Exception ex)
                {
                    idEx = ex;
                }
            }

            try
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    testTemplate = s.GetTemplateByName(template.Name);
                }
                if (testTemplate != null && testTemplate.Name == template.Name)
                {
                    if (testTemplate.Id == template.Id)
                        return new UpdateResult<TemplateProperties>(template, results, props);
                    else
                    {
                        template.Id = testTemplate.Id;
                        results |= UpdateResults.IDUpdated;
                        return new UpdateResult<TemplateProperties>(template, results, props);
                    }
                }
            }
            catch (Exception ex)
            {
                if (idEx == null)
                    idEx = ex;
            }

            if (testTemplate == null)
            {
                results |= UpdateResults.NoMatch;
                return new UpdateResult<TemplateProperties>(template, results, props);
            }
            else
                return new UpdateResult<TemplateProperties>(template, idEx);
        }

        #endregion

        #region fields

        public IEnumerable<FieldProperties> Fields
        {
            get { throw ER.NewNotImplementedException(); }
        }
        
        /// <summary>
        /// The store is created on first use and registered with BaseProject under a fixed name, so
        /// every instance shares one template cache for as long as the project holds that store.
        /// </summary>
        IDataStore GetDataStore()
        {
            if (!BaseProject.HasDataStore("WebScanningLFSOStore"))
                BaseProject.SetDataStore(new GenericDataStore("WebScanningLFSOStore"));
            return BaseProject.GetDataStore("WebScanningLFSOStore");
        }

        /// <summary>
        /// Empty templates come back unchanged without touching the cache or the service. The cache
        /// is keyed by template name alone, so fieldValues only shapes the first load of a name;
        /// later calls return the cached object whatever values they pass.
        /// </summary>
        public TemplateProperties RetrieveFullTemplate(TemplateProperties template, bool getEditableFields, bool getCreatableFields,
            FieldValueStore fieldValues = null)
        {
            if (template.IsEmptyTemplate)
                return template;
            IDataStore store = GetDataStore();
            // A template named "Invoice" is cached under the key "Template:Invoice".
            string templateName = string.Format("Template:{0}", template.Name);
            if (store.ContainsData(templateName))
                return store.GetData<TemplateProperties>(templateName);
            else
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    // The template returned is the service's object, not the argument, and it is
                    // marked initialized before its lists are filled.
                    TemplateProperties loadTemplate = s.RetrieveFullTemplate(template);
                    loadTemplate.IsInitialized = true;

                    if (loadTemplate.ContainsFormFields())
                    {
                        // build a data store in order to retrieve the first level form field lists
                        FieldValueStore initStore = new FieldValueStore();
                        // Lets list values returned by the service, which are keyed by field name,
                        // be assigned back to the matching field objects.
                        Dictionary<string, FieldProperties> fName2Fields = new Dictionary<string, FieldProperties>();
                        foreach (FieldProperties field in loadTemplate.Fields)
                        {
                            // use field values from the collection template if available
                            if (fieldValues != null && fieldValues.FieldCount > 0 && fieldValues.ContainsField(field.Name))
                                initStore[field.Name] = fieldValues[field.Name];
                            else
                                // if not, use default field values
                                initStore[field.Name] = new object[] { field.DefaultValue };
                            // Add throws on a duplicate field name, so a template with two fields
                            // of the same name fails here and is not cached.
                            fName2Fields.Add(field.Name, field);
                        }
                        // assume single value for initial field value
                        // if this is multi-valued, we should already have the full collection template from studio
                        foreach (FieldProperties field in loadTemplate.Fields)
                        {
                            // Every form field gets one service call for its own list values; keys
                            // the service returns that name no field in this template are ignored.
                            if (field.IsFormField)
                            {
                                // retrieve first level form field list
                                foreach (KeyValuePair<string, object[]> kv in s.GetFormFieldList(
                                    template.Id, field.Id, false, initStore))
                                {

                                    if (fName2Fields.ContainsKey(kv.Key))
                                    {
                                        // Array.CopyTo from object[] into string[] throws
                                        // InvalidCastException if an element is not a string, and
                                        // that exception propagates out of this method.
                                        string[] listVals = new string[kv.Value.Length];
                                        kv.Value.CopyTo(listVals, 0);
                                        fName2Fields[kv.Key].ListValues = listVals;
                                    }
                                }
                                // retrieve parent id list if necessary
                                if (field.IsParentFormField)
                                {
                                    // Passing true asks for children: each returned key names a
                                    // field that gets this field's id added to its
                                    // ParentFormFieldIds. UpdateFormFields later reads these
                                    // links.
                                    foreach (KeyValuePair<string, object[]> kv in s.GetFormFieldList(
                                        template.Id, field.Id, true, initStore))
                                    {
                                        FieldProperties child = loadTemplate.GetFieldByName(kv.Key);
                                        if (child != null)
                                            child.ParentFormFieldIds.Add(field.Id);
                                    }
                                }
                            }
                        }
                    }

                    // The template is cached only once its list values and parent ids are filled
                    // in, so an exception while loading lists leaves nothing in the cache.
                    store.SetData(templateName, loadTemplate);
                    return loadTemplate;
                }
            }
        }

        public UpdateResult<FieldProperties> UpdateField(FieldProperties field)
        {
            throw ER.NewNotImplementedException();
        }

        #endregion

        #region tags

        public IEnumerable<TagProperties> Tags
        {
            get
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    return s.RetrieveAllTags();
                }
            }
        }
        /// <summary>
        /// Always returns the tag unchanged, with no result flags set.
        /// </summary>
        public UpdateResult<TagProperties> UpdateTag(TagProperties tag)
        {
            // tags are immutable on connect
            return new UpdateResult<TagProperties>(tag, null);
        }
        #endregion

        #region entries

        /// <summary>
        /// A successful call is reported as DestroyingUpdate with the entry returned by the
        /// service; any exception is caught and returned with the original entry instead of being
        /// thrown.
        /// </summary>
        public UpdateResult<EntryProperties> UpdateEntry(EntryProperties entry, UpdateEntryFlags flags)
        {
            try
            {
                using (IWebAccessService s = WebAccessServiceBase.Create())
                {
                    return new UpdateResult<EntryProperties>(
                        s.UpdateEntry(entry, flags),
                        UpdateResults.DestroyingUpdate, UpdateProperties.None);
                }
            }
            catch (Exception ex)
            {
                return new UpdateResult<EntryProperties>(entry, ex);
            }
        }

        /// <summary>
        /// The service is told which document is current before the lock object is made; unlike
        /// UpdateEntry, a service exception here propagates to the caller.
        /// </summary>
        public EntryLock LockEntry(EntryProperties entry)
        {
            using (IWebAccessService s = WebAccessServiceBase.Create())
            {
                s.SetScanDocument(entry.Id);
            }
            return new WebEntryLock(entry);
        }
        #endregion

        #region folder browser

        /// <summary>
        /// Returns the server path of the entry picked in the dialog, or an empty string if the
        /// dialog ends with anything other than OK. The form is disposed in both cases.
        /// </summary>
        public string BrowseForFolder(IWin32Window parent)
        {
            using (BrowseFoldersForm browser = new BrowseFoldersForm())
            {
                if (browser.ShowDialog(parent) == DialogResult.OK)
                {
                    int id = browser.SelectedEntryId;
                    using (IWebAccessService s = WebAccessServiceBase.Create())
                    {
                        return s.GetEntryPath(id);
                    }
                }
            }
            return string.Empty;
        }
        #endregion

        public string RepositoryName
        {
            get { return this.wci.Profile.Repository; }
        }

        /// <summary>
        /// Reads and writes a static shared by the whole process, so every instance sees the same
        /// calendar; only the constructor sets it.
        /// </summary>
        public LfCalendar Calendar
        {
            get { return LfCalendar.CurrentLfCalendar; }
            private set { LfCalendar.CurrentLfCalendar = value; }
        }

        /// <summary>
        /// Refreshes updatedField.ListValues from the service and returns the ids of form fields
        /// whose ParentFormFieldIds contain updatedField.Id. Those links exist only on a template
        /// loaded through RetrieveFullTemplate, so for other templates the returned list can be
        /// empty.
        /// </summary>
        public IList<int> UpdateFormFields(TemplateProperties template,
            FieldValueStore fieldStore, FieldProperties updatedField, object[] fieldValue, int index, bool updateParent)
        {
            List<int> parentIds = new List<int>();
            // When no form-field data is collected, an empty list is returned without opening a
            // service.
            Dictionary<string, object> vals = FieldValueUtility.CollectFormFieldData(fieldStore, template, updatedField, fieldValue, index);
            //if there are no field values to contruct the data store, then no work needs to be done
            if (vals.Count == 0)
                return parentIds;
            
            using (IWebAccessService s = WebAccessServiceBase.Create())
            {
                // we have to collect all form fields first
                FieldValueStore dataStore = new FieldValueStore();
                // Values that are already arrays are cast to object[] and passed as they are;
                // single values are wrapped, so "Smith" becomes a one-element array holding
                // "Smith".
                foreach (KeyValuePair<string, object> kv in vals)
                    dataStore[kv.Key] = kv.Value is System.Array ? (object[])kv.Value : new object[] { kv.Value };
                
                // retrieve child elements
                foreach (KeyValuePair<string, object[]> kv in s.GetFormFieldList(
                    template.Id, updatedField.Id, false, dataStore))
                {
                    // Only the entry whose field has the updated field's id is used. For a
                    // non-parent field the loop stops at the first match; for a parent field it
                    // keeps scanning, and a later match overwrites the earlier list.
                    FieldProperties field = template.GetFieldByName(kv.Key);
                    if (field != null && field.Id == updatedField.Id)
                    {
                        string[] listVals = new string[kv.Value.Length];
                        kv.Value.CopyTo(listVals, 0);
                        updatedField.ListValues = listVals;
                        if (!updatedField.IsParentFormField)
                            break;
                    }
                }
                
                // collect the form fields that depend on this field
                foreach (FieldProperties field in template.Fields)
                {
                    // process form fields whose parents contain the updated field
                    if (field.IsFormField)
                    {
                        // The break adds each dependent field once, even if updatedField.Id
                        // appears twice among its parents. Example: a field with id 7 and parents
                        // [3, 3], checked against updated field 3, adds 7 only once.
                        foreach (int parentId in field.ParentFormFieldIds)
                        {
                            if (parentId == updatedField.Id)
                            {
                                parentIds.Add(field.Id);
                                break;
                            }
                        }
                    }
                }
            }

            return parentIds;

        }

        /// <summary>
        /// Holds nothing to release; each service is disposed by the using block that created it.
        /// </summary>
        public void Dispose() { }

        public event ProgressUpdateHandler Started;
        /// <summary>
        /// Does nothing when no handler is attached; otherwise it passes the progress count, total
        /// and message through unchanged.
        /// </summary>
        protected virtual void OnStarted(int progress, int total, string message)
        {
            if (Started != null)
                Started(progress, total, message);
        }

        public event ProgressUpdateHandler Update;
        /// <summary>
        /// Same pattern as OnStarted, for the Update event.
        /// </summary>
        protected virtual void OnUpdate(int progress, int total, string message)
        {
            if (Update != null)
                Update(progress, total, message);
        }

        public event EventHandler Ended;
        protected virtual void OnEnded()
        {
            // Raises Ended with this instance as sender and empty event arguments.
            if (Ended != null)
                Ended(this, EventArgs.Empty);
        }
    }
}
