using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.UI.Conditions;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class TokenConditionEditorTests
    {
        /// <summary>The process token conditions the capture program offers to the editor.</summary>
        private sealed class TokenConditions : IConditionExFactory
        {
            public IEnumerable<Type> ConditionTypes { get { return TokenConditionFactory.CommonConditionTypes(); } }
            public ConditionEx CreateBlankCondition() { return TokenConditionFactory.CreateBlankCondition(); }
            public ConditionEx CreateCondition(Type type, ConditionEx blank) { return TokenConditionFactory.CreateCondition(type, blank); }
            public CompositeConditionEx CreateRootCondition() { return TokenConditionFactory.CreateRootCondition(); }
            public CompositeConditionEx CreateCompositeCondition() { return TokenConditionFactory.CreateCompositeCondition(); }
        }

        [Fact]
        public void ADateTokensConditionStartsAtTodayWhenItsTargetChanges()
        {
            using (Form form = new Form())
            {
                ConditionExEditor editor = new ConditionExEditor();
                editor.Factory = new TokenConditions();
                form.Controls.Add(editor);
                form.Show();

                ProcessTokenCondition scanned = new ProcessTokenCondition();
                // The Date token type is what makes the value start at today's date once a target
                // is chosen.
                scanned.IndexValue = new TokenConditionDefinition("ScanDate", "%(ScanDate)", TokenType.Date);
                CompositeConditionEx root = new CompositeConditionEx();
                root.Add(scanned);
                editor.Condition = root;
                // Lets the shown editor handle pending messages after taking the condition, before
                // the target is changed.
                Application.DoEvents();

                scanned.TargetValue = "Batch";
                // Expected is today's short date in the current culture, taken when the assert
                // runs.
                Assert.Equal(new object[] { DateTime.Now.ToShortDateString() }, scanned.Value.ToArray());
            }
        }
    }
}
