/*
 * Runs the wizard's final export steps and decides which messages pass the user's filters.
 * MatchesFilters reads subject, sender, recipients and date from a parsed MailBee message when one
 * is given, otherwise from the Aspose IMAP summary, and applies only the filters whose check boxes
 * are ticked. ZipExport and TarExport first call ReadFolderStructure, then pack the folders found
 * at the path in pathTextBox into archives beside them and delete each packed folder.
 * CreateDatabaseFromTemplate opens a Notes session, creates a database from a version-specific
 * template, and then calls ReadFolderStructure while notesSession and newDatabase are set,
 * clearing them after it returns. All three end the same way: they log the target, call ResetForm,
 * show a summary, and open the log under outputFolder and the output folder if these exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Clients.Imap;
using Ui.Resources;

namespace QuadeRio
{
	public partial class Wizard : System.Windows.Forms.Form
	{
        /// <summary>
        /// Returns true only when at least one filter box is ticked and every ticked filter
        /// matches, so with no box ticked it returns false. A non-null MailBee message always takes
        /// precedence over the IMAP summary. Each field is read inside its own try, so a read
        /// failure leaves that field empty, or the date at its default, instead of aborting. An
        /// empty field can never satisfy its filter.
        /// </summary>
        private bool MatchesFilters(ImapMessageInfo messageInfo, MailBee.Mime.MailMessage mailMessage)
        {
            string subject = string.Empty;
            try
            {
                if (mailMessage != null)
                {
                    subject = mailMessage.Subject;
                }
                else
                {
                    subject = messageInfo.Subject;
                }
            }
            catch
            {
            }

            // With a parsed message, the sender is the display name, then separator 17949, then
            // the address. From the IMAP summary, every From entry is appended followed by
            // separator 17946, so the text ends with a separator.
            string sender = string.Empty;
            try
            {
                if (mailMessage != null)
                {
                    sender = mailMessage.From.DisplayName + ResourceKeys.GetString(17949) + mailMessage.From.Email;
                }
                else
                {
                    // The inner try keeps any entries appended before a failing one, instead of
                    // the outer catch discarding them.
                    try
                    {
                        for (int i = 0; i < messageInfo.From.Count; i++)
                        {
                            sender += messageInfo.From[i].ToString();
                            sender += ResourceKeys.GetString(17946);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            // Built the same way as the sender: parsed recipients appear as name, separator 17949,
            // address; summary recipients use ToString. Every entry is followed by separator
            // 17946.
            string recipients = string.Empty;
            if (mailMessage != null)
            {
                try
                {
                    for (int i = 0; i < mailMessage.To.Count; i++)
                    {
                        string displayName = mailMessage.To[i].DisplayName;
                        string email = mailMessage.To[i].Email;
                        recipients = recipients + displayName + ResourceKeys.GetString(17949) + email;
                        recipients += ResourceKeys.GetString(17946);
                    }
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    for (int i = 0; i < messageInfo.To.Count; i++)
                    {
                        recipients += messageInfo.To[i].ToString();
                        recipients += ResourceKeys.GetString(17946);
                    }
                }
                catch
                {
                }
            }

            // If neither source can be read, default(DateTime) remains. Its day comes before any
            // day a picker can show, so such a message fails a ticked date filter.
            DateTime messageDate = default(DateTime);
            try
            {
                if (mailMessage != null)
                {
                    messageDate = mailMessage.Date;
                }
                else
                {
                    messageDate = messageInfo.InternalDate;
                }
            }
            catch
            {
            }

            // These characters are replaced by '_' in the message fields before matching; the
            // filter text from the boxes is compared as typed. Example: subject "Re: Plan?"
            // becomes "Re_ Plan_", and the filter "PLAN" still matches because both sides are
            // lowercased.
            char[] invalidChars = { ':', '*', '?', '>', '<', '|', '"', '\\', '/', '\t', '\n' };
            // The final result compares these two counters, so every ticked filter adds one to
            // activeFilters, whether it matches or not.
            int activeFilters = 0;
            int matchedFilters = 0;

            try
            {
                // archiveCheckBox controls the subject filter. The counter is raised before
                // anything here can throw, so a filter that fails inside this try still counts as
                // active but unmatched, and the whole result becomes false.
                if (archiveCheckBox.Checked)
                {
                    activeFilters++;
                    if (subject.Length > 0)
                    {
                        foreach (char ch in invalidChars)
                        {
                            subject = subject.Replace(ch, '_');
                        }
                    }
                    string subjectFilter = subjectTextBox.Text.ToString();
                    // This is a case-insensitive substring test. A ticked filter with an empty
                    // text box never matches, which makes every message fail.
                    if (subject.Length > 0 && subjectFilter.Length > 0 && subject.ToLower().IndexOf(subjectFilter.ToLower(), 0) != -1)
                    {
                        matchedFilters++;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // fromCheckBox controls the sender filter, with the same counting and empty-text
                // rules as the subject filter.
                if (fromCheckBox.Checked)
                {
                    activeFilters++;
                    if (sender.Length > 0)
                    {
                        foreach (char ch in invalidChars)
                        {
                            sender = sender.Replace(ch, '_');
                        }
                    }
                    string senderFilter = fromTextBox.Text.ToString();
                    if (sender.Length > 0 && senderFilter.Length > 0 && sender.ToLower().IndexOf(senderFilter.ToLower(), 0) != -1)
                    {
                        matchedFilters++;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // attachmentCheckBox controls the recipient filter. The text is searched in the
                // whole joined recipient list, so matching any single recipient is enough.
                if (attachmentCheckBox.Checked)
                {
                    activeFilters++;
                    if (recipients.Length > 0)
                    {
                        foreach (char ch in invalidChars)
                        {
                            recipients = recipients.Replace(ch, '_');
                        }
                    }
                    string recipientFilter = toTextBox.Text.ToString();
                    if (recipients.Length > 0 && recipientFilter.Length > 0 && recipients.ToLower().IndexOf(recipientFilter.ToLower(), 0) != -1)
                    {
                        matchedFilters++;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Only calendar days are compared: each DateTime is rebuilt from year, month and
                // day, which drops the time. The lower bound comes from startDatePicker and the
                // upper bound from endDatePicker. The range includes the lower day and excludes
                // the upper day. Example: with lower day D and upper day D+2, a message on D at
                // 00:00 or on D+1 at 23:59 passes, while any time on D+2 fails.
                if (dateCheckBox.Checked)
                {
                    activeFilters++;
                    DateTime lowerDate = startDatePicker.Value;
                    DateTime upperDate = endDatePicker.Value;
                    DateTime lowerDay = new DateTime(lowerDate.Year, lowerDate.Month, lowerDate.Day);
                    DateTime messageDay = new DateTime(messageDate.Year, messageDate.Month, messageDate.Day);
                    if (DateTime.Compare(messageDay, lowerDay) >= 0)
                    {
                        DateTime upperDay = new DateTime(upperDate.Year, upperDate.Month, upperDate.Day);
                        if (DateTime.Compare(messageDay, upperDay) < 0)
                        {
                            matchedFilters++;
                        }
                    }
                }
            }
            catch
            {
            }

            // Example: subject and date are ticked and only the subject matched, giving 2 active
            // and 1 matched, so the result is false.
            return matchedFilters > 0 && activeFilters == matchedFilters;
        }

        /// <summary>
        /// Runs the export, then replaces each exported folder with a zip archive in its parent
        /// directory. Any failure inside the archiving block is swallowed, so the summary, the log
        /// and the folder opening still happen. Only an exception outside that block reaches the
        /// outer catch, which shows the exception message and resets the form.
        /// </summary>
        private void ZipExport()
        {
            try
            {
                // This must finish before archiving, because the steps below read the folders
                // under pathTextBox.Text and delete them once they are packed.
                ReadFolderStructure(9, null, null, pathTextBox.Text, "", "", null, null, null);

                string archiveFile = string.Empty;
                try
                {
                    string sourcePath = pathTextBox.Text;
                    string parentPath = pathTextBox.Text;

                    // Per-folder mode needs folderMode and a date-stamp box that is both checked
                    // and visible. The same three-part test later chooses the summary text and the
                    // folder to open, so both places must change together.
                    if (folderMode && dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                    {
                        // Only top-level subdirectories matching pattern 17954 are archived, each
                        // one into its own zip.
                        string[] directories = Directory.GetDirectories(parentPath, ResourceKeys.GetString(17954), SearchOption.TopDirectoryOnly);
                        for (int index = 0; index < directories.Length; index++)
                        {
                            string zipPath = string.Empty;
                            parentPath = directories[index];
                            sourcePath = parentPath;
                            string folderName = string.Empty;
                            // Example: "C:\Out\Inbox.mbx" gives parent "C:\Out" and name
                            // "Inbox.mbx". Without a backslash, the name stays empty and the
                            // parent stays the full path.
                            int slash = sourcePath.LastIndexOf('\\');
                            if (slash != -1)
                            {
                                parentPath = parentPath.Substring(0, slash);
                                folderName = sourcePath.Substring(slash + 1);
                            }

                            UpdateProgressMessage(-1);
                            Chilkat.Zip zip = new Chilkat.Zip();
                            // The component must be unlocked before any other zip call. If
                            // unlocking fails, zipPath stays empty, nothing is written, and the
                            // empty path is still logged.
                            bool success = zip.UnlockComponent(ResourceKeys.GetString(17961));
                            if (success)
                            {
                                // Drops everything from the last dot, so "Inbox.mbx" gives "Inbox"
                                // and "a.b.c" gives "a.b". The archive path is the parent,
                                // resource 4630, this name and resource 18006.
                                int dot = folderName.LastIndexOf('.');
                                if (dot != -1)
                                {
                                    folderName = folderName.Remove(dot, folderName.Length - dot);
                                }
                                zipPath = parentPath + ResourceKeys.GetString(4630) + folderName + ResourceKeys.GetString(18006);
                                success = zip.NewZip(zipPath);
                                if (success)
                                {
                                    // Adds files matching the folder path joined with pattern
                                    // 18015; the second argument, true, makes Chilkat recurse into
                                    // subfolders.
                                    success = zip.AppendFiles(sourcePath + ResourceKeys.GetString(18015), true);
                                    if (success)
                                    {
                                        // The source folder is deleted only after the archive is
                                        // written. A failed delete is ignored, so the folder can
                                        // remain beside its archive.
                                        success = zip.WriteZipAndClose();
                                        if (success)
                                        {
                                            UpdateProgressMessage(-2);
                                            try
                                            {
                                                Directory.Delete(sourcePath, true);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }

                            // archiveFile keeps only the last folder's path; every folder gets its
                            // own log line here.
                            archiveFile = zipPath;
                            try
                            {
                                WriteLogLine(ResourceKeys.GetString(18020) + archiveFile);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Single-archive mode packs pathTextBox.Text itself into one archive
                        // placed in its parent directory.
                        string folderName = string.Empty;
                        int slash = sourcePath.LastIndexOf('\\');
                        if (slash != -1)
                        {
                            parentPath = parentPath.Substring(0, slash);
                            folderName = sourcePath.Substring(slash + 1);
                        }

                        UpdateProgressMessage(-1);
                        Chilkat.Zip zip = new Chilkat.Zip();
                        bool success = zip.UnlockComponent(ResourceKeys.GetString(17961));
                        // Here the archive path is built before the unlock result is checked.
                        // archiveFile therefore names the intended zip even when nothing was
                        // written.
                        int dot = folderName.LastIndexOf('.');
                        if (dot != -1)
                        {
                            folderName = folderName.Remove(dot, folderName.Length - dot);
                        }
                        string zipPath = parentPath + ResourceKeys.GetString(4630) + folderName + ResourceKeys.GetString(18006);
                        if (success)
                        {
                            success = zip.NewZip(zipPath);
                            if (success)
                            {
                                success = zip.AppendFiles(sourcePath + ResourceKeys.GetString(18015), true);
                                if (success)
                                {
                                    success = zip.WriteZipAndClose();
                                    if (success)
                                    {
                                        UpdateProgressMessage(-2);
                                        try
                                        {
                                            Directory.Delete(sourcePath, true);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }

                        archiveFile = zipPath;
                        try
                        {
                            WriteLogLine(ResourceKeys.GetString(18020) + archiveFile);
                            // The scan-result log line is chosen by isDirectoryScanned. Per-folder
                            // mode writes the same line later, after its loop.
                            if (isDirectoryScanned)
                            {
                                WriteLogLine(ResourceKeys.GetString(18059));
                            }
                            else
                            {
                                WriteLogLine(ResourceKeys.GetString(18114));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }

                string message;
                // The opening text of the summary depends on isDirectoryScanned; the target is
                // appended after separator 18307.
                if (isDirectoryScanned)
                {
                    message = ResourceKeys.GetString(18199);
                }
                else
                {
                    message = ResourceKeys.GetString(18238);
                }

                string folderToOpen = string.Empty;
                // Per-folder mode reports and opens the output root, because there are several
                // archives.
                if (folderMode && dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                {
                    message += ResourceKeys.GetString(18307) + pathTextBox.Text.ToString();
                    folderToOpen = pathTextBox.Text.ToString();
                    try
                    {
                        if (isDirectoryScanned)
                        {
                            WriteLogLine(ResourceKeys.GetString(18059));
                        }
                        else
                        {
                            WriteLogLine(ResourceKeys.GetString(18114));
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    message += ResourceKeys.GetString(18307) + archiveFile;
                    // The position of the last backslash is taken from saveFileName and used to
                    // cut pathTextBox.Text. If saveFileName has no backslash, folderToOpen stays
                    // empty, Directory.Exists below is false, and no folder opens.
                    int slash = saveFileName.LastIndexOf('\\');
                    if (slash != -1)
                    {
                        folderToOpen = pathTextBox.Text.Substring(0);
                        folderToOpen = folderToOpen.Remove(slash + 1);
                    }
                }

                // The form is reset before the summary boxes appear, so it is already reset while
                // the user reads them.
                ResetForm();
                Wizard.TopMostMessageBox.Show(message, dialogTitle);
                // An extra notice, resource 18374, is shown only when attachments were included.
                if (isIncludeAttachments)
                {
                    message = ResourceKeys.GetString(18374);
                    Wizard.TopMostMessageBox.Show(message, dialogTitle);
                }

                // The log is opened only if it exists, with the program named by resource 18661.
                // The path is quoted so that spaces in it survive as one argument.
                string logFile = outputFolder + ResourceKeys.GetString(18632);
                if (File.Exists(logFile))
                {
                    Process.Start(ResourceKeys.GetString(18661), "\"" + logFile + "\"");
                }
                if (Directory.Exists(folderToOpen))
                {
                    Process.Start(ResourceKeys.GetString(18661), "\"" + folderToOpen + "\"");
                }
            }
            catch (Exception exp)
            {
                // This handles failures outside the swallowed archiving block, such as in
                // ReadFolderStructure or in Process.Start; the user sees the raw exception
                // message.
                MessageBox.Show(exp.Message);
                ResetForm();
            }
        }

        /// <summary>
        /// Works like ZipExport but writes gzip-compressed tar archives through Chilkat.Tar.
        /// WriteFormat is set from resource 18739 before the directory is added, and archive names
        /// end with resource 18746. The archive path is built only after AddDirRoot succeeds, so an
        /// unlock or add failure logs an empty path.
        /// </summary>
        private void TarExport()
        {
            try
            {
                ReadFolderStructure(9, null, null, pathTextBox.Text, "", "", null, null, null);

                string archiveFile = string.Empty;
                try
                {
                    string sourcePath = pathTextBox.Text;
                    string parentPath = pathTextBox.Text;

                    // This is the same per-folder test as in ZipExport and in the summary below;
                    // keep all three in step.
                    if (folderMode && dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                    {
                        string[] directories = Directory.GetDirectories(parentPath, ResourceKeys.GetString(17954), SearchOption.TopDirectoryOnly);
                        for (int index = 0; index < directories.Length; index++)
                        {
                            string tarPath = string.Empty;
                            parentPath = directories[index];
                            sourcePath = parentPath;
                            string folderName = string.Empty;
                            int slash = sourcePath.LastIndexOf('\\');
                            if (slash != -1)
                            {
                                parentPath = parentPath.Substring(0, slash);
                                folderName = sourcePath.Substring(slash + 1);
                            }

                            UpdateProgressMessage(-1);
                            Chilkat.Tar tar = new Chilkat.Tar();
                            // The tar component needs its own unlock string, 18686, separate from
                            // the zip one.
                            bool success = tar.UnlockComponent(ResourceKeys.GetString(18686));
                            if (success)
                            {
                                tar.WriteFormat = ResourceKeys.GetString(18739);
                                // AddDirRoot adds the whole folder tree, which is then written as
                                // a single archive.
                                success = tar.AddDirRoot(sourcePath);
                                if (success)
                                {
                                    // The extension is stripped from the folder name in the same
                                    // way as for zip archives, so "Inbox.mbx" becomes "Inbox" plus
                                    // resource 18746.
                                    int dot = folderName.LastIndexOf('.');
                                    if (dot != -1)
                                    {
                                        folderName = folderName.Remove(dot, folderName.Length - dot);
                                    }
                                    tarPath = parentPath + ResourceKeys.GetString(4630) + folderName + ResourceKeys.GetString(18746);
                                    success = tar.WriteTarGz(tarPath);
                                    if (success)
                                    {
                                        // The folder is deleted only when WriteTarGz reports
                                        // success, and delete errors are ignored.
                                        UpdateProgressMessage(-2);
                                        try
                                        {
                                            Directory.Delete(sourcePath, true);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }

                            archiveFile = tarPath;
                            try
                            {
                                WriteLogLine(ResourceKeys.GetString(18020) + archiveFile);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        string folderName = string.Empty;
                        int slash = sourcePath.LastIndexOf('\\');
                        if (slash != -1)
                        {
                            parentPath = parentPath.Substring(0, slash);
                            folderName = sourcePath.Substring(slash + 1);
                        }

                        UpdateProgressMessage(-1);
                        Chilkat.Tar tar = new Chilkat.Tar();
                        bool success = tar.UnlockComponent(ResourceKeys.GetString(18686));
                        if (success)
                        {
                            tar.WriteFormat = ResourceKeys.GetString(18739);
                            success = tar.AddDirRoot(sourcePath);
                            if (success)
                            {
                                int dot = folderName.LastIndexOf('.');
                                if (dot != -1)
                                {
                                    folderName = folderName.Remove(dot, folderName.Length - dot);
                                }
                                string tarPath = parentPath + ResourceKeys.GetString(4630) + folderName + ResourceKeys.GetString(18746);
                                // archiveFile is set before writing, so the log names the intended
                                // archive even if WriteTarGz fails.
                                archiveFile = tarPath;
                                success = tar.WriteTarGz(tarPath);
                                if (success)
                                {
                                    UpdateProgressMessage(-2);
                                    try
                                    {
                                        Directory.Delete(sourcePath, true);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }

                        try
                        {
                            WriteLogLine(ResourceKeys.GetString(18020) + archiveFile);
                            if (isDirectoryScanned)
                            {
                                WriteLogLine(ResourceKeys.GetString(18059));
                            }
                            else
                            {
                                WriteLogLine(ResourceKeys.GetString(18114));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }

                string message;
                if (isDirectoryScanned)
                {
                    message = ResourceKeys.GetString(18199);
                }
                else
                {
                    message = ResourceKeys.GetString(18238);
                }

                string folderToOpen = string.Empty;
                if (folderMode && dateStampCheckBox.Checked && dateStampCheckBox.Visible)
                {
                    message += ResourceKeys.GetString(18307) + pathTextBox.Text.ToString();
                    folderToOpen = pathTextBox.Text.ToString();
                    try
                    {
                        if (isDirectoryScanned)
                        {
                            WriteLogLine(ResourceKeys.GetString(18059));
                        }
                        else
                        {
                            WriteLogLine(ResourceKeys.GetString(18114));
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    message += ResourceKeys.GetString(18307) + archiveFile;
                    // Here the backslash position comes from importRoot and is used to cut
                    // pathTextBox.Text. With no backslash in importRoot, nothing is opened.
                    int slash = importRoot.LastIndexOf('\\');
                    if (slash != -1)
                    {
                        folderToOpen = pathTextBox.Text.Substring(0);
                        folderToOpen = folderToOpen.Remove(slash + 1);
                    }
                }

                ResetForm();
                Wizard.TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments)
                {
                    message = ResourceKeys.GetString(18374);
                    Wizard.TopMostMessageBox.Show(message, dialogTitle);
                }

                string logFile = outputFolder + ResourceKeys.GetString(18632);
                if (File.Exists(logFile))
                {
                    Process.Start(ResourceKeys.GetString(18661), "\"" + logFile + "\"");
                }
                if (Directory.Exists(folderToOpen))
                {
                    Process.Start(ResourceKeys.GetString(18661), "\"" + folderToOpen + "\"");
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
                ResetForm();
            }
        }

        /// <summary>
        /// Creates a Notes database at pathTextBox.Text from a template that matches the installed
        /// Notes version, fills it through ReadFolderStructure, and reports the result. A session
        /// or version failure, and a template or create failure, each show their own message, reset
        /// the form and return before any filling.
        /// </summary>
        private void CreateDatabaseFromTemplate()
        {
            try
            {
                string version = string.Empty;
                try
                {
                    UpdateProgressStatus(-1);
                    notesSession = new Domino.NotesSessionClass();
                    // The session must be initialized before NotesVersion or GetDatabase are used.
                    // Any failure in this block, including the version parsing below, leads to
                    // message 18775.
                    notesSession.Initialize("");
                    string notesVersion = notesSession.NotesVersion;
                    notesVersion = notesVersion.Replace(ResourceKeys.GetString(18755), "");
                    // After resource 18755 is removed, the first three characters are kept, and
                    // then resources 18772 and 4497 are removed from them. A remaining string
                    // shorter than three characters makes Substring throw, which is handled as a
                    // failed session.
                    version = notesVersion.Substring(0, 3);
                    if (version.Length > 0)
                    {
                        version = version.Replace(ResourceKeys.GetString(18772), "");
                        version = version.Replace(ResourceKeys.GetString(4497), "");
                    }
                }
                catch
                {
                    Wizard.TopMostMessageBox.Show(ResourceKeys.GetString(18775), dialogTitle, MessageBoxButtons.OK);
                    ResetForm();
                    return;
                }

                try
                {
                    // Both database fields are cleared first, so a failure below leaves them null
                    // rather than holding a reference from an earlier run.
                    archiveNotesDb = null;
                    newDatabase = null;
                    string targetPath = pathTextBox.Text;
                    // The template file name is resource 951, then the parsed version, then
                    // resource 18923. An empty server string opens it on the local machine.
                    string templateName = ResourceKeys.GetString(951) + version + ResourceKeys.GetString(18923);
                    Domino.NotesDatabase templateDatabase = notesSession.GetDatabase("", templateName, true);
                    // The new database is created locally at the user's path, and its reference is
                    // kept in newDatabase while the fill step runs.
                    newDatabase = templateDatabase.CreateFromTemplate("", targetPath, true, 0);
                    // The ACL entry named by resource 18932 gets reader access; a failure here is
                    // reported as a create failure, like the steps above.
                    newDatabase.GrantAccess(ResourceKeys.GetString(18932), Domino.ACLLEVEL.ACLLEVEL_READER);
                }
                catch
                {
                    Wizard.TopMostMessageBox.Show(ResourceKeys.GetString(18947), dialogTitle, MessageBoxButtons.OK);
                    ResetForm();
                    return;
                }

                // This fill step runs while notesSession and newDatabase are still set; they are
                // cleared right after it returns.
                ReadFolderStructure(10, null, null, pathTextBox.Text, "", "", null, null, null);

                // The Notes references are released once filling is done, so the next run starts
                // from null.
                archiveNotesDb = null;
                newDatabase = null;
                notesSession = null;

                string message;
                if (isDirectoryScanned)
                {
                    message = ResourceKeys.GetString(18199);
                }
                else
                {
                    message = ResourceKeys.GetString(18238);
                }
                string databasePath = pathTextBox.Text.Trim();
                // The summary reports the trimmed database path, while the folder to open below is
                // taken from the untrimmed text.
                message += ResourceKeys.GetString(18307) + databasePath;

                try
                {
                    WriteLogLine(ResourceKeys.GetString(18020) + pathTextBox.Text.Trim());
                    if (isDirectoryScanned)
                    {
                        WriteLogLine(ResourceKeys.GetString(18059));
                    }
                    else
                    {
                        WriteLogLine(ResourceKeys.GetString(18114));
                    }
                }
                catch
                {
                }

                string folderToOpen = string.Empty;
                // Example: "C:\Mail\archive.nsf" gives "C:\Mail\", the folder that holds the new
                // database. Without a backslash, no folder opens.
                int slash = pathTextBox.Text.LastIndexOf('\\');
                if (slash != -1)
                {
                    folderToOpen = pathTextBox.Text.Substring(0);
                    folderToOpen = folderToOpen.Remove(slash + 1);
                }

                ResetForm();
                Wizard.TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments)
                {
                    // The database flow shows attachment notice 19072, not the 18374 used by the
                    // archive exports.
                    message = ResourceKeys.GetString(19072);
                    Wizard.TopMostMessageBox.Show(message, dialogTitle);
                }

                string logFile = outputFolder + ResourceKeys.GetString(18632);
                if (File.Exists(logFile))
                {
                    Process.Start(ResourceKeys.GetString(18661), "\"" + logFile + "\"");
                }
                if (Directory.Exists(folderToOpen))
                {
                    Process.Start(ResourceKeys.GetString(18661), "\"" + folderToOpen + "\"");
                }
            }
            catch (Exception exp)
            {
                // Failures outside the two guarded Notes blocks, such as in ReadFolderStructure,
                // end here with the raw exception message and a form reset.
                MessageBox.Show(exp.Message);
                ResetForm();
            }
        }
    }
}
