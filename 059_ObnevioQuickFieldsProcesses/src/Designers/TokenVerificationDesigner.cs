/*
 * Supplies the token-verification editor with its choices: delimiters, the data source's tables
 * and columns through DesignAdapter, and the tokens other items make available to this one. Table
 * and column discovery run lazily and their results stay in DesignAdapter. RequestTableList
 * rediscovers only when the list is empty or refresh is true, and UpdateColumns only when the
 * table has no columns. A change to the Source property resets the adapter and refreshes the
 * Verifications value in the property viewer.
 */
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.Collections;
using Obnevio.Project.Data;
using Obnevio.QuickFields.Processes.Proxies;
using static Obnevio.QuickFields.Processes.UI.TokenVerificationInformationEditor;
using static Obnevio.UI.ControlWithTokens;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.QuickFields.Processes.Designers
{
    internal class TokenVerificationDesigner : DataSourceProcessDesigner, IDesigner
    {
        public bool IsAdapterSet => ValidateSource(Proxy.Source);

        /// <summary>
        /// A new array is built on each read. Each entry pairs the stored delimiter with its shown
        /// text, and only the space uses a resource string for display.
        /// </summary>
        public object[] Delimiters => new object[] { 
                            new Display<string>(" ", Resources.SpaceDelimiter), 
                            new Display<string>(",", ","), 
                            new Display<string>(".", "."), 
                            new Display<string>(";", ";"), 
                            new Display<string>(":", ":"), 
                            new Display<string>("|", "|") ,
                            new Display<string>("-", "-")
                        };

        protected virtual TokenVerificationProxy Proxy => (TokenVerificationProxy)Item;

        public TableCollection RequestTableList(bool refresh)
        {
            if (DesignAdapter.TableNames.IsEmpty || refresh)
            {
                DesignAdapter.DiscoverDatabaseTables();
            }
            return DesignAdapter.TableNames;
        }

        public bool UpdateColumns(Obnevio.Project.Data.Table table)
        {
            if (table != null)
            {
                if (table.Columns == null || table.Columns.IsEmpty)
                {
                    DesignAdapter.DiscoverTableColumns(table);
                }
            }
            // Returns false for a null table, and also when discovery still leaves the table with
            // no columns.
            return null != table && null != table.Columns && !table.Columns.IsEmpty;
        }

        public virtual List<TokenListMenuItem> RequestTokenList()
        {
            // returns the tokens available for the process
            List<TokenListMenuItem> menuItems = new List<TokenListMenuItem>();

            ISessionItem item = Item;
            Session session = BPManager.Instance.CurrentSession as Session;

            if (item != null && session != null)
            {
                // Copied into a list so entries can be removed; looping over ToArray avoids
                // changing the list inside its own foreach.
                List<Token> tokens = new List<Token>(session.GetItemAvailableTokens(item));

                // get rid of tokens that were created by this process
                foreach (Token token in tokens.ToArray())
                {
                    if (token.Parent == item)
                    {
                        tokens.Remove(token);
                    }
                }
                TokenHelper.AddTokensToMenu(tokens, menuItems);
            }

            return menuItems;
        }

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if ("Source" == propertyName)
            {
                // Runs before the base handler, so the adapter built for the old source is
                // discarded first.
                ResetDesignAdapter();
                if (BPManager.Instance.PropertyViewer != null)
                {
                    BPManager.Instance.PropertyViewer.RefreshValues(nameof(Proxy.Verifications));
                }
            }

            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }
    }
}
