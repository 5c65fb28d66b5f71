/*
 * Feeds the token insertion menu by answering the GetAvailableTokens request with tokens taken
 * from the current session item.
 */
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// This control allows tokens to be inserted.
    /// </summary>
    public class BPControlWithTokens : ControlWithTokens
    {
        /// <summary>
        /// Begins a new instance of BPControlWithTokens.
        /// </summary>
        public BPControlWithTokens()
        {
            ShowTokenDialogItem = true;
            GetAvailableTokens += HandleGetTokens;
        }

        /// <summary>
        /// Leaves the request alone if another handler already set Handled. Otherwise it gathers
        /// the selected item's own tokens, when it implements ISupportTokens, followed by the
        /// tokens the current session makes available to it, and lets TokenHelper turn them into
        /// menu entries; with no current item the answer is an empty array, not null.
        /// </summary>
        private void HandleGetTokens(object sender, Obnevio.RequestEventArgs<TokenListMenuItem[]> e)
        {
            if (!e.Handled)
            {
                List<TokenListMenuItem> newArray = new List<TokenListMenuItem>();

                ISessionItem selectedItem = BPManager.Instance.CurrentItem;
                Session currentSession = BPManager.Instance.CurrentSession as Session;

                if (selectedItem != null)
                {
                    List<Token> targetTokens = new List<Token>();
                    if (selectedItem is ISupportTokens)
                    {
                        targetTokens.AddRange(((ISupportTokens)selectedItem).GetTokens());
                    }

                    targetTokens.AddRange(currentSession.GetItemAvailableTokens(selectedItem));

                    TokenHelper.AddTokensToMenu(targetTokens, newArray);
                }

                e.Value = newArray.ToArray();
            }
        }
    }
}
