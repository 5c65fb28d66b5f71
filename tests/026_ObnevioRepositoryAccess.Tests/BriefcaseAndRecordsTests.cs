using System;
using System.IO;
using System.Linq;
using System.Text;
using Obnevio.RepositoryAccess.Activity;
using Obnevio.RepositoryAccess.Records;
using Xunit;

namespace Obnevio.RepositoryAccess.Tests
{
    /// <summary>Briefcases, records management, volume checks and change notifications through the library's public API against the server stand-in.</summary>
    public class BriefcaseAndRecordsTests : IClassFixture<RepositoryServerProcess>
    {
        private readonly RepositoryServerProcess server;
        private readonly Session session;
        private readonly FolderInfo folder;

        public BriefcaseAndRecordsTests(RepositoryServerProcess server)
        {
            this.server = server;
            // xUnit builds a new instance for each test, so each test gets its own folder, named
            // with 8 hex characters of a GUID, on the server the class shares.
            session = server.LogIn();
            folder = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "B" + Guid.NewGuid().ToString("N").Substring(0, 8), EntryNameOption.None, session), session);
        }

        private int DocumentWithFile(string name, string text)
        {
            int id = Document.Create(folder, name, EntryNameOption.None, session);
            byte[] data = Encoding.UTF8.GetBytes(text);
            // The length passed is the UTF-8 byte count, not the character count.
            Document.GetDocumentInfo(id, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            return id;
        }

        private byte[] ExportFolder(Action<BriefcaseExporter> options = null)
        {
            using (BriefcaseExporter exporter = new BriefcaseExporter(session))
            {
                exporter.AddEntry(folder.Id, BriefcaseSourceOptions.IncludeSubfolders);
                // Options run after the folder is added and before Export, so they apply to this
                // export only.
                if (options != null)
                    options(exporter);
                MemoryStream output = new MemoryStream();
                using (Stream stream = exporter.Export())
                    stream.CopyTo(output);
                return output.ToArray();
            }
        }

        private FolderInfo ImportInto(byte[] briefcase, string password = null)
        {
            FolderInfo target;
            // Import failures are read through GetLastException rather than thrown, so a
            // successful import is one that leaves it null.
            Assert.Null(TryImport(briefcase, password, out target));
            return target;
        }

        private Exception TryImport(byte[] briefcase, string password, out FolderInfo target)
        {
            // Each import gets a fresh target folder, so repeated imports in one test cannot
            // collide on names.
            target = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "I" + Guid.NewGuid().ToString("N").Substring(0, 8), EntryNameOption.None, session), session);
            using (BriefcaseImporter importer = new BriefcaseImporter(session) { DestinationFolder = target, BriefcaseName = "test.lfb", Password = password })
            {
                importer.Import(new MemoryStream(briefcase));
                return importer.GetLastException();
            }
        }

        private string ReadBack(FolderInfo target, string name)
        {
            string contentType;
            // An import recreates the exported folder under the target, so entries are found at
            // target\folderName\name.
            using (Stream stream = Document.GetDocumentInfo(Entry.GetEntryInfo(target.Path + "\\" + folder.Name + "\\" + name, session).Id, session).ReadEdoc(out contentType))
                return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void Briefcase_ExportedThenImported_BringsTheDocumentsAndTheirFieldValues()
        {
            // The folder id in the field name keeps field names unique across tests on the shared
            // server.
            FieldInfo field = Field.Create(new FieldInfo(FieldType.String) { Name = "Client " + folder.Id, Length = 40 }, false, session);
            int id = DocumentWithFile("Contract", "contract text");
            DocumentInfo document = Document.GetDocumentInfo(id, session);
            FieldValueCollection values = new FieldValueCollection();
            values[field.Name] = "Acme";
            document.SetFieldValues(values);
            document.Save();

            FolderInfo target = ImportInto(ExportFolder());

            Assert.Equal("contract text", ReadBack(target, "Contract"));
            DocumentInfo imported = (DocumentInfo)Entry.GetEntryInfo(target.Path + "\\" + folder.Name + "\\Contract", session);
            Assert.Equal("Acme", imported.GetFieldValues()[field.Name]);
        }

        [Fact]
        public void EncryptedSignedBriefcase_ImportsWithItsPassword_AndIsRefusedWithAnother()
        {
            DocumentWithFile("Secret", "sealed text");
            byte[] briefcase = ExportFolder(e => { e.AddPassword("open sesame"); e.PrepareForClientSignature = true; });
            // With a password and client signature set, the briefcase must start with this fixed
            // 32-bit value, read little-endian.
            Assert.Equal(0x42464C5E, BitConverter.ToInt32(briefcase, 0));

            Assert.Equal("sealed text", ReadBack(ImportInto(briefcase, "open sesame"), "Secret"));
            FolderInfo refusedTarget;
            // A wrong password surfaces as error 9402, and the import leaves no copy of the folder
            // under its target.
            ObnevioRepositoryException refused = Assert.IsType<ObnevioRepositoryException>(TryImport(briefcase, "wrong", out refusedTarget));
            Assert.Equal(9402, refused.ErrorCode);
            Assert.Null(Entry.TryGetEntryInfo(refusedTarget.Path + "\\" + folder.Name, session));
        }
        [Fact]
        public void Briefcase_ImportedInTheBackground_CallsBackWithItsState()
        {
            DocumentWithFile("Memo", "memo text");
            byte[] briefcase = ExportFolder();
            FolderInfo target = Folder.GetFolderInfo(Folder.Create(Folder.GetRootFolder(session), "A" + Guid.NewGuid().ToString("N").Substring(0, 8), EntryNameOption.None, session), session);
            object state = new object();
            IAsyncResult done = null;
            System.Threading.ManualResetEventSlim called = new System.Threading.ManualResetEventSlim();
            using (BriefcaseImporter importer = new BriefcaseImporter(session) { DestinationFolder = target, BriefcaseName = "test.lfb" })
            {
                importer.BeginImport(new MemoryStream(briefcase), result => { done = result; called.Set(); }, state);
                // The callback runs on another thread; the wait caps the test at 60 seconds
                // instead of letting it hang.
                Assert.True(called.Wait(TimeSpan.FromSeconds(60)));
                Assert.Same(state, done.AsyncState);
                // EndImport is still called after the callback to complete the asynchronous
                // import.
                importer.EndImport(done);
            }
            Assert.Equal("memo text", ReadBack(target, "Memo"));
        }

        [Fact]
        public void Briefcase_ExportRefusedByTheServer_LeavesNoProgressToWaitFor()
        {
            using (BriefcaseExporter exporter = new BriefcaseExporter(session))
            {
                // This volume id is expected to be refused by the server, so EndExport throws.
                exporter.AddVolume(int.MaxValue);
                IAsyncResult export = exporter.BeginExport(new MemoryStream());
                Assert.Throws<ObnevioRepositoryException>(() => exporter.EndExport(export));
                // GetPercentComplete runs on its own task so a blocking call fails the 10-second
                // wait instead of hanging the test; after a refused export it must return -1.
                System.Threading.Tasks.Task<int> progress = System.Threading.Tasks.Task.Run(() => exporter.GetPercentComplete());
                Assert.True(progress.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(-1, progress.Result);
            }
        }

        [Fact]
        public void Notification_TextFrameEndingInItsLineBreak_IsParsedWithTheMissedCount()
        {
            Notification notification = new Notification();
            // Split() with no arguments also splits on \r and \n, so the tokens end in two empty
            // strings after "3"; the parser must still read 3 as the missed count.
            Assert.True(notification.ParseNOTIFICATION(LFVersion.Unknown, "NOTIFICATION 1 5 UPDATE_PROP 7 S-1-5-21-1-2-3-1001 \\Inbox 12 3\r\n".Split()));
            Assert.Equal(ActivityType.ModifyField, notification.ActivityType);
            Assert.Equal(3, notification.MissedNotifications);
        }

        [Fact]
        public void LrnpFrame_IntermediateFrame_IsReceived()
        {
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            LrnpConnection connection = new LrnpConnection();
            connection.Connect("127.0.0.1", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port, "");
            using (System.Net.Sockets.TcpClient peer = listener.AcceptTcpClient())
            {
                // The header gives a 5-byte payload ("first"), which is followed by the END line;
                // with "*" in the header the frame must read as intermediate.
                byte[] frame = Encoding.ASCII.GetBytes("MSG 1 2 * 0 5\r\nfirstEND\r\n");
                peer.GetStream().Write(frame, 0, frame.Length);
                LrnpFrame received;
                Assert.True(LrnpFrame.FromConnection(connection, out received));
                Assert.True(received.IsIntermediate);
                Assert.Equal("first", Encoding.ASCII.GetString(received.Payload));
            }
            connection.Close();
            listener.Stop();
        }

        [Fact]
        public void Notifications_OverLrnp_SubscriptionChangedWithAShortActivityVector_TellsOfTheNewActivity()
        {
            Session listener = new Session();
            // NotificationsPort points the listening session at the server's LRNP port.
            listener.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO") { NotificationsPort = server.LrnpPort });
            NotificationManager notifications = new NotificationManager(listener);
            NotificationSubscription subscription = notifications.Subscribe(Folder.GetFolderInfo(folder.Id, listener), NotificationSubscriptionScope.FolderTree,
                NotificationActivities.MoveEntry, NotificationSubscriptionOptions.OtherSessionsOnly);
            // The subscription moves from MoveEntry to CreateEntry with a 29-bit activity vector,
            // and a create must still be reported.
            notifications.ChangeSubscription(subscription, NotificationActivities.CreateEntry, new System.Collections.BitArray(29));
            // The document is created through the other session, since the subscription reports
            // only other sessions' activity.
            int id = Document.Create(folder, "Added", EntryNameOption.None, session);

            Notification notification = notifications.WaitForNotification(10000);
            Assert.Equal(ActivityType.CreateEntry, notification.ActivityType);
            Assert.Equal(id, notification.ActivityMessage.EntryNs.EntryId);
            notifications.Shutdown();
        }
        /// <summary>A record folder holding one document, filed under a criterion that waits for an event and a schedule.</summary>
        private RecordFolderProperties RecordFolder(DispositionScheduleInfo schedule, out EventInfo closing)
        {
            // Names carry the folder id and the schedule name length so event, criterion and
            // schedule names do not clash on the shared server.
            string id = folder.Id.ToString() + schedule.Name.Length;
            closing = Event.Create(new EventInfo { Name = "Closed " + id, Description = "case closed" }, false, session);
            CutoffCriterionInfo criterion = new CutoffCriterionInfo { Name = "On close " + id, RetentionType = RetentionType.Event };
            criterion.AddEvent(closing.Id);
            criterion = CutoffCriterion.Create(criterion, false, session);
            schedule = DispositionSchedule.Create(schedule, false, session);
            DocumentWithFile("Case file", "evidence");
            // The folder must be made a record folder before its record properties can be read and
            // given a criterion and schedule.
            folder.SetRecordFolder();
            RecordFolderProperties properties = Folder.GetFolderInfo(folder.Id, session).GetRFProperties();
            properties.CutoffCriterionId = criterion.Id;
            properties.DispositionScheduleId = schedule.Id;
            properties.Save();
            return properties;
        }

        [Fact]
        public void RecordFolder_IsCutOffOnlyAfterItsEvent_ThenDestroyedWhenItsRetentionEnds()
        {
            // Zero retention months make final disposition due as soon as the folder is cut off,
            // so the test can confirm it at once.
            DispositionScheduleInfo schedule = new DispositionScheduleInfo { Name = "Destroy at once", Code = "D0", RetentionMonths = 0 };
            schedule.SetFinalDisposition(DispositionType.Destroy, RetentionInstructions.Delete);
            EventInfo closing;
            RecordFolderProperties properties = RecordFolder(schedule, out closing);
            properties.Refresh(false);
            // Until the closing event has a date the folder is not eligible, and Cutoff is
            // refused.
            Assert.False(properties.IsEligibleForCutoff);
            Assert.Throws<ObnevioRepositoryException>(() => Folder.GetFolderInfo(folder.Id, session).Cutoff());
            DateTime closedOn = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // For this event-only criterion the eligibility date is the supplied event date
            // itself; both sides are compared in UTC.
            Assert.Equal(closedOn, Folder.GetFolderInfo(folder.Id, session).CalculateCutoffEligibility(
                new[] { new System.Collections.Generic.KeyValuePair<int, DateTime>(closing.Id, closedOn) }).ToUniversalTime());

            // A date one day back means the event has already happened.
            properties.SetEventDate(closing.Id, DateTime.Now.AddDays(-1));
            properties.Save();
            properties.Refresh(false);
            Assert.True(properties.IsEligibleForCutoff);
            Folder.GetFolderInfo(folder.Id, session).Cutoff();
            properties.Refresh(false);
            Assert.True(properties.IsCutoff);
            Assert.Equal(DispositionState.Eligible, properties.DispositionState);

            Folder.GetFolderInfo(folder.Id, session).ConfirmFinalDisposition();
            properties.Refresh(false);
            Assert.Equal(DispositionState.Final, properties.DispositionState);
            // Destroy with Delete removes the folder's document.
            Assert.Null(Entry.TryGetEntryInfo(folder.Path + "\\Case file", session));
        }

        [Fact]
        public void RecordFolder_EventDateKeptOverARefresh_IsSaved()
        {
            EventInfo closing = Event.Create(new EventInfo { Name = "Kept " + folder.Id }, false, session);
            folder.SetRecordFolder();
            RecordFolderProperties properties = Folder.GetFolderInfo(folder.Id, session).GetRFProperties();
            properties.SetEventDate(closing.Id, DateTime.UtcNow);
            // Refresh(true) keeps the pending event date, so the Save after it still stores that
            // date.
            properties.Refresh(true);
            properties.Save();
            Assert.True(Folder.GetFolderInfo(folder.Id, session).GetRFProperties().IsEventSet(closing.Id));
        }

        [Fact]
        public void RecordFolder_CutOff_IsTransferredToTheScheduledLocation()
        {
            LocationInfo archive = Location.Create(new LocationInfo { Name = "Archive " + folder.Id, Address = "Cellar" }, false, session);
            DispositionScheduleInfo schedule = new DispositionScheduleInfo { Name = "Keep ten years", Code = "K10", RetentionMonths = 120 };
            schedule.SetFinalDisposition(DispositionType.Destroy, RetentionInstructions.Delete);
            schedule.AddTransfer(archive.Id, 0, RetentionInstructions.RetainAll, "to the archive");
            EventInfo closing;
            RecordFolderProperties properties = RecordFolder(schedule, out closing);
            properties.SetEventDate(closing.Id, DateTime.Now.AddDays(-1));
            properties.Save();
            FolderInfo records = Folder.GetFolderInfo(folder.Id, session);
            records.Cutoff();

            // The schedule has one transfer, so exactly one transfer date is expected.
            TransferDate transfer = records.CalculateTransferDates(DateTime.Now).Single();
            records.ConfirmTransfer(transfer.TransferId);
            properties.Refresh(false);
            Assert.Equal(archive.Id, properties.LocationId);
            Assert.Equal(DispositionState.Transferred, properties.DispositionState);
            // Once transferred, the folder refuses final disposition.
            Assert.Throws<ObnevioRepositoryException>(() => records.ConfirmFinalDisposition());

            CalendarCycleInfo halves = new CalendarCycleInfo { Code = "H" + folder.Id, CalendarCycleType = CalendarCycleType.Yearly };
            halves.Add(Common.MonthOfYear.April, "first half reviewed");
            halves.Add(Common.MonthOfYear.October, "second half reviewed");
            properties.ReviewCycleId = CalendarCycle.Create(halves, session).Id;
            properties.Save();
            // The yearly cycle reviews in April and October; from a date in mid-May the next
            // review is the first of October of that year.
            Assert.Equal(new DateTime(2021, 10, 1), records.CalculateNextReviewDate(new DateTime(2021, 5, 15, 0, 0, 0, DateTimeKind.Utc)).ToUniversalTime());
        }
        [Fact]
        public void CutoffCriterion_ReadBack_KeepsItsDescriptionEventsAndAnyEventFlag()
        {
            EventInfo closed = Event.Create(new EventInfo { Name = "Closed C" + folder.Id }, false, session), settled = Event.Create(new EventInfo { Name = "Settled C" + folder.Id }, false, session);
            CutoffCriterionInfo criterion = new CutoffCriterionInfo { Name = "Any C" + folder.Id, Description = "closed or settled", RetentionType = RetentionType.Event, IsEligibleByAnyEvent = true };
            criterion.AddEvent(closed.Id);
            criterion.AddEvent(settled.Id);
            CutoffCriterionInfo read = CutoffCriterion.GetInfo(CutoffCriterion.Create(criterion, false, session).Id, session);
            Assert.Equal("closed or settled", read.Description);
            // Event ids come back in the order they were added.
            Assert.Equal(new[] { closed.Id, settled.Id }, read.EventIds);
            Assert.True(read.IsEligibleByAnyEvent);
        }
        [Fact]
        public void EventReader_WhoseResetFailed_StillCloses()
        {
            Session other = server.LogIn();
            EventInfoReader events = Event.EnumAll(other);
            // Logging the other session out makes Reset fail; Close must still mark the reader
            // closed.
            other.LogOut();
            Assert.ThrowsAny<ObnevioRepositoryException>(() => events.Reset());
            events.Close();
            Assert.True(events.IsClosed);
        }
        [Fact]
        public void VolumeChecksum_FindsTheElectronicFileChangedOnDisk()
        {
            VolumeInfo volume = Volume.Create(new VolumeInfo { Name = "V" + folder.Id, VolumeType = VolumeType.Physical, FixedPath = Path.GetTempPath() }, session);
            int intact = Document.Create(folder, "Intact", volume.Name, EntryNameOption.None, session), damaged = Document.Create(folder, "Damaged", volume.Name, EntryNameOption.None, session);
            // The folder id makes each file's content unique, so the stored blob can be found by
            // its text.
            byte[] data = Encoding.UTF8.GetBytes("damaged " + folder.Id);
            Document.GetDocumentInfo(damaged, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            data = Encoding.UTF8.GetBytes("intact " + folder.Id);
            Document.GetDocumentInfo(intact, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            string blob = Directory.GetFiles(Path.Combine(server.DataDirectory, "blobs")).Single(f => File.ReadAllText(f) == "damaged " + folder.Id);
            // The blob's text is changed on disk without going through the server, so its checksum
            // no longer matches.
            File.WriteAllText(blob, "changed " + folder.Id);

            VolumeChecksumReport report = new VolumeChecksumReport(volume.Id, 100, session);
            // Refresh returns true once the check has finished; until then it is polled every 100
            // ms.
            while (!report.Refresh())
                System.Threading.Thread.Sleep(100);

            // Both files are checked, and only the altered one is reported.
            Assert.Equal(2, report.ElectronicFilesChecked);
            Assert.Equal(new[] { damaged }, report.ElectronicFileMismatches.Select(f => f.EntryId));
            Assert.Empty(report.ElectronicFilesMissingChecksum);
        }
        [Fact]
        public void VolumeChecksum_ReadWhilePendingAndRefreshedAgain_GivesTheFinalReport()
        {
            VolumeInfo volume = Volume.Create(new VolumeInfo { Name = "W" + folder.Id, VolumeType = VolumeType.Physical, FixedPath = Path.GetTempPath() }, session);
            int id = Document.Create(folder, "Checked", volume.Name, EntryNameOption.None, session);
            byte[] data = Encoding.UTF8.GetBytes("checked " + folder.Id);
            Document.GetDocumentInfo(id, session).WriteEdoc("text/plain", data.Length, new MemoryStream(data));
            File.WriteAllText(Directory.GetFiles(Path.Combine(server.DataDirectory, "blobs")).Single(f => File.ReadAllText(f) == "checked " + folder.Id), "changed");

            VolumeChecksumReport report = new VolumeChecksumReport(volume.Id, 100, session);
            // Before the check has finished, the report lists no mismatches.
            Assert.Empty(report.ElectronicFileMismatches);
            while (!report.Refresh())
                System.Threading.Thread.Sleep(100);
            // A further Refresh after completion still returns true and keeps the final lists.
            Assert.True(report.Refresh());
            Assert.Equal(new[] { id }, report.ElectronicFileMismatches.Select(f => f.EntryId));
        }

        [Fact]
        public void Notifications_OverTheHttpQueue_TellOfEntriesCreatedInTheSubscribedTreeByOtherSessions()
        {
            // This internal code selects HTTP long polling for delivery.
            NotificationManager notifications = new NotificationManager(session) { InternalCode = "HTTP-Long-Polling" };
            notifications.Subscribe(folder, NotificationSubscriptionScope.FolderTree, NotificationActivities.CreateEntry | NotificationActivities.DeleteEntry,
                NotificationSubscriptionOptions.OtherSessionsOnly);
            Session other = server.LogIn();
            // Of the three creations only the last is reported: the first is by the subscribing
            // session, and the second lies outside the subscribed tree.
            Document.Create(folder, "Mine", EntryNameOption.None, session);
            Document.Create(Folder.GetRootFolder(other), "Outside " + folder.Id, EntryNameOption.None, other);
            int created = Document.Create(Folder.GetFolderInfo(folder.Id, other), "Theirs", EntryNameOption.None, other);

            Notification notification = notifications.WaitForNotification(TimeSpan.FromSeconds(10));
            Assert.Equal(ActivityType.CreateEntry, notification.ActivityType);
            Assert.Equal(created, notification.ActivityMessage.EntryNs.EntryId);
            Assert.Equal(folder.Path + "\\Theirs", notification.ActivityMessage.EntryNs.Path);
            Assert.Equal(other.Id, notification.SessionId);
            // No second notification is queued, so the first two creations were filtered out.
            Assert.Null(notifications.TryGetNotification());
            notifications.Disconnect();
        }
        [Fact]
        public void Notifications_OverLrnp_TellOfAnEntryMovedAndNotOfItsOwnSession()
        {
            Session listener = new Session();
            listener.LogIn("admin", "admin", new RepositoryRegistration("127.0.0.1:" + server.Port, "REPO") { NotificationsPort = server.LrnpPort });
            NotificationManager notifications = new NotificationManager(listener);
            notifications.Subscribe(Folder.GetFolderInfo(folder.Id, listener), NotificationSubscriptionScope.FolderTree, NotificationActivities.MoveEntry,
                NotificationSubscriptionOptions.OtherSessionsOnly);
            int id = Document.Create(folder, "Draft", EntryNameOption.None, session);
            // A rename counts as MoveEntry; the listener's own rename is not reported, but the
            // other session's rename to "Final" is.
            Entry.GetEntryInfo(id, listener).RenameTo("Mine");
            Entry.GetEntryInfo(id, session).RenameTo("Final");

            Notification notification = notifications.WaitForNotification(10000);
            Assert.Equal(ActivityType.MoveEntry, notification.ActivityType);
            Assert.Equal(folder.Path + "\\Final", notification.ActivityMessage.EntryNs.DestPath);
            // Half a second with nothing more shows the listener's own rename was filtered out.
            Assert.Null(notifications.WaitForNotification(500));
            notifications.Shutdown();
        }
    }
}
