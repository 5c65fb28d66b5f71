using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Hosting;
using Obnevio.QuickFields.Agent.Console;
using Obnevio.QuickFields.Agent.Server;
using Xunit;

namespace AgentConsoleTests
{
    public class SnapInTests
    {
        /// <summary>
        /// Expands a scope node as MMC does (its OnExpand adds the children). The console stand-in's own
        /// ExpandNode recurses under Mono's TreeView (TreeNode.IsExpanded is still false during BeforeExpand), so
        /// the test calls the node's expansion entry point itself.
        /// </summary>
        static void Expand(ScopeNode node)
        {
            object status = Activator.CreateInstance(typeof(AsyncStatus), true);
            typeof(ScopeNode).GetMethod("DoExpand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(node, new[] { status });
        }

        /// <summary>Runs the node's action with the given id from the console's actions pane (node or view actions).</summary>
        static void RunAction(ConsoleWindow console, ScopeNode node, string actionId)
        {
            MmcListView view = console.ShowNode(node);
            console.RunAction(node.ActionsPaneItems.Concat(view.ActionsPaneItems).OfType<SyncAction>().Single(a => (string)a.Tag == actionId));
        }

        /// <summary>
        /// Plays MMC and its user with the Quick Fields Agent (built beside this repository's tests) running as its service:
        /// loads the snap-in in the console stand-in, expands its root (the agents of its config file) and the local
        /// agent, imports a session file under the session references node (the import dialog filled in as a user
        /// does), adds a daily schedule on it under the schedules node, and opens the settings dialog, which lists
        /// the agent's languages, and saves the settings there, which the settings list then shows with their values. The
        /// console reports the agent's startup fault (no Quick Fields to check the licence with) in its error dialog.
        /// </summary>
        [Fact]
        public void SnapInImportsASessionSchedulesItAndShowsTheLanguages()
        {
            string testFolder = Path.GetDirectoryName(typeof(SnapInTests).Assembly.Location);
            string agentFolder = Path.GetFullPath(Path.Combine(testFolder, "../../../../055_ObnevioQuickFieldsAgent/bin/Debug"));
            string data = Path.Combine(agentFolder, "AgentData");
            if (Directory.Exists(data))
            {
                Directory.Delete(data, true);
            }
            // the head of a session file as Quick Fields writes it: the agent reads its name, description and id
            string sessionFile = Path.Combine(testFolder, "Invoices.qfx");
            File.WriteAllText(sessionFile, "<Session><Name>Invoice capture</Name><RemoteId>0</RemoteId><Description>Supplier invoices</Description><SessionId>a03e50e3-7b7c-4a14-8bed-e4822f99300b</SessionId></Session>");
            Process agent = Process.Start(new ProcessStartInfo("mono-service", "--debug -d:. -l:console-test.lock QuickFieldsAgent.exe") { WorkingDirectory = agentFolder, UseShellExecute = false });
            try
            {
                for (DateTime giveUp = DateTime.UtcNow.AddSeconds(60); ; System.Threading.Thread.Sleep(500))
                {
                    try
                    {
                        // Mono's channel connects when it is made: it fails until the agent listens.
                        IAgentService probe = new ChannelFactory<IAgentService>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://localhost:8090/QuickFieldsAgent8Service")).CreateChannel();
                        probe.Connect(null);
                        ((ICommunicationObject)probe).Close();
                        break;
                    }
                    catch (Exception) when (DateTime.UtcNow < giveUp)
                    {
                    }
                }
                DateTime start = DateTime.Today.AddDays(1).AddHours(6);

                // Plays the user: fills in each dialog the console shows, and closes its error dialogs, noting their message.
                System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
                string[] languages = null;
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
                user.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form dialog in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        if (dialog is Obnevio.QuickFields.Agent.UI.ShortErrorDialog)
                        {
                            errors.Add(dialog.Controls.Find("uxTitleMessage", true).Single().Text);
                            dialog.Close();
                        }
                        else if (dialog is Obnevio.QuickFields.Agent.UI.ImportSessionDialog)
                        {
                            // the reference's name, then the session's path; leaving the path box reads the session
                            dialog.Controls.Find("uxReferenceName", true).Single().Text = "Invoices";
                            System.Windows.Forms.Control path = dialog.Controls.Find("uxUNCSessionPath", true).Single();
                            path.Focus();
                            path.Text = sessionFile;
                            System.Windows.Forms.Button ok = (System.Windows.Forms.Button)dialog.Controls.Find("uxOK", true).Single();
                            ok.Focus();
                            ok.PerformClick();
                        }
                        else if (dialog.GetType().Name == "AddScheduleDialog")
                        {
                            dialog.Controls.OfType<System.Windows.Forms.TextBox>().First().Text = "Nightly";
                            dialog.Controls.OfType<System.Windows.Forms.DateTimePicker>().Single().Value = start;
                            ((System.Windows.Forms.Button)dialog.AcceptButton).PerformClick();
                        }
                        else if (dialog is Obnevio.QuickFields.Agent.UI.AgentSettingsDialog)
                        {
                            languages = ((System.Windows.Forms.ComboBox)dialog.Controls.Find("uxLanguageChoices", true).Single()).Items.Cast<object>().Select(i => i.ToString()).ToArray();
                            ((System.Windows.Forms.NumericUpDown)dialog.Controls.Find("uxInactivity", true).Single()).Value = 45;
                            ((System.Windows.Forms.Button)dialog.AcceptButton).PerformClick();
                        }
                    }
                };
                user.Start();
                using (ConsoleWindow console = new ConsoleWindow(new AgentSnapIn()))
                {
                    ScopeNode root = console.SnapIn.RootNode;
                    Expand(root);
                    Assert.IsType<Obnevio.QuickFields.Agent.UI.ModedListView>(console.ShowNode(root));

                    ScopeNode localAgent = root.Children.Cast<ScopeNode>().Single(n => n.DisplayName == "localhost");
                    Expand(localAgent);
                    ScopeNode schedules = localAgent.Children.Cast<ScopeNode>().First();
                    Expand(schedules);
                    ScopeNode sessions = schedules.Children.Cast<ScopeNode>().Single();

                    RunAction(console, sessions, "AddReference");
                    ResultNode imported = console.CurrentView.ResultNodes.Cast<ResultNode>().Single();
                    Assert.Equal(new[] { "Invoices", "Invoice capture", "Supplier invoices", sessionFile }, new[] { imported.DisplayName }.Concat(imported.SubItemDisplayNames.Cast<string>().Take(3)));

                    RunAction(console, schedules, "AddSchedule");
                    CurrentScheduleSnapshot scheduled = (CurrentScheduleSnapshot)console.CurrentView.ResultNodes.Cast<ResultNode>().Single(n => n.DisplayName == "Nightly").Tag;
                    Assert.Equal(start.ToUniversalTime(), scheduled.nextRun.Value.ToUniversalTime());

                    RunAction(console, localAgent.Children.Cast<ScopeNode>().Single(n => n.GetType().Name == "SettingsNode"), "ModifySettings");
                    Assert.Contains("English (United States)", languages);
                    // the result pane (redrawn once the console's messages are handled) lists the settings in columns,
                    // each with its value: the language saved in the dialog
                    System.Windows.Forms.Application.DoEvents();
                    System.Windows.Forms.ListView shown = (System.Windows.Forms.ListView)typeof(ConsoleWindow).GetField("resultList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(console);
                    Assert.Equal(System.Windows.Forms.View.Details, shown.View);
                    Assert.StartsWith("English (United States)", shown.Items.Cast<System.Windows.Forms.ListViewItem>().Single(i => i.Text == "Language").SubItems[1].Text);

                    // Connecting, the console reported the agent's startup fault once (no Quick Fields to check the
                    // licence with: the agent runs nothing).
                    Assert.Single(errors);
                }
            }
            finally
            {
                Process.Start("kill", agent.Id.ToString()).WaitForExit();
                agent.WaitForExit(20000);
            }
        }

