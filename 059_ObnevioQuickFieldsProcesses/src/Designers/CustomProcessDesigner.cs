using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.Collections;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// The quickfields process item designer. Provides information about the process Item for the BP Manager
	/// and the BP GUI.
	/// </summary>
	public class CustomProcessDesigner : ProcessDesigner, TextBoxWithTokensEditControl.IDesigner
	{
		/// <summary>
		/// Returns list of tokens available to CustomProcess.
		/// </summary>
		/// <returns>List of token menu items.</returns>
		public override List<TokenListMenuItem> GetTokenList()
		{
			// Starts from the base list so the shared tokens stay available, then appends the
			// tokens specific to custom steps.
			List<TokenListMenuItem> list = base.GetTokenList();

			// Each token uses the same resource string for its display text and inserted value,
			// and none is flagged true.
			list.Add(new TokenListMenuItem(Resources.CustomProcessImageFileToken, Resources.CustomProcessImageFileToken, false));
			list.Add(new TokenListMenuItem(Resources.CustomProcessTextFileToken, Resources.CustomProcessTextFileToken, false));
			list.Add(new TokenListMenuItem(Resources.CustomProcessAnnotationFileToken, Resources.CustomProcessAnnotationFileToken, false));
			list.Add(new TokenListMenuItem(Resources.CustomProcessPageXMLToken, Resources.CustomProcessPageXMLToken, false));
			list.Add(new TokenListMenuItem(Resources.CustomProcessPagePathToken, Resources.CustomProcessPagePathToken, false));
			return list;
		}

		/// <summary>
		/// Gets the process tokens available to this item.
		/// </summary>
		/// <param name="tokenInfo">Structure containing information about the token to be matched.</param>
		/// <returns>The session item that provides the token being requested.  If null, the specified token could not be matched.</returns>
		public ISessionItem GetTokenParent(Obnevio.TokenParserMatch tokenInfo)
		{
			// Returns the parent of the first token whose name matches exactly; a later token with
			// the same name is never reached.
			foreach (Token token in Item.GetAvailableProcessTokens())
			{
				if (token.Name == tokenInfo.TokenName)
					return token.Parent;
			}
			// Null tells the caller that no process token with this name is available to the item.
			return null;
		}
	}
}
