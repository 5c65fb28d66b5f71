/*
 * Keeps one desktop instance per process name and routes startup arguments to it. Main tries to
 * take a named mutex without waiting. A first copy without arguments runs the main form. A first
 * copy with arguments releases the mutex and hands a command built from them to a running or newly
 * launched instance through the named pipe service. A copy that finds the mutex already held sends
 * its arguments to the holder. The static fields are set once in the static constructor and used
 * by the methods for the mutex name, log prefixes and the relaunch path.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor
{
    static class Program
    {
        /// <summary>
        /// Terminal session of this process; here it is used only in the log line of
        /// SendStartupArgsToRunningInstanceAsync.
        /// </summary>
        public static readonly int CurrentProcessSessionId;
        public static readonly int CurrentProcessId;
        public static readonly string ProcessName;
        /// <summary>
        /// Process name without path or extension; it names the mutex, so copies of the same
        /// executable share it, and it prefixes log messages.
        /// </summary>
        public static readonly string ApplicationName;

        /// <summary>
        /// The entry assembly's location is the full executable path, which is later used to start
        /// a new copy of this program (MainModule.FileName names the runtime under Mono).
        /// </summary>
        static Program()
        {
            using (Process currentProcess = Process.GetCurrentProcess())
            {
                CurrentProcessSessionId = currentProcess.SessionId;
                CurrentProcessId = currentProcess.Id;
                ProcessName = System.Reflection.Assembly.GetEntryAssembly().Location;
                ApplicationName = currentProcess.ProcessName;
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static async Task Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // WaitOne(0) tests the mutex without blocking; holding it marks this copy as the
            // running instance until the using block disposes it when Main ends.
            using (Mutex mutex = new Mutex(false, ApplicationName))
            {
                if (mutex.WaitOne(0, false))
                {
                    // No instance currently running
                    if (!string.IsNullOrWhiteSpace(string.Join("", args ?? new string[0])))
                    {
                        // Released before the arguments are passed on, so a copy this method
                        // launches can acquire it and become the running instance instead of
                        // forwarding back.
                        mutex.ReleaseMutex();
                        await StartNewAppAndPassArgsViaInterProcessCommunicationAsync(args);
                        return;
                    }
                    InitializeApp();
                    return;
                }

                // Application already running
                await SendStartupArgsToRunningInstanceAsync(args);
            }
        }

        static async Task StartNewAppAndPassArgsViaInterProcessCommunicationAsync(string[] args)
        {
            // The pipe is the sign of a running instance where the named mutex is not shared between
            // processes (Mono): a start that reaches it hands its command over and ends.
            try
            {
                // A TimeoutException means no instance answered within the timeout argument of
                // 1000; any other exception from this send propagates out of Main.
                await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(args), 1000);
                return;
            }
            catch (TimeoutException)
            {
            }
            // Started without arguments, so the new copy takes the mutex and opens the main form.
            Trace.WriteLine($"{ApplicationName}.Main: passing args to a new process via inter process communication.");
            Process.Start(ProcessName);
            var startTime = DateTime.UtcNow;
            // Each pass waits 250 ms before handing over, so the first attempt comes only after
            // the new process has had time to start; once 10 seconds have passed since the launch,
            // the loop throws.
            while (true)
            {
                if ((DateTime.UtcNow - startTime) > TimeSpan.FromSeconds(10))
                    throw new Exception($"{nameof(StartNewAppAndPassArgsViaInterProcessCommunicationAsync)} failed after {10} seconds.");

                await Task.Delay(250);
                try
                {
                    await SendStartupArgsToRunningInstanceAsync(args);
                }
                catch
                {
                    continue;
                }
                break;
            }
        }

        static void InitializeApp()
        {
            try
            {
                // Blocks until the main form closes; an exception escaping the message loop is
                // logged and rethrown.
                Application.Run(new Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI.MainForm());
            }
            catch (Exception ex)
            {
                Trace.TraceError($"{ApplicationName}.Main Error: {ex.Message}");
                throw;
            }
        }

        static async Task SendStartupArgsToRunningInstanceAsync(string[] args)
        {
            Trace.WriteLine($"{ApplicationName}.{nameof(SendStartupArgsToRunningInstanceAsync)} An instance of this application is already running for terminal session {CurrentProcessSessionId}.");
            try
            {
                // Failures are only traced here and are not rethrown to the caller.
                await NamedPipeService.SendCommandToWebAccessMonitorNamedPipe(NamedPipeCommand.CreateCommand_FromWebClientCommandLine(args));
            }
            catch (Exception ex)
            {
                Trace.TraceError($"{ApplicationName}.{nameof(SendStartupArgsToRunningInstanceAsync)} Error: {ex}");
            }
        }
    }
}
