using Microsoft.Win32;
using Obnevio.OfficePlugin.Base.Utility;
using Xunit;

public class LoggingOptionsTests
{
    /// <summary>
    /// This is the real key under HKCU. The test saves the two values first and restores them in
    /// finally.
    /// </summary>
    const string Key = @"Software\Obnevio\LFOfficePlugin\Profile\OPTIONS";

    static object Read(string name)
    {
        using (RegistryKey options = Registry.CurrentUser.CreateSubKey(Key))
            return options.GetValue(name);
    }

    static void Write(string name, object value)
    {
        using (RegistryKey options = Registry.CurrentUser.CreateSubKey(Key))
        {
            // Null means delete, so restoring a value that did not exist before removes it.
            if (value == null) options.DeleteValue(name, false); else options.SetValue(name, value);
        }
    }

    [Fact]
    public void StoredLevelsReadBackByRange()
    {
        object oldLevel = Read("EventLogLevel");
        object oldFlag = Read("LogFlag");
        try
        {
            Write("LogFlag", "No");
            // "7" is expected to read as Informational, and "abc" later reads as None.
            Write("EventLogLevel", "7");
            EventLogger.Initialize();
            Assert.Equal(LogLevel.Informational, EventLogger.LoggingOptions.EventLogLevel);
            Assert.False(EventLogger.LoggingOptions.TraceEnabled);

            Write("EventLogLevel", "abc");
            EventLogger.Initialize();
            Assert.Equal(LogLevel.None, EventLogger.LoggingOptions.EventLogLevel);

            // a level written through the options reads back as the same level
            foreach (LogLevel level in new[] { LogLevel.Critical, LogLevel.Important, LogLevel.Debug })
            {
                EventLogger.LoggingOptions.EventLogLevel = level;
                // Initialize reads the registry again, so the round trip shows that the setter
                // writes through.
                EventLogger.Initialize();
                Assert.Equal(level, EventLogger.LoggingOptions.EventLogLevel);
            }
        }
        finally
        {
            Write("EventLogLevel", oldLevel);
            Write("LogFlag", oldFlag);
        }
    }
}
