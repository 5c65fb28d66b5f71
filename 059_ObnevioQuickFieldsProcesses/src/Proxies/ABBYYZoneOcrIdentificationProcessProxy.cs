/*
 * Item-level variant of the zone OCR process, used for identification. It re-exposes the inherited
 * IdentificationCondition with editor, edit-control and help attributes, and implements
 * IIdentificationCondition over it. Its converter attributes pair it with the session and
 * container variants for conversion out of the Item category. Both interface members tolerate a
 * null condition: ConditionNodes yields an empty array and Condition yields a new empty
 * CompositeConditionEx.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.QuickFields.ComponentModel.Conditions;
using Obnevio.ComponentModel;


namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("ABBYYZoneOCRProcessDisplayName"), SRDescription("OmniZoneOCRProcessDesc"), SRCategory("ProcessesCategory")]
    [DesignerCategory("identification")]
    [SerializationProcessConverter(ProcessCategoryTypes.Item, ProcessCategoryTypes.Session, typeof(ABBYYZoneOcrProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Item, ProcessCategoryTypes.Container, typeof(ABBYYZoneOcrPagedProcessProxy))]
    [Designer(typeof(FormattedConditionDesigner), typeof(IConditionExEditControlDesigner))]
    public sealed class ABBYYZoneOcrIdentificationProcessProxy
        : ABBYYZoneOcrProcessProxy, IIdentificationCondition
    {
        [SRDisplayName("IdConditionDisplayName"), SRInstructions("IdConditionDescription")]
        [Sortable(35)]
        [Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [EditControl(typeof(ConditionExEditControl), false, ShowInstructions = true)]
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
        /// Reads Conditions directly. A null IdentificationCondition yields no condition nodes.
        /// </summary>
        IEnumerable IIdentificationCondition.ConditionNodes
        {
            get { return base.IdentificationCondition == null ? new object[0] : (IEnumerable)base.IdentificationCondition.Conditions; }
        }

        IConditionNode IIdentificationCondition.Condition
        {
            get 
            {
                if (base.IdentificationCondition == null)
                {
                    // With a null condition, each call returns a fresh object that is never
                    // stored, so changes made to it do not reach the proxy.
                    return new CompositeConditionEx();
                }
                else
                {
                    return base.IdentificationCondition; 
                }
                
            }
        }

        #endregion
    }
}
