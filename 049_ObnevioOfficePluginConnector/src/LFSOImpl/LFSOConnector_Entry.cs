/*
 * Implements the per-entry operations of a connector over an Obnevio repository connection held in
 * `lfdb`: OCR and indexing, copy and move, version lookups, reading and writing template, field
 * and tag metadata, comments, and logout. Results are converted into the connector's common types
 * through `LFSOConverter`, and incoming common options are mapped back to repository flags by
 * `ConvertOptions`. Documents are reached through `GetActiveDocument`, and other entries through
 * `RepositoryAccessHelper.GetEntryInfoSafely`. The members share `lfdb`, `cacheManager` and
 * `connectorOptions`. `LogOut` disposes the cache and options, so the other members are meant to
 * be called before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obnevio.Metadata;
using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Obnevio.DocumentServices;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    partial class LFSOConnector
    {
        #region IDisposable Members

        /// <summary>
        /// Runs OCR on the entry's document with settings from `GetOptions`. The OCR engine is
        /// chosen by `OCREngineProgId`: an empty id loads the default engine, and any other id
        /// loads that engine. If the chosen engine is not available, the method returns without
        /// error and nothing is recognised.
        /// </summary>
        public void DoOCR(int entryId, string tempFolder)
        {
            OPConnectorOptions optionSettings=this.GetOptions();
            // Maps the numeric setting to a mode: 1 gives Quality and 3 gives Speed. Every other
            // value, such as 0 or 2, leaves the mode at None.
            OcrOptimizationMode optimizationMode=OcrOptimizationMode.None;
            if (optionSettings.OCROptimization == 1)
            {
                optimizationMode = OcrOptimizationMode.Quality;
                
            }
            else if (optionSettings.OCROptimization == 3)
            {
                optimizationMode = OcrOptimizationMode.Speed;
            }
            if (String.IsNullOrEmpty(optionSettings.OCREngineProgId))
            {
                if (OcrEngine.IsOcrEngineAvailable())
                {
                    OcrEngine ocrEng = OcrEngine.LoadEngine();
                    ocrEng.Language = optionSettings.OCRLanguage;
                    ocrEng.OptimizationMode = optimizationMode;
                    ocrEng.Decolumnize = optionSettings.OCRDecolumnize;
                    ocrEng.AutoOrient = optionSettings.OCRAutoRotate;
                    // Both branches configure the engine the same way from the same options. They
                    // differ only in how the engine is checked and loaded.
                    ocrEng.Run(this.GetActiveDocument(entryId));
                }
            }
            else 
            {
                if (OcrEngine.IsOcrEngineAvailable(optionSettings.OCREngineProgId))
                {
                    OcrEngine ocrEng = OcrEngine.LoadEngine(optionSettings.OCREngineProgId);
                    ocrEng.Language = optionSettings.OCRLanguage;
                    ocrEng.OptimizationMode = optimizationMode;
                    ocrEng.Decolumnize = optionSettings.OCRDecolumnize;
                    ocrEng.AutoOrient = optionSettings.OCRAutoRotate;
                    ocrEng.Run(this.GetActiveDocument(entryId));
                }
            }
        }

        public void IndexDocument(int entryId)
        {
            // The document is fetched outside the try block, so a failure to load it still reaches
            // the caller. Only the `Index` call itself is silenced.
            DocumentInfo docInfo = this.GetActiveDocument(entryId);
            try
            {
                docInfo.Index();
            }
            catch
            {
                // Not all volumes can be Indexed
            }
        }

        /// <summary>
        /// Drops only this entry's item from the connector cache. The repository entry itself is
        /// not touched.
        /// </summary>
        public void DisposeEntry(int entryId)
        {
            this.cacheManager.RemoveItem(entryId);
        }

        /// <summary>
        /// Clears the registry marker that flags the entry as monitored by an integration. The
        /// method returns quietly when there is no connection or when the id is zero or negative.
        /// </summary>
        public void UnsetMonitoredFlag(int entryId)
        {
            if (lfdb == null)
                return;

            if (entryId <= 0)
                return;

            // The key has five colon-separated parts: repository UUID, entry id, an empty third
            // part, 0, and the user identity. For entry 42 it has the form
            // "<uuid>:42::0:<identity>". The invariant culture keeps the number format independent
            // of the user's locale.
            string formatter = "{0}:{1}:{2}:{3}:{4}";
            Repository repository = new Repository(this.lfdb);
            RegistryUtil.UnsetMonitoredIntegrationFlag(String.Format(CultureInfo.InvariantCulture, formatter, repository.Uuid, entryId, "", 0, lfdb.UserIdentity));
        }
        #endregion

        #region IOPConnector Members

        /// <summary>
        /// Tears down the session. The cache is always disposed first, then the options object. The
        /// connection is logged out only if it is one this connector is responsible for.
        /// </summary>
        public void LogOut()
        {
            this.cacheManager.Dispose();

            if (connectorOptions != null)
            {
                try
                {
                    connectorOptions.Dispose();
                    // The field is cleared only after `Dispose` succeeds. If `Dispose` throws, the
                    // exception is logged and the reference is kept.
                    connectorOptions = null;
                }
                catch (Exception ex)
                {
                    Base.Utility.EventLogger.LogException(ex);
                }
            }

            // When the session never authenticated, the connection reference is simply dropped. No
            // server logout is attempted, and `authenticated` is left unchanged.
            if (!this.Authenticated)
            {
                this.lfdb = null;
                return;
            }
            // A connection the connector opened itself is always logged out. A borrowed connection
            // is logged out only if it is no longer the one originally handed over. For example,
            // with `oldConnectionId` 5 and `lfdb.Id` 7 it logs out, but with 5 and 5, or with
            // `oldConnectionId` 0, it does not.
            bool logoutConnection = !fromExistingConnection;
            if (!logoutConnection && oldConnectionId > 0 && this.lfdb.Id != oldConnectionId)
                logoutConnection = true;

            if (logoutConnection)
                this.lfdb.LogOut();

            // `lfdb` is kept after an authenticated logout; only the flag is reset.
            authenticated = false;
        }

        public CommonEntry GetEntry(string path)
        {
            return LFSOConverter.From(RepositoryAccessHelper.GetEntryInfoSafely(path, this.lfdb));
        }

        public CommonEntry GetEntry(int id)
        {
            return LFSOConverter.From(RepositoryAccessHelper.GetEntryInfoSafely(id, this.lfdb));
        }

        /// <summary>
        /// Moves the entry and returns the same `EntryInfo` object, now reflecting its new location
        /// and name. The name collision behaviour comes from the translated `options` flags.
        /// </summary>
        public CommonEntry MoveEntryTo(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            EntryInfo sourceEntry = RepositoryAccessHelper.GetEntryInfoSafely(origPath, lfdb);
            FolderInfo destination = Folder.GetFolderInfo(destPath, lfdb);

            sourceEntry.MoveTo(destination, newName, ConvertOptions((int)options));
            return LFSOConverter.From(sourceEntry);
        }

        /// <summary>
        /// Translates each common create-entry flag into the matching repository name option, one
        /// bit at a time. For example, CreateVariation combined with SkipExisting yields
        /// EntryNameOption.CreateVariation combined with SkipExisting. An input of 0 yields 0, and
        /// bits with no matching check are dropped.
        /// </summary>
        static private EntryNameOption ConvertOptions(int options)
        {
            EntryNameOption nameOption = 0;
            if ((options & (int)CommonCreateEntryOptions.CreateVariation) == (int)CommonCreateEntryOptions.CreateVariation)
            {
                nameOption |= EntryNameOption.CreateVariation;
            }
            if ((options & (int)CommonCreateEntryOptions.OverwriteExisting) == (int)CommonCreateEntryOptions.OverwriteExisting)
            {
                nameOption |= EntryNameOption.OverwriteExisting;
            }
            if ((options & (int)CommonCreateEntryOptions.SkipExisting) == (int)CommonCreateEntryOptions.SkipExisting)
            {
                nameOption |= EntryNameOption.SkipExisting;
            }
            if ((options & (int)CommonCreateEntryOptions.UseExisting) == (int)CommonCreateEntryOptions.UseExisting)
            {
                nameOption |= EntryNameOption.UseExisting;
            }
            return nameOption;
        }

        /// <summary>
        /// Copies an entry to `destPath` under `newName` and returns the new entry. The copy is
        /// started asynchronously and then waited on by polling. The target id comes back through
        /// the out parameter, so the new entry is only read after the operation reports completion.
        /// </summary>
        public CommonEntry CopyEntry(string origPath, string destPath, string newName, CommonCreateEntryOptions options)
        {
            EntryInfo sourceEntry = RepositoryAccessHelper.GetEntryInfoSafely(origPath, lfdb);

            // Circumvent bug in RepositoryAccess
            // Can't copy a record series
            if (sourceEntry.EntryType == EntryType.RecordSeries)
                throw new Exception("Could not copy or move a record series.");

            int targetEntryId;

            // CopyToAsync() is used in favor of CopyTo() because CopyTo() is buggy when copying directories with ACLs.
            LongOperation lightWork = sourceEntry.CopyToAsync(EntryPath.Make(destPath, newName), ConvertOptions((int)options), out targetEntryId);
            

            // LightWork.IsCompleted() is polled instead of using blocking LightWork.WaitForCompletion() to prevent deadlocks when invoking 
            // the add-in when an open Obnevio task window is open.
            while(!lightWork.IsCompleted)
            {
                // `Refresh` reloads the operation state so that `IsCompleted` can change. The 200
                // ms sleep keeps the poll from spinning, and the wait lasts as long as the
                // operation runs.
                lightWork.Refresh();
                System.Threading.Thread.Sleep(200);
            }

            EntryInfo targetEntry = RepositoryAccessHelper.GetEntryInfoSafely(targetEntryId, lfdb);

            return LFSOConverter.From(targetEntry);
        }

        /// <summary>
        /// Picks the history entry whose `Version` equals the requested number. `First` throws
        /// InvalidOperationException when no version matches.
        /// </summary>
        public CommonDocumentVersion GetDocumentVersion(int id, int version)
        {
            return LFSOConverter.From(this.GetActiveDocument(id).GetVersionHistory().Where(ver => ver.Version == version).First());
        }

        public CommonDocumentVersionDifferences GetVersionDiff(int id, int version1, int version2)
        {
            // The converted difference object does not carry the compared version numbers, so they
            // are set here from the arguments.
            CommonDocumentVersionDifferences results = LFSOConverter.From(this.GetActiveDocument(id).GetVersionDifferences(version1, version2));
            results.PrevVersionNumber = version1;
            results.CurVersionNumber = version2;
            
            return results;
        }

        /// <summary>
        /// Builds a snapshot of an entry's template, field values, row numbers and tags. Every
        /// present field gets an array of values: a null value becomes a single empty string, and a
        /// multi-value field keeps one element per item. Row numbers are recorded only for fields
        /// that report them.
        /// </summary>
        public CommonMetadataValue GetEntryMetadata(int id)
        {
            CommonMetadataValue metadataValue = new CommonMetadataValue();

            EntryInfo entry = RepositoryAccessHelper.GetEntryInfoSafely(id, lfdb);
            
            // A template name leads to a lookup for the canonical name and id. Without a template,
            // only `EmptyTemplate` is set and the name and id stay unset.
            if (!String.IsNullOrEmpty(entry.TemplateName))
            {
                TemplateInfo templateInfo = Template.GetInfo(entry.TemplateName, lfdb);

                metadataValue.EmptyTemplate = false;                                                      
                metadataValue.TemplateName = templateInfo.Name;                
                metadataValue.TemplateId = templateInfo.Id;
            }
            else
            {
                metadataValue.EmptyTemplate = true;
            }

            FieldValueCollection fieldValues = entry.GetFieldValues();
            if (fieldValues != null)
            {
                Dictionary<string, object[]> fieldsValues = new Dictionary<string, object[]>(fieldValues.Count);
                Dictionary<string, int[]> rowNumberHash = new Dictionary<string, int[]>();

                foreach (KeyValuePair<string, object> fieldValNameVal in fieldValues)
                {
                    string fieldName = fieldValNameVal.Key;
                    object fieldVal = fieldValNameVal.Value;
                    // The field type is passed to `GetFieldValue` so each value is converted
                    // according to its type. The type may be null when the collection does not
                    // know it.
                    FieldType? type = fieldValues.GetFieldType(fieldName);

                    if(fieldVal != null)
                    {
                        List<object> fValues = new List<object>();
                        Array arrayVal = fieldVal as Array;
                        // Multi-value fields arrive as an Array and are converted item by item. A
                        // single value becomes a one-element array, so callers always see
                        // `object[]`.
                        if (arrayVal != null)
                        {
                            foreach (object val in arrayVal)
                            {
                                fValues.Add(GetFieldValue(type, val));
                            }
                        }
                        else
                        {
                            fValues.Add(GetFieldValue(type, fieldVal));
                        }
                        fieldsValues.Add(fieldName, fValues.ToArray());
                    }
                    else
                    {
                        fieldsValues.Add(fieldName, new object[] { string.Empty });
                    }
                    
                    List<int> rowNumberValues = fieldValues.GetFieldRowNumbers(fieldName);
                    if (rowNumberValues != null)
                    {
                        rowNumberHash.Add(fieldName, rowNumberValues.ToArray());
                    }
                }
                metadataValue.FieldValues = fieldsValues;
                metadataValue.RowNumbers = rowNumberHash;
            }
            
            EntryTagCollection assignedTags = entry.GetAssignedTags();
            if (assignedTags != null)
            {
                // Tags are keyed by tag name and hold the assignment comment. `Dictionary.Add`
                // throws if two assigned tags resolve to the same name.
                Dictionary<string, string> tagvalues = new Dictionary<string, string>(assignedTags.Count);
                foreach(IEntryTag itag in assignedTags)
                {
                    EntryTag tag = (EntryTag)itag;
                    TagInfo tagInfo = Tag.GetInfo(tag.TagId, lfdb);
                    tagvalues.Add(tagInfo.Name, tag.Comment);
                }
                metadataValue.TagValues = tagvalues;
            }
            return metadataValue;
        }

        /// <summary>
        /// Builds the metadata snapshot of one historical version. Unlike `GetEntryMetadata`, every
        /// value is turned into its string form, null array items become empty strings, and only
        /// the template name is filled, without its id. Tags are not read.
        /// </summary>
        public CommonMetadataValue GetVersionMetadata(int id, int versionNumber)
        {
            CommonMetadataValue metadataValue = new CommonMetadataValue();

            // `First` throws InvalidOperationException when the document has no version with this
            // number.
            IDocumentVersion version = this.GetActiveDocument(id).GetVersionHistory().Where(r => r.Version == versionNumber).First();
            if (!String.IsNullOrEmpty(version.TemplateName))
            {
                metadataValue.EmptyTemplate = false;
                metadataValue.TemplateName = version.TemplateName;
            }
            else
            {
                metadataValue.EmptyTemplate = true;
            }

            FieldValueCollection fieldValues = version.GetFieldValues();
            if (fieldValues != null)
            {
                Dictionary<string, object[]> fieldsValues = new Dictionary<string, object[]>();
                Dictionary<string, int[]> fieldRowNumberHash = new Dictionary<string, int[]>();


                foreach (KeyValuePair<string, object> fieldNameVal in fieldValues)
                {
                    string fieldName = fieldNameVal.Key;
                    object fieldVal = fieldNameVal.Value;

                    if(fieldVal != null)
                    {
                        List<object> fieldValues2 = new List<object>();
                        Array arrayVal = fieldVal as Array;
                        if (arrayVal != null)
                        {
                            foreach (object val in arrayVal)
                            {
                                if(val != null)
                                {
                                    fieldValues2.Add(val.ToString());
                                }
                                else
                                {
                                    fieldValues2.Add(String.Empty);
                                }
                            }
                        }
                        else
                        {
                            fieldValues2.Add(fieldVal.ToString());
                        }

                        fieldsValues.Add(fieldName, fieldValues2.ToArray());
                    }
                    else
                    {
                        fieldsValues.Add(fieldName, new object[] { String.Empty });
                    }

                    List<int> rowNumberValues = fieldValues.GetFieldRowNumbers(fieldName);
                    if (rowNumberValues != null)
                    {
                        fieldRowNumberHash.Add(fieldName, rowNumberValues.OfType<int>().ToArray());
                    }
                }
                metadataValue.FieldValues = fieldsValues;
                metadataValue.RowNumbers = fieldRowNumberHash;
            }

            return metadataValue;
        }

        /// <summary>
        /// Writes template, field and tag changes chosen by `metadata.Options` to the entry. An
        /// Options value of None does nothing. Template and field changes share one field
        /// collection and one `Save`, and tag changes are applied after that save. A field present
        /// on the document but absent from `metadata.FieldValues` is removed.
        /// </summary>
        public void SetEntryMetadata(int id, CommonMetadataValue metadata)
        {
            if (metadata.Options != CommonMetadataOptions.None)
            {
                DocumentInfo entry = GetActiveDocument(id);
                if ((metadata.Options & CommonMetadataOptions.Template) == CommonMetadataOptions.Template || (metadata.Options & CommonMetadataOptions.Field) == CommonMetadataOptions.Field)
                {
                    string oldTemplateName = entry.TemplateName;
                    // The field values are read before the template changes. Fields belonging only
                    // to a dropped template can then be removed from this same collection before
                    // it is written back.
                    FieldValueCollection fVals = entry.GetFieldValues();

                    if ((metadata.Options & CommonMetadataOptions.Template) == CommonMetadataOptions.Template)
                    {
                       // Clearing the template removes it and strips every field of the old
                       // template from the collection. When there was no template, nothing
                       // changes.
                       if (metadata.EmptyTemplate)
                       {
                            if (!String.IsNullOrEmpty(oldTemplateName))
                            {
                                entry.RemoveTemplate();
                                foreach (string fieldName in Template.GetInfo(oldTemplateName, lfdb).Fields.Select(field => field.Name))
                                {
                                    fVals.Remove(fieldName);
                                }                                
                            }
                            
                       }
                       else
                       {
                           // Switching templates removes only those old-template fields that the
                           // new template lacks. For example, going from a template with Name and
                           // Date to one with Name and Amount removes Date and keeps Name's value.
                           entry.SetTemplate(metadata.TemplateName);

                           if (!String.IsNullOrEmpty(oldTemplateName))
                            {
                                TemplateInfo oldTemplateInfo = Template.GetInfo(oldTemplateName, lfdb);
                                TemplateInfo newTemplateInfo  = Template.GetInfo(metadata.TemplateName, lfdb);

                                var oldFields = GetFields(oldTemplateInfo);
                                var newFields = GetFields(newTemplateInfo);
                                foreach (string fieldName in oldFields.Keys)
                                {
                                    if (!newFields.ContainsKey(fieldName))
                                    {
                                        fVals.Remove(fieldName);
                                    }
                                }
                            }
                       }
                    }

                    // Field values are processed only when the Field option is set and values were
                    // supplied. Otherwise the template changes above are still saved.
                    if ((metadata.Options & CommonMetadataOptions.Field) == CommonMetadataOptions.Field && metadata.FieldValues != null)
                    {

                        Dictionary<string, object[]> cmpfieldValues = new Dictionary<string, object[]>();
                        Dictionary<string, CommonFieldType> fTypeNames = new Dictionary<string, CommonFieldType>();
                        Dictionary<string, bool> fieldsCanbeAssigned = new Dictionary<string, bool>();
                        
                        foreach (var pair in metadata.FieldValues)
                        {
                            cmpfieldValues.Add(pair.Key, pair.Value);
                            // The value type comes from the caller's type map, or from the
                            // repository field definition when the map says Undefined. It later
                            // decides how string values are parsed.
                            CommonFieldType fType = metadata.GetFieldTypeMap(pair.Key);
                            if (fType == CommonFieldType.Undefined)
                            {
                                fType = LFSOConverter.From(Field.GetInfo(pair.Key, lfdb).FieldType);
                            }
                            fTypeNames.Add(pair.Key, fType);

                            if (metadata.FieldCanBeAssigned.ContainsKey(pair.Key))
                            {
                                fieldsCanbeAssigned.Add(pair.Key, metadata.FieldCanBeAssigned[pair.Key]);
                            }
                        }

                        List<string> removedFields = new List<string>();
                        List<string> docFieldNames = new List<string>();
                        Dictionary<string, bool> checkedFields = new Dictionary<string, bool>();

                        // First pass over the document's current fields. A field the caller did
                        // not send is queued for removal. A field sent with an empty value, and
                        // with no caller-supplied assignability flag, has its assignability worked
                        // out and cached in `checkedFields`.
                        foreach (KeyValuePair<string,object> pair in fVals)
                        {
                            string fieldname = pair.Key;
                            docFieldNames.Add(fieldname);

                            if (cmpfieldValues.ContainsKey(fieldname))
                            {
                                object[] vals = cmpfieldValues[fieldname];
                                // A value counts as empty when the array is empty or its first
                                // element is not a non-empty string. A DateTime first element
                                // therefore also counts as empty here.
                                if (vals.Length == 0 || String.IsNullOrEmpty(vals[0] as string))
                                {
                                    bool ok;
                                    if (!fieldsCanbeAssigned.TryGetValue(fieldname, out ok))
                                    {
                                        FieldInfo finfo_ = Field.GetInfo(fieldname, lfdb);
                                        // Assignability rule: Blob fields are never written. A new
                                        // entry needs KeyIn rights and an existing entry needs
                                        // Modify rights. The same rule is repeated in the second
                                        // pass for fields not cached here.
                                        if (finfo_.FieldType == FieldType.Blob)
                                        {
                                            ok = false;
                                        }
                                        else
                                        {
                                            ok = true;
                                            FieldRights rights = finfo_.GetEffectiveRights();
                                            if (!metadata.FromExistEntry && (rights & FieldRights.KeyIn) != FieldRights.KeyIn)
                                                ok = false;

                                            if (metadata.FromExistEntry && (rights & FieldRights.Modify) != FieldRights.Modify)
                                                ok = false;
                                        }
                                        checkedFields.Add(fieldname, ok);
                                    }
                                }
                            }
                            else
                            {
                                removedFields.Add(fieldname);
                            }
                        }
                        
                        foreach (var cfVal in cmpfieldValues)
                        {
                            bool ok;

                            // Assignability is taken from the caller's map first, then from the
                            // first pass's cache, and otherwise computed now. Because of the
                            // short-circuit `&&`, `ok` keeps whichever lookup succeeded. For
                            // example, a field sent as "X" with no caller flag is not cached, so
                            // its rights are checked here.
                            if (!fieldsCanbeAssigned.TryGetValue(cfVal.Key, out ok) && !checkedFields.TryGetValue(cfVal.Key,out ok))
                            {
                                FieldInfo finfo_ = Field.GetInfo(cfVal.Key, lfdb);
                                if (finfo_.FieldType == FieldType.Blob)
                                {
                                    ok = false;
                                }
                                else
                                {
                                    ok = true;
                                    FieldRights rights = finfo_.GetEffectiveRights();
                                    if (!metadata.FromExistEntry && (rights & FieldRights.KeyIn) != FieldRights.KeyIn)
                                        ok = false;

                                    if (metadata.FromExistEntry && (rights & FieldRights.Modify) != FieldRights.Modify)
                                        ok = false;
                                }
                            }

                            if (ok)
                            {
                                var type = fTypeNames[cfVal.Key];
                                var vals = cfVal.Value;

                                // Date and Reference values are parsed into DateTime where
                                // possible. Items that fail to parse are stored as the original
                                // strings, keeping the array the same length as the input.
                                if (type == CommonFieldType.Date || type == CommonFieldType.Reference)
                                {
                                    vals = new object[cfVal.Value.Length];
                                    int n = 0;
                                    foreach (var str in cfVal.Value)
                                    {
                                        DateTime datetime;
                                        if (TryParseDateTime(str, type, out datetime))
                                            vals[n] = datetime;
                                        else
                                            vals[n] = str;
                                        ++n;
                                    }
                                }
                                else if (type == CommonFieldType.Time)
                                {
                                    // Time values become a TimeOfDay with hour, minute, second and
                                    // millisecond from the parsed DateTime. Null items stay null
                                    // and unparsable items stay strings.
                                    vals = new object[cfVal.Value.Length];
                                    int n = 0;
                                    foreach (var str in cfVal.Value)
                                    {
                                        if (str != null)
                                        {
                                            DateTime datetime;
                                            if (TryParseDateTime(str, type, out datetime))
                                                vals[n] = new Obnevio.RepositoryAccess.Common.TimeOfDay(datetime.Hour, datetime.Minute, datetime.Second, datetime.Millisecond);
                                            else
                                                vals[n] = str;
                                        }
                                        else
                                        {
                                            vals[n] = null;
                                        }
                                        ++n;
                                    }
                                }
                                
                                // A field already on the document is written only if the new value
                                // differs, so unchanged fields are left untouched.
                                if (docFieldNames.Contains(cfVal.Key))                                                                    
                                {
                                    object val = fVals[cfVal.Key];
                                    if (val is Array)
                                    {
                                        // `as object[]` also accepts arrays of reference types
                                        // such as string[], through array covariance. Arrays of
                                        // value types give null and fall through to a plain
                                        // overwrite.
                                        object[] aobj = val as object[];
                                        if (aobj != null)
                                        {
                                            // A one-element array holding null is treated as no
                                            // current value and is overwritten. Otherwise, a
                                            // length difference or any element-wise
                                            // `object.Equals` mismatch replaces the whole array,
                                            // and a full match leaves it as is.
                                            if (aobj.Length != 1 || aobj[0] != null)
                                            {
                                                if (aobj.Length != vals.Length)
                                                {
                                                    fVals[cfVal.Key] = vals;
                                                    goto upsetEnd;
                                                }
                                                else
                                                {
                                                    for (int i = 0; i < aobj.Length; i++)
                                                    {
                                                        if (!object.Equals(aobj[i], vals[i]))
                                                        {
                                                            fVals[cfVal.Key] = vals;
                                                            goto upsetEnd;
                                                        }
                                                    }
                                                    //Array val == cfVal.Value
                                                    goto upsetEnd;
                                                }
                                            }
                                        }
                                        //Array val == null
                                        fVals[cfVal.Key] = vals;
                                    }
                                    else
                                    {
                                        // A single incoming value is compared against the scalar
                                        // document value. Several incoming values replace the
                                        // scalar with the array.
                                        if (vals.Length == 1)
                                        {
                                            object val2 = vals[0];
                                            if (val2 is string)
                                            {
                                                // make sure passed in empty string and doc doesn't have value to not overwrite existing
                                                val2 = string.IsNullOrEmpty((string)val2) ? null : val2;
                                            }

                                            // Null-safe comparison. With document value null and
                                            // incoming "", `val2` is null and the field is not
                                            // rewritten. With document "A" and incoming "A", it is
                                            // left alone. With document "A" and incoming "", null
                                            // is written.
                                            bool valEqualsVals = false;
                                            if (val == null)
                                            {
                                                valEqualsVals = val2 == null;
                                            }
                                            else
                                            {
                                                valEqualsVals = val.Equals(val2);
                                            }
                                            if (!valEqualsVals)
                                                fVals[cfVal.Key] = val2;
                                        }
                                        else
                                        {
                                            fVals[cfVal.Key] = vals;
                                        }
                                    }
                                // All comparison branches jump here, so row numbers are applied
                                // whether or not the value changed.
                                upsetEnd:
                                    if (metadata.RowNumbers != null)
                                    {
                                        foreach (KeyValuePair<string, int[]> rowPair in metadata.RowNumbers)
                                        {
                                            // Row numbers match field names case-insensitively,
                                            // and only the first matching pair is used. A null or
                                            // empty row list leaves the existing row numbers as
                                            // they are.
                                            if (string.Compare(cfVal.Key, rowPair.Key, true) == 0)
                                            {
                                                if (rowPair.Value == null || rowPair.Value.Length == 0) 
                                                    break;
                                                fVals.SetFieldRowNumbers(cfVal.Key, rowPair.Value.ToList<int>());
                                                break;
                                            }
                                        }
                                    }
                                }
                                else // Field is not exist in current rule.
                                {
                                    // A field not yet on the document is added with the prepared
                                    // values, and its row numbers are applied the same way.
                                    fVals[cfVal.Key] = vals;
                                    if (metadata.RowNumbers != null)
                                    {
                                        foreach (KeyValuePair<string, int[]> rowPair in metadata.RowNumbers)
                                        {
                                            if (string.Compare(cfVal.Key, rowPair.Key, true) == 0)
                                            {
                                                if (rowPair.Value == null || rowPair.Value.Length == 0) 
                                                    break;
                                                fVals.SetFieldRowNumbers(cfVal.Key, rowPair.Value.ToList<int>());
                                                break;
                                            }
                                        }
                                    }
                                }
                                                                      
                            }
                        }

                        // Removal happens after all updates. A field being dropped is therefore
                        // never also written in this call.
                        foreach (string removeField in removedFields)
                        {
                            fVals.Remove(removeField);
                        }
                    }

                    // Field and template changes reach the repository only through this write-back
                    // and `Save`.
                    entry.SetFieldValues(fVals);
                    entry.Save();
                }
                if ((metadata.Options & CommonMetadataOptions.Tag) == CommonMetadataOptions.Tag && metadata.TagValues != null)
                {
                    // Current tags are indexed by name twice: by comment for comparison, and by
                    // TagInfo to avoid repeated lookups. `Dictionary.Add` throws if two assigned
                    // tags share a name.
                    IDictionary<string, TagInfo> oldTagInfoSet = new Dictionary<string, TagInfo>();
                    IDictionary<string, string> oldTagVals = new Dictionary<string, string>();
                    foreach (IEntryTag iTag in entry.GetAssignedTags())
                    {
                        EntryTag tag = (EntryTag)iTag;
                        TagInfo tInfo = Tag.GetInfo(tag.TagId, lfdb);
                        oldTagVals.Add(tInfo.Name, tag.Comment);
                        oldTagInfoSet.Add(tInfo.Name, tInfo);
                    }

                    IDictionary<string, string> removedTags = new Dictionary<string, string>();
                    IDictionary<string, string> matchedTags = new Dictionary<string, string>();

                    IDictionary<string, string> cmpTagVals = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, string> tagPair in metadata.TagValues)
                    {
                        cmpTagVals.Add(tagPair.Key, tagPair.Value);
                    }

                    // Current tags split into those the caller still wants (matched) and those to
                    // remove. Requested tags not currently assigned stay in `cmpTagVals`.
                    foreach (KeyValuePair<string, string> otag in oldTagVals)
                    {
                        if (cmpTagVals.ContainsKey(otag.Key))
                        {
                            matchedTags.Add(otag.Key, otag.Value);
                        }
                        else
                        {
                            removedTags.Add(otag.Key, otag.Value);                                                                                    
                        }
                    }

                    foreach (KeyValuePair<string, string> rtag in removedTags)
                    {
                        if (oldTagInfoSet.ContainsKey(rtag.Key))
                        {
                            entry.UnassignTag((oldTagInfoSet[rtag.Key]).Id);
                        }
                        else
                        {
                            var info = Tag.GetInfo(rtag.Key, lfdb);
                            entry.UnassignTag(info.Id);
                        }
                    }

                    // Matched tags are reassigned with the caller's comment and then dropped from
                    // `cmpTagVals`, so the last loop assigns only new tags. For example, current
                    // tags {A, B} with requested tags {B, C} unassign A, reassign B with its new
                    // comment, and assign C.
                    foreach (var matchedTag in matchedTags)
                    {
                        var info = oldTagInfoSet.ContainsKey(matchedTag.Key) ? oldTagInfoSet[matchedTag.Key] : Tag.GetInfo(matchedTag.Key, lfdb);
                        entry.AssignTag(info, cmpTagVals[info.Name]);
                        cmpTagVals.Remove(info.Name);
                    }

                    foreach (var restTag in cmpTagVals)
                    {
                        var info = oldTagInfoSet.ContainsKey(restTag.Key) ? oldTagInfoSet[restTag.Key] : Tag.GetInfo(restTag.Key, lfdb);
                        entry.AssignTag(info, restTag.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the comment on the active document when there is one. Otherwise it falls back to
        /// the generic entry, so folders and other non-document entries can be commented as well.
        /// </summary>
        public void SetEntryComment(int id, string comment)
        {
            DocumentInfo docInfo = this.GetActiveDocument(id);
            if (docInfo != null)
            {
                docInfo.Comment = comment;
                docInfo.Save();
                return;
            }

            EntryInfo entry = RepositoryAccessHelper.GetEntryInfoSafely(id, lfdb);
            entry.Comment = comment;
            entry.Save();
        }

        public CommonTemplate GetTemplateByName(string templateName)
        {
            CommonTemplate template = LFSOConverter.From(Template.GetInfo(templateName, this.lfdb));
            // The localized name is looked up by the template's name among all template localized
            // names.
            template.LocalizedName = GetLocalizedName(templateName, AllTemplateLocalizedNames);
            return template;
        }

        /// <summary>
        /// Returns one converted field per name that resolves. Names with no field info are
        /// skipped, so the result can be shorter than the input.
        /// </summary>
        public ICollection<CommonField> GetFieldsByName(string[] fieldsName)
        {
            List<CommonField> fields = new List<CommonField>(fieldsName.Length);
            foreach (string name in fieldsName)
            {
                FieldInfo finfo = Field.GetInfo(name, this.lfdb);
                if (finfo != null)
                {
                    CommonField field = LFSOConverter.From(finfo, false);
                    field.LocalizedName = GetLocalizedName(name, AllFieldLocalizedNames);
                    if (finfo.FieldType == FieldType.List)
                    {
                        // List fields get their choices normalised. The list length cap is applied
                        // only when the configured maximum is positive, and 0 or less leaves
                        // `MaxListCount` at its default.
                        field.ListValues = MetadataHelper.NormalizeFieldListValue(GetFieldListValue(finfo));
                        if (connectorOptions.MaxDropDownLength > 0)
                            field.MaxListCount = connectorOptions.MaxDropDownLength;
                    }

                    fields.Add(field);
                }
            }

            return fields;
        }

        /// <summary>
        /// Returns one converted tag per name that resolves, each with its localized name. Names
        /// with no tag info are skipped.
        /// </summary>
        public ICollection<Metadata.ComponentModel.ObnevioTag> GetTagsByName(string[] tagsName)
        {
            List<Metadata.ComponentModel.ObnevioTag> tags = new List<Metadata.ComponentModel.ObnevioTag>(tagsName.Length);
            foreach (string name in tagsName)
            {
                TagInfo tagInfo = Tag.GetInfo(name, lfdb);
                if (tagInfo != null)
                {
                    Metadata.ComponentModel.ObnevioTag tag = LFSOConverter.From(tagInfo);
                    tag.LocalizedName = GetLocalizedName(name, AllTagLocalizedNames);
                    tags.Add(tag);
                }
            }

            return tags;
        }
        #endregion
    }
}
