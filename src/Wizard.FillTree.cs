/*
 * Fills the wizard's folder tree with the source account's folders and their item counts, picking
 * the data source by modeIndex. Several Exchange modes use Aspose.Email EWS clients, modes 15 and
 * 19 list mailboxes through imapClient, and the rest use an Aspose.Email ImapClient, or
 * FillTreeUsingOtherMethods when connectionMode is 1. Every node is created on the UI thread
 * through folderTree.Invoke with AddTreeNodeDelegate, and the code then reads the new node from the
 * shared currentTreeNode field, so each Invoke must finish before that read. Folder labels are
 * built as "name (count)" and passed to BuildFolderPath and AddFolderNodes, which place them and
 * their subfolders. The cancelRequested flag is polled before each folder, and ResetForm runs at
 * the end of every path except the IMAP connect or login failure, which returns early.
 */
using System;
using System.ComponentModel;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using System.Net.Mail;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using MailBee;
using MailBee.ImapMail;
using MailBee.Mime;
using QuadeRio;


using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using MailBee.Security;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        #region ConvertPST
        #region FillTree_new

        /// <summary>
        /// Most failures are caught where they happen. Listing errors for single folders or item
        /// lists are ignored, an unusable impersonated mailbox shows a message naming its address
        /// and the loop goes on, and a failure to reach the server shows OPENSTOREFAILMSG.
        /// </summary>
        public void FillTree()
        {
            // Modes 41 and 75 connect with the four-argument GetEWSClient overload that also takes
            // ewsDomain. Modes 5, 6 and 74 further down use the three-argument form built from
            // defaultHost.
            if (modeIndex == 41 ||
                modeIndex == 75)
            {

                try
                {
                    // When confirmCheck is ticked, one EWS client walks every address in
                    // pendingFiles and impersonates each one in turn. Otherwise only the mailbox
                    // of the account the client signed in as is read.
                    if (confirmCheck.Checked)
                    {
                        IEWSClient client;
                        // The client is created outside the per-mailbox try. A failure here skips
                        // the whole loop and lands in the outer catch, which shows
                        // OPENSTOREFAILMSG and resets the form.
                        client = EWSClient.GetEWSClient(ewsMailboxUri, firstInputValue, sourcePassword, ewsDomain);
                        // Control.Invoke runs AddTreeNode synchronously on the UI thread, and the next
                        // line reads currentTreeNode to get the node that call left there. The two
                        // lines must stay together and in this order.
                        folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, Environment.MachineName, 24, 24 });
                        TreeNode rootFolder = currentTreeNode;
                        TreeNode mailboxNode;
                        for (int i = 0; i < pendingFiles.Count; i++)
                        {
                            try
                            {
                                // Adds one child node per address under the machine-name root; the
                                // node's label and Tag are both the address itself.
                                folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, pendingFiles[i], 25, 25 });
                                mailboxNode = currentTreeNode;
                                mailboxNode.Tag = pendingFiles[i];
                                // A failed impersonation, like a failed GetMailboxInfo on the
                                // next lines, goes to the catch at the end of the iteration, which
                                // reports the address, and the loop moves on to the next one.
                                client.ImpersonateUser(ItemChoice.SmtpAddress, pendingFiles[i]);
                                ExchangeMailboxInfo mbox;
                                mbox = client.GetMailboxInfo(pendingFiles[i]);

                                // The calendar, contacts and tasks listings go into shared fields,
                                // not into the tree. Each mailbox overwrites them, so after the
                                // loop they hold what the latest successful call returned, and a
                                // failed call leaves the earlier value in place.
                                try
                                {
                                    mailboxNames = client.ListItems(mbox.CalendarUri);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    folderNames = client.ListItems(mbox.ContactsUri);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    selectedFiles = client.ListItems(mbox.TasksUri);
                                }
                                catch
                                {
                                }
                                String root;
                                root = mbox.RootUri;
                                try
                                {
                                    // First pass: the mailbox's own top-level folders, found under
                                    // its RootUri.
                                    ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                    ExchangeFolderInfoCollection topFolders = client.ListSubFolders(rt);

                                    foreach (ExchangeFolderInfo folderInfo in topFolders)
                                    {
                                        try
                                        {

                                            // This break sits inside try but still leaves the
                                            // foreach. The public-folder pass that follows still
                                            // starts, and its own check stops it at its first
                                            // folder.
                                            if (cancelRequested)
                                                break;
                                            int level = 0;
                                            // Label example: DisplayName "Inbox" with TotalCount
                                            // 42 gives "Inbox (42)".
                                            string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                            // mailboxNode is passed by ref, so BuildFolderPath may move
                                            // it, and the next folder in this loop starts from
                                            // whatever node it left there. level starts at 0 again
                                            // for every folder.
                                            BuildFolderPath(label, ref mailboxNode, ref level, folderInfo.Uri);
                                            // The subfolders are fetched here and passed to
                                            // AddFolderNodes with the EWS client, under the node
                                            // now held in currentTreeNode. The name argument is
                                            // empty and the IMAP client argument is null in the
                                            // EWS case.
                                            ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                            AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // Second pass reads the public folders root, "PublicFoldersRoot",
                                // and shows its children under a node labelled "Public Folders".
                                root = "PublicFoldersRoot";
                                try
                                {
                                    ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                    ExchangeFolderInfoCollection publicFolders = client.ListSubFolders(rt);
                                    
                                    // The "Public Folders" node is added only after GetFolderInfo
                                    // and ListSubFolders succeed, so a failure there leaves no
                                    // empty node. It hangs under whatever node mailboxNode refers to
                                    // after the first pass.
                                    folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { mailboxNode, "Public Folders", 6, 6 });
                                    mailboxNode = currentTreeNode;
                                    mailboxNode.Tag = "Public Folders";
                                    
                                    foreach (ExchangeFolderInfo folderInfo in publicFolders)
                                    {
                                        try
                                        {
                                            if (cancelRequested)
                                                break;
                                            int level = 0;
                                            string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                            BuildFolderPath(label, ref mailboxNode, ref level, folderInfo.Uri);
                                            ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                            AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            catch (Exception)
                            {
                                // Per-mailbox failure: the message is CONNERRBEFORELOGIN, then the
                                // address, then CONNERRBEFORELOGIN2. After it, the for loop
                                // continues with the next entry.
                                MessageBoxButtons buttons;

                                buttons = MessageBoxButtons.OK;
                                string message;

                                message = Strings.CONNERRBEFORELOGIN + pendingFiles[i] + Strings.CONNERRBEFORELOGIN2;
                                DialogResult result = MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);

                            }
                        }
                        // Runs once after all addresses, whether or not any of them could be read.
                        ResetForm();
                        // Exceptions from Dispose are swallowed, so closing a broken connection
                        // does not reach the outer catch and its OPENSTOREFAILMSG box.
                        try
                        {
                            client.Dispose();
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        // Single-mailbox path: GetMailboxInfo without an address reads the account
                        // the client signed in as. Both calls sit outside the inner try, so their
                        // failures go to the outer catch.
                        IEWSClient OlClient;
                        OlClient = EWSClient.GetEWSClient(ewsMailboxUri, firstInputValue, sourcePassword, ewsDomain);
                        ExchangeMailboxInfo mbox;
                        mbox = OlClient.GetMailboxInfo();

                        try
                        {
                            // The root node's label and Tag are GlobalData.Inbox; no machine-name
                            // node is added on this path.
                            folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, GlobalData.Inbox, 0, 0 });
                            TreeNode rootFolder = currentTreeNode;
                            rootFolder.Tag = GlobalData.Inbox;
                            try
                            {
                                mailboxNames = OlClient.ListItems(mbox.CalendarUri);
                            }
                            catch
                            {
                            }
                            try
                            {
                                folderNames = OlClient.ListItems(mbox.ContactsUri);
                            }
                            catch
                            {
                            }
                            try
                            {
                                selectedFiles = OlClient.ListItems(mbox.TasksUri);
                            }
                            catch
                            {
                            }
                            String root;
                            root = mbox.RootUri;
                            try
                            {
                                // The same two-pass walk as the multi-mailbox path, except that
                                // folders attach under rootFolder, which BuildFolderPath may
                                // advance through its ref parameter.
                                ExchangeFolderInfo rt = OlClient.GetFolderInfo(root);
                                ExchangeFolderInfoCollection topFolders = OlClient.ListSubFolders(rt);

                                foreach (ExchangeFolderInfo folderInfo in topFolders)
                                {
                                    try
                                    {
                                        if (cancelRequested)
                                            break;
                                        int level = 0;
                                        string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                        BuildFolderPath(label, ref rootFolder, ref level, folderInfo.Uri);
                                        ExchangeFolderInfoCollection subFolders = OlClient.ListSubFolders(folderInfo);
                                        AddFolderNodes(String.Empty, currentTreeNode, null, OlClient, subFolders);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                            root = "PublicFoldersRoot";
                            try
                            {
                                ExchangeFolderInfo rt = OlClient.GetFolderInfo(root);
                                ExchangeFolderInfoCollection publicFolders = OlClient.ListSubFolders(rt);

                                // rootFolder is reassigned to the new "Public Folders" node, so
                                // every folder in this pass is built beneath it and not beside it.
                                folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, "Public Folders", 6, 6 });
                                rootFolder = currentTreeNode;
                                rootFolder.Tag = "Public Folders";

                                foreach (ExchangeFolderInfo folderInfo in publicFolders)
                                {
                                    try
                                    {
                                        if (cancelRequested)
                                            break;
                                        int level = 0;
                                        string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                        BuildFolderPath(label, ref rootFolder, ref level, folderInfo.Uri);
                                        ExchangeFolderInfoCollection subFolders = OlClient.ListSubFolders(folderInfo);
                                        AddFolderNodes(String.Empty, currentTreeNode, null, OlClient, subFolders);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                            // Covers the success path. The catch below shows OPENSTOREFAILMSG and
                            // calls ResetForm itself, so both outcomes reset the form.
                            ResetForm();
                        }
                        catch
                        {
                            MessageBoxButtons buttons;
                            buttons = MessageBoxButtons.OK;
                            // Reached when a step outside the per-folder tries throws, for example
                            // adding the root node through Invoke.
                            DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            ResetForm();
                        }
                        try
                        {
                            OlClient.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                    MessageBoxButtons buttons;
                    buttons = MessageBoxButtons.OK;
                    DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                }
            }
            else if ((modeIndex == 5) ||
                    (modeIndex == 6) ||
                    (modeIndex == 74))
            {
                // Modes 5, 6 and 74 share one outer try. A failure creating the client or reading
                // mailbox info in any of their sub-branches shows OPENSTOREFAILMSG at the end of
                // this branch.
                try
                {
                    // Mode 5 has its own ticked/unticked split; modes 6 and 74 always take the
                    // single-mailbox listing further down.
                    if (modeIndex == 5)
                    {
                        if (confirmCheck.Checked)
                        {
                            IEWSClient client;
                            // The same impersonation walk as the modes 41 and 75 path, but the
                            // client comes from defaultHost, firstInputValue and sourcePassword,
                            // without ewsDomain.
                            client = EWSClient.GetEWSClient(defaultHost, firstInputValue, sourcePassword);
                            folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, Environment.MachineName, 24, 24 });
                            TreeNode rootFolder = currentTreeNode;
                            TreeNode mailboxNode;
                            for (int i = 0; i < pendingFiles.Count; i++)
                            {
                                try
                                {
                                    // The per-address node is created before any server call for
                                    // that address, so it stays in the tree even when the address
                                    // later fails and only the message is shown.
                                    folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, pendingFiles[i], 25, 25 });
                                    mailboxNode = currentTreeNode;
                                    mailboxNode.Tag = pendingFiles[i];
                                    client.ImpersonateUser(ItemChoice.SmtpAddress, pendingFiles[i]);
                                    ExchangeMailboxInfo mbox;
                                    // An exception from this call or the impersonation above skips
                                    // the lists and both folder passes for this address and goes
                                    // straight to the catch that names it.
                                    mbox = client.GetMailboxInfo(pendingFiles[i]);

                                    try
                                    {
                                        mailboxNames = client.ListItems(mbox.CalendarUri);
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        folderNames = client.ListItems(mbox.ContactsUri);
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        selectedFiles = client.ListItems(mbox.TasksUri);
                                    }
                                    catch
                                    {
                                    }
                                    String root;
                                    root = mbox.RootUri;
                                    try
                                    {
                                        ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                        ExchangeFolderInfoCollection topFolders = client.ListSubFolders(rt);

                                        // Each top-level folder yields one labelled node plus its
                                        // subtree. An error in one folder is swallowed and the
                                        // loop goes on with the next folder.
                                        foreach (ExchangeFolderInfo folderInfo in topFolders)
                                        {
                                            try
                                            {

                                                if (cancelRequested)
                                                    break;
                                                int level = 0;
                                                string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                                BuildFolderPath(label, ref mailboxNode, ref level, folderInfo.Uri);
                                                ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                                AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    root = "PublicFoldersRoot";
                                    try
                                    {
                                        ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                        ExchangeFolderInfoCollection publicFolders = client.ListSubFolders(rt);

                                        // mailboxNode is reassigned to the "Public Folders" node, which
                                        // only this pass uses; the next iteration sets mailboxNode afresh
                                        // from the new address node.
                                        folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { mailboxNode, "Public Folders", 6, 6 });
                                        mailboxNode = currentTreeNode;
                                        mailboxNode.Tag = "Public Folders";

                                        foreach (ExchangeFolderInfo folderInfo in publicFolders)
                                        {
                                            try
                                            {
                                                if (cancelRequested)
                                                    break;
                                                int level = 0;
                                                string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                                BuildFolderPath(label, ref mailboxNode, ref level, folderInfo.Uri);
                                                ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                                AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }

                                }
                                catch (Exception)
                                {
                                    MessageBoxButtons buttons;

                                    buttons = MessageBoxButtons.OK;
                                    string message;

                                    // The message shows with an exclamation icon and a single OK
                                    // button, and its result is not examined.
                                    message = Strings.CONNERRBEFORELOGIN + pendingFiles[i] + Strings.CONNERRBEFORELOGIN2;
                                    DialogResult result = MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);



                                }
                            }
                            // ResetForm comes before Dispose here, so the form is reset even if
                            // closing the client fails.
                            ResetForm();
                            try
                            {
                                client.Dispose();
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            IEWSClient client;
                            // Mode 5 with the box unticked reads only the signed-in account's
                            // mailbox.
                            client = EWSClient.GetEWSClient(defaultHost, firstInputValue, sourcePassword);
                            ExchangeMailboxInfo mbox;
                            mbox = client.GetMailboxInfo();
                            try
                            {
                                // rootFolder starts as null and is always set by one of the two
                                // AddTreeNode calls below before anything uses it.
                                TreeNode rootFolder = null;
                                if (modeIndex == 74)
                                {
                                    // GlobalData.MAILBOXS replaces GlobalData.Inbox as both the
                                    // root label and its Tag when modeIndex is 74.
                                    folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, GlobalData.MAILBOXS, 0, 0 });
                                    rootFolder = currentTreeNode;
                                    rootFolder.Tag = GlobalData.MAILBOXS;
                                }
                                else
                                {
                                    folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, GlobalData.Inbox, 0, 0 });
                                    rootFolder = currentTreeNode;
                                    rootFolder.Tag = GlobalData.Inbox;
                                }
                                try
                                {
                                    mailboxNames = client.ListItems(mbox.CalendarUri);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    folderNames = client.ListItems(mbox.ContactsUri);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    selectedFiles = client.ListItems(mbox.TasksUri);
                                }
                                catch
                                {
                                }
                                // From here on this path matches the other single-mailbox
                                // listings: the RootUri folders first, then the "PublicFoldersRoot"
                                // children under a "Public Folders" node.
                                String root;
                                root = mbox.RootUri;
                                try
                                {
                                    ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                    ExchangeFolderInfoCollection topFolders = client.ListSubFolders(rt);

                                    foreach (ExchangeFolderInfo folderInfo in topFolders)
                                    {
                                        try
                                        {
                                            if (cancelRequested)
                                                break;
                                            int level = 0;
                                            string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                            BuildFolderPath(label, ref rootFolder, ref level, folderInfo.Uri);
                                            ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                            AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                root = "PublicFoldersRoot";
                                try
                                {
                                    ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                    ExchangeFolderInfoCollection publicFolders = client.ListSubFolders(rt);

                                    // The "Public Folders" node attaches to wherever rootFolder
                                    // points after the first pass, which may be deeper than the
                                    // root if BuildFolderPath moved it.
                                    folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, "Public Folders", 6, 6 });
                                    rootFolder = currentTreeNode;
                                    rootFolder.Tag = "Public Folders";

                                    foreach (ExchangeFolderInfo folderInfo in publicFolders)
                                    {
                                        try
                                        {
                                            if (cancelRequested)
                                                break;
                                            int level = 0;
                                            string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                            BuildFolderPath(label, ref rootFolder, ref level, folderInfo.Uri);
                                            ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                            AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                ResetForm();
                            }
                            catch
                            {
                                MessageBoxButtons buttons;
                                buttons = MessageBoxButtons.OK;
                                DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                                ResetForm();
                            }
                            try
                            {
                                client.Dispose();
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Reached for modes 6 and 74, and the same listing runs as in mode 5's
                        // single-mailbox path.
                        IEWSClient client;
                        client = EWSClient.GetEWSClient(defaultHost, firstInputValue, sourcePassword);
                        ExchangeMailboxInfo mbox;
                        mbox = client.GetMailboxInfo();

                        try
                        {
                            TreeNode rootFolder = null;
                            // Here modeIndex is 6 or 74, so this test picks between the two root
                            // labels.
                            if (modeIndex == 74)
                            {
                                folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, GlobalData.MAILBOXS, 0, 0 });
                                rootFolder = currentTreeNode;
                                rootFolder.Tag = GlobalData.MAILBOXS;
                            }
                            else
                            {
                                folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, GlobalData.Inbox, 0, 0 });
                                rootFolder = currentTreeNode;
                                rootFolder.Tag = GlobalData.Inbox;
                            }

                            // These three listings fill mailboxNames, folderNames and
                            // selectedFiles as on the other paths; each failure is silent and
                            // keeps the field's previous value.
                            try
                            {
                                mailboxNames = client.ListItems(mbox.CalendarUri);
                            }
                            catch
                            {
                            }
                            try
                            {
                                folderNames = client.ListItems(mbox.ContactsUri);
                            }
                            catch
                            {
                            }
                            try
                            {
                                selectedFiles = client.ListItems(mbox.TasksUri);
                            }
                            catch
                            {
                            }
                            String root;
                            root = mbox.RootUri;
                            try
                            {
                                ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                ExchangeFolderInfoCollection topFolders = client.ListSubFolders(rt);

                                foreach (ExchangeFolderInfo folderInfo in topFolders)
                                {
                                    try
                                    {
                                        // Cancelling ends only this loop; the "PublicFoldersRoot" pass
                                        // below still begins and stops at its own check.
                                        if (cancelRequested)
                                            break;
                                        int level = 0;
                                        string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                        BuildFolderPath(label, ref rootFolder, ref level, folderInfo.Uri);
                                        ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                        AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                            root = "PublicFoldersRoot";
                            try
                            {
                                ExchangeFolderInfo rt = client.GetFolderInfo(root);
                                ExchangeFolderInfoCollection publicFolders = client.ListSubFolders(rt);

                                folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, "Public Folders", 6, 6 });
                                rootFolder = currentTreeNode;
                                rootFolder.Tag = "Public Folders";

                                foreach (ExchangeFolderInfo folderInfo in publicFolders)
                                {
                                    try
                                    {
                                        if (cancelRequested)
                                            break;
                                        int level = 0;
                                        string label = folderInfo.DisplayName + " (" + folderInfo.TotalCount + ")";
                                        BuildFolderPath(label, ref rootFolder, ref level, folderInfo.Uri);
                                        ExchangeFolderInfoCollection subFolders = client.ListSubFolders(folderInfo);
                                        AddFolderNodes(String.Empty, currentTreeNode, null, client, subFolders);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                            ResetForm();
                        }
                        catch
                        {
                            MessageBoxButtons buttons;
                            buttons = MessageBoxButtons.OK;
                            DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            // The form is reset after the message is dismissed, because
                            // MessageBox.Show blocks until the user clicks OK.
                            ResetForm();
                        }
                        try
                        {
                            client.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                    MessageBoxButtons buttons;
                    buttons = MessageBoxButtons.OK;
                    // Catches failures from GetEWSClient or GetMailboxInfo in any of the three
                    // modes, since those calls lie outside the inner try blocks.
                    DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                }
            }
            else if ((modeIndex == 15) ||
                (modeIndex == 19))
            {
                // Any earlier session on the shared imapClient is dropped first, and errors from
                // Disconnect are ignored.
                try
                {
                    imapClient.Disconnect();
                }
                catch
                {
                }
                // This try has an empty catch, so an exception thrown outside the inner blocks,
                // for example by Connect, ends the method with no message and no ResetForm.
                try
                {
                    // loggedIn starts as true, so when Connect fails, Login is skipped and the !connected
                    // test alone triggers the message. For example, connected false and loggedIn true make
                    // the condition true and the method stops.
                    bool connected = imapClient.Connect(selectedPath);
                    bool loggedIn = true;
                    if (connected)
                        loggedIn = imapClient.Login(firstInputValue, sourcePassword);
                    if (!connected || !loggedIn)
                    {
                        MessageBoxButtons bts;
                        bts = MessageBoxButtons.OK;
                        // On a connect or login failure the user sees CONNERROREXIT with a stop
                        // icon, the session is closed, and the method returns without calling
                        // ResetForm.
                        DialogResult result = MessageBox.Show(Strings.CONNERROREXIT, dialogTitle, bts, MessageBoxIcon.Stop);
                        try
                        {
                            Boolean tem = imapClient.Disconnect();
                        }
                        catch
                        {
                        }
                        return;
                    }
                    try
                    {
                        // Tree shape: a machine-name root, then a node whose label and Tag are
                        // lastMessage, and every mailbox is built beneath that node.
                        folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, Environment.MachineName, 24, 24 });
                        TreeNode rootFolder = currentTreeNode;
                        folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, lastMessage, 0, 0 });
                        rootFolder = currentTreeNode;
                        rootFolder.Tag = lastMessage;
                        // An empty reference with the "*" pattern is the IMAP LIST form that
                        // matches every mailbox at every level.
                        Chilkat.Mailboxes mboxes = imapClient.ListMailboxes("", "*");
                        // Every character of the server's separator string becomes a split
                        // character.
                        char[] separators = imapClient.SeparatorChar.ToCharArray();
                        for (int i = 0; i < mboxes.Count; i++)
                        {
                            try
                            {
                                if (cancelRequested)
                                    break;
                                // Hierarchy separators are rewritten as "/". With separator "."
                                // the name "INBOX.Sent" becomes "INBOX/Sent", and a name without a
                                // separator comes back unchanged.
                                string[] allword = mboxes.GetName(i).Split(separators);
                                string folder = allword[0];
                                for (int h = 1; h < allword.Length; h++)
                                    folder = folder + "/" + allword[h];
                                // Only mailboxes whose select succeeds get a node; a false result
                                // adds nothing and raises no message.
                                if (imapClient.SelectMailbox(folder))
                                {
                                    int messageCount;
                                    // NumMessages refers to the mailbox just selected, so the
                                    // select must come first. "INBOX/Sent" with 12 messages gives
                                    // "INBOX/Sent (12)", which is passed both as the label and as
                                    // the last argument.
                                    messageCount = imapClient.NumMessages;
                                    string label = folder + " (" + messageCount + ")";
                                    int level;
                                    level = 0;

                                    // rootFolder is shared by ref across all mailboxes, so each
                                    // one starts from the node BuildFolderPath left for the
                                    // previous one. No AddFolderNodes call follows in this branch.
                                    BuildFolderPath(label, ref rootFolder, ref level, label);

                                }
                            }
                            catch
                            {
                            }
                        }
                        ResetForm();
                    }
                    catch
                    {
                        MessageBoxButtons buttons;
                        buttons = MessageBoxButtons.OK;
                        DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        ResetForm();
                    }
                }
                catch
                {
                }
            }
            else
            {

                // When connectionMode is 1, the whole job goes to FillTreeUsingOtherMethods. This
                // check sits outside any try, so its exceptions are not caught in this method.
                if (connectionMode == 1)
                {
                    FillTreeUsingOtherMethods();
                    return;
                }
                try
                {
                    ImapClient mailbox;
                    // The Aspose.Email ImapClient is built from host and imapPort plus the same
                    // firstInputValue and sourcePassword pair that the other IMAP branch passes to
                    // Login.
                    mailbox = new ImapClient(host, imapPort, firstInputValue, sourcePassword);
                    try
                    {
                        // The same two-level layout as the other IMAP branch: machine name, then
                        // lastMessage.
                        folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { null, Environment.MachineName, 24, 24 });
                        TreeNode rootFolder = currentTreeNode;
                        folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), new object[] { rootFolder, lastMessage, 0, 0 });
                        rootFolder = currentTreeNode;
                        rootFolder.Tag = lastMessage;
                        string rootPath = Strings.IF_INBOX + lastMessage + Strings.SEPERATOR;
                        // First pass lists, recursively, the folders under a prefix made of
                        // IF_INBOX, lastMessage and SEPERATOR joined in that order.
                        ImapFolderInfoCollection folders = mailbox.ListFolders(rootPath, true);
                        foreach (ImapFolderInfo fi in folders)
                        {
                            try
                            {
                                if (cancelRequested)
                                    break;
                                int prg;
                                prg = 0;
                                // The message count needs a separate GetFolderInfo call per
                                // folder, one server round trip each.
                                ImapFolderInfo info = mailbox.GetFolderInfo(fi.Name);
                                string txt = (info.Name + " (" + info.TotalMessageCount + ")");
                                string newFolder = txt;
                                // Removes every occurrence of IF_INBOX followed by SEPERATOR from
                                // the label. newFolder keeps the unstripped label and goes to
                                // BuildFolderPath as its last argument.
                                txt = txt.Replace(Strings.IF_INBOX + Strings.SEPERATOR, "");
                                BuildFolderPath(txt, ref rootFolder, ref prg, newFolder);
                                // For IMAP, AddFolderNodes gets the folder name and the client,
                                // with null for both EWS arguments. Its nodes go under rootFolder
                                // as BuildFolderPath left it, not under currentTreeNode.
                                AddFolderNodes(fi.Name, rootFolder, mailbox, null, null);

                            }
                            catch
                            {
                            }
                        }
                        // Second pass lists every folder in the account recursively, so folders
                        // already visited under the prefix come through again and reach
                        // BuildFolderPath a second time.
                        ImapFolderInfoCollection folders1 = mailbox.ListFolders(true);
                        foreach (ImapFolderInfo fi in folders1)
                        {
                            try
                            {
                                if (cancelRequested)
                                    break;
                                int prg;
                                prg = 0;
                                ImapFolderInfo info = mailbox.GetFolderInfo(fi.Name);
                                string txt = (info.Name + " (" + info.TotalMessageCount + ")");
                                string newFolder = txt;
                                txt = txt.Replace(Strings.IF_INBOX + Strings.SEPERATOR, "");
                                BuildFolderPath(txt, ref rootFolder, ref prg, newFolder);
                                AddFolderNodes(fi.Name, rootFolder, mailbox, null, null);
                            }
                            catch
                            {
                            }
                        }
                        // Runs after both passes, including when cancelRequested cut either one
                        // short.
                        ResetForm();
                    }
                    catch
                    {
                        MessageBoxButtons buttons;
                        buttons = MessageBoxButtons.OK;
                        DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        ResetForm();
                    }
                    try
                    {
                        // Disposing the ImapClient closes its connection; errors from it are
                        // ignored, as on the EWS paths.
                        mailbox.Dispose();
                    }
                    catch
                    {
                    }
                }
                catch
                {
                    MessageBoxButtons buttons;
                    buttons = MessageBoxButtons.OK;
                    // Reached when constructing the ImapClient throws, since that line lies
                    // outside the inner try.
                    DialogResult result = MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                }
            }
        }

        #endregion FillTree_new
        #endregion ConvertPST
    }
}
