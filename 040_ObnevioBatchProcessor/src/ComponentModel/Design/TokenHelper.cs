/*
 * Builds token menus, gathers tokens for token-aware editors, and supplies the token binding
 * dialog with images and its root node text. The static constructor hooks the dialog's static
 * request events once, on the first use of TokenHelper, so the handlers only answer after that.
 * AddTokensToMenu turns a flat token sequence into a menu with one level of category submenus.
 * GetAllTokens collects the tokens of the current session's enabled items in a fixed order.
 */
using Obnevio.BatchProcessor.ComponentModel;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.UI.Tokens;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public static class TokenHelper
    {
        /// <summary>
        /// Initializes static members of the <see cref="TokenHelper"/> class.
        /// </summary>
        static TokenHelper()
        {
            // Token dialog image and text

            TokenBindingDialog.GetImageStatic += new EventHandler<RequestEventArgs<Image, string>>(TokenBindingDialog_GetImageStatic);
            // The handlers stay subscribed for the life of the process, since the events are
            // static and nothing here removes them.
            TokenBindingDialog.GetRootNodeTextStatic += new EventHandler<RequestEventArgs<string>>(TokenBindingDialog_GetRootNodeTextStatic);
            TokenBindingDialog.HelpTopic = "Token Dialog";
        }

        /// <summary>
        /// Adds token to token menu.
        /// </summary>
        /// <param name="tokens">The tokens to add.</param>
        /// <param name="tokenMenu">The token menu.</param>
        public static void AddTokensToMenu(IEnumerable<Token> tokens, IList<TokenListMenuItem> tokenMenu) 
        {
            // Passing no callback means every token is added.
            AddTokensToMenu(tokens, tokenMenu, (TokenValidateCallback)null);
        }

        /// <summary>
        /// Adds tokens to the menu.
        /// </summary>
        /// <param name="tokens">The tokens to add.</param>
        /// <param name="tokenMenu">The token menu.</param>
        /// <param name="validationCallback">The validation callback method.</param>
        public static void AddTokensToMenu(
            IEnumerable<Token> tokens, 
            IList<TokenListMenuItem> tokenMenu, 
            TokenValidateCallback validationCallback)
        {
            // A null sequence adds nothing and leaves the menu as it is.
            if (tokens == null)
            {
                return;
            }

            foreach (Token token in tokens)
            {
                // Tokens the callback rejects are skipped; the callback is only asked when one is
                // given.
                if (validationCallback != null && !validationCallback(token))
                {
                    continue;
                }
                
                // Tokens without a category go straight onto the top level. For example, token A
                // with no category and tokens B and C in category Fields give the menu A,
                // Fields[B, C], in order of first appearance.
                if (string.IsNullOrEmpty(token.Category))
                {
                    tokenMenu.Add(
                        new TokenListMenuItem(
                            token.DisplayName,
                            token.Name,
                            token.Type.HasFlag(TokenType.MultiValued)));
                }
                else
                {
                    bool notFound = true;
                    
                    // Only top-level items that already have a submenu and whose display text
                    // equals the category are matched. Items already in the menu, including those
                    // from an earlier call, can therefore receive the token, and submenus are not
                    // searched any deeper.
                    foreach (TokenListMenuItem item in tokenMenu)
                    {
                        if (item.SubMenu != null && item.Display == token.Category)
                        {
                            // The third argument marks tokens of MultiValued type.
                            item.SubMenu.Add(new TokenListMenuItem(
                                        token.DisplayName,
                                        token.Name,
                                        token.Type.HasFlag(TokenType.MultiValued)));

                            notFound = false;
                            break;
                        }
                    }

                    if (notFound)
                    {
                        // No matching submenu exists yet, so one is made, labelled with the
                        // category and given the parent token's key when there is one, and
                        // appended at the end of the menu.
                        TokenListMenuItem subItem = new TokenListMenuItem(token.Category, token.Parent != null ? token.Parent.Key : null);
                        subItem.SubMenu = new List<TokenListMenuItem>();
                        subItem.SubMenu.Add(new TokenListMenuItem(
                                        token.DisplayName,
                                        token.Name,
                                        token.Type.HasFlag(TokenType.MultiValued)));
                        tokenMenu.Add(subItem);
                    }
                }
            }
        }

        public delegate bool TokenValidateCallback(Token token);

        /// <summary>
        /// Returns all valid tokens.
        /// </summary>
        /// <returns>Tokens that are enabled and supports tokens.</returns>
        public static IEnumerable<Token> GetAllTokens()
        {
            // Requires a current session that is a Session.
            Session currentSession = (Session)BPManager.Instance.CurrentSession;

            List<ISupportTokens> itemCollection = new List<ISupportTokens>();

            itemCollection.Add(currentSession);

            if (currentSession.PreProcessing.Enabled)
            {
                itemCollection.Add(currentSession.PreProcessing);

                // Only enabled processes of an enabled pre-processing collection count. A
                // composite process adds its enabled token-aware children one level down, even
                // when it is not token-aware itself.
                foreach (ProcessProxy process in currentSession.PreProcessing)
                {
                    if (process.Enabled)
                    {
                        if (process is ISupportTokens) itemCollection.Add((ISupportTokens)process);

                        if (process is ICompositeProcessProxy)
                        {
                            foreach (ProcessProxy child in ((ICompositeProcessProxy)process).ChildProcesses)
                            {
                                if (child.Enabled)
                                    if (child is ISupportTokens) itemCollection.Add((ISupportTokens)child);
                            }
                        }
                    }
                }
            }

            // Each enabled document class adds itself and each of its four enabled process
            // collections, but not the processes inside those collections.
            for (int i = 0; i < currentSession.ClassManager.Count; i++)
            {
                Obnevio.BatchProcessor.ComponentModel.DocumentClass documentClass = currentSession.ClassManager[i];

                if (documentClass.Enabled)
                {
                    itemCollection.Add(documentClass);

                    if (documentClass.Identifications.Enabled)
                    {
                        itemCollection.Add(documentClass.Identifications);
                    }

                    if (documentClass.ImageProcesses.Enabled)
                    {
                        itemCollection.Add(documentClass.ImageProcesses);
                    }

                    if (documentClass.EndIdentifications.Enabled)
                    {
                        itemCollection.Add(documentClass.EndIdentifications);
                    }

                    if (documentClass.PostProcesses.Enabled)
                    {
                        itemCollection.Add(documentClass.PostProcesses);
                    }
                }
            }

            // Tokens are joined in collection order without removing duplicates, and the list is
            // returned behind a read-only wrapper.
            List<Token> tokenList = new List<Token>();
            foreach (ISupportTokens supportToken in itemCollection)
            {
                tokenList.AddRange(supportToken.GetTokens());
            }

            return tokenList.AsReadOnly();
        }

        #region Events

        /// <summary>
        /// Handles the GetImage event of the token dialog.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private static void TokenBindingDialog_GetImageStatic(object sender, RequestEventArgs<Image, string> e)
        {
            // Without a manager instance and an item finder, e.Value is left as it was.
            if (BPManager.HasInstance && BPManager.Instance.ItemFinder != null)
            {
                ISessionItem item = null;

                // UserData names the node: "rootCategory" is the session, "Fields" and "Wildcards"
                // get fixed icons, the current engine's ProgId gets the scanner icon, and any
                // other key is looked up as a configuration item.
                if (e.UserData == "rootCategory")
                {
                    item = BPManager.Instance.CurrentSession;
                }
                else if (e.UserData == "Fields")
                {
                    // The icon is disposed once converted; the bitmap returned by ToBitmap is a
                    // separate image handed to the dialog.
                    using (Icon icon = new Icon(Resources.FieldsIcon, 16, 16))
                    {
                        e.Value = icon.ToBitmap();
                    }
                }
                else if (e.UserData == "Wildcards")
                {
                    using (Icon icon = new Icon(Resources.Wildcards, 16, 16))
                    {
                        e.Value = icon.ToBitmap();
                    }
                }
                else if (BPManager.HasInstance && BPManager.Instance.CurrentSession != null)
                {
                    ISession session = BPManager.Instance.CurrentSession;

                    if (session.EngineManager != null && session.EngineManager.CurrentEngine != null && e.UserData == session.EngineManager.CurrentEngine.ProgId)
                    {
                        using (Icon icon = new Icon(Resources.ScannerSetupIcon, 16, 16))
                        {
                            e.Value = icon.ToBitmap();
                        }
                    }
                    else
                    {
                        item = BPManager.Instance.ItemFinder.FindConfigurationItem(e.UserData);
                    }
                }
                
                // Items resolve to the image of their Bitmap attribute; an item without one, or
                // with no image, leaves e.Value unchanged.
                if (item != null)
                {
                    Obnevio.ComponentModel.BitmapAttribute attr = AttributeHelper.GetAttribute<Obnevio.ComponentModel.BitmapAttribute>(item);

                    Image image = attr == null ? null : attr.Image;

                    if (image != null)
                    {
                        e.Value = image;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the GetRootNodeText event of the token dialog.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        private static void TokenBindingDialog_GetRootNodeTextStatic(object sender, RequestEventArgs<string> e)
        {
            // Falls back to the base project's name when no session is open.
            if (BPManager.HasInstance && BPManager.Instance.CurrentSession != null)
            {
                e.Value = BPManager.Instance.CurrentSession.Name;
            }
            else
            {
                e.Value = Project.BaseProject.Name;
            }
        }

        #endregion
    }
}
