using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// A simple context menu for Auto Data Annotations
    /// </summary>
    class AutoOMRZoneContextMenu : ZoneContextMenu
    {
        /// <summary>
        /// Whether the label item is shown in the menu; true unless the five-argument constructor
        /// passes false.
        /// </summary>
        bool showLabel = true;

        public AutoOMRZoneContextMenu(object context, ZoneCollection collection, Zone zone, ZoneDesigner designer)
            : base(context, collection, zone, designer)
        {
        }

        public AutoOMRZoneContextMenu(object context, ZoneCollection collection, Zone zone, ZoneDesigner designer, bool showLabel)
            : base(context, collection, zone, designer)
        {
            this.showLabel = showLabel;
        }

        /// <summary>
        /// The base menu items are not generated; the menu holds only Delete.
        /// </summary>
        protected override void OnGenerateContextMenu(LfMenu menu)
        {
            LfMenuItem deleteItem = LfMenuItem.CreateDynamicMenuItem("Delete", this.DeleteZoneClicked, this.DeleteZoneUpdated);
            menu.Items.Add(deleteItem);
        }

        protected override void DeleteZoneClicked(object sender, Obnevio.CommandClickedArgs args)
        {
            //don't call base, this will insure the zone is not added back

            // Use designer to remove the zone so any other designer behavior can be configured as necesssary.
            this.Designer.NotifyAnnotationRemoved(this, this.Zone);
        }

        protected override void DeleteZoneUpdated(object sender, Obnevio.CommandUpdateArgs args)
        {
            // Check with the ZoneCollection and its ZoneTemplate to see if we've reached the minimum amount of zones.
            args.Enabled = this.ZoneCollection.Count > this.ZoneCollection.Template.MinimumZones;
        }

        protected override bool AddLabelItem
        {
            get
            {
                return showLabel;
            }
        }

    }
}
