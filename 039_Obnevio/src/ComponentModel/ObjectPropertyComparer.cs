using System;
using System.Collections.Generic;
using System.Reflection;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Used to sort objects using a specified property, and your choice of order.
    /// </summary>
    public class ObjectPropertyComparer<T> : IComparer<T>
    {
        /// <summary>
        /// The getter for the tiebreak property. It is used only when the primary comparison
        /// returns 0.
        /// </summary>
        private MethodInfo secondaryComparer;
        private MethodInfo methodInfo;
        /// <summary>
        /// A shared, empty argument list for calling parameterless getters.
        /// </summary>
        private static object[] paramList = new object[0];
        /// <summary>
        /// Either 1 for ascending or -1 for descending. It is applied to the primary comparison and
        /// to null ordering.
        /// </summary>
        private int multiplier;

        private static Type typeOfIComparable = typeof(IComparable);
        private static Type typeOfIComparableOfT = typeof(IComparable<T>);

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPropertyComparer{T}"/> class using the specified property name and order.
        /// </summary>
        /// <param name="propertyName">The Property Name.</param>
        /// <param name="ascendingOrder">if set to true sorts ascending otherwise it sorts in descending order.</param>
        public ObjectPropertyComparer(string propertyName, bool ascendingOrder)
        {
            if (propertyName == null)
                throw ER.NewArgumentNullException("propertyName");

            PropertyInfo propInfo = GetPropertyInfo(propertyName);
            this.methodInfo = this.ProcessPropertyInfo(propInfo);
            if (ascendingOrder)
                this.multiplier = 1;
            else
                this.multiplier = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPropertyComparer{T}"/> class using a specified PropertyInfo and order
        /// </summary>
        /// <param name="propertyInfo">The Property Name.</param>
        /// <param name="ascendingOrder">if set to true sorts ascending otherwise it sorts in descending order.</param>
        public ObjectPropertyComparer(PropertyInfo propertyInfo, bool ascendingOrder)
        {
            if (propertyInfo == null)
                throw ER.NewArgumentNullException("propertyInfo");

            this.methodInfo = this.ProcessPropertyInfo(propertyInfo);
            if (ascendingOrder)
                this.multiplier = 1;
            else
                this.multiplier = -1;
        }

        /// <summary>
        /// Allows you to add a secondary comparer to compare using if the first comparer can't sort the two objects.
        /// </summary>
        public void AddSecondaryComparer(PropertyInfo info)
        {
            // Replaces any secondary comparer set earlier.
            this.secondaryComparer = this.ProcessPropertyInfo(info);
        }

        /// <summary>
        /// Allows you to add a secondary comparer to compare using if the first comparer can't sort the two objects.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        public void AddSecondaryComparer(string propertyName)
        {
            this.secondaryComparer = this.ProcessPropertyInfo(GetPropertyInfo(propertyName));
        }

        /// <summary>
        /// Performs the comparison.
        /// </summary>
        /// <param name="x">The first to compare.</param>
        /// <param name="y">The second to compare.</param>
        /// <returns>A value indicating which is greater.</returns>
        public int Compare(T x, T y)
        {
            // A property value that is null or does not implement IComparable is treated as null.
            IComparable compObj1 = this.methodInfo.Invoke(x, paramList) as IComparable;
            IComparable compObj2 = this.methodInfo.Invoke(y, paramList) as IComparable;

            if (compObj1 != null && compObj2 != null)
            {
                int retVal = this.multiplier * (compObj1.CompareTo(compObj2));

                if (retVal == 0 && this.secondaryComparer != null)
                {
                    IComparable c1 = this.secondaryComparer.Invoke(x, paramList) as IComparable;
                    IComparable c2 = this.secondaryComparer.Invoke(y, paramList) as IComparable;

                    if (c1 != null && c2 != null)
                    {
                        // The secondary result is not multiplied, so the tiebreak always sorts
                        // ascending.
                        return c1.CompareTo(c2);
                    }
                }
                return retVal;
            }
            else
            {
                // Nulls sort first in ascending order and last in descending order. Two nulls
                // compare equal.
                if (compObj1 == null && compObj2 == null)
                {
                    return 0;
                }
                else if (compObj1 == null)
                    return this.multiplier * (-1);
                else
                    return this.multiplier;
            }
        }

        private static PropertyInfo GetPropertyInfo(string propertyName)
        {
            Type t = typeof(T);
            PropertyInfo propInfo = t.GetProperty(propertyName);

            if (propInfo == null)
            {
                // Only public properties are found, so a missing or non-public name fails here, at
                // construction.
                throw ER.NewInvalidOperationException(100, t.AssemblyQualifiedName, propertyName);
            }

            return propInfo;
        }

        private MethodInfo ProcessPropertyInfo(PropertyInfo info)
        {
            MethodInfo methodInfo = null;
            // The property type must implement IComparable or IComparable<T>, where T is the
            // compared type, not the property type.
            if (!typeOfIComparable.IsAssignableFrom(info.PropertyType) && !typeOfIComparableOfT.IsAssignableFrom(info.PropertyType))
            {
                throw ER.NewInvalidOperationException(101, info.PropertyType.AssemblyQualifiedName, info.PropertyType.FullName);
            }

            // GetGetMethod returns only a public getter. A property whose getter is not public
            // fails here.
            methodInfo = info.GetGetMethod();

            if (methodInfo == null)
            {
                throw ER.NewInvalidOperationException(102, info.Name, info.DeclaringType.AssemblyQualifiedName);
            }

            return methodInfo;
        }
    }
}
