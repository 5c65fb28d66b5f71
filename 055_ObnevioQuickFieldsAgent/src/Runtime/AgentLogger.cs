using System;
using System.Collections.Generic;
using System.Globalization;

namespace Obnevio.QuickFields.Agent.Runtime
{
    /// <summary>
    /// Writes the agent's messages to its loggers (console in console mode, event log as a service, and fatal
    /// errors to the Errors folder). Messages above the settings' logging level are dropped unless a logger always
    /// takes their type.
    /// </summary>
    public static class AgentLogger
    {
        static readonly List<IAgentLogger> loggers = new List<IAgentLogger>();
        static int loggingLevel = 3;

        public static void AddLogger(IAgentLogger logger)
        {
            lock (loggers)
            {
                loggers.Add(logger);
            }
        }

        public static void ClearLoggers()
        {
            lock (loggers)
            {
                loggers.Clear();
            }
        }

        /// <summary>
        /// 0 critical only, 1 errors, 3 warnings, 5 information, 6 diagnostic errors, 7 diagnostics.
        /// </summary>
        public static int LoggingLevel
        {
            get { return loggingLevel; }
            set { loggingLevel = value; }
        }

        static int Level(LoggingMessageType messageType)
        {
            switch (messageType)
            {
                case LoggingMessageType.FatalError: return 0;
                case LoggingMessageType.Error: return 1;
                case LoggingMessageType.Warning:
                case LoggingMessageType.GeneralWarning: return 3;
                case LoggingMessageType.Informational: return 5;
                case LoggingMessageType.Diagnostic: return 7;
                default: return 8;
            }
        }

        public static void Write(LoggingMessageType messageType, string format, params object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format ?? string.Empty, args);
            IAgentLogger[] current;
            lock (loggers)
            {
                current = loggers.ToArray();
            }
            foreach (IAgentLogger logger in current)
            {
                if (Level(messageType) <= loggingLevel || logger.AlwaysLogMessageOfType(messageType))
                {
                    logger.LogMessage(message, messageType, 0, 0);
                }
            }
        }

        public static void WriteCriticalException(Exception ex)
        {
            Write(LoggingMessageType.FatalError, ex.ToString());
        }

        public static void WriteException(Exception ex)
        {
            Write(LoggingMessageType.Error, ex.ToString());
        }

        public static void WriteDiagnosticError(Exception ex)
        {
            Write(LoggingMessageType.DiagnosticDetail, ex.ToString());
        }

        public static void WriteWarning(Exception ex)
        {
            Write(LoggingMessageType.Warning, ex.Message);
        }

        public static void WriteWarning(string format, params object[] args)
        {
            Write(LoggingMessageType.Warning, format, args);
        }

        public static void WriteInformation(string format, params object[] args)
        {
            Write(LoggingMessageType.Informational, format, args);
        }

        public static void WriteDiagnostic(string format, params object[] args)
        {
            Write(LoggingMessageType.Diagnostic, format, args);
        }
    }

    /// <summary>
    /// Makes the agent's parts; handed to the services through the application's IServiceProvider.
    /// </summary>
    public abstract class AgentFactoryBase
    {
        public abstract IAgentProcessor CreateProcessor(string id);
    }

    /// <summary>
    /// The factory of the agent itself: AgentProcessor processors.
    /// </summary>
    public class AgentFactory : AgentFactoryBase
    {
        public override IAgentProcessor CreateProcessor(string id)
        {
            return new AgentProcessor(id);
        }
    }
}
