using Obnevio.BatchProcessor.ComponentModel.Conditions;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    /// <summary>
    /// The panel of a composite condition: "When [all/one] of the following are [true/false]", with the two links
    /// that toggle the condition's conjunction and negation. Its member conditions are laid out below it by the
    /// container.
    /// </summary>
    public class CompositeConditionExLinkPanel : ConditionExLinkPanelBase
    {
        private readonly Label whenLabel = new Label();
        private readonly CompositeConditionExLink conjunctionLink = new CompositeConditionExLink();
        private readonly Label followingLabel = new Label();
        private readonly CompositeConditionExLink negationLink = new CompositeConditionExLink();

        public CompositeConditionExLinkPanel()
        {
            this.conjunctionLink.Type = CompositionConditionExLinkType.Conjunction;
            this.negationLink.Type = CompositionConditionExLinkType.Negation;
            this.whenLabel.AutoSize = true;
            this.whenLabel.Text = "When";
            this.whenLabel.Margin = new Padding(Indent, 0, 0, 0);
            this.followingLabel.AutoSize = true;
            this.followingLabel.Text = "of the following are";
            this.conjunctionLink.AutoSize = true;
            this.negationLink.AutoSize = true;
            this.Controls.AddRange(new Control[] { this.whenLabel, this.conjunctionLink, this.followingLabel, this.negationLink });
        }

        public override IConditionNode ConditionNode
        {
            get { return this.Condition; }
            set { this.Condition = (CompositeConditionEx)value; }
        }

        public CompositeConditionEx Condition
        {
            get { return (CompositeConditionEx)this.condition; }
            set
            {
                this.condition = value;
                this.conjunctionLink.Condition = value;
                this.negationLink.Condition = value;
            }
        }
    }
}
