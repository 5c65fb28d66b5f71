/*
 * Starts the agent as a Windows service, or, when a command-line argument asks for it, in one of
 * two other modes. An "equal" argument runs an interactive console loop that creates the
 * AgentApplication, starts it, and feeds it menu commands until the user exits, then stops and
 * releases it. An "unlink" argument walks the schedules from ScheduleProvider, unlinking,
 * disabling and saving each one, then returns. With neither argument, or after an exception
 * escapes either mode, Main hands control to ServiceBase.Run with an AgentService. The console
 * menus build new providers on each command, so they read schedules, session references and
 * snapshots afresh every time.
 */
using Obnevio.QuickFields.Agent.Runtime;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace Obnevio.QuickFields.Agent
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        internal static void Main()
        {
            // equal => Run in console mode
            // unlink => Unlink all schedules
            try
            {
                // Every argument is scanned, including the program path that GetCommandLineArgs
                // puts first, and each keyword is matched case-insensitively, so "EQUAL" or
                // "Unlink" also work. If both keywords are given, console mode wins because it is
                // checked first.
                string[] args = System.Environment.GetCommandLineArgs();
                bool runOnConsole;
                bool unlink;
                if (args != null)
                {
                    runOnConsole = args.Contains("equal", StringComparer.OrdinalIgnoreCase);
                    unlink = args.Contains("unlink", StringComparer.OrdinalIgnoreCase);

                }
                else
                {
                    runOnConsole = false;
                    unlink = false;
                }

                if (runOnConsole)
                {
                    ConsoleMode();
                    return;
                }
                else if (unlink)
                {
                    ScheduleProvider scheduleProvider = new ScheduleProvider();
                    foreach (var schedule in scheduleProvider)
                    {
                        // Each schedule has its own try block, so a schedule that fails to unlink
                        // or save is skipped and the rest are still processed.
                        try
                        {
                            ScheduleSynch9000.UnlinkSchedule(schedule, false);
                            schedule.Trigger.Disabled = true;
                            // Save comes after the trigger is disabled so that the saved schedule
                            // carries Disabled = true.
                            ScheduleSynch9000.Save(schedule);
                        }
                        catch { }
                    }
                    return;
                }
            }
            catch(NotSupportedException)
            {

            }
            catch (Exception ex)
            {
                // A NotSupportedException is swallowed without output. Any other exception is
                // written to the console and to the event log under the "Quick Fields Agent"
                // source, and the log write is guarded so that a logging failure cannot escape
                // Main.
                Console.WriteLine(ex.Message);
                try
                {
                    string s = ex.ToString();
                    System.Diagnostics.EventLog.WriteEntry("Quick Fields Agent", s);
                }
                catch { }
            }
            // Reached when no mode argument was given, and also whenever an exception ended one of
            // the two modes early, because the catch blocks fall through to here.
            ServiceBase.Run(new ServiceBase[]
            {
                new AgentService()
            });
        }

        internal static void ConsoleMode()
        {
            // The original colour is saved only to restore it after the welcome banner; the menus
            // later set their own colours.
            ConsoleColor cHold = Console.ForegroundColor;

            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("Welcome to Quick Fields Agent Console Mode");
            Console.ForegroundColor = cHold;
            // Initialize is called before Start, and after the loop Stop is called before Dipose;
            // null is passed as the argument to Initialize and Stop.
            var app = AgentApplication.CreateAgentApplicationInstance();
            app.Initialize(null);
            app.Start();

            // The loop body is empty because all the work happens in ProcessConsole, which returns
            // false only for the exit command.
            do
            {
            } while (ProcessConsole(app));

            app.Stop(null);
            app.Dipose();
        }

        /// <summary>
        /// Prints commands and processes commands.
        /// </summary>
        private static bool ProcessConsole(AgentApplication app)
        {
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine();
            Console.WriteLine("Command Menu:");
            Console.WriteLine("1. Sessions");
            Console.WriteLine("2. Tasks");
            Console.WriteLine("3. Running");
            Console.WriteLine("4. Actions");
            // The pause entry shows Continue or Pause depending on the current IsPaused state, so
            // the same key 9 toggles between the two.
            if (app.IsPaused)
            {
                Console.WriteLine("9. Continue");
            }
            else
            {
                Console.WriteLine("9. Pause");
            }

            Console.WriteLine("0. Exit");
            Console.Write(">");
            string input = Console.ReadLine();

            // Numeric choices must match exactly, while word choices ignore case. Any unrecognised
            // input falls through every branch and returns true, so the menu is shown again.
            if (string.Equals(input, "0") || string.Equals(input, "Exit", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            else if (string.Equals(input, "9") || string.Equals(input, "Pause", StringComparison.OrdinalIgnoreCase) || string.Equals(input, "Continue", StringComparison.OrdinalIgnoreCase))
            {
                if(app.IsPaused)
                {
                    app.Continue(null);
                }
                else
                {
                    app.Pause(null);
                }
                return true;
            }
            else if (string.Equals(input, "1") || string.Equals(input, "Sessions", StringComparison.OrdinalIgnoreCase))
            {
                Console.ForegroundColor = ConsoleColor.Blue;
                Console.WriteLine();
                Console.WriteLine("Name         Path");
                Console.WriteLine("---------------------------------------------");
                // A new SessionReferenceProvider is enumerated for each listing, so the output
                // shows the current session references.
                foreach (var sessionReference in new SessionReferenceProvider())
                {
                    Console.WriteLine("{0} {1}", sessionReference.Name, sessionReference.SessionFilePath);
                }
            }
            else if (string.Equals(input, "2") || string.Equals(input, "Tasks", StringComparison.OrdinalIgnoreCase))
            {
                Console.ForegroundColor = ConsoleColor.Blue;
                Console.WriteLine();
                Console.WriteLine("Name         Next Run            Last Run");
                Console.WriteLine("---------------------------------------------");
                ScheduleProvider provider = new ScheduleProvider();
                // The list starts empty and is passed to SnapshotSyncEasyBakeOven.SyncList. The
                // loop below looks up each schedule's entry in it by comparing ScheduleId with the
                // schedule's Name.
                List<ComponentModel.CurrentScheduleSnapshot> snapshots = new List<ComponentModel.CurrentScheduleSnapshot>();
                SnapshotSyncEasyBakeOven.SyncList(snapshots);

                foreach (var schedule in provider)
                {
                    ComponentModel.CurrentScheduleSnapshot thisScehduleSnapshot = null;
                    // This is a linear search in which the first snapshot whose ScheduleId equals
                    // the name wins. When nothing matches, both columns below print Never.
                    foreach(var ss in snapshots)
                    {
                        if(ss.ScheduleId == schedule.Name)
                        {
                            thisScehduleSnapshot = ss;
                            break;
                        }
                    }

                    var nextRun = "Never";
                    if(thisScehduleSnapshot != null && thisScehduleSnapshot.NextRun != null)
                    {
                        // Times are converted to local time before printing; a null NextRun or
                        // LastRun also prints Never.
                        nextRun = thisScehduleSnapshot.NextRun.Value.ToLocalTime().ToString();
                    }

                    var lastRun = "Never";
                    if (thisScehduleSnapshot != null && thisScehduleSnapshot.LastRun != null)
                    {
                        lastRun = thisScehduleSnapshot.LastRun.Value.ToLocalTime().ToString();
                    }

                    Console.WriteLine("{0}            {1}                   {2}", schedule.Name, nextRun, lastRun);
                }
            }
            else if (string.Equals(input, "3") || string.Equals(input, "Running", StringComparison.OrdinalIgnoreCase))
            {
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine();
                Console.WriteLine("Name     Status      Duration");
                var instances = app.GetScheduleInstances(false);
                // When the array is empty the message is printed, and the loop below then prints
                // nothing.
                if(instances.Length == 0)
                {
                    Console.WriteLine();
                    Console.WriteLine("No sessions running");
                }

                foreach (var scheduleInstance in instances)
                {
                    Console.WriteLine("{0}  {1} {2}", scheduleInstance.ScheduleName, scheduleInstance.Status, scheduleInstance.Duration);
                }
            }
            else if (string.Equals(input, "4") || string.Equals(input, "Actions", StringComparison.OrdinalIgnoreCase))
            {
                ActionsConsoleMenu();
            }

            return true;
        }

        private static void ActionsConsoleMenu()
        {
            // The loop repeats until 0 or Exit is entered, so after each action the Actions menu
            // is shown again rather than returning to the main menu.
            while (true)
            {
                Console.ForegroundColor = ConsoleColor.White;
                Console.WriteLine("Actions Menu:");
                Console.WriteLine("1. Disable All Tasks");
                Console.WriteLine("2. Enable Schedules");
                Console.WriteLine("0. Exit Actions Menu");
                Console.Write(">");
                string input = Console.ReadLine();

                if (string.Equals(input, "1", StringComparison.OrdinalIgnoreCase) || string.Equals(input, "DA", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine();
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    // One try block surrounds the whole loop, so the first schedule that fails to
                    // disable stops the remaining ones, and the error message is shown in red.
                    try
                    {
                        foreach (var schedule in new ScheduleProvider())
                        {
                            ScheduleSynch9000.Disable(schedule);
                            Console.WriteLine("{0} disabled.", schedule.Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.ForegroundColor = ConsoleColor.Red;
                        Console.WriteLine(ex.Message);
                    }
                    continue;
                }
                else if (string.Equals(input, "2", StringComparison.OrdinalIgnoreCase) || string.Equals(input, "ES", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine();
                    // The schedules are copied into a list so that the numbers printed below still
                    // point to the same items when the user's choice is read back.
                    var items = new List<ComponentModel.Schedule>(new ScheduleProvider());

                    Console.WriteLine("Choose a schedule.");
                    
                    for(int i = 0; i < items.Count; i++)
                    {
                        // Numbers are shown 1-based, and a choice v becomes index v - 1, so
                        // entering 2 with three schedules enables items[1].
                        Console.WriteLine("{0}. {1}", i + 1, items[i].Name);
                    }
                    Console.Write(">");

                    int v = -1;

                    var v1 = Console.ReadLine();
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    // Input that parses as one in-range number is handled here directly.
                    if (int.TryParse(v1, out v) && v > 0 && v <= items.Count)
                    {
                        v--;
                        ScheduleSynch9000.Enable(items[v]);
                        Console.WriteLine("{0} enabled.", items[v].Name);
                    }
                    else
                    {
                        // Otherwise the input is split on semicolons and commas and each piece is
                        // tried on its own. For example, "1,3" enables the first and third
                        // schedules, and " 3" still parses because int.TryParse allows surrounding
                        // spaces. Pieces that are not numbers or are out of range are skipped
                        // without a message, and a repeated number enables the same schedule
                        // again.
                        foreach(var v2 in v1.Split(new char[] { ';', ',' }))
                        {
                            if (int.TryParse(v2, out v) && v > 0 && v <= items.Count)
                            {
                                v--;
                                ScheduleSynch9000.Enable(items[v]);
                                Console.WriteLine("{0} enabled.", items[v].Name);
                            }
                        }
                    }
                }
                else if (string.Equals(input, "0") || string.Equals(input, "Exit", StringComparison.OrdinalIgnoreCase))
                {
                    // Control returns to ProcessConsole, which then returns true, so the main menu
                    // is shown again.
                    break;
                }
            }
        }
    }
}
