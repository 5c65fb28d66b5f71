/*
 * Designer for region-based process items. Committing a zone change runs the Action.TestProcess
 * command against the item, but only while the AutoTestProcessZone option is set.
 */
using System;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.Project.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class MultiRegionProcessDesigner : RegionProcessDesignerBase, IMultiRegionProcessDesigner
    {

        #region Public Members

        public virtual void NotifyZoneChangeCommitted(Annotation zone)
        {
            TestProcessWhenZoneChanged();
        }
        # endregion 

        #region Protected Members

        protected override void OnInitialize(ISessionItem value)
        {
            base.OnInitialize(value);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Read from the options on each access, so changing the option takes effect at the next
        /// committed zone change.
        /// </summary>
        protected virtual bool AutoTestZone
        {
            get
            {
                return BPManager.Instance.Options.AutoTestProcessZone;
            }
        }

        protected virtual IZoneItem ZoneItem
        {
            get
            {
                // Null when the item is not an IZoneItem.
                return Item as IZoneItem;
            }
        }

        protected virtual void TestProcessWhenZoneChanged()
        {
            if (AutoTestZone)
            {
                BaseProject.CommandManager["Action.TestProcess"].Click(this, Item, CommandSource.Unknown);
            }
        }

        #endregion

    }
}
