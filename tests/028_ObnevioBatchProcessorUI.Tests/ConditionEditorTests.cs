/*
 * Tests the condition editor and its type link using two test-only condition types, each supplied
 * through its own factory. The first test gives a shown editor a composite root holding a week-day
 * condition whose value is the text "Monday". It then checks that the value was converted to a
 * DayOfWeek, that a fixed drop-down list is shown, and that the number of values follows each
 * change of operator. The second test checks that a type link built from a factory whose condition
 * type carries MultipleConditionInstances lists one menu item per instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.UI.Conditions;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class ConditionEditorTests
    {
        /// <summary>The converter a process declares for the value of its condition: one of the week days.</summary>
        public sealed class WeekDayConverter : EnumConverter
        {
            /// <summary>
            /// Passing typeof(DayOfWeek) to EnumConverter makes the seven DayOfWeek members the
            /// standard values and lets ConvertFrom parse a name such as "Monday" into
            /// DayOfWeek.Monday.
            /// </summary>
            public WeekDayConverter() : base(typeof(DayOfWeek))
            {
            }
        }

        /// <summary>A process's condition on the week day a page was scanned, as a process plug-in declares one.</summary>
        public sealed class ScanDayCondition : OperatorCondition
        {
            public override string PublishTypeName
            {
                get { return "ScanDay"; }
            }

            /// <summary>
            /// The Between check below expects Friday, taken from DefaultValue, as the second
            /// value.
            /// </summary>
            [TypeConverter(typeof(WeekDayConverter))]
            [DefaultValue(DayOfWeek.Friday)]
            public override List<object> Value
            {
                // The getter and setter only forward to the base property, so the override's
                // effect is to carry the two attributes above.
                get { return base.Value; }
                set { base.Value = value; }
            }
        }

        /// <summary>The conditions a process offers to the editor.</summary>
        private sealed class ScanDayConditionFactory : IConditionExFactory
        {
            public IEnumerable<Type> ConditionTypes
            {
                // Each call returns a new one-element array, so the editor is offered this single
                // condition type.
                get { return new Type[] { typeof(ScanDayCondition) }; }
            }

            public ConditionEx CreateBlankCondition()
            {
                return new ScanDayCondition();
            }

            public ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition)
            {
                // This ignores blankCondition and uses the parameterless constructor. Activator
                // throws MissingMethodException if there is none, and the cast fails if the type
                // is not a ConditionEx.
                return (ConditionEx)Activator.CreateInstance(conditionType);
            }

            public CompositeConditionEx CreateRootCondition()
            {
                // Both the root and any nested group are plain CompositeConditionEx instances.
                return new CompositeConditionEx();
            }

            public CompositeConditionEx CreateCompositeCondition()
            {
                return new CompositeConditionEx();
            }
        }

        /// <summary>A condition a process offers once for each of its zones.</summary>
        [MultipleConditionInstances]
        public sealed class ZoneCondition : OperatorCondition
        {
            public override string PublishTypeName
            {
                get { return "Zone"; }
            }

            /// <summary>
            /// The provider is ignored and two fixed entries are returned. The type-link test
            /// expects the menu to show the second strings, "Header zone" and "Footer zone".
            /// </summary>
            public static List<Obnevio.Collections.Display<string>> GetConditionInstances(IServiceProvider provider)
            {
                return new List<Obnevio.Collections.Display<string>> { new Obnevio.Collections.Display<string>("Header", "Header zone"), new Obnevio.Collections.Display<string>("Footer", "Footer zone") };
            }
        }

        private sealed class ZoneConditionFactory : IConditionExFactory
        {
            public IEnumerable<Type> ConditionTypes
            {
                get { return new Type[] { typeof(ZoneCondition) }; }
            }

            public ConditionEx CreateBlankCondition() { return new ZoneCondition(); }

            /// <summary>
            /// Unlike the week-day factory, this ignores conditionType and always returns a new
            /// ZoneCondition.
            /// </summary>
            public ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition) { return new ZoneCondition(); }

            public CompositeConditionEx CreateRootCondition() { return new CompositeConditionEx(); }

            public CompositeConditionEx CreateCompositeCondition() { return new CompositeConditionEx(); }
        }

        /// <summary>
        /// Walks the tree depth-first, yielding each child before its own descendants. The starting
        /// control itself is never yielded.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control descendant in Descendants(child))
                    yield return descendant;
            }
        }

        [Fact]
        public void SavedTextIsReadThroughTheConditionsConverterAndTheValuesFollowTheOperator()
        {
            using (Form form = new Form())
            {
                // The factory is set before the editor is shown and before the condition is
                // assigned. Events are pumped only after the assignment.
                ConditionExEditor editor = new ConditionExEditor();
                editor.Dock = DockStyle.Fill;
                editor.Factory = new ScanDayConditionFactory();
                form.Controls.Add(editor);
                form.Show();

                ScanDayCondition scanDay = new ScanDayCondition();
                scanDay.OperatorValue = ConditionOperator.Equal;
                // The value is stored as a string, not as a DayOfWeek, so the first assertion
                // shows the editor converted it.
                scanDay.Value = new List<object> { "Monday" };
                CompositeConditionEx root = new CompositeConditionEx();
                root.Add(scanDay);
                editor.Condition = root;
                Application.DoEvents();

                // the saved text is read as the condition's value, offered in a fixed drop-down list
                Assert.Equal(new object[] { DayOfWeek.Monday }, scanDay.Value.ToArray());
                ComboBoxConditionControl dayList = null;
                // The ?? keeps the first ComboBoxConditionControl met in depth-first order and
                // ignores any later one.
                foreach (Control control in Descendants(editor))
                    dayList = dayList ?? control as ComboBoxConditionControl;
                Assert.NotNull(dayList);
                // DropDownList allows picking only from the list, matching the converter's fixed
                // set of enum values.
                Assert.Equal(ComboBoxStyle.DropDownList, dayList.DropDownStyle);

                // between takes two values: the second starts at the condition's default
                scanDay.OperatorValue = ConditionOperator.Between;
                // Only this operator change is followed by DoEvents. The later changes are checked
                // straight after assignment.
                Application.DoEvents();
                Assert.Equal(new object[] { DayOfWeek.Monday, DayOfWeek.Friday }, scanDay.Value.ToArray());

                // a list keeps both, a single value keeps the first, no value keeps none
                scanDay.OperatorValue = ConditionOperator.In;
                Assert.Equal(new object[] { DayOfWeek.Monday, DayOfWeek.Friday }, scanDay.Value.ToArray());
                scanDay.OperatorValue = ConditionOperator.GreaterThan;
                // GreaterThan takes one value, so Monday is kept and Friday is dropped.
                Assert.Equal(new object[] { DayOfWeek.Monday }, scanDay.Value.ToArray());
                scanDay.OperatorValue = ConditionOperator.IsEmpty;
                Assert.Empty(scanDay.Value);
            }
        }

        [Fact]
        public void ATypeLinkMadeWithAFactoryOfferingAZoneForEachInstanceListsTheZonesInItsPanel()
        {
            // The type link is built with only a factory, with no editor and no shown form.
            ConditionExTypeLink typeLink = new ConditionExTypeLink(new ZoneConditionFactory());
            using (ConditionExLinkPanel panel = new ConditionExLinkPanel())
            {
                panel.Controls.Add(typeLink);

                List<string> zones = new List<string>();
                foreach (ToolStripItem item in typeLink.DropDownMenu.Items)
                    zones.Add(item.Text);
                // Sorting makes the assertion independent of the order of the menu items.
                zones.Sort();
                Assert.Equal(new[] { "Footer zone", "Header zone" }, zones);
            }
        }
    }
}
