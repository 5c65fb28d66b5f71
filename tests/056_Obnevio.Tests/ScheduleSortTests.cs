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
    public class ScheduleSortTests
    {
        static void Expand(ScopeNode node)
        {
            object status = Activator.CreateInstance(typeof(AsyncStatus), true);
            typeof(ScopeNode).GetMethod("DoExpand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(node, new[] { status });
        }

        static void RunAction(ConsoleWindow console, ScopeNode node, string actionId)
        {
            MmcListView view = console.ShowNode(node);
            console.RunAction(node.ActionsPaneItems.Concat(view.ActionsPaneItems).OfType<SyncAction>().Single(a => (string)a.Tag == actionId));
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
            string testFolder = Path.GetDirectoryName(typeof(ScheduleSortTests).Assembly.Location);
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
