/*
 * Finishes an export run by logging it, resetting the form and showing the result, then builds and
 * reads the mailbox folder tree. BuildFolderPath splits a folder path into segments and, through
 * Invoke on the tree control, either relabels a matching child with RenameTreeNode or adds a new
 * one with AddTreeNode. AddTreeNode leaves the new node in the shared currentTreeNode field, which the caller
 * reads straight after the Invoke returns. LoadImapFolders walks IMAP folders recursively, counts
 * each folder's messages and passes the counted name to BuildFolderPath. CollectCheckedPaths later
 * gathers ticked nodes and their tags into two parallel lists, and the remaining handlers start
 * helper programs by edition flags and guard cancelling or closing while work runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using MailBee.ImapMail;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Pop3;
using Microsoft.Win32;
using NReco.PdfGenerator;
using System.Data.SqlClient;
using ExchangeMigratorWizard;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using System.Security.Cryptography;
using BrightIdeasSoftware;
using DataModelingTemp.Controllers;
using Aspose.Email.Mapi;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// Runs the export through ReadFolderStructure, logs the outcome, resets the form, shows
        /// the result, then opens the HTML report and the target folder if they exist. Any
        /// exception is shown in a message box and the form is reset, so the wizard returns to its
        /// start state on success or failure.
        /// </summary>
        private void ExportMessages()
        {
            try
            {
                ReadFolderStructure(3, null, null, pathTextBox.Text, "", "", null, null, null);
                string msg;
                // isDirectoryScanned picks which of the two Lang completion texts is used, both
                // for the dialog and for the log line below.
                if (isDirectoryScanned)
                    msg = Lang._Exchange_is_Completed.Statement();
                else
                    msg = Lang._Lotus_Notes_Completed.Statement();

                msg = msg + "\n";
                msg = msg + pathTextBox.Text.Trim();
                // Logging failures are swallowed so that a log problem cannot stop the completion
                // message or the report from opening.
                try
                {
                    string line = "Completed : \t" + pathTextBox.Text.Trim();
                    WriteLogLine(line);
                    string[] w;
                    if (isDirectoryScanned)
                        w = new string[] { "Successfully : \t" + Lang._Exchange_is_Completed.Statement() };
                    else
                        w = new string[] { "Successfully : \t" + Lang._Lotus_Notes_Completed.Statement() };
                    WriteLogLine(string.Concat(w));

                }
                catch
                {

                }
                // Read before ResetForm, so the folder opened at the end is the one just exported,
                // whatever the reset does to the text box.
                string strTargetFolder = pathTextBox.Text;

                ResetForm();


                DialogResult result1 = TopMostMessageBox.Show(msg, dialogTitle);
                // The extra notice is shown only when attachments were part of the export.
                if (isIncludeAttachments)
                {
                    msg = Lang._THis_Report_is_not_save.Statement();

                    DialogResult result3 = TopMostMessageBox.Show(msg, dialogTitle);
                }
                // The report has a fixed name inside outputFolder and is opened only when that
                // file is present.
                string reportPath = outputFolder + "\\Log_Report_prosess.html";
                if (File.Exists(reportPath))
                    Process.Start(Lang._Notepad.Statement(), reportPath);
                if (Directory.Exists(strTargetFolder))
                {
                    Process.Start("explorer.exe", strTargetFolder);
                }
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(ex.Message);
                ResetForm();
            }

        }


        /// <summary>
        /// Cuts at the last backslash: "C:\a\b" gives "C:\a" and "C:\" gives "C:"; a path with no
        /// backslash comes back unchanged.
        /// </summary>
        private string TrimLastPathSegment(string fullpath)
        {
            int len = fullpath.LastIndexOf("\\");
            if (len != -1)
                return fullpath.Substring(0, len);
            else
                return fullpath;
        }

        /// <summary>
        /// Starts one helper program, chosen by the first true flag in the order IsReadmeRequested,
        /// isStandardEdition, isTrialEdition, IsHelpEnabled, with the last program as the fallback
        /// when none is set; the started process is not waited on.
        /// </summary>
        private void OpenHelpFile(object sender, EventArgs e)
        {
            if (IsReadmeRequested)
            {
                Process pExitTask = Process.Start("Exitmyproject.exe");
                return;

            }

            if (isStandardEdition)
            {
                Process pExitTask = Process.Start("exit_imaporpstgsuite.exe");
                return;
            }

            if (isTrialEdition)
            {
                Process pExitTask = Process.Start("ExitTask.exe");
                return;
            }
            if (IsHelpEnabled)
            {
                Process pExitTask = Process.Start("exit_imaporpst_exchange_server.exe");
                return;
            }
            Process pExitTask1 = Process.Start("ExitOutlookTask.exe");
        }

        /// <summary>
        /// Uses the same flag order and the same programs as OpenHelpFile.
        /// </summary>
        private void OpenManualFile(object sender, EventArgs e)
        {
            if (IsReadmeRequested)
            {
                Process.Start("Exitmyproject.exe");
                return;
            }

            if (isStandardEdition)
            {
                Process.Start("exit_imaporpstgsuite.exe");
                return;
            }

            if (isTrialEdition)
            {
                Process.Start("ExitTask.exe");
                return;
            }
            if (IsHelpEnabled)
            {
                Process pExitTask = Process.Start("exit_imaporpst_exchange_server.exe");
                return;
            }
            Process pExitTask1 = Process.Start("ExitOutlookTask.exe");
        }

        /// <summary>
        /// Same flag order as OpenHelpFile, but the trial-edition branch and the fallback start
        /// their support programs instead.
        /// </summary>
        private void OpenSupportFile(object sender, EventArgs e)
        {
            if (IsReadmeRequested)
            {
                Process pExitTask = Process.Start("Exitmyproject.exe");
                return;
            }

            if (isStandardEdition)
            {
                Process pExitTask = Process.Start("exit_imaporpstgsuite.exe");
                return;
            }

            if (isTrialEdition)
            {
                Process.Start("SupportTask.exe");
                return;
            }
            if (IsHelpEnabled)
            {
                Process pExitTask = Process.Start("exit_imaporpst_exchange_server.exe");
                return;
            }
            Process pExitTask1 = Process.Start("SupportOutlookTask.exe");
        }

        /// <summary>
        /// Runs the cleanup program with registryPath as its argument only when it exists in the
        /// working directory, blocks until it exits, then reloads the edition and reinitialises the
        /// form so the new state is shown; start or wait failures are ignored.
        /// </summary>
        private void RunViewerAndCleanup(object sender, EventArgs e)
        {
            try
            {
                if (File.Exists("deletereportlotusnotes.exe"))
                {
                    Process p = Process.Start("deletereportlotusnotes.exe", registryPath);
                    p.WaitForExit();
                    LoadEdition();
                    InitializeForm();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks the tree depth first, parent before children, and visits children even under
        /// unchecked parents. Each checked node adds its path with the machine-name prefix removed,
        /// and its tag goes into TargetChecked in the same order, so index i in both lists is the
        /// same node. Example: checked node "PC1\Inbox\Work" tagged "Inbox/Work" adds "Inbox\Work"
        /// and "Inbox/Work".
        /// </summary>
        private List<string> CollectCheckedPaths(TreeNodeCollection tnc, ref List<string> TargetChecked)
        {
            List<string> lst = new List<string>();
            if (tnc != null)
            {
                foreach (TreeNode tn in tnc)
                {
                    if (tn.Checked)
                    {
                        string parent = Environment.MachineName + "\\";
                        // The machine-name root itself yields an empty path.
                        if (tn.FullPath != Environment.MachineName)
                        {
                            string Source = tn.FullPath.Replace(parent, "");
                            lst.Add(Source);
                        }
                        else
                            lst.Add("");
                        // A node with no Tag makes ToString throw, and the catch adds an empty
                        // string so both lists keep equal length.
                        try
                        {
                            TargetChecked.Add(tn.Tag.ToString());
                        }
                        catch
                        {
                            TargetChecked.Add("");
                        }
                    }

                    lst.AddRange(CollectCheckedPaths(tn.Nodes, ref TargetChecked));

                }
            }
            return lst;
        }

        /// <summary>
        /// Moves to the second tab and sets the buttons for that step: browse off, back on,
        /// category list hidden.
        /// </summary>
        private void SwitchToExportTab(object sender, EventArgs e)
        {
            mainTabs.SelectedIndex = 1;
            categoryList.Visible = false;
            browseButton.Enabled = false;
            backButton.Enabled = true;
        }

        /// <summary>
        /// The attachment is found by the selected item's position, so attachmentList must list
        /// items in the same order as the attachments collection. For "report.pdf" the filter
        /// becomes ".pdf|*.pdf", with the label taken from FileName and the pattern from
        /// DisplayName.
        /// </summary>
        private void SaveSelectedAttachment(object sender, EventArgs e)
        {
            if (attachmentList.SelectedItems.Count > 0)
            {
                MapiAttachment attachment = attachments[attachmentList.Items.IndexOf(attachmentList.SelectedItems[0])];
                saveAttachmentDialog.Filter = Path.GetExtension(attachment.FileName) + "|*" + Path.GetExtension(attachment.DisplayName);
                saveAttachmentDialog.FileName = Path.GetFileName(attachment.FileName);
                if (saveAttachmentDialog.ShowDialog() == DialogResult.OK)
                    attachment.Save(saveAttachmentDialog.FileName);
            }
            else
            {
                DialogResult result = MessageBox.Show(Lang._Select_1_attachment_to_display.Statement());
            }
        }


        /// <summary>
        /// Expanding a node expands its whole subtree and copies the node's check state onto its
        /// direct children only; a node without children is left alone.
        /// </summary>
        private void FolderTreeAfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ExpandAll();
            if (e.Node.Nodes.Count > 0)
            {
                if (e.Node.Checked)
                {
                    CheckChildNodes(e.Node);
                }
                else
                {
                    UncheckChildNodes(e.Node);
                }
            }
        }

        /// <summary>
        /// Both helpers copy the parent's current Checked value to every direct child, so the
        /// result depends on the parent's state, not on which helper is called.
        /// </summary>
        private void CheckChildNodes(TreeNode tnc)
        {
            foreach (TreeNode node in tnc.Nodes)
            {
                node.Checked = tnc.Checked;
            }
        }
        private void UncheckChildNodes(TreeNode tnc)
        {
            foreach (TreeNode node in tnc.Nodes)
            {
                node.Checked = tnc.Checked;
            }
            return;
        }

        /// <summary>
        /// Asks only while exportWorker exists and is busy; the answer goes into cancelRequested,
        /// which LoadImapFolders checks before each folder. When idle nothing is asked and the flag
        /// is untouched.
        /// </summary>
        private void ConfirmCancelScan(object sender, EventArgs e)
        {
            bool busy = false;
            if (exportWorker != null)
            {
                if (exportWorker.IsBusy)
                    busy = true;
            }

            if (busy)
            {
                string msg = "Do you want to stop the current task?";
                DialogResult dlg = MessageBox.Show(msg, dialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dlg == DialogResult.Yes)
                    cancelRequested = true;
                else
                    cancelRequested = false;
            }
        }

        /// <summary>
        /// While workerThread is alive it runs on during the warning, and closing is cancelled. Otherwise, or when inspecting the thread throws, the user confirms: Yes
        /// ends every running process whose lowercase name contains the given text and lets the
        /// close continue; No cancels it.
        /// </summary>
        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                bool completed = false;
                if (workerThread != null)
                {
                    try
                    {
                        if (workerThread.IsAlive)
                        {
                            completed = true;
                            var ddd = MessageBox.Show(Lang._You_can_not_close.Statement(), dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                        }
                    }
                    catch
                    {
                        completed = false;
                    }
                }
                
                if (!completed)
                {
                    DialogResult dlg1 = MessageBox.Show(Lang._The_Wizard_has_not_been_completed.Statement(), dialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    
                    if (dlg1 == DialogResult.Yes)
                    {
                        foreach (Process p in Process.GetProcesses())
                        {
                            string s1 = p.ProcessName.ToLower();
                            if (s1.Contains("zs1"))
                                try { p.Kill(); } catch { }
                        }
                    }
                    else
                        e.Cancel = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Invoked on the UI thread from BuildFolderPath to give an existing node a new label, such
        /// as one with an updated message count, and its folder tag; errors are ignored.
        /// </summary>
        public  void RenameTreeNode(TreeNode treeNodes, string strNodeText, string strFullPath)
        {
            try
            {
                treeNodes.Text = strNodeText;
                treeNodes.Tag = strFullPath;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Invoked on the UI thread from BuildFolderPath. The first node ever added becomes the
        /// root and is selected, whatever treeNodes is; later nodes go under treeNodes. Either way
        /// the new node is left in currentTreeNode for the caller, so additions must not overlap.
        /// </summary>
        public  void AddTreeNode(TreeNode treeNodes, string strSource, int iImage,int yImage)
        {
            actionLabel.Text = strSource + " : Is Searching...";
            if (folderTree.Nodes.Count == 0)
            {
                currentTreeNode = folderTree.Nodes.Add(strSource, strSource, iImage,yImage);
                folderTree.SelectedNode = folderTree.Nodes[0];
                folderTree.Focus();
            }
            else
            {
                currentTreeNode = treeNodes.Nodes.Add(strSource, strSource, iImage,yImage);
                // In these three modes a ticked confirmCheck keeps only the root expanded;
                // otherwise the full tree is expanded after every addition.
                if (modeIndex == 5 || modeIndex == 41 || modeIndex == 75)
                {
                    if (confirmCheck.Checked)
                        folderTree.Nodes[0].Expand();
                    else
                        folderTree.ExpandAll();
                }
                else
                    folderTree.ExpandAll();
            }
        }

        /// <summary>
        /// Takes the path up to the first separator (backslash in mode 40, forward slash
        /// otherwise), finds or creates the matching child under newTreeNode, then recurses on the
        /// rest one level deeper. Only a node created for the final segment receives
        /// sFolderTagToCompare as its Tag. level is passed by reference, so the caller sees the
        /// depth reached. Any exception ends the walk silently.
        /// </summary>
        private void BuildFolderPath(string node_path, ref TreeNode newTreeNode, ref int level, string sFolderTagToCompare)
        {
            try 
            {

                string parent_node = string.Empty;
                bool Checking = true;


                while (Checking)
                {
                    int index = -1;
                    if (modeIndex == 40)
                        index = node_path.IndexOf('\\', 0);
                    else
                        index = node_path.IndexOf('/', 0);
                    if (index != -1)
                    {
                        Checking = true;
                        parent_node = node_path.Substring(0, index);
                    }
                    else
                    {
                        Checking = false;
                        parent_node = node_path;
                    }

                    // A segment that is only a slash or a backslash ends the walk without adding
                    // anything.
                    if (parent_node == "\\" || parent_node == "/")
                        return;

                    string mynode = parent_node;
                    // The image index comes from case-insensitive keywords in the segment, and the
                    // first branch that matches wins, so "Junk Archived" gets the junk index
                    // rather than the archive one. Segments matching no keyword keep this default.
                    int img = 6;
                    if ((mynode.ToLower().Trim().Contains("árchived") || (mynode.ToLower().Trim().Contains("archived") || (mynode.ToLower().Trim().Contains("trustworth") || mynode.ToLower().Trim().Contains("backup"))))
                        && !mynode.ToLower().Trim().Contains("junk"))
                    {
                        img = 3;
                    }
                    else if (mynode.ToLower().Trim().Contains("outbox") && !mynode.ToLower().Trim().Contains("junk"))
                    {
                        img = 2;
                    }
                    else if (mynode.ToLower().Trim().Contains("spam") || mynode.ToLower().Trim().Contains("junk"))
                    {
                        img = 4;
                    }
                    else if (mynode.ToLower().Trim().Contains("documents"))
                    {
                        img = 5;
                    }
                    else if (mynode.ToLower().Trim().Contains("calendar"))
                    {
                        img = 8;
                    }
                    else if (mynode.ToLower().Trim().Contains("contact") || mynode.ToLower().Trim().Contains("people"))
                    {
                        img = 17;
                    }
                    else if (mynode.ToLower().Trim().Contains("sent"))
                    {
                        img = 13;
                    }
                    else if (mynode.ToLower().Trim().Contains("trạng thái"))
                    {
                        img = 18;
                    }

                    TreeNode treeNode = null;
                    // At the top level a segment containing the Inbox text followed by lastMessage
                    // is not added; its children attach directly to newTreeNode.
                    string _inbox = Lang.Inbox.Statement() + lastMessage;
                    if (level == 0 && mynode.ToLower().Trim().Contains(_inbox.ToLower()))
                    {
                        treeNode = newTreeNode;
                    }
                    else
                    {
                        bool Exist_Node = false;
                        int i = -1;

                        // Children are compared with any trailing "(count)" and spaces removed
                        // from both names, case-insensitively, and a child matches only when the
                        // names are equal, so "Notes Old" is not taken for "Notes". Example: child
                        // "Inbox(3)" and segment "Inbox(5)" both reduce to "Inbox", so they match
                        // and the child is relabelled "Inbox(5)".
                        // For a name without "(", LastIndexOf returns -1, Substring throws, and
                        // the catch keeps the whole name.
                        for (i = 0; i < newTreeNode.Nodes.Count; i++)
                        {
                            string childnode = newTreeNode.Nodes[i].Text;
                            try
                            {
                                childnode = childnode.Substring(0, childnode.LastIndexOf("("));
                            }
                            catch
                            {
                            }

                            string mynode1 = mynode;
                            try
                            {
                                mynode1 = mynode1.Substring(0, mynode1.LastIndexOf("("));
                            }
                            catch
                            {
                            }

                            if (string.Equals(childnode.Trim(), mynode1.Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                if (childnode != mynode)
                                {
                                    try
                                    {
                                        folderTree.Invoke(new RenameTreeNodeDelegate(RenameTreeNode), newTreeNode.Nodes[i], mynode, sFolderTagToCompare);
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                                Exist_Node = true;
                                break;
                            }
                        }

                        // With no match, AddTreeNode runs on the UI thread and the new node is read back
                        // from currentTreeNode. On a match the break leaves i at that child, and
                        // the else branch reuses it.
                        if (!Exist_Node)
                        {
                            folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), newTreeNode, mynode, img, img);
                            treeNode = currentTreeNode;
                            if (!Checking)
                                treeNode.Tag = sFolderTagToCompare;
                        }
                        else
                            treeNode = newTreeNode.Nodes[i];
                    }

                    // While path remains, the consumed segment and its separator are removed and
                    // the recursion handles the rest, hence the break. A trailing separator leaves
                    // an empty path, which ends the loop.
                    if (Checking)
                    {
                        node_path = node_path.Remove(0, index + 1);
                        if (node_path.Length > 0)
                        {
                            level = level + 1;
                            BuildFolderPath(node_path, ref treeNode, ref level, sFolderTagToCompare);
                            break;
                        }
                        else
                            Checking = false;

                    }
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Works only in connection mode 1: downloads the folder list under MailboxURL with the
        /// MailBee Imap client, selects each folder to read its message count, adds it to the tree
        /// and recurses with the folder's name as the new parent. ewsClient is passed on unchanged,
        /// and myfolders is passed as null. cancelRequested stops the current level before the next
        /// folder, and each recursion level checks it again.
        /// </summary>
        private void LoadImapFolders(string MailboxURL, TreeNode newTreeNode, IEWSClient ewsClient,
            ExchangeFolderInfoCollection myfolders, MailBee.ImapMail.Imap ImapClient)
        { 
            try 
            {
                if (connectionMode == 1)
                {
                    
                        FolderCollection f = ImapClient.DownloadFolders(false, MailboxURL, "");
                        foreach (Folder ExchangeFolder in f)
                        {
                            try
                            {
                                if (cancelRequested)
                                    break;
                                // level starts at 0 for every folder, so BuildFolderPath applies
                                // its top-level Inbox rule to each one.
                                int subFolders = 0;
                                int totalItems = 0;

                                // A failed select leaves the count at 0 instead of skipping the
                                // folder.
                                try
                                {
                                    if (ImapClient.SelectFolder(ExchangeFolder.Name))
                                        totalItems = ImapClient.MessageCount;
                                }
                                catch
                                {
                                }
                                // A folder "Work" with 12 messages gives "Work(12)\", used both as
                                // the path and as the tag.
                                string folderPath = ExchangeFolder.Name + "(" + totalItems + ")" + "\\";
                                BuildFolderPath(folderPath, ref newTreeNode, ref subFolders, folderPath);

                                LoadImapFolders(ExchangeFolder.Name, newTreeNode, ewsClient, null, ImapClient);

                            }
                            catch
                            {
                            }

                        }
                

                    }

            }
            catch
            {
            
            }
        }  
    }

}
