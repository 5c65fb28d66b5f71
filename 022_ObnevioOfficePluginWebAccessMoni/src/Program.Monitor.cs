/*
 * Passes NamedPipeCommand objects between processes in the same session over a named pipe. The
 * client connects and writes one message: a key made from the pipe name, a dot, and the serialized
 * command. The server loop takes one client at a time and reads until the client closes. It checks
 * that the key turns back into its own pipe name, then deserializes the command and awaits the
 * handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
	public static class NamedPipeService
	{
		/// <summary>
		/// The name includes the session id, so processes in different sessions use different
		/// pipes.
		/// </summary>
		private static readonly string NamedPipeName = string.Format("Obnevio.OfficePlugin.WebAccess.Monitor {0}", Program.CurrentProcessSessionId);

		public static async Task SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand command, int timeout = Timeout.Infinite)
		{
			// A null command sends nothing and opens no connection.
			if (command == null)
			{
				return;
			}

			using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", NamedPipeName, PipeDirection.Out, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation))
			{
				// Connect blocks until the server has a free instance, or throws TimeoutException after the timeout.
				pipeClient.Connect(timeout);
				string commandLineString = CreateKeyAndCommandLine(command.Serialize());
				byte[] bytes = Encoding.UTF8.GetBytes(commandLineString);
				// Disposing the client closes the pipe, which lets the server's ReadToEndAsync
				// finish.
				await pipeClient.WriteAsync(bytes, 0, bytes.Length);
				await pipeClient.FlushAsync();
			}
		}

		public static async Task StartNamedPipeServerThread(Func<NamedPipeCommand, Task> handleCommandLineFunc, CancellationToken cancel)
		{
			while (!cancel.IsCancellationRequested)
			{
				try
				{
					// With one instance allowed, a second client waits in Connect until the loop
					// creates the next instance.
					using (NamedPipeServerStream pipeServer = new NamedPipeServerStream(NamedPipeName, PipeDirection.In, 1))
					{
						// Cancellation throws here, and the catch logs it; the while check then
						// ends the loop.
						await pipeServer.WaitForConnectionAsync(cancel);
						using (StreamReader reader = new StreamReader(pipeServer, Encoding.UTF8))
						{
							string keyAndCommandLine = await reader.ReadToEndAsync();
							NamedPipeCommand command;
							if (TryParseKeyAndCommandLine(keyAndCommandLine, out string _namedPipeName, out string commandLineString) &&
								_namedPipeName == NamedPipeName &&
								NamedPipeCommand.TryDeserialize(commandLineString, out command))
							{
								await handleCommandLineFunc?.Invoke(command);
							}
							else
							{
								Trace.WriteLine($"{Program.ApplicationName}.StartNamedPipeServerThread. Invalid clientNamedPipeName. Actual: '{_namedPipeName}', Expected: '{NamedPipeName}'.");
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Read, parse and handler errors are logged, and the loop opens a new pipe.
					Trace.WriteLine($"{Program.ApplicationName}.{nameof(StartNamedPipeServerThread)}. Error: {ex}");
				}
			}
		}

		private static string CreateKeyAndCommandLine(string commandLine)
		{
			string namedPipeNameHash = ObnevioDocInfo.ProtectedCurrentUserData(NamedPipeName);
			return $"{namedPipeNameHash}.{commandLine}";
		}

		private static bool TryParseKeyAndCommandLine(string keyAndCommandLine, out string namedPipeName, out string commandLine)
		{
			try
			{
				var keyAndCommandLineCollection = keyAndCommandLine.Split('.');
				if (keyAndCommandLineCollection.Length < 2)
				{
					commandLine = null;
					namedPipeName = null;
					return false;
				}
				string namedPipeNameHash = keyAndCommandLineCollection[0];
				// Only the first segment is the key; "K.a.b" gives key "K" and command "a.b".
				commandLine = string.Join(".", keyAndCommandLineCollection.Skip(1));
				if (string.IsNullOrEmpty(namedPipeNameHash))
				{
					namedPipeName = null;
					return false;
				}
				namedPipeName = ObnevioDocInfo.UnprotectCurrentUserData(namedPipeNameHash);
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine($"{Program.ApplicationName}.{nameof(TryParseKeyAndCommandLine)}. Error: {ex}");
				commandLine = null;
				namedPipeName = null;
				return false;
			}
		}
	}
}
