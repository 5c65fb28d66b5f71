/*
 * Converts values between the Common* types used by the rest of the client library and the OP*
 * types of the wrapped web-access connector, in both directions. To overloads go from Common to
 * OP, and From overloads go from OP to Common. Each converter is a stateless static method, and
 * composite objects are built by nesting calls: an entry, for example, converts its type, parent
 * and volume through the matching overloads. Enum and flag converters translate value by value or
 * bit by bit, while a few cast directly. Metadata field values get the most work, being normalized
 * into invariant-culture strings according to their field type.
 */
using Obnevio.Metadata.ComponentModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib.WebAccess
{
  /// <summary>
  /// Null handling differs by overload. Most guarded converters return a new, empty instance, and
  /// the volume and version-difference converters return null. Unguarded ones such as the metadata,
  /// security, listing, error, field and tag converters dereference their argument at once and
  /// throw NullReferenceException on null.
  /// </summary>
  internal class WebAccessConverter
  {
    public static OPEntry To(CommonEntry entry)
    {
      // A null entry yields an empty OPEntry rather than null, so the array overload never leaves
      // null slots in its result.
      if (entry == null)
      {
        return new OPEntry();
      }

      var res = new OPEntry();
      res.MimeType = entry.MimeType;
      res.Extension = entry.Extension;
      res.Id = entry.Id;
      res.ClassificationLevel = entry.ClassificationLevel;
      res.Comment = entry.Comment;
      // Entry type, parent and volume go through other To overloads. The volume converter passes
      // null through, so Volume stays null when the source has none.
      res.EntryType = To(entry.EntryType);
      res.Id = entry.Id;
      res.IsVersioned = entry.IsVersioned;
      res.LinkGroupId = entry.LinkGroupId;
      res.Name = entry.Name;
      res.Parent = To(entry.Parent);
      res.Path = entry.Path;
      res.Volume = To(entry.Volume);
      // The source's LinkGroupComment lands in LinkComment. From(OPEntry) does not read it back,
      // so this value does not survive a round trip.
      res.LinkComment = entry.LinkGroupComment;
      return res;
    }

    public static OPVolume To(CommonVolume vol)
    {
      // Unlike most converters here, a missing volume maps to null rather than to an empty object.
      if (vol == null)
      {
        return null;
      }

      return new OPVolume()
      {
        Id = vol.Id,
        Name = vol.Name,
        SourceLogicId = vol.SourceLogicId,
      };
    }

    /// <summary>
    /// Requires a non-null metadata value, whose Options flags decide which groups are copied.
    /// Example: Template | Tags copies the template name, the empty-template flag and the tags, and
    /// leaves FieldValues unset.
    /// </summary>
    public static OPMetadataValue To(CommonMetadataValue metadata)
    {
      var res = new OPMetadataValue();
      // None short-circuits, so template, field and tag data are ignored even when the source
      // carries them.
      if (metadata.Options == CommonMetadataOptions.None)
      {
        res.Options = OPMetadataOptions.None;
      }
      else
      {
        if (((metadata.Options & CommonMetadataOptions.Template) == CommonMetadataOptions.Template))
        {
          res.Options |= OPMetadataOptions.Template;
          res.EmptyTemplate = metadata.EmptyTemplate;
          res.TemplateName = metadata.TemplateName;
        }

        if (((metadata.Options & CommonMetadataOptions.Fields) == CommonMetadataOptions.Fields))
        {
          res.Options |= OPMetadataOptions.Fields;
          var fieldValues = new List<OPFieldValue>();
          // FieldValues is read as key/value pairs: the key becomes the field name and the value
          // is passed through unchanged, with no per-type normalization in this direction.
          foreach (var fieldValue in metadata.FieldValues)
          {
            var currentFieldValue = new OPFieldValue();
            currentFieldValue.FieldName = fieldValue.Key;
            currentFieldValue.FieldValue = fieldValue.Value;
            // Fields missing from FieldCanBeAssigned keep the OPFieldValue default for that
            // property instead of failing.
            if (metadata.FieldCanBeAssigned.TryGetValue(fieldValue.Key, out var fieldCanBeAssigned))
            {
              currentFieldValue.FieldCanBeAssigned = fieldCanBeAssigned;
            }
            fieldValues.Add(currentFieldValue);
          }
          res.FieldValues = fieldValues.ToArray();
        }

        if (((metadata.Options & CommonMetadataOptions.Tags) == CommonMetadataOptions.Tags))
        {
          res.Options |= OPMetadataOptions.Tags;
          var tagValues = new List<OPTagValue>();
          // Each tag key becomes TagName, and its value becomes the tag's Comment.
          foreach (var tagValue in metadata.TagValues)
          {
            var currentTagValue = new OPTagValue();
            currentTagValue.TagName = tagValue.Key;
            currentTagValue.Comment = tagValue.Value;
            tagValues.Add(currentTagValue);
          }
          res.TagValues = tagValues.ToArray();
        }
      }

      return res;
    }

    /// <summary>
    /// Null input gives an empty array. Each element goes through the single-entry overload, so
    /// null elements become empty OPEntry objects.
    /// </summary>
    public static OPEntry[] To(CommonEntry[] entries)
    {
      if (entries == null)
      {
        return new OPEntry[0];
      }

      OPEntry[] res = new OPEntry[entries.Length];
      for (int i = 0; i < entries.Length; i++)
      {
        res[i] = To(entries[i]);
      }
      return res;
    }

    public static OPEntryType To(CommonEntryType type)
    {
      // Only Document and Folder have named counterparts; every other value collapses to Other.
      switch (type)
      {
        case CommonEntryType.Document:
          return OPEntryType.Document;
        case CommonEntryType.Folder:
          return OPEntryType.Folder;
        default:
          return OPEntryType.Other;
      }
    }

    public static OPCreateEntryOptions To(CommonCreateEntryOptions options)
    {
      // Only AutoRename and NoElecFile are carried over, bit by bit, and any other set bits are
      // dropped. Example: AutoRename | NoElecFile maps to the same two OP flags, and an input with
      // neither gives None.
      OPCreateEntryOptions res = OPCreateEntryOptions.None;
      if ((options & CommonCreateEntryOptions.AutoRename) == CommonCreateEntryOptions.AutoRename)
      {
        res |= OPCreateEntryOptions.AutoRename;
      }

      if ((options & CommonCreateEntryOptions.NoElecFile) == CommonCreateEntryOptions.NoElecFile)
      {
        res |= OPCreateEntryOptions.NoElecFile;
      }
      return res;
    }

    public static OPAuditReason To(CommonAuditReason reason)
    {
      // A null reason becomes an empty OPAuditReason, so callers always get an object to send.
      if (reason == null)
      {
        return new OPAuditReason();
      }

      return new OPAuditReason()
      {
        Comment = reason.Comment,
        Id = reason.Id,
        ReasonText = reason.ReasonText,
      };
    }

    public static OPNewVersionOptions To(CommonNewVersionOptions options)
    {
      if (options == null)
      {
        return new OPNewVersionOptions();
      }
      return new OPNewVersionOptions()
      {
        Comment = options.Comment,
        Label = options.Label,
      };
    }

    public static OPVersionDetails To(CommonVersionDetails details)
    {
      if (details == null)
      {
        return new OPVersionDetails();
      }

      return new OPVersionDetails()
      {
        AddedLabels = details.AddedLabels,
        Comment = details.Comment,
        DeletedLabels = details.DeletedLabels,
        SaveComment = details.SaveComment,
      };
    }

    public static OPDocSigArguments To(CommonDocSigArguments args)
    {
      if (args == null)
      {
        return new OPDocSigArguments();
      }

      // The reverse converter, From(OPDocSigArguments), copies this same set of properties and
      // additionally reads NoValidCounterSignatures.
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
        Version = args.Version,
      };
    }

    public static OPPDFImportData To(CommonPDFImportOptions options)
    {
      if (options == null)
      {
        return new OPPDFImportData();
      }

      return new OPPDFImportData()
      {
        Password = options.Password,
        ImportPDFPages = options.ImportPDFPages,
        ImportPDFEdoc = options.ImportPDFEdoc,
        ImportText = options.ImportText,
        ConvertPDFAnnots = options.ConvertPDFAnnots,
        IncludePDFAnnots = options.IncludePDFAnnots,
        Monochrome = options.Monochrome,
        Resolution = options.Resolution,
      };
    }

    public static CommonCertificateInfo From(OPCertificateInfo cert)
    {
      if (cert == null)
      {
        return new CommonCertificateInfo();
      }

      return new CommonCertificateInfo()
      {
        Algorithm = cert.Algorithm,
        ExpirationOn = cert.ExpirationOn,
        IssuedBy = cert.IssuedBy,
        IssuedOn = cert.IssuedOn,
        KeySize = cert.KeySize,
        Subject = cert.Subject,
        Thumbprint = cert.Thumbprint,
      };
    }

    public static CommonDocumentSignature From(OPDocumentSignature sig)
    {
      if (sig == null)
      {
        return new CommonDocumentSignature();
      }

      // The certificate goes through From(OPCertificateInfo), so a signature without certificate
      // data gets an empty CommonCertificateInfo rather than null.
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
        Signer = sig.Signer,
      };
    }

    public static CommonSigVerificationResult From(OPSigVerification verification)
    {
      if (verification == null)
      {
        return new CommonSigVerificationResult();
      }

      // Error details are copied as given; the status is translated by the switch-based converter
      // below.
      return new CommonSigVerificationResult()
      {
        ErrorCode = verification.ErrorCode,
        ErrorMessage = verification.ErrorMessage,
        Status = From(verification.Status),
      };
    }

    public static CommonVerificationStatus From(OPVerificationStatus status)
    {
      // Each named status maps to the same-named common status. Unknown and any value not listed
      // fall through to Unknown.
      switch (status)
      {
        case OPVerificationStatus.InvalidSignature:
          return CommonVerificationStatus.InvalidSignature;
        case OPVerificationStatus.Success:
          return CommonVerificationStatus.Success;
        case OPVerificationStatus.UnTrustedCertifcateChain:
          return CommonVerificationStatus.UnTrustedCertifcateChain;
        case OPVerificationStatus.UntrustedCounterSignature:
          return CommonVerificationStatus.UntrustedCounterSignature;
        case OPVerificationStatus.UnTrustedSignature:
          return CommonVerificationStatus.UnTrustedSignature;
        case OPVerificationStatus.Unknown:
        default:
          return CommonVerificationStatus.Unknown;
      }
    }

    public static CommonSigDeleteResult From(OPSigDelete delete)
    {
      if (delete == null)
      {
        return new CommonSigDeleteResult();
      }

      return new CommonSigDeleteResult()
      {
        ErrorCode = delete.ErrorCode,
        ErrorMessage = delete.ErrorMessage,
      };
    }

    public static CommonDocSigArguments From(OPDocSigArguments args)
    {
      if (args == null)
      {
        return new CommonDocSigArguments();
      }

      // NoValidCounterSignatures is set only in this direction; To(CommonDocSigArguments) does not
      // copy it.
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
        NoValidCounterSignatures = args.NoValidCounterSignatures,
      };
    }

    public static CommonDocumentVersion From(OPDocumentVersion docVer)
    {
      if (docVer == null)
      {
        return new CommonDocumentVersion();
      }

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
        VersionNumber = docVer.VersionNumber,
      };
    }

    public static CommonEntryLinkType From(OPEntryLinkType linkType)
    {
      if (linkType == null)
      {
        return new CommonEntryLinkType();
      }

      return new CommonEntryLinkType()
      {
        SourceName = linkType.SourceName,
        TargetName = linkType.TargetName,
        Description = linkType.Description,
      };
    }

    public static CommonEntryLink From(OPEntryLink link)
    {
      if (link == null)
      {
        return new CommonEntryLink();
      }

      // The link's Description is stored as Notes on the common link.
      return new CommonEntryLink()
      {
        LinkType = From(link.OPEntryLinkType),
        Source = From(link.Source),
        Target = From(link.Target),
        Notes = link.Description,
      };
    }

    public static CommonDocumentLinkGroup From(OPVersionGroup group)
    {
      if (group == null)
      {
        return new CommonDocumentLinkGroup();
      }

      // The group's Notes are stored as Comment on the common link group.
      return new CommonDocumentLinkGroup()
      {
        Name = group.Name,
        EntryId = group.EntryId,
        Path = group.Path,
        Version = group.Version,
        Creator = group.Creator,
        CreationDate = group.CreationDate,
        Comment = group.Notes,
      };
    }

    public static CommonDocumentVersionDifferences From(OPDocumentVersionDifferences diff)
    {
      if (diff == null)
      {
        // Like the volume converters, a missing difference set maps to null rather than to an
        // empty object.
        return null;
      }

      return new CommonDocumentVersionDifferences()
      {
        Changes = From(diff.Changes),
        CurVersionNumber = diff.CurVersionNumber,
        PrevVersionNumber = diff.PrevVersionNumber,
      };
    }

    public static ObnevioVersionChanges From(OPVersionChanges changes)
    {
      // A direct cast with no mapping table, unlike the switch-based enum converters in this
      // class.
      return (ObnevioVersionChanges)changes;
    }

    public static CommonEntrySecurity From(OPEntrySecurity efile)
    {
      // Requires a non-null argument. Rights, volume rights and flags are cast directly, so their
      // numeric bit values carry over unchanged.
      return new CommonEntrySecurity()
      {
        EffectiveRight = (CommonEntryRights)efile.EffectiveRight,
        VolumeRights = (CommonVolumeRights)efile.VolumeRights,
        Flags = (CommonEntrySecurityFlags)efile.Flags,
      };
    }

    public static CommonAuditReason From(OPAuditReason reason)
    {
      // No null guard here, unlike To(CommonAuditReason), so a null reason throws.
      return new CommonAuditReason()
      {
        Comment = reason.Comment,
        Id = reason.Id,
        ReasonText = reason.ReasonText,
      };
    }

    public static CommonEntryItem From(OPEntryListing item)
    {
      // Requires a non-null listing. Columns go through the array overload, which turns null into
      // an empty array, and Flags is cast directly.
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
#pragma warning disable CS0618 // Type or member is obsolete
        TemplateId = (int)item.TemplateId,
#pragma warning restore CS0618 // Type or member is obsolete
      };
    }

    /// <summary>
    /// Walks the InnerError chain recursively, so an error nested N levels deep becomes N+1 nested
    /// CommonLFException objects with the same messages, codes and call stacks.
    /// </summary>
    public static Exception From(OPError error)
    {
      if (error.InnerError != null)
      {
        return new CommonLFException(error.Message, error.ErrorCode, error.Callstack, From(error.InnerError));
      }
      return new CommonLFException(error.Message, error.ErrorCode, error.Callstack);
    }

    /// <summary>
    /// Null gives an empty array, and null elements become empty CommonColumnValue objects through
    /// the single-value overload.
    /// </summary>
    public static CommonColumnValue[] From(OPColumnValue[] cols)
    {
      if (cols == null)
      {
        return new CommonColumnValue[0];
      }

      CommonColumnValue[] res = new CommonColumnValue[cols.Length];
      for (int i = 0; i < cols.Length; i++)
      {
        res[i] = From(cols[i]);
      }
      return res;
    }

    public static CommonColumnValue From(OPColumnValue col)
    {
      if (col == null)
      {
        return new CommonColumnValue();
      }
      return new CommonColumnValue()
      {
        Code = col.Code,
        RawValue = col.RawValue,
        StringValue = col.StringValue,
      };
    }

    public static CommonEntry From(OPEntry entry)
    {
      if (entry == null)
      {
        return new CommonEntry();
      }

      // Owner and EffectiveRight are filled only in this direction; To(CommonEntry) has no
      // counterpart for them.
      var res = new CommonEntry();
      res.Id = entry.Id;
      res.Extension = entry.Extension;
      res.MimeType = entry.MimeType;
      res.ClassificationLevel = entry.ClassificationLevel;
      res.Comment = entry.Comment;
      res.EntryType = From(entry.EntryType);
      res.Id = entry.Id;
      res.IsVersioned = entry.IsVersioned;
      res.LinkGroupId = entry.LinkGroupId;
      res.Name = entry.Name;
      res.Parent = From(entry.Parent);
      res.Path = entry.Path;
      res.Volume = From(entry.Volume);
      res.Owner = entry.Owner;
      // Rights are cast directly, so the bit values are kept as they are.
      res.EffectiveRight = (CommonEntryRights)entry.EffectiveRight;
      return res;
    }

    public static CommonVolume From(OPVolume vol)
    {
      if (vol == null)
      {
        return null;
      }

      return new CommonVolume()
      {
        Id = vol.Id,
        Name = vol.Name,
        SourceLogicId = vol.SourceLogicId,
      };
    }

    /// <summary>
    /// Requires non-null metadata with non-null FieldValues and TagValues arrays. Options are not
    /// consulted here; every field and tag present is copied.
    /// </summary>
    public static CommonMetadataValue From(OPMetadataValue opMetadata)
    {
      var metadata = new CommonMetadataValue();
      metadata.EmptyTemplate = opMetadata.EmptyTemplate;
      metadata.TemplateName = opMetadata.TemplateName;
      // Field names become dictionary keys, so a duplicate name makes Add throw ArgumentException
      // at the second occurrence.
      var fieldValues = new Dictionary<string, object[]>(opMetadata.FieldValues.Length);
      foreach (var oPFieldValue in opMetadata.FieldValues)
      {
        var currentFieldValue = new List<string>();
        foreach (var fieldValue in oPFieldValue.FieldValue)
        {
          // Each value defaults to an empty string, which is what remains for non-string values,
          // empty strings, unparsable text and types without a rule, so the output array keeps one
          // slot per input value.
          var value = string.Empty;
          if (fieldValue is string fieldStringValue && !string.IsNullOrEmpty(fieldStringValue))
          {
            switch (oPFieldValue.FieldType)
            {
              // Unknown, and through the default branch Binary and any other type, always yield
              // empty strings.
              case OPFieldType.Unknown:
                break;
              case OPFieldType.String:
              case OPFieldType.List:
                value = fieldStringValue;
                break;
              case OPFieldType.Date:
              case OPFieldType.Time:
              case OPFieldType.DateTime:
                // Date-like text is parsed with the invariant culture and rewritten in the
                // round-trip "o" pattern. Text that does not parse stays an empty string.
                if (DateTime.TryParse(fieldStringValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTimeValue))
                {
                  value = dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
                }
                break;
              case OPFieldType.Numeric:
                // NumberStyles.Number allows group separators and decimals. Example: "1,234.50"
                // parses to 1234.50 and is written back as "1234.50", keeping the two-digit scale.
                if (decimal.TryParse(fieldStringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out var decimalValue))
                {
                  value = decimalValue.ToString(CultureInfo.InvariantCulture);
                }
                break;
              case OPFieldType.Short:
              case OPFieldType.Long:
                // Both Short and Long are parsed as Int32. Example: " 42" becomes "42" because
                // surrounding whitespace is allowed, while a value beyond the Int32 range fails
                // and leaves an empty string.
                if (int.TryParse(fieldStringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var resultInt))
                {
                  value = resultInt.ToString();
                }
                break;
              default:
                break;
            }
          }
          currentFieldValue.Add(value);
        }
        fieldValues.Add(oPFieldValue.FieldName, currentFieldValue.ToArray());
      }
      metadata.FieldValues = fieldValues;

      // Tag names are keys as well, so duplicate tag names throw ArgumentException in the same
      // way.
      var tagValues = new Dictionary<string, string>(opMetadata.TagValues.Length);
      foreach (var oPTagValue in opMetadata.TagValues)
      {
        tagValues.Add(oPTagValue.TagName, oPTagValue.Comment);
      }
      metadata.TagValues = tagValues;
      return metadata;
    }

    public static CommonTemplate From(OPTemplate opTemplate)
    {
      return new CommonTemplate(opTemplate.Id, opTemplate.Name);
    }

    /// <summary>
    /// With onlyDefinition set, only id, name, type and original type are filled. Every other
    /// property is left as the CommonField constructor sets it.
    /// </summary>
    public static CommonField From(OPField opField, bool onlyDefinition)
    {
      var field = new CommonField(opField.Id, opField.Name);
      field.Type = From(opField.Type);
      field.OriginalType = From(opField.OriginalType);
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
        // A non-null default value is always converted to its string form, so callers never see
        // the connector's raw default value type.
        if (field.DefaultValue != null)
        {
          field.DefaultValue = field.DefaultValue.ToString();
        }
        // ListValues must be non-null in this branch. An empty array leaves field.ListValues
        // untouched, while a non-empty one is copied into a new list.
        var length = opField.ListValues.Length;
        if (length > 0)
        {
          var listValues = new List<String>(length);
          foreach (var listValue in opField.ListValues)
          {
            listValues.Add(listValue);
          }
          field.ListValues = listValues;
        }
      }
      return field;
    }

    public static ObnevioTag From(OPTag opTag)
    {
      // Requires a non-null tag; id and name go to the constructor, and the other properties are
      // copied one to one.
      return new ObnevioTag(opTag.Id, opTag.Name)
      {
        Description = opTag.Description,
        IsSecure = opTag.IsSecure,
        WatermarkText = opTag.WatermarkText
      };
    }

    public static CommonEntry[] From(OPEntry[] entries)
    {
      // Null gives an empty array, and null elements become empty CommonEntry objects.
      if (entries == null)
      {
        return new CommonEntry[0];
      }

      CommonEntry[] res = new CommonEntry[entries.Length];
      for (int i = 0; i < entries.Length; i++)
      {
        res[i] = From(entries[i]);
      }
      return res;
    }

    public static CommonEntryType From(OPEntryType type)
    {
      // Only Document and Folder have named counterparts; every other value becomes Other.
      switch (type)
      {
        case OPEntryType.Document:
          return CommonEntryType.Document;
        case OPEntryType.Folder:
          return CommonEntryType.Folder;
        default:
          return CommonEntryType.Other;
      }
    }

    public static CommonFieldType From(OPFieldType fieldType)
    {
      // Unknown maps to Unknown, but any unlisted value falls back to String, unlike the
      // entry-type converters, whose fallback is Other.
      switch (fieldType)
      {
        case OPFieldType.Binary:
          return CommonFieldType.Binary;
        case OPFieldType.Date:
          return CommonFieldType.Date;
        case OPFieldType.DateTime:
          return CommonFieldType.DateTime;
        case OPFieldType.List:
          return CommonFieldType.List;
        case OPFieldType.Long:
          return CommonFieldType.Long;
        case OPFieldType.Numeric:
          return CommonFieldType.Numeric;
        case OPFieldType.Short:
          return CommonFieldType.Short;
        case OPFieldType.String:
          return CommonFieldType.String;
        case OPFieldType.Time:
          return CommonFieldType.Time;
        case OPFieldType.Unknown:
          return CommonFieldType.Unknown;
        default:
          return CommonFieldType.String;
      }
    }

    public static ObnevioFieldFormat From(OPFieldFormat fieldFormat)
    {
      // Each named format maps to its same-named counterpart. None and any unlisted value become
      // None.
      switch (fieldFormat)
      {
        case OPFieldFormat.Custom:
          return ObnevioFieldFormat.Custom;
        case OPFieldFormat.ShortDate:
          return ObnevioFieldFormat.ShortDate;
        case OPFieldFormat.LongDate:
          return ObnevioFieldFormat.LongDate;
        case OPFieldFormat.ShortDateTime:
          return ObnevioFieldFormat.ShortDateTime;
        case OPFieldFormat.LongDateTime:
          return ObnevioFieldFormat.LongDateTime;
        case OPFieldFormat.ShortTime:
          return ObnevioFieldFormat.ShortTime;
        case OPFieldFormat.LongTime:
          return ObnevioFieldFormat.LongTime;
        case OPFieldFormat.GeneralNumeric:
          return ObnevioFieldFormat.GeneralNumeric;
        case OPFieldFormat.Currency:
          return ObnevioFieldFormat.Currency;
        case OPFieldFormat.Percent:
          return ObnevioFieldFormat.Percent;
        case OPFieldFormat.Scientific:
          return ObnevioFieldFormat.Scientific;
        case OPFieldFormat.None:
        default:
          return ObnevioFieldFormat.None;
      }
    }

    public static ObnevioFieldSecurities From(OPFieldSecurities opSecurities)
    {
      // Create, Edit and Read are carried over bit by bit, and other bits are dropped. Example:
      // Create | Read yields Create | Read, and an input with none of the three gives None.
      var securities = ObnevioFieldSecurities.None;
      if ((opSecurities & OPFieldSecurities.Create) == OPFieldSecurities.Create)
      {
        securities |= ObnevioFieldSecurities.Create;
      }
      if ((opSecurities & OPFieldSecurities.Edit) == OPFieldSecurities.Edit)
      {
        securities |= ObnevioFieldSecurities.Edit;
      }
      if ((opSecurities & OPFieldSecurities.Read) == OPFieldSecurities.Read)
      {
        securities |= ObnevioFieldSecurities.Read;
      }
      return securities;
    }

    public static CommonLinkType From(OPLinkType result)
    {
      // Requires a non-null link type, whose four properties go straight to the constructor.
      return new CommonLinkType(result.Id, result.Name, result.CounterpartName, result.IsSource);
    }

    public static CommonSessionInfo From(AuthenticationResult result)
    {
      // A failed authentication yields null instead of a session object, so callers must check for
      // null.
      if (!result.Success)
      {
        return null;
      }

      return new CommonSessionInfo()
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
      };
    }

    public static WAConnectorOptions From(ConnectionSettingsResult result, WebAccessClientLib connector)
    {
      // Settings and the connector instance are both handed to the options constructor, which does
      // the actual mapping.
      return new WAConnectorOptions(result, connector);
    }

    public static List<CommonLinkType> From(OPLinkType[] opLinks)
    {
      var result = new List<CommonLinkType>();
      // A null array throws here instead of yielding an empty list as the entry and column array
      // converters do.
      foreach (var link in opLinks)
      {
        result.Add(From(link));
      }
      return result;
    }

    public static Dictionary<string, int> From(OPOutlookFieldMap[] maps)
    {
      var result = new Dictionary<string, int>();
      // The field name is the key, so a duplicate name throws ArgumentException. The result maps
      // each Outlook field name to its mapped id.
      foreach (var map in maps)
      {
        result.Add(map.FieldName, map.MappedId);
      }
      return result;
    }
  }
}
