using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// A Base Class for creating a ZoneIdentificationProcess in a Template of an application that supports BatchProcessor.ComponentModel
    /// </summary>
    [Designer(typeof(Obnevio.BatchProcessor.ComponentModel.Design.MultiRegionProcessDesigner), typeof(BPItemDesigner))]
    public abstract class MultiRegionProcess : ZoneProcessProxy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRegionProcess"/> class. 
        /// </summary>
        /// <param name="progId"></param>
        public MultiRegionProcess(string progId) : base(progId) { }

        /// <summary>
        /// Gets a collection of zones that are specifically used for Text Zones.
        /// </summary>
        /// <value></value>
        [EditControl("Obnevio.BatchProcessor.UI.MultiRegionEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [Browsable(true)]
        public override ZoneCollection Zones
        {
            // Overridden only to attach the multi-region edit control and make the zones
            // browsable; the collection itself is the base one.
            get { return base.Zones; }
        }

        /// <summary>
        /// Createss the zone properties template.
        /// </summary>
        /// <returns></returns>
        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The full type name is the settings key, so each concrete process type keeps its own
            // zone settings.
            return new MultiRegionZoneTemplate(this.GetType().FullName);
        }

        /// <summary>
        /// A ZoneEdit Template for MultiRegion
        /// </summary>
        public class MultiRegionZoneTemplate : ZonePropertiesTemplate
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="MultiRegionZoneTemplate"/> class.
            /// </summary>
            /// <param name="settingsKey">The settings key.</param>
            public MultiRegionZoneTemplate(string settingsKey)
                : base(settingsKey)
            {
                //Limits on edit behavior
                this.MinimumZones = 1;
                // Minimum and maximum of 1 mean the editor always holds exactly one region.
                this.MaximumZones = 1;
            }
        }
    }
}
