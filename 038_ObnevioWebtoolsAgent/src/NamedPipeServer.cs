using Obnevio.WebtoolsAgent.CommonUtil;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Text;

namespace Obnevio.WebtoolsAgent
{
    /// <summary>
    /// Serves one client at a time: a client that passes NamedPipeSecurity sends one command
    /// (command name, then its parameters) and gets back the handler's Response. Strings are written
    /// length-prefixed in UTF-8 (BinaryWriter), each dictionary as its count and then key/value pairs.
    /// </summary>
    public class NamedPipeServer
    {
        private readonly string _pipeName;
        private readonly NamedPipeSecuritySettings _securitySettings;
        private readonly Dictionary<string, EventHandler<PipeMsgEventArgs>> _handlers;

        public NamedPipeServer(string pipeName, NamedPipeSecuritySettings securitySettings, Dictionary<string, EventHandler<PipeMsgEventArgs>> handlers)
        {
            _pipeName = pipeName;
            _securitySettings = securitySettings;
            _handlers = handlers;
        }

        public void Run()
        {
            Logger.LogInfoMessage($"Listening on pipe '{_pipeName}'");
            while (true)
            {
                try
                {
                    // The limit of one instance serves a single client at a time. A new pipe is
                    // made for each connection and disposed after the reply.
                    using (var pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1))
                    {
                        pipe.WaitForConnection();
                        // A rejected client gets no reply. Continue leaves the using block, which
                        // closes the pipe. A process id of 0 means it could not be read.
                        if (!new NamedPipeSecurity().CheckValidClientProcess(GetClientProcessId(pipe), _securitySettings))
                        {
                            continue;
                        }
                        // The reader and writer are not disposed; the using block disposes the
                        // pipe.
                        var reader = new BinaryReader(pipe, Encoding.UTF8);
                        // The order must match the client: first the command name, then the
                        // parameter dictionary.
                        var e = new PipeMsgEventArgs(reader.ReadString(), ReadDictionary(reader));
                        if (_handlers.TryGetValue(e.CommandName, out var handler))
                        {
                            handler(this, e);
                        }
                        else
                        {
                            Logger.LogErrorMessage($"No handler for command '{e.CommandName}'");
                        }
                        var writer = new BinaryWriter(pipe, Encoding.UTF8);
                        // An unknown command, or a handler that leaves Response null, still gets a
                        // reply with count 0.
                        WriteDictionary(writer, e.Response ?? new Dictionary<string, string>());
                        writer.Flush();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a malformed message, a handler exception or a broken
                    // pipe, is logged, and the loop waits on a new pipe. Run never returns.
                    Logger.LogException(ex);
                }
            }
        }

        private static Dictionary<string, string> ReadDictionary(BinaryReader reader)
        {
            var dictionary = new Dictionary<string, string>();
            // A count of zero or less gives an empty dictionary. For a duplicate key, the last
            // value wins.
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                dictionary[reader.ReadString()] = reader.ReadString();
            }
            return dictionary;
        }

        private static void WriteDictionary(BinaryWriter writer, Dictionary<string, string> dictionary)
        {
            writer.Write(dictionary.Count);
            foreach (var pair in dictionary)
            {
                writer.Write(pair.Key);
                // A null value is sent as an empty string, because BinaryWriter.Write(string)
                // throws on null.
                writer.Write(pair.Value ?? string.Empty);
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeClientProcessId(IntPtr pipe, out uint clientProcessId);

        [DllImport("libc", SetLastError = true)]
        private static extern int getsockopt(IntPtr socket, int level, int optionName, int[] optionValue, ref int optionLength);

        /// <summary>
        /// The connected client's process id, 0 when it cannot be read. Under Mono on Unix the pipe
        /// is a Unix domain socket and the id comes from its peer credentials (SO_PEERCRED).
        /// </summary>
        private static int GetClientProcessId(NamedPipeServerStream pipe)
        {
            IntPtr handle = pipe.SafePipeHandle.DangerousGetHandle();
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return GetNamedPipeClientProcessId(handle, out uint processId) ? (int)processId : 0;
            }
            // Matches the layout of the peer credential structure: three 32-bit ints.
            int[] peerCredentials = new int[3]; // pid, uid, gid
            int length = sizeof(int) * 3;
            // SOL_SOCKET 1 and SO_PEERCRED 17 are the Linux values. Any nonzero result is reported
            // as process id 0.
            return getsockopt(handle, 1 /* SOL_SOCKET */, 17 /* SO_PEERCRED */, peerCredentials, ref length) == 0 ? peerCredentials[0] : 0;
        }
    }
}
