/*
 * Keeps an in-memory access control list for a repository object as separate allow and deny rule
 * lists, and converts it to and from the WebDAV XML that the server exchanges over HTTP.
 * GetSecurityFromServer sends a PROPFIND and hands the multistatus reply to FromXml, which fills
 * the rules, the owner and the current user's rights mask, or records a per-section error that is
 * thrown later on read. Rule edits go through the Add, Set, Reset and Remove methods, which change
 * the local lists and then mirror the change into the base class. SaveSecurityToServer writes the
 * explicit rules back with an ACL request and, when the owner changed, a PROPPATCH. The static
 * XCALCACCESS helpers ask the server for other trustees' rights, singly or in batches per target
 * entry, and turn privilege names into masks through the subclass's RightNameEntries table.
 */
using MileVia.Security.AccessControl;
using MileVia.Security.Principal;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;
using System.Xml;
using Obnevio.HttpClient;
using Microsoft.Diagnostics.Tracing;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Properties;
using AccessRule = MileVia.Security.AccessControl.AccessRule;
using AuditRule = MileVia.Security.AccessControl.AuditRule;
using AuthorizationRuleCollection = MileVia.Security.AccessControl.AuthorizationRuleCollection;
using CommonObjectSecurity = MileVia.Security.AccessControl.CommonObjectSecurity;

namespace Obnevio.RepositoryAccess
{
  
    /// <summary>
    /// Abstract base for rights containers. Subclasses supply the rule factories and the
    /// RightNameEntries table that maps privilege names to mask bits. Without an override of
    /// RightNameEntries, every conversion between names and masks throws NotSupportedException.
    /// </summary>
    public abstract class ObnevioObjectSecurity : CommonObjectSecurity, ISerializable
    { 
        /// <summary>
        /// Rights mask of the current user, built by FromXml from the current-user-privilege-set
        /// property through ParseMask. It is read only through EffectiveRightsMask, which throws
        /// the stored error instead when one was recorded.
        /// </summary>
        int effectiveMask;

        // This member maintains the exception thrown while getting the ACL securities from the server.
        Exception accessRuleStatus;

        // This member maintains the exception thrown while getting the effective rights from the server.
        Exception effectiveRightStatus;

        /// <summary>
        /// When false, FromXml ignores the inherits-rights element, and WriteAccessRulesToXml
        /// writes neither ace-flags nor inherits-rights.
        /// </summary>
        bool supportInheritance;


        /// <summary>
        /// Builds a rule for an account. MakeNewCommonRule and SetAccessRuleProtection cast
        /// whatever a factory returns to CommonAccessRule, so implementations must return that type
        /// or those casts throw InvalidCastException.
        /// </summary>
        public abstract  AccessRule AccessRuleFactory(AccountReference identityReference,
                                                         int accessMask,
                                                         bool isInherited,
                                                         InheritanceFlags inheritanceFlags,
                                                         PropagationFlags propagationFlags,
                                                         AccessControlType type);

        /// <summary>
        /// Turns a builder filled from one D:ace element into a rule. FromXml calls it once per
        /// non-empty ace and passes the result to InternalAddAccessRule.
        /// </summary>
        internal abstract  CommonAccessRule AccessRuleFactory(CommonAccessRuleBuilder builder);

        /// <summary>
        /// Creates a non-container object without inheritance support. It is also the starting
        /// point of the deserialization constructor, whose stored values then overwrite the fields.
        /// </summary>
        internal ObnevioObjectSecurity()
          : this(false, false)
        {

        }

        /// <summary>
        /// Allow rules, explicit and inherited together, kept apart from deny rules so that
        /// GetAccessRules can always put deny rules first. The capacity of 4 is only an initial
        /// size.
        /// </summary>
        List<CommonAccessRule> allowRules = new List<CommonAccessRule>(4);
        List<CommonAccessRule> denyRules = new List<CommonAccessRule>(4);
        List<CommonAccessRule> inheritedRules = new List<CommonAccessRule>(4);

        /// <summary>
        /// container is passed to the base class. supportInherit decides whether inheritance flags
        /// and the inherits-rights element are read and written.
        /// </summary>
        internal ObnevioObjectSecurity(bool container, bool supportInherit)
          : base(container)
        {
            supportInheritance = supportInherit;
        }

        /// <summary>
        /// Restores the state written by GetObjectData, using the same six keys. accessRuleStatus
        /// and DeletedObject are not among them, so they keep their defaults of null and false.
        /// </summary>
        protected ObnevioObjectSecurity(SerializationInfo info, StreamingContext context)
          : this()
        {
            allowRules = (List<CommonAccessRule>)info.GetValue("AllowRules", typeof(List<CommonAccessRule>));
            denyRules = (List<CommonAccessRule>)info.GetValue("DenyRules", typeof(List<CommonAccessRule>));
            inheritedRules = (List<CommonAccessRule>)info.GetValue("InheritedRules", typeof(List<CommonAccessRule>));
            supportInheritance = (bool)info.GetValue("SupportInheritance", typeof(bool));
            effectiveMask = (int)info.GetValue("EffectiveRightsMask", typeof(int));
            // A stored error survives the round trip, so reading EffectiveRightsMask on the
            // restored copy throws it just as the source object did.
            effectiveRightStatus = (Exception)info.GetValue("EffectiveRightsStatus", typeof(Exception));
        }

        /// <summary>
        /// The key names here must match those read by the serialization constructor. Renaming one
        /// on either side makes reading existing serialized data fail.
        /// </summary>
        [SecurityCritical]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AllowRules", allowRules);
            info.AddValue("DenyRules", denyRules);
            info.AddValue("InheritedRules", inheritedRules);
            info.AddValue("SupportInheritance", supportInheritance);
            info.AddValue("EffectiveRightsMask", effectiveMask);
            info.AddValue("EffectiveRightsStatus", effectiveRightStatus);
        }

        /// <summary>
        /// When true, every server request built here carries the X-LF-DeletedObject header set to
        /// T. SaveSecurityToServer also skips the owner update.
        /// </summary>
        internal bool DeletedObject { get; set; }

        /// <summary>
        /// The mask is 0 when the rights section was never requested.
        /// </summary>
        internal int EffectiveRightsMask
        {
            get
            {
                // Throws the exception FromXml recorded for the current-user-privilege-set
                // section, so a mask that failed to load is never returned as if it were valid.
                if (effectiveRightStatus != null) throw effectiveRightStatus;
                return effectiveMask;
            }
        }

        // we don't support audit control.
        public override AuditRule AuditRuleFactory(LFIdentityReference identityReference,
                                               int accessMask,
                                               bool isInherited,
                                               InheritanceFlags inheritanceFlags,
                                               PropagationFlags propagationFlags,
                                               AuditFlags flags)
        {
            throw new NotSupportedException();
        }

        // we don't support audit control.
        public override Type AuditRuleType
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Accepts explicit rules only. Inherited rules come from the server through FromXml and
        /// SetAccessRuleProtection, which call InternalAddAccessRule directly and so bypass this
        /// check.
        /// </summary>
        protected void AddAccessRule(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (rule.IsInherited)
                throw new ArgumentException("Inherited access rules cannot be added.");

            // Merges the rule into an existing similar rule instead of appending a duplicate;
            // InternalAddAccessRule does the merge.
            InternalAddAccessRule(rule);
        }

        /// <summary>
        /// Removes the rule's bits from the first allow rule that the comparer's IsIncludeRule
        /// accepts, or, if there is none, from the first such deny rule. Only one list changes per
        /// call, with allow taking precedence. It returns false without touching the base class
        /// when neither list has a match.
        /// </summary>
        protected bool RemoveAccessRule(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CommonAccessRuleComparer comparer = new CommonAccessRuleComparer(rule);
            CommonAccessRule allowRule = allowRules.Find(comparer.IsIncludeRule);
            CommonAccessRule denyRule = denyRules.Find(comparer.IsIncludeRule);
            if (allowRule == null && denyRule == null)
            {
                return false;
            }

            if (allowRule != null)
            {
                // When all of the rule's bits are present in the stored mask, XOR clears exactly
                // those bits. Example: stored 0x7 and rule 0x5 give 0x2, which replaces the stored
                // rule; stored 0x5 and rule 0x5 give 0, which drops the rule.
                int newmask = rule.RightsMask ^ allowRule.RightsMask;
                int index = allowRules.IndexOf(allowRule);
                if (newmask == 0)
                {
                    allowRules.RemoveAt(index);
                }
                else
                {
                    // The rule is rebuilt through MakeNewCommonRule rather than edited in place.
                    // The rebuilt rule keeps the stored rule's flags, type and inherited state.
                    allowRules[index] = MakeNewCommonRule(allowRule, rule.AccountReference, newmask);
                }
            }
            else
            {
                int newmask = rule.RightsMask ^ denyRule.RightsMask;
                int index = denyRules.IndexOf(denyRule);
                if (newmask == 0)
                {
                    denyRules.RemoveAt(index);
                }
                else
                {
                    denyRules[index] = MakeNewCommonRule(denyRule, rule.AccountReference, newmask);
                }
            }

            // This call is reached only after a local change, so the base class is updated only
            // when a matching rule existed here.
            base.RemoveAccessRule(rule);
            return true;
        }

