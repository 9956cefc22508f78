/*
 * Holds the wizard's connection and reset logic for exporting mail from Office 365 or an
 * on-premises Exchange server through Aspose's EWS client. Office365Option and
 * ExchangeServerOption check the credential fields, build the client and read mailbox info into
 * shared fields. They then either list the account's mailboxes (when the visible date-stamp
 * checkbox is ticked) or start a background thread through StartOffice365Worker or
 * StartExchangeWorker. Any method that can run off the UI thread re-invokes itself on the UI
 * thread before touching controls. ResetForm returns the controls to an editable state after a
 * failure or a finished run, and InitializeForm sets the first-run defaults and output path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Tools.Verifications;
using Aspose.Email.PersonalInfo;
using System.Net.Mail;

namespace QuadeRio
{
    public partial class Wizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Restores the form between runs: clears the login, cancel and scan flags, re-enables
        /// every input, empties the output path and shows or hides controls according to
        /// exportMode. All exceptions are swallowed, so a failure partway leaves the remaining
        /// controls untouched.
        /// </summary>
        void ResetForm()
        {
            try
            {
                // When called from the worker thread, Invoke re-runs this method synchronously on
                // the UI thread, and the else branch only ever executes there.
                if (this.progressBar.InvokeRequired)
                {
                    Invoke(new ResetFormDelegate(ResetForm));
                }
                else
                {
                    isLoginChecked = false;

                    stopButton.Visible = false;

                    cancelRequested = false;
                    actionGroupBox.Visible = false;

                    convertButton.Text = "Convert";
                    startButton.Enabled = true;
                    progressBar.Visible = false;
                    outputLabel.Visible = false;
                    filterLabel.Visible = false;
                    isDirectoryScanned = false;
                    fileTypeComboBox.Enabled = true;
                    // Modes 4, 12, 14 and 16 hide the charset selector; the else-if covers 0, 5
                    // and 13 the same way, and every other mode shows it.
                    if ((exportMode == 4) || (exportMode == 12)
                        || (exportMode == 14) || (exportMode == 16))
                    {
                        filenameFormatComboBox.Visible = false;
                        filenameFormatLabel.Visible = false;
                        filenameFormatComboBox.Enabled = false;
                        filenameFormatLabel.Enabled = false;
                        // For modes 14 and 16 in folder mode, this re-exposes dateStampCheckBox
                        // with an account-type caption. The Office365Option and
                        // ExchangeServerOption paths test this checkbox's Checked and Visible
                        // state to decide whether to list mailboxes instead of starting an export.
                        if ((exportMode == 14 || exportMode == 16) && folderMode)
                        {
                            dateStampCheckBox.Visible = true;
                            if (exportMode == 16)
                            {
                                dateStampCheckBox.Text = "POP Account is in Office 365";
                            }
                            else
                            {
                                dateStampCheckBox.Text = "IMAP Account is in Office 365";
                            }
                        }
                    }
                    else if ((exportMode == 0) || (exportMode == 5) || (exportMode == 13))
                    {
                        filenameFormatComboBox.Visible = false;
                        filenameFormatLabel.Visible = false;
                        filenameFormatComboBox.Enabled = false;
                        filenameFormatLabel.Enabled = false;
                    }
                    else
                    {
                        filenameFormatComboBox.Visible = true;
                        filenameFormatLabel.Visible = true;
                        filenameFormatComboBox.Enabled = true;
                        filenameFormatLabel.Enabled = true;
                    }
                    appendCheckBox.Enabled = true;
                    // Modes 17 through 28 drop the current client, so the next run must connect
                    // again, and set targetKind back to the deleted-items folder path. They also
                    // swap the path picker for the credential fields.
                    if (exportMode == 17 || exportMode == 18 || exportMode == 19
                      || exportMode == 20 || exportMode == 21 || exportMode == 22
                      || exportMode == 23 || exportMode == 24 || exportMode == 25
                        || exportMode == 26 || exportMode == 27 || exportMode == 28)
                    {
                        Client = null;
                        this.targetKind = "/Deleted Items";
                        filenameFormatComboBox.Visible = false;
                        filenameFormatLabel.Visible = false;
                        filenameFormatComboBox.Enabled = false;
                        filenameFormatLabel.Enabled = false;
                        pathTextBox.Visible = false;
                        browseOutputButton.Visible = false;

                        nameLabel.Visible = true;
                        emailBox.Visible = true;
                        targetPasswordLabel.Visible = true;
                        passwordBox.Visible = true;

                        emailBox.Enabled = true;
                        passwordBox.Enabled = true;
                        accountBox.Enabled = true;
                        commentTextBox.Enabled = true;
                        optionalTextBox.Enabled = true;
                        domainBox.Enabled = true;

                        // Modes 22 and 23 show the account box without the comment box. Mode 28
                        // shows both, and the rest of 17–28 hide both.
                        if (exportMode == 22 || exportMode == 23)
                        {
                            accountLabel.Visible = true;
                            accountBox.Visible = true;
                            pathLabel.Visible = false;
                            commentTextBox.Visible = false;
                        }
                        else if (exportMode == 28)
                        {
                            accountLabel.Visible = true;
                            pathLabel.Visible = true;
                            accountBox.Visible = true;
                            commentTextBox.Visible = true;
                            commentLabel.Visible = true;
                        }
                        else
                        {
                            accountLabel.Visible = false;
                            pathLabel.Visible = false;
                            accountBox.Visible = false;
                            commentTextBox.Visible = false;
                            commentLabel.Visible = false;
                        }
                    }
                    pathTextBox.Enabled = true;
                    browseOutputButton.Enabled = true;
                    pathTextBox.Text = string.Empty;
                    advancedCheck.Enabled = true;
                    dateCheckBox.Enabled = true;

                    fromCheckBox.Enabled = true;
                    archiveCheckBox.Enabled = true;
                    attachmentCheckBox.Enabled = true;

                    endDatePicker.Enabled = true;
                    startDatePicker.Enabled = true;
                    fromTextBox.Enabled = true;
                    subjectTextBox.Enabled = true;
                    toTextBox.Enabled = true;
                    fileTypeComboBox.Enabled = true;
                    detailsGroup.Enabled = true;
                    filterGroup.Enabled = true;
                    startButton.Enabled = true;
                    resetButton.Enabled = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Re-enables the start button and hides the connection status label once a refresh ends,
        /// marshalling to the UI thread the same way ResetForm does.
        /// </summary>
        void ResetRefreshState()
        {
            try
            {
                if (connectionStatusLabel.InvokeRequired)
                {
                    Invoke(new ResetRefreshStateDelegate(ResetRefreshState));
                }
                else
                {
                    startButton.Enabled = true;
                    connectionStatusLabel.Visible = false;
                    resetButton.Enabled = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles a cell context-menu choice by writing the chosen item's text into column 1 of a
        /// logGridView row. cellMenu.Tag must hold a boxed int row index, or the cast throws.
        /// </summary>
        private void OnCellMenuItemClick(object sender, EventArgs e)
        {
            if (!(sender is ToolStripItem))
                return;
            ToolStripItem menuItem = (ToolStripItem)sender;

            // The "Add Folder" entry clears the cell instead of storing its own caption.
            if (Convert.ToString(menuItem.Text) == "Add Folder")
            {
                logGridView.Rows[(int)cellMenu.Tag].Cells[1].Value = "";
                return;
            }
            logGridView.Rows[(int)cellMenu.Tag].Cells[1].Value = Convert.ToString(menuItem.Text);
        }

        /// <summary>
        /// Connects to Office 365 with the entered email and password, then lists mailboxes or
        /// starts the export thread. Every failure path shows the same credentials message and
        /// calls ResetForm.
        /// </summary>
        public void Office365Option()
        {
            try
            {
                // Trimming is used only for the emptiness check; the credential below is built
                // from the untrimmed text.
                if ((string)emailBox.Text.Trim() == string.Empty
                   || (string)passwordBox.Text.Trim() == string.Empty)
                {
                    string message = "Please enter all mandatory fields !";
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result;

                    result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                    return;
                }
                #region try
                try
                {
                    if (dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                    {
                        // PopulateMailList is called with 0 before connecting and with 1 after the
                        // mailbox list has been fetched.
                        PopulateMailList(0);
                    }
                    else
                    {
                        UpdateProgressStatus(-1);
                    }

                    //Get Credentials
                    NetworkCredential networkCredential = new NetworkCredential(
                        (string)emailBox.Text,
                        (string)passwordBox.Text, "");

                    //Get All URLs in list
                    List<string> ewsUrls = new List<string>();
                    // The endpoints are tried in this order.
                    ewsUrls.Add("https://outlook.office365.com/EWS/Exchange.asmx");
                    ewsUrls.Add("https://outlook.office365.com/ews.asmx");
                    ewsUrls.Add("https://outlook.office365.com/exchange.asmx");
                    ewsUrls.Add("https://outlook.office365.com/EWS");
                    ewsUrls.Add("https://outlook.office365.com");
                    ewsUrls.Add("https://outlook.office365.com/ExchangeAutodiscover");

                    //Iterate Urls and try to make connection
                    for (int urlIndex = 0; urlIndex < ewsUrls.Count; urlIndex++)
                    {
                        try
                        {
                            // The loop keeps the first client whose construction does not throw
                            // and ignores errors from the others. If every attempt throws, Client
                            // keeps whatever value it held before this call.
                            Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(ewsUrls[urlIndex], networkCredential);
                            break;
                        }
                        catch
                        {

                        }
                    }
                    Client.UseSlashAsFolderSeparator = true;
                    // The mailbox info is fetched for the typed address and stored in
                    // exchangeMailbox for the worker thread to use.
                    exchangeMailbox = Client.GetMailboxInfo((string)emailBox.Text);
                    if (Client == null)
                    {
                        string message = "Please check credentials & try again !";
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        DialogResult result;
                        result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        ResetForm();
                        return;
                    }
                    // In listing mode the mailboxes are stored in contactsImported, folderMode is
                    // set and the method returns, so no export thread starts. If GetMailboxes
                    // throws, the empty catch lets control fall through to StartOffice365Worker.
                    if (dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                    {
                        try
                        {
                            contactsImported = Client.GetMailboxes();
                            folderMode = true;
                            PopulateMailList(1);

                            return;
                        }
                        catch { }
                    }
                    else
                    {
                        folderMode = false;
                    }
                }
                catch
                {
                    // Any error in this block, also a client that was made but could not read the
                    // mailbox info, ends the run here, so no export thread starts.
                    string message = "Please check credentials & try again !";
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result;
                    result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                    return;
                }
                #endregion

                StartOffice365Worker();
            }
            catch (Exception)
            {
                string message = "Please check credentials & try again !";
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                DialogResult result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                ResetForm();
            }
        }

        /// <summary>
        /// Starts the Office 365 export on a new thread running RunExchangeFolderOperation,
        /// marshalling to the UI thread first. While the thread runs, the convert button becomes
        /// "Stop" and the browse, email and password inputs are locked. If thread creation or Start
        /// throws, the form is reset.
        /// </summary>
        void StartOffice365Worker()
        {
            try
            {
                if (busyLabel.InvokeRequired)
                {
                    Invoke(new StartOffice365WorkerDelegate(StartOffice365Worker));
                }
                else
                {
                    convertButton.Enabled = true;
                    workerThread = new Thread(new ThreadStart(RunExchangeFolderOperation));
                    if (workerThread != null)
                    {
                        convertButton.Text = "Stop";
                        browseOutputButton.Enabled = false;
                        emailBox.Enabled = false;
                        passwordBox.Enabled = false;
                    }
                    workerThread.Start();
                }
            }
            catch { ResetForm(); }
        }
        /// <summary>
        /// function which starts conversion for exchange server
        /// </summary>
        public void ExchangeServerOption()
        {
            // Unlike the Office 365 path, the server address in accountBox is also required.
            try
            {
                if ((string)emailBox.Text.Trim() == string.Empty
                   || (string)passwordBox.Text.Trim() == string.Empty
                   || (string)accountBox.Text.Trim() == string.Empty)
                {
                    string message = "Please enter all mandatory fields !";
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                    return;
                }
                #region try
                try
                {
                    if (dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                        PopulateMailList(0);
                    else
                        UpdateProgressStatus(-1);

                    string ewsUrl = "https://exchange/EWS/Exchange.asmx";

                    ewsUrl = ewsUrl.Replace("exchange", accountBox.Text);
                    int separatorIndex = emailBox.Text.IndexOf(@"\");
                    String domain = String.Empty;
                    String login = String.Empty;


                    if (separatorIndex != -1)
                    {
                        domain = emailBox.Text.Substring(0, separatorIndex);
                        login = emailBox.Text.Substring(separatorIndex + 1);
                    }
                    else
                        login = emailBox.Text;
                    Client = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(ewsUrl, login, passwordBox.Text, domain);
                    Client.UseSlashAsFolderSeparator = true;

                    // Unlike the Office 365 path, mailbox info is requested without an address, so
                    // it describes the account the client logged in as.
                    exchangeMailbox = Client.GetMailboxInfo();

                    if (Client == null)
                    {
                        string message = "Please check credentials & try again !";
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        DialogResult result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        ResetForm();
                        return;
                    }

                    // Listing mode behaves as in Office365Option: it stores the mailboxes, sets
                    // folderMode and returns. If GetMailboxes throws, control falls through to the
                    // worker start.
                    if (dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                    {
                        try
                        {
                            contactsImported = Client.GetMailboxes();
                            folderMode = true;
                            PopulateMailList(1);

                            return;
                        }
                        catch { }
                    }
                    else
                    {
                        folderMode = false;
                    }
                }
                catch (Exception)
                {
                    string message = "Please check credentials & try again !";
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    ResetForm();
                    return;
                }
                #endregion
                StartExchangeWorker();
            }
            catch (Exception)
            {
                string message = "Please check credentials & try again !";
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                DialogResult result = System.Windows.Forms.MessageBox.Show(message, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
                ResetForm();
            }
        }

        /// <summary>
        /// Same as StartOffice365Worker, except that the thread runs RunExchangeSimpleOperation and
        /// the server address box is also locked.
        /// </summary>
        void StartExchangeWorker()
        {
            try
            {
                if (busyLabel.InvokeRequired)
                {
                    Invoke(new StartExchangeWorkerDelegate(StartExchangeWorker));
                }
                else
                {
                    convertButton.Enabled = true;
                    workerThread = new Thread(new ThreadStart(RunExchangeSimpleOperation));
                    if (workerThread != null)
                    {
                        convertButton.Text = "Stop";
                        browseOutputButton.Enabled = false;
                        emailBox.Enabled = false;
                        passwordBox.Enabled = false;
                        accountBox.Enabled = false;
                    }
                    workerThread.Start();
                }
            }
            catch { ResetForm(); }
        }

        /// <summary>
        /// BackgroundWorker DoWork handler that runs the Office 365 connection off the UI thread.
        /// Because of this, ResetForm and StartOffice365Worker must marshal their control changes.
        /// Exceptions are swallowed here so the worker always completes.
        /// </summary>
        private void OnImportWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Office365Option();
            }
            catch { }
        }

        /// <summary>
        /// function which Initializes control with default values
        /// </summary>
        /// <returns>true on success</returns>
        private bool InitializeForm()
        {
            // Selects the first entry of each combo box and starts in exportMode 0, which keeps
            // the charset selector hidden.
            formatCombo.SelectedIndex = 0;

            filenameFormat = 0;
            filenameFormat = 0;
            filenameFormatComboBox.SelectedIndex = 0;

            fileTypeComboBox.SelectedIndex = 0;
            exportMode = 0;

            filenameFormatComboBox.Visible = false;
            filenameFormatLabel.Visible = false;
            filenameFormatComboBox.Enabled = false;
            filenameFormatLabel.Enabled = false;

            advancedPanel.Visible = false;
            itemList.SelectedIndex = 0;
            // The output path starts at the user's Desktop, and the save dialog opens in that same
            // folder.
            pathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveDialog.InitialDirectory = pathTextBox.Text;

            // targetKind starts at the inbox path; ResetForm switches it to deleted items for
            // modes 17–28.
            targetKind = "/Inbox";
            string outputName;
            if (folderMode)
            {
                DateTime now = DateTime.Now;
                // The stamp uses day, full month name in the current culture, year, then HH and
                // mm. Because HH is the 24-hour clock, 2 AM and 2 PM produce different names,
                // so runs twelve hours apart do not share a folder.
                outputName = now.ToString("dd_MMMM_yyyy__HH_mm");
                saveDialog.FileName = outputName;
                pathTextBox.Text = pathTextBox.Text + "\\" + outputName + "\\MailData";

            }
            else
            {
                DateTime now = DateTime.Now;
                string timeStamp = now.ToString("dd_MMMM_yyyy__HH_mm");
                // The stamp is appended directly after the closing parenthesis with no separator,
                // and both branches end in a MailData subfolder.
                outputName = "Office365 Export Results (outlook.office365.com)" + timeStamp;
                saveDialog.FileName = outputName;
                pathTextBox.Text = pathTextBox.Text + "\\" + outputName + "\\MailData";
            }

            // Each Remove shifts the later items down one position, so removing index 21 eight
            // times deletes the original items 21 through 28. This needs at least 29 items in the
            // list.
            if (includeOptionalFields == false)
            {
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();
                itemList.Items[21].Remove();

                confirmCheck.Visible = false;
            }
            // Returns true on every path that does not throw.
            return true;
        }
    }
}
