using System;
using System.Xml.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    /// <summary>
    /// This API is for extending the publishing system for a specific client
    /// </summary>
    public interface IExtendedConditionExFactory : IConditionExFactory
    {
        /// <summary>
        /// Whether conditions of the given type allow their operator to be changed.
        /// </summary>
        bool SupportsChangeOperator(Type conditionType);

        /// <summary>
        /// Whether the target of conditions of the given type is shown.
        /// </summary>
        bool ShowConditionTarget(Type conditionType);
    }
}
