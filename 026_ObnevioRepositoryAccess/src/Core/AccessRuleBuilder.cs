using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Xml;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Collects one WebDAV "ace" element of an ACL, node by node, into the parts of an access
    /// rule: the principal ("principal/href" ending in "/sid/{SID}"), grant or deny, the privilege
    /// names, the LF "ace-flags" (object-inherit, container-inherit, inherit-only,
    /// no-propagate-inherit) and "inherited" (with the href of the entry it comes from). It is the
    /// reading side of the ACL that <see cref="ObnevioObjectSecurity"/> writes.
    /// </summary>
    internal sealed class CommonAccessRuleBuilder
    {
        private readonly List<string> rights = new List<string>();
        private string context;
        private bool inPrivilege;

        /// <summary>Starts a rule; the reader is on the "ace" start element.</summary>
        internal CommonAccessRuleBuilder(XmlReader reader)
        {
            AccessType = AccessControlType.Allow;
        }

        public AccountReference Account { get; private set; }

        public LFSecurityIdentifier Sid { get; private set; }

        public string[] Rights
        {
            get { return rights.ToArray(); }
        }

        public AccessControlType AccessType { get; private set; }

        public bool IsInherited { get; private set; }

        public string InheritedFrom { get; private set; }

        public InheritanceFlags InheritanceFlags { get; private set; }

        public PropagationFlags PropagationFlags { get; private set; }

        /// <summary>Takes in the node the reader is on (a node inside the "ace" element).</summary>
        internal void FromXml(XmlReader reader, ISession session)
        {
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (reader.LocalName == "privilege" && reader.NamespaceURI == WebDav.NsDAV)
                    inPrivilege = false;
                else if (reader.LocalName == context)
                    context = null;
                return;
            }
            if (reader.NodeType != XmlNodeType.Element)
                return;
            string name = reader.LocalName;
            bool dav = reader.NamespaceURI == WebDav.NsDAV;
            if (inPrivilege)
            {
                rights.Add(name);
                return;
            }
            if (dav && name == "privilege")
            {
                inPrivilege = !reader.IsEmptyElement;
                return;
            }
            if (dav && (name == "grant" || name == "deny"))
            {
                AccessType = name == "grant" ? AccessControlType.Allow : AccessControlType.Deny;
                return;
            }
            if (dav && (name == "principal" || name == "inherited"))
            {
                if (name == "inherited")
                    IsInherited = true;
                if (!reader.IsEmptyElement)
                    context = name;
                return;
            }
            if (dav && name == "href")
            {
                string href = reader.ReadString();
                if (context == "principal")
                {
                    int at = href.LastIndexOf("/sid/", StringComparison.Ordinal);
                    Sid = new LFSecurityIdentifier(at >= 0 ? href.Substring(at + 5) : href);
                    Account = new AccountReference(Sid, session);
                }
                else if (context == "inherited")
                {
                    InheritedFrom = ProtocolUtil.UnescapeDataString(href);
                }
                return;
            }
            if (!dav && reader.NamespaceURI == ProtocolUtil.NAMESPACE_CR)
            {
                switch (name)
                {
                    case "object-inherit":
                        InheritanceFlags |= InheritanceFlags.ObjectInherit;
                        break;
                    case "container-inherit":
                        InheritanceFlags |= InheritanceFlags.ContainerInherit;
                        break;
                    case "inherit-only":
                        PropagationFlags |= PropagationFlags.InheritOnly;
                        break;
                    case "no-propagate-inherit":
                        if (InheritanceFlags != InheritanceFlags.None)
                            PropagationFlags |= PropagationFlags.NoPropagateInherit;
                        break;
                    case "inherited":
                        IsInherited = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Collects the privilege names of a WebDAV privilege set ("privilege" elements), node by node.
    /// </summary>
    internal sealed class AccessRightCollection
    {
        private readonly List<string> rights = new List<string>();
        private bool inPrivilege;

        /// <summary>Starts a set; the reader is on its start element.</summary>
        internal AccessRightCollection(XmlReader reader)
        {
        }

        public string[] Rights
        {
            get { return rights.ToArray(); }
        }

        internal void FromXml(XmlReader reader)
        {
            if (reader.NamespaceURI == WebDav.NsDAV && reader.LocalName == "privilege")
            {
                inPrivilege = reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
                return;
            }
            if (inPrivilege && reader.NodeType == XmlNodeType.Element)
                rights.Add(reader.LocalName);
        }
    }
}
