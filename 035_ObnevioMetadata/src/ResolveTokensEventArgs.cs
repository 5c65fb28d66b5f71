using Obnevio.Metadata;
using Obnevio.Metadata.UI;
using static Obnevio.Metadata.UI.ControlWithTokens;
using System;
using System.Collections.Generic;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represent an event to resolve tokens that have no default value in an Unknown provider
    /// </summary>
    public class ResolveTokensEventArgs : EventArgs
    {
        #region Properties

        /// <summary>Gets or sets the tokens that has no default value</summary>
        /// <value>The tokens with no values.</value>
        public string[] Tokens { get; set; }


        /// <summary>
        /// A list of customized tokens.
        /// 
        /// Example: There are multiple sections in a bool template, and they have to be mutually exclusive.
        /// By using a customized token, the display control can be formatted as a menu.
        /// </summary>
        public string[] CustomTokens { get; set; }
        #endregion

        /// <summary>
        /// Retrive tokens from the current token menu
        /// </summary>
        public string[] GetTokensFromMenu(List<TokenListMenuItem> tokenMenu)
        {
            var menuTokens = new List<string>();
            if (tokenMenu != null)
            {
                foreach(var menu in tokenMenu)
                {
                    // An item with a submenu contributes only its descendants, visited
                    // depth-first; its own Value and Display are skipped. A null tokenMenu yields
                    // an empty array, and duplicates are kept.
                    if(menu.SubMenu != null)
                    {
                        menuTokens.AddRange(this.GetTokensFromMenu(menu.SubMenu));
                    }
                    else
                    {
                        // A leaf gives its Value when that is a string, otherwise its Display
                        // text. For example, a leaf with Value "x" followed by a submenu holding a
                        // leaf with Value 5 and Display "Five" gives { "x", "Five" }.
                        if (menu.Value is string)
                        {
                            menuTokens.Add(menu.Value.ToString());
                        }
                        else
                        {
                            menuTokens.Add(menu.Display);
                        }
                    }
                }
            }
            return menuTokens.ToArray();
        }
    }
}
