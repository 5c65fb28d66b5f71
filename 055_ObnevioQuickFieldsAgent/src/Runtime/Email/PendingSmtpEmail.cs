/*
 * Sends a PendingEmail over SMTP. Send builds a MailMessage from the email's properties and the
 * given EmailProperties, attaches files by path, sets the bodies, and hands the message to an
 * SmtpClient configured by CreateSmtpClient. The client and the message are both disposed when
 * Send ends, whether or not sending threw.
 */
using Obnevio.QuickFields.Agent.ComponentModel;
using Obnevio.QuickFields.Agent.Runtime.Email;
using System;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.QuickFields.Agent.Runtime.Email
{
    internal class PendingSmtpEmail : PendingEmail
    {
        #region Public Methods

        public override void Send(EmailProperties emailProperties)
        {
            if (emailProperties == null)
            {
                throw new ArgumentNullException("emailProperties");
            }

            using (SmtpClient smtp = CreateSmtpClient(emailProperties))
            using (MailMessage message = new MailMessage())
            {
                message.Subject = GetMailSubject(Subject, emailProperties);
                message.From = GetFromAddress(emailProperties, FromAddress);

                // An empty ToAddress falls back to Recipients; MailAddressCollection.Add accepts a
                // comma-separated list, so one string can carry several recipients.
                string toAddress = string.IsNullOrEmpty(ToAddress) ? emailProperties.Recipients : ToAddress;

                message.To.Add(toAddress);
                AddAttachments(message);

                SetHtmlBodyAndAlternateTextView(message, HtmlBody.ToString(), TextBody.ToString(), GetCSS());

                smtp.Send(message);
            }
        }
        #endregion
        private void AddAttachments(MailMessage message)
        {
            // A null or empty Attachments array adds nothing to the message.
            if (Attachments == null)
            {
                return;
            }

            if (Attachments.Length == 0)
            {
                return;
            }

            foreach (var att in Attachments)
            {
                Attachment attachment = new Attachment(att);

                message.Attachments.Add(attachment);
            }
        }

        private SmtpClient CreateSmtpClient(EmailProperties emailProps)
        {
            if (emailProps == null)
            {
                return new SmtpClient();
            }

            string host = emailProps.Server;
            int port = emailProps.Port;

            // A port of -1 uses the host-only constructor, which leaves the client's default port
            // in place.
            SmtpClient smtpClient = port == -1 ? new SmtpClient(host) : new SmtpClient(host, port);

            smtpClient.UseDefaultCredentials = emailProps.UseDefaultAuthentication;
            smtpClient.EnableSsl = emailProps.UseSSL;
            smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

            // Set Host
            if (!string.IsNullOrEmpty(emailProps.Server))
            {
                smtpClient.Host = emailProps.Server;
            }

            // Set Port
            if (emailProps.Port > 0)
            {
                smtpClient.Port = emailProps.Port;
            }


            smtpClient.UseDefaultCredentials = emailProps.UseDefaultAuthentication;

            // Explicit credentials are built only when User is set; they are assigned after
            // UseDefaultCredentials, so they replace whatever that setting put on the client.
            if (!string.IsNullOrEmpty(emailProps.User))
            {
                string user = emailProps.User;
                string domain = string.Empty;

                // A single backslash splits the domain from the user: CORP\mailer gives domain
                // CORP and user mailer. A value with two backslashes splits into three parts and
                // is used whole as the user name.
                if (user != null && user.Contains("\\"))
                {
                    string[] arr = user.Split(new char[] { '\\' });
                    if (arr.Length == 2)
                    {
                        domain = arr[0];
                        user = arr[1];
                    }
                }

                string password = string.Empty;

                // An empty stored password stays empty; any other value passes through
                // SecureString's Decrypt.
                if (!string.IsNullOrEmpty(emailProps.Password))
                {
                    password = new SecureString(emailProps.Password, true).Decrypt(false);
                }

                if (string.IsNullOrEmpty(domain))
                {
                    smtpClient.Credentials = new NetworkCredential(user, password);
                }
                else
                {
                    smtpClient.Credentials = new NetworkCredential(user, password, domain);
                }
            }

            return smtpClient;
        }
    }
}
