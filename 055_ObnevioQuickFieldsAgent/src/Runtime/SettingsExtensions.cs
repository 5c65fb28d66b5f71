/*
 * Saves the agent settings as indented UTF-8 XML in Settings.xml in the application's base
 * directory, creating the directory first if needed. Failures are turned into service faults.
 */
using System;
using System.IO;
using System.Xml;
using Obnevio.QuickFields.Agent.Services;

namespace Obnevio.QuickFields.Agent.Runtime
{
    internal static class SettingsExtensions
    {
        public static void Save(this Settings settings)
        {
            string settingsDir = AppInfo.BaseDirectory;

            // make sure the directory exists
            if (!Directory.Exists(settingsDir))
            {
                try
                {
                    Directory.CreateDirectory(settingsDir);
                }
                catch (IOException ioException)
                {
                    // Only an IOException becomes a FailedToCreateCriticalDirectory fault, with
                    // the directory path as its trace. Other exceptions from CreateDirectory
                    // propagate unchanged.
                    new ServiceFault(ServiceFaultCode.FailedToCreateCriticalDirectory)
                    {
                        Trace = settingsDir,
                    }.Throw(ioException);
                }
            }

            settingsDir = Path.Combine(settingsDir, "Settings.xml");
            try
            {
                // XmlTextWriter creates or overwrites the file. Any failure while writing becomes
                // a FailedToSerializeItem fault that carries the file path.
                using (XmlTextWriter writer = new XmlTextWriter(settingsDir, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    settings.WriteXml(writer, null);
                }
            }
            catch (Exception exception)
            {
                ServiceFault.Throw(ServiceFaultCode.FailedToSerializeItem, settingsDir, exception);
            }
        }
    }
}
