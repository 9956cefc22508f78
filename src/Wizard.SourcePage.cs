/*
 * Builds export file names from a message's subject, sender and date, opens web pages chosen by
 * edition flags, rearranges the wizard's inputs for the selected source and starts the account
 * connection in the background. BuildFileName reads the instance field filenameFormat to pick one
 * of ten name layouts. ResetLayoutForMode first restores default control states and then stores a
 * translated modeIndex, which OnStartClick later reads. OnStartClick checks the inputs, locks the
 * controls and copies the trimmed text into fields before it starts exportThread on
 * ConnectAccount, so the worker sees final values.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Ui.Resources;

namespace QuadeRio {
    public partial class Wizard : Form {
        /// <summary>
        /// Any part that cannot be read stays an empty string, so the name still forms with a gap;
        /// a filenameFormat outside 0 to 9 matches no branch and returns an empty string. No
        /// extension is added here.
        /// </summary>
        private string BuildFileName(Aspose.Email.Mapi.MapiMessage msg, Aspose.Email.MailMessage oMail, int messageIndex, string PathSlashed) {
            string fileName = string.Empty;
            string subject = string.Empty;
            string senderText = string.Empty;
            string day = string.Empty;
            string month = string.Empty;
            string year = string.Empty;
            string hour = string.Empty;
            string minute = string.Empty;
            string second = string.Empty;
            try {
                // If Subject is null, ToString throws and the empty catch leaves subject empty.
                if (oMail.Subject.ToString().Length > 0) {
                    subject = oMail.Subject.ToString();
                    // Characters that Windows forbids in file names, plus tab and newline, become
                    // underscores. For example "Re: Q?" becomes "Re_ Q_".
                    subject = subject.Replace(':', '_');
                    subject = subject.Replace('*', '_');
                    subject = subject.Replace('?', '_');
                    subject = subject.Replace('>', '_');
                    subject = subject.Replace('<', '_');
                    subject = subject.Replace('|', '_');
                    subject = subject.Replace('\"', '_');
                    subject = subject.Replace('\\', '_');
                    subject = subject.Replace('/', '_');
                    subject = subject.Replace('\t', '_');
                    subject = subject.Replace('\n', '_');
                }
            }
            catch { }
            try {
                // The whole text of From is used, cleaned the same way as the subject.
                if (oMail.From.ToString().Length > 0) {
                    senderText = oMail.From.ToString();
                    senderText = senderText.Replace(':', '_');
                    senderText = senderText.Replace('*', '_');
                    senderText = senderText.Replace('?', '_');
                    senderText = senderText.Replace('>', '_');
                    senderText = senderText.Replace('<', '_');
                    senderText = senderText.Replace('|', '_');
                    senderText = senderText.Replace('"', '_');
                    senderText = senderText.Replace('\\', '_');
                    senderText = senderText.Replace('/', '_');
                    senderText = senderText.Replace('\t', '_');
                    senderText = senderText.Replace('\n', '_');
                }
            }
            catch { }
            try {
                // When the mail date's text equals this resource value, the date parts come from
                // the MAPI message's DeliveryTime instead.
                if (oMail.Date.ToString() != ResourceKeys.GetString(29869)) {
                    // Parts are not zero-padded: 5 March 2021 at 09:07:03 gives "5", "3", "2021",
                    // "9", "7", "3".
                    day = oMail.Date.Day.ToString();
                    month = oMail.Date.Month.ToString();
                    year = oMail.Date.Year.ToString();
                    hour = oMail.Date.Hour.ToString();
                    minute = oMail.Date.Minute.ToString();
                    second = oMail.Date.Second.ToString();
                }
                else {
                    // The time parts come from DeliveryTime itself, not from its Date, which is
                    // truncated to midnight.
                    day = msg.DeliveryTime.Date.Day.ToString();
                    month = msg.DeliveryTime.Date.Month.ToString();
                    year = msg.DeliveryTime.Date.Year.ToString();
                    hour = msg.DeliveryTime.Hour.ToString();
                    minute = msg.DeliveryTime.Minute.ToString();
                    second = msg.DeliveryTime.Second.ToString();
                }
            }
            catch {
            }
            // Format 0 is subject, separator 25734, then day, month and year joined by separator
            // 13857. For subject "Hi" on 5 March 2021 that is "Hi", sep 25734, "5", sep 13857,
            // "3", sep 13857, "2021".
            if (filenameFormat == 0) {
                fileName = subject + ResourceKeys.GetString(25734) + day + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + year;
            }
            if (filenameFormat == 1) {
                fileName = senderText + ResourceKeys.GetString(25734) + subject + ResourceKeys.GetString(25734) + year + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + day;
            }
            if (filenameFormat == 2) {
                fileName = senderText + ResourceKeys.GetString(25734) + subject + ResourceKeys.GetString(25734) + day + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + year;
            }
            if (filenameFormat == 3) {
                fileName = day + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + year + ResourceKeys.GetString(25734) + senderText + ResourceKeys.GetString(25734) + subject;
            }
            if (filenameFormat == 4) {
                // Format 4 is the only layout with seconds; separator 16748 sits between the date
                // and the hour.
                fileName = year + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + day + ResourceKeys.GetString(16748) + hour + ResourceKeys.GetString(25734) + minute + ResourceKeys.GetString(25734) + second + ResourceKeys.GetString(25734) + senderText + ResourceKeys.GetString(25734) + subject;
            }
            if (filenameFormat == 5) {
                // Formats 5 and 6 join hour and minute with nothing between, each padded to two
                // digits, so 9:05 gives "0905" and 19:05 gives "1905".
                fileName = year + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + day + ResourceKeys.GetString(13857) + hour.PadLeft(2, '0') + minute.PadLeft(2, '0');
            }
            if (filenameFormat == 6) {
                fileName = senderText + ResourceKeys.GetString(25734) + year + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + day + ResourceKeys.GetString(13857) + hour.PadLeft(2, '0') + minute.PadLeft(2, '0');
            }
            if (filenameFormat == 7) {
                fileName = month + ResourceKeys.GetString(13857) + day + ResourceKeys.GetString(13857) + year + ResourceKeys.GetString(25734) + subject + ResourceKeys.GetString(25734) + senderText;
            }
            if (filenameFormat == 8) {
                fileName = year + ResourceKeys.GetString(13857) + month + ResourceKeys.GetString(13857) + day + ResourceKeys.GetString(25734) + senderText + ResourceKeys.GetString(25734) + subject;
            }
            // Format 9 ignores the message content and uses only its position number.
            if (filenameFormat == 9) fileName = messageIndex.ToString();
            return fileName;
        }
        private void OnWizardLoad(object sender, System.EventArgs e) {
            LoadEdition();
            InitializeForm();
        }
        /// <summary>
        /// Flags are tested in a fixed priority, readme first, then standard, trial and help, so
        /// the first true flag decides the page. If none is set, the fallback resource opens.
        /// </summary>
        private void OpenProductLink(object sender, LinkLabelLinkClickedEventArgs e) {
            if (IsReadmeRequested) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(2868));
                return;
            }
            if (isStandardEdition) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(2953));
                return;
            }
            if (isTrialEdition) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(3036));
                return;
            }
            if (IsHelpEnabled) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(3147));
                return;
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3256)));
        }
        /// <summary>
        /// Uses the same targets and the same flag priority as OpenProductLink.
        /// </summary>
        private void OpenPurchaseLink(object sender, LinkLabelLinkClickedEventArgs e) {
            if (IsReadmeRequested) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(2868));
                return;
            }
            if (isStandardEdition) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(2953));
                return;
            }
            if (isTrialEdition) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(3036));
                return;
            }
            if (IsHelpEnabled) {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(3147));
                return;
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3256)));
        }
        /// <summary>
        /// Keeps the same flag priority as the other link handlers but opens a separate set of
        /// resources.
        /// </summary>
        private void OpenDocumentationLink(object sender, LinkLabelLinkClickedEventArgs e) {
            if (IsReadmeRequested) {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3315)));
                return;
            }
            if (isStandardEdition) {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3372)));
                return;
            }
            if (isTrialEdition) {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3435)));
                return;
            }
            if (IsHelpEnabled) {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3500)));
                return;
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(3565)));
        }
        private void OnWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
        }
        private void ResetLayoutForMode(object sender, System.EventArgs e) {
            // An exception in these first resets is ignored, so the rest of the reset still runs.
            try {
                deleteCheckBox.Visible = false;
                dateStampLabel.Visible = false;
                dateStampCheckBox.Visible = false;
                dateStampCheckBox.Text = ResourceKeys.GetString(13172);
                mainTabs.TabPages.Remove(optionsTab);
                itemList.SelectedIndex = 0;
            }
            catch { }
            confirmCheck.Visible = true;
            confirmCheck.Text = ResourceKeys.GetString(17921);
            confirmCheck.Checked = false;
            detailsLabel.Visible = false;
            detailsGroup.Enabled = true;
            filterGroup.Visible = false;
            actionGroup.Visible = false;
            domainBox.Text = ResourceKeys.GetString(11507);
            domainBox.Visible = true;
            captionLabel.Visible = true;
            optionalTextBox.Text = string.Empty;
            detailLabel2.Text = ResourceKeys.GetString(12114);
            firstInputLabel.Text = ResourceKeys.GetString(12201);
            advancedLabel.Visible = false;
            loginSuffix = string.Empty;
            // TryParse sets imapPort to 0 when the text is not a number.
            Int32.TryParse(commentTextBox.Text, out imapPort);
            // Selections 0 and 1 are mapped to the codes 41 and 75. Any other selection keeps the
            // raw index with only the defaults above applied. OnStartClick treats the values 16
            // and 34 specially.
            modeIndex = categoryList.SelectedIndex;
            if (modeIndex == 0)
            {
                modeIndex = 41;
                detailsLabel.Text = ResourceKeys.GetString(17647);
                filterGroup.Visible = true;
                filterGroup.Text = string.Empty;
                captionLabel.Visible = false;
                domainBox.Visible = false;
                detailLabel2.Text = ResourceKeys.GetString(17791);
                firstInputLabel.Text = ResourceKeys.GetString(17828);
                detailLabel.Text = ResourceKeys.GetString(17865);
                lastMessage = ResourceKeys.GetString(17892);
                // The confirm box appears only when includeOptionalFields is set. The details and
                // advanced labels follow the box's current checked state.
                if (includeOptionalFields) {
                    confirmCheck.Text = ResourceKeys.GetString(12060);
                    confirmCheck.Visible = true;
                    if (confirmCheck.Checked) {
                        detailsLabel.Visible = true;
                        advancedLabel.Visible = true;
                    }
                }
                else {
                    confirmCheck.Visible = false;
                }
                return;
            }
            // Matches the branch for selection 0 except for the code 75 and the label text 40110.
            if (modeIndex == 1)
            {
                modeIndex = 75;
                detailsLabel.Text = ResourceKeys.GetString(17647);
                filterGroup.Visible = true;
                filterGroup.Text = string.Empty;
                captionLabel.Visible = false;
                domainBox.Visible = false;
                detailLabel2.Text = ResourceKeys.GetString(40110);
                firstInputLabel.Text = ResourceKeys.GetString(17828);
                detailLabel.Text = ResourceKeys.GetString(17865);
                lastMessage = ResourceKeys.GetString(17892);
                if (includeOptionalFields) {
                    confirmCheck.Text = ResourceKeys.GetString(12060);
                    confirmCheck.Visible = true;
                    if (confirmCheck.Checked) {
                        detailsLabel.Visible = true;
                        advancedLabel.Visible = true;
                    }
                }
                else {
                    confirmCheck.Visible = false;
                }
                return;
            }
        }
        private void OnColumnClick(object sender, ColumnClickEventArgs e) {
        }
        /// <summary>
        /// Any typed character that is neither a digit nor a control key is discarded, so Backspace
        /// still works.
        /// </summary>
        private void OnDigitsOnlyKeyPress(object sender, KeyPressEventArgs e) {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)) e.Handled = true;
        }
        private void OnStartClick(object sender, System.EventArgs e) {
            // Both inputs are required. Nothing is disabled yet, so the user can correct them and
            // try again.
            if (firstInputBox.Text == string.Empty || filterTextBox.Text == string.Empty) {
                MessageBox.Show(ResourceKeys.GetString(40157), dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            try {
                // In mode 34 this optional value is refused. A warning is shown and a page opens
                // before any control is locked.
                if (modeIndex == 34 && optionalTextBox.Text == ResourceKeys.GetString(40268)) {
                    MessageBox.Show(ResourceKeys.GetString(40315), dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ResourceKeys.GetString(40617)));
                    return;
                }
                // The controls are locked before the worker starts so that a second click cannot
                // start another connection.
                folderTree.Nodes.Clear();
                startButton.Enabled = false;
                firstInputBox.Enabled = false;
                filterTextBox.Enabled = false;
                resetButton.Enabled = false;
                confirmCheck.Enabled = false;
                // Mode 16 reads domainBox as a port. Text that is not a number, or a value above
                // 65535, makes Convert.ToUInt16 throw. The outer catch then enables the inputs
                // again.
                if (modeIndex == 16) {
                    if (domainBox.Text == string.Empty) {
                        MessageBox.Show(ResourceKeys.GetString(40714), dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        startButton.Enabled = true;
                        firstInputBox.Enabled = filterTextBox.Enabled = resetButton.Enabled = confirmCheck.Enabled = true;
                        return;
                    }
                    imapPort = Convert.ToUInt16(domainBox.Text);
                }
                // The thread is only created here. Start comes after firstInputValue, sourcePassword
                // and the trimmed folder name are set, so ConnectAccount reads the final values.
                exportThread = new Thread(new ThreadStart(ConnectAccount));
                firstInputValue = firstInputBox.Text.Trim();
                sourcePassword = filterTextBox.Text.Trim();
                try {
                    // A non-empty folder name is trimmed and written back to the box.
                    string strFolderName = optionalTextBox.Text;
                    if (strFolderName.Length > 0) {
                        strFolderName = optionalTextBox.Text.Trim();
                        optionalTextBox.Text = strFolderName;
                    }
                }
                catch { }
                exportThread.Start();
            }
            catch {
                // On any failure the start button and the inputs are enabled again.
                startButton.Enabled = true;
                firstInputBox.Enabled = filterTextBox.Enabled = resetButton.Enabled = confirmCheck.Enabled = true;
            }
        }
    }
}
