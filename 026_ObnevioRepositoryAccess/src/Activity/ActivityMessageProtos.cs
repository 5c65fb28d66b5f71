#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Obnevio.RepositoryAccess.Activity {
  /// <summary>
  /// Marks the class as non-user code, so a debugger with Just My Code enabled steps over its
  /// members, including the long static constructor, instead of stopping inside them.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class ActivityMessageProtos {

    #region Extension registration
    /// <summary>
    /// Adds this file's own extensions to the given registry. The body is empty, so the call adds
    /// nothing, and because the argument is never touched a null registry raises no error here. The
    /// assigner in the static constructor still calls it before it adds the CSharpOptions
    /// extensions.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
    #region Static variables
    /// <summary>
    /// Descriptor for MessageTypes[0]. Like every descriptor and table field below, it is null
    /// until the assigner runs. The class has an explicit static constructor, so any read of these
    /// internal fields from elsewhere first runs that constructor, and readers see them set unless
    /// it threw.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_obnevio_EntryNamespaceActivityMessage__Descriptor;
    /// <summary>
    /// Accessor table for index 0, built from that descriptor and fifteen property names. It gives
    /// reflection-based protobuf operations get and set access to each field, by field position, on
    /// both the message type and its Builder.
    /// </summary>
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage, global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage.Builder> internal__static_obnevio_EntryNamespaceActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_MigrateEntryActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage.Builder> internal__static_obnevio_MigrateEntryActivityMessage__FieldAccessorTable;
    /// <summary>
    /// Descriptor for index 2, the type with the most fields; its table holds twenty-one accessors.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_obnevio_WriteEntryActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage.Builder> internal__static_obnevio_WriteEntryActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_ModifyPropvalActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage, global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage.Builder> internal__static_obnevio_ModifyPropvalActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_SetEntryPropsetActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage, global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage.Builder> internal__static_obnevio_SetEntryPropsetActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_TagEntryActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage.Builder> internal__static_obnevio_TagEntryActivityMessage__FieldAccessorTable;
    /// <summary>
    /// Descriptor for index 6, one of three types whose field list does not begin with the common
    /// Path, EntryId, ParentId, Etype, Uuid names.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_obnevio_ModifyPropdefActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage, global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage.Builder> internal__static_obnevio_ModifyPropdefActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_SetDBOptionActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage, global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage.Builder> internal__static_obnevio_SetDBOptionActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_ReleaseEntryActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage.Builder> internal__static_obnevio_ReleaseEntryActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_DigitalSignatureActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage, global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage.Builder> internal__static_obnevio_DigitalSignatureActivityMessage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_obnevio_VersioningActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage, global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage.Builder> internal__static_obnevio_VersioningActivityMessage__FieldAccessorTable;
    /// <summary>
    /// Descriptor for index 11, whose fields come in Source and Target pairs rather than one
    /// entry's identity.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_obnevio_LinkEntryActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage.Builder> internal__static_obnevio_LinkEntryActivityMessage__FieldAccessorTable;
    /// <summary>
    /// Descriptor for index 12, the last entry taken from MessageTypes. Its accessor table lists a
    /// property for each of the other twelve message types after six header fields.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_obnevio_ActivityMessage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ActivityMessage, global::Obnevio.RepositoryAccess.Activity.ActivityMessage.Builder> internal__static_obnevio_ActivityMessage__FieldAccessorTable;
    #endregion
    #region Descriptor
    /// <summary>
    /// Returns the root FileDescriptor for the whole schema. Reading it first runs the static
    /// constructor, so the value is the same object the assigner received, and its MessageTypes
    /// list is where every descriptor field above was taken from.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Set only inside the assigner, and there as its first step. Descriptor returns this field, so
    /// the MessageTypes lookups that follow would throw on null if the assignment came later.
    /// </summary>
    private static pbd::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first use of any static member. If the Base64 text or the descriptor
    /// bytes are invalid, the exception surfaces wrapped in a TypeInitializationException, and
    /// every later access to this class throws again.
    /// </summary>
    static ActivityMessageProtos() {
      // string.Concat joins the pieces before decoding, so the split points between them carry no
      // meaning; only the joined text must be valid Base64, or Convert.FromBase64String throws
      // FormatException. The decoded bytes are the descriptor data handed to
      // InternalBuildGeneratedFileFrom at the end of the constructor.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBhY3Rpdml0aWVzLnByb3RvEgpsYXNlcmZpY2hlGiRnb29nbGUvcHJvdG9i",
            "dWYvY3NoYXJwX29wdGlvbnMucHJvdG8ivgIKHUVudHJ5TmFtZXNwYWNlQWN0",
            "aXZpdHlNZXNzYWdlEgwKBHBhdGgYASABKAkSEAoIZW50cnlfaWQYAiABKAUS",
            "EQoJcGFyZW50X2lkGAMgASgFEg0KBWV0eXBlGAQgASgREgwKBHV1aWQYBSAB",
            "KAwSEQoJdGFyZ2V0X2lkGAYgASgFEhQKDHRhcmdldF9ldHlwZRgHIAEoERIT",
            "Cgt0YXJnZXRfdXVpZBgIIAEoDBITCgtwYXJlbnRfdXVpZBgJIAEoDBIRCglp",
            "c19sb2NrZWQYCiABKAgSEQoJZGVzdF9wYXRoGAsgASgJEg8KB2Rlc3RfaWQY",
            "DCABKAUSEQoJZGVzdF91dWlkGA0gASgMEhYKDmRlc3RfcGFyZW50X2lkGA4g",
            "ASgFEhgKEGRlc3RfcGFyZW50X3V1aWQYDyABKAwizwEKG01pZ3JhdGVFbnRy",
            "eUFjdGl2aXR5TWVzc2FnZRIMCgRwYXRoGAEgASgJEhAKCGVudHJ5X2lkGAIg",
            "ASgFEhEKCXBhcmVudF9pZBgDIAEoBRINCgVldHlwZRgEIAEoERIMCgR1dWlk",
            "GAUgASgMEhUKDXNyY192b2x1bWVfaWQYBiABKAUSFwoPc3JjX3ZvbHVtZV9u",
            "YW1lGAcgASgJEhYKDmRlc3Rfdm9sdW1lX2lkGAggASgFEhgKEGRlc3Rfdm9s",
            "dW1lX25hbWUYCSABKAkivQMKGVdyaXRlRW50cnlBY3Rpdml0eU1lc3NhZ2US",
            "DAoEcGF0aBgBIAEoCRIQCghlbnRyeV9pZBgCIAEoBRIRCglwYXJlbnRfaWQY",
            "AyABKAUSDQoFZXR5cGUYBCABKBESDAoEdXVpZBgFIAEoDBIPCgdwYWdlX2lk",
            "GAYgASgDEhMKC3BhZ2VfbnVtYmVyGAcgASgFEhMKC3JhbmdlX3N0YXJ0GAgg",
            "ASgFEhEKCXJhbmdlX2VuZBgJIAEoBRIRCglwYWdlX3BhcnQYCiABKAUSFQoN",
            "YW5ub3RhdGlvbl9pZBgLIAEoBRIPCgdpdGVtX2lkGAwgASgFEhAKCHN0YW1w",
            "X2lkGA0gASgFEhcKD2Fubm90YXRpb25fdHlwZRgOIAEoBRIUCgxkZXN0X3Bh",
            "Z2VfaWQYDyABKAMSFAoMZGVzdF9pdGVtX2lkGBAgASgFEhgKEGRlc3RfcGFn",
            "ZV9udW1iZXIYESABKAUSEwoLc3RyZWFtX25hbWUYEiABKAkSFwoPc291cmNl",
            "X2VudHJ5X2lkGBMgASgFEhMKC3NvdXJjZV91dWlkGBQgASgMEhMKC3NvdXJj",
            "ZV9wYXRoGBUgASgJIskBChxNb2RpZnlQcm9wdmFsQWN0aXZpdHlNZXNzYWdl",
            "EgwKBHBhdGgYASABKAkSEAoIZW50cnlfaWQYAiABKAUSEQoJcGFyZW50X2lk",
            "GAMgASgFEg0KBWV0eXBlGAQgASgREgwKBHV1aWQYBSABKAwSEwoLcHJvcGVy",
            "dHlfaWQYBiABKAUSFQoNcHJvcGVydHlfbmFtZRgHIAEoCRIVCg1wcm9wZXJ0",
            "eV90eXBlGAggASgFEhYKDnByb3BlcnR5X3ZhbHVlGAkgASgMIsgBCh5TZXRF",
            "bnRyeVByb3BzZXRBY3Rpdml0eU1lc3NhZ2USDAoEcGF0aBgBIAEoCRIQCghl",
            "bnRyeV9pZBgCIAEoBRIRCglwYXJlbnRfaWQYAyABKAUSDQoFZXR5cGUYBCAB",
            "KBESDAoEdXVpZBgFIAEoDBITCgtvbGRfcHNldF9pZBgGIAEoBRIVCg1vbGRf",
            "cHNldF9uYW1lGAcgASgJEhMKC25ld19wc2V0X2lkGAggASgFEhUKDW5ld19w",
            "c2V0X25hbWUYCSABKAkiiwEKF1RhZ0VudHJ5QWN0aXZpdHlNZXNzYWdlEgwK",
            "BHBhdGgYASABKAkSEAoIZW50cnlfaWQYAiABKAUSEQoJcGFyZW50X2lkGAMg",
            "ASgFEg0KBWV0eXBlGAQgASgREgwKBHV1aWQYBSABKAwSDgoGdGFnX2lkGAYg",
            "ASgFEhAKCHRhZ19uYW1lGAcgASgJIoECChxNb2RpZnlQcm9wZGVmQWN0aXZp",
            "dHlNZXNzYWdlEhMKC3Byb3BlcnR5X2lkGAEgASgFEhUKDXByb3BlcnR5X25h",
            "bWUYAiABKAkSFgoOcHJvcGVydHlfZmxhZ3MYAyABKAUSFQoNcHJvcGVydHlf",
            "dHlwZRgEIAEoBRIXCg9wcm9wZXJ0eV9sZW5ndGgYBSABKAUSGQoRb2xkX3By",
            "b3BlcnR5X25hbWUYBiABKAkSGgoSb2xkX3Byb3BlcnR5X2ZsYWdzGAcgASgF",
            "EhkKEW9sZF9wcm9wZXJ0eV90eXBlGAggASgFEhsKE29sZF9wcm9wZXJ0eV9s",
            "ZW5ndGgYCSABKAUiawoaU2V0REJPcHRpb25BY3Rpdml0eU1lc3NhZ2USFQoN",
            "ZGJvcHRpb25fbmFtZRgBIAEoCRIaChJvbGRfZGJvcHRpb25fdmFsdWUYAiAB",
            "KAkSGgoSbmV3X2Rib3B0aW9uX3ZhbHVlGAMgASgJIuEBChtSZWxlYXNlRW50",
            "cnlBY3Rpdml0eU1lc3NhZ2USDAoEcGF0aBgBIAEoCRIQCghlbnRyeV9pZBgC",
            "IAEoBRIRCglwYXJlbnRfaWQYAyABKAUSDQoFZXR5cGUYBCABKBESDAoEdXVp",
            "ZBgFIAEoDBIOCgZldmVudHMYBiABKA8SDwoHbWluX2FzbhgHIAEoAxIPCgdt",
            "YXhfYXNuGAggASgDEhYKDmFjdGl2aXR5X2NvdW50GAkgASgFEhQKDGlzX3Zl",
            "cnNpb25lZBgKIAEoCBISCgppc19pbmRleGVkGAsgASgIIocBCh9EaWdpdGFs",
            "U2lnbmF0dXJlQWN0aXZpdHlNZXNzYWdlEgwKBHBhdGgYASABKAkSEAoIZW50",
            "cnlfaWQYAiABKAUSEQoJcGFyZW50X2lkGAMgASgFEg0KBWV0eXBlGAQgASgR",
            "EgwKBHV1aWQYBSABKAwSFAoMc2lnbmF0dXJlX2lkGAYgASgFIpcBChlWZXJz",
            "aW9uaW5nQWN0aXZpdHlNZXNzYWdlEgwKBHBhdGgYASABKAkSEAoIZW50cnlf",
            "aWQYAiABKAUSEQoJcGFyZW50X2lkGAMgASgFEg0KBWV0eXBlGAQgASgREgwK",
            "BHV1aWQYBSABKAwSDwoHdmVyc2lvbhgGIAEoBRIZChF2ZXJzaW9uaW5nX2Fj",
            "dGlvbhgHIAEoBSKqAgoYTGlua0VudHJ5QWN0aXZpdHlNZXNzYWdlEhQKDGxp",
            "bmtfdHlwZV9pZBgBIAEoBRITCgtzb3VyY2VfcGF0aBgCIAEoCRIXCg9zb3Vy",
            "Y2VfZW50cnlfaWQYAyABKAUSGAoQc291cmNlX3BhcmVudF9pZBgEIAEoBRIU",
            "Cgxzb3VyY2VfZXR5cGUYBSABKBESEwoLc291cmNlX3V1aWQYBiABKAwSEwoL",
            "dGFyZ2V0X3BhdGgYByABKAkSFwoPdGFyZ2V0X2VudHJ5X2lkGAggASgFEhgK",
            "EHRhcmdldF9wYXJlbnRfaWQYCSABKAUSFAoMdGFyZ2V0X2V0eXBlGAogASgR",
            "EhMKC3RhcmdldF91dWlkGAsgASgMEhIKCmxpbmtfbm90ZXMYDCABKAkiiAcK",
            "D0FjdGl2aXR5TWVzc2FnZRILCgNhc24YASACKAMSDAoEd2hlbhgCIAEoAxIV",
            "Cg1hY3Rpdml0eV90eXBlGAMgAigFEhAKCHVzZXJfc2lkGAQgASgMEhIKCnNl",
            "c3Npb25faWQYBSABKAUSEwoLYXBwbGljYXRpb24YBiABKAUSPQoIZW50cnlf",
            "bnMYCiABKAsyKS5sYXNlcmZpY2hlLkVudHJ5TmFtZXNwYWNlQWN0aXZpdHlN",
            "ZXNzYWdlSAASQAoNbWlncmF0ZV9lbnRyeRgLIAEoCzInLmxhc2VyZmljaGUu",
            "TWlncmF0ZUVudHJ5QWN0aXZpdHlNZXNzYWdlSAASPAoLd3JpdGVfZW50cnkY",
            "DCABKAsyJS5sYXNlcmZpY2hlLldyaXRlRW50cnlBY3Rpdml0eU1lc3NhZ2VI",
            "ABJCCg5tb2RpZnlfcHJvcHZhbBgNIAEoCzIoLmxhc2VyZmljaGUuTW9kaWZ5",
            "UHJvcHZhbEFjdGl2aXR5TWVzc2FnZUgAEkEKC3NldF9wcm9wc2V0GA4gASgL",
            "MioubGFzZXJmaWNoZS5TZXRFbnRyeVByb3BzZXRBY3Rpdml0eU1lc3NhZ2VI",
            "ABI4Cgl0YWdfZW50cnkYDyABKAsyIy5sYXNlcmZpY2hlLlRhZ0VudHJ5QWN0",
            "aXZpdHlNZXNzYWdlSAASQgoObW9kaWZ5X3Byb3BkZWYYECABKAsyKC5sYXNl",
            "cmZpY2hlLk1vZGlmeVByb3BkZWZBY3Rpdml0eU1lc3NhZ2VIABI6CghkYm9w",
            "dGlvbhgRIAEoCzImLmxhc2VyZmljaGUuU2V0REJPcHRpb25BY3Rpdml0eU1l",
            "c3NhZ2VIABI6CgdyZWxlYXNlGBIgASgLMicubGFzZXJmaWNoZS5SZWxlYXNl",
            "RW50cnlBY3Rpdml0eU1lc3NhZ2VIABJIChFkaWdpdGFsX3NpZ25hdHVyZRgT",
            "IAEoCzIrLmxhc2VyZmljaGUuRGlnaXRhbFNpZ25hdHVyZUFjdGl2aXR5TWVz",
            "c2FnZUgAEjsKCnZlcnNpb25pbmcYFCABKAsyJS5sYXNlcmZpY2hlLlZlcnNp",
            "b25pbmdBY3Rpdml0eU1lc3NhZ2VIABI6CgpsaW5rX2VudHJ5GBUgASgLMiQu",
            "bGFzZXJmaWNoZS5MaW5rRW50cnlBY3Rpdml0eU1lc3NhZ2VIAEIJCgdkZXRh",
            "aWxzQkJIAcI+PQokTGFzZXJmaWNoZS5SZXBvc2l0b3J5QWNjZXNzLkFjdGl2",
            "aXR5EhVBY3Rpdml0eU1lc3NhZ2VQcm90b3M="));
      // Callback that InternalBuildGeneratedFileFrom invokes with the built root descriptor. It
      // stores the root, fills all twenty-six internal fields, and returns the registry that is
      // handed back to the library.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        // MessageTypes lists the messages in the order they are declared in the descriptor bytes,
        // so position 0 must be the namespace message. Reordering messages in the schema without
        // changing these indexes would pair each class with the wrong descriptor, and its accessor
        // table would then meet property names that do not fit.
        internal__static_obnevio_EntryNamespaceActivityMessage__Descriptor = Descriptor.MessageTypes[0];
        // Names are matched to the descriptor's fields by position: the first name serves field 0,
        // the next field 1, and so on. Here fifteen names give fifteen accessors, from Path
        // through DestParentUuid, and each name is looked up as a property on both the message and
        // the Builder type.
        internal__static_obnevio_EntryNamespaceActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage, global::Obnevio.RepositoryAccess.Activity.EntryNamespaceActivityMessage.Builder>(internal__static_obnevio_EntryNamespaceActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "TargetId", "TargetEtype", "TargetUuid", "ParentUuid", "IsLocked", "DestPath", "DestId", "DestUuid", "DestParentId", "DestParentUuid", });
        // Index 1 starts with the same five names as most entry-related types (Path, EntryId,
        // ParentId, Etype, Uuid), then adds source and destination volume id and name, for nine in
        // all.
        internal__static_obnevio_MigrateEntryActivityMessage__Descriptor = Descriptor.MessageTypes[1];
        internal__static_obnevio_MigrateEntryActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.MigrateEntryActivityMessage.Builder>(internal__static_obnevio_MigrateEntryActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "SrcVolumeId", "SrcVolumeName", "DestVolumeId", "DestVolumeName", });
        // Index 2 has twenty-one names: the common five, followed by page, range, annotation,
        // item, stamp, destination, stream and source names.
        internal__static_obnevio_WriteEntryActivityMessage__Descriptor = Descriptor.MessageTypes[2];
        internal__static_obnevio_WriteEntryActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.WriteEntryActivityMessage.Builder>(internal__static_obnevio_WriteEntryActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "PageId", "PageNumber", "RangeStart", "RangeEnd", "PagePart", "AnnotationId", "ItemId", "StampId", "AnnotationType", "DestPageId", "DestItemId", "DestPageNumber", "StreamName", "SourceEntryId", "SourceUuid", "SourcePath", });
        // Index 3 has nine names: the common five, then the id, name, type and value of one
        // property.
        internal__static_obnevio_ModifyPropvalActivityMessage__Descriptor = Descriptor.MessageTypes[3];
        internal__static_obnevio_ModifyPropvalActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage, global::Obnevio.RepositoryAccess.Activity.ModifyPropvalActivityMessage.Builder>(internal__static_obnevio_ModifyPropvalActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "PropertyId", "PropertyName", "PropertyType", "PropertyValue", });
        // Index 4 has nine names: the common five, then the old and new property set, each with an
        // id and a name.
        internal__static_obnevio_SetEntryPropsetActivityMessage__Descriptor = Descriptor.MessageTypes[4];
        internal__static_obnevio_SetEntryPropsetActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage, global::Obnevio.RepositoryAccess.Activity.SetEntryPropsetActivityMessage.Builder>(internal__static_obnevio_SetEntryPropsetActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "OldPsetId", "OldPsetName", "NewPsetId", "NewPsetName", });
        // Index 5 has seven names: the common five plus TagId and TagName.
        internal__static_obnevio_TagEntryActivityMessage__Descriptor = Descriptor.MessageTypes[5];
        internal__static_obnevio_TagEntryActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.TagEntryActivityMessage.Builder>(internal__static_obnevio_TagEntryActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "TagId", "TagName", });
        // Index 6 has nine names and no common prefix. It starts at PropertyId, then lists name,
        // flags, type and length twice, the current values first and the Old values after.
        internal__static_obnevio_ModifyPropdefActivityMessage__Descriptor = Descriptor.MessageTypes[6];
        internal__static_obnevio_ModifyPropdefActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage, global::Obnevio.RepositoryAccess.Activity.ModifyPropdefActivityMessage.Builder>(internal__static_obnevio_ModifyPropdefActivityMessage__Descriptor,
                new string[] { "PropertyId", "PropertyName", "PropertyFlags", "PropertyType", "PropertyLength", "OldPropertyName", "OldPropertyFlags", "OldPropertyType", "OldPropertyLength", });
        // Index 7 has the shortest list, three names: an option name with its old and new value.
        internal__static_obnevio_SetDBOptionActivityMessage__Descriptor = Descriptor.MessageTypes[7];
        internal__static_obnevio_SetDBOptionActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage, global::Obnevio.RepositoryAccess.Activity.SetDBOptionActivityMessage.Builder>(internal__static_obnevio_SetDBOptionActivityMessage__Descriptor,
                new string[] { "DboptionName", "OldDboptionValue", "NewDboptionValue", });
        // Index 8 has eleven names: the common five, then Events, MinAsn, MaxAsn, ActivityCount
        // and two boolean flags.
        internal__static_obnevio_ReleaseEntryActivityMessage__Descriptor = Descriptor.MessageTypes[8];
        internal__static_obnevio_ReleaseEntryActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.ReleaseEntryActivityMessage.Builder>(internal__static_obnevio_ReleaseEntryActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "Events", "MinAsn", "MaxAsn", "ActivityCount", "IsVersioned", "IsIndexed", });
        // Index 9 has six names: the common five plus SignatureId alone.
        internal__static_obnevio_DigitalSignatureActivityMessage__Descriptor = Descriptor.MessageTypes[9];
        internal__static_obnevio_DigitalSignatureActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage, global::Obnevio.RepositoryAccess.Activity.DigitalSignatureActivityMessage.Builder>(internal__static_obnevio_DigitalSignatureActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "SignatureId", });
        // Index 10 has seven names: the common five plus Version and VersioningAction.
        internal__static_obnevio_VersioningActivityMessage__Descriptor = Descriptor.MessageTypes[10];
        internal__static_obnevio_VersioningActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage, global::Obnevio.RepositoryAccess.Activity.VersioningActivityMessage.Builder>(internal__static_obnevio_VersioningActivityMessage__Descriptor,
                new string[] { "Path", "EntryId", "ParentId", "Etype", "Uuid", "Version", "VersioningAction", });
        // Index 11 has twelve names: LinkTypeId, then path, entry id, parent id, etype and uuid
        // once with a Source prefix and once with a Target prefix, then LinkNotes.
        internal__static_obnevio_LinkEntryActivityMessage__Descriptor = Descriptor.MessageTypes[11];
        internal__static_obnevio_LinkEntryActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage, global::Obnevio.RepositoryAccess.Activity.LinkEntryActivityMessage.Builder>(internal__static_obnevio_LinkEntryActivityMessage__Descriptor,
                new string[] { "LinkTypeId", "SourcePath", "SourceEntryId", "SourceParentId", "SourceEtype", "SourceUuid", "TargetPath", "TargetEntryId", "TargetParentId", "TargetEtype", "TargetUuid", "LinkNotes", });
        internal__static_obnevio_ActivityMessage__Descriptor = Descriptor.MessageTypes[12];
        // Eighteen names: six header fields from Asn to Application, then one property for each
        // detail type, EntryNs through LinkEntry. These twelve follow the same order as indexes 0
        // to 11 above, so EntryNs goes with index 0 and LinkEntry with index 11.
        internal__static_obnevio_ActivityMessage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Obnevio.RepositoryAccess.Activity.ActivityMessage, global::Obnevio.RepositoryAccess.Activity.ActivityMessage.Builder>(internal__static_obnevio_ActivityMessage__Descriptor,
                new string[] { "Asn", "When", "ActivityType", "UserSid", "SessionId", "Application", "EntryNs", "MigrateEntry", "WriteEntry", "ModifyPropval", "SetPropset", "TagEntry", "ModifyPropdef", "Dboption", "Release", "DigitalSignature", "Versioning", "LinkEntry", });
        // A new registry is created on each build. It receives this file's extensions first, none
        // because RegisterAllExtensions is empty, and then those of CSharpOptions, the only
        // dependency passed below.
        pb::ExtensionRegistry registry = pb::ExtensionRegistry.CreateInstance();
        RegisterAllExtensions(registry);
        global::Google.ProtocolBuffers.DescriptorProtos.CSharpOptions.RegisterAllExtensions(registry);
        return registry;
      };
      // Builds the root descriptor from the decoded bytes, resolving references against the
      // dependency array. That array holds one entry, the CSharpOptions descriptor, and it must
      // line up with the imports recorded in the bytes, or building fails. The assigner runs
      // during this call, so every static field is set by the time the constructor returns.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          global::Google.ProtocolBuffers.DescriptorProtos.CSharpOptions.Descriptor, 
          }, assigner);
    }
    #endregion

  }
}

#endregion Designer generated code
