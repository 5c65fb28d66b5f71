using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Holds the process list of the property viewer; a program that shows its own kind of list
    /// creates it in CreateProcessList.
    /// </summary>
    public class ProcessLinkListContainer : UserControl
    {
        private ProcessLinkList2 processList;

        /// <summary>
        /// The list held, created on first use and filling the container.
        /// </summary>
        public ProcessLinkList2 ProcessList
        {
            get
            {
                if (processList == null)
                {
                    processList = CreateProcessList();
                    processList.Dock = DockStyle.Fill;
                    Controls.Add(processList);
                }
                return processList;
            }
        }

        protected virtual ProcessLinkList2 CreateProcessList()
        {
            return new ProcessLinkList2();
        }
    }

    /// <summary>
    /// The process list as a container holds it: the name the containers' callers use for
    /// <see cref="ProcessLinkList"/>.
    /// </summary>
    public class ProcessLinkList2 : ProcessLinkList
    {
    }
}
