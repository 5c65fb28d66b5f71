/*
 * Converts repository objects into the plugin's Common and Obnevio models: signatures,
 * certificates, document versions, version difference reports, entry links, entries, audit
 * reasons, templates, fields, tags, volumes, field types and field formats. A few enums are also
 * mapped back. The overloaded static From methods call each other. Signatures resolve their
 * certificate through GetCert, versions pull in a difference report, links convert their source
 * and target entries, and entries pull in their volume. The class holds no state, and the methods
 * that take an ISession use it only for extra repository lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;

using Obnevio.RepositoryAccess;
using Obnevio.WebAccess.ClientLib;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Connector.LFSOImpl
{
    internal class LFSOConverter
    {
        /// <summary>
        /// Copies the ids of counter-signatures and target signatures into arrays and takes every
        /// other value straight from the signature. A null image becomes an empty array, so callers
        /// never receive a null SigningImage. The session may be null, in which case GetCert skips
        /// the certificate-store lookup.
        /// </summary>
        public static CommonDocumentSignature From(DocumentSignatureInfo lfSig, ISession session)
        {
            // The image is read once, so the null check and the assignment use the same value.
            byte[] image = lfSig.Image;
            
            List<int> counterSignatures = new List<int>();
            DocumentSignatureInfoCollection counters = lfSig.GetCounterSignatures();
            foreach (DocumentSignatureInfo counter in counters)
            {
                counterSignatures.Add(counter.Id);
            }

            List<int> targetSignatures = new List<int>();
            foreach (DocumentSignatureInfo target in lfSig.TargetSignatures)
            {
                targetSignatures.Add(target.Id);
            }

            CommonDocumentSignature csig = new CommonDocumentSignature()
            {
                CertificateThumbprint = lfSig.SigningCertificateThumbprint,
                Comment = lfSig.Comments,
                DocumentId = lfSig.EntryId,
                SignatureId = lfSig.Id,
                SigningImage = image == null ? new byte[0] : image,
                SigningImageMimeType = lfSig.ImageMimeType,
                SigingTime = lfSig.Timestamp,
                Version = lfSig.Version,
                Certificate = LFSOConverter.GetCert(lfSig, session),
                CounterSignatures = counterSignatures.ToArray(),
                TargetSignature = targetSignatures.ToArray(),
                Signer = lfSig.Signer.ToString(),
            };
            return csig;
        }

        /// <summary>
        /// Resolves the certificate in three tiers. First it tries the certificate carried by the
        /// signature. If that is missing and a session is given, it looks the certificate up by
        /// thumbprint in the certificate store. If both fail, it builds a placeholder. Exceptions
        /// from both lookups are swallowed, so this method only fails on a problem outside those
        /// two blocks.
        /// </summary>
        public static CommonCertificateInfo GetCert(DocumentSignatureInfo sig, ISession session)
        {
            X509Certificate2 cert = null;
            try
            {
                cert = sig.Certificate;
            }
            catch (Exception)
            {
            }

            try
            {
                // If GetCertificate returns null, reading Certificate throws, and the catch below
                // leaves cert null so the placeholder path runs.
                if (cert == null && session != null)
                {
                    cert = new LfCertificateStore(session).GetCertificate(sig.SigningCertificateThumbprint).Certificate;
                }
            }
            catch (Exception)
            {
            }

            if (cert == null)
            {
                // The placeholder keeps only the thumbprint. KeySize -1 and the empty strings mark
                // the other details as unknown, and the dates are left at their defaults.
                CommonCertificateInfo csigCert = new CommonCertificateInfo
                {
                    Algorithm = string.Empty,
                    KeySize = -1,
                    Subject = string.Empty,
                    Thumbprint = sig.SigningCertificateThumbprint
                };
                return csigCert;
            }

            return From(cert);
        }

        /// <summary>
        /// Fills the certificate model from an X509Certificate2. Issuer and subject are shortened
        /// to their common name by GetCN, and the key size comes from ObnevioCertificateDetails.
        /// </summary>
        public static CommonCertificateInfo From(X509Certificate2 cert)
        {
            CommonCertificateInfo csigCert = new CommonCertificateInfo
            {
                Algorithm = cert.SignatureAlgorithm.FriendlyName,
                ExpirationOn = cert.NotAfter,
                IssuedBy = GetCN(cert.Issuer),
                IssuedOn = cert.NotBefore,
                KeySize = ObnevioCertificateDetails.GetPublicKeySize(cert),
                Subject = GetCN(cert.Subject),
                Thumbprint = cert.Thumbprint,
            };

            return csigCert;
        }

        /// <summary>
        /// Extracts the CN value from a distinguished name. The first pattern matches lazily up to
        /// the first ", ", so "CN=Test CA, O=Example, C=US" gives "Test CA". When CN is the last
        /// component, as in "O=Example, CN=Test CA", the first pattern fails and the second
        /// captures to the end of the string, again giving "Test CA". With no CN at all, the whole
        /// input is returned unchanged.
        /// </summary>
        private static string GetCN(string inString)
        {
            Regex r = new Regex(@"CN=(.*?), ");
            string prettyText = "";

            Match m = r.Match(inString);
            if (m.Success)
            {
                prettyText = m.Groups[1].Value;
            }
            else
            {
                Regex r2 = new Regex(@"CN=(.*?)$");
                Match m2 = r2.Match(inString);
                if (m2.Success)
                {
                    prettyText = m2.Groups[1].Value;
                }
                else
                {
                    prettyText = inString;
                }
            }

            return prettyText;
        }

        /// <summary>
        /// Copies the version's labels and signer subjects into arrays. Signatures therefore holds
        /// subject strings, not signature ids. ChangeStat goes through
        /// From(DocumentDifferenceReport), which returns an empty differences object when
        /// ChangeReport is null.
        /// </summary>
        public static CommonDocumentVersion From(IDocumentVersion lfVersion)
        {
            List<string> labels = new List<string>();
            foreach (string label in lfVersion.Labels)
            {
                labels.Add(label);
            }

            List<string> signerSubjects = new List<string>();
            foreach (string subject in lfVersion.SignerSubjects)
            {
                signerSubjects.Add(subject);
            }

            CommonDocumentVersion csigVersion = new CommonDocumentVersion
            {
                Comment = lfVersion.Comment,
                Label = labels.ToArray(),
                CreationDateTime = lfVersion.CreateDate,
                Creator = lfVersion.Creator,
                ChangeStat = From(lfVersion.ChangeReport),
                Signatures = signerSubjects.ToArray(),
                VersionNumber = lfVersion.Version,
                Extension = lfVersion.Extension,
                CreatorSID = lfVersion.CreatorSid.ToString()
            };

            return csigVersion;
        }

        /// <summary>
        /// Runs the single-argument overload and then replaces its ChangeStat with one built from
        /// the supplied report. ChangeReport is still read first, and its result is discarded.
        /// </summary>
        public static CommonDocumentVersion From(IDocumentVersion lfVersion, DocumentDifferenceReport diff)
        {
            CommonDocumentVersion csigVersion = From(lfVersion);

            csigVersion.ChangeStat = From(diff);

            return csigVersion;
        }

        public static CommonEntryLinkType From(IEntryLinkTypeInfo evsaTroType)
        {
            CommonEntryLinkType csigLinkType = new CommonEntryLinkType()
            {
                SourceName = evsaTroType.SourceLabel,
                TargetName = evsaTroType.TargetLabel,
                Description = evsaTroType.Description,
            };

            return csigLinkType;
        }

        /// <summary>
        /// Makes three repository lookups per link: the source entry and the target entry by id,
        /// and the link type by id. Each entry result is converted with From(EntryInfo), so a
        /// shortcut at either end is replaced by its target.
        /// </summary>
        public static CommonEntryLink From(IEntryLinkInfo evsaTro, ISession session)
        {
            CommonEntry source = From(RepositoryAccessHelper.GetEntryInfoSafely(evsaTro.SourceId, session));
            CommonEntry target = From(RepositoryAccessHelper.GetEntryInfoSafely(evsaTro.TargetId, session));
            // The cast to IEntryLinkTypeInfo picks the link-type overload of From.
            CommonEntryLinkType csigLinkType = From((IEntryLinkTypeInfo)EntryLinkType.GetInfo(evsaTro.EntryLinkTypeId, session));

            CommonEntryLink csigLink = new CommonEntryLink()
            {
                LinkType = csigLinkType,
                Source = source,
                Target = target,
                Notes = evsaTro.Description,
            };

            return csigLink;
        }

        /// <summary>
        /// Folds the report into a flag set. A null report gives an object with default Changes.
        /// For example, PagesAdded 2 and TextPageChangedCount 1 give Image | TextPage. Any changed
        /// image page sets both Image and ImagePage.
        /// </summary>
        public static CommonDocumentVersionDifferences From(DocumentDifferenceReport stats)
        {
            if (stats == null)
            {
                return new CommonDocumentVersionDifferences();
            }

            // Starts with no flags set, so an unchanged report yields zero.
            ObnevioVersionChanges changes = (ObnevioVersionChanges)0;

            if (stats.AnnotationAddedCount > 0
                || stats.AnnotationChangedCount > 0
                || stats.AnnotationDeletedCount > 0)
            {
                changes |= ObnevioVersionChanges.Annotation;
            }

            if (stats.EdocChanged)
            {
                changes |= ObnevioVersionChanges.BinaryData;
            }

            if (stats.FieldAddedCount > 0
                || stats.FieldChangedCount > 0
                || stats.FieldDeletedCount > 0)
            {
                changes |= ObnevioVersionChanges.Field;
            }

            // Page additions, page deletions and changed image pages all count as an image change.
            if (stats.PagesAdded > 0
                || stats.PagesDeleted > 0
                || stats.ImagePageChangedCount > 0)
            {
                changes |= ObnevioVersionChanges.Image;
            }

            if (stats.ImagePageChangedCount > 0)
            {
                changes |= ObnevioVersionChanges.ImagePage;
            }

            if (stats.TextPageChangedCount > 0)
            {
                changes |= ObnevioVersionChanges.TextPage;
            }

            if (stats.TemplateChanged)
            {
                changes |= ObnevioVersionChanges.Template;
            }

            CommonDocumentVersionDifferences csigDiff = new CommonDocumentVersionDifferences()
            {
                Changes = changes,
            };

            return csigDiff;
        }

        public static CommonAuditReason From(Obnevio.RepositoryAccess.AuditReason lfReason)
        {
            // Comment always starts as an empty string here, since the repository reason does not
            // provide one.
            CommonAuditReason csigReason = new CommonAuditReason
            {
                Id = lfReason.Id,
                ReasonText = lfReason.ReasonText,
                Comment = "",
            };

            return csigReason;
        }

        /// <summary>
        /// Branches on EntryType. Documents copy their document-specific data, parent folder,
        /// version group and volume. Folders and record series get an empty Parent and an empty
        /// volume when no volume name is set. Shortcuts are replaced by the conversion of their
        /// target. Any other entry type gets only Owner and EffectiveRight.
        /// </summary>
        public static CommonEntry From(EntryInfo lfEntry)
        {
            CommonEntry csigEntry = new CommonEntry() as CommonEntry;

            if (lfEntry.EntryType == EntryType.Document)
            {
                // Relies on a Document entry being a DocumentInfo. Otherwise lfDoc is null and the
                // first member access throws.
                DocumentInfo lfDoc = lfEntry as DocumentInfo;

                csigEntry.EntryType = CommonEntryType.Document;
                csigEntry.ClassificationLevel = lfEntry.ClassificationLevel;
                csigEntry.Comment = lfEntry.Comment;
                csigEntry.Extension = lfDoc.Extension;
                csigEntry.Id = lfEntry.Id;
                csigEntry.IsVersioned = lfDoc.IsUnderVersionControl;

                // LinkGroupId is set only when the document belongs to a version group; otherwise
                // it keeps its default.
                VersionGroup vg = RepositoryAccessHelper.GetDocumentInfoVersionGroup(lfDoc);
                if (vg != null)
                {
                    csigEntry.LinkGroupId = vg.Id;
                }

                csigEntry.MimeType = lfDoc.MimeType;
                csigEntry.Name = lfEntry.Name;
                csigEntry.Parent = new CommonEntry();
                // A failing parent lookup must not stop the conversion, so the parent falls back
                // to id -1 and an empty name.
                try
                {
                    FolderInfo lfFolder = lfEntry.GetParentFolder();
                    csigEntry.Parent.Id = lfFolder.Id;
                    csigEntry.Parent.Name = lfFolder.Name;
                }
                catch (Exception)
                {
                    csigEntry.Parent.Id = -1;
                    csigEntry.Parent.Name = "";
                }

                csigEntry.Path = lfEntry.Path;
                csigEntry.Volume = LFSOConverter.From(Volume.GetInfo(lfDoc.VolumeName, lfDoc.Session));
            }
            else if (lfEntry.EntryType == EntryType.Folder || lfEntry.EntryType == EntryType.RecordSeries)
            {
                // Record series are converted as ordinary folders, and the cast assumes both are
                // FolderInfo.
                FolderInfo lfFolder = lfEntry as FolderInfo;

                csigEntry.EntryType = CommonEntryType.Folder;
                csigEntry.ClassificationLevel = lfEntry.ClassificationLevel;
                csigEntry.Comment = lfEntry.Comment;
                csigEntry.Id = lfEntry.Id;
                csigEntry.Name = lfEntry.Name;
                // Unlike documents, folders get a parent with no id or name, and no folder lookup
                // is made.
                csigEntry.Parent = new CommonEntry();
                csigEntry.Path = lfEntry.Path;
                // A folder with no volume name gets an empty volume instead of a repository
                // lookup.
                if (string.IsNullOrEmpty(lfFolder.VolumeName))
                {
                    csigEntry.Volume = new CommonVolume();
                }
                else
                {
                    csigEntry.Volume = LFSOConverter.From(Volume.GetInfo(lfFolder.VolumeName, lfFolder.Session));
                }
            }
            else if (lfEntry.EntryType == EntryType.Shortcut)
            {
                ShortcutInfo lfShortcut = lfEntry as ShortcutInfo;
                // Returns directly, so the target's own Owner and EffectiveRight are used. A
                // shortcut pointing to another shortcut is resolved again through the recursive
                // call.
                return From(RepositoryAccessHelper.GetEntryInfoSafely(lfShortcut.TargetId, lfShortcut.Session));
            }

            csigEntry.Owner = lfEntry.OwnerSid.ToString();
            // The cast keeps the raw bit values, so the two rights enums must share their layout.
            csigEntry.EffectiveRight = (CommonEntryRights)lfEntry.GetEffectiveRights();

            return csigEntry;
        }

        public static CommonTemplate From(TemplateInfo lfTemplate)
        {
            CommonTemplate csigTemplate = new CommonTemplate(lfTemplate.Id, lfTemplate.Name);

            return csigTemplate;
        }

        /// <summary>
        /// When onlyDefinition is true, only id, name and type are filled. Otherwise format,
        /// rights, size, constraint, required and multi-value flags and the default value are
        /// added. OriginalType starts equal to Type.
        /// </summary>
        public static CommonField From(FieldInfo lfField, bool onlyDefinition)
        {
            CommonField csigField = new CommonField(lfField.Id, lfField.Name);

            csigField.Type = LFSOConverter.From(lfField.FieldType);
            csigField.OriginalType = csigField.Type;

            if (!onlyDefinition)
            {
                csigField.Format = LFSOConverter.From(lfField.Format);
                // FormatPattern is used for two things: the custom pattern for Custom, and the
                // currency value for Currency. Other formats leave it unset.
                if (csigField.Format == ObnevioFieldFormat.Custom)
                {
                    csigField.FormatPattern = lfField.FormatPattern;
                }
                else if (csigField.Format == ObnevioFieldFormat.Currency)
                {
                    csigField.FormatPattern = lfField.Currency;
                }

                FieldRights rights = lfField.GetEffectiveRights();
                ObnevioFieldSecurities csigSecuritySettings = 0x00;
                // Modify needs both ExecWrite and Modify. For example, rights holding only Modify
                // do not set it.
                if ((rights & (FieldRights.ExecWrite | FieldRights.Modify))
                         == (FieldRights.ExecWrite | FieldRights.Modify))
                {
                    csigSecuritySettings |= ObnevioFieldSecurities.Modify;
                }

                if ((rights & (FieldRights.ExecDelete))
                    == (FieldRights.ExecDelete))
                {
                    csigSecuritySettings |= ObnevioFieldSecurities.Delete;
                }

                // ExecAdd maps to AddOnly on its own, independently of the Modify and Delete
                // checks above.
                if ((rights & (FieldRights.ExecAdd))
                    == (FieldRights.ExecAdd))
                {
                    csigSecuritySettings |= ObnevioFieldSecurities.AddOnly;
                }

                csigField.Securities = csigSecuritySettings;

                csigField.Size = lfField.Length;

                csigField.RegexError = lfField.ConstraintError;
                csigField.Regex = lfField.Constraint;

                csigField.IsRequired = lfField.IsRequired;
                csigField.IsMultiValued = lfField.IsMultiValue;

                // The default value is stored as text. A null default leaves DefaultValue unset.
                object defaultValue = lfField.DefaultValue;
                if (defaultValue != null)
                {
                    csigField.DefaultValue = defaultValue.ToString();
                }
            }

            return csigField;
        }

        public static ObnevioTag From(TagInfo lfTag)
        {
            ObnevioTag csigTag = new ObnevioTag(lfTag.Id, lfTag.Name);

            csigTag.Description = lfTag.Description;
            csigTag.IsSecure = lfTag.IsSecure;
            csigTag.WatermarkText = lfTag.WatermarkText;

            return csigTag;
        }

        /// <summary>
        /// Copies id and name. SourceLogicId is set only when the Logical bit is absent from
        /// VolumeType.
        /// </summary>
        public static CommonVolume From(VolumeInfo volume)
        {
            CommonVolume csigVol = new CommonVolume();
            csigVol.Id = volume.Id;
            csigVol.Name = volume.Name;

            if ((volume.VolumeType & VolumeType.Logical) != VolumeType.Logical)
            {
                csigVol.SourceLogicId = volume.SourceVolumeId;
            }

            return csigVol;
        }

        /// <summary>
        /// Maps field types one to one. Any value not listed falls back to String.
        /// </summary>
        public static CommonFieldType From(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Blob:
                    return CommonFieldType.Blob;
                case FieldType.Date:
                    return CommonFieldType.Date;
                case FieldType.DateTime:
                    return CommonFieldType.DateTime;
                case FieldType.LongInteger:
                    return CommonFieldType.LongInteger;
                case FieldType.List:
                    return CommonFieldType.List;
                case FieldType.Number:
                    return CommonFieldType.Number;
                case FieldType.ShortInteger:
                    return CommonFieldType.ShortInteger;
                case FieldType.String:
                    return CommonFieldType.String;
                case FieldType.Time:
                    return CommonFieldType.Time;
                default:
                    return CommonFieldType.String;
            }
        }

        /// <summary>
        /// Maps formats one to one. Any value not listed falls back to None.
        /// </summary>
        public static ObnevioFieldFormat From(FieldFormat fieldFormat)
        {
            switch (fieldFormat)
            {
                case FieldFormat.None:
                    return ObnevioFieldFormat.None;
                case FieldFormat.ShortDate:
                    return ObnevioFieldFormat.ShortDate;
                case FieldFormat.LongDate:
                    return ObnevioFieldFormat.LongDate;
                case FieldFormat.ShortTime:
                    return ObnevioFieldFormat.ShortTime;
                case FieldFormat.LongTime:
                    return ObnevioFieldFormat.LongTime;
                case FieldFormat.ShortDateTime:
                    return ObnevioFieldFormat.ShortDateTime;
                case FieldFormat.LongDateTime:
                    return ObnevioFieldFormat.LongDateTime;
                case FieldFormat.GeneralNumber:
                    return ObnevioFieldFormat.GeneralNumber;
                case FieldFormat.Currency:
                    return ObnevioFieldFormat.Currency;
                case FieldFormat.Percent:
                    return ObnevioFieldFormat.Percent;
                case FieldFormat.Scientific:
                    return ObnevioFieldFormat.Scientific;
                case FieldFormat.Custom:
                    return ObnevioFieldFormat.Custom;
                default:
                    return ObnevioFieldFormat.None;
            }
        }

        /// <summary>
        /// This and the next three To methods cast directly, so the Common enums must use the same
        /// underlying values as the repository enums. Values are not checked.
        /// </summary>
        public static FeatureRights To(CommonFeatureRights featureRight)
        {
            return (FeatureRights)featureRight;
        }

        public static AuditClasses To(CommonAuditClasses auditClasses)
        {
            return (AuditClasses)auditClasses;
        }

        public static Obnevio.RepositoryAccess.Audit.AuditEventType To(CommonAuditEventType auditType)
        {
            return (Obnevio.RepositoryAccess.Audit.AuditEventType)auditType;
        }

        public static Privileges To(CommonPrivileges priv)
        {
            return (Privileges)priv;
        }

        /// <summary>
        /// Inverse of From(FieldType), with the same String fallback for values not listed.
        /// </summary>
        public static FieldType To(CommonFieldType fieldType)
        {
            switch (fieldType)
            {
                case CommonFieldType.Blob:
                    return FieldType.Blob;
                case CommonFieldType.Date:
                    return FieldType.Date;
                case CommonFieldType.DateTime:
                    return FieldType.DateTime;
                case CommonFieldType.LongInteger:
                    return FieldType.LongInteger;
                case CommonFieldType.List:
                    return FieldType.List;
                case CommonFieldType.Number:
                    return FieldType.Number;
                case CommonFieldType.ShortInteger:
                    return FieldType.ShortInteger;
                case CommonFieldType.String:
                    return FieldType.String;
                case CommonFieldType.Time:
                    return FieldType.Time;
                default:
                    return FieldType.String;
            }
        }
    }
}
