/*
 * Starts or pauses a conversion job from one click handler, choosing its action from the caption
 * of convertButton. When no job is running it gathers the checked entries from folderTree, checks
 * the advanced filter inputs, writes a timestamped header and the chosen mode to the log, then
 * launches the work for the current exportMode. Modes 17 to 28 run through exportWorker, and every
 * other mode gets a new workerThread whose start method depends on both exportMode and
 * targetKind. Before a job starts, convertButton gets the caption that marks a running job, so
 * the next click takes the pause branch, and most inputs are disabled so settings stay fixed for
 * the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Ui.Resources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        private void RunButtonClick(object sender, EventArgs e)
        {
            try
            {
                // When convertButton shows the caption this method gives it at launch, a job is
                // treated as running, so the click asks a question instead of starting another
                // job. The job runs on while the question is shown: suspending its thread could
                // stop it inside a lock the UI needs.
                if (convertButton.Text == StringResources.ResourceKeys.GetString(13422))
                {
                    // Yes sets isDirectoryScanned to true and any other answer sets it to false,
                    // so each pause overwrites the choice made at an earlier pause.
                    if (MessageBox.Show(StringResources.ResourceKeys.GetString(35436), dialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        isDirectoryScanned = true;
                    else
                        isDirectoryScanned = false;
                }
                else
                {
                    // CollectCheckedPaths walks the whole tree, returns the selected entries and
                    // fills tagsList through the ref parameter, so both lists come from the same
                    // pass.
                    List<string> tagsList = new List<string>();
                    List<string> itemlist = CollectCheckedPaths(folderTree.Nodes
                        , ref tagsList);
                    // An empty selection warns and returns before any field is touched, so
                    // srcMboxFiles and the selection properties keep their values from the last
                    // run.
                    if (itemlist.Count == 0)
                    {
                        string message = StringResources.ResourceKeys.GetString(44255);
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // srcMboxFiles is cleared before it is filled again so paths from an earlier
                    // run do not pile up, while ListSelectedTags and ListSelectedPath take the
                    // list objects themselves, not copies.
                    srcMboxFiles.Clear();
                    ListSelectedTags = tagsList;
                    ListSelectedPath = itemlist;
                    // Each selected entry is copied into srcMboxFiles; with three checked folders
                    // srcMboxFiles holds 3 entries and the progress bar below gets a Maximum of 3,
                    // one step per source.
                    for (int i = 0; i < itemlist.Count; i++)
                    {
                        srcMboxFiles.Add(itemlist[i]
                            .ToString());
                    }
                    rootLabel = strSourceDirectory;
                    progressBar.Maximum = srcMboxFiles.Count;
                    if (srcMboxFiles.Count == 0)
                    {
                        string message = StringResources.ResourceKeys.GetString(44397);
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // The filter inputs are checked only when advancedCheck is ticked. Each ticked
                    // box needs its text box to be non-empty, in this order: subject, from, then
                    // the box that pairs attachmentCheckBox with toTextBox. The first failure
                    // shows its message and returns. Only Length is tested, so a box holding
                    // spaces passes.
                    if (advancedCheck.Checked)
                    {
                        if (archiveCheckBox.Checked && subjectTextBox.Text.Length == 0)
                        {
                            string message = StringResources.ResourceKeys.GetString(44450);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            return;
                        }
                        if (fromCheckBox.Checked && fromTextBox.Text.Length == 0)
                        {
                            string message = StringResources.ResourceKeys.GetString(44527);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            return;
                        }
                        if (attachmentCheckBox.Checked && toTextBox.Text.Length == 0)
                        {
                            string message = StringResources.ResourceKeys.GetString(44598);
                            MessageBoxButtons buttons = MessageBoxButtons.OK;
                            MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    // Called with -1 before any logging or worker is set up.
                    UpdateProgressStatus(-1);
                    // Failures while the log header is built or written are swallowed by the empty
                    // catch below, so the run still goes on to launch.
                    try
                    {
                        // The path is outputFolder with a fixed suffix appended. When a file
                        // exists there, only the two log lines below are written, and nothing
                        // later depends on this test.
                        string tempFolderPath = outputFolder + StringResources.ResourceKeys.GetString(18632);
                        if (File.Exists(tempFolderPath) == true)
                        {
                            WriteLogLine("Attachment Folder delete successfully");
                            WriteLogLine("");
                        }
                        // The header is the current time in a fixed format behind a fixed prefix,
                        // framed above and below by the same separator line.
                        DateTime dt = DateTime.Now;
                        string dateForMessage = dt.ToString(StringResources.ResourceKeys.GetString(26766));
                        string tempName = StringResources.ResourceKeys.GetString(44665) + dateForMessage;
                        WriteLogLine(StringResources.ResourceKeys.GetString(44706));
                        WriteLogLine(tempName);
                        WriteLogLine(StringResources.ResourceKeys.GetString(44706));
                        // Each exportMode from 0 to 28 logs its own line, and any other value logs
                        // nothing here.
                        if (exportMode == 0) WriteLogLine(StringResources.ResourceKeys.GetString(44864)); else if (exportMode == 1) WriteLogLine(StringResources.ResourceKeys.GetString(44899)); else if (exportMode == 2) WriteLogLine(StringResources.ResourceKeys.GetString(44934)); else if (exportMode == 3) WriteLogLine(StringResources.ResourceKeys.GetString(44969)); else if (exportMode == 4) WriteLogLine(StringResources.ResourceKeys.GetString(45006)); else if (exportMode == 5) WriteLogLine(StringResources.ResourceKeys.GetString(45043)); else if (exportMode == 6) WriteLogLine(StringResources.ResourceKeys.GetString(45078)); else if (exportMode == 7) WriteLogLine(StringResources.ResourceKeys.GetString(45115)); else if (exportMode == 8) WriteLogLine(StringResources.ResourceKeys.GetString(45150)); else if (exportMode == 9) WriteLogLine(StringResources.ResourceKeys.GetString(45185)); else if (exportMode == 10) WriteLogLine(StringResources.ResourceKeys.GetString(45220)); else if (exportMode == 11) WriteLogLine(StringResources.ResourceKeys.GetString(45255)); else if (exportMode == 12) WriteLogLine(StringResources.ResourceKeys.GetString(45318)); else if (exportMode == 13) WriteLogLine(StringResources.ResourceKeys.GetString(45353)); else if (exportMode == 14) WriteLogLine(StringResources.ResourceKeys.GetString(45404)); else if (exportMode == 15) WriteLogLine(StringResources.ResourceKeys.GetString(45445)); else if (exportMode == 16) WriteLogLine(StringResources.ResourceKeys.GetString(45496)); else if (exportMode == 17) WriteLogLine(StringResources.ResourceKeys.GetString(45531)); else if (exportMode == 18) WriteLogLine(StringResources.ResourceKeys.GetString(45570)); else if (exportMode == 19) WriteLogLine(StringResources.ResourceKeys.GetString(45621)); else if (exportMode == 20) WriteLogLine(StringResources.ResourceKeys.GetString(45660)); else if (exportMode == 21) WriteLogLine(StringResources.ResourceKeys.GetString(45709)); else if (exportMode == 22) WriteLogLine(StringResources.ResourceKeys.GetString(45758)); else if (exportMode == 23) WriteLogLine(StringResources.ResourceKeys.GetString(45817)); else if (exportMode == 24) WriteLogLine(StringResources.ResourceKeys.GetString(45890)); else if (exportMode == 25) WriteLogLine(StringResources.ResourceKeys.GetString(45933)); else if (exportMode == 26) WriteLogLine(StringResources.ResourceKeys.GetString(45980)); else if (exportMode == 27) WriteLogLine(StringResources.ResourceKeys.GetString(46039)); else if (exportMode == 28) WriteLogLine(StringResources.ResourceKeys.GetString(46082));
                    }
                    catch
                    {
                    }
                    // Modes 17 to 28 are tested before pathTextBox, so they start even when the
                    // path box is empty. They skip directory creation and run on exportWorker
                    // instead of a new thread.
                    if (exportMode == 17 || exportMode == 18 || exportMode == 19 || exportMode == 20 || exportMode == 21 || exportMode == 22 || exportMode == 23 || exportMode == 24 || exportMode == 25 || exportMode == 26 || exportMode == 27 || exportMode == 28)
                    {
                        String timestamp = string.Empty;
                        // Mode 20 formats the timestamp with its own format string, and the other
                        // modes in this group share the format used for the log header.
                        if (exportMode == 20)
                        {
                            DateTime now = DateTime.Now;
                            timestamp = now.ToString(StringResources.ResourceKeys.GetString(46119));
                        }
                        else
                        {
                            DateTime now = DateTime.Now;
                            timestamp = now.ToString(StringResources.ResourceKeys.GetString(26766));
                        }
                        // The timestamp replaces whatever the user typed in pathTextBox.
                        pathTextBox.Text = timestamp;
                        // This path disables fewer controls than the thread paths below: the
                        // individual filter check boxes and date pickers keep their state, and
                        // only their groups are disabled.
                        convertButton.Text = StringResources.ResourceKeys.GetString(13422);
                        emailBox.Enabled = false;
                        passwordBox.Enabled = false;
                        optionalTextBox.Enabled = false;
                        domainBox.Enabled = false;
                        fileTypeComboBox.Enabled = false;
                        appendCheckBox.Enabled = false;
                        detailsGroup.Enabled = false;
                        filterGroup.Enabled = false;
                        startButton.Enabled = false;
                        resetButton.Enabled = false;
                        exportWorker.RunWorkerAsync();
                    }
                    else if (pathTextBox.Text.Trim() != string.Empty)
                    {
                        // targetKind picks which family of modes can run. If it matches neither
                        // compared string, no job starts and no message is shown.
                        if (targetKind == StringResources.ResourceKeys.GetString(39003))
                        {
                            // The output folder is created when missing, except in mode 15, which
                            // builds its own folder under exportRoot below.
                            if (!Directory.Exists(pathTextBox.Text) && exportMode != 15)
                            {
                                DirectoryInfo dirInfo = Directory.CreateDirectory(pathTextBox.Text);
                            }
                            // Modes 2, 3 and 11 share RunStandardScan, and modes 6 and 7 share
                            // ExportMessages. Every other mode in this family has its own entry
                            // method or a block below.
                            if (exportMode == 2 || exportMode == 3)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunStandardScan)); //call the Thread Object with subroutine
                            else if (exportMode == 1)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunBasicScan)); //call the Thread Object with subroutine
                            else if (exportMode == 4)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunDeepScan)); //call the Thread Object with subroutine
                            else if (exportMode == 5)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunQuickScan)); //call the Thread Object with subroutine
                            else if (exportMode == 6 || exportMode == 7)
                                workerThread = new System.Threading.Thread(new ThreadStart(ExportMessages)); //call the Thread Object with subroutine
                            else if (exportMode == 8)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunSimpleScan)); //call the Thread Object with subroutine
                            else if (exportMode == 9)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunWordScan)); //call the Thread Object with subroutine
                            else if (exportMode == 10)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunWordScanAlternate)); //call the Thread Object with subroutine
                            else if (exportMode == 11)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunStandardScan)); //call the Thread Object with subroutine
                            else if (exportMode == 12)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunExtendedScan)); //call the Thread Object with subroutine
                            else if (exportMode == 14)
                            {
                                // archiveName and importRoot are read from pathTextBox before a
                                // suffix is added to it, so they refer to the folder the user
                                // chose. importRoot becomes that folder, a separator, a
                                // timestamped name and a fixed suffix, and pathTextBox then points
                                // at a new subfolder that is created here.
                                string mbxFileName = DateTime.Now.ToString(StringResources.ResourceKeys.GetString(46130));
                                archiveName = pathTextBox.Text;
                                importRoot = pathTextBox.Text;
                                importRoot = importRoot + StringResources.ResourceKeys.GetString(4630) + mbxFileName + StringResources.ResourceKeys.GetString(18746);
                                pathTextBox.Text = pathTextBox.Text + StringResources.ResourceKeys.GetString(27761);
                                DirectoryInfo dirInfo = Directory.CreateDirectory(pathTextBox.Text);
                                workerThread = new System.Threading.Thread(new ThreadStart(TarExport)); //call the Thread Object with subroutine
                            }
                            else if (exportMode == 15)
                            {
                                // Mode 15 needs isPstOpen to be true. Otherwise it warns and
                                // returns with no thread created, the caption and inputs left
                                // unchanged.
                                if (!isPstOpen)
                                {
                                    string message = StringResources.ResourceKeys.GetString(46151);
                                    MessageBox.Show(message, dialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return;
                                }
                                else
                                {
                                    filenameFormatComboBox.Enabled = false;
                                    filenameFormatLabel.Enabled = false;
                                    // One timestamp is taken once and used for both names, so the
                                    // file created at the base path and the directory created at
                                    // the base path plus a suffix share the same stem under
                                    // exportRoot. pathTextBox then points at that directory.
                                    string timestamp = DateTime.Now.ToString(StringResources.ResourceKeys.GetString(46339));
                                    searchText = exportRoot + StringResources.ResourceKeys.GetString(4630) + StringResources.ResourceKeys.GetString(46372) + timestamp;
                                    FileStream createdFile = File.Create(searchText);
                                    createdFile.Close();
                                    searchText = exportRoot + StringResources.ResourceKeys.GetString(4630) + StringResources.ResourceKeys.GetString(46372) + timestamp + StringResources.ResourceKeys.GetString(27690);
                                    DirectoryInfo dirInfo = Directory.CreateDirectory(searchText);
                                    pathTextBox.Text = searchText;
                                    workerThread = new System.Threading.Thread(new ThreadStart(RunDirectScan)); //call the Thread Object with subroutine
                                }
                            }
                            else if (exportMode == 16)
                            {
                                // Mode 16 follows the same steps as mode 14: archiveName keeps the
                                // chosen folder, saveFileName gets a timestamped name with its own
                                // suffix, and a new subfolder becomes the output path for
                                // ZipExport.
                                string zipFileName = DateTime.Now.ToString(StringResources.ResourceKeys.GetString(46130));
                                archiveName = pathTextBox.Text;
                                saveFileName = pathTextBox.Text;
                                saveFileName = saveFileName + StringResources.ResourceKeys.GetString(4630) + zipFileName + StringResources.ResourceKeys.GetString(18006);
                                pathTextBox.Text = pathTextBox.Text + StringResources.ResourceKeys.GetString(46391);
                                DirectoryInfo dirInfo = Directory.CreateDirectory(pathTextBox.Text);
                                workerThread = new System.Threading.Thread(new ThreadStart(ZipExport)); //call the Thread Object with subroutine
                            }
                            // Once a thread is built, the caption change sends later clicks to the
                            // pause branch, and disabling the inputs keeps the settings fixed
                            // while the job runs.
                            if (workerThread != null)
                            {
                                convertButton.Text = StringResources.ResourceKeys.GetString(13422);
                                browseOutputButton.Enabled = false;
                                filenameFormatComboBox.Enabled = false;
                                filenameFormatLabel.Enabled = false;
                                fileTypeComboBox.Enabled = false;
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
                                fileTypeComboBox.Enabled = false;
                                appendCheckBox.Enabled = false;
                                detailsGroup.Enabled = false;
                                filterGroup.Enabled = false;
                                startButton.Enabled = false;
                                resetButton.Enabled = false;
                            }
                            // The thread starts only after the controls are locked, so no input
                            // can change between the launch and the first work.
                            workerThread.Start();  // start the thread
                        }
                        else if (targetKind == StringResources.ResourceKeys.GetString(40060))
                        {
                            // In this family only mode 0, which runs RunPstOperation, and mode 13,
                            // which runs CreateDatabaseFromTemplate, get a thread, and no output
                            // folder is created first.
                            if (exportMode == 0)
                                workerThread = new System.Threading.Thread(new ThreadStart(RunPstOperation)); //call the Thread Object with subroutine
                            else if (exportMode == 13)
                                workerThread = new System.Threading.Thread(new ThreadStart(CreateDatabaseFromTemplate)); //call the Thread Object with subroutine
                            if (workerThread != null)
                            {
                                convertButton.Text = StringResources.ResourceKeys.GetString(13422);
                                filenameFormatComboBox.Enabled = false;
                                filenameFormatLabel.Enabled = false;
                                fileTypeComboBox.Enabled = false;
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
                                fileTypeComboBox.Enabled = false;
                                appendCheckBox.Enabled = false;
                                detailsGroup.Enabled = false;
                                filterGroup.Enabled = false;
                                startButton.Enabled = false;
                                resetButton.Enabled = false;
                            }
                            workerThread.Start();
                        }
                    }
                    else
                    {
                        // For modes outside 17 to 28, an empty or blank path box shows a warning,
                        // resets the form through ResetForm and starts nothing.
                        string message = StringResources.ResourceKeys.GetString(46400);
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message, dialogTitle, buttons, MessageBoxIcon.Exclamation);
                        ResetForm();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the handler, such as a failure to create a directory or file
                // or to start a thread, is shown as its full text in a message box, and the
                // handler then returns normally.
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
