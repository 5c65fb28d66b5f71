/*
 * Sets up the lookup process on top of DataProcessProxy, passing the "Lookup.BPProcessEx.1"
 * identifier to the base constructor. Its only member overrides Criteria so the search criteria
 * use the QuickFields criteria edit control, sort position and help text; the value itself is
 * still stored and handled by the base class.
 */
using System.ComponentModel;
using Obnevio.Base;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.Project.Data.UI;
using Obnevio.Project.Data;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Revision.UI;
using DesignerCategoryAttribute = System.ComponentModel.DesignerCategoryAttribute;
using Obnevio.QuickFields.Processes.UI;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Lookup Process Proxy.
    /// </summary>
    [SRDisplayName("LookupProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("LookupProcessDesc")]
    [SRBitmap("LookupIcon")]
    [DesignerCategory("identification|process")]
    [ProcessTypeConversion((ProcessCategoryTypes)6)]
    [LicenseFlag("Lookup")]
    [HelpTopic(Keyword = "Lookup")]
    public sealed class LookupProcessProxy : DataProcessProxy
    {
        /// <summary>
        /// Constructs a new instance of the proxy.
        /// </summary>
        public LookupProcessProxy()
            : base("Lookup.BPProcessEx.1")
        {
        }

        /// <summary>
        /// Gets or sets the search criteria for this object.
        /// </summary>
        /// <value>The search criteria for this object.</value>
        [SRDisplayName("LookupCriteriaDisplayName")]
        [Sortable(3)]
        [EditControl(typeof(QFCriteriaEditControl), false)]
        [HREditPanelHelp("LookupCriteriaDisplayName", "LookupCriteriaHelpItem")]
        public override Criteria Criteria
        {
            // The getter returns the base value unchanged; the override exists only to carry the
            // editor and help attributes above.
            get { return base.Criteria; }
            // The setter stores the value in the base class, so any handling of changes there
            // still applies.
            set { base.Criteria = value; }
        }
    }
}
