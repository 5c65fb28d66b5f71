/*
 * Implements the entry, import and text operations of the connector against a repository session
 * held in lfdb, with cacheManager kept in step as documents are created, deleted or refreshed.
 * GetSingleEntry turns one row of repository columns into a CommonEntryItem with computed flags.
 * CreateEntry resolves a parent folder, creating missing folders through RecursiveCreateFolder
 * when asked, and then makes a document or folder. Import methods take an existing document from
 * GetActiveDocument, clear its pages where needed and fill it from an electronic file, text,
 * images or a PDF. Most page-clearing and text-extraction failures are swallowed, so an import can
 * succeed with partial text.
 */
namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    using System;
    using RA = Obnevio.RepositoryAccess;
    using OPWC = Obnevio.WebAccess.ClientLib;
    using LFSOW = Obnevio.OfficePlugin.Connector.LFSOWrapper;
    using Obnevio.OfficePlugin.WebAccess.Monitor;
    using Obnevio.DocumentServices;
    using Obnevio.OfficePlugin.Base.Utility;
    using System.IO;
    using Obnevio.OfficePlugin.Base;
    using Obnevio.PdfServices;

    /// <summary>
    /// Class to impmentat the IOPConnector
    /// </summary>
    partial class LFSOConnector : LFSOW.IOPConnector, IDisposable
    {
        /// <summary>
        /// Retrieves a Folder or Document entry by its ID
        /// </summary>
        /// <param name="entryId">Entry ID</param>
        /// <param name="columns">Columns</param>
        /// <returns>Folder or Document entry item</returns>
        public OPWC.CommonEntryItem GetSingleEntry(int entryId, string[] columns)
        {
            // System columns the flag and property mapping below always reads are requested first;
            // caller columns are appended after them.
            RA.EntryListingSettings settings = new RA.EntryListingSettings();
            settings.AddColumn(RA.SystemColumn.EntryId);
            settings.AddColumn(RA.SystemColumn.Path);
            settings.AddColumn(RA.SystemColumn.Name);
            settings.AddColumn(RA.SystemColumn.Flags);
            settings.AddColumn(RA.SystemColumn.LinkTargetType);
            settings.AddColumn(RA.SystemColumn.TemplateId);
            settings.AddColumn(RA.SystemColumn.TemplateName);
            settings.AddColumn(RA.SystemColumn.Color);
            settings.AddColumn(RA.SystemColumn.ClassificationLevel);
            settings.AddColumn(RA.SystemColumn.VolumeName);
            settings.AddColumn(RA.SystemColumn.Extension);
            settings.AddColumn(RA.SystemColumn.IsUnderVersionControl);
            settings.AddColumn(RA.SystemColumn.CheckoutUser);
            // Each caller code is either a known key in ColumnCodes or, with an "F_" prefix, a raw
            // column name with the prefix dropped ("F_Author" asks for "Author"); any other code
            // adds no column.
            foreach (string col in columns)
            {
                if (ColumnCodes.ContainsKey(col))
                {
                    settings.AddColumn(ColumnCodes[col]);
                }
                else if (col.StartsWith("F_"))
                {
                    settings.AddColumn(col.Substring(2));
                }
            }

            OPWC.CommonEntryItem entryInfo = new OPWC.CommonEntryItem();
            // The listing holds one entry, so every read below uses row 1; it is disposed once the
            // item has been filled.
            using (RA.SingleEntryListing listing = new RA.SingleEntryListing(entryId, settings, lfdb))
            {
                entryInfo.Id = (int)listing.GetDatum(1, RA.SystemColumn.EntryId);
                entryInfo.DisplayName = listing.GetDatumAsString(1, RA.SystemColumn.Name);
                string pathstring = listing.GetDatumAsString(1, RA.SystemColumn.Path);
                // Root entries avoid a doubled separator: a path of "\" with name "Doc" gives
                // "\Doc", while "\A" gives "\A\Doc".
                entryInfo.Path = pathstring == "\\" ? pathstring + entryInfo.DisplayName : pathstring + "\\" + entryInfo.DisplayName;
                RA.EntryType type = (RA.EntryType)listing.GetDatum(1, RA.SystemColumn.EntryType);
                RA.EntryType actualType = type;
                // Raw flag bits are mapped one by one onto CommonEntryFlags; every existing entry
                // starts with EF_EXIST.
                int flags = (int)listing.GetDatum(1, RA.SystemColumn.Flags);
                LFSOW.CommonEntryFlags entryflag = LFSOW.CommonEntryFlags.EF_EXIST;

                if ((flags & 0x0010) != 0)
                {
                    entryflag |= LFSOW.CommonEntryFlags.EF_ENCRYPTED;
                }
                if ((flags & 0x0080) != 0)
                {
                    entryflag |= LFSOW.CommonEntryFlags.EF_TEMPLATE;
                }
                // For a shortcut, the folder, record and broken flags come from the link target's
                // type instead of the shortcut's own type, and EF_SHORTCUT marks the indirection.
                if (type == RA.EntryType.Shortcut)
                {
                    entryflag |= LFSOW.CommonEntryFlags.EF_SHORTCUT;
                    actualType = (RA.EntryType)listing.GetDatum(1, RA.SystemColumn.LinkTargetType);
                    if (actualType == RA.EntryType.Folder || actualType == RA.EntryType.CabinetFolderView)
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_CABFOLDER;
                    }
                    if (actualType == RA.EntryType.CabinetFolderView)
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_CABRECORD;
                    }
                    // A type value of -2 is mapped straight to EF_BROKENSHORTCUT, and the same
                    // test is repeated for non-shortcut entries below.
                    if ((int)actualType == -2)
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_BROKENSHORTCUT;
                    }
                }
                else
                {
                    if (type == RA.EntryType.Folder || type == RA.EntryType.CabinetFolderView)
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_CABFOLDER;
                    }
                    if (type == RA.EntryType.CabinetFolderView)
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_CABRECORD;
                    }
                    if ((int)type == -2)
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_BROKENSHORTCUT;
                    }
                }

                string checkoutUser = listing.GetDatumAsString(1, RA.SystemColumn.CheckoutUser);
                // Any non-empty checkout user sets EF_CHECKEDOUT; EF_CHECKEDOUT_BY_ME is added
                // only when that user equals the session's user identity.
                if (!string.IsNullOrEmpty(checkoutUser))
                {
                    entryflag |= LFSOW.CommonEntryFlags.EF_CHECKEDOUT;

                    if (lfdb.UserIdentity.Equals(checkoutUser))
                    {
                        entryflag |= LFSOW.CommonEntryFlags.EF_CHECKEDOUT_BY_ME;
                    }
                }

                object isVerCtlObj = listing.GetDatum(1, RA.SystemColumn.IsUnderVersionControl);
                // Optional columns are type-checked before use, so a null or unexpected value
                // leaves the item's default in place instead of throwing on the cast.
                if (isVerCtlObj != null && isVerCtlObj is bool && (bool)isVerCtlObj)
                {
                    entryflag |= LFSOW.CommonEntryFlags.EF_VERSIONED;
                }

                object clsObj = listing.GetDatum(1, RA.SystemColumn.ClassificationLevel);
                if (clsObj != null && clsObj is int)
                {
                    entryInfo.ClassificationLevel = (int)clsObj;
                }

                entryInfo.Extension = listing.GetDatumAsString(1, RA.SystemColumn.Extension);
                entryInfo.VolumeName = listing.GetDatumAsString(1, RA.SystemColumn.VolumeName);
                entryInfo.Template = listing.GetDatumAsString(1, RA.SystemColumn.TemplateName);

                object templateIdObj = listing.GetDatum(1, RA.SystemColumn.TemplateId);
                if (templateIdObj != null && templateIdObj is int)
                {
                    entryInfo.TemplateId = (int)templateIdObj;
                }
                object lfcolor = listing.GetDatum(1, RA.SystemColumn.Color);
                if (lfcolor != null && lfcolor is RA.Common.LfColor)
                {
                    entryInfo.TemplateColor = ((RA.Common.LfColor)lfcolor).ToAbgr();
                }

                // The result array has one slot per requested code in the same order, so callers
                // can index it by the position of the code they asked for.
                OPWC.CommonColumnValue[] cols = new OPWC.CommonColumnValue[columns.Length];
                for (int i = 0; i < columns.Length; ++i)
                {
                    string col = columns[i];
                    if (ColumnCodes.ContainsKey(col))
                    {
                        cols[i] = new OPWC.CommonColumnValue
                        {
                            Code = col,
                            RawValue = listing.GetDatum(1, ColumnCodes[col]),
                            StringValue = listing.GetDatumAsString(1, ColumnCodes[col]),
                        };
                    }
                    else if (col.StartsWith("F_"))
                    {
                        string newCol = col.Substring(2);
                        cols[i] = new OPWC.CommonColumnValue
                        {
                            Code = col,
                            RawValue = listing.GetDatum(1, newCol),
                            StringValue = listing.GetDatumAsString(1, newCol),
                        };
                    }
                    else
                    {
                        // Unknown codes get CommonColumnValue.Default, which keeps the array
                        // aligned with columns.
                        cols[i] = OPWC.CommonColumnValue.Default;
                    }
                }
                entryInfo.Columns = cols;
                entryInfo.Flags = entryflag;

            }

            return entryInfo;
        }

        /// <summary>
        /// Creates a document or folder under entry.Parent.Path and writes the final path, id and
        /// name back into the same entry object, which is returned. Names may change because
        /// creation uses AutoRename.
        /// </summary>
        public OPWC.CommonEntry CreateEntry(OPWC.CommonEntry entry, LFSOW.CommonCreateEntryOptions options)
        {
            // With Recursive set, missing parent folders are created; otherwise the parent must
            // already exist.
            bool recursive = (options & LFSOW.CommonCreateEntryOptions.Recursive) == LFSOW.CommonCreateEntryOptions.Recursive;
            RA.EntryInfo parentEntry = null;
            RA.TokenSubstituter tokenSubstituter = new RA.TokenSubstituter(lfdb);
            tokenSubstituter.RegisterSystemTokens();
            // System tokens in the parent path are expanded against the root folder and the
            // session locale before the path is resolved.
            RA.ITokenSubstitutionContext tokenSubstitutionContext = RA.TokenSubstituter.GetDefaultContext(RA.Folder.GetRootFolder(lfdb));
            string substitutedParentPath = tokenSubstituter.SubstituteTokens(entry.Parent.Path, tokenSubstitutionContext, lfdb.GetSessionLocale());
            string name = entry.Name;
            if (recursive)
            {
                parentEntry = RecursiveCreateFolder(substitutedParentPath, lfdb);
            }
            else
            {
                // A shortcut parent is followed once to its target; the result is then used as a
                // folder by the cast below.
                parentEntry = RepositoryAccessHelper.GetEntryInfoSafely(substitutedParentPath, lfdb);
                if (parentEntry.EntryType == RA.EntryType.Shortcut)
                {
                    var shortCut = (RA.ShortcutInfo)parentEntry;
                    parentEntry = RepositoryAccessHelper.GetEntryInfoSafely(shortCut.TargetId, lfdb);
                }
            }
            // Stays null until the parent is cast, so the catch block can tell whether there is a
            // path to report.
            string createEntryPath = null;

            try
            {
                var fldEntry = (RA.FolderInfo)parentEntry;
                createEntryPath = fldEntry.Path + "\\" + name;
                if (entry.EntryType == LFSOW.CommonEntryType.Document)
                {
                    var document = new RA.DocumentInfo(lfdb);
                    RA.EntryNameOption eno = RA.EntryNameOption.AutoRename;
                    if (entry.Volume == null || string.IsNullOrEmpty(entry.Volume.Name))
                    {
                        // Without a volume name the document is created on the default volume;
                        // otherwise the named volume is passed.
                        document.Create(fldEntry, name, eno);
                    }
                    else
                    {
                        document.Create(fldEntry, name, entry.Volume.Name, eno);
                    }
                    // A negative classification level means no change; the level is written only
                    // when it differs from what creation assigned.
                    if (entry.ClassificationLevel >= 0 && entry.ClassificationLevel != document.ClassificationLevel)
                    {
                        document.ClassificationLevel = entry.ClassificationLevel;
                    }
                    document.Save();

                    // Unless NoTemplate is set, extension and MIME type are stored as well, with
                    // null turned into an empty string, and saved a second time.
                    if ((options & LFSOW.CommonCreateEntryOptions.NoTemplate) != LFSOW.CommonCreateEntryOptions.NoTemplate)
                    {
                        document.Extension = entry.Extension ?? "";
                        document.MimeType = entry.MimeType ?? "";
                        document.Save();
                    }

                    // A positive LinkGroupId appends the new document as the next version of that
                    // group: a MaxVersion of 3 makes it version 4, with LinkGroupComment as its
                    // comment.
                    if (entry.LinkGroupId > 0)
                    {
                        RA.VersionGroup link = new RA.VersionGroup(entry.LinkGroupId, lfdb);
                        int version = link.MaxVersion;
                        link.SetDocumentVersion(document.Id, version + 1, entry.LinkGroupComment);
                        link.Save();
                    }
                    // The new document is cached under its id so that later GetActiveDocument
                    // calls can find it without another lookup.
                    cacheManager.CacheItem(document.Id, document);
                    entry.Path = document.Path;
                    entry.Id = document.Id;
                    entry.Name = document.Name;
                    entry.Parent.Id = fldEntry.Id;
                    entry.IsVersioned = document.IsUnderVersionControl;
                }
                if (entry.EntryType == LFSOW.CommonEntryType.Folder)
                {
                    // An existing folder with the same name is reused; any failure to find it
                    // falls through to creating a new one.
                    try
                    {
                        RA.FolderInfo folder = RA.Folder.GetFolderInfo(fldEntry, name, lfdb);

                        entry.Path = folder.Path;
                        entry.Id = folder.Id;
                        entry.Name = folder.Name;
                    }
                    catch
                    {
                        using (RA.FolderInfo folder = new RA.FolderInfo(lfdb))
                        {
                            folder.Create(fldEntry, name, "", RA.EntryNameOption.AutoRename);
                            // Here any non-zero level is applied and saved, unlike the document
                            // branch, which accepts zero and requires a differing value.
                            if (entry.ClassificationLevel != 0)
                            {
                                folder.ClassificationLevel = entry.ClassificationLevel;
                                folder.Save();
                            }

                            entry.Path = folder.Path;
                            entry.Id = folder.Id;
                            entry.Name = folder.Name;
                        }
                    }
                }
            }
            catch (RA.ObnevioRepositoryException lfex)
            {
                // Repository errors are rethrown as a new exception whose message adds the entry
                // type and target path and which keeps the original ErrorCode. Errors raised
                // before the path is known are rethrown unchanged.
                if (entry != null && !string.IsNullOrWhiteSpace(createEntryPath))
                {
                    var newException = new RA.ObnevioRepositoryException($"{lfex.Message} {entry.EntryType} '{createEntryPath}'", lfex)
                    {
                        ErrorCode = lfex.ErrorCode
                    };
                    EventLogger.LogException(newException);
                    throw newException;
                }
                throw;
            }
            return entry;
        }

        /// <summary>
        /// Creates a folder in a given path. This creates any missing intermediate
        /// folders along the way.
        /// </summary>
        /// <param name="path">An entry path</param>
        /// <param name="session">Repository Session</param>
        /// <returns>The folder at the given path</returns>
        private static RA.FolderInfo RecursiveCreateFolder(string path, RA.ISession session)
        {
            // Trailing separators are dropped so "\A\B\" and "\A\B" resolve alike; an empty
            // result, as from "\" or "", stands for the root.
            string pathWithoutTrailingSeparator = path.TrimEnd('\\');
            if (string.IsNullOrEmpty(pathWithoutTrailingSeparator))
            {
                return RA.Folder.GetRootFolder(session);
            }

            try
            {
                var entry = RepositoryAccessHelper.GetEntryInfoSafely(pathWithoutTrailingSeparator, session);
                // Folders and cabinet views are returned as they are, and a shortcut whose target
                // is one of these resolves to that target. Any other entry raises error 9002,
                // which the catch below rethrows.
                if (entry.EntryType == RA.EntryType.CabinetFolderView || entry.EntryType == RA.EntryType.Folder)
                {
                    return (RA.FolderInfo)entry;
                }
                else if (entry.EntryType == RA.EntryType.Shortcut)
                {
                    var shortCut = (RA.ShortcutInfo)entry;
                    if (shortCut.TargetType == RA.EntryType.CabinetFolderView || shortCut.TargetType == RA.EntryType.Folder)
                    {
                        return RA.Folder.GetFolderInfo(shortCut.TargetId, session);
                    }
                }
                throw new RA.ObnevioRepositoryException(9002);
            }
            catch (RA.ObnevioRepositoryException e)
            {
                // Only error code 9001 leads to creating a folder; any other code is rethrown
                // unchanged.
                if (e.ErrorCode == 9001)
                {
                    // The path is split at its last separator: "\A\B" gives parent "\A" and name
                    // "B", and "\A" gives parent "", which the recursive call turns into the root.
                    // A path with no separator has its parent set to "\".
                    int lastIndex = pathWithoutTrailingSeparator.LastIndexOf('\\');
                    string parentPath;
                    string tobecreatedname;
                    if (lastIndex == -1)
                    {
                        parentPath = "\\";
                        tobecreatedname = pathWithoutTrailingSeparator;
                    }
                    else
                    {
                        parentPath = pathWithoutTrailingSeparator.Substring(0, lastIndex);
                        tobecreatedname = pathWithoutTrailingSeparator.Substring(lastIndex + 1);
                    }
                    // The parent is resolved or created first through recursion, so each missing
                    // level is created from the top down.
                    var folder = RecursiveCreateFolder(parentPath, session);
                    using (RA.FolderInfo created = new RA.FolderInfo(session))
                    {
                        // EntryNameOption.Fail is used here, so a name clash raises an error
                        // instead of creating a renamed folder.
                        created.Create(folder, tobecreatedname, RA.EntryNameOption.Fail);
                        return created;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the document with the given id and saves the change; the cache entry is dropped
        /// only after the save returns without an exception.
        /// </summary>
        public void DeleteEntry(int entryId)
        {
            var entry = GetActiveDocument(entryId);
            entry.Delete();
            entry.Save();
            cacheManager.RemoveItem(entryId);
        }

        /// <summary>
        /// With isSource true the existing entry becomes the link source and the imported entry the
        /// target; with false the roles are swapped. The link is created with an empty string for
        /// its text.
        /// </summary>
        public void CreateEntryLink(int importedEntryId, int existEntryId, int linkId, bool isSource)
        {
            var currentEntry = GetActiveDocument(importedEntryId);
            var linkEntry = GetActiveDocument(existEntryId);
            RA.EntryLink.Create(isSource ? linkEntry : currentEntry, !isSource ? linkEntry : currentEntry, linkId, string.Empty, lfdb);
        }


        /// <summary>
        /// Update the classification level for a document, if the document
        /// has a different classification level than clsLevel.
        /// </summary>
        /// <param name="entryId">The entry ID of the document</param>
        /// <param name="clsLevel">The expected classification level</param>
        public void UpdateEntryClassificationLevel(int entryId, int clsLevel)
        {
            // A negative level leaves the document untouched; otherwise the document is saved even
            // when the level already matched.
            if (clsLevel >= 0)
            {
                var doc = GetActiveDocument(entryId);
                if (doc.ClassificationLevel != clsLevel)
                {
                    doc.ClassificationLevel = clsLevel;
                }
                doc.Save();
            }
        }
        /// <summary>
        /// Drops cached entries: an id of zero or less clears the whole cache, and the single-item
        /// removal still runs afterwards.
        /// </summary>
        public void RefreshEntry(int entryId)
        {
            if (entryId <= 0)
            {
                cacheManager.RemoveAll();
            }

            cacheManager.RemoveItem(entryId);
        }

        /// <summary>
        /// Applies comment and label changes to one numbered version from the document's history
        /// and saves that version once at the end.
        /// </summary>
        public void UpdateDocumentVersion(int entryId, int version, OPWC.CommonVersionDetails details)
        {
            var documentEntry = GetActiveDocument(entryId);
            RA.DocumentVersion targetRevision = null;
            // Linear search over the version history, stopping at the first version whose number
            // matches.
            foreach (RA.IDocumentVersion dv in documentEntry.GetVersionHistory())
            {
                RA.DocumentVersion curDocVersion = (RA.DocumentVersion)dv;
                if (curDocVersion.Version == version)
                {
                    targetRevision = curDocVersion;
                    break;
                }
            }
            if (targetRevision == null)
            {
                // A version number that is not in the history raises repository error 9102, and
                // nothing is changed.
                throw new RA.ObnevioRepositoryException(9102);
            }
            // The comment is written only when SaveComment is set, so an empty comment can clear
            // the old one.
            if (details.SaveComment)
            {
                targetRevision.Comment = details.Comment;
            }
            // Additions run before deletions, so a label that appears in both lists ends up
            // removed.
            foreach (var label in details.AddedLabels)
            {
                targetRevision.AddLabel(label, default(RA.LabelConflictStrategy));
            }
            foreach (var label in details.DeletedLabels)
            {
                targetRevision.RemoveLabel(label);
            }
            targetRevision.Save();
        }

        public void ImportEdoc(int entryId, OPWC.CommonElectFile efile)
        {
            // Sync details are recorded only when an ObnevioDocInfo is found in the file's own
            // directory.
            var document = GetActiveDocument(entryId);
            ObnevioDocInfo docInfo = null;
            // A ObnevioDocInfo beside the file records sync results, but only when its EntryId
            // matches; a mismatch is logged and the sync info is left untouched.
            if (!string.IsNullOrWhiteSpace(efile.ElectFilePath))
            {
                string efileparentDir = new FileInfo(efile.ElectFilePath).Directory.FullName;
                if (ObnevioDocInfo.Exists(efileparentDir))
                {
                    docInfo = ObnevioDocInfo.Load(efileparentDir);
                    if (docInfo.EntryId != entryId)
                    {
                        EventLogger.LogInformation(string.Format("{0}.{1} - {2}.{3} {4} not equal {5} {6}", nameof(LFSOConnector), nameof(ImportEdoc), nameof(ObnevioDocInfo), nameof(ObnevioDocInfo.EntryId), docInfo.EntryId, nameof(entryId), entryId));
                    }
                }
            }

            try
            {
                // Copies the file in 32768-byte blocks.
                this.ImportEdoc(efile, 32768, document);
            }
            catch (Exception ex)
            {
                // On failure, the sync info records the time and error message when it belongs to
                // this entry, and the exception is rethrown in every case.
                if (docInfo?.EntryId == entryId)
                {
                    docInfo.UpdateSyncInfoAndSave(DateTime.UtcNow, ex.Message);
                    EventLogger.LogWarning(string.Format("{0}.{1} - Document {2} - Failed to {3} - Succesfully updated {4}.{5}: {6}", nameof(LFSOConnector), nameof(ImportEdoc), docInfo.EntryId, nameof(ImportEdoc), nameof(ObnevioDocInfo), nameof(ObnevioDocInfo.UpdateSyncInfoAndSave), ex.Message));
                }
                throw;
            }

            try
            {
                // On success the sync info records the time with a null error; a failure to save
                // it is only logged and does not fail the import.
                if (docInfo?.EntryId == entryId)
                {
                    docInfo.UpdateSyncInfoAndSave(DateTime.UtcNow, null);
                    EventLogger.LogInformation(string.Format("{0}.{1} - Document {2} - {3} Completed - Succesfully updated {4}.{5}", nameof(LFSOConnector), nameof(ImportEdoc), docInfo?.EntryId, nameof(ImportEdoc), nameof(ObnevioDocInfo), nameof(ObnevioDocInfo.UpdateSyncInfoAndSave)));
                }
            }
            catch (Exception)
            {
                EventLogger.LogWarning(string.Format("{0}.{1} - Document {2} - Failed to udpate {3}.{4}", nameof(LFSOConnector), nameof(ImportEdoc), docInfo.EntryId, nameof(ObnevioDocInfo), nameof(ObnevioDocInfo.UpdateSyncInfoAndSave)));
            }
        }

        /// <summary>
        /// Writes the file's bytes as the document's electronic document, then replaces its text
        /// pages from a text file or from automatic extraction. BLOCK sets the read buffer size.
        /// </summary>
        private void ImportEdoc(OPWC.CommonElectFile efile, int BLOCK, RA.DocumentInfo document)
        {
            // A missing electronic file skips only the copy; the text steps below still run.
            if (LongFile.Exists(efile.ElectFilePath))
            {
                using (var ef = LongFile.OpenRead(efile.ElectFilePath))
                {
                    string mimeType = MimeTypeHelper.GetMimeType(efile.Extension);
                    // import edoc

                    byte[] buffer = new byte[BLOCK];
                    int bytes;
                    // The stream is opened with the file's full length, and the text is written
                    // block by block until Read returns 0.
                    using (var edocStream = document.WriteEdoc(mimeType, ef.Length))
                    {
                        while ((bytes = ef.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            edocStream.Write(buffer, 0, bytes);
                            // The divisor is the length plus one, which avoids division by zero
                            // for an empty file and keeps the value below 100. For example, a
                            // 65535-byte file reports 50 after its first 32768 bytes.
                            ProgressPercent = (int)(100 * ef.Position / (ef.Length + 1));
                        }
                    }

                    if (!string.IsNullOrEmpty(efile.Extension))
                    {
                        // A leading dot is dropped before storing, so ".docx" is saved as "docx".
                        document.Extension = efile.Extension.StartsWith(".") ? efile.Extension.Substring(1) : efile.Extension;
                        document.Save();
                    }
                }
            }

            // Old pages are cleared only when new text will be supplied. The purge time is taken
            // before deletion, and any failure here is ignored.
            if (efile.HasText || efile.AutoGenerateText)
            {
                try
                {
                    var now = DateTime.UtcNow;
                    document.DeletePages(document.AllPages);
                    PurgePages(now, document.Uuid);
                }
                catch
                {
                }
            }
            // A text file takes priority over automatic extraction. Its lines are split into pages
            // by connectorOptions.ImportBreak.
            if (efile.HasText && LongFile.Exists(efile.TextPath))
            {
                var documentImporter = new DocumentImporter();
                documentImporter.PagePosition = 1;
                documentImporter.OverwritePages = true;
                documentImporter.Document = document;
                documentImporter.TextLinesPerPage = connectorOptions.ImportBreak;
                if (efile.HasText && LongFile.Exists(efile.TextPath))
                {
                    documentImporter.ImportText(efile.TextPath);
                }
            }
            else if (efile.AutoGenerateText)
            {
                // The extension for extraction comes from the file path, not from efile.Extension.
                // A path without one stops here with the pages already cleared.
                var extension = LongPath.GetExtension(efile.ElectFilePath);
                if (string.IsNullOrEmpty(extension))
                {
                    return;
                }

                extension = extension.StartsWith(".") ? extension.Substring(1) : extension;
                try
                {
                    // An unavailable extractor or an unsupported extension leaves the document
                    // without text, and extraction errors are swallowed.
                    if (TextExtractor.IsExtractorAvailable())
                    {
                        var textExtractor = TextExtractor.LoadExtractor();
                        if (!textExtractor.IsExtensionSupported(extension))
                        {
                            return;
                        }
                        textExtractor.OverwriteText = true;
                        textExtractor.PagePosition = 1;
                        textExtractor.ExtractFrom(document);
                    }
                }
                catch
                {
                }
            }
        }

		/// <summary>
		/// Text and image files are imported straight into the document's pages from page 1,
		/// overwriting existing ones without a separate clearing step. Any other type is treated as
		/// an electronic file.
		/// </summary>
		public void ImportDocument(int entryId, LFSOW.ImportFileType fileType, string filePath)
		{
            if (fileType == LFSOW.ImportFileType.IMPORT_FILE_TYPE_TXT || fileType == LFSOW.ImportFileType.IMPORT_FILE_TYPE_IMAGE)
            {
                var document = GetActiveDocument(entryId);
                var documentImporter = new DocumentImporter();
                documentImporter.PagePosition = 1;
                documentImporter.OverwritePages = true;
                documentImporter.Document = document;
                if (fileType == LFSOW.ImportFileType.IMPORT_FILE_TYPE_IMAGE)
                {
                    documentImporter.ImportImages(filePath);
                }
                else
                {
                    documentImporter.ImportText(filePath);
                }
            }
            else
            {
                // Path.GetExtension keeps the leading dot, which the electronic import strips
                // before saving the extension.
                var efile = new OPWC.CommonElectFile
                {
                    ElectFilePath = filePath,
                    Extension = System.IO.Path.GetExtension(filePath)
                };
                ImportEdoc(entryId, efile);
            }
		}

        /// <summary>
        /// Replaces the document's pages with content from a PDF and returns true. On any failure
        /// the callback's return value is returned instead.
        /// </summary>
        public bool ImportPDF(int entryId, string pdfFile, OPWC.CommonPDFImportOptions pdfOpts, LFSOW.PDFImportExceptionHandler exceptionCallback)
        {
            var document = GetActiveDocument(entryId);
            // Existing pages are cleared only when there are any, and clearing errors are ignored.
            if (document.PageCount > 0)
            {
                try
                {
                    var now = DateTime.UtcNow;
                    document.DeletePages(document.AllPages);
                    PurgePages(now, document.Uuid);
                }
                catch
                {
                }
            }

            try
            {
                var pdfImporter = new PdfExtractor("<PDF_EXTRACTOR_LICENSE_KEY>");
                // Page records are created for text-only and page imports. Images and annotation
                // conversion need ImportPDFPages, with ConvertPDFAnnots also required for
                // annotations.
                pdfImporter.ImportPages  = pdfOpts.ImportText || pdfOpts.ImportPDFPages;
                pdfImporter.ImportImages = pdfOpts.ImportPDFPages;
                // The PDF is kept as the electronic document unless pages are imported without
                // ImportPDFEdoc; with ImportPDFPages false it is always kept.
                pdfImporter.ImportEdoc   = !pdfOpts.ImportPDFPages || pdfOpts.ImportPDFEdoc;
                pdfImporter.ImportAnnotations = pdfOpts.ImportPDFPages && pdfOpts.ConvertPDFAnnots;
                pdfImporter.ImportText = pdfOpts.ImportText;
                pdfImporter.MonochromeImages = pdfOpts.Monochrome;
                pdfImporter.ImageResolution  = pdfOpts.Resolution;

                // IncludePDFAnnots chooses vector rendering of the document, otherwise raster.
                if (pdfOpts.IncludePDFAnnots)
                {
                    pdfImporter.PDFContent = PdfExtractor.PDFContentType.Document_Vector;
                }
                else
                {
                    pdfImporter.PDFContent = PdfExtractor.PDFContentType.Document_Raster;
                }
                // One password is used as both the user and the owner password, and only when it
                // is non-empty.
                if (!string.IsNullOrEmpty(pdfOpts.Password))
                {
                    pdfImporter.UserPassword = pdfOpts.Password;
                    pdfImporter.OwnerPassword = pdfOpts.Password;
                }

                pdfImporter.ImportPDFFile(pdfFile, document);
                return true;
            }
            catch (Exception ex)
            {
                return exceptionCallback(ex, this, entryId, pdfFile, pdfOpts);
            }
        }

		/// <summary>
		/// Rebuilds a document's text pages from a text file when it exists, otherwise by
		/// extraction from the electronic file. Unlike ImportEdoc, no lines-per-page limit is set
		/// here.
		/// </summary>
		public void TextEtraction(int entryId, string electFilePath, string txtFilePath)
		{
            var document = GetActiveDocument(entryId);
            // When a text file exists, old pages are cleared first, ignoring errors, and the text
            // is imported from page 1.
            if (LongFile.Exists(txtFilePath))
            {
                try
                {
                    var now = DateTime.UtcNow;
                    document.DeletePages(document.AllPages);
                    PurgePages(now, document.Uuid);
                }
                catch
                {
                }
                var documentImporter = new DocumentImporter();
                documentImporter.PagePosition = 1;
                documentImporter.OverwritePages = true;
                documentImporter.Document = document;
                documentImporter.ImportText(txtFilePath);
            }
            else
            {
                // Without an extension nothing is extracted and the existing pages stay.
                var extension = LongPath.GetExtension(electFilePath);
                if (string.IsNullOrEmpty(extension))
                {
                    return;
                }

                extension = extension.StartsWith(".") ? extension.Substring(1) : extension;
                try
                {
                    if (TextExtractor.IsExtractorAvailable())
                    {
                        var textExtractor = TextExtractor.LoadExtractor();
                        if (!textExtractor.IsExtensionSupported(extension))
                        {
                            return;
                        }

                        // Pages are cleared only once an extractor is known to be available and
                        // to read the extension, so an unsupported extension keeps the pages.
                        try
                        {
                            var now = DateTime.UtcNow;
                            document.DeletePages(document.AllPages);
                            PurgePages(now, document.Uuid);
                        }
                        catch
                        {
                        }

                        textExtractor.OverwriteText = true;
                        textExtractor.PagePosition = 1;
                        textExtractor.ExtractFrom(document);
                    }
                }
                catch
                {
                }
            }
		}
	}
}
