using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Obnevio.Project.TaskScheduler;
using Obnevio.QuickFields.Agent;
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Services;
using Xunit;

namespace QuickFieldsAgentTests
{
    /// <summary>
    /// Starts the agent as its service start does (mono-service QuickFieldsAgent.exe) in the test's folder, with its
    /// own data folder, and connects to its management service on net.tcp://localhost:8090.
    /// </summary>
    public sealed class RunningAgent : IDisposable
    {
        public readonly Process Process;
        public readonly string Folder;
        public readonly string DataDirectory;
        readonly ChannelFactory<IAgentService> factory;
        public readonly IAgentService Client;

        public RunningAgent()
        {
            string folder = Path.GetDirectoryName(typeof(RunningAgent).Assembly.Location);
            this.DataDirectory = Path.Combine(folder, "AgentData");
            // Cleared first so no schedule, reference or setting from an earlier run is present.
            if (Directory.Exists(this.DataDirectory))
            {
                Directory.Delete(this.DataDirectory, true);
            }
            AppInfo.BaseDirectory = this.DataDirectory;
            this.Folder = folder;
            // the agent runs the Quick Fields program (QuickFields.exe) that the build put beside the sources
            string config = Path.Combine(folder, "QuickFieldsAgent.exe.config");
            string quickFields = Path.GetFullPath(Path.Combine(folder, "../../../../054_ObnevioQuickFields/bin/Debug/QuickFields.exe"));
            // Rewrites the config in place with the absolute path. The match must equal the config
            // text exactly, or nothing is replaced and the agent keeps the bare name.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"QuickFieldsPath\" value=\"QuickFields.exe\"", "key=\"QuickFieldsPath\" value=\"" + quickFields + "\""));
            // -d:. runs the service in the working folder. -l:agent-test.lock gives this run its
            // own lock file.
            ProcessStartInfo start = new ProcessStartInfo("mono-service", "--debug -d:. -l:agent-test.lock QuickFieldsAgent.exe");
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            this.Process = Process.Start(start);
            // Output is redirected, so it is drained asynchronously. An unread pipe can fill and
            // stall the agent.
            this.Process.OutputDataReceived += (s, e) => { };
            this.Process.BeginOutputReadLine();

            this.factory = new ChannelFactory<IAgentService>(Binding(), new EndpointAddress("net.tcp://localhost:8090/QuickFieldsAgent8Service"));
            // Retries every 500 ms for up to 60 seconds. Once time is up or the agent has exited,
            // the filter lets the exception escape, so a failed start fails the fixture instead of
            // looping.
            DateTime giveUp = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                try
                {
                    // Mono's channel connects when it is made: it fails until the agent listens.
                    IAgentService client = this.factory.CreateChannel();
                    // The first call that proves the service answers.
                    client.Connect(null);
                    this.Client = client;
                    break;
                }
                catch (Exception) when (DateTime.UtcNow < giveUp && !this.Process.HasExited)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        public static NetTcpBinding Binding()
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            // 64 * 1024 * 1024 = 67,108,864 bytes, well above the 65,536-byte default. Every
            // channel here, the monitor's included, uses this binding.
            binding.MaxReceivedMessageSize = 64 * 1024 * 1024;
            return binding;
        }

        public void Dispose()
        {
            // Closing can fail on a faulted channel. Stopping the process must go ahead anyway.
            try
            {
                ((ICommunicationObject)this.Client).Close();
                this.factory.Close();
            }
            catch (CommunicationException)
            {
            }
            // mono-service stops the service (OnStop) on SIGTERM.
            Process.Start("kill", this.Process.Id.ToString()).WaitForExit();
            // Gives the service 20 seconds to stop cleanly before killing it.
            if (!this.Process.WaitForExit(20000))
            {
                this.Process.Kill();
            }
        }
    }

    /// <summary>
    /// One agent serves every test in the class, so each test adds schedules under its own names. A
    /// repeated name faults with ScheduleNameInUse.
    /// </summary>
    public class AgentServiceTests : IClassFixture<RunningAgent>
    {
        readonly RunningAgent agent;

