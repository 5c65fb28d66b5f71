using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// The proxy for the invert process.
    /// </summary>
    [SRDisplayName("InvertProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("InvertIcon")]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    [SRDescription("InvertProcessDesc")]
    [SRBeforeProcessImage("InvertBeforeImage")]
    [SRAfterProcessImage("InvertAfterImage")]
    public class InvertProcessProxy : ZoneProcessProxy
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public InvertProcessProxy()
            : base("BPPageFixClient91.Invert")
        {
            //Invert does not have zones.  
            MinimumZones = 0;
            // With MinimumZones and MaximumZones both 0, the zone list is cleared and hidden. This
            // removes any zones the base constructor may have added.
            MaximumZones = 0;
            ShowZones = false;
            Zones.Clear();
        }
    }
}
