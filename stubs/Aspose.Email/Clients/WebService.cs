// Stands in for Aspose.Email.Clients.Exchange.WebService (EWSClient, IEWSClient, ItemChoice) and for the
// Exchange server itself: the "EWS" session speaks IMAP through MailKit 4.18.2 to the host named in the EWS
// URL (https://HOST/EWS/Exchange.asmx -> HOST), or to MAIL_SERVER when that is set, on port 993 with TLS.
// - Sign-in: IMAP login with the user name as given (a Windows domain has no IMAP meaning and is not sent);
//   a failed login throws from GetEWSClient.
// - Folder URIs are IMAP full names; RootUri is the personal namespace's root (""), InboxUri the INBOX,
//   Calendar/Contacts/Tasks the top-level folders of those names (null when missing). Paths given with '\'
//   (and with '/' when UseSlashAsFolderSeparator is set) are split into levels.
// - Item URIs are "<folder>;UIDVALIDITY=<v>/;UID=<uid>" (the path part of an RFC 5092 IMAP URL).
// - GetMailboxes: the signed-in mailbox, plus each user the server lists in its other-users namespace.
// - ImpersonateUser: a new IMAP login as "<mailbox>*<signed-in user>" with the same password, the master-user
//   login of the local Dovecot (stubs/mail-server/start.sh); it throws when the server refuses.
using System;
using System.Collections.Generic;
using System.Net;
using Aspose.Email.PersonalInfo;
using MailKit;
using MailKit.Search;
using MailKit.Security;
using MimeKit;
using MailImap = MailKit.Net.Imap;

namespace Aspose.Email.Clients.Exchange.WebService
{
    /// <summary>
    /// This stub has only SmtpAddress; Aspose's ItemChoice also names other kinds of user
    /// identifier.
    /// </summary>
    public enum ItemChoice
    {
        SmtpAddress
    }

    public interface IEWSClient : IDisposable
    {
        bool UseSlashAsFolderSeparator { get; set; }

        ExchangeMailboxInfo GetMailboxInfo();

        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);

        Contact[] GetMailboxes();