        public AgentServiceTests(RunningAgent agent)
        {
            this.agent = agent;
        }

        static Schedule NewSchedule(string name, Trigger trigger)
        {
            Schedule schedule = new Schedule();
            schedule.Name = name;
            schedule.SessionReferenceName = "Invoices";
            schedule.Trigger = trigger;
            return schedule;
        }

        /// <summary>
        /// Sets only the begin date. Hour and minute come from the trigger's constructor.
        /// </summary>
        static T Starting<T>(T trigger, DateTime beginDate) where T : StartableTrigger
        {
            trigger.BeginYear = beginDate.Year;
            trigger.BeginMonth = beginDate.Month;
            trigger.BeginDay = beginDate.Day;
            return trigger;
        }

        [Fact]
        public void AddedScheduleIsListedAndItsSessionReferenceIsRead()
        {
            // A session reference as an import leaves it: SessionReferences\Invoices.xml pointing at a session file.
            string sessionFile = Path.Combine(this.agent.DataDirectory, "Invoices.qfx");
            File.WriteAllText(sessionFile, "<Session />");
            SessionReference reference = new SessionReference { Name = "Invoices", SessionFilePath = sessionFile, SessionName = "Invoice capture" };
            ItemXml.Save(Path.Combine(Path.Combine(this.agent.DataDirectory, "SessionReferences"), "Invoices.xml"), reference);

            CurrentScheduleSnapshot snapshot = this.agent.Client.AddSchedule(NewSchedule("Nightly", Starting(new DailyTrigger(23, 30), DateTime.Today)));

            // The schedule id is its name.
            Assert.Equal("Nightly", snapshot.ScheduleId);
            Assert.Equal(ScheduleStatus.Active, snapshot.ScheduleStatus);
            Assert.Equal(new TimeSpan(23, 30, 0), snapshot.NextRun.Value.TimeOfDay);

            GenericTransfer transfer = this.agent.Client.BeginTransferringItems(ItemTransferCategory.Schedule, null, null);
            // A transfer carries up to three items, and empty slots are null. Other tests'
            // schedules may be listed too, so it picks by name.
            Schedule listed = new[] { transfer.Item1, transfer.Item2, transfer.Item3 }.Where(i => i != null).Select(i => (Schedule)i.Item).Single(s => s.Name == "Nightly");
            Assert.IsType<DailyTrigger>(listed.Trigger);
            Assert.Equal(23, ((DailyTrigger)listed.Trigger).StartHour);

            Assert.Equal("Invoice capture", this.agent.Client.GetSessionReference("Invoices").SessionName);
        }

        [Fact]
        public void UploadedSessionFileIsImported()
        {
            // The head of a session file as Quick Fields writes it; the agent reads its name, description and id.
            byte[] session = System.Text.Encoding.UTF8.GetBytes("<Session><Name>Receipts</Name><RemoteId>0</RemoteId><Description>Shop receipts</Description><SessionId>5f0c2d1e-0000-4000-8000-000000000001</SessionId></Session>");
            // Order matters: open with the exact byte length, select the stream, send the bytes,
            // then close to get the reference.
            string transferId = this.agent.Client.OpenSessionImportStream("Receipts", null, session.Length);
            this.agent.Client.SetCurrentImportStream(transferId, false);
            this.agent.Client.ImportSession(new MemoryStream(session));
            SessionReference imported = this.agent.Client.CloseSessionImportStream(transferId);

            Assert.Equal("Shop receipts", imported.SessionDescription);
            SessionReference listed = this.agent.Client.GetSessionReference("Receipts");
            // The upload is kept under TemporarySessions, named by its transfer id.
            Assert.Equal(Path.Combine(this.agent.DataDirectory, "TemporarySessions", transferId + ".qfx"), listed.SessionFilePath);
            Assert.True(listed.ImportedSession);
        }

