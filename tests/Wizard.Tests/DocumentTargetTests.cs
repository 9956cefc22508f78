using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuadeRio;
using Ui.Resources;
using Xunit;

namespace Wizard.Tests
{
    /// <summary>
    /// The PDF (row 5), DOC (9), RTF (10) and Notes database (13) targets, run through the form.
    /// In this build each run's per-message step is skipped where the folder tag is cut at
    /// GetString(4880) (src/Wizard.ReadFolderStructure.cs:1912), so the converters the messages go through are
    /// not reached; the tests check what the runs do reach.
    /// </summary>
    public class DocumentTargetTests
    {
        /// <summary>Converts Inbox to the row's target and waits for the run's thread to end; returns the log lines it added.</summary>
        static string[] Run(WizardHost w, int row, string target)
        {
            string logFile = w.Get<string>("outputFolder") + "exchange_export_log.csv";
            int logged = File.Exists(logFile) ? File.ReadAllLines(logFile).Length : 0;
            SignInTests.SignInAndLoadTree(w);
            w.Tick("Inbox");
            try
            {
                w.PickTarget(row);
            }
            catch (Exception e) when (row == 13 && e.GetBaseException() is ArgumentException)
            {
                // Row 13's pick stops at its save-dialog filter, a hidden string that is no valid
                // filter (src/Wizard.TargetPicker.cs:295), after setting the mode and the database family;
                // a user sees the error dialog, goes on, and types the path.
            }
            w.Ui(() => w.C<TextBox>("pathTextBox").Text = target);
            w.Click("convertButton");
            Assert.True(w.WaitFor(() => w.Get<Thread>("workerThread") != null, 10));
            Assert.True(w.Get<Thread>("workerThread").Join(TimeSpan.FromSeconds(120)));
            return File.ReadAllLines(logFile).Skip(logged).ToArray();
        }

        /// <summary>Runs the action with a new empty temporary folder as the current folder, then restores it.</summary>
        static void InNewCurrentFolder(Action<string> action)
        {
            string saved = Environment.CurrentDirectory;
            string folder = ExportTests.NewTarget("cwd");
            Directory.CreateDirectory(folder);
            try
            {
                Environment.CurrentDirectory = folder;
                action(folder);
            }
            finally
            {
                Environment.CurrentDirectory = saved;
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData(5, "Convert_To_DOC_All", 45043)]
        [InlineData(9, "Convert_To_WPD_All", 45185)]
        [InlineData(10, "Convert_To_ODT_All", 45220)]
        public void PdfDocAndRtfRunToTheirCompletionMessageBuildingTheFolderLayout(int row, string named, int modeLine)
        {
            using (var w = new WizardHost())
            {
                string target = ExportTests.NewTarget("doc" + row);
                string[] log = Run(w, row, target);
                Assert.Contains("\\Output\\" + named + "\\\\Regular\\" + target, w.Dialogs);
                Assert.True(Directory.Exists(Path.Combine(target, "Inbox (4)")), string.Join("|", w.Dialogs));
                Assert.False(Directory.Exists(Path.Combine(target, "Sent (2)")));
                Assert.Equal(new[] { ResourceKeys.GetString(modeLine), ResourceKeys.GetString(26799) + "alice", "\\local\\" + target, "\\local" }, log.Skip(3));
                Assert.Equal("Convert", w.Ui(() => w.C<Button>("convertButton").Text));
            }
        }

        [Fact]
        public void WithoutTheConverterProgramTheDocTargetSaysSoAndScansNothing()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            using (var w = new WizardHost())
            {
                string target = ExportTests.NewTarget("noconv");
                try
                {
                    Environment.SetEnvironmentVariable("PATH", "");
                    string[] log = Run(w, 9, target);
                    Assert.DoesNotContain(ResourceKeys.GetString(26799) + "alice", log);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
                Assert.Equal(new[] { TheForm.rApp.GetString("MissWord", 152) }, w.Dialogs);
                Assert.Empty(Directory.GetFileSystemEntries(target));
            }
        }

        /// <summary>
        /// The template database's name is built from hidden strings (src/Wizard.ArchiveExports.cs:772), so no
        /// template a Notes installation ships is found: the target stops at the create failure.
        /// </summary>
        [Fact]
        public void NsfWithoutATemplateReportsTheCreateFailureAndLeavesNoDatabase()
        {
            InNewCurrentFolder(folder =>
            {
                using (var w = new WizardHost())
                {
                    string target = ExportTests.NewTarget("nsf");
                    string[] log = Run(w, 13, target);
                    Assert.Equal(new[] { ResourceKeys.GetString(18947) }, w.Dialogs);
                    Assert.False(Directory.Exists(target));
                    Assert.Equal(new[] { ResourceKeys.GetString(45353) }, log.Skip(3));
                    Assert.Equal("Convert", w.Ui(() => w.C<Button>("convertButton").Text));
                }
            });
        }
    }
}
