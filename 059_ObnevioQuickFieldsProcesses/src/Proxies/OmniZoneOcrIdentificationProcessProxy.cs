/*
 * Makes the zone OCR process usable as an identification step by adding an identification
 * condition with its editor, help and sort attributes. The base class stores the condition, and
 * this class only exposes it. The explicit interface members hand out an empty composite condition
 * when none is set, so their callers never get null. Serialization converters map this type to the
 * preprocess and paged variants.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Interop.BPINTERFACES10Lib;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Conditions;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Provides access to the OmniPage Zone OCR process.
    /// </summary>
    [SRDisplayName("OmniZoneOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("OmniZoneOCRProcessDesc")]
    [DesignerCategory("identification")]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Preprocess, typeof(OmniZoneOcrProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Paged, typeof(OmniZoneOcrPagedProcessProxy))]
    [System.ComponentModel.Designer(typeof(FormattedConditionDesigner), typeof(IConditionExEditControlDesigner))]
    public sealed class OmniZoneOcrIdentificationProcessProxy : OmniZoneOcrProcessProxy, IIdentificationCondition
    {
        #region Properties

        /// <summary>
        /// Overridden only to attach editor and help attributes; reads and writes go straight to
        /// the base property.
        /// </summary>
        [SRDisplayName("IdConditionDisplayName")]
        [SRInstructions("IdConditionDescription")]
        [Sortable(35)]
        [System.ComponentModel.Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [EditControl(typeof(ConditionExEditControl), false, ShowInstructions = true)]
        [HREditPanelHelp("IdCondition_Title", "IdCondition_Text")]
        public override CompositeConditionEx IdentificationCondition
        {
            get { return base.IdentificationCondition; }
            set { base.IdentificationCondition = value; }
        }

        #endregion //Properties

        #region IIdentificationCondition Members

        System.Collections.IEnumerable IIdentificationCondition.ConditionNodes
        {
            // Uses an empty composite condition when none is set, like Condition below.
            get { return (base.IdentificationCondition ?? new CompositeConditionEx()).Conditions; }
        }

        /// <summary>
        /// With no condition set, each read returns a new empty CompositeConditionEx, so anything
        /// added to it is not kept on this proxy.
        /// </summary>
        IConditionNode IIdentificationCondition.Condition
        {
            get
            {
                if (base.IdentificationCondition == null)
                    return new CompositeConditionEx();
                else
                    return base.IdentificationCondition;
            }
        }
        #endregion //IIdentificationCondition Members
    }
}
