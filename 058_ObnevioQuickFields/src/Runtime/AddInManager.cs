using System;
using System.Collections.Generic;
using System.Reflection;
using Obnevio.Collections;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;

namespace Obnevio.QuickFields.Runtime
{
    /// <summary>
    /// Used to manage loading and processing <see cref="IQFAddIn">add-ins</see>.
    /// </summary>
    public class AddInManager
    {
        /// <summary>
        /// Runs AddIn types that match the given event name.
        /// </summary>
        /// <param name="eventName">The add-in event name to execute.</param>
        public void RunAddInEvent(string eventName)
        {
            // Overloads that take no properties pass a new, empty PropertyBag so add-ins never get
            // a null property set.
            RunAddInEvent(eventName, null, null, AddInExecutionSource.None, new PropertyBag());
        }

        /// <summary>
        /// Runs AddIn types that match the given event name.
        /// </summary>
        /// <param name="eventName">The add-in event name to execute.</param>
        /// <param name="properties">An IDictionary of keys and values for parameters to pass to the addins Execute method.</param>
        public void RunAddInEvent(string eventName, IDictionary<string, object> properties)
        {
            RunAddInEvent(eventName, null, null, AddInExecutionSource.None, properties);
        }

        /// <summary>
        /// Runs AddIn types that match the given event name.
        /// </summary>
        /// <param name="eventName">The add-in event name to execute.</param>
        /// <param name="executionSource">The source triggering the event.</param>
        public void RunAddInEvent(string eventName, AddInExecutionSource executionSource)
        {
            RunAddInEvent(eventName, null, null, executionSource, new PropertyBag());
        }

        /// <summary>
        /// Runs AddIn types that match the given event name.
        /// </summary>
        /// <param name="eventName">The add-in event name to execute.</param>
        /// <param name="executionSource">The source trigerring the event.</param>
        /// <param name="properties">An IDictionary of keys and values for parameters to pass to the addins Execute method.</param>
        public void RunAddInEvent(string eventName, AddInExecutionSource executionSource, IDictionary<string,object> properties)
        {
            RunAddInEvent(eventName, null, null, executionSource, properties);
        }

        /// <summary>
        /// Runs AddIn types that match the given event name.
        /// </summary>
        /// <param name="eventName">The add-in event name to execute.</param>
        /// <param name="initializeItem">The object to pass to the add-ins initialize method.</param>
        /// <param name="initializeProvider">The <see cref="IServiceProvider"/> to pass to the add-ins initialize method.</param>
        /// <param name="executionSource">The source trigerring the event.</param>
        public void RunAddInEvent(string eventName, object initializeItem, IServiceProvider initializeProvider, AddInExecutionSource executionSource)
        {
            RunAddInEvent(eventName, initializeItem, initializeProvider, executionSource, new PropertyBag());
        }

        /// <summary>
        /// Runs AddIn types that match the given event name.
        /// </summary>
        /// <param name="eventName">The add-in event name to execute.</param>
        /// <param name="initializeItem">The object to pass to the add-ins initialize method.</param>
        /// <param name="initializeProvider">The <see cref="IServiceProvider"/> to pass to the add-ins initialize method.</param>
        /// <param name="executionSource">The source trigerring the event.</param>
        /// <param name="properties">An IDictionary of keys and values for parameters to pass to the addins Execute method.</param>
        public void RunAddInEvent(string eventName, object initializeItem, IServiceProvider initializeProvider, AddInExecutionSource executionSource, IDictionary<string,object> properties)
        {
            // Only add-ins whose configuration is registered for this event name are returned.
            // Each key identifies one configured add-in.
            IDictionary<string, TypeConfigurationFile> addinConfigFiles = QFConfigurationFileManager.RetrieveTypes("Addin", eventName);
            foreach (string applicationInfo in addinConfigFiles.Keys)
            {
                // Entries with an empty key are skipped without error.
                if (!string.IsNullOrEmpty(applicationInfo))
                {
                    try
                    {
                        // A new instance is made for every event raised, so add-ins keep no state
                        // between events through this manager.
                        IQFAddIn addin = addinConfigFiles[applicationInfo].CreateInstance<IQFAddIn>();
                        if (addin != null)
                        {
                            // Create execution context for this event
                            AddinExecutionContext executionContext = new AddinExecutionContext(properties);
                            executionContext.Provider = initializeProvider;
                            executionContext.AddInContextItem = initializeItem;
                            executionContext.AddInInvokeMethod = eventName;
                            executionContext.ExecutionSource = executionSource;
                            executionContext.Configuration = addinConfigFiles[applicationInfo];

                            // initialize and execute AddIn
                            addin.Initialize(initializeProvider, initializeItem);
                            addin.Execute(executionContext);
                        }
                    }
                    catch (Exception runException)
                    {
                        // Errors are caught one add-in at a time, so a failing add-in is reported
                        // and the rest still run. The order follows the dictionary's key order.
                        BaseProject.ShowErrorMessage(runException, true);
                    }
                }
            }
        }


        #region Internal Methods

        /// <summary>
        /// Returns the assemblies of all configured IQFAddIn types.
        /// </summary>
        internal IEnumerable<Assembly> GetAddInOptionPageAssemblies()
        {
            List<Assembly> asmList = new List<Assembly>();
            // Without an event name, add-ins are gathered across all events, so an add-in
            // registered for several events is found more than once.
            IDictionary<string, TypeConfigurationFile> addinConfigFilesWithOptions = QFConfigurationFileManager.RetrieveTypes("Addin");

            ProcessAddInTypesForOptionPages(addinConfigFilesWithOptions, asmList);

            return asmList;
        }

        private void ProcessAddInTypesForOptionPages(IDictionary<string, TypeConfigurationFile> types, List<Assembly> asmList)
        {
            // Process the add-ins grabbing their assembly references
            foreach (string applicationInfo in types.Keys)
            {
                if (string.IsNullOrEmpty(applicationInfo))
                {
                    continue;
                }

                // Unlike running an event, this only reads the configured Type and never creates
                // an instance. Entries whose type cannot be resolved are skipped.
                Type type = types[applicationInfo].Type;
                if (type != null)
                {
                    Assembly assembly = type.Assembly;

                    // Removes duplicate assemblies, since several add-ins or events can share one
                    // assembly. The list keeps the order in which each assembly was first found.
                    if (!asmList.Contains(assembly))
                    {
                        asmList.Add(assembly);
                    }
                }
            }
        }
        #endregion
    }
}
