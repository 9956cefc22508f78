// Stand-in for a Notes document and its parts (see NotesSession.cs). A saved document is the
// file <UNID>.txt in the database folder, or in the subfolder of its Notes folder once filed:
// one "name: value" line per item, one line per MIME and rich-text item, a blank line, then each
// MIME body. Its embedded files are copied into the folder <UNID> beside it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Domino
{
    public class NotesItem
    {
    }

    public class NotesEmbeddedObject
    {
    }

    public class NotesStream
    {
        internal readonly StringBuilder Text = new StringBuilder();

        /// <summary>Appends text (EOL_NONE: no line end) and returns the number of bytes written.</summary>
        public int WriteText(string text, EOL_TYPE eol)
        {
            Text.Append(text);
            return Encoding.UTF8.GetByteCount(text ?? "");
        }
    }

    public class NotesMIMEEntity
    {
        internal string ContentType = "";
        internal string Encoding = "";
        internal string Content = "";

        /// <summary>Takes the stream's text as this entity's body, with the given content type.</summary>
        public void SetContentFromText(NotesStream stream, string contentType, MIME_ENCODING encoding)
        {
            Content = stream.Text.ToString();
            ContentType = contentType;
            Encoding = encoding.ToString();
        }
    }

    public class NotesRichTextItem
    {
        internal readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();

        /// <summary>Attaches a copy of the file at source, under its own file name.</summary>
        public NotesEmbeddedObject EmbedObject(EMBED_TYPE type, string className, string source, string name)
        {
            string path = NotesDatabase.LocalPath(source);
            Files.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(path), File.ReadAllBytes(path)));
            return new NotesEmbeddedObject();
        }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase database;
        private readonly string unid = Guid.NewGuid().ToString("N").ToUpperInvariant();
        private readonly List<string> names = new List<string>();
        private readonly Dictionary<string, object> items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, NotesMIMEEntity> mimeItems = new Dictionary<string, NotesMIMEEntity>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, NotesRichTextItem> richTextItems = new Dictionary<string, NotesRichTextItem>(StringComparer.OrdinalIgnoreCase);
        private string folder = "";
        private string savedFile;

        internal NotesDocument(NotesDatabase database)
        {
            this.database = database;
        }

        /// <summary>Sets the item (a text or a date) to value, replacing an item of that name.</summary>
        public NotesItem ReplaceItemValue(string itemName, object value)
        {
            Remove(itemName);
            names.Add(itemName);
            items[itemName] = value;
            return new NotesItem();
        }

        public NotesMIMEEntity CreateMIMEEntity(string itemName)
        {
            Remove(itemName);
            names.Add(itemName);
            NotesMIMEEntity entity = new NotesMIMEEntity();
            mimeItems[itemName] = entity;
            return entity;
        }

        public NotesRichTextItem CreateRichTextItem(string itemName)
        {
            Remove(itemName);
            names.Add(itemName);
            NotesRichTextItem item = new NotesRichTextItem();
            richTextItems[itemName] = item;
            return item;
        }

        /// <summary>Writes the document and its embedded files where it is filed.</summary>
        public bool Save(bool force, bool createResponse, bool markRead)
        {
            Write();
            return true;
        }

        /// <summary>
        /// Files the document in the Notes folder (levels separated by '\'): a saved document
        /// moves into that subfolder of the database. A missing folder is made if createOnFail.
        /// </summary>
        public void PutInFolder(string folderName, bool createOnFail)
        {
            string relative = folderName.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
            string dir = Path.Combine(database.FolderPath, relative);
            if (!Directory.Exists(dir))
            {
                if (!createOnFail)
                    throw new DirectoryNotFoundException("No folder " + folderName + " in the database");
                Directory.CreateDirectory(dir);
            }
            folder = relative;
            if (savedFile != null)
                Write();
        }

        private void Remove(string itemName)
        {
            names.RemoveAll(n => string.Equals(n, itemName, StringComparison.OrdinalIgnoreCase));
            items.Remove(itemName);
            mimeItems.Remove(itemName);
            richTextItems.Remove(itemName);
        }

        private void Write()
        {
            string dir = Path.Combine(database.FolderPath, folder);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, unid + ".txt");
            string filesDir = Path.Combine(dir, unid);
            if (savedFile != null && savedFile != file)
            {
                File.Delete(savedFile);
                string oldFiles = Path.Combine(Path.GetDirectoryName(savedFile), unid);
                if (Directory.Exists(oldFiles))
                    Directory.Delete(oldFiles, true);
            }

            StringBuilder text = new StringBuilder();
            StringBuilder bodies = new StringBuilder();
            List<string> embedded = new List<string>();
            foreach (string name in names)
            {
                if (items.ContainsKey(name))
                {
                    text.Append(name).Append(": ").Append(Format(items[name])).Append("\r\n");
                }
                else if (mimeItems.ContainsKey(name))
                {
                    NotesMIMEEntity entity = mimeItems[name];
                    text.Append(name).Append(": MIME ").Append(entity.ContentType).Append(", ").Append(entity.Encoding).Append("\r\n");
                    bodies.Append("\r\n").Append(entity.Content).Append("\r\n");
                }
                else
                {
                    List<string> fileNames = new List<string>();
                    foreach (KeyValuePair<string, byte[]> attachment in richTextItems[name].Files)
                    {
                        // A second file of the same name gets a number, as attachments may not share one.
                        string fileName = attachment.Key;
                        for (int n = 1; embedded.Contains(fileName.ToLowerInvariant()); n++)
                            fileName = Path.GetFileNameWithoutExtension(attachment.Key) + "_" + n + Path.GetExtension(attachment.Key);
                        embedded.Add(fileName.ToLowerInvariant());
                        Directory.CreateDirectory(filesDir);
                        File.WriteAllBytes(Path.Combine(filesDir, fileName), attachment.Value);
                        fileNames.Add(fileName);
                    }
                    text.Append(name).Append(": RichText, embedded ").Append(string.Join(", ", fileNames.ToArray())).Append("\r\n");
                }
            }
            text.Append(bodies);
            File.WriteAllText(file, text.ToString(), new UTF8Encoding(false));
            savedFile = file;
        }

        // One line per item: dates in ISO form, line ends escaped.
        private static string Format(object value)
        {
            string s;
            if (value is DateTime)
                s = ((DateTime)value).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            else
                s = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            return s.Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
