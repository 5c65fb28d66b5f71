/*
 * Sends messages at several levels to a named NLog logger and lets a subclass prefix every message
 * through GetMessageFormat, whose values go before the caller's arguments. Each public method
 * leads into Log, which discards any exception thrown while logging.
 */
using NLog;
using System;
using System.Diagnostics;
using System.Linq;

namespace WopiLogger
{
    public class WopiLogger : IWopiLogger
    {
        public const string ExtraInfoExceptionDataKey = "ExtraInfoException";

        protected readonly ILogger _Logger;

        public WopiLogger(string name = "LfWopi")
        {
            _Logger = LogManager.GetLogger(name);
        }

        public void LogInfo(string format, params object[] args)
        {
            Log(LogLevel.Info, format, args);
        }

        public void LogWarn(string format, params object[] args)
        {
            Log(LogLevel.Warn, format, args);
        }

        public void LogError(string format, params object[] args)
        {
            Log(LogLevel.Error, format, args);
        }

        public void LogError(Exception exception)
        {
            // A null exception leaves exceptionInfo null, and that null is still logged as the
            // argument.
            string exceptionInfo = exception?.ToString();

            if (exception?.Data != null && exception.Data.Contains(ExtraInfoExceptionDataKey))
            {
                // Only a non-blank string value is appended; values of other types become null
                // through the as cast and are skipped.
                var extraInfo = (exception.Data[ExtraInfoExceptionDataKey] as string);

                if (!string.IsNullOrWhiteSpace(extraInfo))
                {
                    exceptionInfo += Environment.NewLine + $"{ExtraInfoExceptionDataKey}: " + extraInfo;
                }
            }

            Log(LogLevel.Error, Environment.NewLine + "{exception}", exceptionInfo);
        }

        public void LogDebug(string format, params object[] args)
        {
            Log(LogLevel.Debug, format, args);
        }

        protected virtual void Log(LogLevel loglevel, string format, params object[] args)
        {
            try
            {
                // The base GetMessageFormat returns an empty format, so without an override the
                // else branch passes the call through unchanged.
                var formatMessage = GetMessageFormat(out object[] paramsBeforeObjects);
                if (!string.IsNullOrWhiteSpace(formatMessage)
                    && paramsBeforeObjects != null
                    && paramsBeforeObjects.Length > 0)
                {
                    // Prefix values come first to match the order of the placeholders: for a
                    // prefix "{a}" with value 1 and a format "{b}" with value 2, the template is
                    // "{a} {b}" with args [1, 2].
                    object[] parametersOrdered = paramsBeforeObjects.Concat(args).ToArray();
                    _Logger.Log(loglevel, formatMessage + " " + format, parametersOrdered);
                }
                else
                {
                    _Logger.Log(loglevel, format, args);
                }
            }
            catch
            {
            }
        }

        protected virtual string GetMessageFormat(out object[] args)
        {
            args = new object[] { };
            return string.Empty;
        }
    }
}
