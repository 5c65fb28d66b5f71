using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Zone identification proxy that allows several recognition regions and shows them in the
    /// multi-region editor.
    /// </summary>
    [System.ComponentModel.Designer(typeof(MultiRegionProcessDesigner), typeof(Obnevio.BatchProcessor.BPItemDesigner))]
    public abstract class MultiRegionIdentificationProcess : ZoneIdentificationProcessProxy
    {
        /// <summary>
        /// Constructs a MultiRegionIdentificationProcess process that uses the specified PROGID to create its underlying COM object.
        /// </summary>
        public MultiRegionIdentificationProcess(string progId)
            : base(progId)
        { }

        [Obnevio.ComponentModel.EditControlAttribute("Obnevio.BatchProcessor.UI.MultiRegionEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions=true)]
        [System.ComponentModel.Browsable(true)]
        public override ZoneCollection Zones
        {
            get { return base.Zones; }
        }

        protected override Obnevio.BatchProcessor.ComponentModel.Design.ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The settings key is the runtime type's full name, so each derived process keeps its
            // own saved zone defaults.
            return new MultiRegionZoneTemplate(this.GetType().FullName);
        }

        /// <summary>
        /// Defines the default annotation rules for the multi region version of ZoneIdentificationProcessProxies.
        /// </summary>
        public class MultiRegionZoneTemplate : ZonePropertiesTemplate
        {
            public MultiRegionZoneTemplate(string settingsKey)
                : base(settingsKey)
            {
                // A process needs at least one zone and takes at most thirty.
                this.MinimumZones = 1;
                this.MaximumZones = 30;
            }
        }
    }
}
