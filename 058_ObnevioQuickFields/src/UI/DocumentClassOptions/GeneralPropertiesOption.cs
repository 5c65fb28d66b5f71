/*
 * Describes the general properties of a document class: its title, instructions and icon. It
 * builds a four-line summary of the repository location, authentication and count, and creates the
 * editor control for these settings.
 */
using System;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.QuickFields.UI.Properties;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    class GeneralPropertiesOption : DocumentClassOption
    {
        #region Public Constructors

        /// <summary>
        /// Constructs the option with default display name and help text.
        /// </summary>
        public GeneralPropertiesOption():base()
        {
            DisplayName = Resources.GeneralPropertiesTitle;
            Instructions = Properties.Resources.GeneralPropertiesInstructions;
            SetImage(Properties.Resources.QFDocumentClassIcon);
        }

        #endregion Public Constructors

        #region Public Methods

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            // The array has exactly four entries: a heading, then repository, authentication and
            // count lines, each formatted from a resource string.
            String[] list = new String[4];
            int index = 0;
            list[index++] = Resources.DocClassSummary_GeneralOptions;
            list[index++] = String.Format(Resources.DocClassSummary_Repository, docClass.ConnectionProfile.LocationToString());
            list[index++] = String.Format(Resources.DocClassSummary_Authentication, docClass.ConnectionProfile.AuthenticationToString());
            list[index++] = String.Format(Resources.DocClassSummary_Count, docClass.Count);
            // Only the heading line may wrap; the three value lines do not.
            wrapText = new bool[]{true, false, false, false};
            return list;
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            // The document class is not used here, so the new control holds no data yet.
            return new GeneralPropertiesOptionControl();
        }

        #endregion Public Methods
    }
}
