/*
 * Sends agent emails in one of three modes chosen by the constructor: a plain-text test of the
 * SMTP settings, the logs of one schedule instance, or every recent log under SessionLogs. Notify
 * branches on isTest and sendInstance, gathers log file paths as attachments and passes them to
 * GenerateEmail, which fills a PendingSmtpEmail and sends it with the stored EmailProperties.
 * ShouldSend decides for each instance from its saved results and the schedule's EmailReport
 * flags. IsCurrent keeps only items written at or after startDate.
 */
using Obnevio.QuickFields.Agent;
using Obnevio.QuickFields.Agent.ComponentModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;

namespace Obnevio.QuickFields.Agent.Runtime.Email
{
    internal class EmailNotifier
    {
        private bool sendInstance;
        private DateTime startDate;
        private string instanceId;
        private string scheduleName;
        private EmailProperties emailProperties;
        private bool isTest;

        /// <summary>
        /// Test mode: Notify returns before reading startDate, sendInstance or the instance fields,
        /// so they stay unset.
        /// </summary>
        public EmailNotifier(EmailProperties emailProps)
        {
            emailProperties = emailProps;
            isTest = true;
        }

        /// <summary>
        /// Scan mode: every log under SessionLogs that was written at or after startDate and that
        /// ShouldSend accepts is attached.
        /// </summary>
        public EmailNotifier(DateTime startDate, EmailProperties emailProps)
        {
            this.sendInstance = false;
            this.startDate = startDate;
            this.emailProperties = emailProps;
            this.isTest = false;
        }

        /// <summary>
        /// Single-instance mode: the files in SessionLogs\scheduleName whose names begin with
        /// instanceId are attached.
        /// </summary>
        public EmailNotifier(string instanceId, string scheduleName, EmailProperties emailProps)
        {
            this.sendInstance = true;
            this.instanceId = instanceId;
            this.scheduleName = scheduleName;
            emailProperties = emailProps;
            this.isTest = false;
        }

        public void Notify()
        {

            if (isTest)
            {
                StringBuilder sb = new StringBuilder();
                // The test body starts with the subject, then has one line each for server, port,
                // account and SSL; the account shows the WindowsAuthentication text when default
                // authentication is on.
                sb.AppendLine(this.emailProperties.Subject);
                sb.AppendFormat(Resources.TestEmailSMTPServer, this.emailProperties.Server);
                sb.AppendLine();
                sb.AppendFormat(Resources.TestEmailSMTPPort, this.emailProperties.Port);
                sb.AppendLine();
                sb.AppendFormat(Resources.TestEmailUser, this.emailProperties.UseDefaultAuthentication ? Resources.WindowsAuthentication : this.emailProperties.User);
                sb.AppendLine();
                sb.AppendFormat(Resources.TestEmailSSL, this.emailProperties.UseSSL);
                // No Subject is set on the email, so GetMailSubject falls back to
                // emailProperties.Subject for the mail subject.
                this.GenerateEmail(null, this.emailProperties, sb.ToString(), true);
                return;
            }
            
            string[] attachments = null;
            if (sendInstance)
            {
                attachments = GatherAttachments(this.instanceId, this.scheduleName);
            }
            else
            {
                attachments = GatherAttachments();
            }

            // Null comes only from the single-instance path, when ShouldSend rejects the instance;
            // the scan path returns an empty array instead, so that path still sends.
            if (attachments != null)
            {
                GenerateEmail(attachments, this.emailProperties, Resources.EmailSubject, false);
            }
        }

        private void GenerateEmail(string[] attachments, EmailProperties emailProps, string body, bool textOnly)
        {
            PendingSmtpEmail pendingSmtpEmail = new PendingSmtpEmail();
            pendingSmtpEmail.TextOnly = textOnly;
            pendingSmtpEmail.TextBody.Append(body);

            if (attachments != null)
            {
                pendingSmtpEmail.Attachments = attachments;
            }

            pendingSmtpEmail.Send(emailProps);
        }

        private string[] GatherAttachments(string instanceId, string scheduleName)
        {
            // The pattern matches any file whose name starts with the id, so id 42 picks up both
            // 42.log and 420.log.
            string[] files = Directory.GetFiles(Path.Combine(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), scheduleName), instanceId + "*");
            if (!ShouldSend(instanceId, scheduleName))
            {
                // No attachments
                return null;
            }

            return files;
        }

        private string[] GatherAttachments()
        {
            List<string> files = new List<string>();

            foreach (string directory in Directory.EnumerateDirectories(Path.Combine(AppInfo.BaseDirectory, "SessionLogs"), "*", SearchOption.TopDirectoryOnly))
            {
                // A failure reading one folder's time or listing its files skips that folder, and
                // the scan moves on.
                try
                {
                    DateTime directoryUpdatedTimeUtc = Directory.GetLastWriteTimeUtc(directory);
                    // The folder's own write time is checked first, so files in a folder older
                    // than startDate are never examined.
                    if (IsCurrent(directoryUpdatedTimeUtc))
                    {
                        string[] logs = Directory.GetFiles(directory);
                        string scheduleName = Path.GetFileName(directory);
                        foreach (string log in logs)
                        {
                            try
                            {
                                // Schedule and instance come from the path:
                                // SessionLogs\Nightly\abc.log gives schedule Nightly and instance
                                // abc.
                                string instanceId = Path.GetFileNameWithoutExtension(log);
                                DateTime logUpdatedTimeUtc = File.GetLastWriteTimeUtc(log);
                                if (IsCurrent(logUpdatedTimeUtc) && ShouldSend(instanceId, scheduleName))
                                {
                                    files.Add(log);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return files.ToArray();
        }

        private bool ShouldSend(string instanceId, string scheduleName)
        {
            EmailReportType emailReportType = this.emailProperties.Schedule.EmailReport;
            if (emailReportType == EmailReportType.DoNotSend)
            {
                return true;
            }

            // If there is no stored result for the instance, the method falls through to send.
            Results results = ResultsProvider.GetResult(scheduleName, instanceId);
            if (results != null)
            {
                ResultsWrapper resultsWrapper = new ResultsWrapper(results);
                // Any processing or storage error sends, whatever the warning setting.
                if (resultsWrapper.ProcessingErrors > 0 || resultsWrapper.StorageErrors > 0)
                {
                    return true;
                }

                // This is a bitwise check, so SendOnWarning still counts when combined with other
                // EmailReport flags; without it, warnings alone do not send.
                if ((emailReportType & EmailReportType.SendOnWarning) == EmailReportType.SendOnWarning)
                {
                    if (resultsWrapper.ProcessingWarnings > 0 || resultsWrapper.StorageWarnings > 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The comparison is inclusive: with startDate 10:00, items written at 10:00 or 10:05 count
        /// and one written at 09:59 does not.
        /// </summary>
        private bool IsCurrent(DateTime dateTime)
        {
            return dateTime >= this.startDate;
        }
    }
}
