// Stand-in for NReco.PdfGenerator's HtmlToPdfConverter: only what src/ calls
// (the constructor and GeneratePdfFromFile, Wizard.ReadFolderStructure.cs:2666-2688). The work is done by
// Debian's wkhtmltopdf, run as a process.
using System;
using System.Diagnostics;
using System.IO;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        private const int TimeoutMilliseconds = 120000;

        /// <summary>
        /// Renders the HTML file to a PDF at outputPdfFilePath, replacing any file there.
        /// Throws when wkhtmltopdf cannot be started, exits non-zero or writes no file.
        /// coverHtml is null in every call, so no cover page is rendered.
        /// </summary>
        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            string input = LocalPath(htmlFilePath);
            string output = LocalPath(outputPdfFilePath);
            if (!File.Exists(input))
                throw new FileNotFoundException("HTML file not found", input);
            if (File.Exists(output))
                File.Delete(output);

            // wkhtmltopdf takes the content type from the file extension; the file is HTML
            // whatever its name, so other names are read through a .html copy beside it.
            string source = input;
            string ext = Path.GetExtension(input).ToLowerInvariant();
            if (ext != ".html" && ext != ".htm")
            {
                source = input + "." + Guid.NewGuid().ToString("N") + ".html";
                File.Copy(input, source);
            }
            try
            {
                Run("--quiet --enable-local-file-access " + Quote(source) + " " + Quote(output));
            }
            finally
            {
                if (source != input)
                    File.Delete(source);
            }
            if (!File.Exists(output) || new FileInfo(output).Length == 0)
                throw new IOException("wkhtmltopdf wrote no PDF to " + output);
        }

        private static void Run(string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("wkhtmltopdf", args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            // Without an X display Qt needs the offscreen platform.
            psi.EnvironmentVariables["QT_QPA_PLATFORM"] = "offscreen";
            using (Process p = Process.Start(psi))
            {
                p.OutputDataReceived += (s, e) => { };
                p.BeginOutputReadLine();
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(TimeoutMilliseconds))
                {
                    try
                    {
                        p.Kill();
                    }
                    catch
                    {
                    }
                    throw new TimeoutException("wkhtmltopdf did not finish in time");
                }
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new Exception("wkhtmltopdf failed with exit code " + p.ExitCode + ": " + err.Result.Trim());
            }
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
