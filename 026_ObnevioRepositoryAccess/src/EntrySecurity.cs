using System;
using System.Security;
using System.Security.AccessControl;
using System.Text;
using System.Runtime.Serialization;
using MileVia.Security.AccessControl;
using MileVia.Security.Principal;
using AccessRule = MileVia.Security.AccessControl.AccessRule;
using AuditRule = MileVia.Security.AccessControl.AuditRule;

namespace Obnevio.RepositoryAccess
{
  /// <summary>Represents a set of access rights allowed or denied for an entry object.</summary>
  [Serializable]
  public class EntrySecurity : ObnevioObjectSecurity, ISerializable
  {
    /// <summary>Initializes a new instance of the <see cref="EntrySecurity"/> class.</summary>
    public EntrySecurity ()
      : base(true, true)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="EntrySecurity"/> class from serialized data.</summary>
    protected EntrySecurity (SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>Gets the object data for serialization.</summary>
    [SecurityCritical]
    public override void GetObjectData (SerializationInfo info, StreamingContext context)
    {
      // Replaces default serialization -- since we have no additional members of our own to serialize
      base.GetObjectData(info, context);
    }

    /// <summary>The type of the associated access rights.</summary>
    public override Type AccessRightType
    {
      // Rule masks are cast to EntryRights through this type.
      get { return typeof(EntryRights); }
    }

    /// <summary>Gets the effective rights in the access rule collection.</summary>
    public EntryRights EffectiveRights
    {
      get { return (EntryRights) this.EffectiveRightsMask; }
    }

    /// <summary>Creates an access rule with the specified values for this object.</summary>
    public override AccessRule AccessRuleFactory (LFIdentityReference identityReference,
      int accessMask, bool isInherited, InheritanceFlags inheritanceFlags,
      PropagationFlags propagationFlags, AccessControlType type)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Comparing with the type's default rejects a null identity reference.
      if (identityReference == default(LFIdentityReference))
      {
        throw new ArgumentNullException(nameof(identityReference));
      }

      return new EntryAccessRule(identityReference,
        (EntryRights) accessMask, isInherited, inheritanceFlags,
        propagationFlags, type);
    }

    /// <summary>Creates an access rule with the specified values for this object.</summary>
    public override AccessRule AccessRuleFactory (AccountReference acctReference,
      int accessMask, bool isInherited, InheritanceFlags inheritanceFlags,
      PropagationFlags propagationFlags, AccessControlType type)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (acctReference == default(AccountReference))
      {
        throw new ArgumentNullException(nameof(acctReference));
      }

      return new EntryAccessRule(acctReference,
        (EntryRights) accessMask, isInherited, inheritanceFlags,
        propagationFlags, type);
    }

    /// <summary>Gets the <see cref="EntryAccessRule"/> <see cref="Type"/>.</summary>
    public override Type AccessRuleType
    {
      get { return typeof(EntryAccessRule); }
    }

    /// <inheritdoc cref="ObnevioObjectSecurity.AuditRuleType"/>
    /// <exception cref="NotSupportedException"/>
    public override AuditRule AuditRuleFactory (LFIdentityReference identityReference,
      int accessMask, bool isInherited, InheritanceFlags inheritanceFlags,
      PropagationFlags propagationFlags, AuditFlags flags)
    {
      throw new NotSupportedException();
    }

    /// <inheritdoc cref="ObnevioObjectSecurity.AuditRuleType"/>
    /// <exception cref="NotSupportedException"/>
    public override Type AuditRuleType
    {
      get { throw new NotSupportedException(); }
    }

    /// <summary>Adds the specified access rule to the ACL associated of this object.</summary>
    public void AddAccessRule (EntryAccessRule rule)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (rule == null)
      {
        throw new ArgumentNullException(nameof(rule));
      }

