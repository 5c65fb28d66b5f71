/*
 * Three IAgentLogger implementations each send a message to a different sink: the console, a
 * per-message text file under an Errors folder, or the Windows Application event log. Each
 * LogMessage catches and discards every exception, so a failing sink never reaches the caller.
 * AlwaysLogMessageOfType gives each logger its own answer: Diagnostic for the console, FatalError
 * for the errors folder, and none for the event log.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Obnevio.QuickFields.Agent.Runtime
{
    internal class ConsoleLogger : IAgentLogger
    {
        public void LogMessage(string message, LoggingMessageType messageType, int eventId, int category)
        {
            try
            {
                // The current color is saved so it can be put back after the write. Message types
                // not listed in the switch keep this color.
                ConsoleColor defaultColor = Console.ForegroundColor;
                switch (messageType)
                {
                    case LoggingMessageType.FatalError:
                        Console.ForegroundColor = ConsoleColor.DarkRed;
                        break;
                    case LoggingMessageType.Error:
                        Console.ForegroundColor = ConsoleColor.Red;
                        break;
                    case LoggingMessageType.Warning:
                    case LoggingMessageType.GeneralWarning:
                        Console.ForegroundColor = ConsoleColor.DarkYellow;
                        break;
                    case LoggingMessageType.Informational:
                        Console.ForegroundColor = ConsoleColor.White;
                        break;
                    case LoggingMessageType.Diagnostic:
                    case LoggingMessageType.DiagnosticDetail:
                        Console.ForegroundColor = ConsoleColor.Green;
                        break;
                }

                Console.WriteLine(message);
                // Restores the caller's color, so one colored message does not tint later console
                // output.
                Console.ForegroundColor = defaultColor;
            }
            catch (Exception)
            {
                try
                {
                    //swallow exception
                }
                catch
                {
                }
            }
        }

        public bool AlwaysLogMessageOfType(LoggingMessageType messageType)
        {
            // Only Diagnostic returns true here, even though every message type is printed by
            // LogMessage.
            return messageType == LoggingMessageType.Diagnostic;
        }
    }

    internal class ErrorsDirectoryLogger : IAgentLogger
    {
        public void LogMessage(string message, LoggingMessageType messageType, int eventId, int category)
        {
            // Every type except FatalError is dropped, so only fatal errors produce files.
            if (messageType != LoggingMessageType.FatalError)
            {
                return;
            }

            try
            {
                // The trailing backslash lets the file name be appended with plain concatenation
                // below.
                string path = Path.Combine(AppInfo.BaseDirectory, @"Errors\");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The file is named by the current tick count formatted invariantly, so each call
                // usually gets a new file. Append mode adds to an existing file if two messages
                // share a tick.
                using (TextWriter writer = new StreamWriter(path + DateTime.Now.Ticks.ToString(NumberFormatInfo.InvariantInfo) + ".txt", true))
                {
                    writer.WriteLine(message);
                }
            }
            catch (Exception)
            {
                try
                {
                    //swallow exception
                }
                catch
                {
                }
            }
        }

        public bool AlwaysLogMessageOfType(LoggingMessageType messageType)
        {
            return messageType == LoggingMessageType.FatalError;
        }
    }

    public class EventLogLogger : IAgentLogger
    {
        private const string ApplicationName = "Quick Fields Agent";
        private const string EventLogName = "Application";

        public void LogMessage(string message, LoggingMessageType messageType, int eventId, int category)
        {
            try
            {
                // Creating a source registers it under the Application log. If that step throws,
                // the catch below skips the write.
                if (!EventLog.SourceExists(ApplicationName))
                {
                    EventLog.CreateEventSource(ApplicationName, EventLogName);
                }

                // Error and FatalError both become Error entries, and both warning types become
                // Warning entries. Every other type, including the diagnostic ones, is written as
                // Information.
                if (messageType == LoggingMessageType.Error ||
                     messageType == LoggingMessageType.FatalError)
                {
                    EventLog.WriteEntry(ApplicationName, message, EventLogEntryType.Error, eventId, (short)category);
                }
                else if (messageType == LoggingMessageType.GeneralWarning ||
                         messageType == LoggingMessageType.Warning)
                {
                    EventLog.WriteEntry(ApplicationName, message, EventLogEntryType.Warning, eventId, (short)category);
                }
                else
                {
                    EventLog.WriteEntry(ApplicationName, message, EventLogEntryType.Information, eventId, (short)category);
                }
            }
            catch (Exception)
            {
                try
                {
                    //swallow exception
                }
                catch
                {
                }
            }
        }

        public bool AlwaysLogMessageOfType(LoggingMessageType messageType)
        {
            // False for every message type.
            return false;
        }
    }
}
