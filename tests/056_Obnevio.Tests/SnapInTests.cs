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

        /// <summary>
        /// Plays MMC with the agent (055, built beside this repository's tests) running as its service: adds a
        /// schedule through the console's own proxy contract, then loads the snap-in in the console stand-in,
        /// expands its root (the agents of its config file) and the local agent, and opens the schedules view,
        /// which lists the schedule read from the agent. The console reports the agent's startup fault (no Quick
        /// Fields to check the licence with) in its error dialog.
        /// </summary>
        [Fact]
        public void SnapInShowsTheSchedulesOfTheLocalAgent()
        {
            string testFolder = Path.GetDirectoryName(typeof(SnapInTests).Assembly.Location);
            string agentFolder = Path.GetFullPath(Path.Combine(testFolder, "../../../../055_ObnevioQuickFieldsAgent/bin/Debug"));
            string data = Path.Combine(agentFolder, "AgentData");
            if (Directory.Exists(data))
            {
                Directory.Delete(data, true);
            }
            Process agent = Process.Start(new ProcessStartInfo("mono-service", "--debug -d:. -l:console-test.lock QuickFieldsAgent.exe") { WorkingDirectory = agentFolder, UseShellExecute = false });
            try
            {
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                IAgentService client = null;
                for (DateTime giveUp = DateTime.UtcNow.AddSeconds(60); client == null; System.Threading.Thread.Sleep(500))
                {
                    try
                    {
                        client = new ChannelFactory<IAgentService>(binding, new EndpointAddress("net.tcp://localhost:8090/QuickFieldsAgent8Service")).CreateChannel();
                    }
                    catch (Exception) when (DateTime.UtcNow < giveUp)
                    {
                    }
                }
                DateTime start = DateTime.Today.AddDays(1).AddHours(6);
                DailyTrigger trigger = new DailyTrigger { type = TriggerType.RunDaily, daysInterval = 1, beginYear = start.Year, beginMonth = start.Month, beginDay = start.Day, startHour = 6, startMinute = 0, endYear = -1, endMonth = -1, endDay = -1, endHour = -1, endMinute = -1, duration = -1, interval = -1 };
                CurrentScheduleSnapshot added = client.AddSchedule(new Schedule { name = "Invoices", sessionReferenceName = "Invoices", trigger = trigger });
                Assert.Equal(start.ToUniversalTime(), added.nextRun.Value.ToUniversalTime());

                // Plays the user: closes each error dialog the console shows, noting its message.
                System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
                user.Tick += (s, e) =>
                {
                    foreach (Obnevio.QuickFields.Agent.UI.ShortErrorDialog dialog in System.Windows.Forms.Application.OpenForms.OfType<Obnevio.QuickFields.Agent.UI.ShortErrorDialog>().ToList())
                    {
                        errors.Add(dialog.Controls.Find("uxTitleMessage", true).Single().Text);
                        dialog.Close();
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
                    MmcListView view = console.ShowNode(schedules);

                    Assert.Equal("Invoices", view.ResultNodes.Cast<ResultNode>().Single().DisplayName);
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
    }
}
