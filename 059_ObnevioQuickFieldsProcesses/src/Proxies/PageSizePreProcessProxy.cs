/*
 * Turns page-size identification into a preprocess step. It keeps the base publishing but sets
 * Preprocess to true, exposes no identification condition (reading gives null, and assignments are
 * ignored), and reports one administrative-result token named after the process.
 */
namespace Obnevio.QuickFields.Processes.Proxies
{
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.BatchProcessor.ComponentModel.Conditions;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    [SRCategory("ProcessesCategory"), DesignerCategory("preprocess"), SRBitmap("PageSizeIDIcon"), ProcessTypeConversion(ProcessCategoryTypes.Preprocess), SRDisplayName("PageSizeIDProcessDisplayName")]
    public class PageSizePreProcessProxy : PageSizeIDProcessProxy
    {
        [Browsable(false)]
        public override CompositeConditionEx IdentificationCondition
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        protected internal override bool IsPreprocess
        {
            get
            {
                return true;
            }
        }

        public override ReadOnlyCollection<Token> GetTokens()
        {
            // Clears the stored tokens first, so repeated calls yield one token, not a growing
            // list.
            base.ClearTokens();
            base.AddToken(new Token(this.Name, Obnevio.BatchProcessor.ComponentModel.TokenType.AdministrativeResult));
            return base.GetTokens();
        }
    }
}
