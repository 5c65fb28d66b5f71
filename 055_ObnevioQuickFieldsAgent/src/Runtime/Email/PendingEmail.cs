/*
 * Base for an outgoing email: callers fill HtmlBody, TextBody and the address, subject and
 * attachment properties, and a subclass's Send turns them into a MailMessage. The protected
 * helpers pick the subject, build the sender address and set the body with its alternate views,
 * and each one can be overridden separately. A subject is cut to 60 characters only when it holds
 * non-ASCII characters or line breaks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Obnevio.QuickFields.Agent.Runtime.Email
{
    internal abstract class PendingEmail
    {
        private StringBuilder htmlBody = new StringBuilder();
        private StringBuilder textBody = new StringBuilder();
        private Dictionary<int, string> css = new Dictionary<int, string>();
        #region Properties
        /// <summary>
        /// Returns the builder itself, with no setter, so callers append to the body in place.
        /// </summary>
        public StringBuilder HtmlBody
        {
            get
            {
                return htmlBody;
            }
        }
        public StringBuilder TextBody
        {
            get
            {
                return textBody;
            }
        }
        public string ToAddress { get; set; }
        public string FromAddress { get; set; }
        public string Subject { get; set; }
        public string DisplayName { get; set; }
        public bool IsFromAccountName { get; set; }
        public string AccountName { get; set; }
        public int OverDueCount { get; set; }
        public int AtRiskCount { get; set; }
        public Exception SendError { get; set; }
        public bool IncludeOnBehalfMessage { get; set; }
        public string[] Attachments { get; set; }
        public bool TextOnly { get; set; }
        #endregion
        #region Methods

        public abstract void Send(EmailProperties emailServer);
        /// <summary>
        /// A null or empty subject falls back to emailProps.Subject, and the result then goes
        /// through TrimSubject.
        /// </summary>
        protected virtual string GetMailSubject(string subject, EmailProperties emailProps)
        {
            if (string.IsNullOrEmpty(subject) && emailProps != null)
            {
                subject = emailProps.Subject;
            }

            return TrimSubject(subject);
        }

        /// <summary>
        /// suggestedValue takes priority over emailProps.FromAddress.
        /// </summary>
        protected virtual MailAddress GetFromAddress(EmailProperties emailProps, string suggestedValue)
        {
            string from = string.Empty;

            if (!string.IsNullOrEmpty(suggestedValue))
            {
                from = suggestedValue;
            }
            else if (emailProps != null)
            {
                if (!string.IsNullOrEmpty(emailProps.FromAddress))
                {
                    from = emailProps.FromAddress;
                }
            }

            if (!from.Contains("@"))
            {
                from = string.Format("{0}@{1}.com", from, Environment.UserDomainName);
            }

            return new MailAddress(from);
        }

        /// <summary>
        /// Picks the main body in this order: text when TextOnly is set, HTML wrapped with a style
        /// block when css is not blank, raw htmlBody when it is not blank, and otherwise textBody
        /// as plain text.
        /// </summary>
        protected virtual void SetHtmlBodyAndAlternateTextView(MailMessage message, string htmlBody, string textBody, string css)
        {
            var sBody = new StringBuilder("<html>");

            bool isHtml = true;

            if (TextOnly)
            {
                isHtml = false;
                sBody = new StringBuilder(textBody);
            }
            else if (!String.IsNullOrWhiteSpace(css))
            {
                sBody.AppendFormat("<head><style>{0}</style></head>", css);
                sBody.AppendFormat("<body>{0}</body></html>", htmlBody);
            }
            else if (!string.IsNullOrWhiteSpace(htmlBody))
            {
                sBody = new StringBuilder(htmlBody);
            }
            else
            {
                isHtml = false;
                sBody = new StringBuilder(textBody);
            }
            message.IsBodyHtml = isHtml;
            message.BodyEncoding = Encoding.UTF8;
            message.Body = sBody.ToString();

            // A UTF-8 plain-text view of textBody is always added, even when the main body is
            // already that text.
            var contentType = new System.Net.Mime.ContentType("text/plain");
            contentType.CharSet = "utf-8";

            byte[] byteArray = Encoding.UTF8.GetBytes(textBody);
            MemoryStream stream = new MemoryStream(byteArray);

            var plainView = new AlternateView(stream, contentType);

            message.AlternateViews.Add(plainView);

            // Text-only mail stops here with only the plain view.
            if (TextOnly)
            {
                return;
            }

            // The HTML view is built from the chosen Body, so it holds whatever content the
            // branches above picked.
            byteArray = Encoding.UTF8.GetBytes(message.Body);
            stream = new MemoryStream(byteArray);

            contentType = new System.Net.Mime.ContentType("text/html");
            contentType.CharSet = "utf-8";

            var htmlView = new AlternateView(stream, contentType);
            message.AlternateViews.Add(htmlView);
        }

        protected virtual string TrimSubject(string subject)
        {
            // Null passes through unchanged, because IsAscii treats it as ASCII and the length
            // check is never reached. A 75-character subject with an accented letter becomes its
            // first 60 characters; a 75-character pure-ASCII subject is kept whole.
            if (!IsAscii(subject) && (subject.Length >= 60))
            {
                return subject.Substring(0, 60);
            }

            return subject;
        }

        /// <summary>
        /// Null or empty text counts as ASCII; any character above 127, or a CR or LF, makes the
        /// result false.
        /// </summary>
        protected virtual bool IsAscii(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                foreach (char c in text)
                {
                    if (c > (char)127) //Check for ASCII standard.
                        return false;
                    if ((c == '\r') || (c == '\n')) //Print Mail Headers only ASCII is supported.
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns an empty string and is not virtual, so PendingSmtpEmail.Send never reaches the
        /// css branch of SetHtmlBodyAndAlternateTextView.
        /// </summary>
        public string GetCSS()
        {
            return string.Empty;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Formats only when args are given, so a string with literal braces and no args is
        /// appended as is; the same line goes to both builders.
        /// </summary>
        private void AppendToBody(string formatString, params object[] args)
        {
            if (args.Length != 0)
                formatString = string.Format(formatString, args);
            htmlBody.AppendLine(formatString);
            textBody.AppendLine(formatString);
        }
        #endregion
    }
}
