using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// PatternMatching itemdesigner. Allows access to the pattern matching list.
	/// </summary>
	public class PatternMatchingItemDesigner : ProcessDesigner
	{
		/// <summary>
		/// Gives the pattern matching tokens of a copied item new, unique token names.
		/// </summary>
		protected override void ProcessCopiedSubItems(ISessionItem originalItem, ISessionItem newItem, ISessionItem targetItem)
		{
			// The cast result is not checked, so this designer only works with
			// PatternMatchingProcessProxy items.
			PatternMatchingProcessProxy proxy = newItem as PatternMatchingProcessProxy;
			INameService nameService = BPManager.Instance.GetService<INameService>();

			foreach (Obnevio.QuickFields.ComponentModel.PatternMatchingInformation patternMatching in proxy.PatternMatching)
			{
				// The "{0}" argument keeps a placeholder in the copy-format name, which the name
				// service fills to make the name unique in the target.
				string tokenName = string.Format(Resources.CopyFormat, patternMatching.TokenName, "{0}");
				patternMatching.TokenName = nameService.SuggestTokenName(targetItem, tokenName);
			}
		}
	
	}
}
