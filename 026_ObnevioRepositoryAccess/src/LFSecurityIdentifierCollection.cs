/*
 * Exposes a fixed, read-only list of repository security identifiers, with copy helpers that
 * mirror the List<T>.CopyTo overloads and a static conversion to the platform
 * SecurityIdentifierCollection. The conversion first copies every element into an array and then
 * turns each one into a platform SID with ToSid.
 */
using MileVia.Security.Principal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    public class LFSecurityIdentifierCollection : ReadOnlyCollection<LFSecurityIdentifier>,
            ILFSecurityIdentifierCollection
    {
        internal LFSecurityIdentifierCollection(IList<LFSecurityIdentifier> sids)
            : base(sids)
        {
        }
        /// <summary>
        /// Copies the whole collection to the start of array, so the array must be at least Count
        /// long.
        /// </summary>
        public void CopyTo(LFSecurityIdentifier[] array)
        {
            base.CopyTo(array, 0);
        }

        public void CopyTo(int index, LFSecurityIdentifier[] array, int arrayIndex, int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // All range checks run before any copy, so a bad argument leaves the target array
            // untouched; for example, with Count 5, index 3 and count 3 the call fails because 3 +
            // 3 exceeds 5.
            if ((index < 0) || ((index + count) > base.Count))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if ((arrayIndex < 0) || ((arrayIndex + count) > array.Length))
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            for (int i = 0; i < count; i++)
            {
                array[arrayIndex++] = base.Items[index++];
            }
        }

        /// <summary>
        /// Converts <see cref="LFSecurityIdentifierCollection"/> to <see cref="SecurityIdentifierCollection"/>
        /// </summary>
        /// <param name="lfCollection"> the <see cref="LFSecurityIdentifierCollection"/></param>
        /// <returns>the converted <see cref="SecurityIdentifierCollection"/></returns>
        public static SecurityIdentifierCollection ConvertToSecurityIdentifierCollection(LFSecurityIdentifierCollection lfCollection)
        {
            // An empty collection yields an empty SecurityIdentifierCollection.
            LFSecurityIdentifier[] lfArray = new LFSecurityIdentifier[lfCollection.Count];
            lfCollection.CopyTo(lfArray);
            SecurityIdentifier[] arr = new SecurityIdentifier[lfArray.Length];
            for (int i = 0; i < lfArray.Length; i++)
            {
                arr[i] = lfArray[i].ToSid();
            }
            return new SecurityIdentifierCollection(arr);
        }
    }
}
