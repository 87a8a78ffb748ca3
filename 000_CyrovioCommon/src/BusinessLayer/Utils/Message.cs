namespace Cyrovio.Common.Utils
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Configuration;
    using System.Net.Mail;

    /// <summary>
    /// A mail to one recipient.
    /// </summary>
    public class Message
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string To { get; set; }
    }

    /// <summary>
    /// Sends mail with System.Net.Mail as Web.config's mailSettings say; a pickup folder may be
    /// given relative to the application (~/App_Data/mail).
    /// </summary>
    public class SmtpMessageDelivery
    {
        private readonly bool isBodyHtml;
        private readonly int timeoutMilliseconds;

        public SmtpMessageDelivery(bool isBodyHtml, int timeoutMilliseconds = 100000)
        {
            this.isBodyHtml = isBodyHtml;
            this.timeoutMilliseconds = timeoutMilliseconds;
        }

        /// <summary>
        /// Sends at once; a mail without recipient is skipped, and a failed send is logged, not
        /// thrown, since the record it tells of is already saved.
        /// </summary>
        public void Send(Message message, object userToken = null)
        {
            if (message == null || string.IsNullOrWhiteSpace(message.To))
                return;
            try
            {
                using (var client = new SmtpClient { Timeout = timeoutMilliseconds })
                using (var mail = new MailMessage { Subject = message.Subject, Body = message.Body, IsBodyHtml = isBodyHtml })
                {
                    mail.To.Add(message.To);
                    // Mono's SmtpClient takes host and port from the configuration but not the
                    // delivery method, so the pickup folder is applied here.
                    var settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                    if (settings != null && settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    {
                        client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                        client.PickupDirectoryLocation = AppPath.Resolve(settings.SpecifiedPickupDirectory.PickupDirectoryLocation);
                        Directory.CreateDirectory(client.PickupDirectoryLocation);
                    }
                    client.Send(mail);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Mail to {0} was not sent: {1}", message.To, e.Message);
            }
        }
    }
}
