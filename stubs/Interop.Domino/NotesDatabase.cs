// Stand-in for a Notes database (see NotesSession.cs): a folder holding the documents, the
// design copied from its template and an access list file.
using System;
using System.IO;

namespace Domino
{
    public class NotesDatabase
    {
        private const string AclFileName = "acl.txt";

        internal NotesDatabase(string path)
        {
            FolderPath = path;
        }

        internal string FolderPath { get; private set; }

        // Open when the database folder exists.
        internal bool IsOpen
        {
            get { return Directory.Exists(FolderPath); }
        }

        /// <summary>
        /// Makes a new database at file from this one, as a template: creates the folder and
        /// copies the template's contents into it. Throws when this database cannot be opened.
        /// </summary>
        public NotesDatabase CreateFromTemplate(string server, string file, bool inherit, int maxSize)
        {
            if (!IsOpen)
                throw new FileNotFoundException("Database " + FolderPath + " has not been opened: it does not exist", FolderPath);
            string target = LocalPath(file);
            Directory.CreateDirectory(target);
            CopyTree(FolderPath, target);
            return new NotesDatabase(target);
        }

        /// <summary>Sets the access level of name in the database's access list.</summary>
        public void GrantAccess(string name, ACLLEVEL level)
        {
            string acl = Path.Combine(FolderPath, AclFileName);
            string[] lines = File.Exists(acl) ? File.ReadAllLines(acl) : new string[0];
            using (StreamWriter writer = new StreamWriter(acl, false))
            {
                foreach (string line in lines)
                {
                    if (!line.StartsWith(name + ": ", StringComparison.OrdinalIgnoreCase))
                        writer.WriteLine(line);
                }
                writer.WriteLine(name + ": " + level);
            }
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this);
        }

        internal static string LocalPath(string path)
        {
            if (Path.DirectorySeparatorChar == '/')
                path = path.Replace('\\', '/');
            return Path.GetFullPath(path);
        }

        private static void CopyTree(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
            {
                string sub = Path.Combine(to, Path.GetFileName(dir));
                Directory.CreateDirectory(sub);
                CopyTree(dir, sub);
            }
        }
    }
}
