// Stand-in for Chilkat.Imap (Chilkat IMAP client), written from its callers in src/ and doing the work
// with MailKit 4.18.2. Like the library it replaces it never throws: failure is false or null, and the
// reason is kept in LastErrorText. MAIL_SERVER, when set, is the host every Connect goes to.
// UnlockComponent stands for the licence check and always fails (PLAN.md section 4).
using System;
using System.Collections.Generic;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace Chilkat
{
    public class Imap
    {
        private ImapClient client;
        private IMailFolder selected;

        public bool Ssl { get; set; }
        public int Port { get; set; } = 143;
        public bool PeekMode { get; set; }

        private string LastErrorText { get; set; } = "";

        // The licence check: there is no licence here, so it never passes.
        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = "Component not unlocked.";
            return false;
        }

        // The server's hierarchy delimiter; '/' until a session has told otherwise.
        public string SeparatorChar
        {
            get
            {
                char separator = Separator();
                return separator == '\0' ? "/" : separator.ToString();
            }
        }

        public int NumMessages
        {
            get { return selected != null && selected.IsOpen ? selected.Count : 0; }
        }

        public bool Connect(string host)
        {
            Disconnect();
            try
            {
                string server = Environment.GetEnvironmentVariable("MAIL_SERVER");
                client = new ImapClient();
                client.ServerCertificateValidationCallback = (s, c, h, e) => true;
                client.CheckCertificateRevocation = false;
                client.Connect(string.IsNullOrEmpty(server) ? host : server, Port,
                    Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
                return true;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        public bool Login(string user, string password)
        {
            try
            {
                client.Authenticate(user, password);
                return true;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        // Logs out when connected; false when there was nothing to close.
        public bool Disconnect()
        {
            selected = null;
            if (client == null)
                return false;
            bool result = false;
            try
            {
                if (client.IsConnected)
                {
                    client.Disconnect(true);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Fail(ex);
            }
            client.Dispose();
            client = null;
            return result;
        }

        // IMAP LIST: the names that match reference + pattern, where '*' matches anything and '%'
        // anything but the hierarchy delimiter.
        public Mailboxes ListMailboxes(string reference, string pattern)
        {
            try
            {
                char separator = Separator();
                string wanted = ServerName(reference + pattern);
                List<string> names = new List<string>();
                List<FolderNamespace> spaces = new List<FolderNamespace>(client.PersonalNamespaces);
                spaces.AddRange(client.SharedNamespaces);
                spaces.AddRange(client.OtherNamespaces);
                foreach (FolderNamespace space in spaces)
                {
                    foreach (IMailFolder folder in client.GetFolders(space))
                    {
                        string name = folder.FullName;
                        if (name.Length > 0 && !names.Contains(name) && Matches(wanted, 0, name, 0, separator))
                            names.Add(name);
                    }
                }
                return new Mailboxes(names);
            }
            catch (Exception ex)
            {
                Fail(ex);
                return null;
            }
        }

        // Creates the mailbox, and any missing parent on the way; false when it exists already.
        public bool CreateMailbox(string mailbox)
        {
            try
            {
                string name = ServerName(mailbox);
                if (Find(name) != null)
                {
                    LastErrorText = "Mailbox already exists: " + name;
                    return false;
                }
                Create(name);
                return true;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        public bool DeleteMailbox(string mailbox)
        {
            try
            {
                IMailFolder folder = client.GetFolder(ServerName(mailbox));
                // The server drops the session when the selected mailbox goes, so leave it first.
                if (selected != null && selected.FullName == folder.FullName)
                {
                    if (selected.IsOpen)
                        selected.Close();
                    selected = null;
                }
                folder.Delete();
                return true;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        // Selects read-write, so NumMessages and FetchSingle refer to this mailbox.
        public bool SelectMailbox(string mailbox)
        {
            try
            {
                IMailFolder folder = client.GetFolder(ServerName(mailbox));
                folder.Open(FolderAccess.ReadWrite);
                selected = folder;
                return true;
            }
            catch (Exception ex)
            {
                selected = null;
                return Fail(ex);
            }
        }

        // One message of the selected mailbox by sequence number (from 1) or by UID. MailKit reads
        // with BODY.PEEK, so \Seen is set only when PeekMode is off.
        public Email FetchSingle(int msgId, bool bUid)
        {
            try
            {
                MimeKit.MimeMessage message;
                if (bUid)
                {
                    UniqueId uid = new UniqueId((uint)msgId);
                    message = selected.GetMessage(uid);
                    if (!PeekMode)
                        selected.AddFlags(uid, MessageFlags.Seen, true);
                }
                else
                {
                    message = selected.GetMessage(msgId - 1);
                    if (!PeekMode)
                        selected.AddFlags(msgId - 1, MessageFlags.Seen, true);
                }
                return new Email(message);
            }
            catch (Exception ex)
            {
                Fail(ex);
                return null;
            }
        }

        // Uploads the message as read, with its own date as the internal date.
        public bool AppendMail(string mailbox, Email email)
        {
            try
            {
                IMailFolder folder = client.GetFolder(ServerName(mailbox));
                if (email.Message.Date == DateTimeOffset.MinValue)
                    folder.Append(email.Message, MessageFlags.Seen);
                else
                    folder.Append(email.Message, MessageFlags.Seen, email.Message.Date);
                return true;
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        private void Create(string name)
        {
            char separator = Separator();
            int cut = separator == '\0' ? -1 : name.LastIndexOf(separator);
            IMailFolder parent;
            if (cut <= 0)
                parent = client.GetFolder(client.PersonalNamespaces[0]);
            else
            {
                string parentName = name.Substring(0, cut);
                if (Find(parentName) == null)
                    Create(parentName);
                parent = client.GetFolder(parentName);
            }
            parent.Create(name.Substring(cut + 1), true);
        }

        private IMailFolder Find(string name)
        {
            try
            {
                return client.GetFolder(name);
            }
            catch (FolderNotFoundException)
            {
                return null;
            }
        }

        private char Separator()
        {
            if (client == null || !client.IsAuthenticated)
                return '\0';
            if (client.PersonalNamespaces.Count > 0)
                return client.PersonalNamespaces[0].DirectorySeparator;
            return client.Inbox.DirectorySeparator;
        }

        // The callers write hierarchy levels with '/'; the server may use another delimiter.
        private string ServerName(string name)
        {
            char separator = Separator();
            if (separator == '\0' || separator == '/')
                return name;
            return name.Replace('/', separator);
        }

        private static bool Matches(string pattern, int p, string name, int n, char separator)
        {
            if (p == pattern.Length)
                return n == name.Length;
            char c = pattern[p];
            if (c == '*' || c == '%')
            {
                for (int i = n; ; i++)
                {
                    if (Matches(pattern, p + 1, name, i, separator))
                        return true;
                    if (i == name.Length || (c == '%' && name[i] == separator))
                        return false;
                }
            }
            if (n == name.Length)
                return false;
            // INBOX is the one name IMAP compares without case.
            bool inInbox = p < 5 && n < 5 && pattern.Length >= 5 && name.Length >= 5
                && string.Compare(pattern, 0, "INBOX", 0, 5, StringComparison.OrdinalIgnoreCase) == 0
                && string.Compare(name, 0, "INBOX", 0, 5, StringComparison.OrdinalIgnoreCase) == 0;
            if (c != name[n] && !(inInbox && char.ToUpperInvariant(c) == char.ToUpperInvariant(name[n])))
                return false;
            return Matches(pattern, p + 1, name, n + 1, separator);
        }

        private bool Fail(Exception ex)
        {
            LastErrorText = ex.GetType().Name + ": " + ex.Message;
            return false;
        }
    }
}
