// Stand-in for Chilkat.Tar, written from its callers in src/ (Wizard.ArchiveExports.cs TarExport) and doing the work
// with SharpZipLib 1.4.2. UnlockComponent stands for the licence check and always fails (PLAN.md
// section 4). Failure is reported as false, never by throwing.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace Chilkat
{
    public class Tar
    {
        private readonly List<string> roots = new List<string>();

        // Header format: "ustar" or "pax" write POSIX ustar headers, anything else GNU tar headers.
        public string WriteFormat { get; set; } = "gnu";

        // The licence check: there is no licence here, so it never passes.
        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        // Queues a folder tree; its own name becomes the top level in the archive.
        public bool AddDirRoot(string dirPath)
        {
            if (string.IsNullOrEmpty(dirPath))
                return false;
            string dir = LocalPath.Of(dirPath);
            if (!Directory.Exists(dir))
                return false;
            roots.Add(Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar));
            return true;
        }

        // Writes every queued tree into one gzip-compressed tar archive.
        public bool WriteTarGz(string tarGzPath)
        {
            try
            {
                using (FileStream file = File.Create(LocalPath.Of(tarGzPath)))
                using (GZipOutputStream gzip = new GZipOutputStream(file))
                using (TarOutputStream tar = new TarOutputStream(gzip, System.Text.Encoding.UTF8))
                {
                    foreach (string root in roots)
                    {
                        int baseLength = Path.GetDirectoryName(root).TrimEnd(Path.DirectorySeparatorChar).Length + 1;
                        AddTree(tar, root, baseLength);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void AddTree(TarOutputStream tar, string dir, int baseLength)
        {
            Put(tar, dir, dir.Substring(baseLength).Replace('\\', '/') + "/");
            foreach (string file in Directory.GetFiles(dir))
                Put(tar, file, file.Substring(baseLength).Replace('\\', '/'));
            foreach (string sub in Directory.GetDirectories(dir))
                AddTree(tar, sub, baseLength);
        }

        private void Put(TarOutputStream tar, string path, string name)
        {
            TarEntry entry = TarEntry.CreateEntryFromFile(path);
            entry.Name = name;
            // rwxr-xr-x for folders, rw-r--r-- for files (SharpZipLib's own defaults are odd).
            entry.TarHeader.Mode = entry.IsDirectory ? 493 : 420;
            bool ustar = string.Equals(WriteFormat, "ustar", StringComparison.OrdinalIgnoreCase)
                || string.Equals(WriteFormat, "pax", StringComparison.OrdinalIgnoreCase);
            entry.TarHeader.Magic = ustar ? TarHeader.TMAGIC : TarHeader.GNU_TMAGIC;
            entry.TarHeader.Version = ustar ? "00" : " ";
            tar.PutNextEntry(entry);
            if (!entry.IsDirectory)
            {
                using (FileStream input = File.OpenRead(path))
                    input.CopyTo(tar);
            }
            tar.CloseEntry();
        }
    }
}
