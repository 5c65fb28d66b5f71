using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    /// <summary>
    /// This API is for extending the publishing system for a specific client
    /// </summary>
    public interface IConditionExFactory
    {
        /// <summary>
        /// Property for retrieving the array of all the custom conditions
        /// </summary>
        IEnumerable<Type> ConditionTypes { get; }

        /// <summary>
        /// Creates a blank condition used for setting properties for a custom condition
        /// </summary>
        ConditionEx CreateBlankCondition();

        /// <summary>
        /// Creates an instance of a custom condition
        /// </summary>
        /// <param name="conditionType">Type of the condition to create</param>
        /// <param name="blankCondition">Blank condition used for applying the properties for the custom condition</param>
        /// <returns>A new instance of conditionEx</returns>
        ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition);

        /// <summary>
        /// Creates the top-level composite condition that holds the rest of a condition tree.
        /// </summary>
        CompositeConditionEx CreateRootCondition();
        /// <summary>
        /// Creates a nested composite condition that groups other conditions below the root.
        /// </summary>
        CompositeConditionEx CreateCompositeCondition();
    }
}