        /// <summary>Waits until no agent (this test's or an earlier test's, still stopping) listens on the agent's port.</summary>
        static void WaitForTheAgentPortToClose()
        {
            for (DateTime giveUp = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < giveUp; System.Threading.Thread.Sleep(500))
            {
                try
                {
                    new System.Net.Sockets.TcpClient("127.0.0.1", 8090).Close();
                }
                catch (System.Net.Sockets.SocketException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// With the agent running and holding two schedules on one session reference, the first added running the
        /// day after the second but in the next year, sorts the console's schedules list by its next run time column.
        /// </summary>
        [Fact]
        public void SchedulesSortedByNextRunTimeListTheEarlierRunFirst()
        {
            string testFolder = Path.GetDirectoryName(typeof(SnapInTests).Assembly.Location);
            string agentFolder = Path.GetFullPath(Path.Combine(testFolder, "../../../../055_ObnevioQuickFieldsAgent/bin/Debug"));
            string data = Path.Combine(agentFolder, "AgentData");
            if (Directory.Exists(data))
            {
                Directory.Delete(data, true);
            }
            string sessionFile = Path.Combine(testFolder, "Sorted.qfx");
            File.WriteAllText(sessionFile, "<Session><Name>Sorted</Name><RemoteId>0</RemoteId><Description>Sorted</Description><SessionId>b03e50e3-7b7c-4a14-8bed-e4822f99300b</SessionId></Session>");
            System.Windows.Forms.Timer user = null;
            WaitForTheAgentPortToClose();
            Process agent = Process.Start(new ProcessStartInfo("mono-service", "--debug -d:. -l:console-test.lock QuickFieldsAgent.exe") { WorkingDirectory = agentFolder, UseShellExecute = false });
            try
            {
                IAgentService agentService = null;
                for (DateTime giveUp = DateTime.UtcNow.AddSeconds(60); ; System.Threading.Thread.Sleep(500))
                {
                    try
                    {
                        ChannelFactory<IAgentService> factory = new ChannelFactory<IAgentService>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://localhost:8090/QuickFieldsAgent8Service"));
                        Obnevio.KnownTypesSerializerBehavior.Apply(factory.Endpoint.Contract);
                        agentService = factory.CreateChannel();
                        agentService.Connect(null);
                        break;
                    }
                    catch (Exception) when (DateTime.UtcNow < giveUp)
                    {
                    }
                }
                // the session reference, then two run-once schedules on it: the first added runs the day after the
                // second, in the next year
                string transaction = agentService.BeginImportReferenceTransaction();
                agentService.ChangeImportTransactionReferenceName(transaction, "Sorted");
                agentService.ChangeUNCPath(transaction, sessionFile);
                agentService.CompleteImportReferenceTransaction(transaction);
                int year = DateTime.Today.Year + 1;
                foreach (Tuple<string, DateTime> added in new[] { Tuple.Create("New year", new DateTime(year + 1, 1, 1, 6, 0, 0)), Tuple.Create("Year end", new DateTime(year, 12, 31, 6, 0, 0)) })
                {
                    RunOnceTrigger trigger = new RunOnceTrigger { type = TriggerType.RunOnce, beginYear = added.Item2.Year, beginMonth = added.Item2.Month, beginDay = added.Item2.Day, startHour = added.Item2.Hour, startMinute = 0 };
                    trigger.endYear = trigger.endMonth = trigger.endDay = trigger.endHour = trigger.endMinute = -1;
                    trigger.duration = trigger.interval = -1;
                    agentService.AddSchedule(new Schedule { name = added.Item1, sessionReferenceName = "Sorted", trigger = trigger });
                }
                ((ICommunicationObject)agentService).Close();

                // Plays the user: closes the error dialog that reports the agent's startup fault.
                user = new System.Windows.Forms.Timer { Interval = 200 };
                user.Tick += (s, e) =>
                {
                    foreach (System.Windows.Forms.Form dialog in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal && f.Visible && f is Obnevio.QuickFields.Agent.UI.ShortErrorDialog).ToList())
                    {
                        dialog.Close();
                    }
                };
                user.Start();
                using (ConsoleWindow console = new ConsoleWindow(new AgentSnapIn()))
                {
                    ScopeNode root = console.SnapIn.RootNode;
                    Expand(root);
                    ScopeNode localAgent = root.Children.Cast<ScopeNode>().Single(n => n.DisplayName == "localhost");
                    Expand(localAgent);
                    ScopeNode schedules = localAgent.Children.Cast<ScopeNode>().First();
                    console.ShowNode(schedules);

                    // column 4: Next Run Time
                    console.Sort(4);
                    Assert.Equal(new[] { "Year end", "New year" }, console.CurrentView.ResultNodes.Cast<ResultNode>().Select(n => n.DisplayName));
                }
            }
            finally
            {
                if (user != null)
                {
                    user.Dispose();
                }
                Process.Start("kill", agent.Id.ToString()).WaitForExit();
                agent.WaitForExit(20000);
                WaitForTheAgentPortToClose();
            }
        }
    }
}
