/*
 * Event handlers for the wizard form that drive its two-tab flow and pick its output target. Tab 0
 * shows the category list with browse enabled, tab 1 hides it and enables back, and both reset
 * handlers return to tab 0. The export handler chooses a dated file or a new dated folder from
 * exportMode and folderMode, writes the path to pathTextBox and records the kind of target in
 * targetKind. modeIndex and confirmCheck decide which store page the link handlers open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// Both branches set the same twelve controls, one to visible and one to hidden, so a
        /// filter control added to only one list keeps its old visibility after a toggle.
        /// </summary>
        private void ToggleAdvancedOptions(object sender, EventArgs e)
        {
            if (advancedCheck.Checked)
            {
                advancedPanel.Visible = true;
                dateCheckBox.Visible = true;
                fromCheckBox.Visible = true;
                archiveCheckBox.Visible = true;
                attachmentCheckBox.Visible = true;
                betweenLabel.Visible = true;
                endDatePicker.Visible = true;
                startDatePicker.Visible = true;
                endDateLabel.Visible = true;
                fromTextBox.Visible = true;
                toTextBox.Visible = true;
                subjectTextBox.Visible = true;
                return;
            }
            advancedPanel.Visible = false;
            dateCheckBox.Visible = false;
            fromCheckBox.Visible = false;
            archiveCheckBox.Visible = false;
            attachmentCheckBox.Visible = false;
            betweenLabel.Visible = false;
            endDatePicker.Visible = false;
            startDatePicker.Visible = false;
            endDateLabel.Visible = false;
            fromTextBox.Visible = false;
            toTextBox.Visible = false;
            subjectTextBox.Visible = false;
        }

        private void OpenHelp(object sender, EventArgs e)
        {
            // Only the exact modeIndex values tested here pick a specific page, and every other
            // value falls through to the general page.
            if (this.modeIndex == 34)
            {
                // On .NET Framework a URL passed to ProcessStartInfo is shell-executed by default,
                // which opens it in the default browser.
                Process.Start(new ProcessStartInfo("https://store.example/l/IBMNotesConverter"));
            }
            else if (this.modeIndex == 41 || this.modeIndex == 75)
            {
                // For modeIndex 41 or 75, confirmCheck decides between the specific page and the
                // general one.
                if (this.confirmCheck.Checked)
                {
                    Process.Start(new ProcessStartInfo("https://store.example/l/ZendeskAPIConverter"));
                    return;
                }
                Process process = Process.Start(new ProcessStartInfo("https://store.example/l/fulleverything"));
            }
            else
            {
                Process process2 = Process.Start(new ProcessStartInfo("https://store.example/l/fulleverything"));
            }
        }

        private void HandlePageLoaded(object sender, EventArgs e)
        {
        }

        private void HandlePageClosed(object sender, EventArgs e)
        {
        }

        private void FocusFirstResult(object sender, EventArgs e)
        {
            itemList.Visible = true;
            // Selecting index 0 and then reading SelectedItems[0] expects the list to hold at
            // least one item.
            itemList.SelectedIndex = 0;
            bool focus = itemList.Focus();
            itemList.FocusedItem = itemList.SelectedItems[0];
        }

        private void PickOutputPath(object sender, EventArgs e)
        {
            // Every mode other than 0 and 13 exports to a folder, as a new timestamped subfolder
            // inside the parent the user picks.
            if (this.exportMode != 0 && this.exportMode != 13)
            {
                if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                DateTime now = DateTime.Now;
                // The pattern gives day, month, year, 24-hour hour, minute and second, with no
                // zero padding.
                string timestamp = now.ToString("d-M-yyyy-H-m-s");
                string folderPath = folderDialog.SelectedPath;
                folderPath += "/Rennezo.Everything.Converted.ListOfFiles-" + timestamp;
                // CreateDirectory also succeeds when the folder already exists, and Windows
                // accepts the forward slash in the built path as a separator.
                Directory.CreateDirectory(folderPath);
                pathTextBox.Text = folderPath;
                // targetKind is "Folder" here and "Binary" in the file branches. A cancelled
                // dialog returns before this, so pathTextBox and targetKind keep their old
                // values.
                this.targetKind = "Folder";
                return;
            }
            if (this.exportMode == 0)
            {
                // In folder mode the suggested file name is the bare timestamp, while otherwise it
                // carries the same prefix as the folder name.
                if (this.folderMode)
                {
                    string fileName = DateTime.Now.ToString("d-M-yyyy-h-m-s");
                    saveDialog.FileName = fileName;
                    if (saveDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    pathTextBox.Text = saveDialog.FileName;
                    saveDialog.FileName = fileName;
                    this.targetKind = "Binary";
                    return;
                }
                string timestamp = DateTime.Now.ToString("d-M-yyyy-h-m-s");
                string suggestedName = "Rennezo.Everything.Converted-" + timestamp;
                saveDialog.FileName = suggestedName;
                if (saveDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                pathTextBox.Text = saveDialog.FileName;
                saveDialog.FileName = suggestedName;
                this.targetKind = "Binary";
                return;
            }
            if (this.exportMode == 13)
            {
                string timestamp = DateTime.Now.ToString("d-M-yyyy-h-m-s");
                string suggestedName = "Rennezo.Everything.Converted-" + timestamp;
                saveDialog.FileName = suggestedName;
                // The PDF filter is set on the shared saveDialog before it is shown.
                saveDialog.Filter = "PDF Files (*.pdf)|*.pdf";
                if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    pathTextBox.Text = saveDialog.FileName;
                    this.targetKind = "Binary";
                }
            }
        }

        private void HandleKeyDownSuppress(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Setting both flags also stops the KeyPress event, so the control this handler is
            // attached to never receives the typed characters.
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        private void OnTabSelectedIndexChanged(object sender, EventArgs e)
        {
            if (mainTabs.SelectedIndex == 0)
            {
                categoryList.Visible = true;
                backButton.Enabled = false;
                browseButton.Enabled = true;
                return;
            }
            if (mainTabs.SelectedIndex == 1)
            {
                browseButton.Enabled = false;
                backButton.Enabled = true;
                categoryList.Visible = false;
                // Only exportMode 0 adjusts these options. The date-stamp box shows only in folder
                // mode, and the charset box and format label are hidden either way.
                if (this.exportMode == 0)
                {
                    if (this.folderMode)
                    {
                        dateStampCheckBox.Visible = true;
                        filenameFormatComboBox.Visible = false;
                        filenameFormatLabel.Visible = false;
                        return;
                    }
                    dateStampCheckBox.Visible = false;
                    filenameFormatComboBox.Visible = false;
                    filenameFormatLabel.Visible = false;
                }
            }
        }

        private void HandleEmptyChanged(object sender, EventArgs e)
        {
        }

        private void ResetToList(object sender, EventArgs e)
        {
            categoryList.Visible = true;
            // Changing the tab raises OnTabSelectedIndexChanged only when the index actually
            // changes, so the state below is set directly and still applies when tab 0 is already
            // selected.
            mainTabs.SelectedIndex = 0;
            backButton.Enabled = false;
            browseButton.Enabled = true;
        }

        private void OpenManual(object sender, EventArgs e)
        {
            // modeIndex 19 opens its own page, and every other value opens the default one.
            if (this.modeIndex == 19)
            {
                Process.Start(new ProcessStartInfo("https://store.example/l/SageCRMConverter"));
                return;
            }
            Process.Start(new ProcessStartInfo("https://store.example/l/DominoConverter"));
        }

        private void OpenSupportSite(object sender, EventArgs e)
        {
            Process process = Process.Start(new ProcessStartInfo("https://store.example/l/fulleverything"));
        }

        private void ReturnToList(object sender, EventArgs e)
        {
            // These are the same steps as ResetToList.
            categoryList.Visible = true;
            mainTabs.SelectedIndex = 0;
            backButton.Enabled = false;
            browseButton.Enabled = true;
        }

        private void OpenWebsite(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://store.example/l/SlackConverter"));
        }

        private void HandleNoOpClick(object sender, EventArgs e)
        {
        }

        private void HandleListMouseDown(object sender, MouseEventArgs e)
        {
        }

        private void HandleListMouseUp(object sender, MouseEventArgs e)
        {
        }
    }
}
