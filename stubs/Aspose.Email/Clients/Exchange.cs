// Stands in for Aspose.Email.Clients.Exchange: the folder, mailbox and message descriptors the EWS stand-in
// (WebService.cs) hands out. Folder URIs are IMAP folder full names on the mail server behind that stand-in.
using System;
using System.Collections.Generic;
using MailKit;

namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeFolderInfo
    {
        public ExchangeFolderInfo()
        {
        }

        internal ExchangeFolderInfo(string displayName, int totalCount, string uri)
        {
            DisplayName = displayName;
            TotalCount = totalCount;
            Uri = uri;
        }

        public string DisplayName { get; }

        public int TotalCount { get; }

        public string Uri { get; }
    }

    public class ExchangeFolderInfoCollection : ItemCollection<ExchangeFolderInfo>
    {
        internal ExchangeFolderInfoCollection(List<ExchangeFolderInfo> folders) : base(folders)
        {
        }
    }

    // The URIs of a mailbox's root and well-known folders; null where the mailbox has no such folder.
    public class ExchangeMailboxInfo
    {
        internal ExchangeMailboxInfo(string rootUri, string inboxUri, string calendarUri, string contactsUri, string tasksUri)
        {
            RootUri = rootUri;
            InboxUri = inboxUri;
            CalendarUri = calendarUri;
            ContactsUri = contactsUri;
            TasksUri = tasksUri;
        }

        public string RootUri { get; }

        public string InboxUri { get; }

        public string CalendarUri { get; }

        public string ContactsUri { get; }

        public string TasksUri { get; }
    }

    public class ExchangeMessageInfo : MessageSummaryInfo
    {
        internal ExchangeMessageInfo(IMessageSummary summary) : base(summary)
        {
        }
    }
}