      base.AddAccessRule(rule);
    }

    /// <summary>Removes the all access rules with the specified SID.</summary>
    public void RemoveAccessRuleAll (EntryAccessRule rule)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (rule == null)
      {
        throw new ArgumentNullException(nameof(rule));
      }

      base.RemoveAccessRuleAll(rule);
    }

    /// <summary>Removes the all access rules with the specified SID.</summary>
    public void RemoveAccessRule (EntryAccessRule rule)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (rule == null)
      {
        throw new ArgumentNullException(nameof(rule));
      }

      base.RemoveAccessRule(rule);
    }

    /// <summary>Removes the first matching access rule for the provided access rule's SID.</summary>
    public void RemoveAccessRuleSpecific (EntryAccessRule rule)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (rule == null)
      {
        throw new ArgumentNullException(nameof(rule));
      }

      base.RemoveAccessRuleSpecific(rule);
    }

    /// <summary>Removes the first matching access rule for the provided access rule's SID, and adds the specified access rule.</summary>
    public void ResetAccessRule (EntryAccessRule rule)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (rule == null)
      {
        throw new ArgumentNullException(nameof(rule));
      }

      base.ResetAccessRule(rule);
    }

    /// <summary>Removes the all access rules with the specified SID as, and adds the specified access rule.</summary>
    public void SetAccessRule (EntryAccessRule rule)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (rule == null)
      {
        throw new ArgumentNullException(nameof(rule));
      }

      base.SetAccessRule(rule);
    }

    /// <summary>Sets the owner in the ACL associated with this object to the specified user.</summary>
    public void SetOwner (AccountReference identity)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      if (identity == default(AccountReference))
      {
        throw new ArgumentNullException(nameof(identity));
      }

      this.SetOwner((LFIdentityReference) identity.LFToSecurityIdentifier());
    }

    /// <exception cref="NotSupportedException">
    /// Use one of the other parameter up types.
    /// </exception>
    public LFIdentityReference GetGroup (Type targetType)
    {
      throw new NotSupportedException("Only owner and access AccessControlSections are supported.");
    }

    /// <exception cref="NotSupportedException"/>
    public void SetGroup (AccountReference identity)
    {
      throw new NotSupportedException("Only owner and access AccessControlSections are supported.");
    }

    /// <summary>Convert the specified rights to a human-readable string.</summary>
    public static string EntryRightsToString (EntryRights rights)
    {
      // Each right adds exactly three characters, so the result is always three times the number
      // of entries in EntryRightsOrder, 60 characters.
      StringBuilder sb = new StringBuilder(EntryRightString.Length);

      for (int i = 0; i < EntryRightsOrder.Length; i++)
      {
        // Every bit of the right must be present. A multi-bit right that is only partly granted
        // shows "---".
        if ((rights & EntryRightsOrder[i]) == EntryRightsOrder[i])
        {
          // Each code in EntryRightString takes four characters including the "|" separator, so
          // entry i starts at 4*i. For example, i = 2 takes "MCn". The string's order must match
          // EntryRightsOrder.
          sb.Append(EntryRightString.Substring(4 * i, 3));
        }
        else
        {
          sb.Append("---");
        }
      }
      return sb.ToString();
    }

    internal override CommonAccessRule AccessRuleFactory (
      CommonAccessRuleBuilder builder)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // The inherited-from source is copied after construction, because the constructor does not
      // take it.
      return new EntryAccessRule(builder.Account,
        (EntryRights) ParseMask(builder.Rights),
        builder.IsInherited,
        builder.InheritanceFlags,
        builder.PropagationFlags,
        builder.AccessType)
      { Inherited = builder.InheritedFrom };
    }

    /// <summary>The entry security form of RightNames, used while parsing
    /// right names.</summary>
    internal override RightNameEntry[] RightNameEntries
    {
      get { return EntryRightNames; }
    }

    /// <summary>
    /// Codes are three letters, each followed by "|". The position of each code must match the same
    /// index in EntryRightsOrder.
    /// </summary>
    private const string EntryRightString = "Brs|Rea|MCn|ADa|Del|Ren|DPg|SAn|Ann|Red|WMe|CrD|CrF|RAc|WAc|COw|SRD|Frz|EvT|Cls|";

    private static readonly RightNameEntry[] EntryRightNames = new RightNameEntry[] {
      new RightNameEntry((int) ObnevioRights.Browse, "browse-access", true),
      new RightNameEntry((int) ObnevioRights.Read, "read", false),
      new RightNameEntry((int) ObnevioRights.WriteContent, "write-content", false),
      new RightNameEntry((int) ObnevioRights.AddPage, "add-page", true),
      new RightNameEntry((int) ObnevioRights.Rename, "rename", true),
      new RightNameEntry((int) ObnevioRights.RemovePage, "remove-page", true),
      new RightNameEntry((int) ObnevioRights.FreezeEntry, "freeze-entry", true),
      new RightNameEntry((int) ObnevioRights.Annotate, "annotate", true),
      new RightNameEntry((int) ObnevioRights.SeeThroughRedactions, "see-through-redactions", true),
      new RightNameEntry((int) ObnevioRights.SeeAnnotations, "see-annotations", true),
      new RightNameEntry((int) ObnevioRights.SetReviewDate, "set-review-date", true),
      new RightNameEntry((int) ObnevioRights.WriteProperties, "write-properties", false),
      new RightNameEntry((int) ObnevioRights.CreateFolder, "create-folder", true),
      new RightNameEntry((int) ObnevioRights.CreateDocument, "create-document", true),
      new RightNameEntry((int) ObnevioRights.SetEventDate, "set-event-date", true),
      new RightNameEntry((int) ObnevioRights.CloseFolder, "close-folder", true),
      new RightNameEntry((int) ObnevioRights.Delete, "delete", true),
      new RightNameEntry((int) ObnevioRights.ReadPermissions, "read-acl", false),
      new RightNameEntry((int) ObnevioRights.ChangePermissions, "write-acl", false),
      new RightNameEntry((int) ObnevioRights.TakeOwnership, "write-owner", true),
  };

    /// <summary>
    /// This order fixes the column of each right in EntryRightsToString output. Reordering it
    /// changes the text shown to users.
    /// </summary>
    private static readonly EntryRights[] EntryRightsOrder = new EntryRights[] {
      EntryRights.Browse,
      EntryRights.Read,
      EntryRights.WriteContent,
      EntryRights.AddPage,
      EntryRights.Delete,
      EntryRights.Rename,
      EntryRights.RemovePage,
      EntryRights.SeeAnnotations,
      EntryRights.Annotate,
      EntryRights.SeeThroughRedactions,
      EntryRights.WriteMetadata,
      EntryRights.CreateDocument,
      EntryRights.CreateFolder,
      EntryRights.ReadPermissions,
      EntryRights.ChangePermissions,
      EntryRights.TakeOwnership,
      EntryRights.SetReviewDate,
      EntryRights.Freeze,
      EntryRights.SetEventDate,
      EntryRights.Close,
  };
  }
}