        [Fact]
        public void AnImportedSessionNamedWithAPathKeepsItsReferenceInTheReferencesFolder()
        {
            // The console's import: the reference takes the name stored in the session file.
            string sessionFile = Path.Combine(this.agent.DataDirectory, "Escaping.qfx");
            File.WriteAllText(sessionFile, "<Session><Name>../Escaped</Name><Description>d</Description><SessionId>5f0c2d1e-0000-4000-8000-000000000002</SessionId></Session>");
            string transactionId = this.agent.Client.BeginImportReferenceTransaction();
            this.agent.Client.ChangeUNCPath(transactionId, sessionFile);
            this.agent.Client.CompleteImportReferenceTransaction(transactionId);

            // The '/' in "../Escaped" becomes '_', so the reference stays inside
            // SessionReferences.
            Assert.False(File.Exists(Path.Combine(this.agent.DataDirectory, "Escaped.xml")));
            Assert.True(File.Exists(Path.Combine(this.agent.DataDirectory, "SessionReferences", ".._Escaped.xml")));
        }

        [Fact]
        public void SettingsAreReadAndChanged()
        {
            GenericTransfer transfer = this.agent.Client.BeginTransferringItems(ItemTransferCategory.Settings, null, null);
            Settings settings = (Settings)transfer.Item1.Item;
            settings.Inactivity = 15;

            this.agent.Client.SetSettings(settings);

            Settings changed = (Settings)this.agent.Client.BeginTransferringItems(ItemTransferCategory.Settings, null, null).Item1.Item;
            Assert.Equal(15, changed.Inactivity);
            // The change is written through to Settings.xml, not only held in memory.
            Assert.Contains("<inactivity>15</inactivity>", File.ReadAllText(Path.Combine(this.agent.DataDirectory, "Settings.xml")));
        }

        [Fact]
        public void TriggersGiveTheirFireTimes()
        {
            // Weekly on Monday and Wednesday at 06:15 from a Thursday: the next Monday.
            WeeklyTrigger weekly = Starting(new WeeklyTrigger(6, 15, DaysOfTheWeek.Monday | DaysOfTheWeek.Wednesday), DateTime.Today.AddDays(30));
            DateTime? next = this.agent.Client.AddSchedule(NewSchedule("Weekly", weekly)).NextRun;
            Assert.True(next.Value.DayOfWeek == DayOfWeek.Monday || next.Value.DayOfWeek == DayOfWeek.Wednesday);
            Assert.Equal(new TimeSpan(6, 15, 0), next.Value.TimeOfDay);
            // The begin date is 30 days ahead, so the first run falls in the week from day 30 to
            // day 37.
            Assert.InRange(next.Value, DateTime.Today.AddDays(30), DateTime.Today.AddDays(37));

            // The last Friday of a month.
            MonthlyTrigger lastFriday = Starting(new MonthlyTrigger(), DateTime.Today);
            lastFriday.SetTriggerType(TriggerType.RunMonthlyDOW);
            lastFriday.DayOfWeek = DaysOfTheWeek.Friday;
            lastFriday.WhichWeeks = WhichWeek.LastWeek;
            lastFriday.Months = MonthsOfTheYear.AllMonths;
            lastFriday.StartHour = 8;
            lastFriday.StartMinute = 0;
            next = this.agent.Client.AddSchedule(NewSchedule("LastFriday", lastFriday)).NextRun;
            Assert.Equal(DayOfWeek.Friday, next.Value.DayOfWeek);
            // Only the last Friday of a month has a Friday a week later in the next month.
            Assert.NotEqual(next.Value.Month, next.Value.AddDays(7).Month);

            // A disabled trigger never fires.
            DailyTrigger disabled = Starting(new DailyTrigger(9, 0), DateTime.Today);
            disabled.Disabled = true;
            CurrentScheduleSnapshot off = this.agent.Client.AddSchedule(NewSchedule("Off", disabled));
            Assert.Null(off.NextRun);
            Assert.False(off.ScheduleEnabled);
        }

