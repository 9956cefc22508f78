// Stands in for Aspose.Email.Clients (SecurityOptions), plus the MailKit plumbing the IMAP and EWS stand-ins
// share: opening a MailKit session (MAIL_SERVER host override, the local server's self-signed certificate
// accepted) and finding, creating and listing folders by full name.
using System;
using System.Collections.Generic;
using MailKit;
using MailKit.Security;
using MailImap = MailKit.Net.Imap;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions
    {
        Auto
    }

    // A message's summary as the server's envelope gives it: what ImapMessageInfo and
    // ExchangeMessageInfo both hold.
    public abstract class MessageSummaryInfo
    {
        internal MessageSummaryInfo(IMessageSummary summary)
        {
            Subject = summary.Envelope.Subject;
            From = new MailAddressCollection(summary.Envelope.From);
            To = new MailAddressCollection(summary.Envelope.To);
            InternalDate = summary.InternalDate.HasValue ? MailMessage.ToLocal(summary.InternalDate.Value) : DateTime.MinValue;
        }

        public string Subject { get; }

        public MailAddressCollection From { get; }

        public MailAddressCollection To { get; }

        public DateTime InternalDate { get; }
    }

    internal static class MailSession
    {
        // Connects and signs in; a failed connection or login throws and leaves nothing open.
        internal static MailImap.ImapClient Open(string host, int port, SecureSocketOptions security, string user,
            string password, int connectTimeout, int timeout)
        {
            string overrideHost = Environment.GetEnvironmentVariable("MAIL_SERVER");
            if (!string.IsNullOrEmpty(overrideHost))
            {
                host = overrideHost;
            }
            MailImap.ImapClient client = new MailImap.ImapClient();
            client.ServerCertificateValidationCallback = (s, c, h, e) => true;
            client.CheckCertificateRevocation = false;
            try
            {
                client.Timeout = connectTimeout;
                client.Connect(host, port, security);
                client.Timeout = timeout;
                client.Authenticate(user ?? string.Empty, password ?? string.Empty);
                return client;
            }
            catch
            {
                Close(client);
                throw;
            }
        }

        internal static void Close(MailImap.ImapClient client)
        {
            try
            {
                if (client.IsConnected)
                {
                    client.Disconnect(true);
                }
            }
            catch
            {
            }
            client.Dispose();
        }

        internal static char Separator(MailImap.ImapClient client)
        {
            return client.PersonalNamespaces.Count > 0 ? client.PersonalNamespaces[0].DirectorySeparator : '/';
        }

        // The code joins folder levels with '\'; those become the server's separator, and so does '/'
        // when the caller says '/' separates levels.
        internal static string ServerPath(MailImap.ImapClient client, string path, bool slashSeparates)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            char separator = Separator(client);
            path = path.Replace('\\', separator);
            if (slashSeparates)
            {
                path = path.Replace('/', separator);
            }
            return path.Trim(separator);
        }

        // The personal namespace's root for "" and the namespace path, else the folder of that full name.
        internal static IMailFolder Find(MailImap.ImapClient client, string path)
        {
            if (client.PersonalNamespaces.Count > 0)
            {
                FolderNamespace personal = client.PersonalNamespaces[0];
                if (path.Length == 0 || path == personal.Path.TrimEnd(personal.DirectorySeparator))
                {
                    return client.GetFolder(personal);
                }
            }
            IMailFolder folder = client.GetFolder(path);
            if (!folder.Exists)
            {
                // MailKit keeps deleted folders in its cache, marked as no longer existing.
                throw new FolderNotFoundException(path);
            }
            return folder;
        }

        // Creates each missing level of path under parent and returns the deepest folder.
        internal static IMailFolder Create(MailImap.ImapClient client, IMailFolder parent, string path)
        {
            if (path.Length == 0)
            {
                throw new ArgumentException("The folder name is empty.", nameof(path));
            }
            IMailFolder folder = parent;
            foreach (string name in path.Split(Separator(client)))
            {
                if (name.Length == 0)
                {
                    continue;
                }
                IMailFolder next = null;
                foreach (IMailFolder child in folder.GetSubfolders(false))
                {
                    if (string.Equals(child.Name, name, child == client.Inbox ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        next = child;
                        break;
                    }
                }
                folder = next ?? folder.Create(name, true);
            }
            return folder;
        }

        // Direct children of folder (all descendants when recursive), leaving out other users' and shared
        // namespaces that the server lists beside the personal folders.
        internal static List<IMailFolder> Children(MailImap.ImapClient client, IMailFolder folder, bool recursive)
        {
            List<IMailFolder> result = new List<IMailFolder>();
            foreach (IMailFolder child in folder.GetSubfolders(false))
            {
                if (folder.ParentFolder == null && InOtherNamespace(client, child))
                {
                    continue;
                }
                result.Add(child);
                if (recursive)
                {
                    result.AddRange(Children(client, child, true));
                }
            }
            return result;
        }

        // APPEND, dated as the message when it has a date; the new message's UID, or null when the server does not say.
        internal static UniqueId? Append(IMailFolder folder, MimeKit.MimeMessage mime, MessageFlags flags)
        {
            return mime.Date == DateTimeOffset.MinValue ? folder.Append(mime, flags) : folder.Append(mime, flags, mime.Date);
        }

        // Message count from STATUS; -1 for a folder that cannot hold messages (and the namespace root "").
        internal static int Count(IMailFolder folder)
        {
            if (folder.FullName.Length == 0 || (folder.Attributes & (FolderAttributes.NoSelect | FolderAttributes.NonExistent)) != 0)
            {
                return -1;
            }
            folder.Status(StatusItems.Count);
            return folder.Count;
        }

        private static bool InOtherNamespace(MailImap.ImapClient client, IMailFolder folder)
        {
            List<FolderNamespace> others = new List<FolderNamespace>(client.OtherNamespaces);
            others.AddRange(client.SharedNamespaces);
            foreach (FolderNamespace ns in others)
            {
                string prefix = ns.Path.TrimEnd(ns.DirectorySeparator);
                if (prefix.Length > 0 && (folder.FullName == prefix || folder.FullName.StartsWith(prefix + ns.DirectorySeparator, StringComparison.Ordinal)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
