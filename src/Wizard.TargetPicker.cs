/*
 * Reacts to the user's pick in the item list by showing or hiding the path, account, charset and
 * option controls. It fills in a default path or name built from the current time. It stores the
 * picked index in exportMode. The handlers share form fields: confirmCheck decides folderMode and
 * connectionMode, folderMode decides whether the date-stamp checkbox appears and which help page
 * opens, and most branches reset targetKind. Other handlers open help pages through the shell,
 * show a row menu for the grid's third column, and put the start page's controls back to their
 * first state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Net.Mail;
using Ui.Resources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {

        /// <summary>
        /// Lays out the page in three steps: reset the shared controls, take the picked row's text,
        /// then choose one of five layouts by exportMode (0, 17 to 28, 13, 15, and all the rest).
        /// Every branch returns or reaches the end of the method, so the resets must stay ahead of
        /// the branches. Without them, a control that an earlier pick made visible would stay on
        /// screen.
        /// </summary>
        private void OnPageSelected(object sender, System.EventArgs e)
        {
            int idx = itemList.SelectedIndex;

            // A SelectedIndex of -1 means no row is selected, so every control keeps its current
            // state.
            if (idx == -1)
            {
                return;
            }

            deleteCheckBox.Visible = false;
            dateStampLabel.Visible = false;
            dateStampCheckBox.Visible = false;
            // Restores the default caption here because the branches for 21 to 23, 14 and 16
            // overwrite it.
            dateStampCheckBox.Text = ResourceKeys.TrData(13172);

            // The options tab is removed on every pick, and nothing in this method adds it back.
            mainTabs.TabPages.Remove(optionsTab);

            // When confirmCheck is clear, folderMode is forced off. When it is ticked, folderMode
            // keeps whatever value it already had.
            if (confirmCheck.Checked == false)
            {
                folderMode = false;
                dateStampCheckBox.Visible = false;
            }

            filenameFormatComboBox.Visible = true;
            filenameFormatLabel.Visible = true;
            appendCheckBox.Visible = false;

            itemList.Hide();
            itemList.TabStop = true;

            BrightIdeasSoftware.OLVListItem olvItem = itemList.GetItem(idx);
            fileTypeComboBox.Text = olvItem.Text;

            // Clears the path and records exportMode before branching, so every layout starts from
            // an empty path box.
            pathTextBox.Text = "";
            browseOutputButton.Enabled = true;
            exportMode = idx;

            DateTime time;

            // Mode 0 uses a folder path that starts at the Desktop. formatCombo can be used only
            // while rememberCheckBox is ticked.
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
                rememberCheckBox.Visible = true;
                formatCombo.Visible = true;
                rememberCheckBox.Enabled = true;
                if (rememberCheckBox.Checked == true)
                    formatCombo.Enabled = true;
                else
                    formatCombo.Enabled = false;
                filenameFormatComboBox.Visible = false;
                filenameFormatLabel.Visible = false;
                filenameFormatComboBox.Enabled = false;
                filenameFormatLabel.Enabled = false;
                // The default path is the Desktop folder, then TrData(4630), then the name, then
                // TrData(26947). The dialog also starts in the Desktop folder.
                pathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveDialog.InitialDirectory = pathTextBox.Text;
                targetKind = ResourceKeys.TrData(40060);

                if (folderMode == true)
                {
                    dateStampCheckBox.Visible = true;
                    filenameFormatComboBox.Visible = false;
                    filenameFormatLabel.Visible = false;

                    // The name is the current time formatted with the pattern from TrData(26766),
                    // so it changes on each pick. In folder mode it is used bare; otherwise
                    // TrData(40073) is put in front of it.
                    time = DateTime.Now;
                    string docstring = time.ToString(ResourceKeys.TrData(26766));

                    saveDialog.FileName = docstring;
                    saveDialog.Filter = ResourceKeys.TrData(16937);
                    pathTextBox.Text = pathTextBox.Text + ResourceKeys.TrData(4630) + docstring + ResourceKeys.TrData(26947);
                    return;
                }
                else
                {
                    time = DateTime.Now;
                    string firstpart = time.ToString(ResourceKeys.TrData(26766));
                    string docstring = ResourceKeys.TrData(40073) + firstpart;
                    saveDialog.FileName = docstring;
                    saveDialog.Filter = ResourceKeys.TrData(16937);
                    pathTextBox.Text = pathTextBox.Text + ResourceKeys.TrData(4630) + docstring + ResourceKeys.TrData(26947);
                    return;
                }
            }

            // Every mode except 0 starts with remember and format hidden and disabled. Only modes
            // 17 to 28 switch them back on.
            rememberCheckBox.Visible = false;
            formatCombo.Visible = false;
            rememberCheckBox.Enabled = false;
            formatCombo.Enabled = false;

            // Modes 17 to 28 swap the path box and browse button for the name, email, host and
            // password fields.
            if ((exportMode == 17) || (exportMode == 18) || (exportMode == 19) || (exportMode == 20) || (exportMode == 21) || (exportMode == 22) ||
                (exportMode == 23) || (exportMode == 24) || (exportMode == 25) || (exportMode == 26) || (exportMode == 27) || (exportMode == 28))
            {
                deleteCheckBox.Visible = true;
                dateStampLabel.Visible = true;
                filenameFormatComboBox.Visible = false;
                filenameFormatLabel.Visible = false;

                // The label text depends on the mode. Despite the indentation, this is a single
                // if-else chain. Modes 23 and 28 use the same key, 40110.
                if (exportMode == 21) nameLabel.Text = ResourceKeys.TrData(14344);
                else
                    if (exportMode == 22) nameLabel.Text = ResourceKeys.TrData(17791);
                else
                        if (exportMode == 23) nameLabel.Text = ResourceKeys.TrData(40110);
                else
                            if (exportMode == 17) nameLabel.Text = ResourceKeys.TrData(47042);
                else
                                if (exportMode == 24) nameLabel.Text = ResourceKeys.TrData(47091);
                else
                                    if (exportMode == 18) nameLabel.Text = ResourceKeys.TrData(47144);
                else
                                        if (exportMode == 19) nameLabel.Text = ResourceKeys.TrData(47183);
                else
                                            if (exportMode == 20) nameLabel.Text = ResourceKeys.TrData(47230);
                else
                                                if (exportMode == 25) nameLabel.Text = ResourceKeys.TrData(47277);
                else
                                                    if (exportMode == 26) nameLabel.Text = ResourceKeys.TrData(47322);
                else
                                                        if (exportMode == 27) nameLabel.Text = ResourceKeys.TrData(47359);
                else
                                                            if (exportMode == 28) nameLabel.Text = ResourceKeys.TrData(40110);


                // Only modes 21, 22 and 23 show the date-stamp checkbox, with their own caption.
                // Outside folder mode it is unticked on each pick, so an earlier tick does not
                // carry over.
                if ((exportMode == 21) || (exportMode == 22) || (exportMode == 23))
                {
                    dateStampCheckBox.Visible = true;
                    dateStampCheckBox.Text = ResourceKeys.TrData(12060);
                    if (folderMode == false) dateStampCheckBox.Checked = false;
                }

                rememberCheckBox.Visible = true;
                formatCombo.Visible = true;
                rememberCheckBox.Enabled = true;
                if (rememberCheckBox.Checked == true)
                    formatCombo.Enabled = true;
                else
                    formatCombo.Enabled = false;

                targetKind = ResourceKeys.TrData(39003);
                filenameFormatComboBox.Visible = false;
                filenameFormatLabel.Visible = false;
                filenameFormatComboBox.Enabled = false;
                filenameFormatLabel.Enabled = false;

                // The append option is offered only for modes 17, 19, 20 and 24 to 28.
                if ((exportMode != 18) && (exportMode != 21) && (exportMode != 22) && (exportMode != 23))
                    appendCheckBox.Visible = true;
                else
                    appendCheckBox.Visible = false;

                folderLabel.Visible = false;
                pathTextBox.Visible = false;
                browseOutputButton.Visible = false;
                nameLabel.Visible = true;
                emailBox.Visible = true;
                targetPasswordLabel.Visible = true;
                passwordBox.Visible = true;

                // The path box is hidden in this branch but still gets the formatted time. Code
                // that reads pathTextBox later therefore sees a timestamp, not a path.
                time = DateTime.Now;
                string firstpart = time.ToString(ResourceKeys.TrData(26766));
                pathTextBox.Text = firstpart;

                // Modes 22 and 23 show the account box under the caption from TrData(17865). They
                // leave the path label and the comment box and label hidden.
                if ((exportMode == 22) || (exportMode == 23))
                {
                    accountLabel.Visible = true;
                    accountLabel.Text = ResourceKeys.TrData(17865);
                    accountBox.Visible = true;
                    pathLabel.Visible = false;
                    commentTextBox.Visible = false;
                    commentLabel.Visible = false;
                    return;
                }

                // Mode 28 is the only mode that shows the account box together with the path label
                // and the comment box and label.
                if (exportMode == 28)
                {
                    accountLabel.Text = ResourceKeys.TrData(47400);
                    accountLabel.Visible = true;
                    pathLabel.Visible = true;
                    accountBox.Visible = true;
                    commentTextBox.Visible = true;
                    commentLabel.Visible = true;
                    return;
                }

                // All other modes in 17 to 28 hide the account, path-label and comment controls.
                accountLabel.Visible = false;
                pathLabel.Visible = false;
                accountBox.Visible = false;
                commentTextBox.Visible = false;
                commentLabel.Visible = false;
                return;
            }

            // Mode 13 follows the mode 0 layout, but uses its own time pattern, filter and suffix.
            // It always puts the TrData(40073) prefix in front of the name, has no folder-mode
            // variant, and keeps remember and format hidden.
            if (exportMode == 13)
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
                pathTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveDialog.InitialDirectory = pathTextBox.Text;
                targetKind = ResourceKeys.TrData(40060);

                time = DateTime.Now;
                string firstpart = time.ToString(ResourceKeys.TrData(46339));
                string docstring = ResourceKeys.TrData(40073) + firstpart;
                saveDialog.FileName = docstring;
                saveDialog.Filter = ResourceKeys.TrData(46659);
                pathTextBox.Text = pathTextBox.Text + ResourceKeys.TrData(4630) + docstring + ResourceKeys.TrData(47431);
                return;
            }

            // The remaining modes start from a path box with the charset selector enabled. Mode
            // 15, and modes 4, 12, 14 and 16, then narrow this down.
            filenameFormatComboBox.Visible = true;
            filenameFormatLabel.Visible = true;
            filenameFormatComboBox.Enabled = true;
            filenameFormatLabel.Enabled = true;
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

            // Mode 15 looks under the ApplicationData folder plus TrData(47440). It takes the
            // first subdirectory whose name ends with TrData(47483). isPstOpen is cleared first,
            // so it ends up true only when such a folder is found.
            if (exportMode == 15)
            {
                isPstOpen = false;
                browseOutputButton.Visible = false;
                filenameFormatComboBox.Visible = false;
                filenameFormatLabel.Visible = false;
                filenameFormatComboBox.Enabled = false;
                filenameFormatLabel.Enabled = false;

                string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                baseDir += ResourceKeys.TrData(47440);

                // If the base folder does not exist, a warning is shown and the method returns.
                // The path box stays empty, isPstOpen stays false and exportRoot keeps its
                // previous value.
                if (!Directory.Exists(baseDir))
                {
                    string message = ResourceKeys.TrData(46151);
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result = MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                    return;
                }

                targetKind = ResourceKeys.TrData(39003);

                DirectoryInfo dInfo = new DirectoryInfo(baseDir);
                string userdir = string.Empty;

                // The first match in enumeration order wins. If several subdirectories have names
                // with that ending, the others are ignored.
                foreach (var d in dInfo.EnumerateDirectories())
                {
                    if (d.Name.EndsWith(ResourceKeys.TrData(47483)))
                    {
                        // We got the directory...
                        userdir = d.FullName;
                        break;
                    }
                }

                // userdir is still empty when no subdirectory matched. That case leads to the
                // warning from TrData(47539).
                if (userdir.Length > 0)
                {
                    // The match, plus the suffix TrData(47500), becomes exportRoot and is shown in
                    // the path box. The browse button stays hidden in this mode, so the user
                    // cannot pick a different path.
                    isPstOpen = true;
                    userdir += ResourceKeys.TrData(47500);
                    exportRoot = userdir;
                    pathTextBox.Text = exportRoot;

                    return;
                }
                else
                {
                    string message = ResourceKeys.TrData(47539);
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result = MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);

                    return;
                }
            }


            // Modes 4, 12, 14 and 16 hide the charset selector. Modes 14 and 16 show the
            // date-stamp checkbox only in folder mode, each with its own caption.
            if (((exportMode == 4) || (exportMode == 12) || (exportMode == 14) || (exportMode == 16)))
            {
                filenameFormatComboBox.Visible = false;
                filenameFormatLabel.Visible = false;
                filenameFormatComboBox.Enabled = false;
                filenameFormatLabel.Enabled = false;

                if (((exportMode == 14) || (exportMode == 16)) && (folderMode == true))
                {
                    dateStampCheckBox.Visible = true;
                    if (exportMode == 16)
                        dateStampCheckBox.Text = ResourceKeys.TrData(38917);
                    else
                        dateStampCheckBox.Text = ResourceKeys.TrData(38960);
                }

            }
            else
            {
                filenameFormatComboBox.Visible = true;
                filenameFormatLabel.Visible = true;
                filenameFormatComboBox.Enabled = true;
                filenameFormatLabel.Enabled = true;
            }

            // All modes that reach this point get the Desktop folder, then TrData(29289), then the
            // formatted time. Unlike modes 0 and 13, no file suffix is added.
            time = DateTime.Now;
            string formattedTime = time.ToString(ResourceKeys.TrData(26766));
            string exportPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            exportPath = exportPath + ResourceKeys.TrData(29289) + formattedTime;
            pathTextBox.Text = exportPath;
            targetKind = ResourceKeys.TrData(39003);

        }

        private void OnPlaceholderClick2(object sender, System.EventArgs e)
        {
        }

        private void OnCellClicked(object sender, BrightIdeasSoftware.CellClickEventArgs e)
        {
        }

        private void OnListKeyPressed(object sender, KeyEventArgs e)
        {
        }

        private void OnColumnHeaderClicked(object sender, ColumnClickEventArgs e)
        {
        }

        private void OnListMouseDown(object sender, System.EventArgs e)
        {
            // Setting Capture makes the list receive mouse input even after the pointer leaves it.
            itemList.Capture = true;
        }

        /// <summary>
        /// For modeIndex 5, 41 and 75, only the details and advanced labels change, and
        /// connectionMode is left as it is. Mode 5 has its own details text, while 41 and 75 share
        /// one. For every other modeIndex, connectionMode becomes 0 when confirmCheck is ticked and
        /// 1 when it is clear.
        /// </summary>
        private void OnTextModeChanged(object sender, System.EventArgs e)
        {
            if ((modeIndex == 5) || (modeIndex == 41) || (modeIndex == 75))
            {
                if (modeIndex == 5)
                    detailsLabel.Text = ResourceKeys.TrData(11865);
                else
                    detailsLabel.Text = ResourceKeys.TrData(17647);

                // The two labels are visible only while confirmCheck is ticked.
                if (confirmCheck.Checked == true)
                {
                    detailsLabel.Visible = true;
                    advancedLabel.Visible = true;
                    return;
                }

                detailsLabel.Visible = false;
                advancedLabel.Visible = false;
                return;
            }

            if (confirmCheck.Checked == true)
            {
                connectionMode = 0;
                return;
            }

            connectionMode = 1;
        }

        /// <summary>
        /// The page from TrData(46453), the same one OpenHelpLink opens, is used only in folder
        /// mode with mode 21, 22 or 23. Every other case opens TrData(47707). On .NET Framework,
        /// ProcessStartInfo uses the shell by default, so the string is opened by whatever the
        /// shell links to it.
        /// </summary>
        private void OnHelpRequested(object sender, System.EventArgs e)
        {
            if (folderMode == true)
            {
                if ((exportMode == 21) || (exportMode == 22) || (exportMode == 23))
                {
                    Process.Start(new ProcessStartInfo(ResourceKeys.TrData(46453)));
                    return;
                }
            }

            Process.Start(new ProcessStartInfo(ResourceKeys.TrData(47707)));
        }

        private void OpenHelpLink(object sender, System.EventArgs e)
        {
            Process.Start(new ProcessStartInfo(ResourceKeys.TrData(46453)));
        }

        private void OnGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 means the header was clicked, so nothing happens.
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex == 2)
                {
                    // The row index is stored in the menu's Tag so the menu's item handlers know
                    // which row they act on. The menu opens at the mouse pointer.
                    cellMenu.Tag = e.RowIndex;
                    cellMenu.Show(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Returns to tab 1 and restores the layout that shows the account fields. It hides the
        /// progress bar, the output text and the path controls, and enables the name, password,
        /// account and comment inputs.
        /// </summary>
        private void ResetToStartPage(object sender, System.EventArgs e)
        {
            mainTabs.SelectedIndex = 1;
            progressBar.Visible = false;
            outputLabel.Visible = false;
            outputLabel.Text = "";
            targetKind = ResourceKeys.TrData(39003);
            filenameFormatComboBox.Enabled = false;
            filenameFormatComboBox.Visible = false;
            filenameFormatLabel.Visible = false;
            // Clears isDirectoryScanned and lets the user pick a file type again.
            isDirectoryScanned = false;
            fileTypeComboBox.Enabled = true;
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
            // Sets the cancel button's caption back to the text from TrData(8715).
            convertButton.Text = ResourceKeys.TrData(8715);
        }

    }
}
