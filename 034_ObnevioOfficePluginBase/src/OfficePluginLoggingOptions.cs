/*
 * Keeps the add-in's trace flag and event-log level in a per-user registry key. The constructor
 * reads both values once, turning the stored strings into a flag and a LogLevel band. Each setter
 * acts only when the value changes: it updates the in-memory field and writes the new value back,
 * creating the key when missing. Registry failures in the setters are ignored, so the in-memory
 * value can differ from the stored one.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using Obnevio.OfficePlugin.Base.Utility;

namespace Obnevio.OfficePlugin.Base
{
    internal sealed class OfficePluginLoggingOptions : ILoggingOptions, IDisposable
    {
        private static readonly string OfficePluginOptionsKey = @"Software\Obnevio\LFOfficePlugin\Profile\OPTIONS";
        private const string LogFlagName = "LogFlag";
        private const string EventLogLevelName = "EventLogLevel";

        /// <summary>
        /// Returns the path (without file) to the trace log
        /// </summary>
        public string TraceLogPath
        {
            get
            {
                return IOUtil.OP_TraceLogPath;
            }
        }

        /// <summary>
        /// Read from the LogFlag registry value in the constructor; false when the key or value is
        /// missing.
        /// </summary>
        private bool logFlag;

        public bool TraceEnabled
        {
            get
            {
                return logFlag;
            }
            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "OpenSubKey(OfficePluginOptionsKey, true) will be disposed twice but does not hurt")]
            set
            {
                // Unchanged values cause no registry write. The field changes before the write, so
                // it keeps the new value even if the write fails.
                if (logFlag != value)
                {
                    logFlag = value;
                    RegistryKey lfKey = null;
                    try
                    {
                        lfKey = Registry.CurrentUser.OpenSubKey(OfficePluginOptionsKey, true);
                        if (lfKey == null)
                        {
                            lfKey = Registry.CurrentUser.CreateSubKey(OfficePluginOptionsKey); 
                        }
                        if (lfKey != null)
                        {
                            // Stored as "Yes" or "No", which the constructor reads back through
                            // its Y/T first-letter test.
                            lfKey.SetValue(LogFlagName, (logFlag) ? "Yes" : "No", RegistryValueKind.String);
                        }                        
                    }
                    catch
                    {
                        // do nothing
                    }
                    finally
                    {
                        if (lfKey != null)
                        {
                            lfKey.Dispose();
                        }
                    }
                }
            }
        }

        private LogLevel eventLogLevel;

        public LogLevel EventLogLevel
        {
            get
            {
                return eventLogLevel;
            }
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Open twice")]
            set
            {
                if (eventLogLevel != value)
                {
                    eventLogLevel = value;
                    RegistryKey lfKey = null;
                    try
                    {
                        lfKey = Registry.CurrentUser.OpenSubKey(OfficePluginOptionsKey, true);                        
                        if (lfKey == null)
                        {
                            lfKey = Registry.CurrentUser.CreateSubKey(OfficePluginOptionsKey);  
                        }
                        if (lfKey != null)
                        {
                            // The level is stored as its integer value in string form. The
                            // constructor maps that number back by range, not by exact value.
                            lfKey.SetValue(EventLogLevelName, ((int)eventLogLevel).ToString(), RegistryValueKind.String);
                        }                       
                    }
                    catch
                    {
                        // do nothing
                    }
                    finally
                    {
                        if (lfKey != null)
                        {
                            lfKey.Dispose();
                        }
                    }
                }
            }
        }

        public OfficePluginLoggingOptions()
        {
            try
            {
                string logFlags = string.Empty;
                string evtLevel = string.Empty;
                using (RegistryKey lfKey = Registry.CurrentUser.OpenSubKey(OfficePluginOptionsKey))
                {                  
                    if (lfKey != null)
                    {
                        // A value that is not a string, such as a DWORD, reads as null here and
                        // leaves tracing off. "Yes", "yes", "True" or "t" all turn it on, because
                        // only the first letter is tested.
                        logFlags = lfKey.GetValue(LogFlagName) as string;
                        if ((logFlags != null) && (logFlags.StartsWith("Y", StringComparison.InvariantCultureIgnoreCase) || logFlags.StartsWith("T", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            logFlag = true;
                        }
                        evtLevel = lfKey.GetValue(EventLogLevelName) as string;
                    }
                }

                // With no stored level, eventLogLevel keeps its field default.
                if (!string.IsNullOrEmpty(evtLevel))
                {
                    int level;
                    // An unparseable string leaves level at 0, which maps to LogLevel.None.
                    int.TryParse(evtLevel, out level);
                    // Bands: 0 or less gives None, 1 Critical, 2 to 5 Important, 6 to 10
                    // Informational, above 10 Debug; for example "7" gives Informational.
                    if (level <= 0)
                    {
                        eventLogLevel = LogLevel.None;
                    }
                    else if (level <= 1)
                    {
                        eventLogLevel = LogLevel.Critical;
                    }
                    else if (level <= 5)
                    {
                        eventLogLevel = LogLevel.Important;
                    }
                    else if (level <= 10)
                    {
                        eventLogLevel = LogLevel.Informational;
                    }
                    else
                    {
                        eventLogLevel = LogLevel.Debug;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading is logged as a warning, and the object keeps whatever
                // was read before it.
                EventLogger.LogWarning(ex.ToString());
            }
        }

        #region IDisposable

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
