/*
 * Checks that the credentials typed into the wizard can sign in to the chosen source mail service
 * before migration starts. modeIndex picks one branch: EWS with a user-entered server, a fixed
 * list of hosted EWS endpoints, several IMAP services with two or three fallback hosts each, a
 * Chilkat IMAP path with a port fallback, or a generic IMAP server taken from optionalTextBox.
 * Each branch calls UpdateAuthStatus(0) before an attempt, UpdateAuthStatus(1) on success and
 * usually UpdateAuthStatus(-1) on final failure, which also shows a message box. A successful
 * check writes the working login, host or path back into form fields such as firstInputValue,
 * host, defaultHost, selectedPath and imapPort for later steps. When connectionMode is 1, the IMAP
 * branches convert a user list file instead of checking a login.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuadeRio;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Chilkat;
using Ui.Resources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        //LOGIN VALIDATING
        private void ConnectAccount()
        {
            // EWS against a server named by the user; optionalTextBox.Text supplies only the host
            // part of the endpoint URL.
            if (modeIndex == 41 || modeIndex == 75)
            {
                IEWSClient client = null;
                try
                {
                    // Status 0 is set before every attempt in this method, 1 after a verified
                    // sign-in and -1 when all tries have failed.
                    UpdateAuthStatus(0);
                    string ewsUrl = "https://" + optionalTextBox.Text + "/EWS/Exchange.asmx";
                    int separatorIndex = firstInputValue.IndexOf("\\");
                    string login;
                    string domain = string.Empty;
                    if (separatorIndex != -1)
                    {
                        domain = firstInputValue.Substring(0, separatorIndex);
                        login = firstInputValue.Substring(separatorIndex + 1);
                    }
                    else login = firstInputValue;
                    // sourcePassword goes in the password position of GetEWSClient, and the split-off
                    // domain goes last.
                    client = EWSClient.GetEWSClient(ewsUrl, login, sourcePassword, domain);
                    // The mailbox list is fetched only when the confirm box is ticked, and its
                    // errors are swallowed so a failed listing never fails the sign-in check.
                    if (confirmCheck.Checked)
                    {
                        try
                        {
                            contactsToExport = client.GetMailboxes();
                            HandOnMailboxes();
                        }
                        catch { }
                    }
                    // Reading the Inbox folder info is the actual test; if the server, login or
                    // password is wrong this throws into the catch below.
                    ExchangeFolderInfo inboxInfo = client.GetFolderInfo(client.GetMailboxInfo().InboxUri);
                    client.Dispose();
                    // After success the login is stored without its domain prefix, and the domain
                    // and endpoint URL are kept in ewsDomain and ewsMailboxUri for later steps.
                    firstInputValue = login;
                    ewsDomain = domain;
                    ewsMailboxUri = ewsUrl;
                    selectedPath = optionalTextBox.Text;
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch (Exception)
                {
                    // Any exception from building the client or reading the Inbox lands here, so
                    // network and server errors are reported with the same wrong-password text.
                    if (client != null) client.Dispose();
                    UpdateAuthStatus(-1);
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result = MessageBox.Show(Environment.NewLine + "Authentication failed." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full Office 365 username (i.e. your email address)." + Environment.NewLine, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    // ResetRefreshState runs on both the success and failure paths of this branch.
                    ResetRefreshState();
                }
            }
            else if (modeIndex == 5 || modeIndex == 6 || modeIndex == 74)
            {
                // Hosted EWS modes: the user gives no server, so a fixed list of endpoints is
                // tried in order.
                IEWSClient client = null;
                try
                {
                    UpdateAuthStatus(0);
                    // firstInputValue is put back from this copy after success, so this branch
                    // leaves the entered login as it was.
                    string savedLogin = firstInputValue;
                    // Validate server
                    List<string> ewsServers = new List<string>();
                    ewsServers.Add("https://mail.hostedemail.com/EWS/Exchange.asmx");
                    ewsServers.Add("https://mx.mailcontrol.com/EWS/Exchange.asmx");
                    ewsServers.Add("https://mail.webhop.net/EWS/Exchange.asmx");
                    ewsServers.Add("https://ssl0.ovh.net/owa/EWS/Exchange.asmx");
                    ewsServers.Add("https://exchange0.ovh.net/owa/EWS/Exchange.asmx");
                    ewsServers.Add("https://mail.tiscali.it/EWS/Exchange.asmx");
                    // The loop stops at the first endpoint where GetEWSClient does not throw; each
                    // failure is swallowed and the next index is tried.
                    int i = 0;
                    while (i < ewsServers.Count)
                    {
                        // Authentication failed, test other servers
                        try
                        {
                            client = EWSClient.GetEWSClient(ewsServers[i], firstInputValue, sourcePassword);
                            // defaultHost records the endpoint that accepted the login so later
                            // steps reuse it without probing again.
                            defaultHost = ewsServers[i];
                            break;
                        }
                        catch { }
                        i += 1;
                    }
                    // Of the three modes sharing this branch, only mode 5 fetches the mailbox
                    // list, and only when the confirm box is ticked.
                    if (modeIndex == 5)
                    {
                        if (confirmCheck.Checked)
                        {
                            try
                            {
                                contactsToExport = client.GetMailboxes();
                                HandOnMailboxes();
                            }
                            catch { }
                        }
                    }
                    // If no endpoint accepted the login, client is still null here, so this call
                    // throws and the catch below reports the failed sign-in.
                    ExchangeFolderInfo inboxInfo = client.GetFolderInfo(client.GetMailboxInfo().InboxUri);
                    client.Dispose();
                    firstInputValue = savedLogin;
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch
                {
                    // Every failure of this branch, including an exhausted endpoint list, ends
                    // with status -1 and the same message.
                    if (client != null) client.Dispose();
                    UpdateAuthStatus(-1);
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result = MessageBox.Show(Environment.NewLine + "Authentication failed." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full Office 365 username (i.e. your email address)." + Environment.NewLine, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetRefreshState();
                }
            }
            else if (modeIndex == 7)
            {
                // With connectionMode 1 the step works from a user list file, so no sign-in is
                // tested and the method returns right after the conversion.
                if (connectionMode == 1)
                {
                    // Convert user list file
                    ConvertCSVFile();
                    return;
                }
                // This mode tries up to three IMAP hosts in nested catch blocks; each level runs
                // only if the level above threw.
                ImapClient imap = null;
                try
                {
                    UpdateAuthStatus(0);

                    // sourcePassword is passed as the password argument of the Aspose ImapClient.
                    imap = new ImapClient("imap.googlemail.com", imapPort, firstInputValue, sourcePassword);
                    // Both timeouts are in milliseconds, so each attempt waits at most about 10
                    // seconds.
                    imap.Timeout = 10000;
                    imap.ConnectionTimeout = 10000;
                    // The Inbox lookup is the check: any failure to connect, sign in or find Inbox
                    // throws into the next fallback.
                    ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                    imap.Dispose();
                    // host is written only after the lookup succeeds, so it always names the host
                    // that actually worked.
                    host = "imap.googlemail.com";
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch
                {
                    try
                    {
                        UpdateAuthStatus(0);
                        // The client from the failed attempt is disposed before a new one replaces
                        // it.
                        imap.Dispose();
                        imap = new ImapClient("imap.gmail.com", imapPort, firstInputValue, sourcePassword);
                        imap.Timeout = 10000;
                        imap.ConnectionTimeout = 10000;
                        ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                        imap.Dispose();
                        host = "imap.gmail.com";
                        ResetRefreshState();
                        UpdateAuthStatus(1);
                    }
                    catch
                    {
                        try
                        {
                            UpdateAuthStatus(0);
                            imap.Dispose();
                            // This third try uses the same host as the first, so that host gets a
                            // second chance before failure is reported.
                            imap = new ImapClient("imap.googlemail.com", imapPort, firstInputValue, sourcePassword);
                            imap.Timeout = 10000;
                            imap.ConnectionTimeout = 10000;
                            ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                            imap.Dispose();
                            host = "imap.googlemail.com";
                            ResetRefreshState();
                            UpdateAuthStatus(1);
                        }
                        catch
                        {
                            if (imap != null) imap.Dispose();
                            // All three hosts failed, so status -1 is set and the user is told to
                            // use an app-specific password.
                            UpdateAuthStatus(-1);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            DialogResult result = MessageBox.Show(Environment.NewLine + "Authentication failed." + Environment.NewLine + Environment.NewLine + "The username or application-specific password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "You must use a new application app-specific password created specifically for this software." + Environment.NewLine + "Create one here: https://security.google.com/settings/security/apppasswords" + Environment.NewLine + "You must NOT use your Gmail password or the password of the one you created.", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            ResetRefreshState();
                            return;
                        }
                    }
                }
            }
            else if (modeIndex == 8)
            {
                if (connectionMode == 1)
                {
                    // Convert user list file
                    ConvertCSVFile();
                    return;
                }
                // Same three-host fallback as the mode above, with host names read from resources.
                ImapClient imap = null;
                try
                {
                    UpdateAuthStatus(0);
                    imap = new ImapClient(ResourceKeys.GetString(36983), imapPort, firstInputValue, sourcePassword);
                    imap.Timeout = 10000;
                    imap.ConnectionTimeout = 10000;
                    ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                    imap.Dispose();
                    // The stored host is read again from the same resource key as the one that was
                    // connected to.
                    host = ResourceKeys.GetString(36983);
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch
                {
                    try
                    {
                        UpdateAuthStatus(0);
                        imap.Dispose();
                        imap = new ImapClient(ResourceKeys.GetString(37231), imapPort, firstInputValue, sourcePassword);
                        imap.Timeout = 10000;
                        imap.ConnectionTimeout = 10000;
                        ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                        imap.Dispose();
                        host = ResourceKeys.GetString(37231);
                        ResetRefreshState();
                        UpdateAuthStatus(1);
                    }
                    catch
                    {
                        try
                        {
                            UpdateAuthStatus(0);
                            imap.Dispose();
                            imap = new ImapClient(ResourceKeys.GetString(37168), imapPort, firstInputValue, sourcePassword);
                            imap.Timeout = 10000;
                            imap.ConnectionTimeout = 10000;
                            // The folder info result is discarded here; only the absence of an
                            // exception matters.
                            imap.GetFolderInfo("Inbox");
                            imap.Dispose();
                            host = ResourceKeys.GetString(37168);
                            ResetRefreshState();
                            UpdateAuthStatus(1);
                        }
                        catch
                        {
                            if (imap != null) imap.Dispose();
                            // Reached only after all three resource-defined hosts have thrown.
                            UpdateAuthStatus(-1);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            DialogResult result = MessageBox.Show(Environment.NewLine + "Authentication failed." + Environment.NewLine + Environment.NewLine + "The username or application-specific password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "You must use a new application app-specific password created specifically for this software." + Environment.NewLine + "Create one here: https://security.google.com/settings/security/apppasswords" + Environment.NewLine + "You must NOT use your Gmail password or the password of the one you created.", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            ResetRefreshState();
                            return;
                        }
                    }
                }
            }
            else if (modeIndex == 15 || modeIndex == 19)
            {
                try
                {
                    // Any previous Chilkat session is closed first; errors, including a
                    // never-created client, are ignored.
                    imapClient.Disconnect();
                }
                catch { }
                try
                {
                    // Chilkat calls report failure through bool results rather than exceptions, so
                    // each Connect and Login result is checked explicitly.
                    imapClient = new Chilkat.Imap();
                    // If the component cannot be unlocked, a message is shown and the method
                    // returns without changing the status.
                    if (!imapClient.UnlockComponent("CHILKAT_UNLOCK_CODE"))
                    {
                        MessageBoxButtons unlockButtons = MessageBoxButtons.OK;
                        MessageBox.Show(ResourceKeys.GetString(19387), dialogTitle, unlockButtons, MessageBoxIcon.Hand);
                        return;
                    }
                    try
                    {
                        // Mode 19 connects to the server typed into optionalTextBox in a single
                        // try, with no port or host fallback.
                        if (modeIndex == 19)
                        {
                            UpdateAuthStatus(0);
                            string login = firstInputValue;
                            // SSL is switched on for every connection this branch makes.
                            imapClient.Ssl = true;
                            imapClient.Port = imapPort;
                            int atIndex = login.IndexOf('@');
                            if (atIndex != -1) currentFolder = login.Substring(atIndex + 1);
                            else currentFolder = ResourceKeys.GetString(42522);
                            bool connected = imapClient.Connect(optionalTextBox.Text);
                            // loggedIn starts true so that only a failed Connect or a failed Login
                            // reaches the failure message below.
                            bool loggedIn = true;
                            if (connected)
                            {
                                loggedIn = imapClient.Login(firstInputValue, sourcePassword);
                                if (loggedIn)
                                {
                                    // Listing mailboxes confirms the session can read folders
                                    // before the server is accepted.
                                    Chilkat.Mailboxes mailboxes = imapClient.ListMailboxes("", ResourceKeys.GetString(26660));
                                    imapClient.Disconnect();
                                    firstInputValue = login;
                                    // selectedPath records the server that worked for later steps.
                                    selectedPath = optionalTextBox.Text;
                                    ResetRefreshState();
                                    UpdateAuthStatus(1);
                                }
                            }
                            // Both steps succeeded, so status 1 is already set and nothing more is
                            // needed.
                            if (connected && loggedIn) return;
                            MessageBoxButtons failButtons = MessageBoxButtons.OK;
                            MessageBox.Show(ResourceKeys.GetString(42557), dialogTitle, failButtons, MessageBoxIcon.Exclamation);
                            try
                            {
                                imapClient.Disconnect();
                            }
                            catch { }
                            ResetRefreshState();
                            // A refused connection or login ends the check with status -1 after
                            // the warning and cleanup.
                            UpdateAuthStatus(-1);
                            return;
                        }
                        // Mode 15 makes up to two passes: pass 0 uses the configured imapPort,
                        // pass 1 uses port 143.
                        for (int attempt = 0; attempt < 2; attempt++)
                        {
                            UpdateAuthStatus(0);
                            string login = firstInputValue;
                            imapClient.Ssl = true;
                            if (attempt == 1) imapClient.Port = 143;
                            else imapClient.Port = imapPort;
                            int atIndex = login.IndexOf('@');
                            if (atIndex != -1) currentFolder = login.Substring(atIndex + 1);
                            else currentFolder = ResourceKeys.GetString(42522);
                            // Each pass first tries one resource-defined server name.
                            bool connected = imapClient.Connect(ResourceKeys.GetString(43037));
                            bool loggedIn = true;
                            if (connected)
                            {
                                // If the login already contains the resource separator followed by
                                // the domain, it is sent as entered; otherwise that suffix is
                                // added before logging in.
                                if (firstInputValue.ToLower().Trim().Contains(ResourceKeys.GetString(27205) + currentFolder)) loggedIn = imapClient.Login(firstInputValue, sourcePassword);
                                else
                                {
                                    loggedIn = imapClient.Login(login + ResourceKeys.GetString(27205) + currentFolder, sourcePassword);
                                    // login keeps the suffixed form so the name that worked is
                                    // what gets saved.
                                    login += ResourceKeys.GetString(27205) + currentFolder;
                                }
                                if (loggedIn)
                                {
                                    imapClient.ListMailboxes("", ResourceKeys.GetString(26660));
                                    imapClient.Disconnect();
                                    // On success the possibly suffixed login replaces the entered
                                    // one, selectedPath names the server that accepted it, and on
                                    // the second pass imapPort keeps the port 143 that worked.
                                    firstInputValue = login;
                                    selectedPath = ResourceKeys.GetString(43037);
                                    if (attempt == 1) imapPort = 143;
                                    ResetRefreshState();
                                    UpdateAuthStatus(1);
                                    break;
                                }
                            }
                            // When the first server fails, two more host names are built by
                            // putting resource prefixes in front of the login's domain and tried
                            // in turn.
                            if (!connected || !loggedIn)
                            {
                                try
                                {
                                    imapClient.Disconnect();
                                }
                                catch { }
                                connected = imapClient.Connect(ResourceKeys.GetString(42023) + currentFolder);
                                // selectedPath is set as soon as a host accepts the connection,
                                // before any login attempt.
                                if (connected) selectedPath = ResourceKeys.GetString(42023) + currentFolder;
                                else
                                {
                                    connected = imapClient.Connect(ResourceKeys.GetString(43092) + currentFolder);
                                    if (connected) selectedPath = ResourceKeys.GetString(43092) + currentFolder;
                                }
                                if (connected)
                                {
                                    // login is reset to the entered value so a suffix added
                                    // earlier in this pass is not added twice.
                                    login = firstInputValue;
                                    if (firstInputValue.ToLower().Trim().Contains(ResourceKeys.GetString(27205) + currentFolder)) loggedIn = imapClient.Login(firstInputValue, sourcePassword);
                                    else
                                    {
                                        loggedIn = imapClient.Login(login + ResourceKeys.GetString(27205) + currentFolder, sourcePassword);
                                        login += ResourceKeys.GetString(27205) + currentFolder;
                                    }
                                    // Only on the port-143 pass does a rejected login end the
                                    // check; on the first pass the mailbox listing below decides.
                                    if (!loggedIn && attempt == 1)
                                    {
                                        UpdateAuthStatus(-1);
                                        MessageBoxButtons loginButtons = MessageBoxButtons.OK;
                                        MessageBox.Show(ResourceKeys.GetString(43103), dialogTitle, loginButtons, MessageBoxIcon.Exclamation);
                                        ResetRefreshState();
                                        try
                                        {
                                            imapClient.Disconnect();
                                        }
                                        catch { }
                                        return;
                                    }
                                    // On the second pass imapPort is changed to 143 here too, so
                                    // later steps use the port that was tried.
                                    if (attempt == 1) imapPort = 143;
                                    Chilkat.Mailboxes mailboxes = imapClient.ListMailboxes("", ResourceKeys.GetString(26660));
                                    // A null mailbox list moves on to the next pass instead of
                                    // accepting the server.
                                    if (mailboxes == null)
                                    {
                                        continue;
                                    }
                                    imapClient.Disconnect();
                                    firstInputValue = login;
                                    ResetRefreshState();
                                    UpdateAuthStatus(1);
                                    break;
                                }
                                // Neither fallback host accepted a connection; on pass 0 the loop
                                // goes on to port 143, on pass 1 the check fails.
                                if (attempt == 1)
                                {
                                    MessageBoxButtons connectButtons = MessageBoxButtons.OK;
                                    MessageBox.Show(ResourceKeys.GetString(43335), dialogTitle, connectButtons, MessageBoxIcon.Hand);
                                    try
                                    {
                                        imapClient.Disconnect();
                                    }
                                    catch { }
                                    ResetRefreshState();
                                    UpdateAuthStatus(-1);
                                    return;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception during the Chilkat attempts lands here, is shown as an
                        // error and ends the check with status -1.
                        MessageBoxButtons errorButtons = MessageBoxButtons.OK;
                        MessageBox.Show(ResourceKeys.GetString(43557), dialogTitle, errorButtons, MessageBoxIcon.Hand);
                        try
                        {
                            imapClient.Disconnect();
                        }
                        catch { }
                        ResetRefreshState();
                        UpdateAuthStatus(-1);
                        return;
                    }
                }
                catch
                {
                    // Reached when creating or unlocking the Chilkat client throws; it shows the
                    // same message as a failed unlock.
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    MessageBox.Show(ResourceKeys.GetString(19387), dialogTitle, buttons, MessageBoxIcon.Hand);
                }
            }
            else if (modeIndex == 33 || modeIndex == 34 || modeIndex == 35 || modeIndex == 36 || modeIndex == 37 || modeIndex == 71 || modeIndex == 73 || modeIndex == 76 || modeIndex == 77 || modeIndex == 79 || modeIndex == 83 || modeIndex == 84)
            {
                // Per-domain IMAP services share this branch, where the server name is built from
                // the domain of the login.
                if (connectionMode == 1)
                {
                    // Convert user list file
                    ConvertCSVFile();
                    return;
                }
                ImapClient imap = null;
                // domainHost starts as the whole login and becomes the part after @ when there is
                // one; it is the last fallback host.
                string domainHost = firstInputValue;
                try
                {
                    string imapHost = string.Empty;
                    UpdateAuthStatus(0);
                    string login = firstInputValue;
                    int atIndex = login.IndexOf('@');
                    if (atIndex != -1)
                    {
                        imapHost = login.Substring(atIndex + 1);
                        domainHost = imapHost;
                    }
                    imapHost = ResourceKeys.GetString(42023) + imapHost;
                    imap = new ImapClient(imapHost, imapPort, login, sourcePassword);
                    // These services get 15-second timeouts, longer than the 10 seconds of the
                    // fixed-host modes.
                    imap.Timeout = 15000;
                    imap.ConnectionTimeout = 15000;
                    ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                    imap.Dispose();
                    // login is never changed in this block, so this keeps firstInputValue as
                    // entered.
                    firstInputValue = login;
                    host = imapHost;
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch
                {
                    try
                    {
                        UpdateAuthStatus(0);
                        imap.Dispose();
                        // Try alternative
                        currentFolder = currentFolder.Replace(ResourceKeys.GetString(42023), "");
                        imap = new ImapClient(currentFolder, imapPort, firstInputValue, sourcePassword);
                        imap.Timeout = 15000;
                        imap.ConnectionTimeout = 15000;
                        ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                        imap.Dispose();
                        host = currentFolder;
                        ResetRefreshState();
                        UpdateAuthStatus(1);
                    }
                    catch
                    {
                        try
                        {
                            UpdateAuthStatus(0);
                            imap.Dispose();
                            // Last try: the bare domain of the login, or the whole login when it
                            // has no @.
                            currentFolder = domainHost;
                            imap = new ImapClient(currentFolder, imapPort, firstInputValue, sourcePassword);
                            imap.Timeout = 15000;
                            imap.ConnectionTimeout = 15000;
                            ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                            imap.Dispose();
                            host = currentFolder;
                            ResetRefreshState();
                            UpdateAuthStatus(1);
                        }
                        catch
                        {
                            if (imap != null) imap.Dispose();
                            // All three host forms failed, so the check ends with status -1 and a
                            // service-specific message.
                            UpdateAuthStatus(-1);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            if (modeIndex == 0 || modeIndex == 1)
                            {
                                DialogResult result = MessageBox.Show(Environment.NewLine + "Couldn't authenticate with EWS server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full Office 365 username (i.e. your email address).", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            }
                            else if (modeIndex == 10)
                            {
                                DialogResult result = MessageBox.Show(Environment.NewLine + "Couldn't authenticate with IceWarp Cloud server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full IceWarp Cloud username (i.e. your email address).", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            }
                            else if (modeIndex == 34)
                            {
                                // Mode 34 gets its own message text; the other modes of this
                                // branch fall to the generic IMAP message.
                                System.Windows.Forms.MessageBox.Show(Environment.NewLine + "Couldn't authenticate with 1&1 server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct.", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            }
                            else
                            {
                                DialogResult result = MessageBox.Show(Environment.NewLine + "Couldn't authenticate with IMAP server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full email username (i.e. your email address).", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            }
                            return;
                        }
                    }
                }
            }
            else if (modeIndex == 40)
            {
                if (connectionMode == 1)
                {
                    // Convert user list file
                    ConvertCSVFile();
                    return;
                }
                // Mode 40 uses three resource-defined IMAP hosts in the same nested fallback
                // pattern with 10-second timeouts.
                ImapClient imap = null;
                try
                {
                    UpdateAuthStatus(0);
                    imap = new ImapClient(ResourceKeys.GetString(36926), imapPort, firstInputValue, sourcePassword);
                    imap.Timeout = 10000;
                    imap.ConnectionTimeout = 10000;
                    // Only success matters here; the folder info is not kept.
                    imap.GetFolderInfo("Inbox");
                    imap.Dispose();
                    host = ResourceKeys.GetString(36926);
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch
                {
                    try
                    {
                        UpdateAuthStatus(0);
                        imap.Dispose();
                        imap = new ImapClient(ResourceKeys.GetString(38773), imapPort, firstInputValue, sourcePassword);
                        imap.Timeout = 10000;
                        imap.ConnectionTimeout = 10000;
                        ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                        imap.Dispose();
                        host = ResourceKeys.GetString(38773);
                        ResetRefreshState();
                        UpdateAuthStatus(1);
                    }
                    catch
                    {
                        try
                        {
                            UpdateAuthStatus(0);
                            imap.Dispose();
                            imap = new ImapClient(ResourceKeys.GetString(41966), imapPort, firstInputValue, sourcePassword);
                            imap.Timeout = 10000;
                            imap.ConnectionTimeout = 10000;
                            ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                            imap.Dispose();
                            host = ResourceKeys.GetString(41966);
                            ResetRefreshState();
                            UpdateAuthStatus(1);
                        }
                        catch
                        {
                            if (imap != null) imap.Dispose();
                            // All three hosts have thrown, so status -1 is set and the
                            // app-specific password message is shown.
                            UpdateAuthStatus(-1);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(Environment.NewLine + "Authentication failed." + Environment.NewLine + Environment.NewLine + "The username or application-specific password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "You must use a new application app-specific password created specifically for this software." + Environment.NewLine + "Create one here: https://security.google.com/settings/security/apppasswords" + Environment.NewLine + "You must NOT use your Gmail password or the password of the one you created.", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            ResetRefreshState();
                            return;
                        }
                    }
                }
            }
            else
            {
                // IMAP SERVICES
                if (connectionMode == 1)
                {
                    // Convert user list file
                    ConvertCSVFile();
                    return;
                }
                // Generic IMAP: the server comes from optionalTextBox and the login may get the
                // loginSuffix appended.
                ImapClient imap = null;
                try
                {
                    UpdateAuthStatus(0);
                    string login = firstInputValue;
                    // A login that already contains loginSuffix is sent as typed; any other
                    // login has loginSuffix appended before connecting.
                    if (firstInputValue.ToLower().Trim().Contains(loginSuffix)) imap = new ImapClient(optionalTextBox.Text, imapPort, login, sourcePassword);
                    else
                    {
                        // Username is not a valid email format
                        imap = new ImapClient(optionalTextBox.Text, imapPort, login + loginSuffix, sourcePassword);
                        // The suffixed form is kept so a successful sign-in saves the login that
                        // the server accepted.
                        login += loginSuffix;
                    }
                    imap.Timeout = 15000;
                    imap.ConnectionTimeout = 15000;
                    imap.GetFolderInfo("Inbox");
                    imap.Dispose();
                    // On success firstInputValue takes the possibly suffixed login and host takes
                    // the server name.
                    firstInputValue = login;
                    host = optionalTextBox.Text;
                    ResetRefreshState();
                    UpdateAuthStatus(1);
                }
                catch (Exception)
                {
                    try
                    {
                        UpdateAuthStatus(0);
                        imap.Dispose();
                        // Second try sends the login exactly as typed, without the suffix, to the
                        // same server.
                        imap = new ImapClient(optionalTextBox.Text, imapPort, firstInputValue, sourcePassword);
                        imap.Timeout = 15000;
                        imap.ConnectionTimeout = 15000;
                        ImapFolderInfo inboxInfo = imap.GetFolderInfo("Inbox");
                        imap.Dispose();
                        host = optionalTextBox.Text;
                        ResetRefreshState();
                        UpdateAuthStatus(1);
                    }
                    catch (Exception)
                    {
                        if (imap != null) imap.Dispose();
                        // Both login forms failed against the user's server, so the check ends
                        // with status -1 and a message.
                        UpdateAuthStatus(-1);
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        if (modeIndex == 0 || modeIndex == 1)
                        {
                            DialogResult result = MessageBox.Show(Environment.NewLine + "Couldn't authenticate with EWS server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full Office 365 username (i.e. your email address).", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        }
                        else if (modeIndex == 10)
                        {
                            MessageBox.Show(Environment.NewLine + "Couldn't authenticate with IceWarp Cloud server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full IceWarp Cloud username (i.e. your email address).", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            DialogResult result = MessageBox.Show(Environment.NewLine + "Couldn't authenticate with IMAP server." + Environment.NewLine + Environment.NewLine + "The username or password you have entered is incorrect." + Environment.NewLine + "Please verify that your password is correct." + Environment.NewLine + "Make sure that you use the full email username (i.e. your email address).", dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        }
                        return;
                    }
                }
            }
        }
    }
}
