/*
 * Exposes a condition's root node, an untyped sequence of its nodes, and a publish step applied to
 * one given node.
 */
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public interface IIdentificationCondition
    {
        IEnumerable ConditionNodes { get; }

        IConditionNode Condition { get; }

        void ProcessConditionForPublish(IConditionNode condition);
    }
}
