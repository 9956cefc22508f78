/*
 * The form's status and progress helpers that the sign-in, tree and export threads call, the
 * top-most message box they show, and the small folder and name helpers of the export. Every
 * helper that worker threads call marshals to the UI thread first, as ResetForm does.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.PersonalInfo;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// A message box that always appears on top of other windows. It may be called from
        /// worker threads: it then runs on the thread of the program's first form.
        /// </summary>
        public static class TopMostMessageBox
        {
            public static DialogResult Show(string text, string caption)
            {
                return Show(text, caption, MessageBoxButtons.OK);
            }

            public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
            {
                Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                if (main != null && main.InvokeRequired)
                    return (DialogResult)main.Invoke(new Func<DialogResult>(() => Show(text, caption, buttons)));
                using (Form owner = new Form())
                {
                    owner.TopMost = true;
                    owner.ShowInTaskbar = false;
                    return MessageBox.Show(owner, text, caption, buttons);
                }
            }
        }

        /// <summary>
        /// Shows the sign-in state: 0 connecting, 1 signed in (the folder page opens and the tree
        /// worker starts), -1 failed. When the sign-in ends either way, the inputs that the start click
        /// locked are given back.
        /// </summary>
        void UpdateAuthStatus(int status)
        {
            if (connectionStatusLabel.InvokeRequired)
            {
                Invoke(new Action<int>(UpdateAuthStatus), status);
                return;
            }
            connectionStatusLabel.Visible = true;
            if (status == 0)
            {
                connectionStatusLabel.ForeColor = Color.Black;
                connectionStatusLabel.Text = "Connecting...";
            }
            else if (status == 1)
            {
                connectionStatusLabel.ForeColor = Color.Green;
                connectionStatusLabel.Text = "Connected";
                mainTabs.TabPages[1].Enabled = true;
                mainTabs.SelectedIndex = 1;
                if (!scanWorker.IsBusy)
                    scanWorker.RunWorkerAsync();
            }
            else
            {
                connectionStatusLabel.ForeColor = Color.Red;
                connectionStatusLabel.Text = "Authentication failed";
            }
            if (status != 0)
            {
                firstInputBox.Enabled = true;
                filterTextBox.Enabled = true;
                confirmCheck.Enabled = true;
            }
        }

        /// <summary>
        /// -1: a job starts and the progress area shows; 0 or more: the running count of
        /// messages read.
        /// </summary>
        void UpdateProgressStatus(int count)
        {
            if (progressBar.InvokeRequired)
            {
                Invoke(new Action<int>(UpdateProgressStatus), count);
                return;
            }
            if (count < 0)
            {
                progressBar.Value = 0;
                progressBar.Visible = true;
                outputLabel.Visible = true;
                filterLabel.Visible = true;
                outputLabel.Text = string.Empty;
                filterLabel.Text = string.Empty;
                return;
            }
            progressBar.Value = Math.Min(count, progressBar.Maximum);
            outputLabel.Text = "Messages read: " + count;
        }

        /// <summary>
        /// The number of messages accepted for saving in the current folder.
        /// </summary>
        void UpdateStatusLabel(int count)
        {
            if (filterLabel.InvokeRequired)
            {
                Invoke(new Action<int>(UpdateStatusLabel), count);
                return;
            }
            filterLabel.Text = "Messages saved: " + count;
        }

        /// <summary>
        /// The archive steps: -1 packing a folder has started, -2 the archive was written.
        /// </summary>
        void UpdateProgressMessage(int code)
        {
            if (outputLabel.InvokeRequired)
            {
                Invoke(new Action<int>(UpdateProgressMessage), code);
                return;
            }
            outputLabel.Visible = true;
            outputLabel.Text = code == -1 ? "Packing the archive..." : "Archive written";
        }

        /// <summary>
        /// Gives outputFolder the program's folder, ending in a separator, when the registry gave
        /// none.
        /// </summary>
        void find_script_dir()
        {
            if (string.IsNullOrEmpty(outputFolder))
                outputFolder = AppDomain.CurrentDomain.BaseDirectory;
            if (!outputFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !outputFolder.EndsWith("\\"))
                outputFolder += Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Adds a node for dir under parent, then its subfolders; folders that cannot be read are
        /// passed over.
        /// </summary>
        void AddDirectoryNode(DirectoryInfo dir, TreeNode parent)
        {
            TreeNode node = parent.Nodes.Add(dir.Name, dir.Name, 7, 7);
            node.Tag = dir.FullName;
            try
            {
                foreach (DirectoryInfo subDir in dir.EnumerateDirectories())
                    AddDirectoryNode(subDir, node);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps a Lotus Notes system folder name to the name a mail client uses; "" when the name
        /// is not one of them.
        /// </summary>
        string ReplaceNameLotus(ref string name)
        {
            name = name.Trim();
            switch (name.ToLowerInvariant())
            {
                case "($inbox)":
                    return "Inbox";
                case "($sent)":
                    return "Sent Items";
                case "($drafts)":
                    return "Drafts";
                case "($trash)":
                    return "Deleted Items";
                case "($junkmail)":
                    return "Junk E-mail";
            }
            return string.Empty;
        }
        /// <summary>
        /// Hands the organisation's mailboxes found at sign-in on to the lists that the folder
        /// tree and the export walk.
        /// </summary>
        void HandOnMailboxes()
        {
            pendingFiles.Clear();
            pendingNames.Clear();
            if (contactsToExport == null)
                return;
            foreach (Contact contact in contactsToExport)
            {
                pendingFiles.Add(contact.EmailAddress);
                pendingNames.Add(contact.EmailAddress);
            }
        }

        /// <summary>
        /// Convert user list file: reads the chosen CSV list, one "mailbox,user" line each, into
        /// pendingFiles and pendingNames, then goes on as after a verified sign-in.
        /// </summary>
        void ConvertCSVFile()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(ConvertCSVFile));
                return;
            }
            if (importFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                pendingFiles.Clear();
                pendingNames.Clear();
                foreach (string line in File.ReadAllLines(importFileDialog.FileName))
                {
                    string[] cells = line.Split(',');
                    if (cells[0].Trim().Length == 0)
                        continue;
                    pendingFiles.Add(cells[0].Trim());
                    pendingNames.Add(cells.Length > 1 ? cells[1].Trim() : cells[0].Trim());
                }
            }
            ResetRefreshState();
            UpdateAuthStatus(1);
        }

        /// <summary>
        /// The target's mailbox list: 0 while it loads, 1 to show contactsImported in the
        /// mailbox grid, one row a mailbox, offer each mailbox in the grid's cell menu after its
        /// "Add Folder" item, and give the form back.
        /// </summary>
        void PopulateMailList(int stage)
        {
            if (logGridView.InvokeRequired)
            {
                Invoke(new Action<int>(PopulateMailList), stage);
                return;
            }
            if (stage == 0)
            {
                UpdateProgressStatus(-1);
                outputLabel.Text = "Loading the mailbox list...";
                return;
            }
            logGridView.Rows.Clear();
            while (cellMenu.Items.Count > 1)
                cellMenu.Items.RemoveAt(1);
            foreach (Contact contact in contactsImported)
            {
                logGridView.Rows.Add(contact.EmailAddress, string.Empty, "...");
                cellMenu.Items.Add(contact.EmailAddress, null, OnCellMenuItemClick);
            }
            mainTabs.SelectedIndex = 2;
            ResetForm();
        }
    }
}
