using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;

namespace MileVia.Security.Principal
{
    /// <summary>
    /// A list of <see cref="LFIdentityReference"/>s that can be translated as a whole.
    /// </summary>
    [Serializable]
    public class IdentityReferenceCollection : ICollection<LFIdentityReference>
    {
        /// <summary>
        /// Add rejects null, so identities added through either overload are non-null.
        /// </summary>
        private readonly List<LFIdentityReference> identities;

        public IdentityReferenceCollection()
        {
            identities = new List<LFIdentityReference>();
        }

        /// <summary>
        /// Only the initial capacity. List throws for a negative value.
        /// </summary>
        public IdentityReferenceCollection(int capacity)
        {
            identities = new List<LFIdentityReference>(capacity);
        }

        public LFIdentityReference this[int index]
        {
            get { return identities[index]; }
            set { identities[index] = value; }
        }

        public int Count
        {
            get { return identities.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(LFIdentityReference identity)
        {
            if (identity == null)
                throw new ArgumentNullException("identity");
            identities.Add(identity);
        }

        public void Add(IdentityReference identity)
        {
            Add(LFIdentityReference.ConvertToLFIdentityReference(identity));
        }

        public void Clear()
        {
            identities.Clear();
        }

        public bool Contains(LFIdentityReference identity)
        {
            return identities.Contains(identity);
        }

        public void CopyTo(LFIdentityReference[] array, int offset)
        {
            identities.CopyTo(array, offset);
        }

        public bool Remove(LFIdentityReference identity)
        {
            return identities.Remove(identity);
        }

        /// <summary>
        /// Translates every identity to <paramref name="targetType"/>. An identity that cannot be
        /// translated makes the call throw when <paramref name="forceSuccess"/> is set, else it is
        /// left out of the result.
        /// </summary>
        public IdentityReferenceCollection Translate(Type targetType, bool forceSuccess)
        {
            // Capacity is preset to the source count. The result can be shorter when identities
            // are left out.
            IdentityReferenceCollection result = new IdentityReferenceCollection(identities.Count);
            // Translated identities keep the source order. With forceSuccess false, a dropped
            // identity simply leaves no slot.
            foreach (LFIdentityReference identity in identities)
            {
                // IdentityNotMappedException is itself a SystemException, so with forceSuccess
                // false any SystemException drops that identity. Other exceptions always
                // propagate, and every exception propagates when forceSuccess is true.
                try
                {
                    result.Add(identity.Translate(targetType));
                }
                catch (Exception ex) when (!forceSuccess && (ex is IdentityNotMappedException || ex is SystemException))
                {
                }
            }
            return result;
        }

        public IdentityReferenceCollection Translate(Type targetType)
        {
            // Defaults to leaving out identities that cannot be translated rather than throwing.
            return Translate(targetType, false);
        }

        public IEnumerator<LFIdentityReference> GetEnumerator()
        {
            return identities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
