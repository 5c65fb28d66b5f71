using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// Designer for token aggregator
	/// </summary>
    public class TokenAggregatorProcessDesigner : ProcessDesigner, TextBoxWithTokensEditControl.IDesigner
    {
        /// <summary>
		/// Gets the list of tokens supported by this item
		/// </summary>
		/// <returns>list of tokens suppored by this item</returns>
		public override List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> GetTokenList()
		{
			return base.GetTokenList();
		}

        #region TextBoxWithTokensEdit.IDesigner Members

        /// <summary>
        /// Finds the parent of the token
        /// </summary>
        /// <param name="tokenInfo">token in question</param>
        /// <returns>the parent object of the token</returns>
        public ISessionItem GetTokenParent(TokenParserMatch tokenInfo)
        {
			foreach (Obnevio.BatchProcessor.ComponentModel.Token token in this.Item.GetAvailableProcessTokens())
			{
				if (token.Name == tokenInfo.TokenName)
					return token.Parent;
			}
			return null;
        }

        #endregion
    }
}
