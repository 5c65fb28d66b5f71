using System;
using Xunit;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.Tests
{
    public class LaunchUrlTests
    {
        const string Launch = "http://127.0.0.1:18081/WebAccess/OfficeIntegrationService.svc";

        [Fact]
        public void LaunchUrlBecomesTheCommandThePipeCarries()
        {
            // The first argument carries padding spaces and a second argument follows, yet the
            // values parse. The sharing key is only what comes before the '|'.
            var command = NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $" {Launch}?r=Repo%201&d=12&v1=3&t=word&mode=RO&lang=de-DE&k=key1|user ", "ignored" });

            Assert.Equal(OperTypes.DownloadAndCheckOut, command.OperType);
            // Only the repository travels on in the service URL, as "repo". Its value stays
            // escaped ("Repo%201"), and every other launch parameter is dropped.
            Assert.Equal(Launch + "?repo=Repo%201", command.OfficeIntegrationServiceUrl);
            Assert.Equal(12, command.EntryId);
            Assert.Equal(3, command.Version1);
            Assert.True(command.ReadOnly);
            Assert.Equal("de-DE", command.LanguageCode);
            Assert.Equal("key1", command.SharingKey);

            // The operation is written by name, and a received command serializes back to the very
            // same JSON.
            string json = command.Serialize();
            Assert.Contains("\"OperType\":\"DownloadAndCheckOut\"", json);
            Assert.True(NamedPipeCommand.TryDeserialize(json, out var received));
            Assert.Equal(json, received.Serialize());
        }

        [Fact]
        public void FragmentAfterTheQueryIsLeftOut()
        {
            // Without the fragment being left out, "#top" would stick to the entry id "12".
            var command = NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"{Launch}?r=R&t=word&k=k&d=12#top" });

            Assert.Equal(12, command.EntryId);
            Assert.Equal(Launch + "?repo=R", command.OfficeIntegrationServiceUrl);
        }

        /// <summary>
        /// A diff needs both versions but no application. The other operations need an application.
        /// </summary>
        [Theory]
        [InlineData("co", "&t=excel", OperTypes.ManualDownloadAndCheckOut)]
        [InlineData("ci", "&t=ppt", OperTypes.CheckInAndDeleteLocalCopy)]
        [InlineData("diff", "&v1=1&v2=2", OperTypes.Diff)]
        [InlineData("edit", "&t=word", OperTypes.DownloadAndCheckOut)]
        public void OperationCodeChoosesTheOperation(string op, string rest, OperTypes expected)
        {
            var command = NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"{Launch}?r=R&d=5&op={op}&k=k{rest}" });

            Assert.Equal(expected, command.OperType);
        }

        [Fact]
        public void LaunchUrlsThatCannotRunAreRejected()
        {
            // A missing or non-URL argument gives null, while a URL missing required parts throws:
            // the two failures differ.
            Assert.Null(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new string[0]));
            Assert.Null(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { "  " }));
            Assert.Null(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { "not a url" }));
            // no application, no entry, a diff without versions
            Assert.Throws<Exception>(() => NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"{Launch}?r=R&d=5&k=k" }));
            Assert.Throws<Exception>(() => NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"{Launch}?r=R&t=word&k=k" }));
            Assert.Throws<Exception>(() => NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"{Launch}?r=R&d=5&op=diff&v1=1&k=k" }));
            // no sharing key
            Assert.Throws<ArgumentNullException>(() => NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { $"{Launch}?r=R&d=5&t=word" }));
            // An unknown operation fails deserialization and leaves the out value null.
            Assert.False(NamedPipeCommand.TryDeserialize("{\"OperType\":\"Unknown\"}", out var command));
            Assert.Null(command);
        }
    }
}
