/*
 * Signs in to the local mail server through the form's first page and checks the folder tree it
 * loads. It also covers the failures that give the inputs back, a reset that lets another account
 * sign in, and the all-mailboxes mode. SignIn only fills the fields and presses the button, and
 * SignInAndLoadTree adds the wait for the tree; the export tests build on both. Labels flattens
 * the tree into indented text, so nodes and their nesting can be compared as plain strings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace Wizard.Tests
{
    public class SignInTests
    {
        /// <summary>Types the server, user and password on the first page and presses the login button.</summary>
        internal static void SignIn(WizardHost w, string user, string password, bool allMailboxes = false)
        {
            // optionalTextBox takes the server address, firstInputBox the user and filterTextBox
            // the password, and confirmCheck selects all mailboxes.
            w.Ui(() =>
            {
                w.C<TextBox>("optionalTextBox").Text = "127.0.0.1";
                w.C<TextBox>("firstInputBox").Text = user;
                w.C<TextBox>("filterTextBox").Text = password;
                w.C<CheckBox>("confirmCheck").Checked = allMailboxes;
            });
            w.Click("startButton");
        }

        /// <summary>Signs in (as alice unless told) and waits until the tree worker has filled the folder tree.</summary>
        internal static void SignInAndLoadTree(WizardHost w, string user = "alice", string password = "alice123")
        {
            SignIn(w, user, password);
            // All three must hold: the second tab selected, at least one node, and scanWorker
            // idle, so a tree still being filled does not count as loaded.
            Assert.True(w.WaitFor(() => w.C<TabControl>("mainTabs").SelectedIndex == 1 && w.C<TreeView>("folderTree").Nodes.Count > 0
                && !w.C<System.ComponentModel.BackgroundWorker>("scanWorker").IsBusy), "the folder tree did not load");
        }

        /// <summary>
        /// Depth-first, each node before its children, two more spaces per level; a folder under
        /// the top node reads as two spaces plus its label, and its child gets four.
        /// </summary>
        internal static List<string> Labels(TreeNodeCollection nodes, string indent = "")
        {
            var list = new List<string>();
            foreach (TreeNode n in nodes)
            {
                list.Add(indent + n.Text);
                list.AddRange(Labels(n.Nodes, indent + "  "));
            }
            return list;
        }

        [Fact]
        public void SigningInOpensTheFolderPageAndFillsTheTreeWithFoldersAndCounts()
        {
            using (var w = new WizardHost())
            {
                Assert.False(w.Ui(() => w.C<TabControl>("mainTabs").TabPages[1].Enabled));
                SignInAndLoadTree(w);
                Assert.Equal("Connected", w.Ui(() => w.C<Label>("connectionStatusLabel").Text));
                Assert.True(w.Ui(() => w.C<TabControl>("mainTabs").TabPages[1].Enabled));
                var labels = w.Ui(() => Labels(w.C<TreeView>("folderTree").Nodes));
                Assert.Contains("  Inbox (4)", labels);
                Assert.Contains("  Sent (2)", labels);
                // Since Labels lists a node just before its children, the next entry must be its
                // child, 2024, indented by four spaces.
                int projects = labels.IndexOf("  Projects (1)");
                Assert.True(projects >= 0, string.Join("|", labels));
                Assert.Equal("    2024 (3)", labels[projects + 1]);
                Assert.Empty(w.Dialogs);
            }
        }

        [Fact]
        public void AFolderWhoseNameExtendsAnothersKeepsItsOwnNode()
        {
            // The two folders are made over IMAPS directly, outside the wizard, with the admin
            // account.
            using (var client = new MailKit.Net.Imap.ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true, CheckCertificateRevocation = false })
            {
                client.Connect("127.0.0.1", 993, true);
                client.Authenticate("admin", "admin123");
                // The server lists the folder made last first, so "Notes Old" comes before "Notes".
                var root = client.GetFolder(client.PersonalNamespaces[0]);
                root.Create("Notes", true);
                root.Create("Notes Old", true);
                // The finally deletes both folders so later trees of this account don't show them.
                try
                {
                    using (var w = new WizardHost())
                    {
                        SignInAndLoadTree(w, "admin", "admin123");
                        var labels = w.Ui(() => Labels(w.C<TreeView>("folderTree").Nodes));
                        // Both nodes must exist: a folder whose name starts with another's name
                        // must not be folded into that folder's node.
                        Assert.Contains("  Notes Old (0)", labels);
                        Assert.Contains("  Notes (0)", labels);
                    }
                }
                finally
                {
                    client.GetFolder("Notes Old").Delete();
                    client.GetFolder("Notes").Delete();
                }
            }
        }

        [Fact]
        public void AWrongPasswordShowsTheFailureAndGivesTheInputsBack()
        {
            using (var w = new WizardHost())
            {
                SignIn(w, "alice", "wrong");
                Assert.True(w.WaitForDialog("Authentication failed."));
                // Polled rather than read once, since the button can be re-enabled after the
                // dialog appears.
                Assert.True(w.WaitFor(() => w.C<Button>("startButton").Enabled));
                Assert.True(w.Ui(() => w.C<TextBox>("firstInputBox").Enabled && w.C<TextBox>("filterTextBox").Enabled));
                Assert.False(w.Ui(() => w.C<TabControl>("mainTabs").TabPages[1].Enabled));
                Assert.Equal(0, w.Ui(() => w.C<TreeView>("folderTree").Nodes.Count));
            }
        }

        [Fact]
        public void AfterASignInAndResetAnotherAccountCanSignIn()
        {
            using (var w = new WizardHost())
            {
                SignInAndLoadTree(w);
                w.Ui(() => w.C<TabControl>("mainTabs").SelectedIndex = 0);
                // Answers Yes to the reset's confirmation so the reset goes ahead.
                WizardHost.Answer = DialogResult.Yes;
                w.Click("resetButton");
                Assert.Equal(0, w.Ui(() => w.C<TreeView>("folderTree").Nodes.Count));
                Assert.True(w.Ui(() => w.C<TextBox>("firstInputBox").Enabled && w.C<TextBox>("filterTextBox").Enabled
                    && w.C<CheckBox>("confirmCheck").Enabled), "the inputs stay locked after the reset");
                SignInAndLoadTree(w, "bob", "bob123");
                var labels = w.Ui(() => Labels(w.C<TreeView>("folderTree").Nodes));
                // bob's own, empty Inbox and not alice's folders; the upload tests may have left folders in bob's account.
                Assert.Contains("  Inbox (0)", labels);
                Assert.DoesNotContain("  Projects (1)", labels);
            }
        }

        [Fact]
        public void AnEmptyUserFieldWarnsAndStartsNothing()
        {
            using (var w = new WizardHost())
            {
                SignIn(w, "", "alice123");
                // Exactly one dialog, the empty-user warning, and the start button stays enabled,
                // showing the sign-in never began.
                Assert.Single(w.Dialogs);
                Assert.Equal(Ui.Resources.ResourceKeys.GetString(40157), w.Dialogs[0]);
                Assert.True(w.Ui(() => w.C<Button>("startButton").Enabled && w.C<TextBox>("firstInputBox").Enabled));
            }
        }

        [Fact]
        public void WithAllMailboxesTickedTheTreeListsEachMailboxTheServerReports()
        {
            using (var w = new WizardHost())
            {
                SignIn(w, "admin", "admin123", allMailboxes: true);
                // Waits only on the tree and scanWorker, not on the selected tab that
                // SignInAndLoadTree also requires.
                Assert.True(w.WaitFor(() => w.C<TreeView>("folderTree").Nodes.Count > 0 && !w.C<System.ComponentModel.BackgroundWorker>("scanWorker").IsBusy));
                var top = w.Ui(() =>
                {
                    var names = new List<string>();
                    // The mailboxes are the children of the first top node; the names are joined
                    // with commas so each account is matched as a substring, whatever follows it
                    // in the label.
                    foreach (TreeNode n in w.C<TreeView>("folderTree").Nodes[0].Nodes)
                        names.Add(n.Text);
                    return names;
                });
                Assert.Contains("admin", string.Join(",", top));
                Assert.Contains("alice", string.Join(",", top));
                Assert.Contains("bob", string.Join(",", top));
            }
        }
    }
}
