using Obnevio.WebtoolsAgent.CommonUtil;
using Obnevio.WebtoolsAgent.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Obnevio.WebtoolsAgent
{
    /// <summary>
    /// Finds the [Plugin] extensions in the agent's folder and binds each exported function to the
    /// public method of that name, called as a handler of PipeMsgEventArgs.
    /// </summary>
    public static class ExtensionLoader
    {
        public static Dictionary<string, EventHandler<PipeMsgEventArgs>> LoadHandlers()
        {
            // Command names match regardless of case. A later extension exporting the same name
            // replaces the earlier handler.
            var handlers = new Dictionary<string, EventHandler<PipeMsgEventArgs>>(StringComparer.OrdinalIgnoreCase);
            string agentFolder = Path.GetDirectoryName(typeof(ExtensionLoader).Assembly.Location);
            foreach (string file in Directory.GetFiles(agentFolder, "*.dll"))
            {
                Type[] types;
                try
                {
                    // Any DLL that cannot be loaded, or whose types cannot all be read, is skipped
                    // as a whole.
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception ex)
                {
                    Logger.LogDebugMessage($"Skipping '{file}': {ex.Message}");
                    continue;
                }
                // Only concrete IExtension types with [Plugin] declared on the type itself
                // qualify, because inherited attributes are not counted.
                foreach (Type type in types.Where(t => !t.IsAbstract && typeof(IExtension).IsAssignableFrom(t) && t.IsDefined(typeof(PluginAttribute), false)))
                {
                    try
                    {
                        var extension = (IExtension)Activator.CreateInstance(type);
                        // If Initialize throws, none of this extension's functions are registered.
                        extension.Initialize();
                        foreach (string function in extension.ExportedFunctions)
                        {
                            // Throws when no public instance method with this name and signature
                            // exists. Handlers already added for this extension stay registered,
                            // but the load message is not logged.
                            handlers[function] = (EventHandler<PipeMsgEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<PipeMsgEventArgs>), extension, function);
                        }
                        Logger.LogInfoMessage($"Loaded extension {type.FullName} {extension.CurrentVersion}: {string.Join(", ", extension.ExportedFunctions)}");
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                }
            }
            return handlers;
        }
    }
}
