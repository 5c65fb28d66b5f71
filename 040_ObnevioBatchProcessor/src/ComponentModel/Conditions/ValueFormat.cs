using System;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    /// <summary>
    /// How many constants an operator's editor takes, for example Pair for Between.
    /// </summary>
    public enum ValueFormat
    {
        /// <summary>
        /// Condition does not have an editable node.
        /// </summary>
        None = 0,

        /// <summary>
        /// Condition has one editable node.
        /// </summary>
        Single,

        /// <summary>
        /// Condition has two editable nodes.
        /// </summary>
        Pair,

        /// <summary>
        /// Condition has a list of editable nodes.
        /// </summary>
        List,

        /// <summary>The name other versions of the callers give Pair.</summary>
        Tuple = Pair,

        /// <summary>The names the OMR conditions of Obnevio.QuickFields.Processes give a single (checked) value and a list of values.</summary>
        FormattedBoolMode = Single,
        MultipleValueFormat = List
    }
}
