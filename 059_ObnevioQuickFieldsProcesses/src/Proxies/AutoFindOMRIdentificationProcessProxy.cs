/*
 * Presents the auto-find OMR process as an identification step, exposing its identification
 * condition to the designer and, through IIdentificationCondition, to other callers. The converter
 * attributes map this identification form to the preprocess and process forms. The interface
 * members never return null: when no condition is set they return an empty list or a fresh empty
 * composite condition.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("AutoFindOMRProcessDisplayName")]
    [Designer(typeof(Obnevio.QuickFields.Processes.Designers.AutoOMRItemDesigner), typeof(BPItemDesigner))]
    [SRCategory("ProcessesCategory")]
    [SRDescription("AutoFindOMRProcessDesc")]
    [SRBitmap("AutoOMRIcon")]
    [DesignerCategory("identification")]
    [SerializationProcessConverterAttribute(ProcessCategoryTypes.Identification, ProcessCategoryTypes.PreProcess, typeof(AutoFindOMRProcessProxy))]
    [SerializationProcessConverterAttribute(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Process, typeof(AutoFindOMRPagedProcessProxy))]
    public sealed class AutoFindOMRIdentificationProcessProxy : AutoFindOMRProcessProxy, IIdentificationCondition
    {
        /// <summary>
        /// Gets the condition object used for ID
        /// </summary>
        [SRDisplayName("IdConditionDisplayName")]
        [SRInstructions("IdConditionDescription")]
        [Sortable(200)]
        [Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [EditControl(typeof(ConditionExEditControl), false, ShowInstructions = true)]
        [HREditPanelHelp("IdCondition_Title", "IdCondition_Text")]
        public override CompositeConditionEx IdentificationCondition
        {
            // The override only attaches designer and editor attributes; the value is stored by
            // the base.
            get { return base.IdentificationCondition; }
            set { base.IdentificationCondition = value; }
        }

        IEnumerable IIdentificationCondition.ConditionNodes
        {
            // With no condition this yields a new empty list, so callers can enumerate without a
            // null check; otherwise it yields the condition's own Conditions.
            get { return (this.IdentificationCondition == null) ? new List<IConditionNode>() : (IEnumerable)this.IdentificationCondition.Conditions; }
        }

        IConditionNode IIdentificationCondition.Condition
        {
            // The empty composite made here is never stored, so changes made to it are lost on the
            // next call.
            get { return (this.IdentificationCondition == null) ? new CompositeConditionEx() : (IConditionNode)this.IdentificationCondition; }
        }
    }
}
