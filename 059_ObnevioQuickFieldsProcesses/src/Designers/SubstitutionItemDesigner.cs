using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// Substitution item designer.
	/// </summary>
	public class SubstitutionItemDesigner : ProcessDesigner
	{
		/// <summary>
		/// Gives the substitution tokens of a copied item new, unique token names.
		/// </summary>
		protected override void ProcessCopiedSubItems(ISessionItem originalItem, ISessionItem newItem, ISessionItem targetItem)
		{
			// The cast result is not checked, so this designer only works with
			// TokenSubProcessProxy items.
			TokenSubProcessProxy proxy = newItem as TokenSubProcessProxy;
			INameService nameService = BPManager.Instance.GetService<INameService>();

			foreach (Obnevio.QuickFields.ComponentModel.SubstitutionInformation substitution in proxy.Substitutions)
			{
				// The "{0}" argument keeps a placeholder in the copy-format name, which the name
				// service fills to make the name unique in the target.
				string tokenName = string.Format(Resources.CopyFormat, substitution.Name, "{0}");
				substitution.Name = nameService.SuggestTokenName(targetItem, tokenName);
			}
		}
	}
}
