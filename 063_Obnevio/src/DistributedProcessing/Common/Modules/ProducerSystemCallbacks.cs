/*
 * Holds a ModuleLicense as a settable property, nothing else.
 */
namespace Obnevio.DistributedProcessing.Common.Modules
{
    public class ProducerSystemCallbacks
    {
        public ModuleLicense ModuleLicense { get; set; }
    }
}
