// Stand-in for MailBee.NET's folder list types in MailBee.ImapMail (Folder, FolderCollection) and its
// message-flag helpers (MessageFlagSet, SystemMessageFlags), on MailKit's IMailFolder.
using System;
using System.Collections;
using System.Collections.Generic;
using MailKit;

namespace MailBee.ImapMail
{
    public class Folder
    {
        internal Folder(IMailFolder folder)
        {
            Name = folder.FullName;
        }

        // Full name with the server's delimiter, as SelectFolder and DownloadFolders accept it.
        public string Name { get; private set; }
    }

    public class FolderCollection : IEnumerable
    {
        private readonly List<Folder> folders = new List<Folder>();

        internal FolderCollection(IEnumerable<IMailFolder> list)
        {
            foreach (IMailFolder folder in list)
                folders.Add(new Folder(folder));
        }

        public int Count
        {
            get { return folders.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return folders.GetEnumerator();
        }
    }

    [Flags]
    public enum SystemMessageFlags
    {
        Seen = 1
    }

    public static class MessageFlagSet
    {
        // IMAP flag text, for example Seen -> "\Seen"; flags are separated by a space.
        public static string SystemFlagsToString(SystemMessageFlags flags)
        {
            List<string> names = new List<string>();
            foreach (SystemMessageFlags flag in Enum.GetValues(typeof(SystemMessageFlags)))
            {
                if ((flags & flag) != 0)
                    names.Add("\\" + flag);
            }
            return string.Join(" ", names);
        }
    }
}
