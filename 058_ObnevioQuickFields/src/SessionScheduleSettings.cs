using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.Project.TaskScheduler;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Class representing the settings to be stored with scheduled task settings
    /// </summary>
    public class SessionScheduleSettings : ICloneable
    {
        QFSettings.SendDocumentsSetting sendDocuments;

        /// <summary>
        /// Gets or sets the method used to determine when a session's documents will
        /// be transferred to a repository or an output task.
        /// </summary>
        public QFSettings.SendDocumentsSetting SendDocuments
        {
            get { return sendDocuments; }
            set { sendDocuments = value; }
        }

        /// <summary>
        /// Gets or sets the weekly schedule for when a session should transfer its documents.
        /// </summary>
        public WeeklySchedule SendDocumentsSchedule
        {
            get { return sendDocumentsSchedule; }
            set { sendDocumentsSchedule = value; }
        }

        /// <summary>
        /// Writes the xml.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // The schedule is written only for the Scheduled setting; for Manual and Immediate the
            // element is written with no children.
            writer.WriteStartElement("StorageMethod");

            writer.WriteAttributeString("send", sendDocuments.ToString());

            if (sendDocuments == QFSettings.SendDocumentsSetting.Scheduled)
            {
                sendDocumentsSchedule.WriteXml(writer, provider);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the xml.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            // Accepts both the "schedule" and "StorageMethod" element names, and leaves the reader
            // untouched when it sits on any other node.
            if (reader.Name == "schedule" || reader.Name == "StorageMethod")
            {
                sendDocuments = Serialization.XmlUtility.GetAttributeAsEnum<QFSettings.SendDocumentsSetting>(reader, "send");

                // An empty element has no schedule, so the existing sendDocumentsSchedule is kept
                // as is.
                if (reader.IsEmptyElement)
                {
                    reader.Read(); // read past the start element tag
                    return;
                }

                // A non-empty element is assumed to contain a Schedule element, which replaces the
                // current schedule.
                reader.Read(); // read past the start element tag

                // there was an explicit close for the Schedule element
                sendDocumentsSchedule = new WeeklySchedule();
                sendDocumentsSchedule.ReadXml(reader, version, provider);

                // read past the close Schedule element
                reader.ReadEndElement();
            }
        }

        #region WeeklySchedule class
        /// <summary>
        /// Class used to determine a weekly schedule for a Session
        /// </summary>
        public class WeeklySchedule
        {
            DateTime startTime;
            /// <summary>
            /// Gets or sets the time of day to transfer the Session's documents.
            /// </summary>
            public DateTime StartTime
            {
                get { return startTime; }
                set { startTime = value; }
            }

            bool useAccount;
            /// <summary>
            /// Gets or sets whether to transfer documents using a user account.
            /// </summary>
            public bool UseAccount
            {
                get { return useAccount; }
                set { useAccount = value; }
            }

            SecureString username = new SecureString();
            /// <summary>
            /// Gets or sets the username.
            /// </summary>
            /// <value>The usernameto use when creating a scheduled transfer task.</value>
            public SecureString UserName
            {
                get { return username; }
                set { username = value; }
            }

            SecureString password = new SecureString();
            /// <summary>
            /// Gets or sets the password.
            /// </summary>
            /// <value>The password to use when creating a scheduled transfer task.</value>
            public SecureString Password
            {
                get { return password; }
                set { password = value; }
            }

            HashSet<DayOfWeek> daysOfWeek = new HashSet<DayOfWeek>();

            /// <summary>
            /// Include a day of the week in the schedule for this session to transfer its' documents.
            /// </summary>
            /// <param name="day">The day of the week to include in the schedule.</param>
            public void IncludeDayOfWeek(DayOfWeek day)
            {
                daysOfWeek.Add(day);
            }

            /// <summary>
            /// Removes a day of the week from the schedule for this session to transfer its' documents.
            /// </summary>
            /// <param name="day">The day of the week to remove from the schedule.</param>
            public void RemoveDayOfWeek(DayOfWeek day)
            {
                daysOfWeek.Remove(day);
            }

            /// <summary>
            /// Returns whether a day of the week is included in the schedule for this
            /// session to transfer its' documents.
            /// </summary>
            /// <param name="day">The day of the week to check for in the schedule.</param>
            /// <returns></returns>
            public bool IncludesDayOfWeek(DayOfWeek day)
            {
                return daysOfWeek.Contains(day);
            }

            /// <summary>
            /// Writes the xml.
            /// </summary>
            /// <param name="writer">The writer.</param>
            public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
            {
                writer.WriteStartElement("Schedule");

                // The start time is stored as ticks since midnight in "Value", which ReadXml reads
                // back; "StorageStartTime" is culture-formatted text for display only. Example:
                // 14:30 gives 522000000000 ticks.
                Obnevio.Serialization.XmlUtility.WriteAttributeString(
                    writer, "Value", startTime.TimeOfDay.Ticks);
                writer.WriteAttributeString("StorageStartTime", startTime.ToShortTimeString());

                // Weekly Schedule
                writer.WriteStartElement("DaysOfWeek");
                // The HashSet gives no order, so Day elements may be written in any order;
                // duplicates cannot occur.
                foreach (DayOfWeek day in daysOfWeek)
                {
                    writer.WriteElementString("Day", day.ToString());
                }
                writer.WriteEndElement();

                // Account
                writer.WriteStartElement("Account");
                // Without an account the element is written empty, which ReadXml reads as
                // UseAccount false.
                if (useAccount)
                {
                    /* SecureString.WriteXml shares a node named "SecureString" with the encrypted
                     * Password in the .qfs file.  To workaround this issue, we store with a node of
                     * "User" for the username for a weekly schedule. */
                    writer.WriteStartElement("User");
                    username.WriteXml(writer);
                    writer.WriteEndElement();

                    /* SecureString.WriteXml shares a node named "SecureString" with the encrypted
                     * Password in the .qfs file.  To workaround this issue, we store with a node of
                     * "Password" for the password for a weekly schedule. */
                    writer.WriteStartElement("Password");
                    password.WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            /// <summary>
            /// Reads the xml.
            /// </summary>
            /// <param name="reader">The reader.</param>
            public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
            {
                // Only the time of day is stored, so the date part becomes today's date at load
                // time.
                if (reader.Name == "Schedule")
                {
                    long ticks = Serialization.XmlUtility.GetAttributeAsInt64(reader, "Value");
                    startTime = DateTime.Today + TimeSpan.FromTicks(ticks);

                    reader.Read();

                    // Weekly Schedule
                    if (reader.Name == "DaysOfWeek")
                    {
                        // An empty DaysOfWeek element clears the set; the loop below only adds, so
                        // days already in the set are kept when days are listed.
                        if (reader.IsEmptyElement)
                        {
                            daysOfWeek.Clear();
                            reader.Read();
                        }
                        else
                        {
                            reader.Read();

                            // Each enum read consumes one Day element and moves on, which ends the
                            // loop at the closing DaysOfWeek tag.
                            while (reader.Name == "Day")
                            {
                                DayOfWeek day = Serialization.XmlUtility.ReadElementContentAsEnum<DayOfWeek>(reader, "Day");
                                daysOfWeek.Add(day);
                            }

                            reader.ReadEndElement();
                        }
                    }

                    // Account
                    if (reader.Name == "Account")
                    {
                        if (reader.IsEmptyElement)
                        {
                            useAccount = false;
                            reader.Read();
                        }
                        else
                        {
                            reader.Read();

                            // user
                            if (reader.Name == "User")
                            {
                                // Each secure string sits inside its own wrapper element; this
                                // steps into it before the secure string reads its own node.
                                reader.Read();
                                username.ReadXml(reader);
                                // username is created in the field initializer and is never null
                                // here, so UseAccount becomes true whenever a User element is
                                // present.
                                UseAccount = !ReferenceEquals(username, null);

                                // secure strings don't contain child elements
                                if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                }

                                // The reader is assumed to be at the wrapper's end tag; otherwise
                                // ReadEndElement throws.
                                reader.ReadEndElement();
                            }

                            // password
                            if (reader.Name == "Password")
                            {
                                reader.Read();
                                password.ReadXml(reader);

                                // secure strings don't contain child elements
                                if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                                {
                                    reader.Read();
                                }

                                reader.ReadEndElement();
                            }

                            reader.ReadEndElement();
                        }

                    }

                    // Consumes the closing Schedule tag, so the caller's reader is left positioned
                    // after the schedule.
                    reader.ReadEndElement();

                }

            }

            /// <summary>
            /// Creates a new object that is a copy of the current instance.
            /// </summary>
            /// <returns>A new object that is a copy of this instance.</returns>
            public WeeklySchedule Clone()
            {
                WeeklySchedule newSchedule = new WeeklySchedule();
                // Copies the day set into a new HashSet so later edits to the copy don't affect
                // the original.
                newSchedule.daysOfWeek.UnionWith(daysOfWeek);
                newSchedule.useAccount = useAccount;
                // The credentials are copied through their own Clone so the two schedules don't
                // share SecureString instances.
                newSchedule.username = username.Clone();
                newSchedule.password = password.Clone();
                newSchedule.startTime = startTime;

                return newSchedule;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual SessionScheduleSettings Clone()
        {
            SessionScheduleSettings clone = new SessionScheduleSettings();

            clone.sendDocuments = this.sendDocuments;
            // A deep copy of the schedule, so editing the clone's days or credentials leaves this
            // instance unchanged.
            clone.sendDocumentsSchedule = this.sendDocumentsSchedule.Clone();

            return clone;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        WeeklySchedule sendDocumentsSchedule = new WeeklySchedule();

        /// <summary>
        /// Gets the string representation of the value of the current SessionScheduleSettings object.
        /// </summary>
        /// <returns>A string that represents the value of this SessionScheduleSettings object.</returns>
        public override string ToString()
        {
            switch (sendDocuments)
            {
                case QFSettings.SendDocumentsSetting.Manual:
                    return Resources.Schedule_Manual;

                case QFSettings.SendDocumentsSetting.Immediate:
                    return Resources.Schedule_Immediate;

                case QFSettings.SendDocumentsSetting.Scheduled:
                    return Resources.Schedule_Scheduled;

                // Any value not listed is shown as Manual.
                default:
                    return Resources.Schedule_Manual;
            }
        }

        /// <summary>
        /// Creates a scheduled task using the Session's current distribution options.
        /// </summary>
        public void CreateScheduledTask()
        {
            // A task needs a session file to pass on the command line, so an unsaved session is
            // refused.
            if (QFManager.CurrentSession.Path == null)
            {
                throw ER.NewInvalidOperationException(ER.CouldNotOpenSession);
            }

            ScheduledTasks tasks = new ScheduledTasks();

            bool jobExists = false;
            // The task list returns names with a ".job" suffix, while CreateTask and OpenTask take
            // the name without it. Example: session "Invoices" with id 7 gives "Invoices-7.job".
            string qfJobName = QFManager.CurrentSession.Name + "-" + QFManager.CurrentSession.SessionId.ToString() + ".job";
            foreach (string name in tasks.GetTaskNames())
            {
                if (name == qfJobName)
                {
                    jobExists = true;
                    break;
                }
            }

            Task newTask = null;

            if (!jobExists)
            {
                newTask = tasks.CreateTask(QFManager.CurrentSession.Name + "-" + QFManager.CurrentSession.SessionId.ToString());
            }
            else
            {
                newTask = tasks.OpenTask(QFManager.CurrentSession.Name + "-" + QFManager.CurrentSession.SessionId.ToString());
                // Existing triggers are cleared so that rescheduling replaces the old times
                // instead of adding to them.
                newTask.Triggers.Clear();
            }
            // Credentials are set whether or not UseAccount is on, so a schedule with no account
            // passes its empty secure strings.
            newTask.SetAccountInformation(SendDocumentsSchedule.UserName.Decrypt(), SendDocumentsSchedule.Password.Decrypt());

            newTask.ApplicationName = Application.ExecutablePath;
            if (QFManager.CurrentSession.SecuritySettings.UseSessionPassword)
            {
                // With a session password, " -e -s " is followed by the password in quotes, then
                // the quoted session path, giving the form: -e -s "cipher" "path".
                newTask.Parameters = " -e -s ";
                SecureString encryptedPassword = new SecureString(QFManager.CurrentSession.SecuritySettings.SessionPassword.Decrypt(), false, "SESSION_PASSWORD_KEY_PLACEHOLDER");
                newTask.Parameters += "\"";
                newTask.Parameters += encryptedPassword.Cipher;
                newTask.Parameters += "\" ";
            }
            else
            {
                newTask.Parameters = " -s ";
            }
            newTask.Parameters += "\"";
            newTask.Parameters += QFManager.CurrentSession.Path;
            newTask.Parameters += "\"";

            StartableWindowsTrigger trigger = null;
            // DayOfWeek values are not flags, so this OR of all seven makes one combined value
            // rather than a test for every day.
            if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Sunday | DayOfWeek.Monday | DayOfWeek.Tuesday |
                DayOfWeek.Wednesday | DayOfWeek.Thursday | DayOfWeek.Friday | DayOfWeek.Saturday))
            {
                // daily schedule
                trigger = new DailyWindowsTrigger();
                ((trigger as DailyWindowsTrigger) as StartableWindowsTrigger).StartHour = (short)SendDocumentsSchedule.StartTime.Hour;
                ((trigger as DailyWindowsTrigger) as StartableWindowsTrigger).StartMinute = (short)SendDocumentsSchedule.StartTime.Minute;
            }
            else
            {
                // Each selected day adds its flag; if no days are selected the weekly trigger is
                // built with None.
                DaysOfTheWeek daysOfWeek = DaysOfTheWeek.None;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Sunday)) daysOfWeek |= DaysOfTheWeek.Sunday;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Monday)) daysOfWeek |= DaysOfTheWeek.Monday;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Tuesday)) daysOfWeek |= DaysOfTheWeek.Tuesday;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Wednesday)) daysOfWeek |= DaysOfTheWeek.Wednesday;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Thursday)) daysOfWeek |= DaysOfTheWeek.Thursday;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Friday)) daysOfWeek |= DaysOfTheWeek.Friday;
                if (SendDocumentsSchedule.IncludesDayOfWeek(DayOfWeek.Saturday)) daysOfWeek |= DaysOfTheWeek.Saturday;

                trigger = new WeeklyWindowsTrigger(daysOfWeek);
                trigger.SetStartTime((ushort)SendDocumentsSchedule.StartTime.Hour, (ushort)SendDocumentsSchedule.StartTime.Minute);
            }
            newTask.Triggers.Add(trigger);

            // Nothing is persisted to the task scheduler until Save is called.
            newTask.Save();
        }

        /// <summary>
        /// Deletes the scheduled task that will transfer the current Session's documents.
        /// </summary>
        public void DeleteScheduledTask()
        {
            ScheduledTasks tasks = new ScheduledTasks();

            // Same name scheme as CreateScheduledTask, ".job" suffix included; deleting does
            // nothing if no task matches.
            string qfJobName = QFManager.CurrentSession.Name + "-" + QFManager.CurrentSession.SessionId.ToString() + ".job";
            foreach (string name in tasks.GetTaskNames())
            {
                if (name == qfJobName)
                {
                    tasks.DeleteTask(name);
                    break;
                }
            }
        }
    }
}
