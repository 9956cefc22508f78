/*
 * Checks an IMAP sign-in for the mailbox migration wizard, makes sure the destination folder
 * exists, and then hands the migration to a background thread. The wizard's background worker
 * picks an entry point from `exportMode` and the append check box. The IMAP path tries up to three
 * host settings in turn and starts the worker only after one of them connects. `serverHost`,
 * `serverPort`, `targetLogin` and `password` are fields shared with the worker. `StartWorker` and
 * `ShowFolderName` re-invoke themselves on the UI thread, because this code can run off that
 * thread.
 */
namespace QuadeRio
{
    using Aspose.Email.Clients;
    using Aspose.Email.Clients.Exchange;
    using Aspose.Email.Clients.Imap;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO.Compression;
    using System.Net.Mail;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Ui.Resources;

    public partial class Wizard : Form
    {
        /// <summary>
        /// Runs on the background worker when the append box is unchecked. On any failure it shows
        /// a message and calls `ResetForm`, so the worker never starts. Each connection attempt
        /// signs in, reads the folder that `ResourceKeys` key 23511 names, and creates the
        /// destination folder unless the mode is 20. Only an attempt that gets through all of that
        /// reaches `StartWorker`.
        /// </summary>
        public void GmailOption()
        {

            // When `CheckFolderAccess` returns true, the sign-in check is skipped entirely and the
            // worker starts with `connectionState` set to 1.
            if (CheckFolderAccess())
            {
                connectionState = 1;
                StartWorker();
                return;
            }

            ImapClient imapClient = null;
            connectionState = 0;
            try
            {


                string errorMessage;
                MessageBoxButtons buttons;
                // A blank email or password, including one of only spaces, stops here, before any
                // connection is made.
                if (emailBox.Text.Trim() == string.Empty || passwordBox.Text.Trim() == string.Empty)
                {

                    errorMessage = string.Empty;
                    // The warning text depends on the mode. A mode not listed here leaves `errorMessage`
                    // empty, so the message box shows no message.
                    if (exportMode == 17)
                        errorMessage = ResourceKeys.GetString(36007);
                    else if (exportMode == 24)
                        errorMessage = ResourceKeys.GetString(36102);
                    else if (exportMode == 19)
                        errorMessage = ResourceKeys.GetString(36201);
                    else if (exportMode == 20)
                        errorMessage = ResourceKeys.GetString(36296);
                    else if (exportMode == 25)
                        errorMessage = ResourceKeys.GetString(36401);
                    else if (exportMode == 26)
                        errorMessage = ResourceKeys.GetString(36504);
                    else if (exportMode == 27)
                        errorMessage = ResourceKeys.GetString(36619);
                    else if (exportMode == 28)
                        errorMessage = ResourceKeys.GetString(36718);
                    buttons = MessageBoxButtons.OK;
                    DialogResult dialogResult = MessageBox.Show(errorMessage, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                    return;
                }

                string targetFolder = pathTextBox.Text;
                // Only for mode 20, each of two resource strings in the destination path is
                // replaced by a third. Mode 20 also never creates a folder below.
                if (exportMode == 20)
                {
                    targetFolder = pathTextBox.Text;
                    targetFolder = targetFolder.Replace(ResourceKeys.GetString(13857), ResourceKeys.GetString(25734));
                    targetFolder = targetFolder.Replace(ResourceKeys.GetString(16748), ResourceKeys.GetString(25734));
                }

                try
                {
                    UpdateProgressStatus(-1);
                    string userDomain = string.Empty;
                    // Each mode sets the host and the domain suffix to add to the user name. Modes
                    // 17 and 24 share the same settings, and every fixed host uses port 993, the
                    // standard port for IMAP over SSL.
                    if (exportMode == 17 || exportMode == 24)
                    {
                        userDomain = ResourceKeys.GetString(38683);
                        serverHost = ResourceKeys.GetString(36813);
                        serverPort = 993;
                    }
                    else if (exportMode == 19)
                    {
                        userDomain = ResourceKeys.GetString(38704);
                        serverHost = ResourceKeys.GetString(36842);
                        serverPort = 993;
                    }
                    else if (exportMode == 20)
                    {
                        userDomain = ResourceKeys.GetString(38725);
                        serverHost = ResourceKeys.GetString(36881);
                        serverPort = 993;
                    }
                    else if (exportMode == 25)
                    {
                        userDomain = "";
                        serverHost = ResourceKeys.GetString(36926);
                        serverPort = 993;
                    }
                    else if (exportMode == 26)
                    {
                        userDomain = "";
                        serverHost = ResourceKeys.GetString(36983);
                        serverPort = 993;
                    }
                    else if (exportMode == 27)
                    {
                        userDomain = "";
                        int atIndex = emailBox.Text.IndexOf('@');
                        if (atIndex != -1)
                        {
                            serverHost = emailBox.Text.Substring(atIndex + 1);
                        }
                        serverPort = 993;
                    }
                    else if (exportMode == 28)
                    {
                        // In mode 28 the user types the host into `accountBox` and the port into
                        // `commentTextBox`. Either one being blank gives its own warning and
                        // resets the form.
                        if (accountBox.Text.Trim() == string.Empty || commentTextBox.Text.Trim() == string.Empty)
                        {
                            errorMessage = string.Empty;
                            if (accountBox.Text.Trim() == string.Empty)
                            {
                                errorMessage = ResourceKeys.GetString(37046);
                            }
                            else
                            {
                                errorMessage = ResourceKeys.GetString(37103);
                            }
                            buttons = MessageBoxButtons.OK;
                            DialogResult dialogResult = MessageBox.Show(errorMessage, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            ResetForm();
                            return;
                        }
                        userDomain = "";
                        serverHost = accountBox.Text;
                        // The result of `TryParse` is not checked. A port such as "abc" sets
                        // `serverPort` to 0, and the connection is still attempted with it.
                        int.TryParse(commentTextBox.Text, out serverPort);
                    }
                    targetLogin = emailBox.Text;
                    password = passwordBox.Text;
                    string loginName = targetLogin;
                    // `Contains` of an empty string is always true, so for modes with an empty
                    // `userDomain` the name is used as typed. Otherwise the suffix is appended
                    // only when the name does not already contain it.
                    if (targetLogin.ToLower().Trim().Contains(userDomain))
                        imapClient = new ImapClient(serverHost, serverPort, loginName, password);
                    else
                    {
                        imapClient = new ImapClient(serverHost, serverPort, loginName + userDomain, password);
                        loginName = loginName + userDomain;
                    }
                    // Both the operation timeout and the connect timeout are 15000 ms, which
                    // bounds how long each attempt can hang.
                    imapClient.Timeout = 15000;
                    imapClient.ConnectionTimeout = 15000;
                    // The result is unused. The call serves to make the client connect and sign
                    // in, so a bad login throws into the fallback below.
                    ImapFolderInfo inbox = imapClient.GetFolderInfo(ResourceKeys.GetString(23511));
                    if (exportMode != 20)
                    {
                        if (!imapClient.ExistFolder(targetFolder))
                        {
                            try
                            {
                                // If creating the folder fails, it is retried with a resource
                                // prefix in front of the name. `ShowFolderName` then writes the
                                // prefixed name back to the path box, and `isLoginChecked` is set.
                                imapClient.CreateFolder(targetFolder);
                            }
                            catch
                            {
                                targetFolder = ResourceKeys.GetString(27208) + targetFolder;
                                imapClient.CreateFolder(targetFolder);
                                ShowFolderName(targetFolder);
                                isLoginChecked = true;
                            }
                        }
                    }

                    // The connection served only as the check and for creating the folder, so it
                    // is closed before the worker starts.
                    imapClient.Dispose();
                    // `targetLogin` gets the suffixed name only on this first, successful attempt.
                    // The fallbacks below use the name as typed.
                    targetLogin = loginName;
                }
                catch
                {
                    // Second attempt after the first fails. Modes 25 and 26 switch to another host
                    // on port 993, and the other modes retry the same host. `targetFolder` is reset to
                    // the raw path box text.
                    if (exportMode == 25)
                    {
                        serverHost = ResourceKeys.GetString(38773);
                        serverPort = 993;
                    }
                    else if (exportMode == 26)
                    {
                        serverHost = ResourceKeys.GetString(37168);
                        serverPort = 993;
                    }
                    try
                    {
                        targetFolder = pathTextBox.Text;
                        imapClient.Dispose();
                        imapClient = new ImapClient(serverHost, serverPort, targetLogin, password);
                        imapClient.Timeout = 15000;
                        imapClient.ConnectionTimeout = 15000;
                        ImapFolderInfo inbox = imapClient.GetFolderInfo(ResourceKeys.GetString(23511));
                        if (exportMode != 20)
                        {
                            if (!imapClient.ExistFolder(targetFolder))
                            {
                                try
                                {
                                    imapClient.CreateFolder(targetFolder);
                                }
                                catch
                                {
                                    targetFolder = ResourceKeys.GetString(27208) + targetFolder;
                                    imapClient.CreateFolder(targetFolder);
                                    ShowFolderName(targetFolder);
                                    isLoginChecked = true;
                                }
                            }
                        }
                        imapClient.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // Every mode except 25 gives up after the second attempt, with a
                        // mode-specific message. Mode 25 alone goes on to a third host.
                        if (exportMode != 25)
                        {
                            MessageBoxButtons failureButtons = MessageBoxButtons.OK;
                            if (exportMode == 17 || exportMode == 24)
                            {
                                DialogResult dialogResult = MessageBox.Show(ResourceKeys.GetString(37294), dialogTitle, failureButtons, MessageBoxIcon.Exclamation);
                            }
                            else if (exportMode == 19)
                            {
                                DialogResult dialogResult = MessageBox.Show(ResourceKeys.GetString(37734)
                                    , dialogTitle, failureButtons, MessageBoxIcon.Exclamation);
                            }
                            else if (exportMode == 20 || exportMode == 25 || exportMode == 26 || exportMode == 27 || exportMode == 28)
                            {
                                DialogResult dialogResult = MessageBox.Show(ResourceKeys.GetString(38240)
                                    , dialogTitle, failureButtons, MessageBoxIcon.Exclamation);
                            }
                            if (imapClient != null) imapClient.Dispose();
                            ResetForm();
                            return;
                        }
                        // Third and last host, tried only for mode 25. A failure here shows the
                        // same mode-specific message and resets the form.
                        serverHost = ResourceKeys.GetString(37231);
                        serverPort = 993;
                        try
                        {
                            imapClient.Dispose();
                            imapClient = new ImapClient(serverHost, serverPort, targetLogin, password);
                            imapClient.Timeout = 15000;
                            imapClient.ConnectionTimeout = 15000;
                            ImapFolderInfo inbox = imapClient.GetFolderInfo(ResourceKeys.GetString(23511));
                            if (exportMode != 20)
                            {
                                if (!imapClient.ExistFolder(targetFolder))
                                {
                                    try
                                    {
                                        imapClient.CreateFolder(targetFolder);
                                    }
                                    catch
                                    {
                                        targetFolder = ResourceKeys.GetString(27208) + targetFolder;
                                        imapClient.CreateFolder(targetFolder);
                                        ShowFolderName(targetFolder);
                                        isLoginChecked = true;
                                    }
                                }
                            }
                            imapClient.Dispose();
                        }
                        catch
                        {
                            MessageBoxButtons failureButtons = MessageBoxButtons.OK;
                            if (exportMode == 17 || exportMode == 24)
                            {
                                DialogResult dialogResult = MessageBox.Show(ResourceKeys.GetString(37294), dialogTitle, failureButtons, MessageBoxIcon.Exclamation);
                            }
                            else if (exportMode == 19)
                            {
                                DialogResult dialogResult = MessageBox.Show(ResourceKeys.GetString(37734)
                                    , dialogTitle, failureButtons, MessageBoxIcon.Exclamation);
                            }
                            else if (exportMode == 20 || exportMode == 25 || exportMode == 26 || exportMode == 27 || exportMode == 28)
                            {
                                DialogResult dialogResult = MessageBox.Show(ResourceKeys.GetString(38240)
                                    , dialogTitle, failureButtons, MessageBoxIcon.Exclamation);
                            }
                            if (imapClient != null) imapClient.Dispose();
                            ResetForm();
                            return;
                        }
                    }
                }
                // Reached only when one of the attempts signed in and prepared the folder without
                // throwing.
                StartWorker();
            }
            catch
            {
                // Catches anything the inner handlers let through, such as a failure inside the
                // missing-field checks, and shows one general message.
                string errorMessage = ResourceKeys.GetString(38610);
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                DialogResult dialogResult = MessageBox.Show(errorMessage, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                ResetForm();
            }
        }
        /// <summary>
        /// Starts the migration thread, and may be called from the background worker.
        /// </summary>
        private void StartWorker()
        {
            try
            {
                // Controls may only be touched on the thread that owns them. When called from
                // another thread, the method re-runs itself there through a synchronous `Invoke`
                // and returns.
                if (advancedCheck.InvokeRequired)
                {
                    StartWorkerAction startWorkerAction = new StartWorkerAction(StartWorker);
                    base.Invoke(startWorkerAction, new object[0]);
                    return;
                }
                startButton.Enabled = true;
                // The migration runs on a plain thread running `RunImapOperation`, separate from
                // the worker that did the sign-in check.
                workerThread = new Thread(new ThreadStart(RunImapOperation));
                if (workerThread != null)
                {
                    // The inputs are disabled before the thread starts, so the account, date and
                    // filter settings cannot change while the migration reads them.
                    convertButton.Text = ResourceKeys.GetString(13422);
                    browseOutputButton.Enabled = false;
                    emailBox.Enabled = false;
                    passwordBox.Enabled = false;
                    accountBox.Enabled = false;
                    commentTextBox.Enabled = false;
                    advancedCheck.Enabled = false;
                    dateCheckBox.Enabled = false;
                    fromCheckBox.Enabled = false;
                    archiveCheckBox.Enabled = false;
                    attachmentCheckBox.Enabled = false;
                    endDatePicker.Enabled = false;
                    startDatePicker.Enabled = false;
                    fromTextBox.Enabled = false;
                    subjectTextBox.Enabled = false;
                    toTextBox.Enabled = false;
                }
                workerThread.Start();
            }
            catch
            {
                // Any failure while starting the thread puts the form back through `ResetForm`.
                ResetForm();
            }
        }

        /// <summary>
        /// Background worker entry point, which dispatches on `exportMode`. Modes 17, 19, 20 and 24
        /// to 28 take an IMAP path: `GmailOption` when the append box is unchecked, and
        /// `IMAPOption` when it is checked. Modes 18 and 21 go to `Office365Option`, and modes 22
        /// and 23 go to `ExchangeServerOption`. Any other mode does nothing, and exceptions are
        /// swallowed here, so the caller gets no error.
        /// </summary>
        private void OnWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                if (exportMode == 17 || exportMode == 24 || exportMode == 19 || exportMode == 20 || exportMode == 25 || exportMode == 26 || exportMode == 27 || exportMode == 28)
                {
                    if (appendCheckBox.Checked != true)
                        GmailOption();
                    else
                        IMAPOption();
                }
                else if (exportMode == 18 || exportMode == 21)
                {
                    Office365Option();
                }
                else if (exportMode == 22 || exportMode == 23)
                {
                    ExchangeServerOption();
                }
            }
            catch
            {
            }
        }

        private void OnFormLoad()
        {
        }

        private void OnIdleEvent(object sender, EventArgs e)
        {
        }

        private void OnCloseEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the selected index of the combo box into `filenameFormat` each time the selection
        /// changes; the value is -1 when nothing is selected.
        /// </summary>
        private void OnFilenameFormatChanged(object sender, EventArgs e)
        {
            filenameFormat = filenameFormatComboBox.SelectedIndex;
        }

        private void OnTextChangedEvent(object sender, EventArgs e)
        {
        }

        private void OpenLink(object sender, EventArgs e)
        {
            // Passes a resource string to `Process.Start`, which hands it to the shell to open.
            Process.Start(ResourceKeys.GetString(38830));
        }

        /// <summary>
        /// Writes a folder name back to the path box, so that the box shows the name actually
        /// created on the server, such as the prefixed fallback name.
        /// </summary>
        private void ShowFolderName(string folderName)
        {
            try
            {
                // This is called from the background worker, so it re-invokes itself on the UI
                // thread. Any error while doing so is ignored.
                if (progressBar.InvokeRequired)
                {
                    SetFolderNameAction setFolderNameAction = new SetFolderNameAction(ShowFolderName);
                    base.Invoke(setFolderNameAction, new object[] { folderName });
                    return;
                }
                pathTextBox.Text = folderName;
            }
            catch
            {
            }
        }
    }
}
