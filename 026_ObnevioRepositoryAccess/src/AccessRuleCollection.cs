/*
 * Exposes a read-only, indexed view over a rule list handed in by the internal constructor, and
 * defines a record pairing a rights value with a name and flag. Count, indexing and enumeration
 * all read straight from that list.
 */
using System;
using System.Collections;

namespace Obnevio.RepositoryAccess
{
    public sealed class AccessRuleCollection : System.Collections.ReadOnlyCollectionBase
    {
        /// <summary>
        /// Holds the caller's list itself, so later changes to it show through here.
        /// </summary>
        internal System.Collections.Generic.List<CommonAccessRule> accessRules;
        internal AccessRuleCollection(System.Collections.Generic.List<CommonAccessRule> rules)
        {
            accessRules = rules;
        }
        public override int Count
        {
            get
            {
                return accessRules.Count;
            }
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return (System.Collections.IEnumerator)accessRules.GetEnumerator();
        }
        public void CopyTo(MileVia.Security.AccessControl.AuthorizationRule[] rules, int index)
        {
            if (rules == null)
            {
                throw new System.ArgumentNullException("rules");
            }
            // Index must fall inside the array, so an empty array always throws.
            if (index < 0 || index >= rules.Length)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }
            // Copies until either the array or the list ends, dropping the rest: with 5 slots,
            // index 3 and 4 rules, rules 0 and 1 land in slots 3 and 4.
            for (int i = index, j = 0; i < rules.Length && j < accessRules.Count; i++, j++)
            {
                rules[i] = accessRules[j];
            }
        }
        public void CopyTo(CommonAccessRule[] rules, int index)
        {
            if (rules == null)
            {
                throw new System.ArgumentNullException("rules");
            }
            if (index < 0 || index >= rules.Length)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }
            for (int i = index, j = 0; i < rules.Length && j < accessRules.Count; i++, j++)
            {
                rules[i] = accessRules[j];
            }
        }
        public CommonAccessRule this[int index]
        {
            get
            {
                // An index outside the list throws from the list itself.
                return accessRules[index];
            }
        }
    }

    internal struct RightNameEntry
    {
        public int Rights;
        public string LocalName;
        public bool IsLfNS;

        public RightNameEntry(int rights, string name, bool lfNs)
        {
            Rights = rights;
            LocalName = name;
            IsLfNS = lfNs;
        }
    }
}
