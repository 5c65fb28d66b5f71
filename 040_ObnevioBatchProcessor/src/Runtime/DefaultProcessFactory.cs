/*
 * Offers ProcessProxy as the only available process type and builds process instances, creating
 * one only when TypeValidator allows the type and the new instance is a ProcessProxy.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Runtime
{
    public class DefaultProcessFactory : IProcessFactory
    {

        #region IProcessFactory Members

        public IEnumerable<Type> AvailableProcesses
        {

			get
			{
			    // A new list is built on each read, so callers may change it freely.
			    List<Type> Processes = new List<Type>();
			    Processes.Add(typeof(ProcessProxy));
			    return Processes;
			}
        }


        public object CreateProcess(Type processType)
        {
			Type verifiedType = TypeValidator.Instance.ReturnAllowedTypeOrNull(processType.AssemblyQualifiedName, ReflectType.Process);
            if (verifiedType != null)
            {
                Object genericProcess = Activator.CreateInstance(verifiedType);
                if (genericProcess is ProcessProxy)
                {
                    ProcessProxy process = (ProcessProxy)genericProcess;
                    return process;
                }
            }

            return null;
        }

        /// <summary>
        /// A process that came back with a name is renamed to what ProcessDesigner.GetUniqueName
        /// returns for that name, the context item and the type; a null or unnamed process is
        /// returned as it is.
        /// </summary>
        public object CreateProcess(Type processType, ISessionItem contextItem)
        {
            ProcessProxy process = CreateProcess(processType) as ProcessProxy;
            if (process != null && !string.IsNullOrEmpty(process.Name))
                process.Name = ComponentModel.Design.ProcessDesigner.GetUniqueName(process.Name, contextItem, processType);
            return process;
        }

        #endregion
    }
}