        /// <summary>
        /// Drops every allow and deny rule that the comparer's HasSamePrincipal matches, whatever
        /// its type or mask.
        /// </summary>
        protected void RemoveAccessRuleAll(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CommonAccessRuleComparer comparer = new CommonAccessRuleComparer(rule);
            denyRules.RemoveAll(comparer.HasSamePrincipal);
            allowRules.RemoveAll(comparer.HasSamePrincipal);
            base.RemoveAccessRuleAll(rule);
        }

        /// <summary>
        /// Removes only rules of the same type that HasSamePrincipalAndMask accepts. Rules with a
        /// different mask are kept whole, unlike RemoveAccessRule, which subtracts bits.
        /// </summary>
        protected void RemoveAccessRuleSpecific(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CommonAccessRuleComparer comparer = new CommonAccessRuleComparer(rule);
            if (rule.AccessControlType == AccessControlType.Deny)
                denyRules.RemoveAll(comparer.HasSamePrincipalAndMask);
            else
                allowRules.RemoveAll(comparer.HasSamePrincipalAndMask);

            base.RemoveAccessRuleSpecific(rule);
        }

        protected void ResetAccessRule(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Every rule for the principal is removed from both lists before the single rule is
            // stored.
            CommonAccessRuleComparer comparer = new CommonAccessRuleComparer(rule);
            allowRules.RemoveAll(comparer.HasSamePrincipal);
            denyRules.RemoveAll(comparer.HasSamePrincipal);
            // The new rule replaces whatever the principal held before, whether allow or deny, and
            // goes into the list that matches its own type.
            if (rule.AccessControlType == AccessControlType.Allow)
                allowRules.Add(rule);
            else denyRules.Add(rule);
            base.ResetAccessRule(rule);
        }

        /// <summary>
        /// Replaces the rules of the same type that the comparer's HasSamePrincipleAndScope
        /// matches, then appends the new rule. Rules of the opposite type for the same principal
        /// stay.
        /// </summary>
        protected void SetAccessRule(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CommonAccessRuleComparer comparer = new CommonAccessRuleComparer(rule);
            if (rule.AccessControlType == AccessControlType.Deny)
            {
                denyRules.RemoveAll(comparer.HasSamePrincipleAndScope);
                denyRules.Add(rule);
            }
            else
            {
                allowRules.RemoveAll(comparer.HasSamePrincipleAndScope);
                allowRules.Add(rule);
            }
            base.SetAccessRule(rule);
        }

        /// <summary>
        /// Applies the modification to the local lists, then always calls base.ModifyAccessRule and
        /// returns its out value. A null rule is rejected before any change is made.
        /// </summary>
        public bool ModifyAccessRule(AccessControlModification modification, CommonAccessRule rule, out bool modified)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (null == rule)
            {
                throw new ArgumentNullException("rule");
            }

            // A modification value that no case handles makes no local change, and only the base
            // call runs.
            switch (modification)
            {
                case AccessControlModification.Add:
                    AddAccessRule(rule);
                    break;
                // Partial removal is not offered through this entry point; subclasses reach it
                // through the protected RemoveAccessRule.
                case AccessControlModification.Remove:
                    throw new NotSupportedException();
                case AccessControlModification.RemoveAll:
                    RemoveAccessRuleAll(rule);
                    break;
                case AccessControlModification.RemoveSpecific:
                    RemoveAccessRuleSpecific(rule);
                    break;
                case AccessControlModification.Reset:
                    ResetAccessRule(rule);
                    break;
                case AccessControlModification.Set:
                    SetAccessRule(rule);
                    break;
            }

