/*
 * Builds lists of CommonEntryItem from three repository listings: the contents of a folder (or of
 * a shortcut's target folder), the entries of a named user area, and the results of a search
 * command. Each public method creates a settings object with a fixed set of system columns plus
 * any caller-requested codes found in ColumnCodes. It then opens a listing and walks its rows,
 * turning raw datums into id, path, flags, template data and one column value per requested code.
 * All three use the connector's lfdb session for lookups and for the checkout identity check. The
 * per-row mapping is written out separately in each method, so a change to how flags or columns
 * are mapped has to be made in all three.
 */
using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    using WebAccess = Obnevio.WebAccess;
    internal partial class LFSOConnector : IOPConnector, IDisposable
    {
        /// <summary>
        /// Resolves entryId to a folder and lists its direct children, sorted by name in ascending
        /// order, with shortcuts included. The entry must be a folder or a shortcut. Any other
        /// entry type fails the cast to FolderInfo below with an InvalidCastException. columns must
        /// be non-null because it is iterated both when building the settings and for every row. An
        /// empty array gives items whose Columns array is empty.
        /// </summary>
        public System.Collections.Generic.ICollection<WebAccess.ClientLib.CommonEntryItem> GetEntryListing(int entryId, string[] columns)
        {
            // Holds either the shortcut's target or the entry itself, and is disposed once the
            // listing has been read.
            FolderInfo folder = null;
            EntryInfo entry = RepositoryAccessHelper.GetEntryInfoSafely(entryId, lfdb);
            // A shortcut is followed exactly once, to the folder named by its TargetId; the
            // listing is then taken from that folder, not from the shortcut.
            if (entry.EntryType == EntryType.Shortcut)
            {
                folder = Folder.GetFolderInfo(((ShortcutInfo)entry).TargetId, lfdb);
            }
            else
            {
                folder = (FolderInfo)entry;
            }
              
            // Stays empty when the folder has no rows, so callers get an empty collection rather
            // than null.
            List<WebAccess.ClientLib.CommonEntryItem> results = new List<WebAccess.ClientLib.CommonEntryItem>();
            
            // These columns are requested whatever the caller asks for, because the row loop reads
            // each of them to fill the fixed fields and flags of every item.
            EntryListingSettings settings = new EntryListingSettings();
            settings.AddColumn(SystemColumn.Id);
            settings.AddColumn(SystemColumn.ParentPath);
            settings.AddColumn(SystemColumn.Name);
            settings.AddColumn(SystemColumn.Flags);
            settings.AddColumn(SystemColumn.ReferencedEntryType);
            settings.AddColumn(SystemColumn.TemplateId);
            settings.AddColumn(SystemColumn.Template);
            settings.AddColumn(SystemColumn.TemplateColor);
            settings.AddColumn(SystemColumn.ClassificationLevel);
            settings.AddColumn(SystemColumn.Date);
            settings.AddColumn(SystemColumn.Extension);
            settings.AddColumn(SystemColumn.IsDocMarkup);
            settings.AddColumn(SystemColumn.Checkout);
            // Only codes present in ColumnCodes are added to the listing. Unknown codes are
            // skipped here and later receive CommonColumnValue.Default in the item's Columns
            // array.
            foreach (String column in columns)
            {
                if (ColumnCodes.ContainsKey(column))
                {
                    settings.AddColumn(ColumnCodes[column]);
                }
            }
            // Sorting by name in ascending order fixes the order of the returned list; EntryFilter
            // Both and IncludeShortcuts decide which kinds of children appear in it.
            settings.SortColumn = new ColumnSpecifier(SystemColumn.Name);
            settings.SortDirection = SortDirection.Ascending;
            settings.EntryFilter = EntryTypeFilter.Both;
            settings.IncludeShortcuts = true;

            // The using block disposes the listing even if mapping a row throws; the folder itself
            // is disposed only after this block ends normally.
            using (FolderListing listing = folder.OpenFolderListing(settings, 300))
            {
                // Listing rows are 1-based, so the loop runs from 1 through RowCount inclusive;
                // starting at 0 would read a row that does not exist.
                for (int i = 1; i <= listing.RowCount; i++)
                {
                    WebAccess.ClientLib.CommonEntryItem entryItem = new WebAccess.ClientLib.CommonEntryItem();
                    entryItem.Id = (int)listing.GetDatum(i, SystemColumn.Id);
                    string path = listing.GetDatumAsString(i, SystemColumn.ParentPath);
                    entryItem.DisplayName = listing.GetDatumAsString(i, SystemColumn.Name);
                    // The root parent path is a single backslash, so no separator is added there:
                    // parent "\" with name "Docs" gives "\Docs", while parent "\Projects" gives
                    // "\Projects\Docs" instead of a doubled separator.
                    entryItem.Path = (path == "\\") ? path + entryItem.DisplayName : path + "\\" + entryItem.DisplayName;
                    EntryType entryType = (EntryType)listing.GetDatum(i, SystemColumn.Type);
                    // Starts as the entry's own type and is replaced by the referenced type only
                    // for shortcuts.
                    EntryType referencedEntryType = entryType;
                    int flags = (int)listing.GetDatum(i, SystemColumn.Flags);

                    // Valid is always set; every other flag is ORed on top, so an item for a plain
                    // document with no raw bits set carries only Valid.
                    CommonEntryFlags entryItemFlags = CommonEntryFlags.Valid;
                    // Raw bit 0x10 maps to Template and bit 0x80 to VolumeView. For example, raw
                    // flags 0x90 set both, and 0x20 sets neither.
                    if ((flags & 0x10) != 0)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.Template;
                    }

                    if ((flags & 0x80) != 0)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.VolumeView;
                    }

                    // For a shortcut, the folder-like flags come from the type it points to. A
                    // shortcut to a folder therefore ends up as Valid | Shortcut | Folder.
                    if (entryType == EntryType.Shortcut)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.Shortcut;
                        referencedEntryType = (EntryType)listing.GetDatum(i, SystemColumn.ReferencedEntryType);

                        // A saved-search folder counts as a folder and also gets SavedSearch,
                        // while a search folder gets SearchFolder but not Folder.
                        if (referencedEntryType == EntryType.Folder || referencedEntryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Folder;
                        }

                        if (referencedEntryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SavedSearch; 
                        }

                        if (referencedEntryType == EntryType.SearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SearchFolder;
                        }
                    }
                    else
                    {
                        // Non-shortcut entries use the same mapping as above, applied to their own
                        // type.
                        if (entryType == EntryType.Folder || entryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Folder;
                        }

                        if (entryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SavedSearch;
                        }

                        if (entryType == EntryType.SearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SearchFolder;
                        }
                    }

                    // Any non-empty checkout value sets CheckedOut. CheckedOutForEdit is added
                    // only when that value equals the session's UserIdentity, so an entry checked
                    // out by another user carries CheckedOut alone.
                    string userIdentity = listing.GetDatumAsString(i, SystemColumn.Checkout);
                    if (!String.IsNullOrEmpty(userIdentity))
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.CheckedOut;
                        if (lfdb.UserIdentity.Equals(userIdentity))
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.CheckedOutForEdit;
                        }
                    }
                    // The datum may be null or of another type; only a boxed true sets Annotate,
                    // and false, null or a non-bool value leave it unset.
                    object isMarkup = listing.GetDatum(i, SystemColumn.IsDocMarkup);
                    if (isMarkup != null && isMarkup is bool && (bool)isMarkup)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.Annotate;
                    }

                    // ClassificationLevel is copied only when the datum is a boxed int; otherwise
                    // the item keeps its default value.
                    object temp = listing.GetDatum(i, SystemColumn.ClassificationLevel);
                    if (temp != null && temp is int)
                    {
                        entryItem.ClassificationLevel = (int)temp;
                    }

                    entryItem.Extension = listing.GetDatumAsString(i, SystemColumn.Extension);

                    entryItem.Template = listing.GetDatumAsString(i, SystemColumn.Template);
                    // TemplateId is copied only when the datum is a boxed int, so entries without
                    // a template keep the default id while Template holds whatever string the
                    // listing returns.
                    object templateId = listing.GetDatum(i, SystemColumn.TemplateId);
                    if (templateId != null && templateId is int)
                    {
                        entryItem.TemplateId = (int)templateId;
                    }
                    object color = listing.GetDatum(i, SystemColumn.TemplateColor);
                    // A TemplateColor datum is kept only when it is an LfColor, and it is stored
                    // as the integer returned by ToAbgr.
                    if (color != null && color is RepositoryAccess.Common.LfColor)
                    {
                        entryItem.TemplateColor = ((RepositoryAccess.Common.LfColor)color).ToAbgr();
                    }
                    
                    //Column Data
                    WebAccess.ClientLib.CommonColumnValue[] columnResults = new WebAccess.ClientLib.CommonColumnValue[columns.Length];
                    // The output array is parallel to the columns argument: position n always
                    // describes columns[n], whether or not that code is known. With columns { "a",
                    // "x" } and only "a" in ColumnCodes, the result is { value of a, Default }.
                    for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
                    {
                        String columnCode = columns[columnIndex];

                        if (ColumnCodes.ContainsKey(columnCode))
                        {
                            // The raw and string forms are both read through the same ColumnCodes
                            // entry, so Code echoes the caller's own code text, not the system
                            // column.
                            columnResults[columnIndex] = new WebAccess.ClientLib.CommonColumnValue
                            {
                                Code = columnCode,
                                RawValue = listing.GetDatum(i, ColumnCodes[columnCode]),
                                StringValue = listing.GetDatumAsString(i, ColumnCodes[columnCode])
                            };
                        }
                        else
                        {
                            columnResults[columnIndex] = WebAccess.ClientLib.CommonColumnValue.Default;
                        }
                    }
                    // Columns and Flags are assigned last, after every part of the row has been
                    // read.
                    entryItem.Columns = columnResults;
                    entryItem.Flags = entryItemFlags;
                    results.Add(entryItem);
                }
            }
            // The listing has already been disposed at this point. When the entry was itself a
            // folder, this disposes that same entry object.
            folder.Dispose();
            return results;
        }

        /// <summary>
        /// Lists the entries of the user area named userAreaName, using the same columns, sort
        /// order, filter and per-row mapping as GetEntryListing. If UserArea.GetInfo throws for any
        /// reason, including an unknown name, the method returns an empty list instead of
        /// propagating the exception. columns must be non-null.
        /// </summary>
        public System.Collections.Generic.ICollection<WebAccess.ClientLib.CommonEntryItem> GetUserAreaListing(String userAreaName, string[] columns)
        {
            UserAreaInfo userAreaInfo;
            // The catch applies only to the lookup; exceptions raised while building or reading
            // the listing still reach the caller.
            try
            {
                userAreaInfo = UserArea.GetInfo(userAreaName, lfdb);
            }
            catch
            {
                return new List<WebAccess.ClientLib.CommonEntryItem>();
            }

            List<WebAccess.ClientLib.CommonEntryItem> results = new List<WebAccess.ClientLib.CommonEntryItem>();

            // The same fixed column set as the folder listing, so the row loop below can read the
            // same system columns.
            EntryListingSettings settings = new EntryListingSettings();
            settings.AddColumn(SystemColumn.Id);
            settings.AddColumn(SystemColumn.ParentPath);
            settings.AddColumn(SystemColumn.Name);
            settings.AddColumn(SystemColumn.Flags);
            settings.AddColumn(SystemColumn.ReferencedEntryType);
            settings.AddColumn(SystemColumn.TemplateId);
            settings.AddColumn(SystemColumn.Template);
            settings.AddColumn(SystemColumn.TemplateColor);
            settings.AddColumn(SystemColumn.ClassificationLevel);
            settings.AddColumn(SystemColumn.Date);
            settings.AddColumn(SystemColumn.Extension);
            settings.AddColumn(SystemColumn.IsDocMarkup);
            settings.AddColumn(SystemColumn.Checkout);
            // As in the folder listing, unknown codes are not requested and later become Default
            // entries.
            foreach (String column in columns)
            {
                if (ColumnCodes.ContainsKey(column))
                {
                    settings.AddColumn(ColumnCodes[column]);
                }
            }
            settings.SortColumn = new ColumnSpecifier(SystemColumn.Name);
            settings.SortDirection = SortDirection.Ascending;
            settings.EntryFilter = EntryTypeFilter.Both;
            settings.IncludeShortcuts = true;
            // The listing comes from the user area info, not from a folder, so unlike
            // GetEntryListing there is no extra folder object to dispose afterwards.
            using (UserAreaEntryListing listing = userAreaInfo.GetEntryListing(settings, 300))
            {
                // Rows are 1-based here as well.
                for (int i = 1; i <= listing.RowCount; i++)
                {
                    WebAccess.ClientLib.CommonEntryItem entryItem = new WebAccess.ClientLib.CommonEntryItem();
                    entryItem.Id = (int)listing.GetDatum(i, SystemColumn.Id);
                    string path = listing.GetDatumAsString(i, SystemColumn.ParentPath);
                    entryItem.DisplayName = listing.GetDatumAsString(i, SystemColumn.Name);
                    // Root-path handling matches the folder listing: "\" plus "Docs" gives
                    // "\Docs".
                    entryItem.Path = (path == "\\") ? path + entryItem.DisplayName : path + "\\" + entryItem.DisplayName;
                    EntryType entryType = (EntryType)listing.GetDatum(i, SystemColumn.Type);
                    EntryType referencedEntryType = entryType;
                    int flags = (int)listing.GetDatum(i, SystemColumn.Flags);

                    // The flag mapping from here on matches GetEntryListing line for line; keep
                    // the three copies in step when changing it.
                    CommonEntryFlags entryItemFlags = CommonEntryFlags.Valid;
                    if ((flags & 0x10) != 0)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.Template;
                    }

                    if ((flags & 0x80) != 0)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.VolumeView;
                    }

                    // Shortcut rows take their Folder, SavedSearch and SearchFolder flags from the
                    // referenced type.
                    if (entryType == EntryType.Shortcut)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.Shortcut;
                        referencedEntryType = (EntryType)listing.GetDatum(i, SystemColumn.ReferencedEntryType);

                        if (referencedEntryType == EntryType.Folder || referencedEntryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Folder;
                        }

                        if (referencedEntryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SavedSearch;
                        }

                        if (referencedEntryType == EntryType.SearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SearchFolder;
                        }
                    }
                    else
                    {
                        if (entryType == EntryType.Folder || entryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Folder;
                        }

                        if (entryType == EntryType.QueryToolSavedSearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SavedSearch;
                        }

                        if (entryType == EntryType.SearchFolder)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.SearchFolder;
                        }
                    }

                    // CheckedOutForEdit requires both a non-empty checkout value and equality with
                    // lfdb.UserIdentity.
                    string userIdentity = listing.GetDatumAsString(i, SystemColumn.Checkout);
                    if (!String.IsNullOrEmpty(userIdentity))
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.CheckedOut;
                        if (lfdb.UserIdentity.Equals(userIdentity))
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.CheckedOutForEdit;
                        }
                    }
                    object isMarkup = listing.GetDatum(i, SystemColumn.IsDocMarkup);
                    if (isMarkup != null && isMarkup is bool && (bool)isMarkup)
                    {
                        entryItemFlags = entryItemFlags | CommonEntryFlags.Annotate;
                    }
                    // ClassificationLevel is copied only when the datum is an int.
                    object temp = listing.GetDatum(i, SystemColumn.ClassificationLevel);
                    if (temp != null && temp is int)
                    {
                        entryItem.ClassificationLevel = (int)temp;
                    }

                    entryItem.Extension = listing.GetDatumAsString(i, SystemColumn.Extension);

                    entryItem.Template = listing.GetDatumAsString(i, SystemColumn.Template);
                    object templateId = listing.GetDatum(i, SystemColumn.TemplateId);
                    if (templateId != null && templateId is int)
                    {
                        entryItem.TemplateId = (int)templateId;
                    }
                    object color = listing.GetDatum(i, SystemColumn.TemplateColor);
                    if (color != null && color is RepositoryAccess.Common.LfColor)
                    {
                        entryItem.TemplateColor = ((RepositoryAccess.Common.LfColor)color).ToAbgr();
                    }

                    //Column Data
                    WebAccess.ClientLib.CommonColumnValue[] columnResults = new WebAccess.ClientLib.CommonColumnValue[columns.Length];
                    // One output slot per requested code, in request order, with Default in the
                    // slot of any code not found in ColumnCodes.
                    for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
                    {
                        String columnCode = columns[columnIndex];

                        if (ColumnCodes.ContainsKey(columnCode))
                        {
                            columnResults[columnIndex] = new WebAccess.ClientLib.CommonColumnValue
                            {
                                Code = columnCode,
                                RawValue = listing.GetDatum(i, ColumnCodes[columnCode]),
                                StringValue = listing.GetDatumAsString(i, ColumnCodes[columnCode])
                            };
                        }
                        else
                        {
                            columnResults[columnIndex] = WebAccess.ClientLib.CommonColumnValue.Default;
                        }
                    }
                    entryItem.Columns = columnResults;
                    entryItem.Flags = entryItemFlags;
                    results.Add(entryItem);
                }
            }

            // Returns the filled list; it is empty when the user area has no entries.
            return results;
        }

        /// <summary>
        /// Runs a search with term as its command and maps the result rows in the same way as the
        /// other listings. A null or empty term returns an empty list without creating or running a
        /// search. columns must be non-null once the search runs.
        /// </summary>
        public System.Collections.Generic.ICollection<WebAccess.ClientLib.CommonEntryItem> GetSearchListing(String term, string[] columns)
        {
            if (String.IsNullOrEmpty(term))
            {
                return new List<WebAccess.ClientLib.CommonEntryItem>();
            }

            // Stays empty if the search produces no rows.
            List<WebAccess.ClientLib.CommonEntryItem> results = new List<WebAccess.ClientLib.CommonEntryItem>();

            // The search is disposed when this block ends, after its result listing has been
            // disposed by the inner using block.
            using (Search search = new Search(lfdb))
            {
                search.Command = term;
                // The command is set and the run is started before the result listing is
                // requested, because the listing is taken from this search.
                search.BeginRun(true);

                // No sort column, filter or shortcut option is set here, unlike the folder and
                // user area listings, so rows come back in the order the result listing gives
                // them.
                SearchListingSettings settings = new SearchListingSettings();
                settings.AddColumn(SystemColumn.Id);
                settings.AddColumn(SystemColumn.ParentPath);
                settings.AddColumn(SystemColumn.Name);
                settings.AddColumn(SystemColumn.Flags);
                settings.AddColumn(SystemColumn.ReferencedEntryType);
                settings.AddColumn(SystemColumn.TemplateId);
                settings.AddColumn(SystemColumn.Template);
                settings.AddColumn(SystemColumn.TemplateColor);
                settings.AddColumn(SystemColumn.ClassificationLevel);
                settings.AddColumn(SystemColumn.Date);
                settings.AddColumn(SystemColumn.Extension);
                settings.AddColumn(SystemColumn.IsDocMarkup);
                settings.AddColumn(SystemColumn.Checkout);
                // Only known codes are requested; the rest are answered with Default in each item.
                foreach (String column in columns)
                {
                    if (ColumnCodes.ContainsKey(column))
                    {
                        settings.AddColumn(ColumnCodes[column]);
                    }
                }

                using (SearchResultListing listing = search.GetResultListing(settings, 200))
                {
                    // Rows are 1-based, from 1 through RowCount inclusive.
                    for (int i = 1; i <= listing.RowCount; i++)
                    {
                        WebAccess.ClientLib.CommonEntryItem entryItem = new WebAccess.ClientLib.CommonEntryItem();
                        entryItem.Id = (int)listing.GetDatum(i, SystemColumn.Id);
                        entryItem.DisplayName = listing.GetDatumAsString(i, SystemColumn.Name);
                        string path = listing.GetDatumAsString(i, SystemColumn.ParentPath);
                        // Root-path handling matches the other methods; here the name is read
                        // before the path, which does not change the result.
                        entryItem.Path = (path == "\\") ? path + entryItem.DisplayName : path + "\\" + entryItem.DisplayName;
                        EntryType entryType = (EntryType)listing.GetDatum(i, SystemColumn.Type);
                        EntryType referencedEntryType = entryType;
                        int flags = (int)listing.GetDatum(i, SystemColumn.Flags);

                        // The flag mapping below matches the other two methods.
                        CommonEntryFlags entryItemFlags = CommonEntryFlags.Valid;
                        if ((flags & 0x10) != 0)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Template;
                        }

                        if ((flags & 0x80) != 0)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.VolumeView;
                        }

                        // Shortcut results take their folder-like flags from the referenced type.
                        if (entryType == EntryType.Shortcut)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Shortcut;
                            referencedEntryType = (EntryType)listing.GetDatum(i, SystemColumn.ReferencedEntryType);

                            if (referencedEntryType == EntryType.Folder || referencedEntryType == EntryType.QueryToolSavedSearchFolder)
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.Folder;
                            }

                            if (referencedEntryType == EntryType.QueryToolSavedSearchFolder)
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.SavedSearch;
                            }

                            if (referencedEntryType == EntryType.SearchFolder)
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.SearchFolder;
                            }
                        }
                        else
                        {
                            if (entryType == EntryType.Folder || entryType == EntryType.QueryToolSavedSearchFolder)
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.Folder;
                            }

                            if (entryType == EntryType.QueryToolSavedSearchFolder)
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.SavedSearch;
                            }

                            if (entryType == EntryType.SearchFolder)
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.SearchFolder;
                            }
                        }

                        // A non-empty checkout value sets CheckedOut; a match with the session's
                        // UserIdentity also sets CheckedOutForEdit.
                        string userIdentity = listing.GetDatumAsString(i, SystemColumn.Checkout);
                        if (!String.IsNullOrEmpty(userIdentity))
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.CheckedOut;
                            if (lfdb.UserIdentity.Equals(userIdentity))
                            {
                                entryItemFlags = entryItemFlags | CommonEntryFlags.CheckedOutForEdit;
                            }
                        }
                        object isMarkup = listing.GetDatum(i, SystemColumn.IsDocMarkup);
                        if (isMarkup != null && isMarkup is bool && (bool)isMarkup)
                        {
                            entryItemFlags = entryItemFlags | CommonEntryFlags.Annotate;
                        }

                        // Extension and template fields are filled exactly as in the other two
                        // listings.
                        entryItem.Extension = listing.GetDatumAsString(i, SystemColumn.Extension);

                        entryItem.Template = listing.GetDatumAsString(i, SystemColumn.Template);
                        object templateId = listing.GetDatum(i, SystemColumn.TemplateId);
                        if (templateId != null && templateId is int)
                        {
                            entryItem.TemplateId = (int)templateId;
                        }
                        object color = listing.GetDatum(i, SystemColumn.TemplateColor);
                        if (color != null && color is RepositoryAccess.Common.LfColor)
                        {
                            entryItem.TemplateColor = ((RepositoryAccess.Common.LfColor)color).ToAbgr();
                        }

                        //Column Data
                        WebAccess.ClientLib.CommonColumnValue[] columnResults = new WebAccess.ClientLib.CommonColumnValue[columns.Length];
                        // The output stays parallel to columns, with Default for unknown codes.
                        for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
                        {
                            String columnCode = columns[columnIndex];

                            if (ColumnCodes.ContainsKey(columnCode))
                            {
                                columnResults[columnIndex] = new WebAccess.ClientLib.CommonColumnValue
                                {
                                    Code = columnCode,
                                    RawValue = listing.GetDatum(i, ColumnCodes[columnCode]),
                                    StringValue = listing.GetDatumAsString(i, ColumnCodes[columnCode])
                                };
                            }
                            else
                            {
                                columnResults[columnIndex] = WebAccess.ClientLib.CommonColumnValue.Default;
                            }
                        }
                        entryItem.Columns = columnResults;
                        entryItem.Flags = entryItemFlags;
                        results.Add(entryItem);
                    }
                }
            }

            // The result list is built before both the listing and the search are disposed, so
            // returning it after the using blocks is unaffected by their disposal.
            return results;
        }
    }
}
