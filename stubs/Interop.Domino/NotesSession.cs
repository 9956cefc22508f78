// Plain stand-in for the Lotus Notes client and Domino server behind the Domino COM interop:
// there is no Notes here. Only what src/ calls (Wizard.ArchiveExports.cs:732-773, Wizard.ReadFolderStructure.cs:3355-3494,
// Wizard.cs:76-83). A database is a folder at the path the code gives; each saved document is a
// text file in it, under its Notes folder, with its embedded files in a folder beside it.
using System;
using System.IO;

namespace Domino
{
    public enum ACLLEVEL
    {
        ACLLEVEL_READER
    }

    public enum EOL_TYPE
    {
        EOL_NONE
    }

    public enum MIME_ENCODING
    {
        ENC_IDENTITY_8BIT
    }

    public enum EMBED_TYPE
    {
        EMBED_ATTACHMENT
    }

    public interface NotesSession
    {
        void Initialize(string password);
        string NotesVersion { get; }
        NotesDatabase GetDatabase(string server, string file, bool createOnFail);
        NotesStream CreateStream();
    }

    public class NotesSessionClass : NotesSession
    {
        /// <summary>No Notes ID file here: there is nothing to unlock with the password.</summary>
        public void Initialize(string password)
        {
        }

        /// <summary>The Notes release whose interop members this stand-in follows.</summary>
        public string NotesVersion
        {
            get { return "Release 9.0.1"; }
        }

        /// <summary>
        /// Opens the database folder at file (a relative path is taken from the current
        /// folder). When there is none: an unopened database object if createOnFail, else null.
        /// </summary>
        public NotesDatabase GetDatabase(string server, string file, bool createOnFail)
        {
            string path = NotesDatabase.LocalPath(file);
            if (!Directory.Exists(path) && !createOnFail)
                return null;
            return new NotesDatabase(path);
        }

        public NotesStream CreateStream()
        {
            return new NotesStream();
        }
    }
}
