/*
 * Converts between the OP* objects of the WebAccess client and the Common* and Obnevio* objects of
 * the repository layer, one object at a time. The To overloads build OP* objects from Common* ones
 * and the From overloads do the reverse; the compiler picks the overload from the argument type.
 * Larger conversions call the smaller ones: an entry reuses the entry-type and volume conversions,
 * metadata reuses the field-type conversion, and a link reuses the entry conversion. The class
 * keeps no state, so calls can come in any order. Null input is handled case by case: most methods
 * return a new empty object, the volume and version-difference conversions return null, and
 * several have no null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Obnevio.RepositoryAccess;
using Obnevio.Metadata.ComponentModel;
using Obnevio.WebAccess.ClientLib;
using Obnevio.WebAccess.ClientLib.WebAccess;
using System.Text.RegularExpressions;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Connector.WebAccess
{
    /// <summary>
    /// Stateless mapper with only static members. Enum conversions use explicit case lists, so a
    /// value that a switch does not list falls to its default branch instead of failing.
    /// </summary>
    internal class WebConvert
    {
        #region From WebAccess API Object To Common API Object

        /// <summary>
        /// Copies the shared entry fields one by one and returns a new empty OPEntry for a null
        /// input, so callers never get null back. EntryType and Volume go through the matching To
        /// overloads. Owner and EffectiveRight are not carried, unlike the reverse From(OPEntry).
        /// </summary>
        public static OPEntry To(CommonEntry entry)
        {
            if (entry == null)
                return new OPEntry();
            OPEntry newEntry = new OPEntry();
            newEntry.MimeType = entry.MimeType;
            newEntry.Extension = entry.Extension;
            newEntry.Id = entry.Id;
            newEntry.ClassificationLevel = entry.ClassificationLevel;
            newEntry.Comment = entry.Comment;
            // Any entry type other than Document or Folder becomes FolderShortcut, as the
            // To(CommonEntryType) switch shows.
            newEntry.EntryType = To(entry.EntryType);
            newEntry.Id = entry.Id;
            newEntry.IsVersioned = entry.IsVersioned;
            newEntry.LinkGroupId = entry.LinkGroupId;
            newEntry.Name = entry.Name;
            newEntry.Parent = To(entry.Parent);
            newEntry.Path = entry.Path;
            // A null volume stays null here because To(CommonVolume) returns null, even though a
            // null entry becomes an empty object.
            newEntry.Volume = To(entry.Volume);
            // The source's LinkGroupComment is stored under the target's LinkComment property.
            newEntry.LinkComment = entry.LinkGroupComment;
            return newEntry;
        }

        /// <summary>
        /// Returns null for a null volume rather than an empty object, so callers must check the
        /// Volume of a converted entry.
        /// </summary>
        public static OPVolume To(CommonVolume vol)
        {
            if (vol == null)
                return null;
            return new OPVolume()
            {
                Id = vol.Id,
                Name = vol.Name,
                SourceLogicId = vol.SourceLogicId
            };
        }

        /// <summary>
        /// Builds OPMetadataValue from the Options flags of the source. There is no null check, so
        /// metadata must not be null. Each of the Template, Fields and Tag flags is checked
        /// separately and adds its own flag and data, so any combination carries over. For example,
        /// Template|Tag copies the template name and tags and leaves FieldValues unset.
        /// </summary>
        public static OPMetadataValue To(CommonMetadataValue metadata)
        {
            OPMetadataValue newMetadata = new OPMetadataValue();
            newMetadata.FromExistEntry = metadata.FromExistEntry;
            // With no flags set, only FromExistEntry and the None option are copied, and no
            // template, field or tag data is read.
            if (metadata.Options == CommonMetadataOptions.None)
            {
                newMetadata.Options = OPMetadataOptions.None;
            }
            else
            {
                // EmptyTemplate and TemplateName are copied only under the Template flag; without
                // it they keep the defaults of OPMetadataValue.
                if ((metadata.Options & CommonMetadataOptions.Template) == CommonMetadataOptions.Template)
                {
                    newMetadata.Options |= OPMetadataOptions.Template;
                    newMetadata.EmptyTemplate = metadata.EmptyTemplate;
                    newMetadata.TemplateName = metadata.TemplateName;
                }
                if ((metadata.Options & CommonMetadataOptions.Fields) == CommonMetadataOptions.Fields)
                {
                    newMetadata.Options |= OPMetadataOptions.Field;
                    // One OPFieldValue is built per key of FieldValues, in dictionary enumeration
                    // order, so FieldValues must not be null when the Fields flag is set.
                    List<OPFieldValue> fieldValues = new List<OPFieldValue>();
                    foreach (KeyValuePair<string, object[]> pair in metadata.FieldValues)
                    {
                        OPFieldValue fieldValue = new OPFieldValue();
                        // The field type is looked up by field name through GetFieldTypeMap and
                        // mapped with To(CommonFieldType). An unlisted type becomes String.
                        fieldValue.FieldType = To(metadata.GetFieldTypeMap(pair.Key));
                        fieldValue.FieldName = pair.Key;
                        fieldValue.FieldValue = pair.Value;

                        bool fieldCanBeAssigned;
                        // FieldCanBeAssigned is optional per field. A name missing from that
                        // dictionary leaves the OPFieldValue default in place instead of throwing.
                        if (metadata.FieldCanBeAssigned.TryGetValue(pair.Key, out fieldCanBeAssigned))
                        {
                            fieldValue.FieldCanBeAssigned = fieldCanBeAssigned;
                        }
                        fieldValues.Add(fieldValue);
                    }

                    // Row numbers are optional. When the source has none, RowNumbers on the result
                    // stays unset instead of becoming an empty array.
                    if (metadata.RowNumbers != null)
                    {
                        List<OPFieldRowNumber> rowNumbers = new List<OPFieldRowNumber>();
                        foreach (KeyValuePair<string, int[]> pair in metadata.RowNumbers)
                        {
                            rowNumbers.Add(new OPFieldRowNumber()
                            {
                                FieldName = pair.Key,
                                Rows = pair.Value
                            });
                        }
                        newMetadata.RowNumbers = rowNumbers.ToArray();
                    }

                    newMetadata.FieldValues = fieldValues.ToArray();
                }
                // Each tag pair is turned into an OPTagValue whose Comment holds the dictionary
                // value, so TagValues must not be null when the Tag flag is set.
                if ((metadata.Options & CommonMetadataOptions.Tag) == CommonMetadataOptions.Tag)
                {
                    newMetadata.Options |= OPMetadataOptions.Tag;
                    List<OPTagValue> tagValues = new List<OPTagValue>();
                    foreach (KeyValuePair<string, string> pair in metadata.TagValues)
                    {
                        OPTagValue tagValue = new OPTagValue();
                        tagValue.TagName = pair.Key;
                        tagValue.Comment = pair.Value;
                        tagValues.Add(tagValue);
                    }

                    newMetadata.TagValues = tagValues.ToArray();
                }
            }
            return newMetadata;
        }

        /// <summary>
        /// A null array gives an empty array. Each element is converted with To(CommonEntry), so
        /// null elements become empty OPEntry objects and the length and order are kept.
        /// </summary>
        public static OPEntry[] To(CommonEntry[] entries)
        {
            if (entries == null)
                return new OPEntry[0];
            OPEntry[] newEntries = new OPEntry[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                newEntries[i] = To(entries[i]);
            }
            return newEntries;
        }

        /// <summary>
        /// Maps entry types by name. Every value other than Document and Folder, including any
        /// value added later, ends in the default branch.
        /// </summary>
        public static OPEntryType To(CommonEntryType type)
        {
            switch (type)
            {
                case CommonEntryType.Document:
                    {
                        return OPEntryType.Document;
                    }
                case CommonEntryType.Folder:
                    {
                        return OPEntryType.Folder;
                    }
                // FolderShortcut serves as the fallback for everything else, not only for
                // shortcuts.
                default:
                    {
                        return OPEntryType.FolderShortcut;
                    }
            }
        }

        /// <summary>
        /// One-to-one mapping of the ten listed field types. An unlisted value gives String, which
        /// matches the reverse From(OPFieldType).
        /// </summary>
        public static OPFieldType To(CommonFieldType type)
        {
            switch (type)
            {
                case CommonFieldType.Blob:
                    {
                        return OPFieldType.Blob;
                    }
                case CommonFieldType.Date:
                    {
                        return OPFieldType.Date;
                    }
                case CommonFieldType.Time:
                    {
                        return OPFieldType.Time;
                    }
                case CommonFieldType.DateTime:
                    {
                        return OPFieldType.DateTime;
                    }
                case CommonFieldType.Memo:
                    {
                        return OPFieldType.Memo;
                    }
                case CommonFieldType.OLE:
                    {
                        return OPFieldType.OLE;
                    }
                case CommonFieldType.Picture:
                    {
                        return OPFieldType.Picture;
                    }
                case CommonFieldType.String:
                    {
                        return OPFieldType.String;
                    }
                case CommonFieldType.Number:
                    {
                        return OPFieldType.Number;
                    }
                case CommonFieldType.Integer:
                    {
                        return OPFieldType.Integer;
                    }
                default:
                    {
                        return OPFieldType.String;
                    }
            }
        }

        /// <summary>
        /// Rebuilds the flags one at a time, starting from None, so source flags not tested here
        /// are dropped. MakeTitleIfNecessary sets CreateLinkGroup and MakeFileNameIfNecessary sets
        /// CreateNewVersion. For example, FailIfExists|MakeTitleIfNecessary yields
        /// FailIfExists|CreateLinkGroup.
        /// </summary>
        public static OPCreateEntryOptions To(CommonCreateEntryOptions options)
        {
            OPCreateEntryOptions newOptions = OPCreateEntryOptions.None;
            if ((options & CommonCreateEntryOptions.FailIfExists) == CommonCreateEntryOptions.FailIfExists)
            {
                newOptions |= OPCreateEntryOptions.FailIfExists;
            }
            if ((options & CommonCreateEntryOptions.MakeTitleIfNecessary) == CommonCreateEntryOptions.MakeTitleIfNecessary)
            {
                newOptions |= OPCreateEntryOptions.CreateLinkGroup;
            }
            if ((options & CommonCreateEntryOptions.MakeFileNameIfNecessary) == CommonCreateEntryOptions.MakeFileNameIfNecessary)
            {
                newOptions |= OPCreateEntryOptions.CreateNewVersion;
            }
            return newOptions;
        }

        /// <summary>
        /// A null reason gives an empty OPAuditReason instead of null. The reverse
        /// From(OPAuditReason) has no such null check.
        /// </summary>
        public static OPAuditReason To(CommonAuditReason reason)
        {
            if (reason == null)
                return new OPAuditReason();

            return new OPAuditReason
            {
                Comment = reason.Comment,
                Id = reason.Id,
                ReasonText = reason.ReasonText
            };
        }

        /// <summary>
        /// A null input gives default options, so a caller can pass null to mean no comment and no
        /// label.
        /// </summary>
        public static OPNewVersionOptions To(CommonNewVersionOptions options)
        {
            if (options == null)
                return new OPNewVersionOptions();
            return new OPNewVersionOptions
            {
                Comment = options.Comment,
                Label = options.Label
            };
        }

        /// <summary>
        /// The label lists are assigned as the same references, so the result and the source share
        /// them.
        /// </summary>
        public static OPVersionDetails To(CommonVersionDetails details)
        {
            if (details == null)
                return new OPVersionDetails();
            return new OPVersionDetails
            {
                AddedLabels = details.AddedLabels,
                Comment = details.Comment,
                DeletedLabels = details.DeletedLabels,
                SaveComment = details.SaveComment
            };
        }

        /// <summary>
        /// Copies signing arguments field by field; a null input gives an empty object.
        /// NoValidCounterSignatures is not copied here, unlike From(OPDocSigArguments).
        /// </summary>
        public static OPDocSigArguments To(CommonDocSigArguments args)
        {
            if (args == null)
                return new OPDocSigArguments();
            return new OPDocSigArguments()
            {
                CertificateThumbprint = args.CertificateThumbprint,
                DocumentId = args.DocumentId,
                Comment = args.Comment,
                ManifestData = args.ManifestData,
                PublicCertData = args.PublicCertData,
                RemoveExisingSignatures = args.RemoveExisingSignatures,
                SigData = args.SigData,
                SignExistingSignatures = args.SignExistingSignatures,
                SigningImage = args.SigningImage,
                SigningImageMimeType = args.SigningImageMimeType,
                Version = args.Version
            };
        }

        /// <summary>
        /// A null input gives an OPPDFImportData with default settings. Otherwise every import
        /// option, including the password, is copied as is.
        /// </summary>
        public static OPPDFImportData To(CommonPDFImportOptions options)
        {
            if (options == null)
                return new OPPDFImportData();
            return new OPPDFImportData()
            {
                Password = options.Password,
                ImportPDFPages = options.ImportPDFPages,
                ImportPDFEdoc = options.ImportPDFEdoc,
                ImportText = options.ImportText,
                ConvertPDFAnnots = options.ConvertPDFAnnots,
                IncludePDFAnnots = options.IncludePDFAnnots,
                Monochrome = options.Monochrome,
                Resolution = options.Resolution
            };
        }

        #endregion

        #region From Common API Object To WebAccess API Object

        /// <summary>
        /// Copies certificate details and reduces IssuedBy and Subject to their CN value through
        /// GetCN. A null certificate gives an empty object. A null IssuedBy or Subject makes
        /// Regex.Match throw ArgumentNullException.
        /// </summary>
        public static CommonCertificateInfo From(OPCertificateInfo cert)
        {
            if (cert == null)
                return new CommonCertificateInfo();
            return new CommonCertificateInfo()
            {
                Algorithm = cert.Algorithm,
                ExpirationOn = cert.ExpirationOn,
                IssuedBy = GetCN(cert.IssuedBy),
                IssuedOn = cert.IssuedOn,
                KeySize = cert.KeySize,
                Subject = GetCN(cert.Subject),
                Thumbprint = cert.Thumbprint
            };
        }

        /// <summary>
        /// Pulls the text after the first "CN=". It tries first the form followed by ", ", then the
        /// form at the end of the string, and otherwise returns the whole input. For example,
        /// "CN=Example CA, O=Org" gives "Example CA", "O=Org, CN=Example CA" gives "Example CA"
        /// through the second pattern, and "O=Org" is returned unchanged.
        /// </summary>
        private static string GetCN(string inString)
        {
            // The lazy group stops at the first ", " after "CN=", so later name parts are left
            // out.
            Regex reMidString = new Regex(@"CN=(.*?), ");
            string outString = "";

            Match mMid = reMidString.Match(inString);
            if (mMid.Success)
            {
                outString = mMid.Groups[1].Value;
            }
            else
            {
                // Only reached when no "CN=" is followed by ", ", which covers a CN that is the
                // last component.
                Regex reEndString = new Regex(@"CN=(.*?)$");
                Match mEnd = reEndString.Match(inString);
                if (mEnd.Success)
                {
                    outString = mEnd.Groups[1].Value;
                }
                else
                {
                    // With no CN at all, the raw distinguished name is used rather than an empty
                    // string.
                    outString = inString;
                }
            }

            return outString;
        }

        /// <summary>
        /// Copies a signature and converts its certificate through From(OPCertificateInfo), which
        /// shortens issuer and subject to their CN. A null signature gives an empty object.
        /// CounterSignatures and TargetSignature are assigned as is, without conversion.
        /// </summary>
        public static CommonDocumentSignature From(OPDocumentSignature sig)
        {
            if (sig == null)
                return new CommonDocumentSignature();
            return new CommonDocumentSignature()
            {
                Certificate = From(sig.Certificate),
                CertificateThumbprint = sig.CertificateThumbprint,
                Comment = sig.Comment,
                DocumentId = sig.DocumentId,
                SigingTime = sig.SigingTime,
                SignatureId = sig.SignatureId,
                SigningImage = sig.SigningImage,
                SigningImageMimeType = sig.SigningImageMimeType,
                Version = sig.Version,
                CounterSignatures = sig.CounterSignatures,
                TargetSignature = sig.TargetSignature,
                Signer = sig.Signer
            };
        }

        /// <summary>
        /// A null verification gives an empty result. Otherwise the error code and message are
        /// copied and the status is mapped by From(OPVerificationStatus).
        /// </summary>
        public static CommonSigVerificationResult From(OPSigVerification verification)
        {
            if (verification == null)
                return new CommonSigVerificationResult();
            return new CommonSigVerificationResult()
            {
               ErrorCode = verification.ErrorCode,
               ErrorMessage = verification.ErrorMessage,
               Status = From(verification.Status)
            };
        }

        /// <summary>
        /// Maps verification status by name. Any status not listed, whatever its meaning, is
        /// reported as Unsigned.
        /// </summary>
        public static CommonVerificationStatus From(OPVerificationStatus status)
        {
            switch(status)
            {
                case OPVerificationStatus.ErrorVerifying:
                    return CommonVerificationStatus.ErrorVerifying;
                case OPVerificationStatus.SomeValid:
                    return CommonVerificationStatus.SomeValid;
                case OPVerificationStatus.SomeInvalid:
                    return CommonVerificationStatus.SomeInvalid;
                case OPVerificationStatus.AllValid:
                    return CommonVerificationStatus.AllValid;
                case OPVerificationStatus.AllInvalid:
                    // The target member is spelled AllInavlid and must be kept that way to match
                    // the enum it belongs to.
                    return CommonVerificationStatus.AllInavlid;
                default:
                    return CommonVerificationStatus.Unsigned;
            };
        }

        /// <summary>
        /// Copies only the error code and message of a delete result; a null input gives an empty
        /// result.
        /// </summary>
        public static CommonSigDeleteResult From(OPSigDelete delete)
        {
            if (delete == null)
                return new CommonSigDeleteResult();
            return new CommonSigDeleteResult()
            {
                ErrorCode = delete.ErrorCode,
                ErrorMessage = delete.ErrorMessage
            };
        }

        /// <summary>
        /// Mirrors To(OPDocSigArguments) and also copies NoValidCounterSignatures.
        /// </summary>
        public static CommonDocSigArguments From(OPDocSigArguments args)
        {
            if (args == null)
                return new CommonDocSigArguments();
            return new CommonDocSigArguments()
            {
                CertificateThumbprint = args.CertificateThumbprint,
                DocumentId = args.DocumentId,
                Comment = args.Comment,
                ManifestData = args.ManifestData,
                PublicCertData = args.PublicCertData,
                RemoveExisingSignatures = args.RemoveExisingSignatures,
                SigData = args.SigData,
                SignExistingSignatures = args.SignExistingSignatures,
                SigningImage = args.SigningImage,
                SigningImageMimeType = args.SigningImageMimeType,
                Version = args.Version,
                NoValidCounterSignatures = args.NoValidCounterSignatures
            };
        }

        /// <summary>
        /// Converts one document version. ChangeStat goes through From(OPVersionChanges), which is
        /// a plain cast, and Signatures is assigned without conversion. A null version gives an
        /// empty object.
        /// </summary>
        public static CommonDocumentVersion From(OPDocumentVersion docVer)
        {
            if (docVer == null)
                return new CommonDocumentVersion();
            return new CommonDocumentVersion()
            {
                ChangeStat = From(docVer.ChangeStat),
                Comment = docVer.Comment,
                CreationDateTime = docVer.CreationDateTime,
                Creator = docVer.Creator,
                CreatorSID = docVer.CreatorSID,
                Extension = docVer.Extension,
                Label = docVer.Label,
                Signatures = docVer.Signatures,
                VersionNumber = docVer.VersionNumber
            };
        }

        /// <summary>
        /// A null link type gives an empty object, so From(OPEntryLink) can pass a missing type
        /// without a check.
        /// </summary>
        public static CommonEntryLinkType From(OPEntryLinkType linkType)
        {
            if (linkType == null)
                return new CommonEntryLinkType();
            return new CommonEntryLinkType()
            {
                SourceName = linkType.SourceName,
                TargetName = linkType.TargetName,
                Description = linkType.Description
            };
        }

        /// <summary>
        /// Converts both ends with From(OPEntry), so a null source or target becomes an empty
        /// CommonEntry. The link's Description is stored as Notes.
        /// </summary>
        public static CommonEntryLink From(OPEntryLink link)
        {
            if (link == null)
                return new CommonEntryLink();
            return new CommonEntryLink()
            {
                LinkType = From(link.OPEntryLinkType),
                Source = From(link.Source),
                Target = From(link.Target),
                Notes = link.Description
            };
        }

        /// <summary>
        /// A null group gives an empty object. The group's Notes are stored as Comment.
        /// </summary>
        public static CommonDocumentLinkGroup From(OPVersionGroup group)
        {
            if (group == null)
                return new CommonDocumentLinkGroup();
            return new CommonDocumentLinkGroup()
            {
                Name = group.Name,
                EntryId = group.EntryId,
                Path = group.Path,
                Version = group.Version,
                Creator = group.Creator,
                CreationDate = group.CreationDate,
                Comment = group.Notes
            };
        }

        /// <summary>
        /// Unlike most conversions here, a null input gives null rather than an empty object.
        /// </summary>
        public static CommonDocumentVersionDifferences From(OPDocumentVersionDifferences diff)
        {
            if (diff == null)
                return null;
            return new CommonDocumentVersionDifferences()
            {
                Changes = From(diff.Changes),
                CurVersionNumber = diff.CurVersionNumber,
                PrevVersionNumber = diff.PrevVersionNumber
            };
        }

        /// <summary>
        /// Converts by explicit cast rather than by a case list, so no value is checked or remapped
        /// here.
        /// </summary>
        public static ObnevioVersionChanges From(OPVersionChanges changes)
        {
            return (ObnevioVersionChanges)changes;
        }

        /// <summary>
        /// Rights, volume rights and flags are carried by explicit cast, not by a per-value
        /// mapping. There is no null check on efile.
        /// </summary>
        public static CommonEntrySecurity From(OPEntrySecurity efile)
        {
            return new CommonEntrySecurity()
            {
                EffectiveRight = (CommonEntryRights)efile.EffectiveRight,
                VolumeRights = (CommonVolumeRights)efile.VolumeRights,
                Flags = (CommonEntrySecurityFlags)efile.Flags
            };
        }

        /// <summary>
        /// Has no null check, unlike To(CommonAuditReason).
        /// </summary>
        public static CommonAuditReason From(OPAuditReason reason)
        {
            return new CommonAuditReason
            {
                Comment = reason.Comment,
                Id = reason.Id,
                ReasonText = reason.ReasonText
            };
        }

        /// <summary>
        /// Converts one listing row. IsWeb is always set to true for rows built here. Columns go
        /// through the array overload, so null columns give an empty array. Flags are carried by
        /// cast. There is no null check on item.
        /// </summary>
        public static CommonEntryItem From(OPEntryListing item)
        {
            return new CommonEntryItem()
            {
                Id = item.Id,
                Path = item.Path,
                ClassificationLevel = item.ClassificationLevel,
                Columns = From(item.Columns),
                DisplayName = item.DisplayName,
                Extension = item.Extension,
                Flags = (CommonEntryFlags)item.Flags,
                Template = item.Template,
                TemplateColor = item.TemplateColor,
                VolumeName = item.VolumeName,
                IsWeb = true,
                TemplateId = item.TemplateId
            };
        }

        /// <summary>
        /// Turns a service error into a ObnevioRepositoryException after duplicate lines are
        /// collapsed. The error must not be null, and for code 9039 its Message must not be null
        /// either.
        /// </summary>
        public static Exception From(OPError originalError)
        {
            // Repeated lines are collapsed before the exception is built. For code 9039 this may
            // also replace the code and message of the same OPError object.
            OPError error = RemoveRepeatedErrors(originalError);
            // When there is an inner error, its code wins and the two messages are joined with a
            // space. Only the outer message has had its repeats removed.
            if (error.InnerError != null)
            {
                return new ObnevioRepositoryException(error.InnerError.ErrorCode, error.Message + @" " + error.InnerError.Message);
            }
            return new ObnevioRepositoryException(error.ErrorCode, error.Message);
        }

        /// <summary>
        /// Changes the given OPError in place and returns the same instance; errors with any other
        /// code come back untouched. The message is split on '\n' and duplicate lines are removed
        /// wherever they occur, keeping first-seen order. For example, "A\nB [42]\nB [42]" leaves
        /// two lines, so the code becomes 42 and the message "B ".
        /// </summary>
        public static OPError RemoveRepeatedErrors(OPError error)
        {
            if(error.ErrorCode != 9039)
            {
                return error;
            }

            // Message must not be null for this code, or Split throws. Because Distinct is not
            // limited to adjacent lines, any repeated line is dropped even if other lines sit
            // between the copies.
            var parsedErrorMessage = error.Message.Split(new[] { '\n' }).Distinct().ToArray();
            // The code and message are taken from the bracket only when exactly two distinct lines
            // remain, and only the second line is parsed.
            if (parsedErrorMessage.Length == 2)
            {
                // This error code and the repeated error messages are specifically from the policy engine
                int openBracketIndex = parsedErrorMessage[1].LastIndexOf('[');
                int closeBracketIndex = parsedErrorMessage[1].LastIndexOf(']');

                // The last '[' and last ']' are used, and ']' must come after '['. Otherwise the
                // error is returned with its code 9039 and original message, since this branch
                // does not rejoin the lines.
                if (openBracketIndex != -1 && closeBracketIndex > openBracketIndex)
                {
                    // The text between the brackets must be an integer; "[]" or "[x]" makes
                    // Convert.ToInt32 throw FormatException.
                    error.ErrorCode = Convert.ToInt32(parsedErrorMessage[1].Substring(openBracketIndex + 1, closeBracketIndex - openBracketIndex - 1));
                    // The new message keeps everything before '[', including any trailing space,
                    // and drops the first line.
                    error.Message = parsedErrorMessage[1].Substring(0, openBracketIndex);
                }
            }
            //removing the repeated message for all errors. This is not ideal, but since the errors are coming from our policy engine, the error codes will always mirror the message.
            else
            {
                // With one line or more than two, the deduplicated lines are joined back with '\n'
                // and the code stays 9039.
                error.Message = string.Join("\n", parsedErrorMessage);
            }
            return error;
        }

        /// <summary>
        /// A null array gives an empty array. Each element goes through From(OPColumnValue), so
        /// null elements become empty column values.
        /// </summary>
        public static CommonColumnValue[] From(OPColumnValue[] cols)
        {
            if (cols == null)
                return new CommonColumnValue[0];
            CommonColumnValue[] newCols = new CommonColumnValue[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                newCols[i] = From(cols[i]);
            }
            return newCols;
        }

        /// <summary>
        /// Copies code, raw value and string value. A null column gives an empty object, which
        /// keeps array positions aligned.
        /// </summary>
        public static CommonColumnValue From(OPColumnValue col)
        {
            if (col == null)
                return new CommonColumnValue();
            return new CommonColumnValue()
            {
                Code = col.Code,
                RawValue = col.RawValue,
                StringValue = col.StringValue
            };
        }

        /// <summary>
        /// Reverse of To(CommonEntry). A null entry gives an empty CommonEntry. EntryType, Parent
        /// and Volume go through the matching From overloads, and a null volume stays null.
        /// </summary>
        public static CommonEntry From(OPEntry entry)
        {
            if (entry == null)
                return new CommonEntry();
            CommonEntry newEntry = new CommonEntry();
            newEntry.Id = entry.Id;
            newEntry.Extension = entry.Extension;
            newEntry.MimeType = entry.MimeType;
            newEntry.ClassificationLevel = entry.ClassificationLevel;
            newEntry.Comment = entry.Comment;
            newEntry.EntryType = From(entry.EntryType);
            newEntry.Id = entry.Id;
            newEntry.IsVersioned = entry.IsVersioned;
            newEntry.LinkGroupId = entry.LinkGroupId;
            newEntry.Name = entry.Name;
            newEntry.Parent = From(entry.Parent);
            newEntry.Path = entry.Path;
            newEntry.Volume = From(entry.Volume);
            // Owner and EffectiveRight are carried only in this direction. The rights are cast
            // rather than mapped value by value, and no link comment is copied back.
            newEntry.Owner = entry.Owner;
            newEntry.EffectiveRight = (CommonEntryRights)entry.EffectiveRight;
            return newEntry;
        }

        public static CommonVolume From(OPVolume vol)
        {
            if (vol == null)
                return null;
            return new CommonVolume()
            {
                Id = vol.Id,
                Name = vol.Name,
                SourceLogicId = vol.SourceLogicId
            };
        }

        /// <summary>
        /// Turns field values into strings normalised by field type and copies template identity,
        /// row numbers and tags. FieldValues and TagValues must be non-null arrays, since their
        /// Length is read first. The Options flags are not read, so every part is always copied.
        /// </summary>
        public static CommonMetadataValue From(OPMetadataValue opMetadata)
        {
            CommonMetadataValue metadata = new CommonMetadataValue();
            metadata.EmptyTemplate = opMetadata.EmptyTemplate;
            metadata.TemplateName = opMetadata.TemplateName;
            metadata.TemplateId = opMetadata.TemplateId;

            // A repeated FieldName makes Dictionary.Add throw ArgumentException, so field names
            // must be unique.
            Dictionary<string, object[]> fieldValues = new Dictionary<string, object[]>(opMetadata.FieldValues.Length);
            foreach (OPFieldValue fieldValue in opMetadata.FieldValues)
            {
                List<string> valueString = new List<string>();
                // Each FieldValue must be an object array; any other type makes the cast throw
                // InvalidCastException.
                foreach (object value in (object[])fieldValue.FieldValue)
                {
                    string value2 = string.Empty;
                    // Non-string values, null and empty strings all become an empty string, as do
                    // values that fail to parse for their type.
                    string getValue = value as string;
                    if (!string.IsNullOrEmpty(getValue))
                    {
                        switch (fieldValue.FieldType)
                        {
                            case OPFieldType.String:
                            case OPFieldType.Memo:
                                value2 = getValue;
                                break;
                            case OPFieldType.Date:
                            case OPFieldType.Time:
                                {
                                    DateTime dateTimeValue;
                                    // Date, Time and DateTime text is parsed with invariant
                                    // culture and rewritten in the round-trip "o" pattern: date, a
                                    // 'T', then the time to seven fractional digits. The output no
                                    // longer depends on the culture the text came from.
                                    if (DateTime.TryParse(getValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                                    {
                                        value2 = dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
                                    }
                                    break;
                                }
                            case OPFieldType.DateTime:
                                {
                                    DateTime dateTimeValue;
                                    if (DateTime.TryParse(getValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue))
                                    {
                                        value2 = dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
                                    }
                                    break;
                                }

                            case OPFieldType.Number:
                                {
                                    decimal numberValue;
                                    // A leading sign and a decimal point are accepted; separators
                                    // and whitespace are rejected. For example "12.5" and "-3"
                                    // pass, while "1,000" becomes an empty string.
                                    if (decimal.TryParse(getValue, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numberValue))
                                    {
                                        // ToString with no argument uses the current culture,
                                        // the one the number field parses its text in, so "12.5"
                                        // shows as "12,5" under a comma-decimal culture.
                                        value2 = numberValue.ToString();
                                    }
                                    break;
                                }
                            case OPFieldType.Picture:
                            case OPFieldType.Integer:
                                {
                                    int intValue;
                                    // NumberStyles.None accepts digits only, so "42" stays "42",
                                    // while "-1", "+3" and " 7" become empty strings. Picture
                                    // fields follow the same rule as Integer.
                                    if (int.TryParse(getValue, NumberStyles.None, CultureInfo.InvariantCulture, out intValue))
                                    {
                                        value2 = intValue.ToString();
                                    }
                                    break;
                                }
                            // Blob, OLE and any other type keep an empty string, so their values
                            // are not passed through.
                            default:
                                break;
                        }
                    }
                    // One string is added per input value, even an empty one, so value positions
                    // match the source and row numbers keep lining up.
                    valueString.Add(value2);
                }
                // The stored array is a string[] held through an object[] reference. Because of
                // array covariance, writing a non-string into it later throws
                // ArrayTypeMismatchException.
                fieldValues.Add(fieldValue.FieldName, valueString.ToArray());
            }
            metadata.FieldValues = fieldValues;

            // Without row numbers the result's RowNumbers keeps its default.
            if (opMetadata.RowNumbers != null)
            {
                Dictionary<string, int[]> rowNumbers = new Dictionary<string, int[]>();
                foreach (OPFieldRowNumber rowNumber in opMetadata.RowNumbers)
                {
                    // The indexer is used here instead of Add, so a repeated field name keeps the
                    // last Rows rather than throwing.
                    rowNumbers[rowNumber.FieldName] = rowNumber.Rows;
                }
                metadata.RowNumbers = rowNumbers;
            }

            // Tags go into a dictionary with Add, so a repeated TagName throws ArgumentException.
            // Each tag's Comment becomes the dictionary value.
            Dictionary<string, string> tagValues = new Dictionary<string, string>(opMetadata.TagValues.Length);
            foreach (OPTagValue tag in opMetadata.TagValues)
            {
                tagValues.Add(tag.TagName, tag.Comment);
            }

            metadata.TagValues = tagValues;

            return metadata;
        }



        /// <summary>
        /// Keeps only the template id and name; there is no null check.
        /// </summary>
        public static CommonTemplate From(OPTemplate opTemplate)
        {
            return new CommonTemplate(opTemplate.Id, opTemplate.Name);
        }

        /// <summary>
        /// With onlyDefinition true, only id, name, Type and OriginalType are copied. With false,
        /// format, security, validation, list and default-value settings are copied too. ListValues
        /// must then be non-null, since its Length is read.
        /// </summary>
        public static CommonField From(OPField opField, bool onlyDefinition)
        {
            CommonField field = new CommonField(opField.Id, opField.Name);
            field.Type = From(opField.Type);
            field.OriginalType = From(opField.OriginalType);
            // Format and Securities are mapped by From(OPFieldFormat) and From(OPFieldSecurities),
            // where unlisted formats become None.
            if (!onlyDefinition)
            {
                field.Format = From(opField.Format);
                field.FormatPattern = opField.FormatPattern;
                field.Securities = From(opField.Securities);
                field.Size = opField.Size;
                field.RegexError = opField.RegexError;
                field.Regex = opField.Regex;
                field.IsRequired = opField.IsRequired;
                field.IsMultiValued = opField.IsMultiValued;
                field.IsFormField = opField.IsFormField;
                field.IsParentFormField = opField.IsParentFormField;
                field.IsRestricted = opField.IsRestricted;
                field.DefaultValue = opField.DefaultValue;
                field.MaxListCount = opField.MaxListCount;
                // A non-null default value is replaced by its ToString text, so the result always
                // holds a string or null.
                if (field.DefaultValue != null)
                {
                    field.DefaultValue = field.DefaultValue.ToString();
                }
                // An empty list leaves field.ListValues at the CommonField default instead of an
                // empty list.
                int valuesCount = opField.ListValues.Length;
                if (valuesCount > 0)
                {
                    List<string> listValues = new List<string>(valuesCount);
                    foreach (var item in opField.ListValues)
                    {
                        listValues.Add(item);
                    }
                    field.ListValues = listValues;
                }
            }
            return field;
        }

        /// <summary>
        /// Copies a tag's id, name, description, security flag and watermark text; there is no null
        /// check.
        /// </summary>
        public static ObnevioTag From(OPTag opTag)
        {
            return new ObnevioTag(opTag.Id, opTag.Name)
            {
                Description = opTag.Description,
                IsSecure = opTag.IsSecure,
                WatermarkText = opTag.WatermarkText
            };
        }

        /// <summary>
        /// A null array gives an empty array. Each element goes through From(OPEntry), keeping
        /// length and order.
        /// </summary>
        public static CommonEntry[] From(OPEntry[] entries)
        {
            if (entries == null)
                return new CommonEntry[0];
            CommonEntry[] newEntries = new CommonEntry[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                newEntries[i] = From(entries[i]);
            }
            return newEntries;
        }

        /// <summary>
        /// Mirrors To(CommonEntryType). Everything other than Document and Folder becomes
        /// FolderShortcut.
        /// </summary>
        public static CommonEntryType From(OPEntryType type)
        {
            switch (type)
            {
                case OPEntryType.Document:
                    {
                        return CommonEntryType.Document;
                    }
                case OPEntryType.Folder:
                    {
                        return CommonEntryType.Folder;
                    }
                default:
                    {
                        return CommonEntryType.FolderShortcut;
                    }
            }
        }

        /// <summary>
        /// Mirrors To(CommonFieldType) for the ten listed types. Any other value becomes String.
        /// </summary>
        public static CommonFieldType From(OPFieldType fieldType)
        {
            switch (fieldType)
            {
                case OPFieldType.Blob:
                    {
                        return CommonFieldType.Blob;
                    }
                case OPFieldType.Date:
                    {
                        return CommonFieldType.Date;
                    }
                case OPFieldType.Time:
                    {
                        return CommonFieldType.Time;
                    }
                case OPFieldType.DateTime:
                    {
                        return CommonFieldType.DateTime;
                    }
                case OPFieldType.Memo:
                    {
                        return CommonFieldType.Memo;
                    }
                case OPFieldType.OLE:
                    {
                        return CommonFieldType.OLE;
                    }
                case OPFieldType.Picture:
                    {
                        return CommonFieldType.Picture;
                    }
                case OPFieldType.String:
                    {
                        return CommonFieldType.String;
                    }
                case OPFieldType.Number:
                    {
                        return CommonFieldType.Number;
                    }
                case OPFieldType.Integer:
                    {
                        return CommonFieldType.Integer;
                    }
                default:
                    {
                        return CommonFieldType.String;
                    }
            }
        }
        
        /// <summary>
        /// Maps field formats by name. A format not listed, including any added later, becomes
        /// None.
        /// </summary>
        public static ObnevioFieldFormat From(OPFieldFormat fieldFormat)
        {
            switch (fieldFormat)
            {
                case OPFieldFormat.AccountNumber:
                    return ObnevioFieldFormat.AccountNumber;
                case OPFieldFormat.Currency:
                    return ObnevioFieldFormat.Currency;
                case OPFieldFormat.Date:
                    return ObnevioFieldFormat.Date;
                case OPFieldFormat.Email:
                    return ObnevioFieldFormat.Email;
                case OPFieldFormat.Number:
                    return ObnevioFieldFormat.Number;
                case OPFieldFormat.Percentage:
                    return ObnevioFieldFormat.Percentage;
                case OPFieldFormat.Phone:
                    return ObnevioFieldFormat.Phone;
                case OPFieldFormat.SocialSecurity:
                    return ObnevioFieldFormat.SocialSecurity;
                case OPFieldFormat.Time:
                    return ObnevioFieldFormat.Time;
                case OPFieldFormat.URL:
                    return ObnevioFieldFormat.URL;
                case OPFieldFormat.USZip:
                    return ObnevioFieldFormat.USZip;
                default:
                    return ObnevioFieldFormat.None;
            }
        }

        /// <summary>
        /// Starts from Editable and adds one flag for each source flag found. For example,
        /// Submit|Readonly yields Editable|Required|ReadOnly, and Submit becomes Required.
        /// </summary>
        public static ObnevioFieldSecurities From(OPFieldSecurities opSecurities)
        {
            ObnevioFieldSecurities securities = ObnevioFieldSecurities.Editable;
            if ((opSecurities & OPFieldSecurities.Submit) == OPFieldSecurities.Submit)
            {
                securities |= ObnevioFieldSecurities.Required;
            }
            if ((opSecurities & OPFieldSecurities.Restricted) == OPFieldSecurities.Restricted)
            {
                securities |= ObnevioFieldSecurities.Restricted;
            }
            if ((opSecurities & OPFieldSecurities.Readonly) == OPFieldSecurities.Readonly)
            {
                securities |= ObnevioFieldSecurities.ReadOnly;
            }
            return securities;
        }

        /// <summary>
        /// Passes id, name, counterpart name and the IsSource flag to the CommonLinkType
        /// constructor; there is no null check.
        /// </summary>
        public static CommonLinkType From(OPLinkType result)
        {
            return new CommonLinkType(result.Id, result.Name, result.CounterpartName, result.IsSource);
        }

        /// <summary>
        /// A failed authentication gives null instead of a SessionInfo, so callers must check the
        /// result before using the session. FeatureRight is stored as FeatureRights.
        /// </summary>
        public static SessionInfo From(AuthenticationResult result)
        {
            if (!result.Success)
                return null;
            return new SessionInfo()
            {
                AuditClasses = result.AuditClasses,
                FeatureRights = result.FeatureRight,
                Privileges = result.Privileges,
                ReadOnly = result.ReadOnly,
                ServerFeatures = result.ServerFeatures,
                Shared = result.Shared,
                UserName = result.UserName,
                ServerName = result.ServerName,
                Port = result.Port,
                UserSid = result.UserSid,
                WAVersion = result.WAVersion,
                CreateNewSession = result.CreateNewSession,
                LocaleName = result.LocaleName,
                TimeZoneId = result.TimeZoneId,
                CalendarType = result.CalendarType,
                CloudMode = result.CloudMode,
                HiddenFeatures = result.HiddenFeatures,
                RepositoryDisplayName = result.RepositoryDisplayName,
                AccountId = result.AccountId
            };
        }

        /// <summary>
        /// Hands both arguments to the WAConnectorOptions constructor, which decides what is read
        /// from them.
        /// </summary>
        public static WAConnectorOptions From(ConnectionSettingsResult result, WAConnector connector)
        {
            return new WAConnectorOptions(result, connector);
        }

        /// <summary>
        /// Converts each link type in order with From(OPLinkType). A null array makes the foreach
        /// throw NullReferenceException.
        /// </summary>
        public static List<CommonLinkType> From(OPLinkType[] opLinks)
        {
            List<CommonLinkType> linkTypes = new List<CommonLinkType>();
            foreach (OPLinkType opLink in opLinks)
            {
                linkTypes.Add(From(opLink));
            }
            return linkTypes;
        }

        /// <summary>
        /// Builds a name-to-id map. A repeated FieldName makes Add throw ArgumentException, and a
        /// null array makes the foreach throw.
        /// </summary>
        public static Dictionary<string, int> From(OPOutlookFieldMap[] maps)
        {
            Dictionary<string, int> fieldMaps = new Dictionary<string, int>();
            foreach (OPOutlookFieldMap map in maps)
            {
                fieldMaps.Add(map.FieldName, map.MappedId);
            }
            return fieldMaps;
        }

        /// <summary>
        /// Copies the primary name and converts each localized mapping in order. LocalizedMapping
        /// must not be null, since its Length sizes the list.
        /// </summary>
        public static CommonMetadataLocalizedName From(OPMetadataLocalizedName item)
        {
            CommonMetadataLocalizedName result = new CommonMetadataLocalizedName();
            result.PrimaryName = item.PrimaryName;
            List<CommonLocalizedValueMapping> localizedValueMappings = new List<CommonLocalizedValueMapping>(item.LocalizedMapping.Length);
            foreach(OPLocalizedNameMapping mapping in item.LocalizedMapping)
            {
                localizedValueMappings.Add(From(mapping));
            }

            result.LocalizedMapping = localizedValueMappings.ToArray();
            return result;
        }

        /// <summary>
        /// Copies one language and value pair into a new mapping; it is used only by the conversion
        /// above.
        /// </summary>
        private static CommonLocalizedValueMapping From(OPLocalizedNameMapping pair)
        {
            CommonLocalizedValueMapping mapping = new CommonLocalizedValueMapping();
            mapping.Language = pair.Language;
            mapping.Value = pair.Value;
            return mapping;
        }
        #endregion
    }
}
