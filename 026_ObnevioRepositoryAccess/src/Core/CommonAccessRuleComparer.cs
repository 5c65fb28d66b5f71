using System;
using System.Security.AccessControl;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Ways a stored access rule can match a given one, used to merge, replace and remove rules of
    /// an access control list. The list a rule is looked up in holds rules of one type (allow or
    /// deny).
    /// </summary>
    internal sealed class CommonAccessRuleComparer
    {
        private readonly CommonAccessRule rule;

        public CommonAccessRuleComparer(CommonAccessRule rule)
        {
            if (rule == null)
                throw new ArgumentNullException("rule");
            this.rule = rule;
        }

        /// <summary>Same principal.</summary>
        public bool HasSamePrincipal(CommonAccessRule other)
        {
            return other != null && other.LFIdentityReference == rule.LFIdentityReference;
        }

        /// <summary>Same principal and same rights.</summary>
        public bool HasSamePrincipalAndMask(CommonAccessRule other)
        {
            return HasSamePrincipal(other) && other.RightsMask == rule.RightsMask;
        }

        /// <summary>Same principal and the same inheritance (the entries the rule applies to).</summary>
        public bool HasSamePrincipleAndScope(CommonAccessRule other)
        {
            return HasSamePrincipal(other)
                && other.InheritanceFlags == rule.InheritanceFlags
                && other.PropagationFlags == rule.PropagationFlags;
        }

        /// <summary>A rule the given one can be merged into: same principal, type, scope and inheritedness.</summary>
        public bool IsSimilarRule(CommonAccessRule other)
        {
            return HasSamePrincipleAndScope(other)
                && other.AccessControlType == rule.AccessControlType
                && other.IsInherited == rule.IsInherited;
        }

        /// <summary>A similar explicit rule that grants or denies at least all the given rule's rights.</summary>
        public bool IsIncludeRule(CommonAccessRule other)
        {
            return IsSimilarRule(other) && !other.IsInherited
                && (other.RightsMask & rule.RightsMask) == rule.RightsMask;
        }
    }
}
