// Stand-in for MailBee.NET's MailBee.ImapMail.Imap, on MailKit's ImapClient. Like the library it stands
// for, every member throws on failure, and the exception message ends with the server's own refusal line
// (for example "A00000008 NO [ALREADYEXISTS] Mailbox already exists"), which callers search for markers
// (Wizard.ImapTarget.cs:558, Wizard.ReadFolderStructure.cs:1397,1419,1541,1552,3839).
using System;
using System.Collections.Generic;
using System.Text;
using MailKit;
using MailKit.Net.Imap;
using MailBee.Security;

namespace MailBee.ImapMail
{
    public class Imap
    {
        private readonly ServerLog log = new ServerLog();
        private ImapClient client;
        private IMailFolder selected;

        public bool IsConnected
        {
            get { return client != null && client.IsConnected; }
        }

        // Message count of the folder SelectFolder opened last.
        public int MessageCount
        {
            get { return selected == null ? 0 : selected.Count; }
        }

        public bool Connect(string host, int port)
        {
            return Run(() =>
            {
                if (client != null)
                    client.Dispose();
                selected = null;
                client = new ImapClient(log);
                Transport.Connect(client, host, port);
                return true;
            });
        }

        public bool Login(string user, string password)
        {
            return Run(() =>
            {
                Client.Authenticate(user, password);
                return true;
            });
        }

        // False when there is no connection to close.
        public bool Disconnect()
        {
            if (!IsConnected)
                return false;
            return Run(() =>
            {
                Client.Disconnect(true);
                selected = null;
                return true;
            });
        }

        public bool SelectFolder(string folderName)
        {
            return Run(() =>
            {
                IMailFolder folder = Client.GetFolder(folderName);
                folder.Open(FolderAccess.ReadWrite);
                selected = folder;
                return true;
            });
        }

        // Every folder of the account, flat (LIST "" "*").
        public FolderCollection DownloadFolders()
        {
            return Run(() => new FolderCollection(Client.GetFolders(Personal(), false)));
        }

        // Empty filter: the direct children of parentFolder (of the root when it is null or empty).
        // Otherwise the folder whose full name is parentFolder + delimiter + filter (or filter alone),
        // or none when the server lists no such folder.
        public FolderCollection DownloadFolders(bool subscribedOnly, string parentFolder, string filter)
        {
            return Run(() =>
            {
                bool hasParent = !string.IsNullOrEmpty(parentFolder);
                try
                {
                    if (string.IsNullOrEmpty(filter))
                    {
                        IMailFolder parent = hasParent ? Client.GetFolder(parentFolder) : Client.GetFolder(Personal());
                        return new FolderCollection(parent.GetSubfolders(subscribedOnly));
                    }
                    string name = hasParent ? parentFolder + Separator() + filter : filter;
                    return new FolderCollection(new[] { Client.GetFolder(name) });
                }
                catch (FolderNotFoundException)
                {
                    return new FolderCollection(new IMailFolder[0]);
                }
            });
        }

        // Creates the folder by its full name; missing parent levels are created on the way.
        public bool CreateFolder(string folderName)
        {
            return Run(() =>
            {
                char separator = Separator();
                string[] parts = folderName.Split(separator);
                IMailFolder parent = Client.GetFolder(Personal());
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    try
                    {
                        parent = Client.GetFolder(string.Join(separator.ToString(), parts, 0, i + 1));
                    }
                    catch (FolderNotFoundException)
                    {
                        parent = parent.Create(parts[i], true);
                    }
                }
                // MailKit takes NO [ALREADYEXISTS] as success; the server's NO is a failure here.
                int refused = log.Refusals().Count;
                parent.Create(parts[parts.Length - 1], true);
                if (log.Refusals().Count > refused)
                    throw new InvalidOperationException("The server refused to create folder " + folderName + ".");
                return true;
            });
        }

        public bool DeleteFolder(string folderName)
        {
            return Run(() =>
            {
                IMailFolder folder = Client.GetFolder(folderName);
                if (folder == selected)
                    selected = null;
                folder.Delete();
                return true;
            });
        }

        // APPEND with the flags text (as MessageFlagSet.SystemFlagsToString gives it) and the date as
        // the message's internal date.
        public bool UploadMessage(MailBee.Mime.MailMessage message, string folderName, string flags, DateTime date)
        {
            return Run(() =>
            {
                MessageFlags messageFlags = MessageFlags.None;
                foreach (string flag in (flags ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    MessageFlags one;
                    if (flag.StartsWith("\\") && Enum.TryParse(flag.Substring(1), true, out one))
                        messageFlags |= one;
                }
                IMailFolder folder = Client.GetFolder(folderName);
                if (date == DateTime.MinValue)
                    folder.Append(message.Mime, messageFlags);
                else
                    folder.Append(message.Mime, messageFlags, new DateTimeOffset(date));
                return true;
            });
        }

        // The MailKit session; without a connection this fails as MailKit does when disconnected.
        private ImapClient Client
        {
            get
            {
                if (client == null || !client.IsConnected)
                    throw new ServiceNotConnectedException("The ImapClient is not connected.");
                return client;
            }
        }

        // The personal namespace, which holds the account's folders.
        private FolderNamespace Personal()
        {
            if (!Client.IsAuthenticated)
                throw new ServiceNotAuthenticatedException("The ImapClient is not authenticated.");
            return client.PersonalNamespaces[0];
        }

        private char Separator()
        {
            return Personal().DirectorySeparator;
        }

        // Runs one operation; a failure is thrown again with the server's last refusal (NO, BAD, BYE) added.
        private T Run<T>(Func<T> operation)
        {
            log.Clear();
            try
            {
                return operation();
            }
            catch (Exception e)
            {
                string message = e.Message;
                FolderNotFoundException notFound = e as FolderNotFoundException;
                if (notFound != null)
                    message += " (" + notFound.FolderName + ")";
                List<string> refusals = log.Refusals();
                if (refusals.Count > 0)
                    message += " Server response: " + refusals[refusals.Count - 1];
                throw new Exception(message, e);
            }
        }
    }

    // Keeps what the server sent during the current operation (nothing of what the client sends).
    internal sealed class ServerLog : IProtocolLogger
    {
        private readonly StringBuilder text = new StringBuilder();

        public IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

        public void Clear()
        {
            text.Clear();
        }

        // The server's refusals so far: tagged NO or BAD lines and untagged BYE lines, oldest first.
        public List<string> Refusals()
        {
            List<string> refusals = new List<string>();
            foreach (string line in text.ToString().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] words = line.Trim().Split(' ');
                if (words.Length > 1 && (words[1] == "NO" || words[1] == "BAD" || (words[0] == "*" && words[1] == "BYE")))
                    refusals.Add(line.Trim());
            }
            return refusals;
        }

        public void LogConnect(Uri uri)
        {
        }

        public void LogClient(byte[] buffer, int offset, int count)
        {
        }

        public void LogServer(byte[] buffer, int offset, int count)
        {
            text.Append(Encoding.UTF8.GetString(buffer, offset, count));
        }

        public void Dispose()
        {
        }
    }
}
