using System.Windows.Forms;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI.Design.DragDrop.Designers;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Abstract class for all DragDropDesigners of process items
    /// </summary>
    public abstract class ProcessItemDragDropDesigner<T> : ConfigurationItemDragDropDesigner<T> where T : class, ISessionItem
    {
        /// <summary>
        /// Determines whether a process can be dropped onto the process list, depending on its ProcessTypeConversion attribute
        /// </summary>
        /// <param name="processList"></param>
        /// <param name="processProxy"></param>
        /// <returns></returns>
        protected virtual bool CanDropProcess(ProcessList processList, ProcessProxy processProxy)
        {
            // A process is refused when the list is null or when its ProcessTypeConversion
            // attribute lists none of the list's supported types; a process with no such attribute
            // passes this check.
            ProcessTypeConversionAttribute conversions = AttributeHelper.GetAttribute<ProcessTypeConversionAttribute>(processProxy);
            if(processList == null || (conversions != null && !conversions.ContainsType(processList.SupportedProcessTypes)))
            {
                return false;
            }
            // Every nested local process must pass the same check recursively, so one unsupported
            // child blocks the whole drop.
            if(processProxy.LocalProcesses != null)
            {
                foreach(ProcessProxy childProcess in processProxy.LocalProcesses)
                {
                    if(!CanDropProcess(processList, childProcess))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
