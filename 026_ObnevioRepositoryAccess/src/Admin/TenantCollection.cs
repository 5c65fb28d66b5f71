using Obnevio.RepositoryAccess.Properties;
using MileVia.Security.Principal;
using MileVia.Utilities;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// Represents a read-only collection of tenants.
    /// </summary>
    [Serializable]
    public sealed class TenantCollection : System.Collections.ObjectModel.ReadOnlyCollection<Tenant>
    {
        /// <summary>
        /// Wraps the given list without copying it, so the collection reflects later changes to
        /// that list; TenantDatabase passes its own cache here.
        /// </summary>
        internal TenantCollection(System.Collections.Generic.IList<Tenant> tenants)
          : base(tenants)
        {
        }

        /// <summary>
        /// Copies the entire TenantCollection to a one-dimensional array of Tenant objects, starting at the beginning of the array.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional Array of Tenant objects that is the destination of the elements copied from TenantCollection.
        /// The Array must have zero-based indexing.
        /// </param>
        public void CopyTo(Tenant[] array)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            CopyTo(array, 0);
        }

        /// <summary>
        /// Copies a range of elements from the TenantCollection to a one-dimensional array of Tenant objects, starting at the specified index of the target array.
        /// </summary>
        /// <param name="index">
        /// The zero-based index in the source TenantCollection at which copying begins.
        /// </param>
        /// <param name="array">
        /// The one-dimensional Array of Tenant objects that is the destination of the elements copied from TenantCollection.
        /// The Array must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in the target array at which copying begins.
        /// </param>
        /// <param name="count">
        /// The number of elements to copy.
        /// </param>
        public void CopyTo(int index, Tenant[] array, int arrayIndex, int count)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            // The range must fit inside the source: index 2 with count 3 needs at least 5 tenants.
            if (index < 0 || (index + count > this.Count))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // The range must also fit in the destination: arrayIndex 4 with count 3 needs an array
            // of length 7 or more.
            if (arrayIndex < 0 || (arrayIndex + count > array.Length))
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // Copies element by element from index in the source to arrayIndex in the target;
            // count 0 copies nothing after the checks pass.
            int ind1 = 0;
            int ind2 = index;
            int ind3 = arrayIndex;
            for (; ind1 < count; ++ind1)
            {
                array[ind3++] = this.Items[ind2++];
            }
        }
    }
}
