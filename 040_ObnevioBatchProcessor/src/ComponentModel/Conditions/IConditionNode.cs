using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    /// <summary>
    /// Node of a condition tree; XML serialization and cloning are required so that a tree can be
    /// saved and copied as a whole.
    /// </summary>
    public interface IConditionNode : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Display name of the current node instance
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The instance of the parent condition.
        /// </summary>
        IConditionNode Parent { get; set; }

        /// <summary>
        /// Index of the current node in the collection of it's parent
        /// </summary>
        int Index { get; }

        /// <summary>
        /// The depth of the current node instance
        /// </summary>
        int Depth { get; }

        /// <summary>
        /// Nodes which support children return true
        /// </summary>
        bool SupportsChildren { get; }

        /// <summary>
        /// Gets the publish name for the type of the custom condition
        /// </summary>
        string PublishTypeName { get; }

        /// <summary>
        /// IEnumerable over the children for the current node
        /// </summary>
        IEnumerable<IConditionNode> Children { get; }

        /// <summary>
        /// Prepares the node with services from the provider; designMode is true when the node is
        /// being edited rather than evaluated.
        /// </summary>
        void Initialize(IServiceProvider provider, bool designMode);

        /// <summary>
        /// Adds any problems found to errors and returns whether the node is valid.
        /// </summary>
        bool Validate(IList<ConditionValidationError> errors);
    }
}
