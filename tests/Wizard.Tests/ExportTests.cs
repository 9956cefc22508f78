/*
 * Drives the wizard form through a host to export mail from the local server, and checks what the
 * runs leave behind. It covers the warnings that stop a run before its worker thread starts, the
 * folder layout written under a fresh temporary target, the export log, and the archive targets
 * that keep their folders. The shared helpers make a unique target path, sign in, tick folders,
 * pick a target row, press Convert and wait for the form to go idle. The other test classes build
 * on these helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ui.Resources;
using Xunit;

namespace Wizard.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Only builds the path and creates nothing; the GUID, written without hyphens, keeps each
        /// call's folder apart, e.g. a name like wiz-eml- followed by 32 hex digits under the temp
        /// folder.
        /// </summary>
        internal static string NewTarget(string name)
        {
            return Path.Combine(Path.GetTempPath(), "wiz-" + name + "-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Signs in as alice, ticks the folders, picks the target row, sets the path and presses Convert.</summary>
        internal static void Convert(WizardHost w, int targetRow, string path, params string[] folders)
        {
            SignInTests.SignInAndLoadTree(w);
            w.Tick(folders);
            w.PickTarget(targetRow);
            // With null, the box keeps whatever text picking the target left in it.
            if (path != null)
                w.Ui(() => w.C<TextBox>("pathTextBox").Text = path);
            w.Click("convertButton");
        }

        /// <summary>
        /// Both conditions must hold, so a run whose button text is back but whose progress area is
        /// still shown does not count as finished.
        /// </summary>
        internal static bool WaitForReset(WizardHost w, int seconds = 120)
        {
            return w.WaitFor(() => w.C<Button>("convertButton").Text == "Convert" && !w.C<ProgressBar>("progressBar").Visible, seconds);
        }

        [Fact]
        public void ConvertWithNoFolderTickedWarnsAndStartsNothing()
        {
            using (var w = new WizardHost())
            {
                // No folder names are given, so nothing is ticked; the warning must appear and the
                // thread field stay null, which shows the check comes before any thread is made.
                Convert(w, 2, NewTarget("none"));
                Assert.True(w.WaitForDialog(ResourceKeys.GetString(44255)));
                Assert.Null(w.Get<Thread>("workerThread"));
                Assert.Equal("Convert", w.Ui(() => w.C<Button>("convertButton").Text));
            }
        }

        [Fact]
        public void ConvertToEmlReachesTheSourceAndBuildsTheFolderLayoutOnAWorkerThread()
        {
            using (var w = new WizardHost())
            {
                string target = NewTarget("eml");
                bool progressShown = false;
                // The handler is hooked before Convert so a bar shown and hidden again during the
                // run is still seen; the |= keeps the flag true once any change made it visible.
                w.Ui(() => w.C<ProgressBar>("progressBar").VisibleChanged += (s, e) => progressShown |= ((Control)s).Visible);
                Convert(w, 2, target, "Inbox", "2024");
                // The run started on its own thread and showed the progress area.
                Assert.True(w.WaitFor(() => w.Get<Thread>("workerThread") != null, 10));
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, w.Get<Thread>("workerThread").ManagedThreadId);
                // Waits for the dialog naming the target path; the joined dialog list becomes the
                // failure message.
                Assert.True(w.WaitForDialog(target), string.Join("|", w.Dialogs));
                Assert.True(WaitForReset(w));
                Assert.True(progressShown);
                Assert.DoesNotContain(ResourceKeys.GetString(33991), w.Dialogs);
                // Ticking Inbox and 2024 writes each ticked folder and the Projects parent holding
                // 2024, each with its message count in the name, while the unticked Sent gets no
                // directory.
                Assert.True(Directory.Exists(Path.Combine(target, "Inbox (4)")));
                Assert.True(Directory.Exists(Path.Combine(target, "Projects (1)", "2024 (3)")));
                Assert.False(Directory.Exists(Path.Combine(target, "Sent (2)")));
                // outputFolder is joined by plain concatenation, so its value has to end with a
                // separator for this log path to be right.
                string log = File.ReadAllText(w.Get<string>("outputFolder") + "exchange_export_log.csv");
                Assert.Contains(ResourceKeys.GetString(26799) + "alice", log);
            }
        }

        [Fact]
        public void ATickedSubjectFilterWithNoTextWarnsAndStartsNothingUntilASubjectIsTyped()
        {
            using (var w = new WizardHost())
            {
                string target = NewTarget("filter");
                SignInTests.SignInAndLoadTree(w);
                w.Tick("Inbox");
                w.PickTarget(2);
                // Advanced options plus the archive box, with the subject box still empty, is the
                // filter case the run must refuse.
                w.Ui(() =>
                {
                    w.C<TextBox>("pathTextBox").Text = target;
                    w.C<CheckBox>("advancedCheck").Checked = true;
                    w.C<CheckBox>("archiveCheckBox").Checked = true;
                });
                w.Click("convertButton");
                Assert.True(w.WaitForDialog(ResourceKeys.GetString(44450)));
                Assert.Null(w.Get<Thread>("workerThread"));
                Assert.False(Directory.Exists(target));
                Assert.True(w.Ui(() => w.C<Button>("convertButton").Enabled && w.C<Button>("convertButton").Text == "Convert"
                    && !w.C<ProgressBar>("progressBar").Visible));
                // Typing a subject is the only change before the second press, so the run that now
                // starts shows the empty subject alone blocked the first.
                w.Ui(() => w.C<TextBox>("subjectTextBox").Text = "status");
                w.Click("convertButton");
                Assert.True(w.WaitFor(() => w.Get<Thread>("workerThread") != null, 10));
                Assert.True(w.WaitForDialog(target), string.Join("|", w.Dialogs));
                Assert.True(WaitForReset(w));
                Assert.True(Directory.Exists(Path.Combine(target, "Inbox (4)")));
            }
        }

        [Fact]
        public void TheDateFilterPassesAMessageFromTheStartDayUpToTheEndDay()
        {
            string eml = NewTarget("dated") + ".eml";
            // The message is dated at noon, offset zero, on day 5 of the month the pickers use
            // below.
            File.WriteAllText(eml, "From: a@b.test\r\nSubject: s\r\nDate: Tue, 05 Mar 2024 12:00:00 +0000\r\n\r\nbody\r\n");
            var message = new Chilkat.Email();
            Assert.True(message.LoadEml(eml));
            // MatchesFilter is private, so it is found by reflection with the exact Email
            // parameter type.
            var filter = typeof(QuadeRio.Wizard).GetMethod("MatchesFilter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(Chilkat.Email) }, null);
            using (var w = new WizardHost())
            {
                // The three cases pin both edges: a start of day 5 still passes the message, while
                // an end of day 5, which the DateTime sets to midnight, does not.
                Func<int, int, bool> passes = (startDay, endDay) => w.Ui(() =>
                {
                    w.C<CheckBox>("dateCheckBox").Checked = true;
                    w.C<DateTimePicker>("startDatePicker").Value = new DateTime(2024, 3, startDay);
                    w.C<DateTimePicker>("endDatePicker").Value = new DateTime(2024, 3, endDay);
                    return (bool)filter.Invoke(w.Form, new object[] { message });
                });
                Assert.True(passes(1, 10));
                Assert.True(passes(5, 6));
                Assert.False(passes(1, 5));
            }
        }

        [Theory]
        [InlineData(16, 46391)]
        [InlineData(14, 27761)]
        public void ZipAndTarRunTheEmlStepThenStopAtTheRefusedUnlockLeavingTheFolders(int targetRow, int folderSuffixKey)
        {
            using (var w = new WizardHost())
            {
                string target = NewTarget("archive");
                string logFile = w.Get<string>("outputFolder") + "exchange_export_log.csv";
                // Only the lines this run adds are searched, since the log can already hold lines
                // from earlier runs.
                int logged = File.Exists(logFile) ? File.ReadAllLines(logFile).Length : 0;
                Convert(w, targetRow, target, "Inbox");
                Assert.True(w.WaitFor(() => w.Dialogs.Length > 0 && w.C<Button>("convertButton").Text == "Convert", 120));
                string packed = target + ResourceKeys.GetString(folderSuffixKey);
                Assert.True(Directory.Exists(Path.Combine(packed, "Inbox (4)")), string.Join("|", w.Dialogs));
                // GetFiles lists only files, so the staging folder, whose name also starts with
                // the target's name, is not matched, but an archive file of that name would be.
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(target), Path.GetFileName(target) + "*"));
                // The archive line is logged, though no archive was written.
                Assert.Contains(File.ReadAllLines(logFile).Skip(logged), line => line.StartsWith(ResourceKeys.GetString(18020)));
            }
        }
    }
}