        ExchangeFolderInfo GetFolderInfo(string folderUri);

        ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo folder);

        string[] ListItems(string folderUri);

        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName);

        string AppendMessage(string folderUri, MailMessage message);

        void SetReadFlag(string messageUri, bool isRead);

        void ImpersonateUser(ItemChoice itemChoice, string userId);
    }

    public static class EWSClient
    {
        public static IEWSClient GetEWSClient(string mailboxUri, ICredentials credentials)
        {
            NetworkCredential credential = credentials.GetCredential(new Uri(mailboxUri), "Basic");
            if (credential == null)
            {
                throw new ArgumentException("No credential for " + mailboxUri, nameof(credentials));
            }
            return new ImapExchangeClient(mailboxUri, credential.UserName, credential.Password);
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password)
        {
            return new ImapExchangeClient(mailboxUri, username, password);
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain)
        {
            return new ImapExchangeClient(mailboxUri, username, password);
        }
    }

    internal sealed class ImapExchangeClient : IEWSClient
    {
        private const int ImapsPort = 993;
        private const int TimeoutMs = 100000;
        private readonly string host;
        private readonly string login;
        private readonly string password;
        private MailImap.ImapClient session;
        private string mailboxUser;

        internal ImapExchangeClient(string mailboxUri, string username, string password)
        {
            host = new Uri(mailboxUri).Host;
            login = username;
            this.password = password;
            session = Open(login);
            mailboxUser = login;
        }

        public bool UseSlashAsFolderSeparator { get; set; }

        public ExchangeMailboxInfo GetMailboxInfo()
        {
            MailImap.ImapClient s = Session();
            IMailFolder root = MailSession.Find(s, string.Empty);
            string calendar = null;
            string contacts = null;
            string tasks = null;
            foreach (IMailFolder folder in MailSession.Children(s, root, false))
            {
                calendar = calendar ?? (Named(folder, "Calendar") ? folder.FullName : null);
                contacts = contacts ?? (Named(folder, "Contacts") ? folder.FullName : null);
                tasks = tasks ?? (Named(folder, "Tasks") ? folder.FullName : null);
            }
            return new ExchangeMailboxInfo(root.FullName, s.Inbox.FullName, calendar, contacts, tasks);
        }

        // Only the mailbox this session is signed in to (or impersonates) can be read.
        public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
        {
            if (!SameUser(mailboxAddress, mailboxUser))
            {
                throw new InvalidOperationException("The session has no access to mailbox " + mailboxAddress + ".");
            }
            return GetMailboxInfo();
        }

        public Contact[] GetMailboxes()
        {
            MailImap.ImapClient s = Session();
            List<Contact> contacts = new List<Contact>();
            contacts.Add(new Contact(LocalPart(mailboxUser), mailboxUser));
            int at = login.IndexOf('@');
            string domain = at >= 0 ? login.Substring(at) : string.Empty;
            foreach (FolderNamespace ns in s.OtherNamespaces)
            {
                foreach (IMailFolder user in s.GetFolder(ns).GetSubfolders(false))
                {
                    if (!SameUser(user.Name, mailboxUser))
                    {
                        contacts.Add(new Contact(user.Name, user.Name + domain));
                    }
                }
            }
            return contacts.ToArray();
        }

        public ExchangeFolderInfo GetFolderInfo(string folderUri)
        {
            return Info(Folder(folderUri));
        }

        public ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo folder)
        {
            MailImap.ImapClient s = Session();
            List<ExchangeFolderInfo> list = new List<ExchangeFolderInfo>();
            foreach (IMailFolder child in MailSession.Children(s, Folder(folder.Uri), false))
            {
                list.Add(Info(child));
            }
            return new ExchangeFolderInfoCollection(list);
        }

        public string[] ListItems(string folderUri)
        {
            IMailFolder folder = Folder(folderUri);
            folder.Open(FolderAccess.ReadOnly);
            try
            {
                IList<UniqueId> uids = folder.Search(SearchQuery.All);
                string[] items = new string[uids.Count];
                for (int i = 0; i < uids.Count; i++)
                {
                    items[i] = ItemUri(folder.FullName, folder.UidValidity, uids[i].Id);
                }
                return items;
            }
            finally
            {
                folder.Close();
            }
        }

        public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName)
        {
            MailImap.ImapClient s = Session();
            IMailFolder parent = Folder(parentFolderUri);
            return Info(MailSession.Create(s, parent, MailSession.ServerPath(s, folderName, UseSlashAsFolderSeparator)));
        }

        // Stored unread and dated as the message; the caller marks it read with SetReadFlag.
        public string AppendMessage(string folderUri, MailMessage message)
        {
            IMailFolder folder = Folder(folderUri);
            UniqueId? uid = MailSession.Append(folder, message.Mime, MessageFlags.None);
            return uid.HasValue ? ItemUri(folder.FullName, uid.Value.Validity, uid.Value.Id) : string.Empty;
        }

        public void SetReadFlag(string messageUri, bool isRead)
        {
            int uidAt = messageUri.LastIndexOf("/;UID=", StringComparison.Ordinal);
            int validityAt = uidAt < 0 ? -1 : messageUri.LastIndexOf(";UIDVALIDITY=", uidAt, StringComparison.Ordinal);
            if (validityAt < 0)
            {
                throw new ArgumentException("Not an item URI: " + messageUri, nameof(messageUri));
            }
            uint id = uint.Parse(messageUri.Substring(uidAt + 6));
            uint validity = uint.Parse(messageUri.Substring(validityAt + 13, uidAt - validityAt - 13));
            IMailFolder folder = MailSession.Find(Session(), messageUri.Substring(0, validityAt));
            folder.Open(FolderAccess.ReadWrite);
            try
            {
                if (folder.UidValidity != validity)
                {
                    throw new InvalidOperationException("The item no longer exists: " + messageUri);
                }
                StoreFlagsRequest request = new StoreFlagsRequest(isRead ? StoreAction.Add : StoreAction.Remove, MessageFlags.Seen);
                request.Silent = true;
                folder.Store(new UniqueId(validity, id), request);
            }
            finally
            {
                folder.Close();
            }
        }

        /// <summary>
        /// itemChoice is ignored in this stub, unlike Aspose's client, which reads userId as the
        /// kind of identifier itemChoice names. Here userId is always taken as a mailbox address or
        /// bare local part, and it counts as the signed-in user when its local part matches the
        /// login's.
        /// </summary>
        public void ImpersonateUser(ItemChoice itemChoice, string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentException("No mailbox to impersonate.", nameof(userId));
            }
            string mailbox = SameUser(userId, login) ? login : userId;
            MailImap.ImapClient next = Open(LoginFor(mailbox));
            Dispose();
            session = next;
            mailboxUser = mailbox;
        }

        public void Dispose()
        {
            if (session != null)
            {
                MailSession.Close(session);
                session = null;
            }
        }

        private MailImap.ImapClient Open(string user)
        {
            return MailSession.Open(host, ImapsPort, SecureSocketOptions.SslOnConnect, user, password, TimeoutMs, TimeoutMs);
        }

        // The signed-in user's own login, or the master-user login that opens another mailbox.
        private string LoginFor(string mailbox)
        {
            return mailbox == login ? login : mailbox + "*" + login;
        }

        private MailImap.ImapClient Session()
        {
            if (session == null)
            {
                throw new ObjectDisposedException(nameof(IEWSClient));
            }
            if (!session.IsConnected || !session.IsAuthenticated)
            {
                MailSession.Close(session);
                session = Open(LoginFor(mailboxUser));
            }
            return session;
        }

        private IMailFolder Folder(string uri)
        {
            MailImap.ImapClient s = Session();
            return MailSession.Find(s, MailSession.ServerPath(s, uri, UseSlashAsFolderSeparator));
        }

        private ExchangeFolderInfo Info(IMailFolder folder)
        {
            string name = folder == session.Inbox ? "Inbox" : folder.Name;
            return new ExchangeFolderInfo(name, Math.Max(0, MailSession.Count(folder)), folder.FullName);
        }

        private static bool Named(IMailFolder folder, string name)
        {
            return string.Equals(folder.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        private static string LocalPart(string address)
        {
            int at = address.IndexOf('@');
            return at >= 0 ? address.Substring(0, at) : address;
        }

        private static bool SameUser(string a, string b)
        {
            return string.Equals(LocalPart(a), LocalPart(b), StringComparison.OrdinalIgnoreCase);
        }

        private static string ItemUri(string folder, uint validity, uint id)
        {
            return folder + ";UIDVALIDITY=" + validity + "/;UID=" + id;
        }
    }
}
