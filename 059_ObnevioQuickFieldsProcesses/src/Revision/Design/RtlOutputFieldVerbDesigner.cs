using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing;

namespace Obnevio.QuickFields.Processes.Revision.Design
{
    /// <summary>
    /// Data designer to set the output fields of a RealTimeLookup process.
    /// </summary>
    public class RtlOutputFieldVerbDesigner : RevisionProcessFieldVerbDesigner
    {
        #region Properties

        /// <summary>
        /// Gets the process as a RealTimeLookup process.
        /// </summary>
        public RealTimeLookupProcess RtlProcess
        {
            get
            {
                // The cast throws if the designer was built for a process that is not a
                // RealTimeLookupProcess.
                return (RealTimeLookupProcess)this.Process;
            }
        }

        /// <summary>
        /// Gets whether output fields will show their field icons in the field list.
        /// </summary>
        public override bool ShowFieldIcons
        {
            get
            {
                return this.RtlProcess.HasOptionFlag(LookupOptionFlags.FieldIcons);
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the RtlOutputFieldVerbDesigner class.
        /// </summary>
        /// <param name="process">The process to design.</param>
        public RtlOutputFieldVerbDesigner(RevisionProcess process) : base(process) { }

        /// <summary>
        /// Retrieves the field verbs for this process and item.
        /// </summary>
        /// <param name="item">The context item for retrival.</param>
        /// <param name="designer">The BPItemDesigner.</param>
        /// <returns>A set of FieldVerb objects.</returns>
        public override FieldVerb[] RetrieveFieldVerbs(ISessionItem item, BPItemDesigner designer)
        {
            List<FieldVerb> verbCollection = new List<FieldVerb>();
            BPFields fields = GetFields(item);
            if (fields != null)
            {
                // The verb order follows the process's output field list, not the item's field
                // order.
                foreach (DataOutputField outputFieldInfo in this.RtlProcess.OutputFieldAction.OutputFields)
                {
                    // Output fields whose name is not found on this item are skipped, so an item
                    // can get fewer verbs than the process has outputs.
                    FieldProperties realProperties = fields.FindField(outputFieldInfo.Field.Name);
                    if (realProperties != null)
                    {
                        CreateOutputFieldVerb(item, verbCollection, realProperties);
                    }
                }
            }
            return verbCollection.ToArray();
        }

        /// <summary>
        /// Creates a FieldVerb that represents an output field.
        /// </summary>
        /// <param name="contextItem">The current item.</param>
        /// <param name="verbCollection">The collection to add the verb instance to.</param>
        /// <param name="realProperties">The real properties to link the verb with.</param>
        protected virtual void CreateOutputFieldVerb(ISessionItem contextItem, List<FieldVerb> verbCollection, FieldProperties realProperties)
        {
            FieldContext context = new FieldContext(realProperties, contextItem, this);
            FieldVerb verb = new FieldVerb(this.Process.Name, context);
            verb.ToolTipText = string.Format(Resources.RTLOutputField, Process.Name);
            // This key must match the one checked in ResolveFieldVerbImage, or the verb shows no
            // image.
            verb.ImageKey = "RTLOutputFieldIcon";
            // The rank of 40 sets where this verb sits relative to verbs from other designers.
            verb.SuggestedRank = 40;
            verbCollection.Add(verb);
        }

        /// <summary>
        /// Resolves the field verb images.
        /// </summary>
        /// <param name="key">The image key of the verb.</param>
        /// <returns>The image for the key, or null if the key is unknown.</returns>
        public override Image ResolveFieldVerbImage(string key)
        {
            if (key == "RTLOutputFieldIcon")
            {
                // The icon is loaded at 16 by 16 and disposed here, so the returned bitmap is the
                // only surviving copy.
                using (System.Drawing.Icon icon = new System.Drawing.Icon(Resources.RTLOutputFieldIcon, new System.Drawing.Size(16, 16)))
                {
                    return icon.ToBitmap();
                }
            }
            // Unknown keys return null so other designers can resolve their own images.
            return null;
        }
    }
}
