using Obnevio.WebtoolsAgent.CommonUtil;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Xunit;

namespace Obnevio.WebtoolsAgent.Tests
{
    public class AgentPipeTests
    {
        [Fact]
        public void Command_SentOverThePipe_IsAnsweredByItsPlugin()
        {
            string pipeName = "p038-" + Guid.NewGuid().ToString("N");
            // Only this test process's own executable is on the allow list, so the client below is
            // the one accepted.
            var settings = new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string> { Process.GetCurrentProcess().MainModule.FileName } };
            var server = new NamedPipeServer(pipeName, settings, ExtensionLoader.LoadHandlers());
            // Run blocks while serving the pipe, so it runs on a background thread that does not
            // keep the test process alive.
            new Thread(server.Run) { IsBackground = true }.Start();

            using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                // The client waits up to 10000 ms for the server thread to start listening.
                client.Connect(10000);
                // The request is the command name, an int, then two strings, all in BinaryWriter's
                // length-prefixed UTF-8 format.
                var writer = new BinaryWriter(client, Encoding.UTF8);
                writer.Write("Echo");
                writer.Write(1);
                writer.Write("text");
                writer.Write("hello agent");
                writer.Flush();

                var reader = new BinaryReader(client, Encoding.UTF8);
                // The reply starts with an int, then the text "echo", then the sent value
                // unchanged.
                Assert.Equal(1, reader.ReadInt32());
                Assert.Equal("echo", reader.ReadString());
                Assert.Equal("hello agent", reader.ReadString());
            }
        }
    }
}
