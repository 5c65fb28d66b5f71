using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor
{
    //This is the more app specific service container class
    //this should have all the services the framework needs for an application
    public class BPServices : ServiceContainer
    {
        protected internal virtual void InitializeServices()
        {
            // Registers the framework name service under INameService so lookups by that interface
            // get the batch processor implementation.
            AddService(typeof(INameService), new Runtime.BPNameService());
        }
    }
}
