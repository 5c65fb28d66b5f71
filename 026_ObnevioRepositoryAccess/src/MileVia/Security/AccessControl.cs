using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using MileVia.Security.Principal;

namespace MileVia.Security.AccessControl
{
    /// <summary>
    /// A rule of an access control list whose identity is an <see cref="LFIdentityReference"/>
    /// (repository identifiers are not limited to Windows ones).
    /// </summary>
    public abstract class AuthorizationRule
    {
        /// <summary>
        /// Every rule must satisfy these checks: a non-null identity, a non-zero mask, and only the
        /// two inheritance bits and the two propagation bits. For example, an InheritanceFlags
        /// value with any other bit set throws ArgumentOutOfRangeException.
        /// </summary>
        protected AuthorizationRule(LFIdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
            if (accessMask == 0)
                throw new ArgumentException("The access mask must not be zero.", "accessMask");
            if ((inheritanceFlags & ~(InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit)) != 0)
                throw new ArgumentOutOfRangeException("inheritanceFlags");
            if ((propagationFlags & ~(PropagationFlags.NoPropagateInherit | PropagationFlags.InheritOnly)) != 0)
                throw new ArgumentOutOfRangeException("propagationFlags");
            LFIdentityReference = identity;
            AccessMask = accessMask;
            IsInherited = isInherited;
            InheritanceFlags = inheritanceFlags;
            PropagationFlags = propagationFlags;
        }

        public LFIdentityReference LFIdentityReference { get; private set; }

        /// <summary>The identity as a framework identity.</summary>
        public IdentityReference IdentityReference
        {
            // The identity is converted on every read and never cached, so each call repeats the
            // conversion and any exception it throws.
            get { return LFIdentityReference.ConvertToIdentityReference(); }
        }

        /// <summary>
        /// The raw mask is only visible to subclasses and the assembly. Subclasses expose it as
        /// their own typed rights.
        /// </summary>
        protected internal int AccessMask { get; private set; }

        public bool IsInherited { get; private set; }

        public InheritanceFlags InheritanceFlags { get; private set; }

        public PropagationFlags PropagationFlags { get; private set; }
    }

    /// <summary>A read-only list of authorization rules.</summary>
    public sealed class AuthorizationRuleCollection : System.Collections.ReadOnlyCollectionBase
    {
        public AuthorizationRuleCollection()
        {
        }

        public AuthorizationRuleCollection(IEnumerable<AuthorizationRule> rules)
        {
            foreach (AuthorizationRule rule in rules)
                InnerList.Add(rule);
        }

        public AuthorizationRule this[int index]
        {
            get { return (AuthorizationRule)InnerList[index]; }
        }
    }

    /// <summary>An allow or deny rule.</summary>
    public abstract class AccessRule : AuthorizationRule
    {
        protected AccessRule(LFIdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
            : base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags)
        {
            // Rejects any other value cast to AccessControlType, so a rule is always exactly Allow
            // or Deny.
            if (type != AccessControlType.Allow && type != AccessControlType.Deny)
                throw new ArgumentOutOfRangeException("type");
            AccessControlType = type;
        }

        /// <summary>
        /// The identity is converted before the base checks run, so a conversion failure surfaces
        /// before the null or zero-mask errors.
        /// </summary>
        protected AccessRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
            : this(LFIdentityReference.ConvertToLFIdentityReference(identity), accessMask, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }

        public AccessControlType AccessControlType { get; private set; }
    }

    /// <summary>An audit rule.</summary>
    public abstract class AuditRule : AuthorizationRule
    {
        protected AuditRule(LFIdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags auditFlags)
            : base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags)
        {
            AuditFlags = auditFlags;
        }

