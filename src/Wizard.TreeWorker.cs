/*
 * Event handlers for the wizard form that share the dialogTitle caption and several state fields.
 * A reset prompt clears the connection inputs and the folder tree and disables the second tab. A
 * background worker's DoWork handler fills the tree. A yes/no prompt stores its answer in
 * cancelRequested. A worker-completion handler selects the first list item, enables the filter
 * controls and proposes an export path on the desktop whose file name carries the current
 * timestamp.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ui.Resources;

namespace QuadeRio
{
	/// <summary>
	/// Summary description for Wizard.
	/// </summary>
	public partial class Wizard : System.Windows.Forms.Form
	{
		#region UI elements selection changed event handlers

        private void OnResetClicked(object sender, EventArgs e)
        {
            // Only a Yes answer changes the form; answering No leaves every field and the tree as
            // they were.
            string question = ResourceKeys.GetString(44150);
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result = MessageBox.Show(question, dialogTitle, buttons, MessageBoxIcon.Question);
            if (result == DialogResult.Yes){
                firstInputBox.Text = string.Empty; 
                filterTextBox.Text = string.Empty;
                categoryList.Visible = true;
                connectionStatusLabel.Text = string.Empty;
                folderTree.Nodes.Clear(); 
                // The TabPages indexer throws ArgumentOutOfRangeException unless the control has
                // at least two pages.
                TabPage secondTab = this.mainTabs.TabPages[ 1 ];
                secondTab.Enabled = false;
             }

        }

        private void OnTreeWorkDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // An exception from FillTree ends the worker and reaches OnLoadCompleted as its
            // completion arguments' Error.
            FillTree();
        }

        private void ConfirmStop(object sender, EventArgs e)
        {
            string question = ResourceKeys.GetString(35436);
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            DialogResult result = MessageBox.Show(question, dialogTitle, buttons, MessageBoxIcon.Question);
            // Each answer overwrites the flag, so cancelRequested reflects only the latest prompt
            // and never an earlier one.
            if (result == DialogResult.Yes) { cancelRequested = true; }
            else { cancelRequested = false; }
        }

        private void OnLoadCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A fill that failed is reported as the fill's own failures are, and the form is reset.
            if (e.Error != null)
            {
                MessageBox.Show(Strings.OPENSTOREFAILMSG, dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ResetForm();
                return;
            }
            // Both this selection and GetItem(0) below assume itemList already holds at least one
            // item.
            itemList.SelectedIndex = 0;
            // Because exportMode is set to 0 here, the branch further down is always taken when
            // this handler runs.
            exportMode = 0;
            fileTypeComboBox.Enabled = true;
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
            deleteCheckBox.Visible = false;
            dateStampLabel.Visible = false;
            dateStampCheckBox.Visible = false;
            filenameFormatComboBox.Visible = true;
            filenameFormatLabel.Visible = true;
            appendCheckBox.Visible = false;
            BrightIdeasSoftware.OLVListItem firstItem = itemList.GetItem(0);
            // The combo box shows the first item's text, and the path is cleared before the branch
            // below rebuilds it.
            fileTypeComboBox.Text = firstItem.Text;            pathTextBox.Text = "";
            browseOutputButton.Enabled = true;
            if (exportMode == 0)
            {
                folderLabel.Visible = true;
                pathTextBox.Visible = true;
                browseOutputButton.Visible = true;
                nameLabel.Visible = false;
                emailBox.Visible = false;
                targetPasswordLabel.Visible = false;
                passwordBox.Visible = false;
                accountLabel.Visible = false;
                pathLabel.Visible = false;
                accountBox.Visible = false;
                commentTextBox.Visible = false;
                commentLabel.Visible = false;
                appendCheckBox.Visible = false;
                filenameFormatComboBox.Visible = false;
                filenameFormatLabel.Visible = false;
                filenameFormatComboBox.Enabled = false;
                filenameFormatLabel.Enabled = false;
                // The desktop folder serves as both the visible path and the save dialog's
                // starting directory, and the proposed file name is appended to it further down.
                pathTextBox.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                saveDialog.InitialDirectory = pathTextBox.Text;
                targetKind = ResourceKeys.GetString(40060);
                // The two cases differ only in the file name and the extra controls: with
                // folderMode set, the name is the formatted timestamp alone and the date-stamp
                // checkbox is shown.
                if (folderMode)
                {
                   dateStampCheckBox.Visible = true;
                   filenameFormatComboBox.Visible = false;
                   filenameFormatLabel.Visible = false;
                   DateTime dateTime = DateTime.Now;
                   // DateTime.ToString with a custom pattern from the resource table turns the
                   // current local time into the name part, so each run proposes a different name.
                   string excelDate = dateTime.ToString(ResourceKeys.GetString(26766));
                   string initiateFilename = excelDate;
                   saveDialog.FileName = initiateFilename;
                   saveDialog.Filter = ResourceKeys.GetString(16937);
                   // The proposed path is built as desktop folder + separator string + file name +
                   // suffix string, all but the name and the folder taken from resources.
                   pathTextBox.Text = pathTextBox.Text + ResourceKeys.GetString(4630) + initiateFilename + ResourceKeys.GetString(26947);
                }
                else
                {
                    DateTime dateTime = DateTime.Now;                    
                    string excelDate = dateTime.ToString(ResourceKeys.GetString(26766));
                    // Outside folderMode a resource prefix is placed before the same timestamp, so
                    // the name is prefix followed by the date text.
                    string initiateFilename = ResourceKeys.GetString(40073) + excelDate;	
                    saveDialog.FileName = initiateFilename; 
                    saveDialog.Filter = ResourceKeys.GetString(16937);
                    pathTextBox.Text = pathTextBox.Text + ResourceKeys.GetString(4630) + initiateFilename + ResourceKeys.GetString(26947);
                 }
            }
        }
		#endregion
	}
}
