// Stand-in for Chilkat.Email (a MIME message), written from its callers in src/ on a MimeKit 4.18.2
// MimeMessage. Like the library it replaces it never throws: failure is false or null.
using System;
using System.Linq;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        internal MimeMessage Message { get; private set; }

        public Email()
        {
            Message = new MimeMessage();
        }

        internal Email(MimeMessage message)
        {
            Message = message;
        }

        public string Subject
        {
            get { return Message.Subject ?? ""; }
        }

        // The first sender as "Name <address>".
        public string From
        {
            get { return Sender == null ? "" : Sender.ToString(); }
        }

        public string FromName
        {
            get { return Sender == null ? "" : Sender.Name ?? ""; }
        }

        public string FromAddress
        {
            get { return Sender == null ? "" : Sender.Address ?? ""; }
        }

        public int NumTo
        {
            get { return Message.To.Mailboxes.Count(); }
        }

        // The Date header in local time; DateTime.MinValue when the message has none.
        public DateTime EmailDate
        {
            get { return Message.Date == DateTimeOffset.MinValue ? DateTime.MinValue : Message.Date.LocalDateTime; }
        }

        public string GetToName(int index)
        {
            MailboxAddress to = Message.To.Mailboxes.ElementAtOrDefault(index);
            return to == null ? null : to.Name ?? "";
        }

        public string GetToAddr(int index)
        {
            MailboxAddress to = Message.To.Mailboxes.ElementAtOrDefault(index);
            return to == null ? null : to.Address;
        }

        public bool SaveEml(string path)
        {
            try
            {
                Message.WriteTo(LocalPath.Of(path));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool LoadEml(string path)
        {
            try
            {
                Message = MimeMessage.Load(LocalPath.Of(path));
                return true;
            }
            catch
            {
                return false;
            }
        }

        private MailboxAddress Sender
        {
            get { return Message.From.Mailboxes.FirstOrDefault(); }
        }
    }

    // The code writes Windows paths; outside Windows '\' becomes the directory separator.
    internal static class LocalPath
    {
        internal static string Of(string path)
        {
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }
}