        public AuditFlags AuditFlags { get; private set; }
    }

    /// <summary>
    /// The owner, group and protection state of a secured object, with a reader/writer lock and
    /// flags that tell which parts changed since they were last saved.
    /// </summary>
    public abstract class ObjectSecurity
    {
        /// <summary>
        /// SupportsRecursion lets a thread that holds the write lock re-enter the read or write
        /// lock. Taking the write lock while holding only the read lock still throws
        /// LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private LFIdentityReference owner;
        private LFIdentityReference group;

        protected ObjectSecurity()
        {
        }

        public abstract Type AccessRightType { get; }

        public abstract Type AccessRuleType { get; }

        public abstract Type AuditRuleType { get; }

        public bool AreAccessRulesProtected { get; private set; }

        /// <summary>
        /// The setters in this class set these flags to true. Nothing here ever clears them.
        /// </summary>
        protected bool OwnerModified { get; set; }

        protected bool GroupModified { get; set; }

        protected bool AccessRulesModified { get; set; }

        protected bool AuditRulesModified { get; set; }

        public LFIdentityReference GetOwner(Type targetType)
        {
            ReadLock();
            try
            {
                // Returns null when no owner was ever set. Otherwise Translate decides the result
                // and any exception for the target type.
                return owner == null ? null : owner.Translate(targetType);
            }
            finally
            {
                ReadUnlock();
            }
        }

        public void SetOwner(LFIdentityReference identity)
        {
            // Null is rejected before the lock is taken. Once an owner is set, it can be replaced
            // but never cleared back to null.
            if (identity == null)
                throw new ArgumentNullException("identity");
            WriteLock();
            try
            {
                owner = identity;
                OwnerModified = true;
            }
            finally
            {
                WriteUnlock();
            }
        }

        public LFIdentityReference GetGroup(Type targetType)
        {
            ReadLock();
            try
            {
                return group == null ? null : group.Translate(targetType);
            }
            finally
            {
                ReadUnlock();
            }
        }

        public void SetGroup(LFIdentityReference identity)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
            WriteLock();
            try
            {
                group = identity;
                GroupModified = true;
            }
            finally
            {
                WriteUnlock();
            }
        }

        public void SetAccessRuleProtection(bool isProtected, bool preserveInheritance)
        {
            WriteLock();
            try
            {
                // The modified flag is raised even when the protection state does not change.
                AreAccessRulesProtected = isProtected;
                AccessRulesModified = true;
            }
            finally
            {
                WriteUnlock();
            }
        }

        public abstract AccessRule AccessRuleFactory(LFIdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type);

        public abstract AuditRule AuditRuleFactory(LFIdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags);

        protected void ReadLock()
        {
            rwLock.EnterReadLock();
        }

        protected void ReadUnlock()
        {
            rwLock.ExitReadLock();
        }

        protected void WriteLock()
        {
            rwLock.EnterWriteLock();
        }

        protected void WriteUnlock()
        {
            rwLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// An object security whose access rules are kept in one list, with the standard modifications
    /// (add, set, reset, remove, remove all, remove specific, purge).
    /// </summary>
    public abstract class CommonObjectSecurity : ObjectSecurity
    {
        private readonly List<AccessRule> accessRules = new List<AccessRule>();

        protected CommonObjectSecurity(bool isContainer)
        {
            IsContainer = isContainer;
        }

        /// <summary>Whether the secured object is a container (its rules can be inherited).</summary>
        public bool IsContainer { get; private set; }

        /// <summary>The rules, explicit and/or inherited.</summary>
        protected IList<AccessRule> GetRules(bool includeExplicit, bool includeInherited)
        {
            // FindAll returns a new list in insertion order, so changing the result does not
            // change the stored rules.
            return accessRules.FindAll(r => r.IsInherited ? includeInherited : includeExplicit);
        }

        /// <summary>
        /// Inherited rules are never removed here, only explicit ones. The return value and the out
        /// flag both report whether the list changed. For Add, Set and Reset this is always true.
        /// </summary>
        protected virtual bool ModifyAccessRule(AccessControlModification modification, AccessRule rule, out bool modified)
        {
            if (rule == null)
                throw new ArgumentNullException("rule");
            int before = accessRules.Count;
            bool changed;
            switch (modification)
            {
                case AccessControlModification.Add:
                    accessRules.Add(rule);
                    changed = true;
                    break;
                case AccessControlModification.Set:
                    // Set replaces only explicit rules of the same identity and the same
                    // Allow/Deny type, so an Allow set leaves that identity's Deny rules in place.
                    accessRules.RemoveAll(r => SameIdentity(r, rule) && r.AccessControlType == rule.AccessControlType && !r.IsInherited);
                    accessRules.Add(rule);
                    changed = true;
                    break;
                case AccessControlModification.Reset:
                    // Reset ignores the type, so it drops both Allow and Deny explicit rules of
                    // the identity before appending.
                    accessRules.RemoveAll(r => SameIdentity(r, rule) && !r.IsInherited);
                    accessRules.Add(rule);
                    changed = true;
                    break;
                case AccessControlModification.Remove:
                    // Removes whole rules whose mask contains every bit of the given mask; it does
                    // not narrow them. For example, removing 0x3 drops a rule with 0x7 entirely,
                    // while a rule with 0x1 stays.
                    changed = accessRules.RemoveAll(r => SameIdentity(r, rule) && r.AccessControlType == rule.AccessControlType
                        && (r.AccessMask & rule.AccessMask) == rule.AccessMask && !r.IsInherited) > 0;
                    break;
                case AccessControlModification.RemoveAll:
                    changed = accessRules.RemoveAll(r => SameIdentity(r, rule) && r.AccessControlType == rule.AccessControlType && !r.IsInherited) > 0;
                    break;
                case AccessControlModification.RemoveSpecific:
                    // Only an exact match of type, mask and both flag sets is removed.
                    changed = accessRules.RemoveAll(r => SameIdentity(r, rule) && r.AccessControlType == rule.AccessControlType
                        && r.AccessMask == rule.AccessMask && r.InheritanceFlags == rule.InheritanceFlags
                        && r.PropagationFlags == rule.PropagationFlags && !r.IsInherited) > 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("modification");
            }
            // The list was altered either by an append or by a removal.
            modified = changed || accessRules.Count != before;
            if (modified)
                AccessRulesModified = true;
            return changed;
        }

        private static bool SameIdentity(AuthorizationRule a, AuthorizationRule b)
        {
            // Rules match through the == operator of LFIdentityReference, the same test
            // PurgeAccessRules uses.
            return a.LFIdentityReference == b.LFIdentityReference;
        }

        protected void AddAccessRule(AccessRule rule)
        {
            bool modified;
            ModifyAccessRule(AccessControlModification.Add, rule, out modified);
        }

        protected void SetAccessRule(AccessRule rule)
        {
            bool modified;
            ModifyAccessRule(AccessControlModification.Set, rule, out modified);
        }

        protected void ResetAccessRule(AccessRule rule)
        {
            bool modified;
            ModifyAccessRule(AccessControlModification.Reset, rule, out modified);
        }

        /// <summary>
        /// Only Remove reports back whether anything was removed. The other wrappers discard the
        /// result.
        /// </summary>
        protected bool RemoveAccessRule(AccessRule rule)
        {
            bool modified;
            return ModifyAccessRule(AccessControlModification.Remove, rule, out modified);
        }

        protected void RemoveAccessRuleAll(AccessRule rule)
        {
            bool modified;
            ModifyAccessRule(AccessControlModification.RemoveAll, rule, out modified);
        }

        protected void RemoveAccessRuleSpecific(AccessRule rule)
        {
            bool modified;
            ModifyAccessRule(AccessControlModification.RemoveSpecific, rule, out modified);
        }

        /// <summary>Removes every rule of the identity.</summary>
        public virtual void PurgeAccessRules(LFIdentityReference identity)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
            // Unlike the modifications above, a purge also removes inherited rules of the
            // identity.
            if (accessRules.RemoveAll(r => r.LFIdentityReference == identity) > 0)
                AccessRulesModified = true;
        }

        public virtual void PurgeAccessRules(IdentityReference identity)
        {
            PurgeAccessRules(LFIdentityReference.ConvertToLFIdentityReference(identity));
        }

        public virtual void PurgeAuditRules(LFIdentityReference identity)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
        }
    }
}
