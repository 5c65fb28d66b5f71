/*
 * Static helpers that build condition trees: composite nodes for the root and for groups, and leaf
 * conditions created by reflection, with ProcessTokenCondition as the blank and only common type.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public static class TokenConditionFactory
    {
        public static CompositeConditionEx CreateRootCondition()
        {
            return new CompositeConditionEx();
        }

        public static ConditionEx CreateBlankCondition()
        {
            return CreateCondition(typeof(ProcessTokenCondition), null);
        }

        public static CompositeConditionEx CreateCompositeCondition()
        {
            return new CompositeConditionEx();
        }

        /// <summary>
        /// The type needs a public parameterless constructor, since Activator.CreateInstance builds
        /// the instance.
        /// </summary>
        public static ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition)
        {
            return (ConditionEx)Activator.CreateInstance(conditionType);
        }

        public static IEnumerable<Type> CommonConditionTypes()
        {
            List<Type> conditionTypes = new List<Type>();

            conditionTypes.Add(typeof(ProcessTokenCondition));
            return conditionTypes;
        }
    }
}
