/*
 * Defines logging calls for each severity, each taking a structured message template with
 * arguments, plus error logging taken straight from an exception.
 */
using System;

namespace WopiLogger
{
    public interface IWopiLogger
    {
        void LogInfo(string structMessage, params object[] args);

        void LogWarn(string structMessage, params object[] args);

        void LogError(string structMessage, params object[] args);

        void LogError(Exception exception);

        void LogDebug(string structMessage, params object[] args);
    }
}
