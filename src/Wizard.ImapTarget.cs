/*
 * Checks the mail account details typed into the wizard, connects to the provider's IMAP server,
 * and makes sure the export target folder exists there before any mail is moved. IMAPOption does
 * this with Chilkat and, on success, hands off to StartImapWorker, which locks the input controls and
 * starts RunImapOperation on a new thread. CheckFolderAccess does the same check with MailBee and
 * reports the outcome as a bool. Both choose the server from exportMode and store the host, port,
 * user name and password in form fields shared with the rest of the class. On every failure that
 * shows a message they call ResetForm, and when a folder cannot be created under the typed name
 * they retry once with a resource-defined prefix in front of it, with some modes falling back to
 * alternate servers.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Ui.Resources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// Validates the input, probes the server with Chilkat, and starts the background worker
        /// only when connect, login and folder creation all succeed. Every failure shows a
        /// mode-specific warning and returns early, so StartImapWorker is reached only on the success
        /// path.
        /// </summary>
        public void IMAPOption()
        {
            try
            {
                // connectionState is cleared before any check, so a value left by an earlier
                // attempt does not carry into this one.
                connectionState = 0;

                // Whitespace-only entries count as empty, but the untrimmed values are what is
                // later sent to the server.
                if (emailBox.Text.Trim() == "" || passwordBox.Text.Trim() == "")
                {
                    String errorMessage = "";
                    // Each export mode has its own missing-credentials text. A mode not listed
                    // leaves the message empty, and the box is still shown.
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
                    MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                    System.Windows.Forms.MessageBox.Show(errorMessage, dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);

                    // Every warning in this method is followed by ResetForm and an early return,
                    // except the component-unlock failure below.
                    ResetForm();
                    return;
                }

                // check_custom is the name of the folder to create on the server, taken from the
                // path box.
                String check_custom = pathTextBox.Text;
                if (exportMode == 20)
                {
                    check_custom = pathTextBox.Text;
                    // For mode 20, two resource-defined substrings are both replaced with a third
                    // before the name is sent. Other modes send the path text unchanged.
                    check_custom = check_custom.Replace(ResourceKeys.GetString(13857), ResourceKeys.GetString(25734));
                    check_custom = check_custom.Replace(ResourceKeys.GetString(16748), ResourceKeys.GetString(25734));
                }

                // Declared outside the try so the connection block below can use the object that
                // was set up here.
                Chilkat.Imap imap;

                try
                {
                    imap = new Chilkat.Imap();
                    // Only an exception from construction or unlocking leads to the stop message
                    // below, and that path returns without calling ResetForm.
                    imap.UnlockComponent(ResourceKeys.GetString(19330));
                }
                catch
                {
                    MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                    DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(19387), dialogTitle, messageBoxButtons, MessageBoxIcon.Stop);
                    return;
                }

                try
                {
                    UpdateProgressStatus(-1);
                    // Every mode uses port 993 with SSL except mode 28, whose port comes from the
                    // user. Modes 17 and 24 share one host.
                    if (exportMode == 17 || exportMode == 24)
                    {
                        serverHost = ResourceKeys.GetString(36813);
                        serverPort = 993;
                    }
                    else if (exportMode == 19)
                    {
                        serverHost = ResourceKeys.GetString(36842);
                        serverPort = 993;
                    }
                    else if (exportMode == 20)
                    {
                        serverHost = ResourceKeys.GetString(36881);
                        serverPort = 993;
                    }
                    else if (exportMode == 25)
                    {
                        serverHost = ResourceKeys.GetString(36926);
                        serverPort = 993;
                    }
                    else if (exportMode == 26)
                    {
                        serverHost = ResourceKeys.GetString(36983);
                        serverPort = 993;
                    }
                    else if (exportMode == 27)
                    {
                        int index = emailBox.Text.IndexOf('@');

                        if (index != -1)
                            serverHost = emailBox.Text.Substring(index + 1);
                        serverPort = 993;
                    }
                    else if (exportMode == 28)
                    {
                        // Mode 28 takes the host from accountBox and the port from commentTextBox.
                        // When both are empty, the missing-host message is the one shown.
                        if (accountBox.Text.Trim() == "" || commentTextBox.Text.Trim() == "")
                        {
                            String errorMessage = "";

                            if (accountBox.Text.Trim() == "")
                                errorMessage = ResourceKeys.GetString(37046);
                            else
                                errorMessage = ResourceKeys.GetString(37103);

                            MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                            System.Windows.Forms.MessageBox.Show(errorMessage, dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);

                            ResetForm();
                            return;
                        }

                        serverHost = accountBox.Text;
                        // A non-numeric port makes TryParse fail and set serverPort to 0, and the
                        // connect then goes ahead with port 0.
                        bool result = Int32.TryParse(commentTextBox.Text, out serverPort);
                    }
                    // loginName holds the login name for the rest of this method, while targetLogin and
                    // password stay in fields shared with the rest of the class.
                    targetLogin = emailBox.Text;
                    password = passwordBox.Text;
                    string loginName = targetLogin;
                    imap.Ssl = true;
                    imap.Port = serverPort;
                    bool connected = imap.Connect(serverHost);
                    // LOGIN_RESULT starts true so that, when the connect fails, the failure test
                    // below is decided by connected alone.
                    bool LOGIN_RESULT = true;
                    if (connected)
                    {
                        LOGIN_RESULT = imap.Login(loginName, password);
                        if (LOGIN_RESULT)
                        {
                            // From here on, LOGIN_RESULT also carries the folder-creation result,
                            // so false means either the login failed or no folder could be
                            // created. If the first CreateMailbox succeeds, ShowFolderName and
                            // isLoginChecked are left untouched; only the prefixed retry sets
                            // them.
                            LOGIN_RESULT = imap.CreateMailbox(check_custom);
                            if (LOGIN_RESULT == false)
                            {
                                // Example: if creating "Backup" fails, the prefix plus "Backup" is
                                // tried, and check_custom keeps that prefixed name afterwards.
                                check_custom = ResourceKeys.GetString(27208) + check_custom;
                                LOGIN_RESULT = imap.CreateMailbox(check_custom);
                                if (LOGIN_RESULT)
                                {
                                    ShowFolderName(check_custom);
                                    isLoginChecked = true;
                                }
                            }
                            // Disconnect runs only when the login succeeded, and its result is not
                            // used.
                            bool disconnected = imap.Disconnect();
                        }
                        // Only mode 26 gets fallback servers, and only after the first connect
                        // succeeded but the login or folder creation failed. A failed first
                        // connect goes straight to the warning.
                        if (LOGIN_RESULT == false && exportMode == 26)
                        {
                            serverHost = ResourceKeys.GetString(37168);
                            serverPort = 993;
                            // The same Chilkat object is reused, so the Ssl and Port values set
                            // before the first connect still apply.
                            connected = imap.Connect(serverHost);
                            LOGIN_RESULT = true;
                            if (connected)
                            {
                                LOGIN_RESULT = imap.Login(loginName, password);
                                if (LOGIN_RESULT)
                                {
                                    // check_custom may already carry the prefix from the first
                                    // server, so a failure here prepends it again, giving prefix,
                                    // prefix, "Backup".
                                    LOGIN_RESULT = imap.CreateMailbox(check_custom);
                                    if (LOGIN_RESULT == false)
                                    {
                                        check_custom = ResourceKeys.GetString(27208) + check_custom;
                                        LOGIN_RESULT = imap.CreateMailbox(check_custom);
                                        if (LOGIN_RESULT)
                                        {
                                            ShowFolderName(check_custom);
                                            isLoginChecked = true;
                                        }
                                    }
                                    bool disconnected = imap.Disconnect();
                                }
                                if (LOGIN_RESULT == false)
                                {
                                    // The third host is tried only when the second host connected
                                    // but the login or folder creation failed there.
                                    serverHost = ResourceKeys.GetString(37231);
                                    serverPort = 993;
                                    connected = imap.Connect(serverHost);
                                    LOGIN_RESULT = true;
                                    if (connected)
                                    {
                                        LOGIN_RESULT = imap.Login(loginName, password);
                                        if (LOGIN_RESULT)
                                        {
                                            LOGIN_RESULT = imap.CreateMailbox(check_custom);
                                            if (LOGIN_RESULT == false)
                                            {
                                                check_custom = ResourceKeys.GetString(27208) + check_custom;
                                                LOGIN_RESULT = imap.CreateMailbox(check_custom);
                                                if (LOGIN_RESULT)
                                                {
                                                    ShowFolderName(check_custom);
                                                    isLoginChecked = true;
                                                }
                                            }
                                            bool disconnected = imap.Disconnect();
                                        }
                                    }
                                }

                            }
                        }

                    }

                    // Any failed connect, login or folder creation ends here. Modes 17 and 24,
                    // mode 19, and the remaining modes each have their own warning text.
                    if (!connected || !LOGIN_RESULT)
                    {
                        MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                        if (exportMode == 17 || exportMode == 24)
                            System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(37294), dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);
                        else if (exportMode == 19)
                        {
                            DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(37734), dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);
                        }
                        else if (exportMode == 20 || exportMode == 25 || exportMode == 26 || exportMode == 27 || exportMode == 28)
                        {
                            DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(38240), dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);
                        }
                        imap.Disconnect();
                        ResetForm();
                        return;
                    }
                    else
                        targetLogin = loginName;
                }
                catch
                {
                    imap.Disconnect();
                    // An exception during the connection work gets the same per-mode warnings as a
                    // plain failure.
                    MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                    if (exportMode == 17 || exportMode == 24)
                    {
                        DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(37294), dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);
                    }
                    else if (exportMode == 19)
                    {
                        DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(37734), dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);
                    }
                    else if (exportMode == 20 || exportMode == 25 || exportMode == 26 || exportMode == 27 || exportMode == 28)
                        System.Windows.Forms.MessageBox.Show(ResourceKeys.GetString(38240), dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);

                    ResetForm();
                    return;
                }
                // Reached only when connect, login and folder creation all succeeded.
                StartImapWorker();
            }
            catch
            {
                // The outer catch covers exceptions outside the connection block, such as in
                // validation or the unlock handler, with one generic warning.
                string message = ResourceKeys.GetString(38610);
                MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(message, dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);
                ResetForm();
            }
        }

        /// <summary>
        /// Controls may only be changed on the UI thread. When called from another thread, this
        /// method re-runs itself through Invoke, which blocks until the UI thread has executed it.
        /// </summary>
        private void StartImapWorker()
        {
            try
            {
                // InvokeRequired on any control of the form tells whether the caller is on the
                // thread that created that control.
                if (!advancedCheck.InvokeRequired)
                {
                    startButton.Enabled = true;
                    // Creating the thread does not start it. The controls are locked before Start,
                    // so input cannot change once RunImapOperation begins.
                    workerThread = new Thread(RunImapOperation);
                    if (workerThread != null)
                    {
                        convertButton.Text = ResourceKeys.GetString(13422);

                        // Every credential, filter and date input is disabled so none can be
                        // edited while the worker runs; startButton is the one control enabled
                        // here.
                        browseOutputButton.Enabled = false;
                        emailBox.Enabled = false;
                        passwordBox.Enabled = false;
                        accountBox.Enabled = false;
                        commentTextBox.Enabled = false;
                        appendCheckBox.Enabled = false;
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
                else
                {
                    CallbackDelegate callback = new CallbackDelegate(StartImapWorker);
                    // The empty argument array matches the parameterless StartImapWorker that the
                    // delegate wraps.
                    object invokeResult = Invoke(callback, new object[] { });
                }
            }
            catch
            {
                // Any exception while locking the controls or starting the thread resets the form.
                ResetForm();
            }
        }

        /// <summary>
        /// Performs the same check as IMAPOption but through MailBee, without starting a worker. It
        /// returns the negation of Error_flag, which is set by a failed connect, a failed login, a
        /// failed folder creation or an exception, and cleared again when a fallback attempt succeeds.
        /// </summary>
        private bool CheckFolderAccess()
        {
            // imap is declared outside the try so the catch block can retry folder creation on the
            // same object.
            MailBee.ImapMail.Imap imap = null;
            bool Error_flag = false;

            if (emailBox.Text.Trim() == "" || passwordBox.Text.Trim() == "")
            {
                String errorMessage = "";

                // These are the same per-mode messages as in IMAPOption; here the method resets
                // the form and returns false.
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
                MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                System.Windows.Forms.MessageBox.Show(errorMessage, dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);

                ResetForm();
                return false;
            }

            String check_custom = pathTextBox.Text;
            if (exportMode == 20)
            {
                check_custom = pathTextBox.Text;
                check_custom = check_custom.Replace(ResourceKeys.GetString(13857), ResourceKeys.GetString(25734));
                check_custom = check_custom.Replace(ResourceKeys.GetString(16748), ResourceKeys.GetString(25734));
            }

            try
            {
                UpdateProgressStatus(-1);
                // domain is a suffix that is appended to the login name when the typed name lacks
                // it. Modes 17, 19 and 20 take it from resources, and the others use literals.
                string domain = "";
                if (exportMode == 17 || exportMode == 24)
                {
                    domain = ResourceKeys.GetString(38683);
                    serverHost = ResourceKeys.GetString(36813);
                    serverPort = 993;
                }
                else if (exportMode == 19)
                {
                    domain = ResourceKeys.GetString(38704);
                    serverHost = ResourceKeys.GetString(36842);
                    serverPort = 993;
                }
                else if (exportMode == 20)
                {
                    domain = ResourceKeys.GetString(38725);
                    serverHost = ResourceKeys.GetString(36881);
                    serverPort = 993;
                }
                else if (exportMode == 25)
                {
                    domain = "@aol.com";
                    serverHost = ResourceKeys.GetString(36926);
                    serverPort = 993;
                }
                else if (exportMode == 26)
                {
                    domain = "@att.net";
                    serverHost = ResourceKeys.GetString(36983);
                    serverPort = 993;
                }
                else if (exportMode == 27)
                {
                    domain = "@yahoo.com";
                    int index = emailBox.Text.IndexOf('@');

                    if (index != -1)
                        serverHost = emailBox.Text.Substring(index + 1);
                    serverPort = 993;
                }
                else if (exportMode == 28)
                {
                    domain = "@yaho.com";

                    if (accountBox.Text.Trim() == "" || commentTextBox.Text.Trim() == "")
                    {
                        String errorMessage = "";

                        if (accountBox.Text.Trim() == "")
                            errorMessage = ResourceKeys.GetString(37046);
                        else
                            errorMessage = ResourceKeys.GetString(37103);

                        MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
                        System.Windows.Forms.MessageBox.Show(errorMessage, dialogTitle, messageBoxButtons, MessageBoxIcon.Warning);

                        ResetForm();
                        return false;
                    }

                    serverHost = accountBox.Text;
                    bool result = Int32.TryParse(commentTextBox.Text, out serverPort);
                }
                targetLogin = emailBox.Text;
                password = passwordBox.Text;
                string loginName = targetLogin;
                imap = new MailBee.ImapMail.Imap();
                // Unlike the Chilkat path, host and port are passed directly to Connect.
                if (imap.Connect(serverHost, serverPort))
                {
                    bool Login_RESULT = false;
                    // The typed name is lowercased and trimmed before matching, so "User@Domain"
                    // still matches its suffix. Otherwise the suffix is appended, so "user"
                    // becomes "user" plus domain.
                    if (targetLogin.ToLower().Trim().Contains(domain))
                        Login_RESULT = imap.Login(loginName, password);
                    else
                    {
                        Login_RESULT = imap.Login(loginName + domain, password);
                        loginName = loginName + domain;
                    }

                    if (Login_RESULT)
                    {
                        // The inbox is selected before the folder lookup, and the result of the
                        // selection is not used.
                        bool inboxSelected = imap.SelectFolder(ResourceKeys.GetString(38762));
                        // Mode 20 skips the folder lookup and creation, so for it a successful
                        // login alone counts as success.
                        if (exportMode != 20)
                        {
                            // DownloadFolders is filtered by check_custom. An empty result means
                            // the folder must be created, while an existing folder is accepted as
                            // it is.
                            MailBee.ImapMail.FolderCollection imapFolders = imap.DownloadFolders(false, null, check_custom);
                            if (imapFolders.Count == 0)
                            {
                                // A failed creation sets Error_flag, and then the prefixed name is
                                // tried. If that succeeds, the flag is cleared and the folder is
                                // recorded through ShowFolderName and isLoginChecked.
                                if (imap.CreateFolder(check_custom) == false)
                                    Error_flag = true;
                                if (Error_flag == true)
                                {
                                    check_custom = ResourceKeys.GetString(27208) + check_custom;
                                    if (imap.CreateFolder(check_custom))
                                    {
                                        Error_flag = false;
                                        ShowFolderName(check_custom);
                                        isLoginChecked = true;
                                    }
                                }
                            }
                        }
                        // targetLogin takes the suffixed name only when this attempt ended without
                        // error.
                        if (Error_flag == false)
                            targetLogin = loginName;
                    }
                    else
                        Error_flag = true;
                    bool disconnected = imap.Disconnect();
                }
                else
                    Error_flag = true;
            }
            catch (Exception e)
            {
                // An exception counts as failure unless its message contains a resource-defined
                // marker. In that case the prefixed name is tried on the same imap object.
                Error_flag = true;
                if (e.Message.IndexOf(ResourceKeys.GetString(27221), 0) != -1)
                {
                    check_custom = ResourceKeys.GetString(27208) + check_custom;
                    if (imap.CreateFolder(check_custom))
                    {
                        Error_flag = false;
                        ShowFolderName(check_custom);
                        isLoginChecked = true;
                    }
                }
                try { imap.Disconnect(); } catch { }
            }
            // On failure, modes 25 and 26 move to an alternate host, while the other modes retry
            // the same host and port once more.
            if (Error_flag)
            {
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
                Error_flag = false;
                try
                {
                    // UpdateAuthStatus(0) is called before each retry attempt.
                    UpdateAuthStatus(0);
                    // The retry restarts from the path text as typed, without the mode-20
                    // replacements. It logs in with targetLogin, which still holds the name as typed
                    // because the suffixed name is saved only on success.
                    check_custom = pathTextBox.Text;
                    String loginName = targetLogin;
                    imap = new MailBee.ImapMail.Imap();
                    if (imap.Connect(serverHost, serverPort))
                    {
                        bool Login_RESULT = false;
                        Login_RESULT = imap.Login(loginName, password);

                        if (Login_RESULT)
                        {
                            bool inboxSelected = imap.SelectFolder(ResourceKeys.GetString(38762));
                            if (exportMode != 20)
                            {
                                MailBee.ImapMail.FolderCollection imapFolders = imap.DownloadFolders(false, null, check_custom);
                                if (imapFolders.Count == 0)
                                {
                                    if (imap.CreateFolder(check_custom) == false)
                                        Error_flag = true;
                                    if (Error_flag == true)
                                    {
                                        check_custom = ResourceKeys.GetString(27208) + check_custom;
                                        if (imap.CreateFolder(check_custom))
                                        {
                                            Error_flag = false;
                                            ShowFolderName(check_custom);
                                            isLoginChecked = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                            Error_flag = true;
                        bool disconnected = imap.Disconnect();
                    }
                    else
                        Error_flag = true;
                }
                catch (Exception)
                {
                    Error_flag = true;
                    try { imap.Disconnect(); } catch { }
                }
            }

            // A third host is tried for mode 26 only. It reuses check_custom as the second attempt
            // left it, which may already be prefixed, and keeps the unsuffixed targetLogin.
            if (Error_flag == true && exportMode == 26)
            {
                if (exportMode == 26)
                {
                    serverHost = ResourceKeys.GetString(37231);
                    serverPort = 993;
                }
                Error_flag = false;
                try
                {
                    UpdateAuthStatus(0);
                    String loginName = targetLogin;
                    imap = new MailBee.ImapMail.Imap();
                    if (imap.Connect(serverHost, serverPort))
                    {
                        bool Login_RESULT = false;
                        Login_RESULT = imap.Login(loginName, password);

                        if (Login_RESULT)
                        {
                            bool inboxSelected = imap.SelectFolder(ResourceKeys.GetString(38762));
                            if (exportMode != 20)
                            {
                                MailBee.ImapMail.FolderCollection imapFolders = imap.DownloadFolders(false, null, check_custom);
                                if (imapFolders.Count == 0)
                                {
                                    if (imap.CreateFolder(check_custom) == false)
                                        Error_flag = true;
                                    if (Error_flag == true)
                                    {
                                        check_custom = ResourceKeys.GetString(27208) + check_custom;
                                        if (imap.CreateFolder(check_custom))
                                        {
                                            Error_flag = false;
                                            ShowFolderName(check_custom);
                                            isLoginChecked = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                            Error_flag = true;
                        bool disconnected = imap.Disconnect();
                    }
                    else
                        Error_flag = true;
                }
                catch (Exception)
                {
                    Error_flag = true;
                    try { imap.Disconnect(); } catch { }
                }
            }
            // An exception or failure in the last attempt made leaves Error_flag set, and that
            // decides the result.
            if (Error_flag == true)
                return false;
            else
                return true;
        }

    }
}
