/*
 * Names a result column in one of two ways, either as a built-in system column given by a
 * SystemColumn value or as a user field given by its name, and a null fieldName is what marks the
 * system kind. Equality, hashing and ordering all branch on that kind: system columns match and
 * sort by enum value, while field columns match and sort by name, ignoring case. A static table,
 * built once when the type is first used, turns ColumnID values into SystemColumn values.
 * ColumnToString turns a SystemColumn into its column string, and ToString relies on it for system
 * columns.
 */
using System.Collections.Generic;
using System;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Specifies the name of a column or field
    /// </summary>
    [Serializable]
    public sealed class ColumnSpecifier : IComparable<ColumnSpecifier>, IComparable, IEquatable<ColumnSpecifier>
    {
        /// <summary>
        /// Read only while fieldName is null; a specifier built from a field name leaves this at
        /// the enum's default value, and Equals, CompareTo and GetHashCode skip it for field
        /// columns.
        /// </summary>
        private SystemColumn columnType;
        /// <summary>
        /// Null means a system column. The string constructor always stores a non-null value, so
        /// the kind of a specifier is fixed when it is built and never changes afterwards.
        /// </summary>
        private string fieldName;

        /// <summary>
        /// True when this is a system column or false when this is a field column
        /// </summary>
        public bool IsSystemColumn
        {
            // Always the opposite of IsFieldColumn, since both test the same field against null.
            get { return fieldName == null; }
        }

        /// <summary>
        /// True when this is a field column or false when this is a system column
        /// </summary>
        public bool IsFieldColumn
        {
            get { return this.fieldName != null; }
        }

        /// <summary>
        /// The system column type
        /// </summary>
        public SystemColumn ColumnType
        {
            get { return columnType; }
        }

        /// <summary>
        /// The field name
        /// </summary>
        public string FieldName
        {
            get { return fieldName; }
        }

        /// <summary>
        /// Constructs a new column specifier with the specified system column
        /// </summary>
        /// <param name="columnType">The column type of this specifier</param>
        public ColumnSpecifier(SystemColumn columnType)
        {
            // fieldName stays null here, which is what makes this specifier a system column.
            this.columnType = columnType;
        }

        /// <summary>
        /// Constructs a new column specifier with the specified field name.
        /// Any trailing whitespace is automatically trimmed.
        /// </summary>
        /// <param name="fieldName">The field name for this specifier</param>
        public ColumnSpecifier(string fieldName)
        {
            // TrimEnd(null) trims trailing white-space characters, so "Amount  " is stored as
            // "Amount" and then equals, hashes and sorts the same as "Amount". Leading spaces are
            // kept. An all-blank name becomes "", which is still a field column because it is not
            // null. A null argument throws NullReferenceException at TrimEnd before anything is
            // stored.
            this.fieldName = fieldName.TrimEnd(null);
        }

        #region Obnevio internally specified column types
        /// <summary>
        /// One row of the table that InitializeColumnRelations turns into the dictionary; it pairs
        /// a public SystemColumn with the ColumnID for the same column.
        /// </summary>
        private struct ColTypeRelation
        {
            public SystemColumn column;
            public ColumnID columnId;

            public ColTypeRelation(SystemColumn column, ColumnID columnId)
            {
                this.column = column;
                this.columnId = columnId;
            }
        }

        /// <summary>
        /// Filled once, when the static fields are first initialized, and shared by every call to
        /// ColumnIdToSystemColumn.
        /// </summary>
        internal static Dictionary<ColumnID, SystemColumn> mapColumnIdToSystemColumn = InitializeColumnRelations();

        /// <summary>
        /// Builds the ColumnID to SystemColumn lookup from the rows below. ColumnID.Property maps
        /// to SystemColumn.None. Several names differ between the two enums, such as CreatedDate to
        /// CreationDate, IsLatestVer to IsLatestVersion and ForcedChildrenVersion to
        /// IsAutoversionChildren, so a new column needs a row here as well as a case in
        /// ColumnToString.
        /// </summary>
        internal static Dictionary<ColumnID, SystemColumn> InitializeColumnRelations()
        {
            ColTypeRelation[] relations = new ColTypeRelation[] {
                new ColTypeRelation(SystemColumn.None, ColumnID.Property),
                new ColTypeRelation(SystemColumn.Id, ColumnID.Id),
                new ColTypeRelation(SystemColumn.ParentId, ColumnID.ParentId),
                new ColTypeRelation(SystemColumn.LinkTo, ColumnID.LinkTo),
                new ColTypeRelation(SystemColumn.LinkType, ColumnID.LinkType),
                new ColTypeRelation(SystemColumn.Name, ColumnID.Name),
                new ColTypeRelation(SystemColumn.DisplayName, ColumnID.DisplayName),
                new ColTypeRelation(SystemColumn.Path, ColumnID.Path),
                new ColTypeRelation(SystemColumn.TemplateName, ColumnID.TemplateName),
                new ColTypeRelation(SystemColumn.TemplateId, ColumnID.TemplateId),
                new ColTypeRelation(SystemColumn.VolumeName, ColumnID.VolumeName),
                new ColTypeRelation(SystemColumn.VolumeId, ColumnID.VolumeId),
                new ColTypeRelation(SystemColumn.OcrPageCount, ColumnID.OcrPageCount),
                new ColTypeRelation(SystemColumn.Flags, ColumnID.Flags),
                new ColTypeRelation(SystemColumn.CreationDate, ColumnID.CreatedDate),
                new ColTypeRelation(SystemColumn.LastModified, ColumnID.LastModifiedDate),
                new ColTypeRelation(SystemColumn.PageCount, ColumnID.PageCount),
                new ColTypeRelation(SystemColumn.HighestPage, ColumnID.HighestPage),
                new ColTypeRelation(SystemColumn.MimeType, ColumnID.MimeType),
                new ColTypeRelation(SystemColumn.Extension, ColumnID.Extension),
                new ColTypeRelation(SystemColumn.AccessRights, ColumnID.AccessRights),
                new ColTypeRelation(SystemColumn.HasChildFolders, ColumnID.HasChildFolders),
                new ColTypeRelation(SystemColumn.EntryType, ColumnID.EntryType),
                new ColTypeRelation(SystemColumn.Uuid, ColumnID.Uuid),
                new ColTypeRelation(SystemColumn.ElecFileSize, ColumnID.ElecFileSize),
                new ColTypeRelation(SystemColumn.IsIndexed, ColumnID.IsIndexed),
                new ColTypeRelation(SystemColumn.Tags, ColumnID.Tags),
                new ColTypeRelation(SystemColumn.HitCount, ColumnID.HitCount),
                new ColTypeRelation(SystemColumn.Color, ColumnID.Color),
                new ColTypeRelation(SystemColumn.Language, ColumnID.Language),
                new ColTypeRelation(SystemColumn.Version, ColumnID.Version),
                new ColTypeRelation(SystemColumn.IsLatestVersion, ColumnID.IsLatestVer),
                new ColTypeRelation(SystemColumn.EntryLinks, ColumnID.EntryLink),
                new ColTypeRelation(SystemColumn.CreatorSid, ColumnID.CreatorSid),
                new ColTypeRelation(SystemColumn.CreatorName, ColumnID.CreatorName),
                new ColTypeRelation(SystemColumn.OwnerSid, ColumnID.OwnerSid),
                new ColTypeRelation(SystemColumn.OwnerName, ColumnID.OwnerName),
                new ColTypeRelation(SystemColumn.PLockOwnerSid, ColumnID.PLockOwnerSid),
                new ColTypeRelation(SystemColumn.PLockOwnerName, ColumnID.PLockOwnerName),
                new ColTypeRelation(SystemColumn.PLockComment, ColumnID.PLockComment),
                new ColTypeRelation(SystemColumn.LockOwnerSid, ColumnID.LockOwnerSid),
                new ColTypeRelation(SystemColumn.LockOwnerName, ColumnID.LockOwnerName),
                new ColTypeRelation(SystemColumn.LockType, ColumnID.LockType),
                new ColTypeRelation(SystemColumn.IsNotIndexable, ColumnID.IsNotIndexable),
                new ColTypeRelation(SystemColumn.Comment, ColumnID.Comment),
                new ColTypeRelation(SystemColumn.RecordFolderId, ColumnID.RecordFolderId),
                new ColTypeRelation(SystemColumn.SeriesCode, ColumnID.SeriesCode),
                new ColTypeRelation(SystemColumn.CutoffCycle, ColumnID.CutoffCycle),
                new ColTypeRelation(SystemColumn.ReviewCycle, ColumnID.ReviewCycle),
                new ColTypeRelation(SystemColumn.LocationName, ColumnID.LocationName),
                new ColTypeRelation(SystemColumn.RetentionSchedule, ColumnID.RetentionSchedule),
                new ColTypeRelation(SystemColumn.CutoffCriterion, ColumnID.CutoffCriterion),
                new ColTypeRelation(SystemColumn.EventDate, ColumnID.EventDate),
                new ColTypeRelation(SystemColumn.CutoffDate, ColumnID.CutoffDate),
                new ColTypeRelation(SystemColumn.CutoffEligDate, ColumnID.CutoffEligDate),
                new ColTypeRelation(SystemColumn.LastReviewDate, ColumnID.LastReviewDate),
                new ColTypeRelation(SystemColumn.NextReviewDate, ColumnID.NextReviewDate),
                new ColTypeRelation(SystemColumn.IsFrozen, ColumnID.IsFrozen),
                new ColTypeRelation(SystemColumn.IsClosed, ColumnID.IsClosed),
                new ColTypeRelation(SystemColumn.IsCutoff, ColumnID.IsCutoff),
                new ColTypeRelation(SystemColumn.IsVital, ColumnID.IsVital),
                new ColTypeRelation(SystemColumn.DispositionType, ColumnID.DispositionType),
                new ColTypeRelation(SystemColumn.Location, ColumnID.Location),
                new ColTypeRelation(SystemColumn.DispositionAction, ColumnID.DispositionAction),
                new ColTypeRelation(SystemColumn.FilingDate, ColumnID.FilingDate),
                new ColTypeRelation(SystemColumn.FinalDispositionDate, ColumnID.FinalDispostionDate),
                new ColTypeRelation(SystemColumn.FilterExpression, ColumnID.FilterExpression),
                new ColTypeRelation(SystemColumn.DoesInheritFilter, ColumnID.InheritFilter),
                new ColTypeRelation(SystemColumn.ETag, ColumnID.ETag),
                new ColTypeRelation(SystemColumn.ModifierName, ColumnID.ModifierName),
                new ColTypeRelation(SystemColumn.ModifierSid, ColumnID.ModifierSid),
                new ColTypeRelation(SystemColumn.FeatureRights, ColumnID.FeatureRights),
                new ColTypeRelation(SystemColumn.TotalDocSize, ColumnID.TotalDocSize),
                new ColTypeRelation(SystemColumn.RelevanceRanking, ColumnID.RelevanceRanking),
                new ColTypeRelation(SystemColumn.IsVersioned, ColumnID.IsVersioned),
                new ColTypeRelation(SystemColumn.IsCheckedOut, ColumnID.IsCheckedOut),
                new ColTypeRelation(SystemColumn.CheckedOutByName, ColumnID.CheckedOutByName),
                new ColTypeRelation(SystemColumn.CheckedOutBySid, ColumnID.CheckedOutBySid),
                new ColTypeRelation(SystemColumn.LatestRevision, ColumnID.LatestRevision),
                new ColTypeRelation(SystemColumn.ClassificationLevel, ColumnID.ClassificationLevel),
                new ColTypeRelation(SystemColumn.ClassificationLevelName, ColumnID.ClassificationLevelName),
                new ColTypeRelation(SystemColumn.IsAutoversionChildren, ColumnID.ForcedChildrenVersion),
                new ColTypeRelation(SystemColumn.EdocLastModified, ColumnID.EdocLastModified),
                new ColTypeRelation(SystemColumn.DocSignatureCount, ColumnID.DocSignatureCount),
                new ColTypeRelation(SystemColumn.IsDispositioned, ColumnID.IsDispositioned),
                new ColTypeRelation(SystemColumn.HasEdoc, ColumnID.HasEdoc),
                new ColTypeRelation(SystemColumn.HasImage, ColumnID.HasImage),
                new ColTypeRelation(SystemColumn.HasText, ColumnID.HasText),
                new ColTypeRelation(SystemColumn.HasThumbnail, ColumnID.HasThumbnail),
                new ColTypeRelation(SystemColumn.HasLocation, ColumnID.HasLocation),
                new ColTypeRelation(SystemColumn.TemplateColor, ColumnID.TemplateColor),
                new ColTypeRelation(SystemColumn.CheckedOutBySid2, ColumnID.CheckedOutBySid2),
                new ColTypeRelation(SystemColumn.CheckedOutByName2, ColumnID.CheckedOutByName2),
                new ColTypeRelation(SystemColumn.UAreaEntryModified, ColumnID.UAreaEntryModified),
                new ColTypeRelation(SystemColumn.UAreaEntryComment, ColumnID.UAreaEntryComment),
                new ColTypeRelation(SystemColumn.UAreaEntryPos, ColumnID.UAreaEntryPos),
                new ColTypeRelation(SystemColumn.UAreaEntryData, ColumnID.UAreaEntryData),
                new ColTypeRelation(SystemColumn.ReviewInterval, ColumnID.ReviewInterval),
                new ColTypeRelation(SystemColumn.ReviewIntervalUnit, ColumnID.ReviewIntervalUnit),
                new ColTypeRelation(SystemColumn.RecycledBy, ColumnID.RecycledBy),
                new ColTypeRelation(SystemColumn.RecycleDate, ColumnID.RecycleDate),
                new ColTypeRelation(SystemColumn.Geography, ColumnID.Geography),
                new ColTypeRelation(SystemColumn.GeographyText, ColumnID.GeographyText),
                new ColTypeRelation(SystemColumn.PLockDate, ColumnID.PLockDate),
                new ColTypeRelation(SystemColumn.InRecordSeries, ColumnID.InRecordSeries),
                new ColTypeRelation(SystemColumn.InClosedFolder, ColumnID.InClosedFolder),
                new ColTypeRelation(SystemColumn.IsMigrating, ColumnID.IsMigrating),
                new ColTypeRelation(SystemColumn.HasAltEdoc, ColumnID.HasAltEdoc),
                new ColTypeRelation(SystemColumn.FlagsEx, ColumnID.FlagsEx),
                new ColTypeRelation(SystemColumn.IsPersistentLocked, ColumnID.IsPersistentLocked),
                new ColTypeRelation(SystemColumn.IsDocMarkup, ColumnID.IsDocMarkup),
                new ColTypeRelation(SystemColumn.IsRedactLog, ColumnID.IsRedactLog)
            };

            Dictionary<ColumnID, SystemColumn> retVal = new Dictionary<ColumnID, SystemColumn>(relations.Length);

            retVal = new Dictionary<ColumnID, SystemColumn>(relations.Length);
            // The loop writes with the indexer instead of Add, so if a ColumnID were listed twice
            // the later row would replace the earlier one without throwing.
            foreach (var relation in relations)
            {
                retVal[relation.columnId] = relation.column;
            }

            // The dictionary holds one entry per distinct ColumnID in the rows above, and the
            // capacity was set from the row count.
            return retVal;
        }

        /// <summary>
        /// Gives the column string for each system column. Many strings differ from the enum names:
        /// TemplateName gives "column_propset", OcrPageCount gives "column_ocred" and AccessRights
        /// gives "column_permissions". A value with no case here falls through to the default
        /// branch.
        /// </summary>
        internal static string ColumnToString(SystemColumn columType)
        {
            switch (columType)
            {
                case SystemColumn.Id:
                    return "column_id";
                case SystemColumn.ParentId:
                    return "column_parentid";
                case SystemColumn.LinkTo:
                    return "column_linkto";
                case SystemColumn.LinkType:
                    return "column_linktype";
                case SystemColumn.Name:
                    return "column_name";
                case SystemColumn.DisplayName:
                    return "column_displayname";
                case SystemColumn.Path:
                    return "column_path";
                case SystemColumn.TemplateName:
                    return "column_propset";
                case SystemColumn.TemplateId:
                    return "column_propsetid";
                case SystemColumn.VolumeName:
                    return "column_volume";
                case SystemColumn.VolumeId:
                    return "column_volumeid";
                case SystemColumn.OcrPageCount:
                    return "column_ocred";
                case SystemColumn.Flags:
                    return "column_flags";
                case SystemColumn.CreationDate:
                    return "column_created";
                case SystemColumn.LastModified:
                    return "column_modified";
                case SystemColumn.PageCount:
                    return "column_numpages";
                case SystemColumn.HighestPage:
                    return "column_highestpage";
                case SystemColumn.MimeType:
                    return "column_mimetype";
                case SystemColumn.Extension:
                    return "column_extension";
                case SystemColumn.AccessRights:
                    return "column_permissions";
                case SystemColumn.FeatureRights:
                    return "column_feature_rights";
                case SystemColumn.HasChildFolders:
                    return "column_haschildfolders";
                case SystemColumn.EntryType:
                    return "column_entrytype";
                case SystemColumn.Uuid:
                    return "column_uuid";
                case SystemColumn.ElecFileSize:
                    return "column_elecsize";
                case SystemColumn.IsIndexed:
                    return "column_isindexed";
                case SystemColumn.Tags:
                    return "column_tags";
                case SystemColumn.HitCount:
                    return "column_hitcount";
                case SystemColumn.Color:
                    return "column_color";
                case SystemColumn.Language:
                    return "column_language";
                case SystemColumn.Version:
                    return "column_version";
                case SystemColumn.IsLatestVersion:
                    return "column_islatest";
                case SystemColumn.EntryLinks:
                    return "column_doclink";
                case SystemColumn.CreatorSid:
                    return "column_creator_sid";
                case SystemColumn.CreatorName:
                    return "column_creator_name";
                case SystemColumn.OwnerSid:
                    return "column_owner_sid";
                case SystemColumn.OwnerName:
                    return "column_owner_name";
                case SystemColumn.PLockOwnerSid:
                    return "column_plock_owner_sid";
                case SystemColumn.PLockOwnerName:
                    return "column_plock_owner_name";
                case SystemColumn.PLockComment:
                    return "column_plock_comment";
                case SystemColumn.LockOwnerName:
                    return "column_lock_owner_name";
                case SystemColumn.LockOwnerSid:
                    return "column_lock_owner_sid";
                case SystemColumn.LockType:
                    return "column_lock_type";
                case SystemColumn.IsNotIndexable:
                    return "column_notindexable";
                case SystemColumn.Comment:
                    return "column_comment";
                case SystemColumn.RecordFolderId:
                    return "column_record_folder_id";
                case SystemColumn.SeriesCode:
                    return "column_series_code";
                case SystemColumn.CutoffCycle:
                    return "column_cutoff_cycle";
                case SystemColumn.ReviewCycle:
                    return "column_review_cycle";
                case SystemColumn.LocationName:
                    return "column_location_name";
                case SystemColumn.RetentionSchedule:
                    return "column_retention_schedule";
                case SystemColumn.CutoffCriterion:
                    return "column_cutoff_criterion";
                case SystemColumn.EventDate:
                    return "column_event_date";
                case SystemColumn.CutoffDate:
                    return "column_cutoff_date";
                case SystemColumn.CutoffEligDate:
                    return "column_cutoff_elig";
                case SystemColumn.LastReviewDate:
                    return "column_last_review_date";
                case SystemColumn.NextReviewDate:
                    return "column_next_review_date";
                case SystemColumn.IsFrozen:
                    return "column_is_frozen";
                case SystemColumn.IsClosed:
                    return "column_is_closed";
                case SystemColumn.IsCutoff:
                    return "column_is_cutoff";
                case SystemColumn.IsVital:
                    return "column_is_vital";
                case SystemColumn.DispositionType:
                    return "column_disp_type";
                case SystemColumn.Location:
                    return "column_location";
                case SystemColumn.DispositionAction:
                    return "column_disp_action";
                case SystemColumn.FilingDate:
                    return "column_filing_date";
                case SystemColumn.FinalDispositionDate:
                    return "column_final_date";
                case SystemColumn.FilterExpression:
                    return "column_filterexpr";
                case SystemColumn.DoesInheritFilter:
                    return "column_inheritfilter";
                case SystemColumn.ModifierSid:
                    return "column_modifier_sid";
                case SystemColumn.ModifierName:
                    return "column_modifier_name";
                case SystemColumn.TotalDocSize:
                    return "column_total_doc_size";
                case SystemColumn.RelevanceRanking:
                    return "column_relevance_ranking";
                case SystemColumn.IsVersioned:
                    return "column_version_controlled";
                case SystemColumn.IsCheckedOut:
                    return "column_checked_out";
                case SystemColumn.CheckedOutByName:
                    return "column_checked_out_by_name";
                case SystemColumn.CheckedOutBySid:
                    return "column_checked_out_by_sid";
                case SystemColumn.LatestRevision:
                    return "column_maxrev";
                case SystemColumn.ClassificationLevel:
                    return "column_classlevel";
                case SystemColumn.ClassificationLevelName:
                    return "column_classlevel_name";
                case SystemColumn.IsAutoversionChildren:
                    return "column_forcedvercontrol";
                case SystemColumn.EdocLastModified:
                    return "column_edoclastmod";
                case SystemColumn.DocSignatureCount:
                // Both enum values give the same string, so ToString cannot tell them apart,
                // although Equals still treats them as different columns because it compares enum
                // values.
                case SystemColumn.HasSignature: // alias of DocSignatureCount
                    return "column_doc_sig_count";
                case SystemColumn.ETag:
                    return "column_etag";
                case SystemColumn.IsDispositioned:
                    return "column_is_dispositioned";
                case SystemColumn.HasEdoc:
                    return "column_has_edoc";
                case SystemColumn.HasText:
                    return "column_has_text";
                case SystemColumn.HasImage:
                    return "column_has_image";
                case SystemColumn.HasLocation:
                    return "column_has_loc";
                case SystemColumn.HasThumbnail:
                    return "column_has_thmb";
                case SystemColumn.TemplateColor:
                    return "column_propset_color";
                case SystemColumn.CheckedOutByName2:
                    return "column_checked_out_by_name2";
                case SystemColumn.CheckedOutBySid2:
                    return "column_checked_out_by_sid2";
                case SystemColumn.UAreaEntryModified:
                    return "column_uarea_entry_modified";
                case SystemColumn.UAreaEntryComment:
                    return "column_uarea_entry_comment";
                case SystemColumn.UAreaEntryData:
                    return "column_uarea_entry_data";
                case SystemColumn.UAreaEntryPos:
                    return "column_uarea_entry_pos";
                case SystemColumn.ReviewInterval:
                    return "column_review_interval";
                case SystemColumn.ReviewIntervalUnit:
                    return "column_review_interval_unit";
                case SystemColumn.RecycledBy:
                    return "column_recycled_by";
                case SystemColumn.RecycleDate:
                    return "column_recycle_date";
                case SystemColumn.Geography:
                    return "column_geography";
                case SystemColumn.GeographyText:
                    return "column_geotext";
                case SystemColumn.PLockDate:
                    return "column_plock_date";
                case SystemColumn.InRecordSeries:
                    return "column_inrecordseries";
                case SystemColumn.InClosedFolder:
                    return "column_in_closed_folder";
                case SystemColumn.IsMigrating:
                    return "column_ismigrating";
                case SystemColumn.HasAltEdoc:
                    return "column_hasaltedoc";
                case SystemColumn.FlagsEx:
                    return "column_flagsex";
                case SystemColumn.IsPersistentLocked:
                    return "column_plocked";
                case SystemColumn.IsDocMarkup:
                    return "column_docmarkup";
                case SystemColumn.IsRedactLog:
                    return "column_redactlog";

                // None has no case, so it lands here, as does any value missing from the list
                // above. Those system columns therefore print as an empty string from ToString.
                default:
                    return "";
            };
        }

        /// <summary>
        /// Looks the id up in the shared table. An id with no row gives SystemColumn.None, which is
        /// also the value stored for ColumnID.Property, so a caller cannot tell an unmapped id from
        /// Property by the result alone.
        /// </summary>
        internal static SystemColumn ColumnIdToSystemColumn(ColumnID id)
        {
            SystemColumn value;
            if (mapColumnIdToSystemColumn.TryGetValue(id, out value))
            {
                return value;
            }
            return SystemColumn.None;
        }
        #endregion

        /// <summary>
        /// Returns a hash code for this object
        /// </summary>
        /// <returns>Hash code of the object</returns>
        public override int GetHashCode()
        {
            // The hash follows Equals: system columns hash by enum value, and field names hash
            // with OrdinalIgnoreCase, so "Amount" and "AMOUNT" get the same hash code, as a hashed
            // collection needs when Equals calls them equal.
            if (fieldName == null)
            {
                return columnType.GetHashCode();
            }
            return StringComparer.OrdinalIgnoreCase.GetHashCode(fieldName);
        }

        /// <summary>
        /// Returns the internally stored value of the object
        /// </summary>
        /// <returns>Internal stored value of the object</returns>
        public override string ToString()
        {
            // Field columns give back the stored, trimmed name unchanged. System columns give the
            // string from ColumnToString, for example "column_name" for SystemColumn.Name.
            return fieldName ?? ColumnToString(this.columnType);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this object
        /// </summary>
        /// <param name="obj">Object to compare to this instance</param>
        /// <returns>True if the current object is equal to the specified object</returns>
        public override bool Equals(object obj)
        {
            // The as cast gives null for null or for any object that is not a ColumnSpecifier, and
            // the typed Equals then returns false.
            return Equals(obj as ColumnSpecifier);
        }

        /// <summary>
        /// Compares whether two objects are equal.
        /// </summary>
        /// <param name="lhs">The first instance to compare.</param>
        /// <param name="rhs">The second instance to compare.</param>
        /// <returns>True if both objects are the same object or are equivalent</returns>
        public static bool operator ==(ColumnSpecifier lhs, ColumnSpecifier rhs)
        {
            // ReferenceEquals makes null == null true and also catches the same instance. If lhs
            // alone is null the result is false. Otherwise the typed Equals decides, and it treats
            // its argument as possibly null.
            return ReferenceEquals(lhs, rhs) || (!ReferenceEquals(lhs, null) && lhs.Equals(rhs));
        }

        /// <summary>
        /// Compares whether two objects are not equal.
        /// </summary>
        /// <param name="lhs">The first instance to compare.</param>
        /// <param name="rhs">The second instance to compare.</param>
        /// <returns>True if either of the parameters is not a ColumnSpecifier or both ColumnSpecifiers are not equivalent.</returns>
        public static bool operator !=(ColumnSpecifier lhs, ColumnSpecifier rhs)
        {
            // Defined as the negation of == so that the two operators always give opposite
            // answers.
            return !(lhs == rhs);
        }

        /// <summary>
        /// Determines the relationship between the current object and the specified object
        /// </summary>
        /// <param name="other">The object to be compared to the current instance</param>
        /// <returns>Less than zero indicates that this instance appears before the other instance.
        ///          Zero indicates that this instance occurs in the same position in the sort order
        ///          as the other instance. Greater than zero indicates that this instance appears
        ///          after the other instance</returns>
        public int CompareTo(ColumnSpecifier other)
        {
            // Ordering works in three cases: two system columns sort by enum value, two field
            // columns sort by name with ordinal case-insensitive compare, and in a mixed pair the
            // system column sorts after the field column. For example, a Name system column
            // compared with a field "Amount" returns 1. A null other throws NullReferenceException
            // when its IsSystemColumn is read.
            if (this.IsSystemColumn && other.IsSystemColumn)
            {
                if (this.columnType > other.columnType)
                {
                    return 1;
                }
                else if (this.columnType == other.columnType)
                {
                    return 0;
                }
                return -1;
            }
            else if (this.IsFieldColumn && other.IsFieldColumn)
            {
                // Ignoring case keeps the order in line with Equals and GetHashCode, so "amount"
                // and "Amount" compare as 0.
                return string.Compare(this.fieldName, other.fieldName, StringComparison.OrdinalIgnoreCase);
            }
            else if (this.IsSystemColumn)
            {
                // Here this is a system column and other is a field column, so the system column
                // sorts later.
                return 1;
            }
            // Only a field column against a system column reaches this line, so the field column
            // sorts first.
            return -1;
        }

        /// <summary>
        /// Determines the relationship between the current object and the specified object
        /// </summary>
        /// <param name="obj">The object to be compared to the current instance</param>
        /// <returns>Less than zero indicates that this instance appears before the other instance.
        ///          Zero indicates that this instance occurs in the same position in the sort order
        ///          as the other instance. Greater than zero indicates that this instance appears
        ///          after the other instance</returns>
        public int CompareTo(object obj)
        {
            // Null and objects of any other type both give null from the as cast, so both throw
            // ArgumentException below instead of being ordered.
            ColumnSpecifier value = obj as ColumnSpecifier;
            if (value == null)
            {
                throw new ArgumentException("Object is not a ColumnSpecifier.");
            }
            return this.CompareTo(value);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance
        /// </summary>
        /// <param name="other">The object to compare to this instance</param>
        /// <returns>True if the current object is equal to the specified object
        /// </returns>
        public bool Equals(ColumnSpecifier other)
        {
            // This calls the overloaded ==. When other is null, ReferenceEquals settles it at
            // once; when it is not, == calls Equals(null) on other, which reaches this same check
            // with a null argument and returns false. So the recursion always stops after one
            // extra step.
            if (other == null)
            {
                return false;
            }
            // The kind of this instance picks the rule. A system column compares only enum values
            // and ignores other's field name.
            if (!this.IsFieldColumn)
            {
                return this.columnType == other.columnType;
            }
            else
            {
                // Field names match with ordinal case-insensitive rules, matching GetHashCode and
                // CompareTo. If other is a system column its name is null, and string.Equals of a
                // non-null name with null returns false.
                return string.Equals(this.fieldName, other.fieldName, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
