/*
 * Serves the criteria edit control's requests for a data process: it checks the source, lists
 * tables and columns through the design adapter, opens dialogs that add or edit a criterion or a
 * custom query, and runs query tests. Discovered tables and columns stay cached in the design
 * adapter, and the RediscoverTables and RediscoverColumns flags, which Refresh sets, force the
 * next request to discover again. Changing the Source property resets the adapter and gives the
 * proxy a new, empty set of criteria.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

using Obnevio.QuickFields.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project.Data;
using Obnevio.Project.Data.UI;
using Obnevio.BatchProcessor;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.QuickFields.Processes.Designers
{
    /// <summary>
    /// Designer for <see cref="DataProcess"/>.
    /// </summary>
    public class DataProcessDesigner : DataSourceProcessDesigner, Project.Data.UI.CriteriaEditControl.IDesigner, IEditPanelControlDesigner
    {
        #region Public Methods
        #region CriteriaEditControl.IDesigner
        bool Project.Data.UI.CriteriaEditControl.IDesigner.IsAdapterSet
        {
            // True only when the proxy's current Source passes ValidateSource.
            get { return ValidateSource(Proxy.Source); }
        }
        bool Project.Data.UI.CriteriaEditControl.IDesigner.AllowCustomQueries
        {
            get { return true; }
        }
        TableCollection Project.Data.UI.CriteriaEditControl.IDesigner.RequestTableList(bool refresh)
        {
            // Discovery runs when the cache is empty, when the caller asks for a refresh, or after
            // Refresh set the flag; clearing the flag right after means one Refresh call causes
            // only one extra discovery.
            if (DesignAdapter.TableNames.IsEmpty || refresh || RediscoverTables)
            {
                DesignAdapter.DiscoverDatabaseTables();
                RediscoverTables = false;
            }

            return DesignAdapter.TableNames;
        }
        bool Project.Data.UI.CriteriaEditControl.IDesigner.AddNewCriterion(Criteria criteria, out Criterion criterion)
        {
            // Set first so the out parameter is null on every path that returns false.
            criterion = null;

            //validate args
            if (criteria == null || criteria.Table == null)
                return false;

            //discover columns
            if (criteria.Table.Columns == null || criteria.Table.Columns.IsEmpty || RediscoverColumns)
            {
                DesignAdapter.DiscoverTableColumns(criteria.Table);
                // RediscoverColumns is a single flag rather than one per table, so after one table
                // is rediscovered, other tables keep their cached columns unless those are empty.
                RediscoverColumns = false;

                // MergeColumns runs only after a fresh discovery, not when cached columns are
                // reused.
                criteria.MergeColumns();
            }
            
            //construct addCriteriaDialog
            List<TokenListMenuItem> tokenList = GetTokenList();
            // The same token list is passed for both token parameters.
            using (AddCriteriaDialog dlg = new AddCriteriaDialog(null, this, criteria.Table.Columns, tokenList, tokenList))
            {
                dlg.HelpTopic = "Lookup";
                dlg.RightToLeftLayout = true;
                // The dialog follows the main form's right-to-left setting and is owned by the
                // main form.
                dlg.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                {
                    // A criterion is added only when the dialog closes with OK; on cancel the
                    // criteria stay unchanged and false is returned.
                    criterion = criteria.Add(dlg.SelectedColumn, dlg.CriteriaValue);
                    return true;
                }
            }
            return false;
        }
        bool Project.Data.UI.CriteriaEditControl.IDesigner.RemoveCriterion(Criteria criteria, Criterion criterion)
        {
            return criteria.Remove(criterion);
        }
        /// <summary>
        /// Unlike AddNewCriterion, this method does not check criteria or its table for null before
        /// use.
        /// </summary>
        bool Project.Data.UI.CriteriaEditControl.IDesigner.EditCriterion(Criteria criteria, Criterion criterion)
        {
            //discover columns
            if (criteria.Table.Columns == null || criteria.Table.Columns.IsEmpty || RediscoverColumns)
            {
                DesignAdapter.DiscoverTableColumns(criteria.Table);
                RediscoverColumns = false;

                criteria.MergeColumns();
            }

            //construct dialog
            List<TokenListMenuItem> tokenList = GetTokenList();
            using (AddCriteriaDialog dlg = new AddCriteriaDialog(null, this, criterion, tokenList, tokenList))
            {
                dlg.HelpTopic = "Lookup";
                dlg.RightToLeftLayout = true;
                dlg.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                // The result only reports whether the dialog closed with OK; this method makes no
                // change to criteria itself.
                return dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK;
            }
        }
        bool Project.Data.UI.CriteriaEditControl.IDesigner.ShowCustomQueryEditor(Criteria criteria, bool readOnly)
        {
            using (CustomQueryEditor editor = new CustomQueryEditor(criteria))
            {
                editor.RightToLeftLayout = true;
                editor.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                List<TokenListMenuItem> tokenList = GetTokenList();
                editor.SetTokens(tokenList, tokenList);
                editor.ReadOnly = readOnly;
                // The owner here is Form.ActiveForm, while the criterion dialogs use the main
                // form.
                if (editor.ShowDialog(Form.ActiveForm) == DialogResult.OK)
                {
                    // The query and its parameters are copied back only on OK, so a cancelled or
                    // read-only session leaves the criteria as they were.
                    criteria.CustomCriteriaQuery = editor.CustomQuery;
                    criteria.CustomCriteriaParameters = editor.CustomParameters;
                    return true;
                }
            }
            return false;
        }
        bool Project.Data.UI.CriteriaEditControl.IDesigner.TestQuery(IWin32Window parent, Criteria criteria)
        {
            return DesignAdapter.TestQuery(parent, criteria);
        }
        #endregion

        /// <summary>
        /// Forces the designer to rediscover tables and columns.
        /// </summary>
        public void Refresh()
        {
            // Only the flags are set here; the actual discovery waits for the next table request
            // or the next criterion add or edit.
            this.RediscoverColumns = true;
            this.RediscoverTables = true;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Resets the design adapter and the criteria when the source changes.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <param name="oldValue">The previous value.</param>
        /// <param name="newValue">The new value.</param>
        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Only a change to Source triggers the reset; all other properties go straight to the
            // base handler.
            if ("Source" == propertyName)
            {
                ResetDesignAdapter();

                //reset criteria
                this.Proxy.Criteria = new Criteria();
                // When a property viewer exists, it reloads Criteria so it shows the new empty
                // criteria instead of the old ones.
                if (BPManager.Instance.PropertyViewer != null)
                    BPManager.Instance.PropertyViewer.Load("Criteria");
            }
            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Returns the proxy being designed.
        /// </summary>
        protected virtual DataProcessProxy Proxy
        {
            // A direct cast, so it throws InvalidCastException if Item is not a DataProcessProxy.
            get { return (DataProcessProxy)this.Item; }
        }
        #endregion
    }
}
