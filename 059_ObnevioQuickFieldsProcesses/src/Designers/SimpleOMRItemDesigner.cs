/*
 * When a zone change is committed, runs the Action.TestProcess command on the whole item if the
 * AutoTestProcessZone setting is on. Viewing selects no zone first.
 */
using System;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;
using Type = System.Type;

namespace Obnevio.QuickFields.Processes.Designers
{
    public class SimpleOMRItemDesigner : FormProcessDesigner, Obnevio.BatchProcessor.ComponentModel.Design.IMultiRegionProcessDesigner
    {
        protected virtual bool AutoTestZone => Obnevio.QuickFields.QFSettings.Current.AutoTestProcessZone;

        protected override bool SelectFirstZoneAfterViewing
        {
            get
            {
                return false;
            }
        }

        public void NotifyZoneChangeCommitted(Obnevio.BatchProcessor.ComponentModel.Annotations.Annotation zone)
        {
            TestProcessWhenZoneChanged();
        }

        /// <summary>
        /// The setting is read on each call, so a change to it applies to the next committed zone.
        /// </summary>
        protected virtual void TestProcessWhenZoneChanged()
        {
            if (AutoTestZone)
            {
                Obnevio.Project.BaseProject.CommandManager["Action.TestProcess"].Click(Item); // test the entire formprocess
            }
        }
    }
}
