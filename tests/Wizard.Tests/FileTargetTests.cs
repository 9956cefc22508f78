/*
 * Runs each file target through the form against the local mail server and checks what each run
 * leaves on disk and the dialogs it shows. Most tests go through Run, which ticks the same two
 * folders, picks a target row, sets a fresh path and blocks until the worker thread ends;
 * AssertFolders then checks the layout that selection produces. Two tests call private row and
 * filter methods by reflection on a single message loaded from an .eml file. The mail client
 * profile tests point XDG_CONFIG_HOME at a temporary folder and restore it afterwards.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DataModelingTemp.Controllers;
using ExchangeMigratorWizard;
using Ui.Resources;
using Xunit;

namespace Wizard.Tests
{
    /// <summary>
    /// Each file target run from Convert against the local mail server, as a user does it, checked on what it
    /// leaves on disk and the message it ends with. The per-message step is not reached in this build (the
    /// folder tag is cut at GetString(4880), src/Wizard.ReadFolderStructure.cs:1912), so the runs leave the folder layout and
    /// the files the layout step opens.
    /// </summary>
    public class FileTargetTests
    {
        /// <summary>
        /// Short form of the resource lookup used to build the expected dialog texts and file
        /// names.
        /// </summary>
        static string K(int key)
        {
            return ResourceKeys.GetString(key);
        }

        /// <summary>Waits until the run's thread has ended, its last dialog answered.</summary>
        static void WaitForRun(WizardHost w)
        {
            Thread run = null;
            // The thread is captured inside the wait's condition, so the same instance seen
            // non-null is the one joined; the dialogs so far become the failure message.
            Assert.True(w.WaitFor(() => (run = w.Get<Thread>("workerThread")) != null, 10), string.Join("|", w.Dialogs));
            // Join returns false after 120000 ms, failing the test instead of hanging it.
            Assert.True(run.Join(120000));
        }

        /// <summary>Ticks Inbox and Projects/2024, picks the row, sets a new folder, converts and waits.</summary>
        static string Run(WizardHost w, int row)
        {
            string target = ExportTests.NewTarget("t" + row);
            ExportTests.Convert(w, row, target, "Inbox", "2024");
            WaitForRun(w);
            return target;
        }

        /// <summary>
        /// The layout that ticking Inbox and the nested 2024 produces: Projects exists only as the
        /// parent of 2024, and the unticked Sent is absent.
        /// </summary>
        static void AssertFolders(string root)
        {
            Assert.True(Directory.Exists(Path.Combine(root, "Inbox (4)")));
            Assert.True(Directory.Exists(Path.Combine(root, "Projects (1)", "2024 (3)")));
            Assert.False(Directory.Exists(Path.Combine(root, "Sent (2)")));
        }

        [Fact]
        public void PstLeftPickedByTheTreeLoadWritesOneStoreHoldingTheTickedFolders()
        {
            using (var w = new WizardHost())
            {
                SignInTests.SignInAndLoadTree(w);
                // No target row is picked in this test; mode 0, the PST target, is what the tree
                // load leaves selected.
                Assert.Equal(0, w.Get<int>("exportMode"));
                string target = ExportTests.NewTarget("pst") + ".pst";
                w.Tick("Inbox", "2024");
                w.Ui(() => w.C<TextBox>("pathTextBox").Text = target);
                w.Click("convertButton");
                WaitForRun(w);
                Assert.Contains(K(18238) + K(18307) + target, w.Dialogs);
                Assert.Contains(K(19072), w.Dialogs);
                // The .pst written here is read as a zip archive whose index.xml entry describes
                // the store.
                using (var zip = new ZipArchive(File.OpenRead(target)))
                {
                    var store = XDocument.Load(zip.GetEntry("index.xml").Open()).Root;
                    // A folder's path is its folder ancestors, outermost first, minus the
                    // outermost: the 2024 folder gives top, Projects (1), 2024 (3), and dropping
                    // top leaves Projects (1)/2024 (3), while the top folder itself becomes the
                    // empty string.
                    var folders = store.Descendants("folder").Select(f => string.Join("/", f.AncestorsAndSelf("folder").Reverse().Skip(1).Select(a => (string)a.Attribute("name")))).ToList();
                    // Sorted before comparing, so the store's order is not checked; exactly four
                    // folders means no unticked folder was written.
                    Assert.Equal(new[] { "", "Inbox (4)", "Projects (1)", "Projects (1)/2024 (3)" }, folders.OrderBy(f => f));
                    Assert.Equal(w.Get<SaveFileDialog>("saveDialog").FileName, (string)store.Attribute("displayName"));
                }
            }
        }

        [Fact]
        public void PstInAFolderThatDoesNotExistShowsTheErrorAndNoSummary()
        {
            using (var w = new WizardHost())
            {
                SignInTests.SignInAndLoadTree(w);
                // The parent folder is a new path that is never created, so the store cannot be
                // written there.
                string target = Path.Combine(ExportTests.NewTarget("pst"), "mail.pst");
                w.Tick("Inbox");
                w.Ui(() => w.C<TextBox>("pathTextBox").Text = target);
                w.Click("convertButton");
                WaitForRun(w);
                Assert.DoesNotContain(K(18238) + K(18307) + target, w.Dialogs);
                // Instead of the summary, an error dialog naming the target appears, and the form
                // still returns to idle.
                Assert.Contains(w.Dialogs, d => d.Contains(target));
                Assert.True(ExportTests.WaitForReset(w));
            }
        }

        [Fact]
        public void MsgBuildsTheFolderTreeAndReportsIt()
        {
            using (var w = new WizardHost())
            {
                string target = Run(w, 1);
                Assert.Contains(@"\Output\Convert_To_DOCX_All\\Regular\" + target, w.Dialogs);
                AssertFolders(target);
            }
        }

        [Fact]
        public void MboxOpensOneMboxFilePerTickedFolderBesideItsFolder()
        {
            using (var w = new WizardHost())
            {
                string target = Run(w, 4);
                Assert.Contains(@"\Output\Convert_HTML_FullCSS\\Regular\" + target, w.Dialogs);
                AssertFolders(target);
                // Each ticked folder gets a file beside its directory, named from the folder label
                // and two resource strings; Projects, present only as a parent, gets none.
                Assert.True(File.Exists(Path.Combine(target, "Inbox (4)" + K(4630) + "Inbox (4)" + K(27699))));
                Assert.True(File.Exists(Path.Combine(target, "Projects (1)", "2024 (3)" + K(4630) + "2024 (3)" + K(27699))));
                Assert.False(File.Exists(Path.Combine(target, "Projects (1)" + K(4630) + "Projects (1)" + K(27699))));
            }
        }

        [Fact]
        public void HtmlBuildsTheFolderTreeAndEndsWithTheCompletionAndTrialNotices()
        {
            using (var w = new WizardHost())
            {
                string target = Run(w, 6);
                // The completion notice is followed by the target on a new line, and the trial
                // notice is a separate dialog.
                Assert.Contains(Lang._Lotus_Notes_Completed.Statement() + "\n" + target, w.Dialogs);
                Assert.Contains(Lang._THis_Report_is_not_save.Statement(), w.Dialogs);
                AssertFolders(target);
            }
        }

        [Fact]
        public void XpsBuildsTheFolderTreeAndReportsIt()
        {
            using (var w = new WizardHost())
            {
                string target = Run(w, 8);
                Assert.Contains(@"\Output\Convert_To_TXT_All\\Regular\" + target, w.Dialogs);
                AssertFolders(target);
            }
        }

        [Fact]
        public void CsvBuildsTheFolderTreeAndReportsIt()
        {
            using (var w = new WizardHost())
            {
                string target = Run(w, 12);
                Assert.Contains(@"\Output\Convert_To_RTF_All\\Regular\" + target, w.Dialogs);
                AssertFolders(target);
            }
        }

        [Fact]
        public void CsvRowStripsQuotesFromTheSubjectSoItKeepsItsSixFields()
        {
            string eml = ExportTests.NewTarget("quoted") + ".eml";
            // The subject holds both quotes and a comma, the two things that could split a CSV
            // field.
            File.WriteAllText(eml, "From: a@b.test\r\nTo: c@d.test\r\nSubject: Say \"hi\", then go\r\n\r\nbody\r\n");
            var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(Aspose.Email.MailMessage.Load(eml));
            using (var w = new WizardHost())
            {
                var format = typeof(QuadeRio.Wizard).GetMethod("FormatMessageRow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                string row = w.Ui(() => (string)format.Invoke(w.Form, new object[] { message }));
                // The inner quotes are removed, not doubled, and the comma stays inside the quoted
                // field.
                Assert.Contains("\"Say hi, then go\",", row);
                // Six fields, each wrapped in one pair of quotes, give 12 quote characters;
                // keeping the two quotes around hi would make 14.
                Assert.Equal(12, row.Count(c => c == '"'));
            }
        }

        [Fact]
        public void MailClientProfileClosesTheFileItCreatesBesideTheRunFolder()
        {
            string config = ExportTests.NewTarget("config");
            // The profile root is the config folder plus a resource path, and a profile is a
            // folder there whose name ends with another resource string; the p prefix only gives
            // it a name.
            string profiles = config + ResourceKeys.TrData(47440);
            Directory.CreateDirectory(Path.Combine(profiles, "p" + ResourceKeys.TrData(47483)));
            // Saved so the finally block can put the variable back for later tests in the same
            // process.
            string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                using (var w = new WizardHost())
                {
                    SignInTests.SignInAndLoadTree(w);
                    w.Tick("Inbox");
                    // No path is typed: this target works from the profile found and the run
                    // folder.
                    w.PickTarget(15);
                    w.Click("convertButton");
                    WaitForRun(w);
                    // The expected name contains the current time formatted with a resource
                    // pattern, so the run and this line must fall within the same formatted value.
                    string created = w.Get<string>("exportRoot") + K(4630) + K(46372) + DateTime.Now.ToString(K(46339));
                    // Opening with FileShare.None succeeds only if no other handle to the file is
                    // open, which is how the test checks that the run closed it.
                    using (File.Open(created, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before);
            }
        }

        /// <summary>
        /// The profile is looked for under %APPDATA% + TrData(47440), which under Mono is XDG_CONFIG_HOME
        /// followed by the digits; a profile is a folder there whose name ends with TrData(47483). Those names
        /// are hidden strings, so no profile a mail client makes is found, and the target stops at its warning.
        /// </summary>
        [Fact]
        public void MailClientProfileWarnsWhenNoProfileIsFound()
        {
            string config = ExportTests.NewTarget("config");
            string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                using (var w = new WizardHost())
                {
                    SignInTests.SignInAndLoadTree(w);
                    w.Tick("Inbox", "2024");
                    w.PickTarget(15);
                    // Picking the row alone raises the warning; nothing is converted and the path
                    // box stays empty.
                    Assert.Equal(new[] { K(46151) }, w.Dialogs);
                    Assert.Equal("", w.Ui(() => w.C<TextBox>("pathTextBox").Text));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before);
            }
        }
    }
}
