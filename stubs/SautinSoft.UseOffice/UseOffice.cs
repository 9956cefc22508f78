// Stand-in for SautinSoft's UseOffice converter class: only what src/ calls (Serial, InitWord,
// ConvertFile for HTML_to_DOC and HTML_to_RTF, CloseWord; Wizard.DocumentExports.cs:338-451,
// Wizard.ReadFolderStructure.cs:3216-3219). The work is done by Debian's LibreOffice, run headless as a process.
using System;
using System.Diagnostics;
using System.IO;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection
        {
            HTML_to_DOC,
            HTML_to_RTF
        }

        private const int TimeoutMilliseconds = 180000;

        // A LibreOffice profile of this converter's own, so no other soffice instance is in the way.
        private readonly string profileFolder = Path.Combine(Path.GetTempPath(), "useoffice-" + Guid.NewGuid().ToString("N"));

        /// <summary>Stored only; nothing checks it.</summary>
        public string Serial { get; set; }

        /// <summary>0 when the converter (LibreOffice's soffice) is installed; 4 when it is missing.</summary>
        public int InitWord()
        {
            return FindSoffice() == null ? 4 : 0;
        }

        /// <summary>
        /// Converts the HTML file to DOC or RTF at exactly outputFile, replacing any file there.
        /// Returns 0 on success, 4 when soffice is missing and 1 when the conversion fails.
        /// </summary>
        public int ConvertFile(string inputFile, string outputFile, eDirection direction)
        {
            string soffice = FindSoffice();
            if (soffice == null)
                return 4;
            string input = LocalPath(inputFile);
            string output = LocalPath(outputFile);
            string outDir = Path.Combine(Path.GetTempPath(), "useoffice-out-" + Guid.NewGuid().ToString("N"));
            try
            {
                if (!File.Exists(input))
                    return 1;
                Directory.CreateDirectory(outDir);
                string target = direction == eDirection.HTML_to_DOC ? "doc:\"MS Word 97\"" : "rtf:\"Rich Text Format\"";
                // The input filter is named: without it an HTML file opens in Writer/Web,
                // which has no DOC or RTF export.
                string args = "--headless --norestore --nologo"
                    + " \"-env:UserInstallation=" + new Uri(profileFolder).AbsoluteUri + "\""
                    + " \"--infilter=HTML (StarWriter)\""
                    + " --convert-to " + target
                    + " --outdir " + Quote(outDir) + " " + Quote(input);
                if (!Run(soffice, args))
                    return 1;
                string[] written = Directory.GetFiles(outDir);
                if (written.Length != 1 || new FileInfo(written[0]).Length == 0)
                    return 1;
                if (File.Exists(output))
                    File.Delete(output);
                File.Move(written[0], output);
                return 0;
            }
            catch
            {
                return 1;
            }
            finally
            {
                try
                {
                    if (Directory.Exists(outDir))
                        Directory.Delete(outDir, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>Removes this converter's LibreOffice profile.</summary>
        public void CloseWord()
        {
            if (Directory.Exists(profileFolder))
                Directory.Delete(profileFolder, true);
        }

        private static bool Run(string program, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(program, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            using (Process p = Process.Start(psi))
            {
                p.OutputDataReceived += (s, e) => { };
                p.ErrorDataReceived += (s, e) => { };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                if (!p.WaitForExit(TimeoutMilliseconds))
                {
                    try
                    {
                        p.Kill();
                    }
                    catch
                    {
                    }
                    return false;
                }
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }

        // soffice on the PATH, or null when LibreOffice is not installed.
        private static string FindSoffice()
        {
            string name = Path.DirectorySeparatorChar == '/' ? "soffice" : "soffice.exe";
            string path = Environment.GetEnvironmentVariable("PATH") ?? "";
            foreach (string dir in path.Split(Path.PathSeparator))
            {
                if (dir.Length == 0)
                    continue;
                string candidate = Path.Combine(dir, name);
                if (File.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        // The caller builds paths with backslashes; on Unix the process needs '/'.
        private static string LocalPath(string path)
        {
            if (Path.DirectorySeparatorChar == '/')
                path = path.Replace('\\', '/');
            return Path.GetFullPath(path);
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\"", "\\\"") + "\"";
        }
    }
}