            base.ModifyAccessRule(modification, rule, out modified);
            return modified;
        }

        // we don't support audit control.
        protected bool ModifyAudit(AccessControlModification modification, AuditRule rule, out bool modified)
        {
            throw new NotSupportedException();
        }

        // we don't support audit control.
        public bool ModifyAuditRule(AccessControlModification modification, AuditRule rule, out bool modified)
        {
            throw new NotSupportedException();
        }

        public override void PurgeAccessRules(LFIdentityReference identity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Purges rules with the given identity from both lists, then from the base class.
            allowRules.RemoveAll(rule => rule.LFIdentityReference == identity);
            denyRules.RemoveAll(rule => rule.LFIdentityReference == identity);
            base.PurgeAccessRules(identity);
        }

        public override void PurgeAccessRules(IdentityReference identity)
        {
            // Converts a framework IdentityReference to the library's own identity type, so both
            // overloads share one path.
            PurgeAccessRules(LFIdentityReference.ConvertToLFIdentityReference(identity));
        }

        // we don't support audit control.
        public override void PurgeAuditRules(LFIdentityReference identity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When protecting with preserveInheritance, each inherited rule is first copied as an
        /// explicit rule with the same mask, flags and type, and then all inherited rules are
        /// dropped. Without preserveInheritance the inherited rules are just dropped. Unprotecting
        /// makes no local change and only sets the base flag.
        /// </summary>
        public void SetAccessRuleProtection(bool isProtected, bool preserveInheritance)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (isProtected)
            {
                if (preserveInheritance)
                {
                    // GetAccessRules(false, true) returns only the inherited rules, deny rules
                    // first. It throws the recorded ACL error if the ACL failed to load.
                    foreach (CommonAccessRule rule in GetAccessRules(false, true))
                    {
                        CommonAccessRule socketRule;
                        // Uses the account reference when the rule has one, and falls back to the
                        // raw identity otherwise.
                        if (rule.AccountReference != null)
                        {
                            socketRule = (CommonAccessRule)AccessRuleFactory(
                                rule.AccountReference,
                                rule.RightsMask,
                                false,
                                rule.InheritanceFlags,
                                rule.PropagationFlags,
                                rule.AccessControlType);
                        }
                        else
                        {
                            socketRule = (CommonAccessRule)AccessRuleFactory(
                                rule.LFIdentityReference,
                                rule.RightsMask,
                                false,
                                rule.InheritanceFlags,
                                rule.PropagationFlags,
                                rule.AccessControlType);
                        }
                        // The copy is added through InternalAddAccessRule, so it merges into any
                        // similar explicit rule instead of duplicating it.
                        InternalAddAccessRule(socketRule);
                    }
                }
                // The removal must come after the copying. Done first, it would leave no inherited
                // rules to copy. The copies were made with isInherited false, so they survive this
                // removal.
                denyRules.RemoveAll(rule => rule.IsInherited);
                allowRules.RemoveAll(rule => rule.IsInherited);
            }
            base.SetAccessRuleProtection(isProtected, preserveInheritance);
        }

        /// <summary>
        /// Returns all rules, explicit and inherited, deny rules first.
        /// </summary>
        public AccessRuleCollection GetAccessRules()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetAccessRules(true, true);
        }

        public AccessRuleCollection GetAccessRules(bool includeExplicit, bool includeInherited)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Throws the ACL load error that FromXml recorded, instead of returning a partial or
            // empty list.
            if (accessRuleStatus != null) throw accessRuleStatus;
            List<CommonAccessRule> ret = new List<CommonAccessRule>();

            // This ordering is important
            // 1) make sure everyone deny rule only exists on top of the returned rule list
            // 2) remove black holes: leading deny rule will not block following allow rules
            ret.AddRange(denyRules);
            // A fresh list is built, so filtering the result never changes the stored lists.
            ret.AddRange(allowRules);

            // With includeExplicit false only inherited rules remain; with both flags false the
            // result is empty.
            if (!includeExplicit)
                ret.RemoveAll(rule => !rule.IsInherited);
            if (!includeInherited)
                ret.RemoveAll(rule => rule.IsInherited);

            return new AccessRuleCollection(ret);
        }

        /// <summary>
        /// Retrieval filtered by rule type is not offered; the two-flag overload is the way to read
        /// rules.
        /// </summary>
        public AuthorizationRuleCollection GetAccessRules(bool includeExplicit, bool includeInherited, Type targetType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Resolves the account to its identifier and purges through the LFIdentityReference
        /// overload. A null account is rejected before it is resolved.
        /// </summary>
        public void PurgeAccessRules(AccountReference identity)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }
            PurgeAccessRules((LFIdentityReference)identity.LFToSecurityIdentifier());
        }

        /// <summary>
        /// Clears OwnerModified under the write lock, so a later SaveSecurityToServer skips the
        /// owner PROPPATCH.
        /// </summary>
        internal void IgnoreOwnerChanges()
        {
            WriteLock();
            OwnerModified = false;
            WriteUnlock();
        }

        /// <summary>
        /// Table of privilege names and their mask bits, used by ParseMask, ToRightName and
        /// WriteAccessRulesToXml. Subclasses must override it because the base getter throws.
        /// </summary>
        internal virtual RightNameEntry[] RightNameEntries
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Walks a PROPFIND multistatus reply. Inside D:prop it adds rules from D:acl, sets the
        /// current user's mask from D:current-user-privilege-set and sets the owner from D:owner.
        /// After each element it stores whatever ProtocolUtil.DecodeError returns for the current
        /// status and error code in the error field of the last property seen; GetAccessRules and
        /// EffectiveRightsMask later throw that error.
        /// </summary>
        void FromXml(XmlReader reader, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            // ReadToFollowing with the DAV: namespace finds propstat whatever its prefix. The
            // checks inside compare prefixed names, so the reply must use the D and LF prefixes
            // exactly.
            while (reader.ReadToFollowing("propstat", "DAV:"))
            {
                // These are the defaults when a propstat has no D:status or LF:errorcode. They and
                // name are reset at each propstat found.
                int status = 200;
                uint error = 0;
                // Prefixed name of the last element read inside D:prop. It decides which error
                // field the status and error code are stored in.
                String name = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "D:prop")
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "D:prop")
                                {
                                    break;
                                }
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    // name is updated for every child of D:prop, including ones
                                    // this method does not otherwise handle.
                                    name = reader.Name;
                                    if (reader.Name == "D:acl")
                                    {
                                        // An empty <D:acl/> adds no rules.
                                        if (reader.IsEmptyElement) continue;

                                        while (reader.Read())
                                        {
                                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "D:acl")
                                            {
                                                break;
                                            }
                                            else if (reader.NodeType == XmlNodeType.Element && reader.Name == "D:ace")
                                            {
                                                // continue resumes the acl loop, so an empty ace
                                                // yields no rule.
                                                if (reader.IsEmptyElement) continue;

                                                // The builder is created on the ace start element
                                                // and is then fed each following node until the
                                                // closing D:ace, so it sees all of that ace's
                                                // children.
                                                CommonAccessRuleBuilder builder = new CommonAccessRuleBuilder(reader);

                                                while (reader.Read())
                                                {
                                                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "D:ace")
                                                    {
                                                        break;
                                                    }
                                                    builder.FromXml(reader, session);
                                                }

                                                // The rule is merged through InternalAddAccessRule,
                                                // so several aces with the same key from the server
                                                // collapse into one rule.
                                                InternalAddAccessRule(AccessRuleFactory(builder));
                                            }
                                            else if (supportInheritance && reader.NodeType == XmlNodeType.Element && reader.Name == "LF:inherits-rights")
                                            {
                                                // An inherits-rights value of 0 marks the ACL as
                                                // protected, and SetAccessRuleProtection(true,
                                                // false) then drops the inherited rules read so far.
                                                // Any other value calls it with false, which only
                                                // sets the base flag.
                                                bool protect = reader.ReadString() == "0";
                                                SetAccessRuleProtection(protect, false);
                                            }
                                        }
                                    }
                                    else if (reader.Name == "D:current-user-privilege-set")
                                    {
                                        if (!reader.IsEmptyElement)
                                        {
                                            // The collection is built on the opening element and
                                            // fed each node up to the closing tag. Its Rights
                                            // names become bits through ParseMask.
                                            AccessRightCollection rights = new AccessRightCollection(reader);

                                            while (reader.Read())
                                            {
                                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "D:current-user-privilege-set")
                                                {
                                                    break;
                                                }
                                                rights.FromXml(reader);
                                            }

                                            // Example: if Rights lists two names whose table bits
                                            // are 0x1 and 0x4, the mask becomes 0x5. Names that
                                            // are not in RightNameEntries add nothing.
                                            effectiveMask = ParseMask(rights.Rights);
                                        }


                                    }
                                    else if (reader.Name == "D:owner")
                                    {
                                        if (reader.IsEmptyElement) continue;
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "D:owner")
                                            {
                                                break;
                                            }
                                            else if (reader.NodeType == XmlNodeType.Element && reader.Name == "D:href")
                                            {
                                                // Only an href whose reference type is Sid sets the
                                                // owner; any other reference leaves the owner
                                                // unchanged.
                                                LfHReference reference = new LfHReference(reader, session);
                                                if (reference.Type == ReferenceType.Sid)
                                                {
                                                    SetOwner(new LFSecurityIdentifier(reference.Destination));
                                                    // OwnerModified is cleared after SetOwner, so the
                                                    // owner just read from the server counts as
                                                    // unchanged and the next SaveSecurityToServer does
                                                    // not send it back.
                                                    WriteLock();
                                                    OwnerModified = false;
                                                    WriteUnlock();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (reader.Name == ("D:status"))
                        {
                            // The status line text is parsed into a numeric code for DecodeError.
                            status = ProtocolUtil.ParseHttpStatusCode(reader.ReadString());
                        }
                        else if (reader.Name == ("LF:errorcode"))
                        {
                            error = ProtocolUtil.DecodeErrorCode(reader.ReadString());
                        }

                        // This check runs after every element of the propstat. While name is still
                        // null, neither error field is touched.
                        if (name == "D:acl")
                        {
                            accessRuleStatus = ProtocolUtil.DecodeError(status, error);
                        }
                        else if (name == "D:current-user-privilege-set")
                        {
                            effectiveRightStatus = ProtocolUtil.DecodeError(status, error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the privilege names inside the first current-user-privilege-set or
        /// user-privilege-set element found from the reader's position and returns their mask
        /// through ParseMask. The reader stops just after that set's end tag, so callers can keep
        /// reading the same response. If no set is found, the method reads to the end of the
        /// document and returns 0.
        /// </summary>
        int EffectiveRightsFromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List<String> rights = new List<String>();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "current-user-privilege-set" || reader.LocalName == "user-privilege-set")
                    {
                        // An empty set returns 0 at once, without reading further.
                        if (reader.IsEmptyElement) return ParseMask(rights.ToArray());

                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (reader.LocalName == "current-user-privilege-set" || reader.LocalName == "user-privilege-set")
                                    return ParseMask(rights.ToArray());
                            }

                            // A privilege name comes from the first element child of D:privilege.
                            // Example: <D:privilege><D:read/></D:privilege> adds the name read.
                            if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "DAV:" && reader.LocalName == "privilege")
                            {
                                while (reader.Read() && reader.NodeType != XmlNodeType.Element) ;
                                // The empty loop above skips whitespace and other non-element
                                // nodes to reach that child element.
                                rights.Add(reader.LocalName);
                            }
                        }
                    }
                }
            }

            return ParseMask(rights.ToArray());
        }

        /// <summary>
        /// Variant for detailed access. Besides the mask, it reads the user-missing-tag,
        /// user-active-filter and user-read-only flags, each true for the text 1 and false for any
        /// other text. It stops at the closing prop element rather than after the privilege set.
        /// </summary>
        int EffectiveRightsFromXml(XmlReader reader, ref bool? missingTag, ref bool? activeFilter, ref bool? readOnly)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            List<String> rights = new List<String>();
            // missingTag and activeFilter restart at null, so an absent element reads as null.
            // readOnly keeps the caller's value when its element is absent.
            missingTag = null;
            activeFilter = null;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "current-user-privilege-set" || reader.LocalName == "user-privilege-set")
                    {
                        if (!reader.IsEmptyElement)
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && 
                                    (reader.LocalName == "current-user-privilege-set" || reader.LocalName == "user-privilege-set"))
                                            break;

                                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "DAV:" && reader.LocalName == "privilege")
                                {
                                    while (reader.Read() && reader.NodeType != XmlNodeType.Element) ;
                                    rights.Add(reader.LocalName);
                                }
                            }
                        }
                    }
                }
                // This check runs on the same node after the set handling, so these flag elements
                // may come before or after the privilege set within prop.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "user-missing-tag")
                {
                    if (reader.ReadString() == "1")
                        missingTag = true;
                    else
                        missingTag = false;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "user-active-filter")
                {
                    if (reader.ReadString() == "1")
                        activeFilter = true;
                    else
                        activeFilter = false;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "user-read-only")
                {
                    if (reader.ReadString() == "1")
                        readOnly = true;
                    else
                        readOnly = false;
                }
                // The end of prop, matched by local name only, ends the scan and leaves the reader
                // there for the caller's status lookup.
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "prop")
                {
                    break;
                }
            }

            return ParseMask(rights.ToArray());
        }

        /// <summary>
        /// ORs together the bits of each name, using the first matching table entry. Unknown names
        /// are skipped, and an empty array gives 0.
        /// </summary>
        internal int ParseMask(string[] rights)
        {
            int mask = 0;
            foreach (String right in rights)
            {
                for (int i = 0; i < RightNameEntries.Length; i++)
                {
                    if (right == RightNameEntries[i].LocalName)
                    {
                        mask |= RightNameEntries[i].Rights;
                        break;
                    }
                }
            }
            return mask;
        }

        /// <summary>
        /// Inverse of ParseMask that returns every table entry sharing at least one bit with the
        /// mask, in table order. Example: mask 0x5 picks the entries for 0x1 and 0x4, and also any
        /// entry such as 0x7, since any overlap counts.
        /// </summary>
        private RightNameEntry[] ToRightName(int mask)
        {
            List<RightNameEntry> entries = new List<RightNameEntry>();
            for (int i = 0; i < RightNameEntries.Length; i++)
            {
                if ((RightNameEntries[i].Rights & mask) != 0)
                {
                    entries.Add(RightNameEntries[i]);
                }
            }
            return entries.ToArray();
        }

        /// <summary>
        /// Adds a rule without the inherited check, merging where it can. It looks up the first
        /// allow rule and the first deny rule that IsSimilarRule accepts. A rule whose own type has
        /// no similar match is appended, while a similar rule of the same type gets the union of
        /// both masks. Example: a stored allow of 0x1 plus a new allow of 0x4 becomes one allow of
        /// 0x5. The base class is updated in every case.
        /// </summary>
        void InternalAddAccessRule(CommonAccessRule rule)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CommonAccessRuleComparer comparer = new CommonAccessRuleComparer(rule);
            CommonAccessRule allowRule = allowRules.Find(comparer.IsSimilarRule);
            CommonAccessRule denyRule = denyRules.Find(comparer.IsSimilarRule);
            if (allowRule == null && denyRule == null)
            {
                if (rule.AccessControlType == AccessControlType.Allow)
                {
                    allowRules.Add(rule);
                }
                else
                {
                    denyRules.Add(rule);
                }
            }
            else if (allowRule == null)
            {
                if (rule.AccessControlType == AccessControlType.Deny)
                {
                    int newmask = rule.RightsMask | denyRule.RightsMask;
                    // The stored rule is rebuilt only when the union adds bits, so adding a right
                    // that is already held leaves the list unchanged.
                    if (newmask != denyRule.RightsMask)
                    {
                        denyRules[denyRules.IndexOf(denyRule)] = MakeNewCommonRule(denyRule, rule.AccountReference, newmask);
                    }
                }
                else
                {
                    // A deny match does not block a new allow rule for the same key; both are
                    // kept, and GetAccessRules orders deny first.
                    allowRules.Add(rule);
                }
            }
            else if (denyRule == null)
            {
                if (rule.AccessControlType == AccessControlType.Allow)
                {
                    int newmask = rule.RightsMask | allowRule.RightsMask;
                    if (newmask != allowRule.RightsMask)
                    {
                        allowRules[allowRules.IndexOf(allowRule)] = MakeNewCommonRule(allowRule, rule.AccountReference, newmask);
                    }
                }
                else
                {
                    denyRules.Add(rule);
                }
            }
            else
            {
                // Both lists have a similar rule here, and only the one whose type matches the new
                // rule is merged.
                if (rule.AccessControlType == AccessControlType.Allow)
                {
                    int newmask = rule.RightsMask | allowRule.RightsMask;
                    if (newmask != allowRule.RightsMask)
                    {
                        allowRules[allowRules.IndexOf(allowRule)] = MakeNewCommonRule(allowRule, rule.AccountReference, newmask);
                    }
                }
                else
                {
                    int newmask = rule.RightsMask | denyRule.RightsMask;
                    if (newmask != denyRule.RightsMask)
                    {
                        denyRules[denyRules.IndexOf(denyRule)] = MakeNewCommonRule(denyRule, rule.AccountReference, newmask);
                    }
                }
            }

            // The base call runs even when no local change was needed.
            base.AddAccessRule(rule);
        }

        /// <summary>
        /// Writes a D:acl element holding only the explicit rules, deny first, since inherited
        /// rules are left to the server. Each ace names its principal, lists its privileges from
        /// ToRightName in the D or LF namespace, and, with inheritance support, carries ace-flags.
        /// A final inherits-rights element follows the aces.
        /// </summary>
        private void WriteAccessRulesToXml(XmlWriter writer, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            writer.WriteStartElement("D", "acl", "DAV:");
            // The LF prefix is declared once on D:acl, so the nested ace-flags and LF privilege
            // elements reuse it.
            writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");

            foreach (AccessRule rule in GetAccessRules(true, false))
            {
                    writer.WriteStartElement("D", "ace", "DAV:");

                    // Each explicit rule must carry an LFSecurityIdentifier identity, or this cast
                    // throws InvalidCastException.
                    LFSecurityIdentifier sid = (LFSecurityIdentifier)rule.LFIdentityReference;
                    writer.WriteStartElement("D", "principal", "DAV:");
                    // The principal href is the repository href, then /sid/, then the SID string,
                    // which is the same form FromXml reads back for the owner.
                    writer.WriteElementString("href", "DAV:",
                      ProtocolUtil.GetRepositoryHref(session) + "/sid/" + sid.Value);
                    writer.WriteEndElement();
                    // The grant or deny wrapper follows the rule type, and the privilege element
                    // sits inside it.
                    writer.WriteStartElement("D", rule.AccessControlType == AccessControlType.Allow ? "grant" : "deny", "DAV:");

                    writer.WriteStartElement("D", "privilege", "DAV:");

                    // A mask with no bits in the table produces an empty privilege element.
                    RightNameEntry[] entries = ToRightName(((CommonAccessRule)rule).RightsMask);
                    for (int j = 0; j < entries.Length; j++)
                    {
                        if (entries[j].IsLfNS)
                        {
                            writer.WriteElementString("LF", entries[j].LocalName, "http://obnevio.com/namespaces/cr/", "");
                        }
                        else
                        {
                            writer.WriteElementString("D", entries[j].LocalName, "DAV:", "");
                        }
                    }

                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    if (supportInheritance)
                    {
                        writer.WriteStartElement("LF", "ace-flags", "http://obnevio.com/namespaces/cr/");

                        // InheritanceFlags.None is written as no-propagate-inherit; the other
                        // flags are each written when their bit is set.
                        if (rule.InheritanceFlags == InheritanceFlags.None)
                        {
                            writer.WriteElementString("LF", "no-propagate-inherit", "http://obnevio.com/namespaces/cr/", "");
                        }
                        if ((rule.InheritanceFlags & InheritanceFlags.ObjectInherit) != 0)
                        {
                            writer.WriteElementString("LF", "object-inherit", "http://obnevio.com/namespaces/cr/", "");

                        }
                        if ((rule.InheritanceFlags & InheritanceFlags.ContainerInherit) != 0)
                        {
                            writer.WriteElementString("LF", "container-inherit", "http://obnevio.com/namespaces/cr/", "");
                        }
                        if ((rule.PropagationFlags & PropagationFlags.InheritOnly) != 0)
                        {
                            writer.WriteElementString("LF", "inherit-only", "http://obnevio.com/namespaces/cr/", "");
                        }
                        if ((rule.PropagationFlags & PropagationFlags.NoPropagateInherit) != 0)
                        {
                            writer.WriteElementString("LF", "no-propagate-inherit", "http://obnevio.com/namespaces/cr/", "");
                        }

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

            }
            if (supportInheritance)
            {
                // Written after all aces: 0 when the rules are protected, 1 otherwise, matching
                // how FromXml reads it.
                writer.WriteElementString("LF", "inherits-rights", "http://obnevio.com/namespaces/cr/", AreAccessRulesProtected ? "0" : "1");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a copy of the rule with a new mask, keeping its flags, type and inherited state.
        /// The identity comes from the rule's account reference, else from acct, else from the
        /// rule's raw identity, so a rule read from the server can take on the caller's account
        /// reference when merged.
        /// </summary>
        private CommonAccessRule MakeNewCommonRule(CommonAccessRule rule, AccountReference acct, int newmask)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            AccessRule newrule = null;
            if (rule.AccountReference != null)
            {
                newrule = this.AccessRuleFactory(rule.AccountReference, newmask, rule.IsInherited, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType);
            }
            else if (acct != null)
            {
                newrule = this.AccessRuleFactory(acct, newmask, rule.IsInherited, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType);
            }
            else
            {
                newrule = this.AccessRuleFactory(rule.LFIdentityReference, newmask, rule.IsInherited, rule.InheritanceFlags, rule.PropagationFlags, rule.AccessControlType);
            }

            CommonAccessRule newCommonRule = (CommonAccessRule)newrule;
            // The factory only takes isInherited, so the Inherited value is copied afterward to
            // keep it on the rebuilt rule.
            newCommonRule.Inherited = rule.Inherited;
            return newCommonRule;
        }

        /// <summary>
        /// Asks the server for one trustee's effective rights on the object at uri with the
        /// XCALCACCESS method. display is sent as T or F in the X-LF-AclDisplayRightsOnly header.
        /// The reply must be a 207 with a body. The mask comes from the first privilege set, and
        /// the next D:status must end with 200 OK or it is turned into an exception.
        /// </summary>
        internal static int GetOtherTrusteeRights(ObnevioObjectSecurity security, HttpUrl uri, AccountReference acctRef, bool display, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {

                request.Method = "XCALCACCESS";
                request.Headers.Add("X-LF-FollowShortcut", "F");
                request.Headers.Add("X-LF-AclDisplayRightsOnly", display ? "T" : "F");
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");

                // Obnevio users and groups are named by account name. Every other trustee is sent
                // by SID.
                if (acctRef.TrusteeType == TrusteeType.ObnevioGroup || acctRef.TrusteeType == TrusteeType.ObnevioUser)
                {
                    request.Headers.Add("X-LF-Trustee", acctRef.AccountName);
                }
                else
                {
                    request.Headers.Add("X-LF-Trustee", acctRef.LFToSecurityIdentifier().Value);
                }

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    // 207 Multi-Status is the only code accepted; any other code becomes an
                    // exception from DecodeError.
                    if (response.StatusCode != (System.Net.HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(response);

                    // A reply that declares a length of 0 is rejected before parsing.
                    if (response.ContentLength == 0)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // The response body is in WebDAV response format, with a collection of <d:response> elements (in our single request only <d:href> is useful)
                    //    1. Inner element <d:propstat> gives the hrefference and status report of this request
                    //    2. Inner element <d:status> gives the final status report
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    int rights = security.EffectiveRightsFromXml(reader);

                    // A reply with no D:status after the privilege set is accepted as it is.
                    if (reader.ReadToFollowing("status", "DAV:"))
                    {
                        String s = reader.ReadString();
                        if (!s.EndsWith(" 200 OK"))
                            throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(s));
                    }

                    reader.Close();

                    return rights;
                }
            }
        }

        /// <summary>
        /// Runs the SID batch for the accounts and maps each returned SID back to the account it
        /// came from. A null account throws ArgumentException before any request is made. With no
        /// accounts, the loop breaks at the first target, so the result is empty.
        /// </summary>
        internal static Dictionary<int, Dictionary<AccountReference, int>> BatchGetOtherTrusteeRights(
            ObnevioObjectSecurity security,
            HttpUrl uri,
            IEnumerable<int> targetIds,
            IEnumerable<AccountReference> userRefs,
            bool display,
            ISession session)
        {
            var returnResults = new Dictionary<int, Dictionary<AccountReference, int>>();
            var nameToSid = new List<LFSecurityIdentifier>();
            foreach(AccountReference acctRef in userRefs)
            {
                if(acctRef == null)
                {
                    throw new ArgumentException("The AccountReference collection contains a null reference.", nameof(userRefs));
                }
                nameToSid.Add(acctRef.LFToSecurityIdentifier());
            }

            Dictionary<int, Dictionary<LFSecurityIdentifier, int>> results = BatchGetOtherTrusteeRights(security, uri, targetIds, nameToSid, display, session);

            // userRefs is enumerated several times, so it must yield the same accounts each time.
            int accountCount = userRefs.Count();

            foreach (KeyValuePair<int, Dictionary<LFSecurityIdentifier, int>> result in results)
            {
                var resultByAccount = new Dictionary<AccountReference, int>();

                // The search is circular: it starts where the last match stopped and wraps with
                // Reset, trying at most accountCount accounts per SID. When the server returns
                // SIDs in request order, each one matches on the first try.
                var iter = userRefs.GetEnumerator();

                if (!iter.MoveNext()) // No user accounts provided, Return empty dictionary of account to rights
                {
                    break;
                }

                foreach (KeyValuePair<LFSecurityIdentifier, int> otherTrusteeRight in result.Value)
                {
                    for (int i = 0; i < accountCount; i++)
                    {
                        // An account is added only when its converted SID equals a returned key. A
                        // returned SID that matches no account adds nothing.
                        if (iter.Current.LFToSecurityIdentifier() == otherTrusteeRight.Key)
                        {
                            resultByAccount.Add(iter.Current, otherTrusteeRight.Value);
                            break;
                        }
                        if (!iter.MoveNext())
                        {
                            iter.Reset();
                            iter.MoveNext();
                        }
                    }
                }
                // Each target number from the reply gets its own account map.
                returnResults.Add(result.Key, resultByAccount);
            }
            return returnResults;
        }

        /// <summary>
        /// Core batch query. A single trustee goes in the X-LF-Trustee header. More than one
        /// trustee, or more than one target, is sent as an LF:aclreport body, and the URI gets
        /// multitrustee=1 or multitarget=1 to match. With one SID and one target there is no body,
        /// and the object at uri is the target. The reply has one D:response per target, keyed by
        /// the number that ends its href.
        /// </summary>
        internal static Dictionary<int, Dictionary<LFSecurityIdentifier, int>> BatchGetOtherTrusteeRights(
            ObnevioObjectSecurity security,
            HttpUrl uri,
            IEnumerable<int> targetIds,
            IEnumerable<LFSecurityIdentifier> sids,
            bool display,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var returnResults = new Dictionary<int, Dictionary<LFSecurityIdentifier, int>>();

            int rights = 0; // Initializing with undefined

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "XCALCACCESS";
                request.Headers.Add("X-LF-FollowShortcut", "F");
                request.Headers.Add("X-LF-AclDisplayRightsOnly", display ? "T" : "F");
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");

                // Both sequences are enumerated more than once, through Count, First and foreach,
                // so they must give the same items each time.
                int sidsCount = sids.Count();
                int targetIdsCount = targetIds.Count();

                // A single SID with several targets uses both the header and a body that holds
                // only the target list.
                if (sidsCount == 1)
                {
                    request.Headers.Add("X-LF-Trustee", sids.First().Value);
                }
                if (sidsCount > 1 || targetIdsCount > 1)
                {
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter xmlWriterRequest = XmlWriter.Create(request.GetRequestStream());

                    // build the body of the request with the XML format below
                    // <LF:aclreport xmlns:LF="http://obnevio.com/namespaces/cr/">
                    //  <LF:trusteelist>
                    //    <LF:sid>sid1</LF:sid>
                    //    <LF:sid>sid2</LF:sid>
                    //  </LF:trusteelist>
                    //  <LF:targetlist>
                    //    <LF:id>10</LF:id>
                    //    <LF:id>100</LF:id>
                    //    <LF:id>1000</LF:id>
                    //  </LF:targetlist>
                    //</LF:aclreport>
                    xmlWriterRequest.WriteStartElement("LF", "aclreport", "http://obnevio.com/namespaces/cr/");
                    if (sidsCount > 1)
                    {
                        // The query is added to uri itself, and request.RequestUri is rebuilt from
                        // uri after the body is written, so the parameters reach the request.
                        uri.InsertQuery("multitrustee", "1");
                        xmlWriterRequest.WriteStartElement("LF", "trusteelist", "http://obnevio.com/namespaces/cr/");
                        foreach (LFSecurityIdentifier sid in sids)
                        {
                            if (sid == null)
                            {
                                // A null SID in a multi-trustee list stops the request with
                                // ArgumentException while the body is being written.
                                throw new ArgumentException("The SecurityIdentifier collection contains a null reference.", nameof(sids));
                            }
                            xmlWriterRequest.WriteElementString("sid", "http://obnevio.com/namespaces/cr/", sid.Value);
                        }
                        xmlWriterRequest.WriteEndElement();
                    }
                    if (targetIdsCount > 1)
                    {
                        uri.InsertQuery("multitarget", "1");
                        xmlWriterRequest.WriteStartElement("LF", "targetlist", "http://obnevio.com/namespaces/cr/");
                        foreach (int targetId in targetIds)
                        {
                            xmlWriterRequest.WriteElementString("id", "http://obnevio.com/namespaces/cr/", Convert.ToString(targetId));
                        }
                        xmlWriterRequest.WriteEndElement();
                    }
                    // Every request body ends with nameduserstatus set to 0.
                    xmlWriterRequest.WriteElementString("nameduserstatus", "http://obnevio.com/namespaces/cr/", "0");
                    xmlWriterRequest.WriteEndElement();
                    // Closing the writer flushes the body into the request stream before the
                    // request is sent.
                    xmlWriterRequest.Close();
                }

                // Setting the multi trustee flag/target in the URI
                request.RequestUri = uri.ToUrl();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != (System.Net.HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(response);

                    if (response.ContentLength == 0)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // The response body is in WebDAV response format, with a collection of <d:response> elements (in our single request only <d:href> is useful)
                    //    1. Inner element <d:propstat> gives the hrefference and status report of this request
                    //    2. Inner element <d:status> gives the final status report
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    // This while is for iterating over each element (href element denotes the entry path for the generated ACE(s))
                    // of the multiStatus response body
                    while (reader.ReadToFollowing("href", "DAV:"))
                    {
                        int target = 0;
                        // The href is split on slash and equals sign, and the last piece names the
                        // target. Example: an href ending in /1000 gives 1000, and one ending in
                        // default gives 0. A last piece that is neither a number nor default makes
                        // Int32.Parse throw FormatException.
                        string[] tokens = reader.ReadString().Split('/', '=');
                        if (tokens[tokens.Length - 1] == "default")
                        {
                            target = 0;
                        }
                        else
                        {
                            // This handles the case where entry id was provided
                            target = Int32.Parse(tokens[tokens.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
                        }

                        Dictionary<LFSecurityIdentifier, int> resultMap = new Dictionary<LFSecurityIdentifier, int>();

                        // With one SID the reply has no per-SID elements, so the mask is read
                        // directly, then the status is checked, and the result is keyed by that
                        // SID.
                        if (sidsCount == 1)
                        {
                            rights = security.EffectiveRightsFromXml(reader);

                            if (reader.ReadToFollowing("status", "DAV:"))
                            {
                                String status = reader.ReadString();
                                if (!status.EndsWith(" 200 OK"))
                                    throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(status));
                            }

                            resultMap.Add(sids.First(), rights);
                        }
                        else
                        {
                            // With several SIDs, each LF:sid element in the response is followed
                            // by a privilege set that EffectiveRightsFromXml reads. The loop ends
                            // at the closing D:response, and any D:status not ending in 200 OK
                            // aborts the whole batch.
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "response" && reader.NamespaceURI == "DAV:")
                                {
                                    break;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "status" && reader.NamespaceURI == "DAV:")
                                {
                                    String status = reader.ReadString();
                                    if (!status.EndsWith(" 200 OK"))
                                        throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(status));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sid" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                {
                                    string sid = reader.ReadString();
                                    rights = security.EffectiveRightsFromXml(reader);

                                    // The key is a new identifier made from the SID text in the
                                    // reply, not the caller's instance.
                                    resultMap.Add(new LFSecurityIdentifier(sid), rights);
                                }
                            }
                        }

                        // Two responses with the same target number make Dictionary.Add throw
                        // ArgumentException.
                        returnResults.Add(target, resultMap);
                    }
                    reader.Close();
                    return returnResults;
                }
            }
        }

        /// <summary>
        /// Same protocol as the LFSecurityIdentifier overload, but for framework SecurityIdentifier
        /// values. Result keys are SecurityIdentifier objects built from the reply.
        /// </summary>
        internal static Dictionary<int, Dictionary<SecurityIdentifier, int>> BatchGetOtherTrusteeRights(
            ObnevioObjectSecurity security,
            HttpUrl uri,
            IEnumerable<int> targetIds,
            IEnumerable<SecurityIdentifier> sids,
            bool display,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var returnResults = new Dictionary<int, Dictionary<SecurityIdentifier, int>>();

            int rights = 0; // Initializing with undefined

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "XCALCACCESS";
                request.Headers.Add("X-LF-FollowShortcut", "F");
                request.Headers.Add("X-LF-AclDisplayRightsOnly", display ? "T" : "F");
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");

                int sidsCount = sids.Count();
                int targetIdsCount = targetIds.Count();

                // A single SID goes in the header; the body is built only for several SIDs or
                // several targets.
                if (sidsCount == 1)
                {
                    request.Headers.Add("X-LF-Trustee", sids.First().Value);
                }
                if (sidsCount > 1 || targetIdsCount > 1)
                {
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter xmlWriterRequest = XmlWriter.Create(request.GetRequestStream());

                    // build the body of the request with the XML format below
                    // <LF:aclreport xmlns:LF="http://obnevio.com/namespaces/cr/">
                    //  <LF:trusteelist>
                    //    <LF:sid>sid1</LF:sid>
                    //    <LF:sid>sid2</LF:sid>
                    //  </LF:trusteelist>
                    //  <LF:targetlist>
                    //    <LF:id>10</LF:id>
                    //    <LF:id>100</LF:id>
                    //    <LF:id>1000</LF:id>
                    //  </LF:targetlist>
                    //</LF:aclreport>
                    xmlWriterRequest.WriteStartElement("LF", "aclreport", "http://obnevio.com/namespaces/cr/");
                    if (sidsCount > 1)
                    {
                        uri.InsertQuery("multitrustee", "1");
                        xmlWriterRequest.WriteStartElement("LF", "trusteelist", "http://obnevio.com/namespaces/cr/");
                        foreach (SecurityIdentifier sid in sids)
                        {
                            if (sid == null)
                            {
                                throw new ArgumentException("The SecurityIdentifier collection contains a null reference.", nameof(sids));
                            }
                            xmlWriterRequest.WriteElementString("sid", "http://obnevio.com/namespaces/cr/", sid.Value);
                        }
                        xmlWriterRequest.WriteEndElement();
                    }
                    if (targetIdsCount > 1)
                    {
                        uri.InsertQuery("multitarget", "1");
                        xmlWriterRequest.WriteStartElement("LF", "targetlist", "http://obnevio.com/namespaces/cr/");
                        foreach (int targetId in targetIds)
                        {
                            xmlWriterRequest.WriteElementString("id", "http://obnevio.com/namespaces/cr/", Convert.ToString(targetId));
                        }
                        xmlWriterRequest.WriteEndElement();
                    }
                    xmlWriterRequest.WriteElementString("nameduserstatus", "http://obnevio.com/namespaces/cr/", "0");
                    xmlWriterRequest.WriteEndElement();
                    xmlWriterRequest.Close();
                }

                // Setting the multi trustee flag/target in the URI
                request.RequestUri = uri.ToUrl();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != (System.Net.HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(response);

                    if (response.ContentLength == 0)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // The response body is in WebDAV response format, with a collection of <d:response> elements (in our single request only <d:href> is useful)
                    //    1. Inner element <d:propstat> gives the hrefference and status report of this request
                    //    2. Inner element <d:status> gives the final status report
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    // This while is for iterating over each element (href element denotes the entry path for the generated ACE(s))
                    // of the multiStatus response body
                    while (reader.ReadToFollowing("href", "DAV:"))
                    {
                        int target = 0;
                        // The target is taken from the href in the same way as in the other
                        // overload, with default mapped to 0.
                        string[] tokens = reader.ReadString().Split('/', '=');
                        if (tokens[tokens.Length - 1] == "default")
                        {
                            target = 0;
                        }
                        else
                        {
                            // This handles the case where entry id was provided
                            target = Int32.Parse(tokens[tokens.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
                        }

                        Dictionary<SecurityIdentifier, int> resultMap = new Dictionary<SecurityIdentifier, int>();

                        // A single SID is read without LF:sid markers and keyed by the caller's
                        // instance.
                        if (sidsCount == 1)
                        {
                            rights = security.EffectiveRightsFromXml(reader);

                            if (reader.ReadToFollowing("status", "DAV:"))
                            {
                                String status = reader.ReadString();
                                if (!status.EndsWith(" 200 OK"))
                                    throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(status));
                            }

                            resultMap.Add(sids.First(), rights);
                        }
                        else
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "response" && reader.NamespaceURI == "DAV:")
                                {
                                    break;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "status" && reader.NamespaceURI == "DAV:")
                                {
                                    String status = reader.ReadString();
                                    if (!status.EndsWith(" 200 OK"))
                                        throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(status));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sid" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                {
                                    string sid = reader.ReadString();
                                    rights = security.EffectiveRightsFromXml(reader);

                                    // The SecurityIdentifier constructor parses the SID string
                                    // from the reply and throws if the text is not a valid SID.
                                    resultMap.Add(new SecurityIdentifier(sid), rights);
                                }
                            }
                        }

                        returnResults.Add(target, resultMap);
                    }
                    reader.Close();
                    return returnResults;
                }
            }
        }

        /// <summary>
        /// Detailed single-trustee query. It works like GetOtherTrusteeRights but adds
        /// detailedaccess=1 to the URI, and it returns the missing-tag, active-filter and read-only
        /// flags together with the mask. Two D:status elements after the prop are each checked for
        /// 200 OK.
        /// </summary>
        internal static DetailedEffectiveAccess GetOtherTrusteeRightsEx(ObnevioObjectSecurity security, HttpUrl uri, AccountReference acctRef, bool display, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int rights = 0;
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {

                request.Method = "XCALCACCESS";
                request.Headers.Add("X-LF-FollowShortcut", "F");
                request.Headers.Add("X-LF-AclDisplayRightsOnly", display ? "T" : "F");
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");

                if (acctRef.TrusteeType == TrusteeType.ObnevioGroup || acctRef.TrusteeType == TrusteeType.ObnevioUser)
                {
                    request.Headers.Add("X-LF-Trustee", acctRef.AccountName);
                }
                else
                {
                    request.Headers.Add("X-LF-Trustee", acctRef.LFToSecurityIdentifier().Value);
                }

                //Specify detailed access
                uri.InsertQuery("detailedaccess", "1");
                // The request was created before detailedaccess was added, so its URI is rebuilt
                // from the changed uri.
                request.RequestUri = uri.ToUrl();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != (System.Net.HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(response);

                    if (response.ContentLength == 0)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // The response body is in WebDAV response format, with a collection of <d:response> elements (in our single request only <d:href> is useful)
                    //    1. Inner element <d:propstat> gives the hrefference and status report of this request
                    //    2. Inner element <d:status> gives the final status report
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    // A flag stays null when the server sent no element for it.
                    bool? missingTag = null, activeFilter = null, readOnly = null;

                    rights = security.EffectiveRightsFromXml(reader, ref missingTag, ref activeFilter, ref readOnly);

                    if (reader.ReadToFollowing("status", "DAV:"))
                    {
                        String s = reader.ReadString();
                        if (!s.EndsWith(" 200 OK"))
                            throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(s));
                    }

                    // The second status is checked too; when it is absent, ReadToFollowing returns
                    // false and the check is skipped.
                    if (reader.ReadToFollowing("status", "DAV:"))
                    {
                        String s = reader.ReadString();
                        if (!s.EndsWith(" 200 OK"))
                            throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(s));
                    }

                    reader.Close();

                    // The int mask is cast directly to EntryRights, so the table bits are read as
                    // that enum's values.
                    return new DetailedEffectiveAccess { Rights = (EntryRights)rights, MissingTags = missingTag, ActiveFolderFilter = activeFilter, ReadOnly = readOnly };
                }
            }
        }

        /// <summary>
        /// Detailed counterpart of the account batch. It maps each returned SID to its account with
        /// the same circular enumerator search and breaks with an empty result when no accounts are
        /// given.
        /// </summary>
        internal static Dictionary<int, Dictionary<AccountReference, DetailedEffectiveAccess>> BatchGetOtherTrusteeRightsEx(
            ObnevioObjectSecurity security,
            HttpUrl uri,
            IEnumerable<int> targetIds,
            IEnumerable<AccountReference> userRefs,
            bool display,
            ISession session)
        {
            var returnResults = new Dictionary<int, Dictionary<AccountReference, DetailedEffectiveAccess>>();
            var nameToSid = new List<LFSecurityIdentifier>();
            foreach (AccountReference acctRef in userRefs)
            {
                nameToSid.Add(acctRef.LFToSecurityIdentifier());
            }

            Dictionary<int, Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>> results =
                BatchGetOtherTrusteeRightsEx(security, uri, targetIds, nameToSid, display, session);

            int accountCount = userRefs.Count();

            foreach (KeyValuePair<int, Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>> result in results)
            {
                var resultByAccount = new Dictionary<AccountReference, DetailedEffectiveAccess>();

                var iter = userRefs.GetEnumerator();

                // With no accounts, the break leaves returnResults empty even when the server
                // returned targets.
                if (!iter.MoveNext()) // No user accounts provided, Return empty dictionary of account to rights
                {
                    break;
                }

                foreach (KeyValuePair<LFSecurityIdentifier, DetailedEffectiveAccess> otherTrusteeRight in result.Value)
                {
                    for (int i = 0; i < accountCount; i++)
                    {
                        if (iter.Current.LFToSecurityIdentifier() == otherTrusteeRight.Key)
                        {
                            resultByAccount.Add(iter.Current, otherTrusteeRight.Value);
                            break;
                        }
                        if (!iter.MoveNext())
                        {
                            iter.Reset();
                            iter.MoveNext();
                        }
                    }
                }
                returnResults.Add(result.Key, resultByAccount);
            }
            return returnResults;
        }

        /// <summary>
        /// Detailed batch query. It adds detailedaccess=1 to uri before any multitrustee or
        /// multitarget parameters, and builds a DetailedEffectiveAccess for each SID from the
        /// extended parser.
        /// </summary>
        internal static Dictionary<int, Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>> BatchGetOtherTrusteeRightsEx(
            ObnevioObjectSecurity security,
            HttpUrl uri,
            IEnumerable<int> targetIds,
            IEnumerable<LFSecurityIdentifier> sids,
            bool display,
            ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var returnResults = new Dictionary<int, Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>>();

            int rights = 0; // Initializing with undefined

            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "XCALCACCESS";
                request.Headers.Add("X-LF-FollowShortcut", "F");
                request.Headers.Add("X-LF-AclDisplayRightsOnly", display ? "T" : "F");
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");

                int sidsCount = sids.Count();
                int targetIdsCount = targetIds.Count();

                if (sidsCount == 1)
                {
                    request.Headers.Add("X-LF-Trustee", sids.First().Value);
                }

                //Specify detailed access
                uri.InsertQuery("detailedaccess", "1");

                if (sidsCount > 1 || targetIdsCount > 1)
                {
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    XmlWriter xmlWriterRequest = XmlWriter.Create(request.GetRequestStream());

                    // build the body of the request with the XML format below
                    // <LF:aclreport xmlns:LF="http://obnevio.com/namespaces/cr/">
                    //  <LF:trusteelist>
                    //    <LF:sid>sid1</LF:sid>
                    //    <LF:sid>sid2</LF:sid>
                    //  </LF:trusteelist>
                    //  <LF:targetlist>
                    //    <LF:id>10</LF:id>
                    //    <LF:id>100</LF:id>
                    //    <LF:id>1000</LF:id>
                    //  </LF:targetlist>
                    //</LF:aclreport>
                    xmlWriterRequest.WriteStartElement("LF", "aclreport", "http://obnevio.com/namespaces/cr/");
                    if (sidsCount > 1)
                    {
                        uri.InsertQuery("multitrustee", "1");
                        xmlWriterRequest.WriteStartElement("LF", "trusteelist", "http://obnevio.com/namespaces/cr/");
                        foreach (LFSecurityIdentifier sid in sids)
                        {
                            xmlWriterRequest.WriteElementString("sid", "http://obnevio.com/namespaces/cr/", sid.Value);
                        }
                        xmlWriterRequest.WriteEndElement();
                    }
                    if (targetIdsCount > 1)
                    {
                        uri.InsertQuery("multitarget", "1");
                        xmlWriterRequest.WriteStartElement("LF", "targetlist", "http://obnevio.com/namespaces/cr/");
                        foreach (int targetId in targetIds)
                        {
                            xmlWriterRequest.WriteElementString("id", "http://obnevio.com/namespaces/cr/", Convert.ToString(targetId));
                        }
                        xmlWriterRequest.WriteEndElement();
                    }
                    xmlWriterRequest.WriteElementString("nameduserstatus", "http://obnevio.com/namespaces/cr/", "0");
                    xmlWriterRequest.WriteEndElement();
                    xmlWriterRequest.Close();
                }

                // Setting the multi trustee flag/target in the URI
                request.RequestUri = uri.ToUrl();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != (System.Net.HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(response);

                    if (response.ContentLength == 0)
                        throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);

                    // The response body is in WebDAV response format, with a collection of <d:response> elements (in our single request only <d:href> is useful)
                    //    1. Inner element <d:propstat> gives the hrefference and status report of this request
                    //    2. Inner element <d:status> gives the final status report
                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                    // This while is for iterating over each element (href element denotes the entry path for the generated ACE(s))
                    // of the multiStatus response body
                    while (reader.ReadToFollowing("href", "DAV:"))
                    {
                        int target = 0;
                        string[] tokens = reader.ReadString().Split('/', '=');
                        if (tokens[tokens.Length - 1] == "default")
                        {
                            target = 0;
                        }
                        else
                        {
                            // This handles the case where entry id was provided
                            target = Int32.Parse(tokens[tokens.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
                        }

                        Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess> resultMap = new Dictionary<LFSecurityIdentifier, DetailedEffectiveAccess>();

                        if (sidsCount == 1)
                        {
                            // The flags start fresh for each target, so values from one response
                            // don't carry over into the next.
                            bool? missingTag = null, activeFilter = null, readOnly = null;
                            rights = security.EffectiveRightsFromXml(reader, ref missingTag, ref activeFilter, ref readOnly);

                            if (reader.ReadToFollowing("status", "DAV:"))
                            {
                                String status = reader.ReadString();
                                if (!status.EndsWith(" 200 OK"))
                                    throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(status));
                            }

                            // A single SID is keyed by the caller's instance, with its mask cast
                            // to EntryRights.
                            resultMap.Add(sids.First(), new DetailedEffectiveAccess { Rights = (EntryRights)rights, MissingTags = missingTag, ActiveFolderFilter = activeFilter, ReadOnly = readOnly });
                        }
                        else
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "response" && reader.NamespaceURI == "DAV:")
                                {
                                    break;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "status" && reader.NamespaceURI == "DAV:")
                                {
                                    String status = reader.ReadString();
                                    if (!status.EndsWith(" 200 OK"))
                                        throw ProtocolUtil.DecodeError(ProtocolUtil.DecodeStatus(status));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sid" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
                                {
                                    string sid = reader.ReadString();
                                    // The flags start fresh for each SID within the response, for
                                    // the same reason.
                                    bool? missingTag = null, activeFilter = null, readOnly = null;
                                    rights = security.EffectiveRightsFromXml(reader, ref missingTag, ref activeFilter, ref readOnly);

                                    resultMap.Add(new LFSecurityIdentifier(sid), new DetailedEffectiveAccess { Rights = (EntryRights)rights, MissingTags = missingTag, ActiveFolderFilter = activeFilter, ReadOnly = readOnly });
                                }
                            }
                        }

                        returnResults.Add(target, resultMap);
                    }
                    reader.Close();
                    return returnResults;
                }
            }
        }

        /// <summary>
        /// Saves without a lock token, so no If header is sent.
        /// </summary>
        internal static void SaveSecurityToServer(ObnevioObjectSecurity security, HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            SaveSecurityToServer(security, uri, null, session);
        }

        /// <summary>
        /// Two-step save. First an ACL request carries the explicit rules from
        /// WriteAccessRulesToXml and must return 200. Then, under the read lock, a PROPPATCH sets
        /// DAV:owner when OwnerModified is set and the object is not deleted. A failure in the ACL
        /// step throws before the owner step is reached.
        /// </summary>
        internal static void SaveSecurityToServer(ObnevioObjectSecurity security, HttpUrl uri, string lockToken, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                // Set the read-write time-out on this request to 15 minutes.
                request.ReadWriteTimeout = TimeSpan.FromMinutes(15.0);

                request.Method = "ACL";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");

                // A non-empty lock token goes in the If header in its untagged form; a null or
                // empty token sends no header.
                if (!string.IsNullOrEmpty(lockToken))
                    request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                security.WriteAccessRulesToXml(writer, session);
                // Closing the writer flushes the ACL body into the request stream, so it must come
                // before SendRequest.
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                        throw ProtocolUtil.DecodeError(response);
                }
            }

            // The read lock covers both the OwnerModified check and the owner read, and the
            // finally block releases it even when the PROPPATCH throws.
            security.ReadLock();
            try
            {
            if (security.OwnerModified && !security.DeletedObject)
            {
                using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
                {
                    request.Method = "PROPPATCH";
                    request.ContentType = "application/xml; charset=\"utf-8\"";
                    if (!string.IsNullOrEmpty(lockToken))
                        request.Headers.Add("If", ProtocolUtil.GetUntaggedIfToken(lockToken));

                    XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                    writer.WriteStartElement("D", "propertyupdate", "DAV:");
                    writer.WriteStartElement("set", "DAV:");
                    writer.WriteStartElement("prop", "DAV:");
                    // GetOwner is asked for an LFSecurityIdentifier, so the value written is the
                    // SID string in the same href form used for ace principals.
                    LFSecurityIdentifier owner = (LFSecurityIdentifier)security.GetOwner(typeof(LFSecurityIdentifier));

                    writer.WriteStartElement("owner", "DAV:");
                    // A null owner writes an empty owner element.
                    if (owner != null)
                    {
                        writer.WriteElementString("href", "DAV:",
                          ProtocolUtil.GetRepositoryHref(session) + "/sid/" + owner.Value);
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Close();

                    using (HttpResponse response = SessionHelper.SendRequest(session, request))
                    {
                        // The PROPPATCH must return 207, and CheckMultiStatusError then inspects
                        // the per-property results in the body.
                        if (response.StatusCode != (System.Net.HttpStatusCode)207)
                            throw ProtocolUtil.DecodeError(response);

                        ProtocolUtil.CheckMultiStatusError(response);
                    }
                }
            }
            }
            finally
            {
                security.ReadUnlock();
            }
        }

        /// <summary>
        /// Reads the sections selected by includeSections with a PROPFIND and passes the 207 reply
        /// to FromXml; any other code throws. An includeSections with none of the three flags sends
        /// an empty prop element.
        /// </summary>
        internal static void GetSecurityFromServer(ObnevioObjectSecurity security, HttpUrl uri, LFRightsSections includeSections, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
            {
                request.Method = "PROPFIND";
                request.ContentType = "application/xml; charset=\"utf-8\"";
                if (security.DeletedObject)
                    request.Headers.Add("X-LF-DeletedObject", "T");
                request.Headers.Add("X-LF-FollowShortcut", "F");
                // Depth 0 limits the reply to the object itself, without its children.
                request.Headers.Add("Depth", "0");

                XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
                writer.WriteStartElement("D", "propfind", "DAV:");
                writer.WriteStartElement("prop", "DAV:");

                if ((includeSections & LFRightsSections.Owner) != 0)
                {
                    writer.WriteElementString("owner", "DAV:", "");
                }

                // Access requests the ACL together with the current user's rights.
                // CurrentUserRights without Access requests the rights alone.
                if ((includeSections & LFRightsSections.Access) != 0)
                {
                    writer.WriteElementString("acl", "DAV:", "");
                    writer.WriteElementString("D", "current-user-privilege-set", "DAV:", "");
                }
                else if ((includeSections & LFRightsSections.CurrentUserRights) != 0)
                {
                    writer.WriteElementString("D", "current-user-privilege-set", "DAV:", "");
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();

                using (HttpResponse response = SessionHelper.SendRequest(session, request))
                {
                    if (response.StatusCode != (System.Net.HttpStatusCode)207)
                        throw ProtocolUtil.DecodeError(response);

                    XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                    // FromXml records section errors instead of throwing, so a failed ACL or
                    // rights section surfaces only when GetAccessRules or EffectiveRightsMask is
                    // read.
                    security.FromXml(reader, session);
                    reader.Close();
                }

            }

        }
    }
}