        [Fact]
        public void FaultsAndTheLicenceCheck()
        {
            this.agent.Client.AddSchedule(NewSchedule("Twice", Starting(new DailyTrigger(1, 0), DateTime.Today)));

            FaultException<ServiceFault> inUse = Assert.Throws<FaultException<ServiceFault>>(() => this.agent.Client.AddSchedule(NewSchedule("Twice", Starting(new DailyTrigger(2, 0), DateTime.Today))));
            Assert.Equal(ServiceFaultCode.ScheduleNameInUse, inUse.Detail.FaultCode);
            // A dot in the name makes it invalid.
            FaultException<ServiceFault> invalid = Assert.Throws<FaultException<ServiceFault>>(() => this.agent.Client.AddSchedule(NewSchedule("bad.name", Starting(new DailyTrigger(2, 0), DateTime.Today))));
            Assert.Equal(ServiceFaultCode.ScheduleNameInvalid, invalid.Detail.FaultCode);

            // Quick Fields -agentActivate finds no licence with the agent feature (exit -1): the agent says so and queues nothing.
            ConnectResult connection = this.agent.Client.Connect(null);
            Assert.Equal(ServiceFaultCode.NotLicensed, connection.StartupFault.FaultCode);
            // The monitor is a separate endpoint on port 8091 with the same binding. It queues
            // nothing while unlicensed.
            ChannelFactory<IAgentService2> monitor = new ChannelFactory<IAgentService2>(RunningAgent.Binding(), new EndpointAddress("net.tcp://localhost:8091/QuickFieldsAgent8Monitor"));
            Assert.False(monitor.CreateChannel().QueueSchedule("Twice", null));
            monitor.Close();
        }

        [Fact]
        public void ConsoleModeListsTheTasks()
        {
            this.agent.Client.AddSchedule(NewSchedule("Morning", Starting(new DailyTrigger(7, 45), DateTime.Today)));

            // Started with mono rather than mono-service, so it reads its menu choices from
            // standard input.
            ProcessStartInfo start = new ProcessStartInfo("mono", "QuickFieldsAgent.exe equal");
            start.WorkingDirectory = this.agent.Folder;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process console = Process.Start(start))
            {
                // 2 = Tasks, 9 = Pause, 0 = Exit
                console.StandardInput.Write("2\n9\n0\n");
                // Returns only once the console exits, so the input must end with 0 (Exit).
                string output = console.StandardOutput.ReadToEnd();
                Assert.True(console.WaitForExit(30000));
                Assert.Contains("Welcome to Quick Fields Agent Console Mode", output);
                // the agent's log: its licence check's finding
                Assert.Contains("Service is not licensed. NotLicensed", output);
                // Carriage returns are removed so the pattern matches on any line ending.
                Assert.Matches(@"Morning\s+\S+.*07:45:00\s+Never", output.Replace("\r", string.Empty));
                Assert.Contains("9. Continue", output);
            }
        }

        [Fact]
        public void TestEmailGoesToTheSmtpServer()
        {
            // A one-message SMTP server on the loopback host that records what it receives.
            TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            string received = null;
            // Answers 250 to anything it does not handle, so the client goes on. A message body
            // ends at a line holding only '.'.
            Thread server = new Thread(() =>
            {
                using (TcpClient connection = smtp.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(connection.GetStream()))
                using (StreamWriter writer = new StreamWriter(connection.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 localhost");
                    for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    {
                        if (line.StartsWith("EHLO") || line.StartsWith("HELO")) writer.WriteLine("250 localhost");
                        else if (line == "DATA")
                        {
                            writer.WriteLine("354 go on");
                            System.Text.StringBuilder data = new System.Text.StringBuilder();
                            for (string body = reader.ReadLine(); body != "."; body = reader.ReadLine()) data.AppendLine(body);
                            received = data.ToString();
                            writer.WriteLine("250 queued");
                        }
                        else if (line == "QUIT") { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
            });
            server.Start();

            EmailProperties email = new EmailProperties { Server = "127.0.0.1", Port = ((IPEndPoint)smtp.LocalEndpoint).Port, FromAddress = "agent@example.test", Recipients = "admin@example.test", Subject = "Agent check" };
            this.agent.Client.TestEmail(email);
            // Waits up to 10 seconds. If no message arrived, received stays null and the asserts
            // fail.
            server.Join(10000);
            smtp.Stop();

            Assert.Contains("admin@example.test", received);
            // The test message names the server it was sent through.
            Assert.Contains("SMTP server address: 127.0.0.1", received);
        }
    }
}
