/*
 * Class-only attribute carrying a method name. The name is GetConditionInstances unless another
 * one is passed to the constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    [AttributeUsage(AttributeTargets.Class), SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Reviewed. Suppression is OK here.")]
    public class MultipleConditionInstancesAttribute : Attribute
    {
        public MultipleConditionInstancesAttribute()
        {
            methodName = DefaultMethodName;
        }

        /// <summary>
        /// The name is stored exactly as given, with no check for null or empty.
        /// </summary>
        public MultipleConditionInstancesAttribute(string methodName)
        {
            this.methodName = methodName;
        }

        /// <summary>
        /// Used by the parameterless constructor.
        /// </summary>
        private static readonly string DefaultMethodName = "GetConditionInstances";

        private string methodName;

        public string MethodName
        {
            get
            {
                return methodName;
            }
        }
    }
}
