using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.Tests
{
    public class NamedPipeTests
    {
        static readonly string Url = "http://127.0.0.1:18081/WebAccess/OfficeIntegrationService.svc?r=Repo1&d=7&op=ci&t=word&k=key7";

        [Fact]
        public async Task SecondStartHandsItsCommandToTheRunningInstance()
        {
            var received = new BlockingCollection<NamedPipeCommand>();
            using (var cts = new CancellationTokenSource())
            {
                Task server = Task.Run(() => NamedPipeService.StartNamedPipeServerThread(c => { received.Add(c); return Task.CompletedTask; }, cts.Token));
                try
                {
                    var sent = NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { Url });
                    await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(sent);

                    Assert.True(received.TryTake(out var command, TimeSpan.FromSeconds(10)));
                    Assert.Equal(OperTypes.CheckInAndDeleteLocalCopy, command.OperType);
                    Assert.Equal(7, command.EntryId);
                    Assert.Equal("key7", command.SharingKey);
                    Assert.Equal(sent.Serialize(), command.Serialize());

                    // A writer that cannot protect this session's pipe name under this user is
                    // ignored, and the server goes on serving the next start.
                    string pipeName = "Obnevio.OfficePlugin.WebAccess.Monitor " + System.Diagnostics.Process.GetCurrentProcess().SessionId;
                    using (var forged = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                    {
                        forged.Connect(10000);
                        byte[] bytes = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(pipeName)) + "." + sent.Serialize());
                        // the server may already have dropped the writer it ignores
                        try { forged.Write(bytes, 0, bytes.Length); } catch (IOException) { }
                    }
                    // Under Mono the pipe is a socket that still takes connections until the server
                    // has made its next instance; a start comes later than this in use.
                    await Task.Delay(1000);
                    await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { Url.Replace("d=7", "d=8") }));

                    Assert.True(received.TryTake(out command, TimeSpan.FromSeconds(10)));
                    Assert.Equal(8, command.EntryId);
                    Assert.Equal(0, received.Count);
                }
                finally
                {
                    cts.Cancel();
                    // Mono does not end a pipe's wait for a connection when it is cancelled: a server
                    // left waiting would take the next command sent on this pipe (the monitor's first
                    // one, in the job tests). One last connection lets it see that it is to stop.
                    if (await Task.WhenAny(server, Task.Delay(1000)) != server)
                        await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(new[] { Url }), 5000);
                    await Task.WhenAny(server, Task.Delay(5000));
                }
            }
        }
    }
}
