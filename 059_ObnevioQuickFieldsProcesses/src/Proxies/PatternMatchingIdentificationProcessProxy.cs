using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel.Conditions;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// This process inspects section(s) of the E-Document or Image to determine the contents of the document.  
    /// Regular expression patterns are used to locate field values from the document text 
    /// and then used to route the document. 
    /// </summary>
    [SRDisplayName("PatternMatchingProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("PatternMatchingIcon")]
    [DesignerCategory("identification")]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.PostProcess, typeof(PatternMatchingProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Paged, typeof(PatternMatchingPagedProcessProxy))]
    [Designer(typeof(FormattedConditionDesigner), typeof(IConditionExEditControlDesigner))]
    public class PatternMatchingIdentificationProcessProxy : PatternMatchingProcessProxy, IIdentificationCondition
    {
        /// <summary>
        /// Overridden only to attach the identification-condition editor and help metadata. Storage
        /// stays in the base class.
        /// </summary>
        [SRDisplayName("IdConditionDisplayName")]
        [SRInstructions("IdConditionDescription")]
        [Sortable(3)]
        [EditControl(typeof(ConditionExEditControl), false, ShowInstructions = true)]
        [Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [HREditPanelHelp("IdCondition_Title", "IdCondition_Text")]
        public override CompositeConditionEx IdentificationCondition
        {
            get
            {
                return base.IdentificationCondition;
            }
            set
            {
                base.IdentificationCondition = value;
            }
        }
        #region IIdentificationCondition Members

        /// <summary>
        /// ConditionNodes uses an empty composite when no IdentificationCondition is set; Condition
        /// returns it without a null check.
        /// </summary>
        IEnumerable IIdentificationCondition.ConditionNodes
        {
            get
            {
                return (this.IdentificationCondition ?? new CompositeConditionEx()).Conditions;
            }
        }

        IConditionNode IIdentificationCondition.Condition
        {
            get
            {
                return this.IdentificationCondition;
            }
        }
        #endregion
    }
}
