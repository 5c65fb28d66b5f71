/*
 * Designer for the profiles root that adds no behaviour of its own and relies on
 * BPTypedItemDesigner for everything.
 */
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class ProcessProfilesRootDesigner: BPTypedItemDesigner<ProcessProfilesRoot>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessProfilesRootDesigner()
            : base()
        {
        }
    }
}
