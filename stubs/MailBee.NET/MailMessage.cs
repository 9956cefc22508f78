// Stand-in for MailBee.NET's MailBee.Mime.MailMessage and its address types (EmailAddress,
// EmailAddressCollection), on MimeKit's MimeMessage.
using System;
using System.Collections.Generic;
using MimeKit;

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MimeMessage Mime { get; private set; } = new MimeMessage();

        // Parses the .eml file at path; throws when it cannot be read.
        public bool LoadMessage(string path)
        {
            Mime = MimeMessage.Load(path);
            return true;
        }

        public string Subject
        {
            get { return Mime.Subject ?? ""; }
        }

        // The Date header in local time; DateTime.MinValue when the message has none.
        public DateTime Date
        {
            get { return Mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : Mime.Date.LocalDateTime; }
        }

        // The first sender; empty name and address when there is none.
        public EmailAddress From
        {
            get
            {
                foreach (MailboxAddress mailbox in Mime.From.Mailboxes)
                    return new EmailAddress(mailbox);
                return new EmailAddress(null);
            }
        }

        public EmailAddressCollection To
        {
            get { return new EmailAddressCollection(Mime.To.Mailboxes); }
        }
    }

    public class EmailAddress
    {
        internal EmailAddress(MailboxAddress mailbox)
        {
            DisplayName = mailbox == null ? "" : mailbox.Name ?? "";
            Email = mailbox == null ? "" : mailbox.Address ?? "";
        }

        public string DisplayName { get; private set; }

        public string Email { get; private set; }
    }

    public class EmailAddressCollection
    {
        private readonly List<EmailAddress> addresses = new List<EmailAddress>();

        internal EmailAddressCollection(IEnumerable<MailboxAddress> mailboxes)
        {
            foreach (MailboxAddress mailbox in mailboxes)
                addresses.Add(new EmailAddress(mailbox));
        }

        public int Count
        {
            get { return addresses.Count; }
        }

        public EmailAddress this[int index]
        {
            get { return addresses[index]; }
        }
    }
}
