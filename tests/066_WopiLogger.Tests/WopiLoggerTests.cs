using System;
using System.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace WopiLogger.Tests
{
    public class WopiLoggerTests
    {
        private static MemoryTarget Capture()
        {
            // The layout fixes each line as level|logger|message, so the asserts can match the
            // prefix.
            var target = new MemoryTarget { Layout = "${level}|${logger}|${message}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            // LogManager.Configuration is global. Each test installs a new memory target, so Logs
            // holds only that test's lines.
            LogManager.Configuration = config;
            return target;
        }

        [Fact]
        public void LogsExceptionWithExtraInfoThroughNLog()
        {
            var target = Capture();
            var error = new InvalidOperationException("boom");
            // Text stored under this key is logged as "ExtraInfoException: " followed by the text.
            error.Data[WopiLogger.ExtraInfoExceptionDataKey] = "file 42";
            new WopiLogger().LogError(error);
            string line = target.Logs.Single();
            // The error is logged under the logger name LfWopi.
            Assert.StartsWith("Error|LfWopi|", line);
            Assert.Contains("boom", line);
            Assert.Contains("ExtraInfoException: file 42", line);
        }

        [Fact]
        public void HttpLoggerWritesBeginAndEndOfRequest()
        {
            var target = Capture();
            var logger = new HttpLogger("http");
            logger.LogInfoRequest("GET", new Uri("http://127.0.0.1/wopi/files/1"));
            // The response line must read "End" followed by these two values.
            logger.LogInfoResponse(12, 200);
            Assert.Equal(2, target.Logs.Count);
            Assert.Contains("Begin", target.Logs[0]);
            Assert.Contains("\"method\":\"GET\"", target.Logs[0]);
            Assert.Contains("\"End\" 12 200", target.Logs[1]);
        }
    }
}
