// Stand-in for Chilkat.Zip, written from its callers in src/ (Wizard.ArchiveExports.cs ZipExport) and doing the work
// with System.IO.Compression. UnlockComponent stands for the licence check and always fails (PLAN.md
// section 4). Failure is reported as false, never by throwing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Chilkat
{
    public class Zip
    {
        private string zipPath;
        private readonly List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();

        // The licence check: there is no licence here, so it never passes.
        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        // Starts a new, empty archive that WriteZipAndClose will write at zipPath.
        public bool NewZip(string zipPath)
        {
            if (string.IsNullOrEmpty(zipPath))
                return false;
            this.zipPath = LocalPath.Of(zipPath);
            files.Clear();
            return true;
        }

        // Adds the files matching the pattern's last part (wildcards * and ?) in the pattern's folder,
        // and in its subfolders when recurse is set; entries are named relative to that folder.
        public bool AppendFiles(string pattern, bool recurse)
        {
            try
            {
                string path = LocalPath.Of(pattern);
                string dir = Path.GetDirectoryName(path);
                if (string.IsNullOrEmpty(dir))
                    dir = ".";
                string root = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string[] found = Directory.GetFiles(root, Path.GetFileName(path),
                    recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                foreach (string file in found)
                    files.Add(new KeyValuePair<string, string>(file, file.Substring(root.Length).Replace('\\', '/')));
                return found.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        public bool WriteZipAndClose()
        {
            try
            {
                if (File.Exists(zipPath))
                    File.Delete(zipPath);
                using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    foreach (KeyValuePair<string, string> file in files)
                        archive.CreateEntryFromFile(file.Key, file.Value);
                }
                files.Clear();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
