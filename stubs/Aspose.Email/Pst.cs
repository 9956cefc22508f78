// Stands in for Aspose.Email.Storage.Pst. No served package writes Outlook PST files, so this is a plain
// stand-in with a container of its own: the file at the path the code gives is a zip (System.IO.Compression)
// holding one Outlook .msg (written by MsgKit) per added message under "messages/", and, written last on
// Dispose, "index.xml" with the store's display name and the folder tree, each folder listing its messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public enum StandardIpmFolder
    {
        Appointments,
        Contacts,
        Journal,
        Notes,
        Tasks
    }

    public class MessageStore
    {
        internal string DisplayName { get; private set; }

        public void ChangeDisplayName(string displayName)
        {
            DisplayName = displayName;
        }
    }

    public class PersonalStorage : IDisposable
    {
        private readonly ZipArchive zip;
        private readonly FileFormatVersion version;
        private readonly Dictionary<StandardIpmFolder, FolderInfo> predefined = new Dictionary<StandardIpmFolder, FolderInfo>();
        private int messageCount;

        private PersonalStorage(string fileName, FileFormatVersion version)
        {
            zip = new ZipArchive(new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite), ZipArchiveMode.Create);
            this.version = version;
            Store = new MessageStore();
            RootFolder = new FolderInfo(this, string.Empty, "IPF.Note");
        }

        // Creates (or replaces) the store file at fileName.
        public static PersonalStorage Create(string fileName, FileFormatVersion version)
        {
            return new PersonalStorage(fileName, version);
        }

        public MessageStore Store { get; }

        // Always the same object.
        public FolderInfo RootFolder { get; }

        // Adds a special folder of the given kind under the root; throws when the store already has one.
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder defaultFolder)
        {
            if (predefined.ContainsKey(defaultFolder))
            {
                throw new InvalidOperationException("The store already has a " + defaultFolder + " folder.");
            }
            FolderInfo folder = RootFolder.AddSubFolder(name, ContainerClass(defaultFolder));
            folder.Predefined = defaultFolder;
            predefined.Add(defaultFolder, folder);
            return folder;
        }

        // The special folder of that kind, or null when none was created.
        public FolderInfo GetPredefinedFolder(StandardIpmFolder defaultFolder)
        {
            FolderInfo folder;
            return predefined.TryGetValue(defaultFolder, out folder) ? folder : null;
        }

        // Writes the index and closes the file.
        public void Dispose()
        {
            XElement store = new XElement("store",
                new XAttribute("displayName", Store.DisplayName ?? string.Empty),
                new XAttribute("format", version.ToString()),
                RootFolder.ToXml());
            using (Stream stream = zip.CreateEntry("index.xml").Open())
            {
                new XDocument(store).Save(stream);
            }
            zip.Dispose();
        }

        internal string WriteMessage(MapiMessage message)
        {
            byte[] msg = message.Message.ToMsgBytes(true);
            messageCount++;
            string entryName = "messages/" + messageCount + ".msg";
            using (Stream stream = zip.CreateEntry(entryName).Open())
            {
                stream.Write(msg, 0, msg.Length);
            }
            return entryName;
        }

        private static string ContainerClass(StandardIpmFolder kind)
        {
            switch (kind)
            {
                case StandardIpmFolder.Appointments: return "IPF.Appointment";
                case StandardIpmFolder.Contacts: return "IPF.Contact";
                case StandardIpmFolder.Journal: return "IPF.Journal";
                case StandardIpmFolder.Notes: return "IPF.StickyNote";
                default: return "IPF.Task";
            }
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly List<FolderInfo> children = new List<FolderInfo>();
        private readonly List<string> messages = new List<string>();

        internal FolderInfo(PersonalStorage storage, string name, string containerClass)
        {
            this.storage = storage;
            Name = name;
            ContainerClass = containerClass;
        }

        internal string Name { get; }

        internal string ContainerClass { get; }

        internal StandardIpmFolder? Predefined { get; set; }

        // The child folder of that name, or null when there is none.
        public FolderInfo GetSubFolder(string name, bool ignoreCase)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return children.FirstOrDefault(f => string.Equals(f.Name, name, comparison));
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        // Adds a child folder; throws when one of that name exists.
        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            if (GetSubFolder(name, true) != null)
            {
                throw new InvalidOperationException("Folder " + name + " already exists.");
            }
            FolderInfo folder = new FolderInfo(storage, name, containerClass);
            children.Add(folder);
            return folder;
        }

        // Stores the message in the file at once and lists it in this folder; returns its entry name.
        public string AddMessage(MapiMessage message)
        {
            string entryName = storage.WriteMessage(message);
            messages.Add(entryName);
            return entryName;
        }

        internal XElement ToXml()
        {
            XElement folder = new XElement("folder", new XAttribute("name", Name), new XAttribute("class", ContainerClass ?? string.Empty));
            if (Predefined.HasValue)
            {
                folder.Add(new XAttribute("predefined", Predefined.Value.ToString()));
            }
            folder.Add(messages.Select(m => new XElement("message", new XAttribute("entry", m))));
            folder.Add(children.Select(c => c.ToXml()));
            return folder;
        }
    }
}
