#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {

  /// <summary>Holder for reflection information generated from activities.proto</summary>
  public static partial class ActivitiesReflection {
    #region Descriptor
    /// <summary>File descriptor for activities.proto</summary>
    [global::System.CLSCompliant(false)]
    public static pbr::FileDescriptor Descriptor {
      // Has no lazy or null-handling logic of its own. Any static access to ActivitiesReflection
      // runs the static constructor first, so the field is already set when this getter is
      // reached. If the constructor throws, the runtime reports a TypeInitializationException.
      // Every later access to this class then throws again rather than returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor below. Nothing in this class assigns it again, so
    /// every caller that reads Descriptor gets the same FileDescriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once per application domain, before the first static member access. The runtime
    /// serializes type initialization, so concurrent first readers do not build the descriptor
    /// twice. The two steps must run in this order: the bytes are decoded first, because
    /// FromGeneratedCode needs the complete serialized descriptor to build anything.
    /// </summary>
    static ActivitiesReflection() {
      // string.Concat joins the chunks in the order written, and only the joined string is valid
      // input. Reordering, dropping or hand-editing a chunk either makes FromBase64String throw a
      // FormatException or yields bytes that the descriptor parser rejects. The bytes must also
      // keep agreeing with the type table passed below, so regenerate them together rather than
      // editing either one alone.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBhY3Rpdml0aWVzLnByb3RvEgpsYXNlcmZpY2hlItICCh1FbnRyeU5hbWVz",
            "cGFjZUFjdGl2aXR5TWVzc2FnZRIMCgRwYXRoGAEgASgJEhAKCGVudHJ5X2lk",
            "GAIgASgFEhEKCXBhcmVudF9pZBgDIAEoBRINCgVldHlwZRgEIAEoERIMCgR1",
            "dWlkGAUgASgMEhEKCXRhcmdldF9pZBgGIAEoBRIUCgx0YXJnZXRfZXR5cGUY",
            "ByABKBESEwoLdGFyZ2V0X3V1aWQYCCABKAwSEwoLcGFyZW50X3V1aWQYCSAB",
            "KAwSEQoJaXNfbG9ja2VkGAogASgIEhEKCWRlc3RfcGF0aBgLIAEoCRIPCgdk",
            "ZXN0X2lkGAwgASgFEhEKCWRlc3RfdXVpZBgNIAEoDBIWCg5kZXN0X3BhcmVu",
            "dF9pZBgOIAEoBRIYChBkZXN0X3BhcmVudF91dWlkGA8gASgMEhIKCmxvY2tf",
            "dG9rZW4YECABKAwizwEKG01pZ3JhdGVFbnRyeUFjdGl2aXR5TWVzc2FnZRIM",
            "CgRwYXRoGAEgASgJEhAKCGVudHJ5X2lkGAIgASgFEhEKCXBhcmVudF9pZBgD",
            "IAEoBRINCgVldHlwZRgEIAEoERIMCgR1dWlkGAUgASgMEhUKDXNyY192b2x1",
            "bWVfaWQYBiABKAUSFwoPc3JjX3ZvbHVtZV9uYW1lGAcgASgJEhYKDmRlc3Rf",
            "dm9sdW1lX2lkGAggASgFEhgKEGRlc3Rfdm9sdW1lX25hbWUYCSABKAkivQMK",
            "GVdyaXRlRW50cnlBY3Rpdml0eU1lc3NhZ2USDAoEcGF0aBgBIAEoCRIQCghl",
            "bnRyeV9pZBgCIAEoBRIRCglwYXJlbnRfaWQYAyABKAUSDQoFZXR5cGUYBCAB",
            "KBESDAoEdXVpZBgFIAEoDBIPCgdwYWdlX2lkGAYgASgDEhMKC3BhZ2VfbnVt",
            "YmVyGAcgASgFEhMKC3JhbmdlX3N0YXJ0GAggASgFEhEKCXJhbmdlX2VuZBgJ",
            "IAEoBRIRCglwYWdlX3BhcnQYCiABKAUSFQoNYW5ub3RhdGlvbl9pZBgLIAEo",
            "BRIPCgdpdGVtX2lkGAwgASgFEhAKCHN0YW1wX2lkGA0gASgFEhcKD2Fubm90",
            "YXRpb25fdHlwZRgOIAEoBRIUCgxkZXN0X3BhZ2VfaWQYDyABKAMSFAoMZGVz",
            "dF9pdGVtX2lkGBAgASgFEhgKEGRlc3RfcGFnZV9udW1iZXIYESABKAUSEwoL",
            "c3RyZWFtX25hbWUYEiABKAkSFwoPc291cmNlX2VudHJ5X2lkGBMgASgFEhMK",
            "C3NvdXJjZV91dWlkGBQgASgMEhMKC3NvdXJjZV9wYXRoGBUgASgJIskBChxN",
            "b2RpZnlQcm9wdmFsQWN0aXZpdHlNZXNzYWdlEgwKBHBhdGgYASABKAkSEAoI",
            "ZW50cnlfaWQYAiABKAUSEQoJcGFyZW50X2lkGAMgASgFEg0KBWV0eXBlGAQg",
            "ASgREgwKBHV1aWQYBSABKAwSEwoLcHJvcGVydHlfaWQYBiABKAUSFQoNcHJv",
            "cGVydHlfbmFtZRgHIAEoCRIVCg1wcm9wZXJ0eV90eXBlGAggASgFEhYKDnBy",
            "b3BlcnR5X3ZhbHVlGAkgASgMIsgBCh5TZXRFbnRyeVByb3BzZXRBY3Rpdml0",
            "eU1lc3NhZ2USDAoEcGF0aBgBIAEoCRIQCghlbnRyeV9pZBgCIAEoBRIRCglw",
            "YXJlbnRfaWQYAyABKAUSDQoFZXR5cGUYBCABKBESDAoEdXVpZBgFIAEoDBIT",
            "CgtvbGRfcHNldF9pZBgGIAEoBRIVCg1vbGRfcHNldF9uYW1lGAcgASgJEhMK",
            "C25ld19wc2V0X2lkGAggASgFEhUKDW5ld19wc2V0X25hbWUYCSABKAkiiwEK",
            "F1RhZ0VudHJ5QWN0aXZpdHlNZXNzYWdlEgwKBHBhdGgYASABKAkSEAoIZW50",
            "cnlfaWQYAiABKAUSEQoJcGFyZW50X2lkGAMgASgFEg0KBWV0eXBlGAQgASgR",
            "EgwKBHV1aWQYBSABKAwSDgoGdGFnX2lkGAYgASgFEhAKCHRhZ19uYW1lGAcg",
            "ASgJIoECChxNb2RpZnlQcm9wZGVmQWN0aXZpdHlNZXNzYWdlEhMKC3Byb3Bl",
            "cnR5X2lkGAEgASgFEhUKDXByb3BlcnR5X25hbWUYAiABKAkSFgoOcHJvcGVy",
            "dHlfZmxhZ3MYAyABKAUSFQoNcHJvcGVydHlfdHlwZRgEIAEoBRIXCg9wcm9w",
            "ZXJ0eV9sZW5ndGgYBSABKAUSGQoRb2xkX3Byb3BlcnR5X25hbWUYBiABKAkS",
            "GgoSb2xkX3Byb3BlcnR5X2ZsYWdzGAcgASgFEhkKEW9sZF9wcm9wZXJ0eV90",
            "eXBlGAggASgFEhsKE29sZF9wcm9wZXJ0eV9sZW5ndGgYCSABKAUiawoaU2V0",
            "REJPcHRpb25BY3Rpdml0eU1lc3NhZ2USFQoNZGJvcHRpb25fbmFtZRgBIAEo",
            "CRIaChJvbGRfZGJvcHRpb25fdmFsdWUYAiABKAkSGgoSbmV3X2Rib3B0aW9u",
            "X3ZhbHVlGAMgASgJIvUBChtSZWxlYXNlRW50cnlBY3Rpdml0eU1lc3NhZ2US",
            "DAoEcGF0aBgBIAEoCRIQCghlbnRyeV9pZBgCIAEoBRIRCglwYXJlbnRfaWQY",
            "AyABKAUSDQoFZXR5cGUYBCABKBESDAoEdXVpZBgFIAEoDBIOCgZldmVudHMY",
            "BiABKA8SDwoHbWluX2FzbhgHIAEoAxIPCgdtYXhfYXNuGAggASgDEhYKDmFj",
            "dGl2aXR5X2NvdW50GAkgASgFEhQKDGlzX3ZlcnNpb25lZBgKIAEoCBISCgpp",
            "c19pbmRleGVkGAsgASgIEhIKCmxvY2tfdG9rZW4YDCABKAwihwEKH0RpZ2l0",
            "YWxTaWduYXR1cmVBY3Rpdml0eU1lc3NhZ2USDAoEcGF0aBgBIAEoCRIQCghl",
            "bnRyeV9pZBgCIAEoBRIRCglwYXJlbnRfaWQYAyABKAUSDQoFZXR5cGUYBCAB",
            "KBESDAoEdXVpZBgFIAEoDBIUCgxzaWduYXR1cmVfaWQYBiABKAUilwEKGVZl",
            "cnNpb25pbmdBY3Rpdml0eU1lc3NhZ2USDAoEcGF0aBgBIAEoCRIQCghlbnRy",
            "eV9pZBgCIAEoBRIRCglwYXJlbnRfaWQYAyABKAUSDQoFZXR5cGUYBCABKBES",
            "DAoEdXVpZBgFIAEoDBIPCgd2ZXJzaW9uGAYgASgFEhkKEXZlcnNpb25pbmdf",
            "YWN0aW9uGAcgASgFIsECChhMaW5rRW50cnlBY3Rpdml0eU1lc3NhZ2USFAoM",
            "bGlua190eXBlX2lkGAEgASgFEhMKC3NvdXJjZV9wYXRoGAIgASgJEhcKD3Nv",
            "dXJjZV9lbnRyeV9pZBgDIAEoBRIYChBzb3VyY2VfcGFyZW50X2lkGAQgASgF",
            "EhQKDHNvdXJjZV9ldHlwZRgFIAEoERITCgtzb3VyY2VfdXVpZBgGIAEoDBIT",
            "Cgt0YXJnZXRfcGF0aBgHIAEoCRIXCg90YXJnZXRfZW50cnlfaWQYCCABKAUS",
            "GAoQdGFyZ2V0X3BhcmVudF9pZBgJIAEoBRIUCgx0YXJnZXRfZXR5cGUYCiAB",
            "KBESEwoLdGFyZ2V0X3V1aWQYCyABKAwSEgoKbGlua19ub3RlcxgMIAEoCRIV",
            "Cg1lbnRyeV9saW5rX2lkGA0gASgFIsQBChhMb2NrRW50cnlBY3Rpdml0eU1l",
            "c3NhZ2USDAoEcGF0aBgBIAEoCRIQCghlbnRyeV9pZBgCIAEoBRIRCglwYXJl",
            "bnRfaWQYAyABKAUSDQoFZXR5cGUYBCABKBESDAoEdXVpZBgFIAEoDBISCgps",
            "b2NrX3Rva2VuGAYgASgMEg8KB3RpbWVvdXQYByABKBESDQoFc2NvcGUYCCAB",
            "KAUSDQoFZGVwdGgYCSABKAUSFQoNaXNfcGVyc2lzdGVudBgKIAEoCCLXBwoP",
            "QWN0aXZpdHlNZXNzYWdlEgsKA2FzbhgBIAEoAxIMCgR3aGVuGAIgASgDEhUK",
            "DWFjdGl2aXR5X3R5cGUYAyABKAUSEAoIdXNlcl9zaWQYBCABKAwSEgoKc2Vz",
            "c2lvbl9pZBgFIAEoBRITCgthcHBsaWNhdGlvbhgGIAEoBRIRCgl3aGVuX25h",
            "bm8YByABKAcSPQoIZW50cnlfbnMYCiABKAsyKS5sYXNlcmZpY2hlLkVudHJ5",
            "TmFtZXNwYWNlQWN0aXZpdHlNZXNzYWdlSAASQAoNbWlncmF0ZV9lbnRyeRgL",
            "IAEoCzInLmxhc2VyZmljaGUuTWlncmF0ZUVudHJ5QWN0aXZpdHlNZXNzYWdl",
            "SAASPAoLd3JpdGVfZW50cnkYDCABKAsyJS5sYXNlcmZpY2hlLldyaXRlRW50",
            "cnlBY3Rpdml0eU1lc3NhZ2VIABJCCg5tb2RpZnlfcHJvcHZhbBgNIAEoCzIo",
            "Lmxhc2VyZmljaGUuTW9kaWZ5UHJvcHZhbEFjdGl2aXR5TWVzc2FnZUgAEkEK",
            "C3NldF9wcm9wc2V0GA4gASgLMioubGFzZXJmaWNoZS5TZXRFbnRyeVByb3Bz",
            "ZXRBY3Rpdml0eU1lc3NhZ2VIABI4Cgl0YWdfZW50cnkYDyABKAsyIy5sYXNl",
            "cmZpY2hlLlRhZ0VudHJ5QWN0aXZpdHlNZXNzYWdlSAASQgoObW9kaWZ5X3By",
            "b3BkZWYYECABKAsyKC5sYXNlcmZpY2hlLk1vZGlmeVByb3BkZWZBY3Rpdml0",
            "eU1lc3NhZ2VIABI6CghkYm9wdGlvbhgRIAEoCzImLmxhc2VyZmljaGUuU2V0",
            "REJPcHRpb25BY3Rpdml0eU1lc3NhZ2VIABI6CgdyZWxlYXNlGBIgASgLMicu",
            "bGFzZXJmaWNoZS5SZWxlYXNlRW50cnlBY3Rpdml0eU1lc3NhZ2VIABJIChFk",
            "aWdpdGFsX3NpZ25hdHVyZRgTIAEoCzIrLmxhc2VyZmljaGUuRGlnaXRhbFNp",
            "Z25hdHVyZUFjdGl2aXR5TWVzc2FnZUgAEjsKCnZlcnNpb25pbmcYFCABKAsy",
            "JS5sYXNlcmZpY2hlLlZlcnNpb25pbmdBY3Rpdml0eU1lc3NhZ2VIABI6Cgps",
            "aW5rX2VudHJ5GBUgASgLMiQubGFzZXJmaWNoZS5MaW5rRW50cnlBY3Rpdml0",
            "eU1lc3NhZ2VIABI6Cgpsb2NrX2VudHJ5GBYgASgLMiQubGFzZXJmaWNoZS5M",
            "b2NrRW50cnlBY3Rpdml0eU1lc3NhZ2VIAEIJCgdkZXRhaWxzQieqAiRMYXNl",
            "cmZpY2hlLlJlcG9zaXRvcnlBY2Nlc3MuQWN0aXZpdHliBnByb3RvMw=="));
      // The empty FileDescriptor array declares no dependency files, so the descriptor is built
      // without imported definitions. The outer GeneratedClrTypeInfo takes null for file-level
      // enums and a list of 14 message entries. Each entry pairs a generated class with its static
      // Parser. It then gives the property names in field order, followed by oneof names, nested
      // enums and nested types, which are null here. The entries must follow the order of the
      // messages in the descriptor bytes, and the names bind positionally to fields. For example,
      // SetDBOptionActivityMessage's three names, DboptionName, OldDboptionValue and
      // NewDboptionValue, map in turn to that message's first, second and third fields.
      // ActivityMessage is the last entry, with 20 property names, and it is the only entry that
      // declares a oneof, named Details. Adding a property name without a matching field, or
      // reordering names, misaligns the reflection accessors for that message.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage), global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "TargetId", "TargetEtype", "TargetUuid", "ParentUuid", "IsLocked", "DestPath", "DestId", "DestUuid", "DestParentId", "DestParentUuid", "LockToken" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage), global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "SrcVolumeId", "SrcVolumeName", "DestVolumeId", "DestVolumeName" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage), global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "PageId", "PageNumber", "RangeStart", "RangeEnd", "PagePart", "AnnotationId", "ItemId", "StampId", "AnnotationType", "DestPageId", "DestItemId", "DestPageNumber", "StreamName", "SourceEntryId", "SourceUuid", "SourcePath" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage), global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "PropertyId", "PropertyName", "PropertyType", "PropertyValue" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage), global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "OldPsetId", "OldPsetName", "NewPsetId", "NewPsetName" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage), global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "TagId", "TagName" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage), global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage.Parser, new[]{ "PropertyId", "PropertyName", "PropertyFlags", "PropertyType", "PropertyLength", "OldPropertyName", "OldPropertyFlags", "OldPropertyType", "OldPropertyLength" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage), global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage.Parser, new[]{ "DboptionName", "OldDboptionValue", "NewDboptionValue" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage), global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "Events", "MinAsn", "MaxAsn", "ActivityCount", "IsVersioned", "IsIndexed", "LockToken" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage), global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "SignatureId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage), global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "Version", "VersioningAction" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage), global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage.Parser, new[]{ "LinkTypeId", "SourcePath", "SourceEntryId", "SourceParentId", "SourceEtype", "SourceUuid", "TargetPath", "TargetEntryId", "TargetParentId", "TargetEtype", "TargetUuid", "LinkNotes", "EntryLinkId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.LockEntryActivityMessage), global::Obnevio.RepositoryAccess.Activity.LockEntryActivityMessage.Parser, new[]{ "Path", "EntryId", "ParentId", "Etype", "Uuid", "LockToken", "Timeout", "Scope", "Depth", "IsPersistent" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Obnevio.RepositoryAccess.Activity.ActivityMessage), global::Obnevio.RepositoryAccess.Activity.ActivityMessage.Parser, new[]{ "Asn", "When", "ActivityType", "UserSid", "SessionId", "Application", "WhenNano", "EntryNs", "MigrateEntry", "WriteEntry", "ModifyPropval", "SetPropset", "TagEntry", "ModifyPropdef", "Dboption", "Release", "DigitalSignature", "Versioning", "LinkEntry", "LockEntry" }, new[]{ "Details" }, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
