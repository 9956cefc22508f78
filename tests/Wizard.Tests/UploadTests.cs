/*
 * Runs the wizard's upload to an IMAP target end to end and checks the result on a local mail
 * server, read directly with MailKit. Each test calls Upload, which clears the target account,
 * signs in to the source, ticks the Inbox and 2024 folders, picks a target row and fills in the
 * account form. It then clicks convert and waits for a completion or failure dialog. TargetFolders
 * and ClearTarget each open a separate connection through Connect, so the check sees the server's
 * state after the wizard's own session. The row passed to PickTarget chooses the upload path, and
 * each path is expected to leave a different folder layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MailKit;
using MailKit.Net.Imap;
using Xunit;

namespace Wizard.Tests
{
    public class UploadTests
    {
        /// <summary>The target account's folders on the local mail server, read with MailKit.</summary>
        internal static List<string> TargetFolders()
        {
            using (var client = Connect())
            {
                // Lists every folder under the account's first personal namespace by full path, so
                // nested folders appear as paths like "26766/alice".
                var names = client.GetFolders(client.PersonalNamespaces[0]).Select(f => f.FullName).ToList();
                // Passing true logs out cleanly before the client is disposed.
                client.Disconnect(true);
                return names;
            }
        }

        /// <summary>Empties the target account: every folder but the Inbox and the special ones goes.</summary>
        internal static void ClearTarget()
        {
            using (var client = Connect())
            {
                var keep = new[] { "INBOX", "Drafts", "Sent", "Trash", "Junk" };
                // Folders with longer full names, such as subfolders, are deleted first, so each
                // parent goes only after the folders beneath it.
                foreach (var folder in client.GetFolders(client.PersonalNamespaces[0]).OrderByDescending(f => f.FullName.Length))
                    if (!keep.Contains(folder.FullName))
                        folder.Delete();
                client.Disconnect(true);
            }
        }

        static ImapClient Connect()
        {
            var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true, CheckCertificateRevocation = false };
            client.Connect("127.0.0.1", 993, true);
            client.Authenticate("bob", "bob123");
            return client;
        }

        /// <summary>Signs in to the source, ticks Inbox and 2024, picks the upload target and fills in bob's account.</summary>
        static void Upload(WizardHost w, int targetRow, string password = "bob123", bool append = false, bool noNewFolder = false, bool listMailboxes = false, string mailServer = "127.0.0.1")
        {
            // The wizard reads this variable during the run. Passing null removes it, which the
            // Exchange test relies on.
            Environment.SetEnvironmentVariable("MAIL_SERVER", mailServer);
            // Clearing first keeps folders left by an earlier test from satisfying this test's
            // assertions.
            ClearTarget();
            SignInTests.SignInAndLoadTree(w);
            w.Tick("Inbox", "2024");
            w.PickTarget(targetRow);
            w.Ui(() =>
            {
                // The parameters are written into the form's controls under their own names; for
                // example, the port goes into commentTextBox and the no-new-folder flag into
                // deleteCheckBox.
                w.C<TextBox>("emailBox").Text = "bob";
                w.C<TextBox>("passwordBox").Text = password;
                w.C<TextBox>("accountBox").Text = "127.0.0.1";
                w.C<TextBox>("commentTextBox").Text = "993";
                w.C<CheckBox>("appendCheckBox").Checked = append;
                w.C<CheckBox>("deleteCheckBox").Checked = noNewFolder;
                w.C<CheckBox>("dateStampCheckBox").Checked = listMailboxes;
            });
            w.Click("convertButton");
        }

        static void AssertCompleted(WizardHost w, int completionKey)
        {
            // Waits up to 90 seconds for a dialog containing the completion text. On failure, the
            // message lists every recorded dialog joined with "|".
            Assert.True(w.WaitForDialog(Ui.Resources.ResourceKeys.GetString(completionKey), 90), string.Join("|", w.Dialogs));
            Assert.True(ExportTests.WaitForReset(w));
        }

        [Fact]
        public void ImapUploadThroughChilkatCreatesTheBaseFolderAndTheTickedFolders()
        {
            using (var w = new WizardHost())
            {
                Upload(w, 28, append: true);
                AssertCompleted(w, 18238);
                var folders = TargetFolders();
                Assert.Contains("26766", folders);
                // Tick matched labels that start with "Inbox (", so the uploaded folder keeps the
                // count suffix shown in the source tree.
                Assert.Contains(folders, f => f.StartsWith("26766") && f.EndsWith("Inbox (4)"));
                Assert.Contains(folders, f => f.StartsWith("26766") && f.EndsWith("2024 (3)"));
                // Sent was not ticked, so no folder for it may be uploaded.
                Assert.DoesNotContain(folders, f => f.Contains("Sent (2)"));
            }
        }

        [Fact]
        public void ImapUploadWithNoNewFolderRemovesTheBaseFolderTheCheckMade()
        {
            using (var w = new WizardHost())
            {
                Upload(w, 28, append: true, noNewFolder: true);
                AssertCompleted(w, 18238);
                var folders = TargetFolders();
                // With the no-new-folder box checked, the base folder is gone, yet the ticked
                // folders still arrive.
                Assert.DoesNotContain("26766", folders);
                Assert.Contains(folders, f => f.EndsWith("Inbox (4)"));
            }
        }

        [Fact]
        public void Office365UploadCreatesTheSourceAccountsFolderAndTheTickedFoldersBelowIt()
        {
            using (var w = new WizardHost())
            {
                Upload(w, 18);
                AssertCompleted(w, 18238);
                var folders = TargetFolders();
                Assert.Contains("26766/alice", folders);
                Assert.Contains(folders, f => f.StartsWith("26766/alice") && f.EndsWith("Inbox (4)"));
                Assert.Contains(folders, f => f.StartsWith("26766/alice") && f.EndsWith("2024 (3)"));
            }
        }

        [Fact]
        public void ExchangeUploadCreatesTheSourceAccountsFolderOnTheNamedServer()
        {
            using (var w = new WizardHost())
            {
                // No MAIL_SERVER: the server typed in the account box is the one reached.
                Upload(w, 22, mailServer: null);
                AssertCompleted(w, 18238);
                var folders = TargetFolders();
                Assert.Contains(folders, f => f.StartsWith("26766") && f.EndsWith("Inbox (4)"));
            }
        }

        [Fact]
        public void AWrongTargetPasswordShowsTheFailureMessageAndCreatesNothing()
        {
            using (var w = new WizardHost())
            {
                Upload(w, 18, password: "wrong");
                // A failed sign-in to the target shows this literal text rather than a resource
                // string.
                Assert.True(w.WaitForDialog("Please check credentials & try again !", 90), string.Join("|", w.Dialogs));
                Assert.True(ExportTests.WaitForReset(w));
                // Nothing under the base folder may exist once the credentials are rejected.
                Assert.DoesNotContain(TargetFolders(), f => f.StartsWith("26766"));
            }
        }

        [Fact]
        public void ListingTheTargetsMailboxesFillsTheGridAndTheCellMenuWritesAChoiceIntoARow()
        {
            using (var w = new WizardHost())
            {
                Upload(w, 21, listMailboxes: true);
                // The grid being filled and the button text back to "Convert" together mark the
                // listing run as finished.
                Assert.True(w.WaitFor(() => w.C<DataGridView>("logGridView").Rows.Count > 0 && w.C<Button>("convertButton").Text == "Convert", 90));
                Assert.Equal("bob", w.Ui(() => (string)w.C<DataGridView>("logGridView").Rows[0].Cells[0].Value));
                Assert.Equal(2, w.Ui(() => w.C<TabControl>("mainTabs").SelectedIndex));
                w.Ui(() =>
                {
                    var grid = w.C<DataGridView>("logGridView");
                    // OnCellContentClick is protected, so it is invoked by reflection to simulate
                    // a click on column 2 of row 0, which opens cellMenu.
                    typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new DataGridViewCellEventArgs(2, 0) });
                    var menu = w.C<ContextMenuStrip>("cellMenu");
                    // Picks the menu entry named after the account; the assertion below expects
                    // that text in column 1 of the same row.
                    menu.Items.Cast<ToolStripItem>().First(i => i.Text == "bob").PerformClick();
                    menu.Close();
                });
                Assert.Equal("bob", w.Ui(() => (string)w.C<DataGridView>("logGridView").Rows[0].Cells[1].Value));
                // Listing mailboxes only fills the grid and must create no folders on the target.
                Assert.DoesNotContain(TargetFolders(), f => f.StartsWith("26766"));
            }
        }
    }
}
