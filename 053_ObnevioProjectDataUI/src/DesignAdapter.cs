/*
 * Runs a trial query for a criteria set at design time. It builds a new Criteria from the given
 * one and gathers its parameters, either the custom-query parameters or one per criterion. The
 * user fills them in through ReplaceParametersDialog, and the values go back into that Criteria.
 * The base Adapter then executes the query, and the row count or the error message is shown in a
 * message box.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Project.Data;

namespace Obnevio.Project.Data.UI
{
    /// <summary>
    /// Provides an adapter that will open database connections and issue data source queries using 
    /// provided connection string and query information.
    /// </summary>
    public class DesignAdapter : Adapter
    {
        /// <summary>
        /// Initializes an instance of the DesignAdapter class using the provided source information.
        /// </summary>
        /// <param name="source">Describes the connection to the data source.</param>
        public DesignAdapter(SourceInformation source) : base(source)
        {
        }

        /// <summary>
        /// Returns false only when the user cancels the parameter dialog; a failing query still
        /// returns true because its error is shown, not thrown.
        /// </summary>
        public bool TestQuery(IWin32Window parent, Criteria criteria)
        {
            // All later edits and the executed command use this new Criteria object rather than
            // the argument.
            Criteria actualCriteria = new Criteria(criteria);
            InputParameterCollection parameters;
            if (actualCriteria.HasCustomQuery)
            {
                // A custom query without a parameter collection gets an empty one, so the dialog
                // is skipped.
                if (actualCriteria.CustomCriteriaParameters == null)
                    parameters = new InputParameterCollection();
                else
                    parameters = actualCriteria.CustomCriteriaParameters;
            }
            else
            {
                // Each criterion becomes a parameter named after its column, e.g. a criterion on
                // column "Id" with value "5" yields parameter "Id" = "5" with the same data type.
                parameters = new InputParameterCollection();
                foreach (Criterion criterion in actualCriteria)
                {
                    InputParameter param = new InputParameter();
                    param.Name = criterion.Column.Name;
                    param.Value = criterion.Value;
                    param.DataType = criterion.DataType;
                    parameters.Add(param);
                }
            }
            if (parameters.Count > 0)
            {
                using (ReplaceParametersDialog dlg = new ReplaceParametersDialog(parameters))
                {
                    if (dlg.ShowDialogRtl(parent) != DialogResult.OK)
                        return false;
                }
                // Custom-query parameters were edited in place, since the dialog received
                // CustomCriteriaParameters itself, so only built-in criteria need values copied
                // back.
                if(!actualCriteria.HasCustomQuery)
                {
                    foreach (InputParameter param in parameters)
                    {
                        foreach (Criterion criterion in actualCriteria)
                        {
                            // Matched by column name; the break means only the first criterion on
                            // a column receives the edited value.
                            if (criterion.Column.Name == param.Name)
                            {
                                criterion.Value = param.Value;
                                criterion.DataType = param.DataType;
                                break;
                            }
                        }
                    }
                }
            }
            try
            {
                // The command is rebuilt from the edited criteria before execution; a null result
                // counts as 0 rows.
                this.InitializeCommand(actualCriteria);
                List<Row> rows = base.ExecuteAllResults();
                RtlMessageBox.Show(parent,string.Format(Resources.TestQuerySuccess, (rows == null ? 0 : rows.Count)),
                    Resources.TestQueryCaption, MessageBoxButtons.OK,
                     MessageBoxIcon.Asterisk);
            }
            catch(System.Exception ex)
            {
                RtlMessageBox.ShowError(parent, ex.Message, Resources.TestQueryCaption);
            }
            return true;

        }
    }
}
