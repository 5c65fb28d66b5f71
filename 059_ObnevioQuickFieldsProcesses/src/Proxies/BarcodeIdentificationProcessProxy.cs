/*
 * Exposes the barcode process as an identification step: it inherits the barcode settings and adds
 * a browsable, editable identification condition. The IIdentificationCondition members never
 * return null, substituting a new empty composite when no condition is set. The converter
 * attributes name the image and paged barcode classes to use when a saved document-category
 * process is converted to those categories.
 */
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.QuickFields.Processes.Proxies
{
    #region BarcodeIdentificationProcessProxy Class
    /// <summary>
    /// Provides barcode identification process
    /// </summary>
    [SRDisplayName("BarcodeProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SerializationProcessConverter(ProcessCategoryTypes.Document, ProcessCategoryTypes.Image, typeof(BarcodeProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Document, ProcessCategoryTypes.PagedDocument, typeof(BarcodePagedProcessProxy))]
    [SRBitmap("BarcodeProcess")]
    [DesignerCategory("identification")]
    [SRDescription("BarcodeProcessDesc")]
    public sealed class BarcodeIdentificationProcessProxy : BarcodeProcessProxy, IIdentificationCondition
    {
        #region Conditions Access
        /// <summary>
        /// Overridden only to attach the condition editor, help and Sortable(25) attributes;
        /// storage stays in the base.
        /// </summary>
        [SRDisplayName("IdConditionDisplayName")]
        [SRInstructions("IdConditionDescription")]
        [Sortable(25)]
        [Browsable(true)]
        [Editor(typeof(ConditionExTypeEditor), typeof(UITypeEditor))]
        [EditControl(typeof(ConditionExEditControl), ShowInstructions = true)]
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

        /// <summary>
        /// When no condition is set, each call returns a new empty composite, so anything added to
        /// it is not stored on this process.
        /// </summary>
        IConditionNode IIdentificationCondition.Condition
        {
            get
            {
                if (IdentificationCondition == null)
                {
                    return new CompositeConditionEx();
                }
                else
                {
                    return this.IdentificationCondition;
                }
            }
        }

        /// <summary>
        /// Like Condition, this uses a fresh empty composite when no IdentificationCondition is
        /// set.
        /// </summary>
        IEnumerable IIdentificationCondition.ConditionNodes
        {
            get
            {
                // base and this give the same value here, since the override only forwards.
                return (base.IdentificationCondition ?? new CompositeConditionEx()).Conditions;
            }
        }

        #endregion
    }
    #endregion
}
