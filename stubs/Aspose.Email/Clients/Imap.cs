// Stands in for Aspose.Email.Clients.Imap (ImapClient and its folder and message info types) on MailKit 4.18.2.
// The client connects and signs in on its first call, so a wrong host, port or password throws there.
// Folder names are full paths with the server's separator ('\' in a name is taken as that separator).
using System;
using System.Collections.Generic;
using MailKit;
using MailKit.Security;
using MimeKit;
using MailImap = MailKit.Net.Imap;

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient : IDisposable
    {
        private readonly string host;
        private readonly int port;
        private readonly string user;
        private readonly string password;
        private MailImap.ImapClient client;
        private int timeout = 120000;
        private int connectionTimeout = 120000;

        public ImapClient(string host, int port, string username, string password)
        {
            this.host = host;
            this.port = port;
            user = username;
            this.password = password;
            SecurityOptions = SecurityOptions.Auto;
        }

        // Milliseconds for each command.
        public int Timeout
        {
            get { return timeout; }
            set
            {
                timeout = value;
                if (client != null)
                {
                    client.Timeout = value;
                }
            }
        }

        // Milliseconds for connecting.
        public int ConnectionTimeout
        {
            get { return connectionTimeout; }
            set { connectionTimeout = value; }
        }

        public SecurityOptions SecurityOptions { get; set; }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            IMailFolder folder = Folder(folderName);
            return new ImapFolderInfo(folder.FullName, MailSession.Count(folder));
        }

        public bool ExistFolder(string folderName)
        {
            try
            {
                Folder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            MailImap.ImapClient session = Session();
            MailSession.Create(session, MailSession.Find(session, string.Empty), MailSession.ServerPath(session, folderName, false));
        }

        public void DeleteFolder(string folderName)
        {
            IMailFolder folder = Folder(folderName);
            if (folder.IsOpen)
            {
                folder.Close();
            }
            folder.Delete();
        }

        public ImapFolderInfoCollection ListFolders(bool recursive)
        {
            return ListFolders(string.Empty, recursive);
        }

        // The folders under rootFolder ("" for the top), all levels when recursive; counts are not fetched
        // (TotalMessageCount -1): GetFolderInfo asks the server for them.
        public ImapFolderInfoCollection ListFolders(string rootFolder, bool recursive)
        {
            MailImap.ImapClient session = Session();
            IMailFolder root = MailSession.Find(session, MailSession.ServerPath(session, rootFolder, false));
            List<ImapFolderInfo> list = new List<ImapFolderInfo>();
            foreach (IMailFolder folder in MailSession.Children(session, root, recursive))
            {
                list.Add(new ImapFolderInfo(folder.FullName, -1));
            }
            return new ImapFolderInfoCollection(list);
        }

        public void SelectFolder(string folderName)
        {
            Folder(folderName).Open(FolderAccess.ReadWrite);
        }

        // APPEND as read, dated as the message; returns the new message's UID ("" when the server does not say).
        public string AppendMessage(string folderName, MailMessage message)
        {
            UniqueId? uid = MailSession.Append(Folder(folderName), message.Mime, MessageFlags.Seen);
            return uid.HasValue ? uid.Value.Id.ToString() : string.Empty;
        }

        public void Dispose()
        {
            if (client != null)
            {
                MailSession.Close(client);
                client = null;
            }
        }

        private MailImap.ImapClient Session()
        {
            if (client == null || !client.IsConnected || !client.IsAuthenticated)
            {
                Dispose();
                // Auto, the only option: TLS from the start on 993, else STARTTLS when the server offers it.
                client = MailSession.Open(host, port, SecureSocketOptions.Auto, user, password, connectionTimeout, timeout);
            }
            return client;
        }

        private IMailFolder Folder(string folderName)
        {
            MailImap.ImapClient session = Session();
            return MailSession.Find(session, MailSession.ServerPath(session, folderName, false));
        }
    }

    public class ImapFolderInfo
    {
        internal ImapFolderInfo(string name, int totalMessageCount)
        {
            Name = name;
            TotalMessageCount = totalMessageCount;
        }

        public string Name { get; }

        public int TotalMessageCount { get; }
    }

    public class ImapFolderInfoCollection : ItemCollection<ImapFolderInfo>
    {
        internal ImapFolderInfoCollection(List<ImapFolderInfo> folders) : base(folders)
        {
        }
    }

    public class ImapMessageInfo : MessageSummaryInfo
    {
        internal ImapMessageInfo(IMessageSummary summary) : base(summary)
        {
        }
    }
}
