/*
 * Factory for identification condition trees, plus the one concrete leaf condition it offers.
 * Roots and groups are plain CompositeConditionEx instances, and leaves are created by reflection
 * from a condition type. IdentificationCondition is an indexed token condition whose value list
 * ends with true, appended after any defaults added by the base constructor.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel.Conditions
{
    public static class IdentificationConditionFactory
    {
        public static CompositeConditionEx CreateRootCondition()
        {
            return new CompositeConditionEx();
        }

        public static ConditionEx CreateBlankCondition()
        {
            return CreateCondition(typeof(IdentificationCondition), null);
        }

        public static CompositeConditionEx CreateCompositeCondition()
        {
            return new CompositeConditionEx();
        }

        /// <summary>
        /// blankCondition is ignored. conditionType must derive from ConditionEx and have a public
        /// parameterless constructor; otherwise Activator throws or the cast fails.
        /// </summary>
        public static ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition)
        {
            return (ConditionEx)Activator.CreateInstance(conditionType);
        }

        /// <summary>
        /// Returns a new list on every call, so callers may modify it freely.
        /// </summary>
        public static IEnumerable<Type> CommonConditionTypes()
        {
            return new List<Type>()
            {
                typeof(IdentificationCondition),
            };
        }
    }

    [SRDisplayName("IdConditionDisplayName")]
    [IndexedCondition(true)]
    [SRInstructions("TokenInstructions", "TokenInstructionsSecondary")]
    public class IdentificationCondition : ProcessTokenCondition
    {
        public IdentificationCondition()
            : base()
        {
            // Appended after the defaults ConditionEx may already have added. A descriptor default
            // of [x] would therefore give [x, true].
            Value.Add(true);
        }

        /// <summary>
        /// The override exists to carry the Editor attribute; both accessors defer to the base, so
        /// events and reference comparison are unchanged. ConditionEx.ValueConverter reads its
        /// TypeConverterAttribute from this override.
        /// </summary>
        [Editor("Obnevio.BatchProcessor.UI.Conditions.TextBoxConditionExControl, Obnevio.BatchProcessor.UI", typeof(System.Windows.Forms.Control))]
        public override List<object> Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        /// <summary>
        /// Overridden to carry Browsable(true); both accessors defer to the base.
        /// </summary>
        [Browsable(true)]
        public override object IndexValue
        {
            get
            {
                return base.IndexValue;
            }
            set
            {
                base.IndexValue = value;
            }
        }
    }
}
