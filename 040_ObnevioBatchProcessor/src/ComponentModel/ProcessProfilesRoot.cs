using System.ComponentModel;

using Obnevio.Project;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents the root of a process profile.  The profile is responsible for providing information about
    /// the process item factory that has been registered with the profile, as well as other persistable
    /// properties that are common to all processes added to the profile base class.
    /// </summary>
    [BPItemAttribute(AdminItem = true)]
    [SRDisplayName("ProcessProfilesRoot_Name")]
    [Designer(typeof(ProcessProfileDesigner), typeof(BPItemDesigner))]
    [SRBitmap("ProcessProfilesRoot")]
    public class ProcessProfilesRoot : BaseTreeItemImpl
    {
        /// <summary>
        /// Created lazily on first read of Factory unless assigned first.
        /// </summary>
        private IProcessFactory processFactory;


        /// <summary>
        /// Default constructor for the ProcessProfileRoot
        /// </summary>
        public ProcessProfilesRoot()
            : base()
        {
        }

        /// <summary>
        /// Gets the type of the item
        /// </summary>
        protected override SessionItemType ItemType
        {
            get { return SessionItemType.ProcessProfileClasses; }
        }

        /// <summary>
        /// Returns an IProcessFactory, exposing methods to list the available processes and to
        /// create a new process.
        /// </summary>
        [Browsable(false)]
        public IProcessFactory Factory
        {
            get
            {
                // Falls back to DefaultProcessFactory so the add-process menu always has a
                // factory; setting null restores this default on the next read.
                if (processFactory == null)
                {
                    //provide a default factory
                    processFactory = new DefaultProcessFactory();
                }
                return processFactory;
            }
            set
            {
                processFactory = value;
            }
        }
    }
}
