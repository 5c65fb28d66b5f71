using static Obnevio.QuickFields.Processes.Revision.Design.DataProcessDesigner;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Revision.Design;
using Obnevio.QuickFields.Processes.Revision.UI;
using static Obnevio.UI.ControlWithTokens;
using System.Collections.Generic;

namespace Obnevio.QuickFields.Processes.Revision.Design
{
    /// <summary>
    /// Defines a object that supports the design of a VerificationProcess.
    /// </summary>
    public class VerificationProcessDesigner : DefaultProcessDesigner, VerificationActionControl.IDesigner, IEditPanelControlDesigner, VerificationCriteriaControl.IDesigner
    {
        /// <summary>
        /// Gets the default property name of the process.
        /// </summary>
        public override string DefaultPropertyName
        {
            get
            {
                return "Options";
            }
        }

        /// <summary>
        /// Gets the objects to use to restrict columns to use in the column list box.
        /// </summary>
        public object[] Delimiters
        {
            get
            {
                // Each entry pairs the stored delimiter with its display text; only the space gets
                // a readable label.
                return new object[] {
                    new Display<string>(" ", Resources.SpaceDelimiter),
                    new Display<string>(",", ","),
                    new Display<string>(".", "."),
                    new Display<string>(";", ";"),
                    new Display<string>(":", ":"),
                    new Display<string>("|", "|"),
                    new Display<string>("-", "-")
                };
            }
        }

        /// <summary>
        /// Updates a given table so that the column collection is populated.
        /// </summary>
        /// <param name="table">The table to look at.</param>
        /// <returns>Whether the table was successfully updated.</returns>
        public bool UpdateColumns(Table table)
        {
            if (table != null)
            {
                // Columns are discovered only when missing or empty, so a table that already has
                // columns is not queried again.
                if (table.Columns == null || table.Columns.IsEmpty)
                {
                    DesignAdapter.DiscoverTableColumns(table);
                }
            }
            // False for a null table or when discovery still leaves no columns.
            return (table != null && table.Columns != null && !table.Columns.IsEmpty);
        }

        /// <summary>
        /// Requests the token list that should be displayed to the user.
        /// </summary>
        /// <returns>The tokens to display.</returns>
        public List<TokenListMenuItem> RequestTokenList()
        {
            List<TokenListMenuItem> tokens = new List<TokenListMenuItem>();
            // The true argument is passed straight to the base token lookup.
            GetTokens(tokens, true);
            return tokens;
        }
    }
}
