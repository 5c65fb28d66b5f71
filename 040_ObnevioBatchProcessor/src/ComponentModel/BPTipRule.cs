using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a tip being applied in certain scenarios
    /// </summary>
    public class BPTipRule : ITipRule
    {
        private string tipId;

        /// <summary>
        /// Creates a tip rule with a tip id
        /// </summary>
        /// <param name="tipId">String tip id</param>
        public BPTipRule(string tipId)
        {
            this.tipId = tipId;
        }

        /// <summary>
        /// Gets and sets the string id of the tip rule. The TipID must match the name of the Resx entry
        /// that the tip message for this tip rule is stored in
        /// </summary>
        public virtual string TipId {
            get => tipId;
            protected set => tipId = value;
        }

        /// <summary>
        /// Checks if the tip message will appear in the current scenario. The ISessionItem item that the
        /// tip applies to is given on an add or edit event
        /// </summary>
        /// <param name="parent">Parent of the ISessionItem item</param>
        /// <param name="item">ISessionItem that the tip rule applies to</param>
        /// <param name="index">Index that would be inserted if the item is added</param>
        /// <returns>True if the tip should appear</returns>
        /// <example>
        /// In the check method, typecast to check for certain types
        /// <code>
        /// if(item.GetType() == typeof(SomeEditor))
        ///     {return true;}
        /// else
        ///     {return false;}
        /// </code>
        /// </example>
        public virtual bool CheckTip(ISessionItem parent, ISessionItem item, int index)
        {
            return false;
        }

        /// <summary>
        /// The base rule never shows a tip. Subclasses override CheckTip and GetTipMessage.
        /// </summary>
        public virtual string GetTipMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// Flag to see if the tip should be checked for validity when processes are reordered
        /// </summary>
        public virtual bool CheckOnMove
        {
            get { return false; }
        }

        /// <summary>
        /// Checks if the ISessionItem item is the same type as the ISessionItem typeName
        /// Also makes sure the ISessionItem item is a process
        /// </summary>
        /// <param name="item">ISessionItem item</param>
        /// <returns>True if the item is the same type as the ISessionItem under the process category</returns>
        protected bool IsProcess(ISessionItem item)
        {
            // True for ProcessProxy and any type derived from it.
            return item is ProcessProxy;
        }

        /// <summary>
        /// Checks if the ISessionItem item is the same type as the ISessionItem processClassName
        /// typeName must be a ISessionItem under the process category
        /// </summary>
        /// <param name="item">ISessionItem item</param>
        /// <param name="typeName">Name of the type that the item is being checked to be</param>
        /// <returns>True if the item is the same type as the ISessionItem under the process category</returns>
        protected bool IsProcessType(ISessionItem item, string processClassName)
        {
            // Compares the runtime type's short name exactly, without namespace, so a subclass
            // with a different name does not match.
            ProcessProxy process = item as ProcessProxy;
            return (process != null) && process.GetType().Name == processClassName;
        }

        /// <summary>
        /// Checks if the ISessionItem item is the same type as the ISessionItem processClassName in processClassNames
        /// processClassNames must be a ISessionItem under the process category
        /// </summary>
        /// <param name="item">ISessionItem item</param>
        /// <param name="processClassNames">Names of the types that the item is being checked to be</param>
        /// <returns>True if the item is the same type as the ISessionItem under the process category</returns>
        protected bool IsProcessType(ISessionItem item, List<String> processClassNames)
        {
            ProcessProxy process = item as ProcessProxy;
            return (process != null) && processClassNames.Contains(process.GetType().Name);
        }

        /// <summary>
        /// Goes through a ProcessList to see if it contains a process of the specified type
        /// </summary>
        /// <param name="processList">List of ISessionItems under the process category</param>
        /// <param name="processClassName">Type to compare against the ISessionItems</param>
        /// <returns></returns>
        protected bool ContainsProcess(ProcessList processList, string processClassName)
        {
            // The foreach casts every element to ProcessProxy, so a list holding any other item
            // type throws here.
            foreach (ProcessProxy item in processList)
            {
                if (item.GetType().Name == processClassName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Goes through a processList of a DocumentClass/PreProcess to see if it contains a process of the specified types
        /// </summary>
        /// <param name="current"> The current SessionItem to grab the PreProcessing or DocumentClass from</param>
        /// <param name="includeIdentifications"> Whether to include the processes from the Identifications category</param>
        /// <returns> A list containing the DocumentClass or PreProcessing ProcessLists </returns>
        protected List<ProcessProxy> GetProcessList(ISessionItem current, bool includeIdentifications)
        {
            // Gathers the processes in the order the session runs them: session pre-processing,
            // then the owning document class's identifications (when includeIdentifications is
            // set), image processes and post processes. Anything other than a ProcessList returns
            // an empty list.
            List<ProcessProxy> processesToReturn = new List<ProcessProxy>();
            if (current is ProcessList)
            {
                // Pre-processing is always included for a process list, even for one inside a
                // document class.
                processesToReturn.AddRange(BPManager.Instance.CurrentSession.PreProcessing);

                // A pre-processing list gets only the session pre-processing, with no document
                // processes.
                if (current.ItemType != SessionItemType.PreProcessing)
                {
                    var document = current.Parent as DocumentClass;
                    if (document != null)
                    {
                        if (document.Identifications != null && includeIdentifications)
                        {
                            processesToReturn.AddRange(document.Identifications);
                        }
                        if (document.ImageProcesses != null)
                        {
                            processesToReturn.AddRange(document.ImageProcesses);
                        }
                        if (document.PostProcesses != null)
                        {
                            processesToReturn.AddRange(document.PostProcesses);
                        }
                    }
                }
            }
            return processesToReturn;
        }
    }
}
