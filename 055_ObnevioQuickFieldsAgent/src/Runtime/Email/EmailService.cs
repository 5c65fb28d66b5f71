/*
 * Keeps SMTP settings and returns a new PendingSmtpEmail from each CreateEmail call.
 */
namespace Obnevio.QuickFields.Agent.Runtime.Email
{
    internal class EmailService
    {
        public EmailProperties EmailServerOptions { get; set; }

        internal PendingEmail CreateEmail()
        {
            return new PendingSmtpEmail();
        }
    }

}
