/*
 * Fills an access-token result object from an XML reader. After the internal constructor creates
 * an empty instance, FromXml walks the reader node by node and switches on the local names of
 * elements in the cr namespace. Scalar elements are read as text and cast to flag enums, booleans
 * or identifiers. Each list element is read by its own inner loop, which consumes its children up
 * to the matching end tag. The walk stops at the closing accesstokeninfo element or at the end of
 * input, and properties whose elements never appear keep their defaults: null lists, zero masks
 * and false.
 */
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// This class is returned results when the ClientSession.GetEffectiveAccessTokenInfo method is called.
    /// </summary>
    public class EffectiveAccessTokenInfo
    {
        /// <summary>
        /// Every element's namespace is compared with this exact string, and elements in any other
        /// namespace are skipped.
        /// </summary>
        private const string CrNamespace = "http://obnevio.com/namespaces/cr/";

        /// <summary>
        /// Properties stay at their defaults until FromXml fills them.
        /// </summary>
        internal EffectiveAccessTokenInfo()
        {
        }

        /// <summary>
        /// The Security Identifier used to check security.
        /// </summary>
        public LFSecurityIdentifier Sid { get; private set; }

        /// <summary>
        /// List of administrative rights available to Sid
        /// </summary>
        public FeatureRights FeatureRights { get; private set; }

        /// <summary>
        /// List of any rights granted to a user or group
        /// </summary>
        public Privileges Privileges { get; private set; }

        /// <summary>
        /// List of Tags visible to Sid
        /// </summary>
        public List<AssignedTag> Tags { get; private set; }

        /// <summary>
        /// The Object's auditable success events as requested for Sid.Filter the auditable events using the AuditClasses enum.
        /// </summary>
        public AuditClasses SuccessAuditMasks { get; private set; }

        /// <summary>
        /// The Object's auditable failure events as requested for Sid.Filter the auditable events using the AuditClasses enum.
        /// </summary>
        public AuditClasses FailureAuditMasks { get; private set; }

        /// <summary>
        /// List of Watermarks visible to Sid
        /// </summary>
        public List<string> Watermarks { get; private set; }

        /// <summary>
        /// Indicates whether the Document's edit lock prevents the user modifying it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The list of effective group memberships for a given Sid, filtered to only include groups which are defined by the repository. Nested groups are included.
        /// </summary>
        public List<LFSecurityIdentifier> Groups { get; private set; }

        internal void FromXml(XmlReader reader)
        {
            // Read is called before the current node is checked, so the reader's starting node is
            // itself skipped. ReadString calls in the cases also advance the reader, so each Read
            // here moves past whatever those calls already consumed.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace)
                {
                    switch (reader.LocalName)
                    {
                        case "sid":
                            // This case is only reached for a top-level sid, because sid children
                            // of groups are consumed by the groups loop below.
                            Sid = new LFSecurityIdentifier(reader.ReadString());
                            break;
                        case "effpriv":
                            Privileges = (Privileges)XmlUtil.ToUInt32(reader.ReadString());
                            break;
                        case "effuif":
                            FeatureRights = (FeatureRights)XmlUtil.ToUInt32(reader.ReadString());
                            break;
                        case "effauditmask":
                            {
                                // Starting at zero means an empty element clears both audit masks
                                // and does not fail parsing.
                                uint auditMask = 0u;
                                string s = reader.ReadString();
                                if (!string.IsNullOrEmpty(s))
                                {
                                    auditMask = XmlUtil.ToUInt32(s);
                                }
                                // Success and failure bits are interleaved: even bits are success
                                // and odd bits are failure, and 0x55555555 keeps only the even
                                // bits. For example, a mask of 14 (binary 1110) gives success 4
                                // (binary 0100).
                                SuccessAuditMasks = (AuditClasses)(auditMask & 0x55555555);
                                // Shift binds tighter than and, so the odd bits are moved down
                                // first. For the same 14, shifting gives 7 (0111), and masking
                                // gives failure 5 (0101), so both enums use the same bit
                                // positions.
                                FailureAuditMasks = (AuditClasses)(auditMask >> 1 & 0x55555555);
                                break;
                            }
                        case "effreadonly":
                            // Only the exact text "T" yields true; "t", "true" or empty text all
                            // yield false.
                            IsReadOnly = (reader.ReadString() == "T");
                            break;
                        case "efftags":
                            {
                                // The list is created before the empty check, so a self-closing
                                // efftags element still leaves an empty list rather than null.
                                Tags = new List<AssignedTag>();
                                // This is captured before any Read, because a self-closing element
                                // has no end tag and reading on would consume sibling elements as
                                // if they were tags.
                                bool isEmptyElement = reader.IsEmptyElement;
                                while (!isEmptyElement && reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace && reader.LocalName == "tag")
                                    {
                                        // These defaults stand for any attribute the tag element
                                        // omits.
                                        int id = 0;
                                        string name = "";
                                        bool secure = false;
                                        // The reader is moved onto the attributes, and the next
                                        // Read in the loop continues from the element's following
                                        // node.
                                        if (reader.MoveToFirstAttribute())
                                        {
                                            do
                                            {
                                                switch (reader.LocalName)
                                                {
                                                    case "id":
                                                        // XmlConvert.ToInt32 throws on non-numeric or
                                                        // out-of-range text, which ends the whole parse.
                                                        id = XmlConvert.ToInt32(reader.Value);
                                                        break;
                                                    case "name":
                                                        name = reader.Value;
                                                        break;
                                                    case "secure":
                                                        // Only "1" marks a tag secure, so "true" reads as
                                                        // false.
                                                        secure = (reader.Value == "1");
                                                        break;
                                                }
                                            }
                                            while (reader.MoveToNextAttribute());
                                        }
                                        // A tag is added even with no attributes, giving an entry
                                        // with id 0 and an empty name.
                                        AssignedTag item = new AssignedTag(id, name, secure);
                                        Tags.Add(item);
                                    }
                                    else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace && reader.LocalName == "efftags")
                                    {
                                        break;
                                    }
                                }
                                break;
                            }
                        case "watermarks":
                            {
                                Watermarks = new List<string>();
                                bool isEmptyElement2 = reader.IsEmptyElement;
                                while (!isEmptyElement2 && reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace && reader.LocalName == "watermark")
                                    {
                                        // A watermark element with no text attribute is skipped
                                        // instead of adding null.
                                        string attribute = reader.GetAttribute("text");
                                        if (attribute != null)
                                        {
                                            Watermarks.Add(attribute);
                                        }
                                    }
                                    else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace && reader.LocalName == "watermarks")
                                    {
                                        break;
                                    }
                                }
                                break;
                            }
                        case "groups":
                            {
                                Groups = new List<LFSecurityIdentifier>();
                                bool isEmptyElement3 = reader.IsEmptyElement;
                                while (!isEmptyElement3 && reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == CrNamespace && reader.LocalName == "sid")
                                    {
                                        // ReadString moves the reader to the sid's end tag, so the
                                        // loop's next Read lands on the following sibling.
                                        Groups.Add(new LFSecurityIdentifier(reader.ReadString()));
                                    }
                                    else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace && reader.LocalName == "groups")
                                    {
                                        break;
                                    }
                                }
                                break;
                            }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == CrNamespace && reader.LocalName == "accesstokeninfo")
                {
                    // The loop exits with the reader on this end tag, which leaves any later
                    // content for the caller.
                    break;
                }
            }
        }
    }
}
