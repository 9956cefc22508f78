/*
 * Reads the selected folders of a source IMAP account over a Chilkat connection that this method
 * opens itself, and writes their messages into the target chosen by iSavingType. For each entry of
 * ListSelectedPath, ReadFolderStructure_Mdaemon first rebuilds the matching location in the
 * target: a PST folder tree, nested directories, mbox files, an Exchange folder or IMAP mailboxes
 * through one of three client libraries. It then selects the source mailbox named by
 * ListSelectedTags at the same index and fetches its messages one by one. Each fetched message is
 * filtered, written to a temporary EML file, loaded into Aspose objects and handed to the branch
 * for the current iSavingType. Form fields carry state between these steps: isDirectoryScanned is
 * the stop flag, folderInfo_Write and folderPath hold the current target location, and mboxWriter
 * holds the open mbox output. AttachmentFileName turns attachment names into usable file names for
 * the branches that write attachments to disk.
 */
namespace QuadeRio
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Aspose.Email;
    using Aspose.Email.Clients;
    using Aspose.Email.Clients.Exchange;
    using Aspose.Email.Clients.Imap;
    using Aspose.Email.Mapi;
    using Aspose.Email.Printing;
    using Aspose.Email.Storage.Mbox;
    using Aspose.Email.Storage.Pst;
    using static SautinSoft.UseOffice;
    using ResourceKeys = Ui.Resources.StringResources.ResourceKeys;

    public partial class Wizard : Form
    {
        /// <summary>
        /// Runs one export of all selected source folders. iSavingType selects the target branch
        /// for both the folder layout and each message. folderInfo_Write and folderPath are the
        /// base location that every selected path is rebuilt from. strTreePath is only passed
        /// through to BuildFileName, and strCurrentFolder is overwritten for every path. The three
        /// client parameters are the IMAP targets used by iSavingType 13, chosen by appendCheckBox
        /// and connectionState. Every failure is caught inside, so callers learn the outcome only
        /// through dialogs, log lines and the progress helpers.
        /// </summary>
        public void ReadFolderStructure(int iSavingType, MboxrdStorageReader objMStorageReader, FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder, ImapClient clientImapTarget, Chilkat.Imap clientImapTargetChilkat, MailBee.ImapMail.Imap clientImapTargetX)
        {
            try
            {
                // Both progress displays start at zero. UpdateProgressStatus later receives the
                // running count of fetched messages, and UpdateStatusLabel receives the count of
                // messages accepted for saving. The label is reset again at the start of each
                // selected path.
                UpdateProgressStatus(0);
                UpdateStatusLabel(0);
                // chilkatImap is the connection to the source server and is opened here rather
                // than passed in; the clientImapTarget parameters are destinations only. It stays
                // open for the whole run and is disconnected after the last selected path.
                Chilkat.Imap chilkatImap;
                try
                {
                    // If constructing the Chilkat object or unlocking it with resource 19330
                    // throws, the catch shows message 19387 and returns before any connection
                    // attempt, so the target is never touched.
                    chilkatImap = new Chilkat.Imap();
                    bool success = chilkatImap.UnlockComponent(ResourceKeys.GetString(19330));
                }
                catch
                {
                    MessageBoxButtons buttons = MessageBoxButtons.OK;
                    DialogResult result;
                    // Whatever the user answers, the method returns right after this dialog.
                    result = MessageBox.Show(ResourceKeys.GetString(19387), dialogTitle, buttons, MessageBoxIcon.Hand);
                    return;
                }
                try
                {
                    try
                    {
                        // Logs resource 26799 followed by firstInputValue before connecting. A
                        // logging failure is swallowed so it cannot stop the connection attempt.
                        string localhostAdr = ResourceKeys.GetString(26799) + firstInputValue;
                        WriteLogLine(localhostAdr);
                    }
                    catch
                    {
                    }

                    //ssl
                    chilkatImap.Ssl = true;
                    // Ssl is always switched on for the source connection. The port comes from
                    // imapPort, and Connect receives selectedPath as its host argument.
                    chilkatImap.Port = imapPort;
                    bool connected = chilkatImap.Connect(selectedPath);
                    // loggedIn starts as true so that the test below reports a failed Connect
                    // through connected alone; Login is never attempted without a connection.
                    bool loggedIn = true;
                    if (connected)
                    {
                        // Login receives firstInputValue and sourcePassword as its two credential
                        // arguments and only runs after Connect returned true.
                        loggedIn = chilkatImap.Login(firstInputValue, sourcePassword);
                    }
                    // A failed connect or login shows message 33991, closes whatever was opened
                    // and returns, so no target folder is created and no message is read.
                    if ((!connected) || (!loggedIn))
                    {
                        MessageBoxButtons buttons = MessageBoxButtons.OK;
                        DialogResult result;
                        result = MessageBox.Show(ResourceKeys.GetString(33991), dialogTitle, buttons, MessageBoxIcon.Hand);
                        try
                        {
                            bool success = chilkatImap.Disconnect();
                        }
                        catch
                        {
                        }
                        return;
                    }
                }
                catch
                {
                    // Exceptions thrown while connecting or logging in end up here rather than in
                    // the failure test above. The user sees message 34092 through
                    // TopMostMessageBox, and the method returns after a quiet disconnect.
                    string strMessageBoxText = ResourceKeys.GetString(34092);
                    DialogResult result;
                    result = TopMostMessageBox.Show(strMessageBoxText, dialogTitle);
                    try
                    {
                        chilkatImap.Disconnect();
                    }
                    catch
                    {
                    }
                    return;
                }

                // The base location is saved once before the loop because the folder walk below
                // moves folderInfo_Write and folderPath down into subfolders. Each selected path
                // is restored to these values before its own walk.
                FolderInfo folderInfo_Write_temp = folderInfo_Write;
                string folderPath_temp = folderPath;
                // user_prev holds the mailbox user of the last logged impersonation, so the two
                // log lines are written only when the user changes from one selected path to the
                // next.
                string user_prev = string.Empty;

                // ListSelectedPath and ListSelectedTags are read at the same index k. The path
                // drives the target folder layout, and the tag names the source mailbox whose
                // messages are copied into it. Both lists must be in step for messages to reach
                // the right folder.
                for (int k = 0; k < ListSelectedPath.Count; k++)
                {
                    // isDirectoryScanned is the shared stop flag. It is set when the user cancels
                    // a failed mailbox selection or picks Abort after a failed upload. It ends
                    // this loop, the message loop and the upload retry loops.
                    if (isDirectoryScanned)
                    {
                        break;
                    }
                    // Resets the accepted-message count on the status label for each selected
                    // path; irow7, which feeds it, also restarts at zero per path.
                    UpdateStatusLabel(0);

                    //impersonate
                    ExchangeFolderInfo exchangeFolder = new ExchangeFolderInfo();
                    // endding is the pending file name used to look up the mailbox user. It is set
                    // only when pendingFiles holds exactly one entry and otherwise stays empty.
                    string endding = string.Empty;
                    // An empty entry in ListSelectedPath is passed over without any folder work or
                    // message fetch.
                    if (ListSelectedPath[k].Length > 0)
                    {
                        // Impersonation happens only for upload types 11 and 23, and only while
                        // dateStampCheckBox is both checked and visible. In every other case
                        // Client keeps whatever mailbox it already works with.
                        if (dateStampCheckBox.Checked && dateStampCheckBox.Visible && (iSavingType == 11 || iSavingType == 23))
                        {
                            try
                            {
                                if (pendingFiles.Count == 1)
                                    endding = pendingFiles[0];
                            }
                            catch (Exception)
                            {
                            }
                            // user_ stays empty unless the search below finds a pendingFiles entry
                            // that endding starts with.
                            string user_ = string.Empty;

                            if (dateStampCheckBox.Checked && dateStampCheckBox.Visible && (iSavingType == 11 || iSavingType == 23))
                            {
                                try
                                {
                                    // x walks pendingFiles from index 0, and the first match wins
                                    // even if a later entry would also match.
                                    int x = 0;
                                    // Linear search for the first pendingFiles entry that endding
                                    // begins with. pendingNames at the same index supplies the
                                    // user, so the two lists have to be the same length and order.
                                    // An exception for one entry is swallowed and the search goes
                                    // on with the next.
                                    while (x < pendingFiles.Count)
                                    {
                                        try
                                        {
                                            // IndexOf over the whole of endding returning 0 means
                                            // the entry occurs at the very start, which makes this
                                            // a case-insensitive prefix test. Example: an entry
                                            // found at character 5 of endding returns 5 and does
                                            // not match.
                                            if (endding.IndexOf(pendingFiles[x], 0, endding.Length, StringComparison.OrdinalIgnoreCase) == 0)
                                            {
                                                user_ = pendingNames[x];
                                                break;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        x++;
                                    }

                                    // If the found user equals resource 4888, the else branch
                                    // skips this selected path with continue. Any other value goes
                                    // on to impersonation and mailbox lookup.
                                    if (user_ != ResourceKeys.GetString(4888))
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // A failed ImpersonateUser is swallowed, so
                                                // GetMailboxInfo still runs with the same user. Only
                                                // an exception from that lookup skips the selected
                                                // path.
                                                Client.ImpersonateUser(Aspose.Email.Clients.Exchange.WebService.ItemChoice.SmtpAddress, user_);
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // The looked-up mailbox is stored in the
                                            // exchangeMailbox field because the Exchange folder
                                            // step creates missing folders under
                                            // exchangeMailbox.RootUri.
                                            ExchangeMailboxInfo mailboxInfo = Client.GetMailboxInfo(user_);
                                            exchangeMailbox = mailboxInfo;
                                            string temp2 = user_;
                                            // Logging happens only when the user differs from the
                                            // previous path's user and is not empty. user_prev is
                                            // updated on every change, so switching back to an
                                            // earlier user logs again.
                                            if (temp2 != user_prev)
                                            {
                                                if (temp2.Length > 0)
                                                {
                                                    try
                                                    {
                                                        string logLine = string.Empty;
                                                        // The first line logs resources 26956 and 5060 with
                                                        // endding. The second uses resource 26989 for
                                                        // iSavingType 11 or 27030 for 23, followed by the
                                                        // user. Logging failures are swallowed.
                                                        logLine = ResourceKeys.GetString(26956) + ResourceKeys.GetString(5060) + endding;
                                                        WriteLogLine(logLine);
                                                        if (iSavingType == 11)
                                                            logLine = ResourceKeys.GetString(26989) + ResourceKeys.GetString(5060) + temp2;
                                                        else
                                                            logLine = ResourceKeys.GetString(27030) + ResourceKeys.GetString(5060) + temp2;
                                                        WriteLogLine(logLine);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                user_prev = temp2;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // An exception while resolving the mailbox skips this
                                            // selected path entirely: no target folder is built
                                            // and no message is fetched for it.
                                            continue;
                                        }
                                    }
                                    else
                                        continue;
                                }
                                catch
                                {
                                }
                            }
                        }

                        try
                        {
                            int j;
                            int closeIndex;
                            // Starts from the selected path and removes everything from the last
                            // occurrence of resource 4880 onward. When the marker is missing,
                            // LastIndexOf returns -1, Substring throws and the catch leaves the
                            // string unchanged. The same try/catch strip is used for every segment
                            // further down.
                            string strCurrentFolder_temp = ListSelectedPath[k];
                            try
                            {
                                strCurrentFolder_temp = strCurrentFolder_temp.Substring(0, strCurrentFolder_temp.LastIndexOf(ResourceKeys.GetString(4880)));
                            }
                            catch
                            {
                            }
                            string strippedPath = strCurrentFolder_temp;
                            // Restores the base target location so this path's folder walk starts
                            // at the same root as every other path, instead of below the previous
                            // path's deepest folder.
                            folderInfo_Write = folderInfo_Write_temp;
                            folderPath = folderPath_temp;
                            // strCurrentFolder is replaced per path by the stripped selected path.
                            // After its first segment is removed, it feeds the Notes PutInFolder
                            // call and the Exchange folder path.
                            strCurrentFolder = strippedPath;
                            // statusText is a copy used only for the status text, so
                            // the marker removal below does not change the path used for folders.
                            string statusText = strCurrentFolder;
                            try
                            {
                                // Deletes every span that starts at an occurrence of resource 4880
                                // and ends at the next ')'. The loop stops once no marker is left
                                // or a marker has no ')' after it, which keeps an unmatched marker
                                // from looping forever.
                                while (true)
                                {
                                    // j is the position of the next marker, and closeIndex is the first
                                    // ')' at or after it.
                                    j = statusText.IndexOf(ResourceKeys.GetString(4880), 0);
                                    if (j == -1)
                                    {
                                        break;
                                    }
                                    closeIndex = statusText.IndexOf(')', j);
                                    // Remove(j, closeIndex - j + 1) includes the closing ')'. Example: a
                                    // marker at index 6 and ')' at index 10 removes five
                                    // characters, 6 through 10.
                                    if (closeIndex != -1) statusText = statusText.Remove(j, closeIndex - j + 1);
                                    else break;
                                }
                            }
                            catch
                            {
                            }
                            // Status texts longer than 40 characters keep their last 40, prefixed
                            // with resource 4888. Example: a 55-character text loses its first 15
                            // characters.
                            if (statusText.Length > 40)
                            {
                                statusText = statusText.Remove(0, statusText.Length - 40);
                                statusText = ResourceKeys.GetString(4888) + statusText;
                            }
                            // The shortened text is stored in the lastStatusText field; nothing
                            // else in this method reads it.
                            lastStatusText = statusText;
                            string temp = strCurrentFolder_temp;
                            // The first segment, up to and including the first backslash, is
                            // dropped, so the target tree starts with the second segment. Example:
                            // a path Acct\Inbox\Work leaves temp as Inbox\Work. A path without any
                            // backslash skips the rest of this selected path, including its
                            // messages.
                            int last = temp.IndexOf('\\');
                            if (last != -1) temp = temp.Remove(0, last + 1);
                            else continue;
                            // strCurrentFolder gets the same first-segment removal and keeps the
                            // whole remaining path, while temp is consumed one segment at a time
                            // by the walks below.
                            last = strCurrentFolder.IndexOf('\\');
                            if (last != -1) strCurrentFolder = strCurrentFolder.Remove(0, last + 1);
                            else continue;

                            // j is set to 1 only so that each while (j != -1) walk below runs at
                            // least once. Each round resets it to the index of the next backslash
                            // in temp.
                            j = 1;

                            // iSavingType 0 walks the PST tree. For every backslash-separated
                            // segment of temp, it either reuses a matching child of
                            // folderInfo_Write or adds one, and that child becomes the new
                            // folderInfo_Write. When the walk ends, folderInfo_Write is the folder
                            // that receives this path's messages through AddMessage.
                            if (iSavingType == 0)
                            {
                                while (j != -1)
                                {
                                    j = temp.IndexOf('\\');
                                    if (j != -1)
                                    {
                                        // Intermediate segment: the text before the next
                                        // backslash, with its trailing resource 4880 marker
                                        // removed when one is present.
                                        string substr = temp.Substring(0, j);
                                        try
                                        {
                                            // The strip uses LastIndexOf, so only the final
                                            // occurrence of the marker and what follows it are
                                            // removed from the segment.
                                            substr = substr.Substring(0, substr.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }

                                        string mailboxName = string.Empty;
                                        // With rememberCheckBox checked, ReplaceNameLotus may
                                        // return a substitute name. A non-empty result becomes the
                                        // folder name; an empty one keeps the segment.
                                        if (rememberCheckBox.Checked)
                                            mailboxName = ReplaceNameLotus(ref substr);

                                        // temp_substr keeps the segment as it stood before the
                                        // swap for the returned name. The container-class tests
                                        // below look at its lower-cased ending, so a substituted
                                        // name still gets the class its source segment implies.
                                        string temp_substr = substr;

                                        if (mailboxName.Length > 0)
                                            substr = mailboxName;

                                        // Looking up an existing child first means that selected
                                        // paths sharing a prefix reuse the same PST folders, and
                                        // only missing levels are created.
                                        FolderInfo existingFolder = folderInfo_Write.GetSubFolder(substr, true);
                                        // The suffix tests run in this fixed order and the first
                                        // match wins, so a name ending in more than one tested
                                        // string gets the class of the earliest test. A name
                                        // matching none is added with no explicit container class.
                                        if (existingFolder == null)
                                            if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(1106)))
                                            {
                                                // Suffix resource 1106 gives a plain subfolder with
                                                // container class resource 27067, and suffix 4527
                                                // gives one with class 27096. Neither is ever a
                                                // predefined folder.
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27067));
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(4527)))
                                            {
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27096));
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23511)))
                                            {
                                                // For the suffixes tied to
                                                // StandardIpmFolder.Contacts, Appointments, Notes,
                                                // Tasks and Journal, a predefined PST folder is
                                                // created only when the parent is the PST root.
                                                // Deeper in the tree, the same names give ordinary
                                                // subfolders with container class resource 27113.
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(substr, StandardIpmFolder.Contacts);
                                                    }
                                                    catch
                                                    {
                                                        // If creating the predefined Contacts folder throws,
                                                        // an ordinary subfolder with class 27113 is added
                                                        // under the root instead, so the path still gets a
                                                        // destination.
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                    }
                                                }
                                                else
                                                {
                                                    // Below the root, the suffix tied to Contacts gives
                                                    // an ordinary subfolder with class 27113, like any
                                                    // other predefined-type name at that depth.
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23484)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        // Creating the predefined Appointments folder under
                                                        // the segment's name is tried first.
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(substr, StandardIpmFolder.Appointments);
                                                    }
                                                    catch
                                                    {
                                                        // For Appointments the fallback is different: the
                                                        // PST's existing predefined Appointments folder is
                                                        // fetched and used. This path's messages then land
                                                        // there rather than in a new folder with the
                                                        // segment's name.
                                                        folderInfo_Write = pstStorage.GetPredefinedFolder(StandardIpmFolder.Appointments);
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23535)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(substr, StandardIpmFolder.Notes);
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                }
                                            }
                                            else if ((temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23548))) || (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23641))))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(substr, StandardIpmFolder.Tasks);
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23522)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(substr, StandardIpmFolder.Journal);
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27113));
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(238)))
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27151));
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(391)))
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(substr, ResourceKeys.GetString(27182));
                                            else
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(substr);
                                        else
                                            folderInfo_Write = existingFolder;

                                        // Drops the consumed segment and its backslash, so the
                                        // next round sees the following segment at the front of
                                        // temp.
                                        temp = temp.Remove(0, j + 1);
                                    }
                                    else
                                    {
                                        // Last segment, reached when no backslash is left. It gets
                                        // the same marker strip, substitution and class choice as
                                        // above, but every branch ends with break so
                                        // folderInfo_Write stays on the final folder.
                                        try
                                        {
                                            // The final segment also loses its trailing marker;
                                            // without a marker it is used as it is.
                                            temp = temp.Substring(0, temp.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }

                                        string mailboxName = string.Empty;
                                        if (rememberCheckBox.Checked)
                                            mailboxName = ReplaceNameLotus(ref temp);

                                        string temp_substr = temp;
                                        if (mailboxName.Length > 0)
                                            temp = mailboxName;

                                        // An existing folder with this name is reused as the
                                        // destination, so running the same path twice adds the
                                        // messages to the folder already there.
                                        FolderInfo existingFolder = folderInfo_Write.GetSubFolder(temp, true);
                                        if (existingFolder == null)
                                        {
                                            if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(1106)))
                                            {
                                                // Each successful branch ends with break: the final
                                                // folder is the destination and the walk is over.
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27067));
                                                break;
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(4527)))
                                            {
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27096));
                                                break;
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23511)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(temp, StandardIpmFolder.Contacts);
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                    break;
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23484)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(temp, StandardIpmFolder.Appointments);
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        // Same Appointments fallback as for intermediate
                                                        // segments: the existing predefined folder becomes
                                                        // the destination of this path.
                                                        folderInfo_Write = pstStorage.GetPredefinedFolder(StandardIpmFolder.Appointments);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                    break;
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23535)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(temp, StandardIpmFolder.Notes);
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                    break;
                                                }
                                            }
                                            else if ((temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23548))) || (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23641))))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(temp, StandardIpmFolder.Tasks);
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                    break;
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(23522)))
                                            {
                                                if (folderInfo_Write == pstStorage.RootFolder)
                                                {
                                                    try
                                                    {
                                                        folderInfo_Write = pstStorage.CreatePredefinedFolder(temp, StandardIpmFolder.Journal);
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27113));
                                                    break;
                                                }
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(238)))
                                            {
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27151));
                                                break;
                                            }
                                            else if (temp_substr.ToLower().EndsWith(ResourceKeys.GetString(391)))
                                            {
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(temp, ResourceKeys.GetString(27182));
                                                break;
                                            }
                                            else
                                            {
                                                // A final name that matches no tested suffix becomes
                                                // a plain subfolder.
                                                folderInfo_Write = folderInfo_Write.AddSubFolder(temp);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // An existing final folder becomes the destination
                                            // without any class check.
                                            folderInfo_Write = existingFolder;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (iSavingType == 13)
                            {
                                // exportMode 20 flattens the path. Only the last segment is kept
                                // and appended to folderPath, and one target mailbox is created
                                // for the whole selected path.
                                if (exportMode == 20)
                                {
                                    try
                                    {
                                        // Drops every segment up to the last backslash. Once no
                                        // backslash remains the loop ends, and temp holds only the
                                        // final segment.
                                        while (j != -1)
                                        {
                                            j = temp.IndexOf('\\');
                                            if (j == -1)
                                            {
                                                break;
                                            }
                                            // Moves past each segment, so only the text after the
                                            // last backslash remains.
                                            temp = temp.Remove(0, j + 1);
                                        }
                                        try
                                        {
                                            temp = temp.Substring(0, temp.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }
                                        // The name is trimmed and, with isLoginChecked set, every
                                        // '.' becomes '_' before the optional ReplaceNameLotus
                                        // swap.
                                        temp = temp.Trim();
                                        if (isLoginChecked) temp = temp.Replace('.', '_');

                                        string mailboxName = string.Empty;
                                        if (rememberCheckBox.Checked)
                                            mailboxName = ReplaceNameLotus(ref temp);
                                        if (mailboxName.Length > 0)
                                            temp = mailboxName;

                                        // The first name is used as is; later ones are joined with
                                        // resource 25734. Because folderPath is reset to its base
                                        // for every selected path, the join only happens when the
                                        // base passed in was not empty.
                                        if (folderPath.Length == 0)
                                            folderPath = temp;
                                        else
                                            folderPath = folderPath + ResourceKeys.GetString(25734) + temp;

                                        // Ten resource strings are each replaced by resource 25734
                                        // throughout the whole name, base part included, so none
                                        // of them remain in the mailbox name sent to the server.
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(19474), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(13857), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(16748), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(18772), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(27205), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(25731), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(26538), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(26685), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(26710), ResourceKeys.GetString(25734));
                                        folderPath = folderPath.Replace(ResourceKeys.GetString(24195), ResourceKeys.GetString(25734));

                                        // The name is cut to its first 20 characters and trimmed
                                        // again, since the cut can leave a trailing space.
                                        // Example: a 26-character name keeps characters 0 to 19.
                                        if (folderPath.Length > 20)
                                            folderPath = folderPath.Remove(20, folderPath.Length - 20);
                                        folderPath = folderPath.Trim();
                                        // The create call follows the same switches as the
                                        // uploads: Chilkat CreateMailbox when appendCheckBox is
                                        // checked, Aspose CreateFolder when connectionState is 0,
                                        // and MailBee otherwise. Any failure is swallowed, and
                                        // folderPath keeps the flattened name for the uploads.
                                        if (appendCheckBox.Checked)
                                            clientImapTargetChilkat.CreateMailbox(folderPath);
                                        else
                                            if (connectionState == 0)
                                                clientImapTarget.CreateFolder(folderPath);
                                            else
                                            {
                                                // MailBee creates the folder only when
                                                // DownloadFolders returns no folder for this name,
                                                // so an existing mailbox is reused.
                                                MailBee.ImapMail.FolderCollection folders = clientImapTargetX.DownloadFolders(false, null, folderPath);
                                                if (folders.Count == 0)
                                                {
                                                    bool success = clientImapTargetX.CreateFolder(folderPath);
                                                }
                                            }
                                    }
                                    catch
                                    {
                                    }
                                }
                                else if (appendCheckBox.Checked)
                                {
                                    // Chilkat branch: each segment becomes one mailbox level on
                                    // the target. folderPath grows by one level per segment until
                                    // it holds the full mailbox name that AppendMail uses.
                                    while (j != -1)
                                    {
                                        j = temp.IndexOf('\\');
                                        if (j != -1)
                                        {
                                            string segment = temp.Substring(0, j);
                                            // Everything from the first '!' in a segment is cut
                                            // off before the marker strip. Example: Inbox!x
                                            // becomes Inbox.
                                            int bangIndex = segment.IndexOf('!', 0);
                                            if (bangIndex != -1)
                                                segment = segment.Remove(bangIndex, segment.Length - bangIndex);
                                            try
                                            {
                                                // LastIndexOf makes this strip remove only the last
                                                // marker and what follows it.
                                                segment = segment.Substring(0, segment.LastIndexOf(ResourceKeys.GetString(4880)));
                                            }
                                            catch
                                            {
                                            }
                                            // The segment is trimmed and, with isLoginChecked set,
                                            // '.' is turned into '_', before the optional
                                            // ReplaceNameLotus swap.
                                            segment = segment.Trim();
                                            if (isLoginChecked)
                                                segment = segment.Replace('.', '_');
                                            string mailboxName = string.Empty;
                                            if (rememberCheckBox.Checked)
                                                mailboxName = ReplaceNameLotus(ref segment);
                                            if (mailboxName.Length > 0)
                                                segment = mailboxName;

                                            // Separator before the new level: none when folderPath
                                            // is empty (first level), resource 18772 with
                                            // isLoginChecked, resource 4630 when exportMode is 25,
                                            // and resource 19474 otherwise.
                                            string strBuffer_ExFolder = string.Empty;
                                            if (folderPath.Length == 0) strBuffer_ExFolder = segment;
                                            else
                                                if (isLoginChecked) strBuffer_ExFolder = ResourceKeys.GetString(18772) + segment;
                                                else
                                                    if (exportMode == 25) strBuffer_ExFolder = ResourceKeys.GetString(4630) + segment;
                                                    else strBuffer_ExFolder = ResourceKeys.GetString(19474) + segment;
                                            try
                                            {
                                                // Existence check: ListMailboxes is asked for the
                                                // full candidate name, with resource 26660 as its
                                                // second argument. Each returned name is rebuilt and
                                                // then compared with the candidate.
                                                Chilkat.Mailboxes chilkatMailbox = clientImapTargetChilkat.ListMailboxes(folderPath + strBuffer_ExFolder, ResourceKeys.GetString(26660));
                                                bool bFound = false;
                                                if (chilkatMailbox.Count > 0)
                                                {
                                                    try
                                                    {
                                                        // SeparatorChar is a string; ToCharArray lets Split
                                                        // break server names on any of its characters.
                                                        char[] sSeparator = clientImapTargetChilkat.SeparatorChar.ToCharArray();
                                                        for (int s = 0; s < chilkatMailbox.Count; s++)
                                                        {
                                                            try
                                                            {
                                                                // Each server name is split on the server's
                                                                // separator and rejoined with resource 18772
                                                                // (isLoginChecked) or 19474. This lets it be
                                                                // compared with a candidate that was built with this
                                                                // code's own separators.
                                                                string[] mailboxTbName = chilkatMailbox.GetName(s).Split(sSeparator);
                                                                string tbname = mailboxTbName[0];
                                                                // The loop starts at index 1 because the first part
                                                                // opens the rebuilt name without a separator.
                                                                for (int ss = 1; ss < mailboxTbName.Length; ss++)
                                                                    if (isLoginChecked)
                                                                        tbname = tbname + ResourceKeys.GetString(18772) + mailboxTbName[ss];
                                                                    else
                                                                        tbname = tbname + ResourceKeys.GetString(19474) + mailboxTbName[ss];

                                                                // The comparison ignores case, so a mailbox that
                                                                // differs only in letter case counts as existing and
                                                                // is not created again.
                                                                if (String.Compare(tbname, folderPath + strBuffer_ExFolder, true) == 0)
                                                                {
                                                                    bFound = true;
                                                                    break;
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
                                                }
                                                // A missing mailbox is created after folderPath has
                                                // been extended. tbname_temp keeps the parent path
                                                // so that a failed create can be retried under
                                                // another name.
                                                if (!bFound)
                                                {
                                                    string tbname_temp = folderPath;
                                                    folderPath = folderPath + strBuffer_ExFolder;
                                                    try
                                                    {
                                                        folderPath = folderPath.Trim();
                                                        bool success2 = clientImapTargetChilkat.CreateMailbox(folderPath);
                                                        // A false result triggers one fallback. The level is
                                                        // renamed to parent + resource 27208 + name with
                                                        // isLoginChecked, or to parent + '_' + name
                                                        // otherwise. It is checked with the same
                                                        // list-and-compare step and created if still
                                                        // missing. folderPath keeps the fallback name
                                                        // whether or not that create succeeds.
                                                        if (!success2)
                                                        {
                                                            try
                                                            {
                                                                folderPath = tbname_temp;

                                                                if (isLoginChecked)
                                                                    folderPath = folderPath + ResourceKeys.GetString(27208) + segment;
                                                                else
                                                                    folderPath = folderPath + '_' + segment;

                                                                folderPath = folderPath.Trim();
                                                                // The fallback name is checked the same way before
                                                                // it is created, so a fallback mailbox that already
                                                                // exists is reused.
                                                                chilkatMailbox = clientImapTargetChilkat.ListMailboxes(folderPath, ResourceKeys.GetString(26660));
                                                                bFound = false;
                                                                if (chilkatMailbox.Count > 0)
                                                                {
                                                                    try
                                                                    {
                                                                        char[] sSeparator = clientImapTargetChilkat.SeparatorChar.ToCharArray();
                                                                        for (int ss = 0; ss < chilkatMailbox.Count; ss++)
                                                                        {
                                                                            try
                                                                            {
                                                                                string[] mailboxTbName = chilkatMailbox.GetName(ss).Split(sSeparator);
                                                                                string joinedName = mailboxTbName[0];
                                                                                for (int partIndex = 1; partIndex < mailboxTbName.Length; partIndex++)
                                                                                    if (isLoginChecked)
                                                                                        joinedName = joinedName + ResourceKeys.GetString(18772) + mailboxTbName[partIndex];
                                                                                    else
                                                                                        joinedName = joinedName + ResourceKeys.GetString(19474) + mailboxTbName[partIndex];
                                                                                // Comparison against the fallback name, again
                                                                                // ignoring case.
                                                                                if (string.Compare(joinedName, folderPath, true) == 0)
                                                                                {
                                                                                    bFound = true;
                                                                                    break;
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
                                                                }
                                                                // If the fallback mailbox exists already, nothing is
                                                                // created and folderPath stays on it.
                                                                if (!bFound)
                                                                    success2 = clientImapTargetChilkat.CreateMailbox(folderPath);
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else
                                                    folderPath = folderPath + strBuffer_ExFolder;
                                            }
                                            catch
                                            {
                                                // If listing throws, the level is assumed to exist
                                                // and folderPath is only extended, so the following
                                                // segments keep their nesting.
                                                folderPath = folderPath + strBuffer_ExFolder;
                                            }
                                            // The consumed segment and its backslash are removed
                                            // so the next round works on the following level.
                                            temp = temp.Remove(0, j + 1);
                                        }
                                        else
                                        {
                                            // Final segment of the Chilkat branch: the same '!'
                                            // cut, marker strip, trim, dot replacement,
                                            // substitution and separator choice as the
                                            // intermediate levels.
                                            int bangIndex = temp.IndexOf('!', 0);
                                            if (bangIndex != -1)
                                                temp = temp.Remove(bangIndex, temp.Length - bangIndex);
                                            string lastSegment = temp;
                                            try
                                            {
                                                lastSegment = lastSegment.Substring(0, lastSegment.LastIndexOf(ResourceKeys.GetString(4880)));
                                            }
                                            catch
                                            {
                                            }
                                            lastSegment = lastSegment.Trim();
                                            if (isLoginChecked)
                                                lastSegment = lastSegment.Replace('.', '_');
                                            string mailboxName = string.Empty;
                                            if (rememberCheckBox.Checked)
                                                mailboxName = ReplaceNameLotus(ref lastSegment);
                                            if (mailboxName.Length > 0)
                                                lastSegment = mailboxName;

                                            string strBuffer_MailboxName = string.Empty;
                                            if (folderPath.Length == 0)
                                                strBuffer_MailboxName = lastSegment;
                                            else
                                                if (isLoginChecked)
                                                    strBuffer_MailboxName = ResourceKeys.GetString(18772) + lastSegment;
                                                else
                                                    if (exportMode == 25)
                                                        strBuffer_MailboxName = ResourceKeys.GetString(4630) + lastSegment;
                                                    else
                                                        strBuffer_MailboxName = ResourceKeys.GetString(19474) + lastSegment;

                                            try
                                            {
                                                // Same list-and-compare existence check, now on the
                                                // full name of the final mailbox.
                                                Chilkat.Mailboxes chilkatMailbox = clientImapTargetChilkat.ListMailboxes(folderPath + strBuffer_MailboxName, ResourceKeys.GetString(26660));
                                                bool bFound = false;
                                                if (chilkatMailbox.Count > 0)
                                                {
                                                    try
                                                    {
                                                        char[] sSeparator = clientImapTargetChilkat.SeparatorChar.ToCharArray();
                                                        for (int s = 0; s < chilkatMailbox.Count; s++)
                                                        {
                                                            try
                                                            {
                                                                string[] mailboxTbName = chilkatMailbox.GetName(s).Split(sSeparator);
                                                                string tbname = mailboxTbName[0];
                                                                for (int j6 = 1; j6 < mailboxTbName.Length; j6++)
                                                                    if (isLoginChecked)
                                                                        tbname = tbname + ResourceKeys.GetString(18772) + mailboxTbName[j6];
                                                                    else
                                                                        tbname = tbname + ResourceKeys.GetString(19474) + mailboxTbName[j6];
                                                                if (string.Compare(tbname, folderPath + strBuffer_MailboxName, true) == 0)
                                                                {
                                                                    bFound = true;
                                                                    break;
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
                                                }
                                                if (!bFound)
                                                {
                                                    string parentPath = folderPath;
                                                    folderPath = folderPath + strBuffer_MailboxName;
                                                    try
                                                    {
                                                        folderPath = folderPath.Trim();
                                                        // First create attempt with the plain name; a false
                                                        // result leads to the renamed fallback below.
                                                        bool success3 = clientImapTargetChilkat.CreateMailbox(folderPath);
                                                        if (!success3)
                                                        {
                                                            try
                                                            {
                                                                folderPath = parentPath;

                                                                // The fallback joins the final name to the parent
                                                                // with resource 27208 or '_', like the intermediate
                                                                // fallback.
                                                                if (isLoginChecked)
                                                                    folderPath = folderPath + ResourceKeys.GetString(27208) + lastSegment;
                                                                else
                                                                    folderPath = string.Concat(folderPath, '_', lastSegment);

                                                                folderPath = folderPath.Trim();
                                                                chilkatMailbox = clientImapTargetChilkat.ListMailboxes(folderPath, ResourceKeys.GetString(26660));
                                                                bFound = false;
                                                                if (chilkatMailbox.Count > 0)
                                                                {
                                                                    try
                                                                    {
                                                                        char[] sSeparator = clientImapTargetChilkat.SeparatorChar.ToCharArray();
                                                                        for (int s = 0; s < chilkatMailbox.Count; s++)
                                                                        {
                                                                            try
                                                                            {
                                                                                string[] mailboxTbName = chilkatMailbox.GetName(s).Split(sSeparator);
                                                                                string tbname = mailboxTbName[0];
                                                                                for (int j6 = 1; j6 < mailboxTbName.Length; j6++)
                                                                                    if (isLoginChecked)
                                                                                        tbname = tbname + ResourceKeys.GetString(18772) + mailboxTbName[j6];
                                                                                    else
                                                                                        tbname = tbname + ResourceKeys.GetString(19474) + mailboxTbName[j6];
                                                                                if (string.Compare(tbname, folderPath, true) == 0)
                                                                                {
                                                                                    bFound = true;
                                                                                    break;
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
                                                                }
                                                                if (!bFound)
                                                                {
                                                                    // If the fallback name is missing and cannot be
                                                                    // created either, the Chilkat target is disconnected
                                                                    // and logged in again with serverHost, targetLogin and
                                                                    // password. A rebuilt name is then created once
                                                                    // more.
                                                                    success3 = clientImapTargetChilkat.CreateMailbox(folderPath);

                                                                    if (!success3)
                                                                    {
                                                                        // try to reconnect (read timed out)
                                                                        try
                                                                        {
                                                                            // A failed disconnect is ignored so the reconnect is
                                                                            // still attempted.
                                                                            bool success = clientImapTargetChilkat.Disconnect();
                                                                        }
                                                                        catch
                                                                        {
                                                                        }

                                                                        try
                                                                        {
                                                                            if (clientImapTargetChilkat.Connect(serverHost))
                                                                            {
                                                                                bool success = clientImapTargetChilkat.Login(targetLogin, password);
                                                                            }
                                                                        }
                                                                        catch
                                                                        {
                                                                        }

                                                                        // The rebuilt name replaces resource 19474 with
                                                                        // 25734 throughout and removes every occurrence of
                                                                        // the base path folderPath_temp. It then drops the
                                                                        // first remaining character and puts the base path
                                                                        // and resource 19474 in front. folderPath keeps this
                                                                        // rebuilt name for the uploads, whatever the
                                                                        // following create returns.
                                                                        folderPath = folderPath.Replace(ResourceKeys.GetString(19474), ResourceKeys.GetString(25734));
                                                                        folderPath = folderPath.Replace(folderPath_temp, "");
                                                                        folderPath = folderPath.Remove(0, 1);
                                                                        folderPath = folderPath_temp + ResourceKeys.GetString(19474) + folderPath;

                                                                        success3 = clientImapTargetChilkat.CreateMailbox(folderPath);
                                                                    }
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else
                                                    folderPath = folderPath + strBuffer_MailboxName;

                                                // The final segment always ends the walk, whether
                                                // the mailbox was found, created or every attempt
                                                // failed.
                                                break;
                                            }
                                            catch
                                            {
                                                // A listing failure on the final level still extends
                                                // folderPath with the intended name before ending
                                                // the walk.
                                                folderPath = folderPath + strBuffer_MailboxName;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With connectionState 1, the MailBee client is checked before
                                    // the walk. If it has dropped, a new Imap object is connected
                                    // with serverHost and serverPort and logged in with targetLogin
                                    // and password. This only reassigns the parameter, so the new
                                    // client serves the rest of this call while the caller keeps
                                    // its old reference.
                                    if (connectionState == 1)
                                    {
                                        //check is connected
                                        try
                                        {
                                            if (!clientImapTargetX.IsConnected)
                                            {
                                                try
                                                {
                                                    clientImapTargetX = new MailBee.ImapMail.Imap();
                                                    if (clientImapTargetX.Connect(serverHost, serverPort))
                                                    {
                                                        bool success = clientImapTargetX.Login(targetLogin, password);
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
                                    }
                                    // Non-append IMAP branch: the same per-segment walk as the
                                    // Chilkat branch. Existence checks and creates go through
                                    // Aspose ImapClient when connectionState is 0 and through
                                    // MailBee otherwise.
                                    while (j != -1)
                                    {
                                        j = temp.IndexOf('\\');
                                        if (j != -1)
                                        {
                                            string substr = temp.Substring(0, j);
                                            // As in the Chilkat branch, text from the first '!'
                                            // onward is cut from the segment.
                                            int bangIndex = substr.IndexOf('!', 0);
                                            if (bangIndex != -1)
                                                substr = substr.Remove(bangIndex, substr.Length - bangIndex);
                                            try
                                            {
                                                substr = substr.Substring(0, substr.LastIndexOf(ResourceKeys.GetString(4880)));
                                            }
                                            catch
                                            {
                                            }
                                            substr = substr.Trim();
                                            if (isLoginChecked)
                                                substr = substr.Replace('.', '_');
                                            string mailboxName = string.Empty;
                                            if (rememberCheckBox.Checked)
                                                mailboxName = ReplaceNameLotus(ref substr);
                                            if (mailboxName.Length > 0)
                                                substr = mailboxName;

                                            // Same separator rules as the Chilkat branch: none at
                                            // the first level, resource 18772 with isLoginChecked,
                                            // 4630 for exportMode 25, else 19474.
                                            string folderLevel = string.Empty;
                                            if (folderPath.Length == 0)
                                                folderLevel = substr;
                                            else
                                                if (isLoginChecked)
                                                    folderLevel = ResourceKeys.GetString(18772) + substr;
                                                else
                                                    if (exportMode == 25)
                                                        folderLevel = ResourceKeys.GetString(4630) + substr;
                                                    else
                                                        folderLevel = ResourceKeys.GetString(19474) + substr;

                                            try
                                            {
                                                if (connectionState == 0)
                                                {
                                                    // When ExistFolder reports the full name missing,
                                                    // folderPath is extended before CreateFolder. Even a
                                                    // failed create therefore leaves folderPath at the
                                                    // intended level for the next segment.
                                                    if (!clientImapTarget.ExistFolder(folderPath + folderLevel))
                                                    {
                                                        folderPath = folderPath + folderLevel;
                                                        try
                                                        {
                                                            folderPath = folderPath.Trim();
                                                            clientImapTarget.CreateFolder(folderPath);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            // Recovery applies only with deleteCheckBox checked
                                                            // and an error text containing resource 27221.
                                                            // isLoginChecked is switched on, and folderPath gets
                                                            // resource 27208 in front before checking and
                                                            // creating again. Because isLoginChecked is a field,
                                                            // the change also alters separators and dot
                                                            // replacement for all later segments and selected
                                                            // paths.
                                                            if (deleteCheckBox.Checked)
                                                            {
                                                                if ((exc.Message.IndexOf(ResourceKeys.GetString(27221), 0) != -1))
                                                                {
                                                                    //for some domains the namespace for creating folders is empty
                                                                    isLoginChecked = true;
                                                                    // With the prefix in place, the folder is created
                                                                    // only if ExistFolder does not find it.
                                                                    folderPath = ResourceKeys.GetString(27208) + folderPath;
                                                                    if (!clientImapTarget.ExistFolder(folderPath)) clientImapTarget.CreateFolder(folderPath);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // An existing folder is reused: folderPath simply
                                                        // moves into it.
                                                        folderPath = folderPath + folderLevel;
                                                    }
                                                }
                                                else
                                                {
                                                    // MailBee is asked for folders matching the full
                                                    // candidate name through DownloadFolders; an empty
                                                    // collection is taken to mean the folder is missing.
                                                    MailBee.ImapMail.FolderCollection folders = clientImapTargetX.DownloadFolders(false, null, folderPath + folderLevel);
                                                    if (folders.Count == 0)
                                                    {
                                                        folderPath = folderPath + folderLevel;
                                                        try
                                                        {
                                                            folderPath = folderPath.Trim();
                                                            clientImapTargetX.CreateFolder(folderPath);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            if (deleteCheckBox.Checked)
                                                            {
                                                                if ((exc.Message.IndexOf(ResourceKeys.GetString(27221), 0) != -1))
                                                                {
                                                                    //for some domains the namespace for creating folders is empty
                                                                    isLoginChecked = true;
                                                                    folderPath = ResourceKeys.GetString(27208) + folderPath;
                                                                    // After the 27221 recovery, the prefixed name is
                                                                    // checked and created in the same
                                                                    // DownloadFolders-then-CreateFolder way.
                                                                    folders = clientImapTargetX.DownloadFolders(false, null, folderPath);
                                                                    if (folders.Count == 0)
                                                                    {
                                                                        bool success = clientImapTargetX.CreateFolder(folderPath);
                                                                    }
                                                                }
                                                            }

                                                            // A second recovery, independent of deleteCheckBox.
                                                            // If the error text contains resource 27328,
                                                            // compared case-insensitively, every resource 19474
                                                            // in folderPath becomes 25734 and the create is
                                                            // tried once more. It runs after the 27221 recovery,
                                                            // so both can change folderPath for one error.
                                                            if ((exc.Message.IndexOf(ResourceKeys.GetString(27328), 0, StringComparison.OrdinalIgnoreCase) != -1))
                                                            {
                                                                folderPath = folderPath.Replace(ResourceKeys.GetString(19474), ResourceKeys.GetString(25734));
                                                                try
                                                                {
                                                                    folderPath = folderPath.Trim();
                                                                    // This create with substituted separators is the
                                                                    // last attempt. A failure is swallowed and
                                                                    // folderPath keeps the substituted name.
                                                                    bool success = clientImapTargetX.CreateFolder(folderPath);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderPath = folderPath + folderLevel;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                // If the existence check itself throws, folderPath
                                                // is extended anyway so the remaining segments stay
                                                // nested.
                                                folderPath = folderPath + folderLevel;
                                            }
                                            // Moves past the consumed segment and its backslash.
                                            temp = temp.Remove(0, j + 1);
                                        }
                                        else
                                        {
                                            // Final segment of the non-append branch: the same '!'
                                            // cut, marker strip, trim, dot replacement and
                                            // substitution as the intermediate levels.
                                            int bangIndex = temp.IndexOf('!', 0);
                                            if (bangIndex != -1)
                                                temp = temp.Remove(bangIndex, temp.Length - bangIndex);
                                            string lastSegment = temp;
                                            try
                                            {
                                                lastSegment = lastSegment.Substring(0, lastSegment.LastIndexOf(ResourceKeys.GetString(4880)));
                                            }
                                            catch
                                            {
                                            }
                                            lastSegment = lastSegment.Trim();
                                            if (isLoginChecked)
                                                lastSegment = lastSegment.Replace('.', '_');
                                            string mailboxName = string.Empty;
                                            if (rememberCheckBox.Checked)
                                                mailboxName = ReplaceNameLotus(ref lastSegment);
                                            if (mailboxName.Length > 0)
                                                lastSegment = mailboxName;

                                            string strBuffer_MailboxName = string.Empty;
                                            if (folderPath.Length == 0)
                                                strBuffer_MailboxName = lastSegment;
                                            else
                                                if (isLoginChecked)
                                                    strBuffer_MailboxName = ResourceKeys.GetString(18772) + lastSegment;
                                                else
                                                    if (exportMode == 25)
                                                        strBuffer_MailboxName = ResourceKeys.GetString(4630) + lastSegment;
                                                    else
                                                        strBuffer_MailboxName = ResourceKeys.GetString(19474) + lastSegment;

                                            try
                                            {
                                                // Same ExistFolder and CreateFolder sequence, with
                                                // the 27221 recovery, as for intermediate levels,
                                                // applied to the final name.
                                                if (connectionState == 0)
                                                {
                                                    if (!clientImapTarget.ExistFolder(folderPath + strBuffer_MailboxName))
                                                    {
                                                        folderPath = folderPath + strBuffer_MailboxName;
                                                        try
                                                        {
                                                            folderPath = folderPath.Trim();
                                                            clientImapTarget.CreateFolder(folderPath);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            if (deleteCheckBox.Checked)
                                                            {
                                                                if ((exc.Message.IndexOf(ResourceKeys.GetString(27221), 0) != -1))
                                                                {
                                                                    //for some domains the namespace for creating folders is empty
                                                                    isLoginChecked = true;
                                                                    folderPath = ResourceKeys.GetString(27208) + folderPath;
                                                                    if (!clientImapTarget.ExistFolder(folderPath)) clientImapTarget.CreateFolder(folderPath);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderPath = folderPath + strBuffer_MailboxName;
                                                    }
                                                }
                                                else
                                                {
                                                    // MailBee path for the final level, with the same
                                                    // 27221 and 27328 recoveries as for intermediate
                                                    // levels.
                                                    MailBee.ImapMail.FolderCollection folders = clientImapTargetX.DownloadFolders(false, null, folderPath + strBuffer_MailboxName);
                                                    if (folders.Count == 0)
                                                    {
                                                        folderPath = folderPath + strBuffer_MailboxName;
                                                        try
                                                        {
                                                            folderPath = folderPath.Trim();
                                                            bool success = clientImapTargetX.CreateFolder(folderPath);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            if (deleteCheckBox.Checked)
                                                            {
                                                                if ((exc.Message.IndexOf(ResourceKeys.GetString(27221), 0) != -1))
                                                                {
                                                                    //for some domains the namespace for creating folders is empty
                                                                    isLoginChecked = true;
                                                                    folderPath = ResourceKeys.GetString(27208) + folderPath;
                                                                    folders = clientImapTargetX.DownloadFolders(false, null, folderPath);
                                                                    if (folders.Count == 0)
                                                                        clientImapTargetX.CreateFolder(folderPath);
                                                                }
                                                            }

                                                            if ((exc.Message.IndexOf(ResourceKeys.GetString(27328), 0, StringComparison.OrdinalIgnoreCase) != -1))
                                                            {
                                                                folderPath = folderPath.Replace(ResourceKeys.GetString(19474), ResourceKeys.GetString(25734));
                                                                try
                                                                {
                                                                    folderPath = folderPath.Trim();
                                                                    bool success = clientImapTargetX.CreateFolder(folderPath);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderPath = folderPath + strBuffer_MailboxName;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                // A failure in the final existence check still
                                                // extends folderPath with the final name.
                                                folderPath = folderPath + strBuffer_MailboxName;
                                            }
                                            // The walk ends here with folderPath holding the
                                            // mailbox that the upload branches pass to
                                            // AppendMessage or UploadMessage.
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (iSavingType == 11 || iSavingType == 23)
                            {
                                // Exchange target (11 and 23): the folder path is built from
                                // strCurrentFolder rather than temp, since strCurrentFolder still
                                // holds every segment after the first.
                                try
                                {
                                    string relativePath = string.Empty;
                                    // When resource 27365 occurs in the path, the text is taken
                                    // from the character 12 positions after where its last
                                    // occurrence starts. Without it, the whole remaining path is
                                    // used.
                                    int markerIndex = strCurrentFolder.LastIndexOf(ResourceKeys.GetString(27365));
                                    if (markerIndex != -1)
                                        relativePath = strCurrentFolder.Substring(markerIndex + 12);
                                    else
                                        relativePath = strCurrentFolder;

                                    // Removes every span from resource 4880 through the next ')'
                                    // and trims after each removal; an unmatched marker ends the
                                    // loop.
                                    try
                                    {
                                        while (true)
                                        {
                                            markerIndex = relativePath.IndexOf(ResourceKeys.GetString(4880), 0);
                                            if (markerIndex == -1)
                                            {
                                                break;
                                            }
                                            int parenIndex = relativePath.IndexOf(')', markerIndex);
                                            if (parenIndex != -1)
                                            {
                                                relativePath = relativePath.Remove(markerIndex, parenIndex - markerIndex + 1);
                                                relativePath = relativePath.Trim();
                                            }
                                            else
                                                break;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    // With rememberCheckBox checked, each backslash-separated
                                    // segment goes through ReplaceNameLotus. The path is then
                                    // rebuilt with backslashes from the substituted or original
                                    // names. Example: A\B where only B has a substitute R becomes
                                    // A\R.
                                    if (rememberCheckBox.Checked)
                                    {
                                        string remainingPath = relativePath;
                                        string rebuiltPath = string.Empty;
                                        int slashIndex = 1;
                                        while (slashIndex != -1)
                                        {
                                            // Each round takes the text before the next backslash.
                                            // The round that finds none takes the rest, and slashIndex
                                            // being -1 then ends the loop without an explicit
                                            // break.
                                            slashIndex = remainingPath.IndexOf('\\');
                                            if (slashIndex != -1)
                                            {
                                                string mailboxNameNew = remainingPath.Substring(0, slashIndex);
                                                string mailboxName = string.Empty;
                                                if (rememberCheckBox.Checked)
                                                    mailboxName = ReplaceNameLotus(ref mailboxNameNew);
                                                if (mailboxName.Length > 0)
                                                    mailboxNameNew = mailboxName;
                                                // The first name opens rebuiltPath; later names are
                                                // joined with a backslash.
                                                if (rebuiltPath.Length == 0)
                                                    rebuiltPath = rebuiltPath + mailboxNameNew;
                                                else
                                                    rebuiltPath = rebuiltPath + '\\' + mailboxNameNew;

                                                remainingPath = remainingPath.Remove(0, slashIndex + 1);
                                            }
                                            else
                                            {
                                                string mailboxNameNew = remainingPath;
                                                string mailboxName = string.Empty;
                                                if (rememberCheckBox.Checked)
                                                    mailboxName = ReplaceNameLotus(ref mailboxNameNew);
                                                if (mailboxName.Length > 0)
                                                    mailboxNameNew = mailboxName;

                                                if (rebuiltPath.Length == 0)
                                                    rebuiltPath = rebuiltPath + mailboxNameNew;
                                                else
                                                    rebuiltPath = rebuiltPath + '\\' + mailboxNameNew;
                                            }
                                        }
                                        // A non-empty rebuilt path replaces relativePath; an empty one
                                        // leaves it unchanged.
                                        if (rebuiltPath.Length > 0)
                                            relativePath = rebuiltPath;
                                    }
                                    // Resource 4630 becomes resource 19474 throughout. A non-empty
                                    // exchangeFolderPath is put in front with 19474 between them,
                                    // so the Exchange folder sits under that configured base.
                                    relativePath = relativePath.Replace(ResourceKeys.GetString(4630), ResourceKeys.GetString(19474));
                                    string path = string.Empty;
                                    if (exchangeFolderPath.Length > 0)
                                        path = exchangeFolderPath + ResourceKeys.GetString(19474) + relativePath;
                                    else
                                        path = relativePath;

                                    // Trimmed so that leading or trailing spaces do not become
                                    // part of the Exchange folder name.
                                    path = path.Trim();
                                    ExchangeFolderInfo exchangeFolderInfo = null;

                                    try
                                    {
                                        // If GetFolderInfo throws, exchangeFolderInfo stays null
                                        // and the folder is treated as missing.
                                        exchangeFolderInfo = Client.GetFolderInfo(path);
                                    }
                                    catch
                                    {
                                    }
                                    // Missing folders are created under the root of the mailbox
                                    // stored in exchangeMailbox. exchangeFolder ends as the found
                                    // or created folder, whose Uri the upload branches use. If
                                    // this step throws, exchangeFolder keeps the empty object
                                    // created at the start of the selected path.
                                    if (exchangeFolderInfo == null)
                                        exchangeFolder = Client.CreateFolder(exchangeMailbox.RootUri, path);
                                    else
                                        exchangeFolder = exchangeFolderInfo;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (iSavingType == 12)
                            {
                                // iSavingType 12 closes any mbox writer left from the previous
                                // selected path before the walk, since each level opens its own
                                // mbox file.
                                try
                                {
                                    if (mboxWriter != null)
                                    {
                                        mboxWriter.Dispose();
                                        mboxWriter = null;
                                    }
                                }
                                catch
                                {
                                }
                                while (j != -1)
                                {
                                    j = temp.IndexOf('\\');
                                    if (j != -1)
                                    {
                                        // Each mbox level takes the text before the next
                                        // backslash, with its trailing marker removed and spaces
                                        // trimmed.
                                        string segment = temp.Substring(0, j);
                                        try
                                        {
                                            segment = segment.Substring(0, segment.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }
                                        segment = segment.Trim();

                                        // For a level with no directory of that name, the mbox
                                        // file path is built from the parent folderPath, resource
                                        // 4630 and the segment. folderPath then moves into a new
                                        // directory named segment plus resource 27690. Each
                                        // level's mbox file therefore lies next to the directory
                                        // that holds its children.
                                        if (!Directory.Exists(folderPath + '\\' + segment))
                                        {
                                            string newPath = folderPath + ResourceKeys.GetString(4630) + segment;
                                            folderPath = folderPath + '\\' + segment + ResourceKeys.GetString(27690);

                                            DirectoryInfo di = Directory.CreateDirectory(folderPath);

                                            searchText = newPath;
                                            // searchText is a field reused to hold the mbox path.
                                            // A writer is opened only when no file exists there
                                            // yet, after the previous writer is disposed, so only
                                            // one mbox file is open at a time.
                                            if (!File.Exists(searchText))
                                            {
                                                if (mboxWriter != null)
                                                {
                                                    mboxWriter.Dispose();
                                                    mboxWriter = null;
                                                }
                                                mboxWriter = new MboxrdStorageWriter(searchText, false);
                                            }
                                        }
                                        else
                                            folderPath = folderPath + '\\' + segment;

                                        // Moves on to the next segment.
                                        temp = temp.Remove(0, j + 1);
                                    }
                                    else
                                    {
                                        string lastSegment = temp;
                                        try
                                        {
                                            lastSegment = lastSegment.Substring(0, lastSegment.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }
                                        lastSegment = lastSegment.Trim();
                                        // Final level: the mbox path and directory are built the
                                        // same way. An existing mbox file, e.g. from an earlier
                                        // run, is opened for appending, while a missing one gets
                                        // a fresh MboxrdStorageWriter.
                                        string newPath = folderPath + ResourceKeys.GetString(4630) + lastSegment;
                                        folderPath = folderPath + '\\' + lastSegment + ResourceKeys.GetString(27690);
                                        DirectoryInfo di = Directory.CreateDirectory(folderPath);
                                        searchText = newPath;
                                        if (mboxWriter != null)
                                        {
                                            mboxWriter.Dispose();
                                            mboxWriter = null;
                                        }
                                        mboxWriter = File.Exists(searchText) ? new MboxrdStorageWriter(new FileStream(searchText, FileMode.Append), false) : new MboxrdStorageWriter(searchText, false);
                                        break;
                                    }
                                }
                            }
                            else
                                while (j != -1)
                                {
                                    // Every remaining file-based type creates a plain directory
                                    // per segment under folderPath, reusing directories that
                                    // exist. folderPath ends at the deepest one, which receives
                                    // this path's output files.
                                    j = temp.IndexOf('\\');
                                    if (j != -1)
                                    {
                                        string segment = temp.Substring(0, j);
                                        try
                                        {
                                            segment = segment.Substring(0, segment.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }
                                        segment = segment.Trim();
                                        // Both branches extend folderPath the same way; only a
                                        // missing directory is created first.
                                        if (!Directory.Exists(folderPath + '\\' + segment))
                                        {
                                            folderPath = string.Concat(folderPath, '\\', segment);
                                            DirectoryInfo di = Directory.CreateDirectory(folderPath);
                                        }
                                        else
                                            folderPath = string.Concat(folderPath, '\\', segment);
                                        temp = temp.Remove(0, j + 1);
                                    }
                                    else
                                    {
                                        string lastSegment = temp;
                                        try
                                        {
                                            lastSegment = lastSegment.Substring(0, lastSegment.LastIndexOf(ResourceKeys.GetString(4880)));
                                        }
                                        catch
                                        {
                                        }
                                        lastSegment = lastSegment.Trim();
                                        if (!Directory.Exists(folderPath + '\\' + lastSegment))
                                        {
                                            folderPath = string.Concat(folderPath, '\\', lastSegment);
                                            DirectoryInfo di = Directory.CreateDirectory(folderPath);
                                            break;
                                        }
                                        else
                                        {
                                            folderPath = string.Concat(folderPath, '\\', lastSegment);
                                            break;
                                        }
                                    }
                                }
                        }
                        catch
                        {
                        }

                        // iSavingType 4 keeps one mbox file per selected path inside the final
                        // directory, named after that directory's last path component plus
                        // resource 27699. Example: for a folderPath ending in \Work, the name is
                        // folderPath + resource 4630 + Work + resource 27699.
                        if (iSavingType == 4)
                        {
                            string mboxBaseName = string.Empty;
                            // Without any backslash in folderPath, the component stays empty and
                            // the file name is built from the resources alone.
                            int lastSlash = folderPath.LastIndexOf('\\');
                            if (lastSlash != -1) mboxBaseName = folderPath.Substring(lastSlash + 1);

                            string mboxFileName = folderPath + ResourceKeys.GetString(4630) + mboxBaseName + ResourceKeys.GetString(27699);

                            // A new writer is created after the previous one is disposed; an
                            // existing file is opened for appending.
                            if (mboxWriter != null)
                            {
                                mboxWriter.Dispose();
                                mboxWriter = null;
                            }
                            mboxWriter = File.Exists(mboxFileName) ? new MboxrdStorageWriter(new FileStream(mboxFileName, FileMode.Append), false) : new MboxrdStorageWriter(mboxFileName, false);
                        }

                        try
                        {
                            // ListSelectedTags[k] names the source mailbox, and the text from its
                            // last resource 4880 onward is removed. Unlike the path strips above,
                            // a missing marker leaves strBuffer_Mbox empty. An empty name skips
                            // the message fetch for this path, while the folders already built
                            // remain.
                            string tbname = ListSelectedTags[k];
                            string strBuffer_Mbox = string.Empty;
                            try
                            {
                                strBuffer_Mbox = tbname.Substring(0, tbname.LastIndexOf(ResourceKeys.GetString(4880)));
                            }
                            catch
                            {
                            }
                            if (strBuffer_Mbox.Length > 0)
                            {
                                try
                                {
                                    // Logs resource 27710 followed by the mailbox name before
                                    // selecting it; a logging failure is ignored.
                                    string httpForeignTag = ResourceKeys.GetString(27710) + strBuffer_Mbox;
                                    WriteLogLine(httpForeignTag);
                                }
                                catch
                                {
                                }
                                // SelectMailbox is tried until it succeeds or the user declines.
                                // Retry tries again; any other answer sets isDirectoryScanned,
                                // which stops the message loop at once and the path loop on its
                                // next round.
                                while (true)
                                {
                                    bool bIMAPMboxReady = chilkatImap.SelectMailbox(strBuffer_Mbox);

                                    if (bIMAPMboxReady)
                                    {
                                        break;
                                    }

                                    MessageBoxButtons messageBoxButtons = MessageBoxButtons.RetryCancel;
                                    string message = ResourceKeys.GetString(34242);
                                    // The dialog offers Retry and Cancel with message 34242.
                                    if (MessageBox.Show(message, dialogTitle, messageBoxButtons, MessageBoxIcon.Question) == DialogResult.Retry) continue;
                                    isDirectoryScanned = true;
                                    break;
                                }
                                // PeekMode true makes Chilkat fetch without setting the Seen flag,
                                // so reading the source leaves its messages' read state unchanged.
                                chilkatImap.PeekMode = true;

                                // countMessages counts every message fetched, irow7 those that
                                // passed the filter and size check, and countMessagesValid those
                                // written to the target. irow7 also numbers the buffer and
                                // fallback file names.
                                int countMessages = 0;
                                int countMessagesValid = 0;
                                int irow7 = 0;

                                string messageNumberText = string.Empty;
                                string messageSummary = string.Empty;

                                // Sequence numbers run from 1 to NumMessages inclusive. With
                                // isIncludeAttachments set, the loop stops once irow7 reaches 25,
                                // so at most 25 messages per selected path are accepted.
                                for (int irow = 1; irow <= chilkatImap.NumMessages; irow++)
                                {
                                    // The stop flag and the 25-message cap are checked before
                                    // every fetch.
                                    if (isDirectoryScanned || (isIncludeAttachments && irow7 >= 25)) break;

                                    Chilkat.Email gImapParsedMessageFetched = null;
                                    // FetchSingle with false fetches by sequence number rather
                                    // than UID. A null result skips that number without counting
                                    // it.
                                    gImapParsedMessageFetched = chilkatImap.FetchSingle(irow, false);
                                    if (gImapParsedMessageFetched != null)
                                        try
                                        {
                                            // The stop flag and the 25-message limit are checked
                                            // again inside the try, so the loop ends before any
                                            // further work once either applies.
                                            if (isDirectoryScanned)
                                            {
                                                break;
                                            }
                                            if (isIncludeAttachments && irow7 >= 25)
                                            {
                                                break;
                                            }
                                            // The progress display follows fetched messages, not
                                            // saved ones, so it also advances for messages the
                                            // filter rejects.
                                            countMessages++;
                                            UpdateProgressStatus(countMessages);
                                            try
                                            {
                                                // messageNumberText and messageSummary hold the message
                                                // number and a subject, sender and date summary
                                                // joined by resource 25734. Only the error log in
                                                // the catch below uses them.
                                                messageNumberText = countMessages.ToString();
                                                string[] temp2 =
                                                    {
                                                        gImapParsedMessageFetched.Subject, ResourceKeys.GetString(25734), gImapParsedMessageFetched.From, ResourceKeys.GetString(25734),
                                                        gImapParsedMessageFetched.EmailDate.ToString()
                                                    };
                                                messageSummary = string.Concat(temp2);
                                            }
                                            catch
                                            {
                                            }

                                            // Without advancedCheck every message passes. With it,
                                            // MatchesFilter decides, and a rejected message is
                                            // neither written to the buffer file nor counted in
                                            // irow7.
                                            bool accepted = true;
                                            if (advancedCheck.Checked)
                                                accepted = MatchesFilter(gImapParsedMessageFetched);

                                            //write buffer file .eml
                                            string pathTempFile = Path.GetTempPath();
                                            // The buffer EML sits in the system temp folder, named
                                            // from the current irow7 plus resource 28519, and is
                                            // deleted after the message is handled. Example:
                                            // before the third accepted message irow7 is 2, so the
                                            // name starts with 2.
                                            pathTempFile = pathTempFile + irow7.ToString() + ResourceKeys.GetString(28519);
                                            try
                                            {
                                                if (accepted)
                                                {
                                                    // SaveEml writes the Chilkat message to the buffer
                                                    // file. The Aspose objects below are loaded from it,
                                                    // which makes this file the hand-over point between
                                                    // the two libraries.
                                                    bool success2 = gImapParsedMessageFetched.SaveEml(pathTempFile);
                                                    // For exportMode 17 or 24, a saved EML of 26214400
                                                    // bytes or more sets accepted to false, so no target
                                                    // branch runs for that message.
                                                    if (exportMode == 17 || exportMode == 24)
                                                        if (success2)
                                                        {
                                                            FileInfo fInfo = new FileInfo(pathTempFile);
                                                            if (fInfo.Length < 26214400)
                                                                accepted = true;
                                                            else
                                                                accepted = false;
                                                        }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            // Only a message whose buffer file exists is loaded
                                            // into an Aspose MailMessage and converted to a
                                            // MapiMessage. Each branch uses whichever of the two
                                            // its output needs.
                                            if (accepted)
                                                if (File.Exists(pathTempFile))
                                                {
                                                    MailMessage objMail44 = MailMessage.Load(pathTempFile);
                                                    MapiMessage mapiMessage44 = MapiMessage.FromMailMessage(objMail44);
                                                    // irow7 is incremented before saving, so numbered
                                                    // file names start at 1 for the first accepted
                                                    // message.
                                                    irow7++;

                                                    // The status label shows irow7, the number of
                                                    // messages accepted in this folder so far.
                                                    UpdateStatusLabel(irow7);

                                                    if (iSavingType == 0)
                                                    {
                                                        // PST: the MAPI message is added straight into
                                                        // folderInfo_Write, the folder the walk ended on.
                                                        string pathTempMailMessages44 = folderInfo_Write.AddMessage(mapiMessage44);
                                                        countMessagesValid++;
                                                    }
                                                    else if (iSavingType == 1)
                                                    {
                                                        // MSG export: the name comes from BuildFileName and
                                                        // the extension from resource 27752.
                                                        string targetFileName = string.Empty;
                                                        string pathTempMailMessages44 = string.Empty;
                                                        //generate name
                                                        targetFileName = BuildFileName(mapiMessage44, objMail44, irow7, strTreePath);

                                                        pathTempMailMessages44 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(27752);
                                                        // Collision rule shared by the per-message file
                                                        // types: if the name is taken, resource 25734 and
                                                        // irow7 go between the name and the extension.
                                                        // Example: with irow7 at 7 and an existing Report
                                                        // file, the new file is Report, resource 25734, 7
                                                        // and the extension.
                                                        if (File.Exists(pathTempMailMessages44))
                                                        {
                                                            pathTempMailMessages44 = string.Empty;
                                                            string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(27752) };
                                                            pathTempMailMessages44 = string.Concat(temp2);
                                                        }

                                                        //попытка создать файл в томенной структуре или с длинным именем
                                                        try
                                                        {
                                                            // The chosen path is probed by creating and closing
                                                            // an empty file. If File.Create throws, for instance
                                                            // on a name the file system rejects or a path that
                                                            // is too long, no file appears and the check below
                                                            // switches to irow7 plus the extension. A successful
                                                            // probe file is deleted so the real save starts from
                                                            // nothing.
                                                            FileStream fs = File.Create(pathTempMailMessages44); fs.Close();
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        //если такой файл найден
                                                        if (File.Exists(pathTempMailMessages44))
                                                        {
                                                            File.Delete(pathTempMailMessages44);
                                                        }
                                                        else
                                                        {
                                                            pathTempMailMessages44 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(27752);
                                                        }

                                                        // Saved as a Unicode Outlook message with
                                                        // PreserveOriginalDates set, so the MSG keeps the
                                                        // message's own dates.
                                                        SaveOptions saveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
                                                        (saveOptions as MsgSaveOptions).PreserveOriginalDates = true;
                                                        MsgSaveOptions objMsgSaveOptions = saveOptions as MsgSaveOptions;

                                                        // The save goes to the probed path, or to the irow7
                                                        // fallback when the probe failed.
                                                        objMail44.Save(pathTempMailMessages44, objMsgSaveOptions);

                                                        countMessagesValid++;
                                                    }
                                                    else if (iSavingType == 3)
                                                    {
                                                        // With exportMode 7, this type writes MHTML straight
                                                        // from the MailMessage. Every other exportMode
                                                        // produces an HTML file with a header block
                                                        // prepended.
                                                        if (exportMode == 7)
                                                        {
                                                            string targetFileName = string.Empty;
                                                            string pathTempMailMessages44 = string.Empty;
                                                            //generate name
                                                            targetFileName = BuildFileName(mapiMessage44, objMail44, irow7, strTreePath);

                                                            // MHTML name: BuildFileName plus resource 29840,
                                                            // under the same collision and probe rules.
                                                            pathTempMailMessages44 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(29840);
                                                            if (File.Exists(pathTempMailMessages44))
                                                            {
                                                                pathTempMailMessages44 = string.Empty;
                                                                string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(29840) };
                                                                pathTempMailMessages44 = string.Concat(temp2);
                                                            }

                                                            //попытка создать файл в томенной структуре или с длинным именем
                                                            try
                                                            {
                                                                FileStream fs = File.Create(pathTempMailMessages44); fs.Close();
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            //если такой файл найден
                                                            if (File.Exists(pathTempMailMessages44))
                                                            {
                                                                File.Delete(pathTempMailMessages44);
                                                            }
                                                            else
                                                            {
                                                                pathTempMailMessages44 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(29840);
                                                            }

                                                            // SaveOptions.DefaultMhtml writes the message as a
                                                            // single MHTML file.
                                                            objMail44.Save(pathTempMailMessages44, SaveOptions.DefaultMhtml);
                                                            countMessagesValid++;
                                                        }
                                                        else
                                                        {
                                                            // HTML route: the message is saved as a temporary
                                                            // MSG named with resource 29849 and irow7, loaded
                                                            // back and rendered to HTML. The temporary MSG is
                                                            // deleted once the HTML exists.
                                                            string pathTempMailMessages = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(27752);

                                                            SaveOptions saveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
                                                            (saveOptions as MsgSaveOptions).PreserveOriginalDates = true;
                                                            MsgSaveOptions objMsgSaveOptions = saveOptions as MsgSaveOptions;

                                                            objMail44.Save(pathTempMailMessages, objMsgSaveOptions);
                                                            //msg -> html
                                                            try
                                                            {
                                                                MailMessage objMail55 = MailMessage.Load(pathTempMailMessages);
                                                                string targetFileName = string.Empty;
                                                                string pathTempMailMessages55_2 = string.Empty;

                                                                //generate name
                                                                targetFileName = BuildFileName(mapiMessage44, objMail44, irow7, strTreePath);

                                                                // HTML name: BuildFileName plus resource 29858, with
                                                                // the same collision and probe rules.
                                                                pathTempMailMessages55_2 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(29858);

                                                                if (File.Exists(pathTempMailMessages55_2))
                                                                {
                                                                    pathTempMailMessages55_2 = string.Empty;
                                                                    string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(29858) };
                                                                    pathTempMailMessages55_2 = string.Concat(temp2);
                                                                }

                                                                //попытка создать файл в томенной структуре или с длинным именем
                                                                try
                                                                {
                                                                    FileStream fs = File.Create(pathTempMailMessages55_2); fs.Close();
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                //если такой файл найден
                                                                if (File.Exists(pathTempMailMessages55_2))
                                                                {
                                                                    File.Delete(pathTempMailMessages55_2);
                                                                }
                                                                else
                                                                {
                                                                    pathTempMailMessages55_2 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(29858);
                                                                }

                                                                string htmlBodyStart = pathTempMailMessages55_2;
                                                                objMail55.Save(htmlBodyStart, SaveOptions.DefaultHtml);

                                                                // The temporary MSG is deleted right after the HTML
                                                                // is written, before the header is built.
                                                                if (File.Exists(pathTempMailMessages))
                                                                    File.Delete(pathTempMailMessages);

                                                                // The rendered HTML is read back as bytes so it can
                                                                // be placed after the header block and the whole
                                                                // text written again as UTF-8.
                                                                byte[] htmlBytes = File.ReadAllBytes(htmlBodyStart);

                                                                MapiMessage convertedMapiMessage = MapiMessage.FromMailMessage(objMail55, MapiConversionOptions.UnicodeFormat);

                                                                string attachmentNameList = string.Empty;

                                                                // Each attachment contributes its LongFileName, else
                                                                // its DisplayName, else its FileName, followed by
                                                                // resource 17946. An attachment with none of these
                                                                // adds nothing.
                                                                foreach (MapiAttachment objMapiModified_Att in convertedMapiMessage.Attachments)
                                                                {
                                                                    string attachmentFullname = string.Empty;

                                                                    if (objMapiModified_Att.LongFileName != null)
                                                                        attachmentFullname = objMapiModified_Att.LongFileName;
                                                                    else
                                                                        if (objMapiModified_Att.DisplayName != null)
                                                                            attachmentFullname = objMapiModified_Att.DisplayName;
                                                                        else
                                                                            if (objMapiModified_Att.FileName != null)
                                                                                attachmentFullname = objMapiModified_Att.FileName;

                                                                    if (attachmentFullname.Length > 0)
                                                                    {
                                                                        attachmentNameList = attachmentNameList + attachmentFullname;
                                                                        attachmentNameList = attachmentNameList + ResourceKeys.GetString(17946);
                                                                    }
                                                                }

                                                                //subject
                                                                string subjectText = string.Empty;
                                                                // secretSubject is wrapped between resources 29919
                                                                // and 30063 to open the header. Each field that
                                                                // follows is written as a label resource, the value
                                                                // and resource 30115.
                                                                string secretSubject = string.Empty;

                                                                try
                                                                {
                                                                    secretSubject = ResourceKeys.GetString(29908);
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                subjectText = ResourceKeys.GetString(29919) + secretSubject + ResourceKeys.GetString(30063);

                                                                try
                                                                {
                                                                    // If the message date renders as resource 29869, the
                                                                    // date part of the MAPI delivery time is shown
                                                                    // instead. Each header field sits in its own try, so
                                                                    // a failing field only drops its own line.
                                                                    DateTime headerDate = objMail55.Date;
                                                                    if (headerDate.ToString().Length > 0)
                                                                    {
                                                                        headerDate = objMail55.Date;
                                                                        if (headerDate.ToString() != ResourceKeys.GetString(29869))
                                                                            subjectText = subjectText + ResourceKeys.GetString(30094) + objMail55.Date.ToString() + ResourceKeys.GetString(30115);
                                                                        else
                                                                        {
                                                                            headerDate = mapiMessage44.DeliveryTime;
                                                                            headerDate = headerDate.Date;
                                                                            subjectText = subjectText + ResourceKeys.GetString(30094) + headerDate.ToString() + ResourceKeys.GetString(30115);
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                try
                                                                {
                                                                    // Sender and To are added when their text is
                                                                    // non-empty, CC and BCC when their collections have
                                                                    // entries.
                                                                    if (objMail55.From.ToString().Length > 0)
                                                                        subjectText = subjectText + ResourceKeys.GetString(30136) + objMail55.From.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                try
                                                                {
                                                                    if (objMail55.To.ToString().Length > 0)
                                                                        subjectText = subjectText + ResourceKeys.GetString(30157) + objMail55.To.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                try
                                                                {
                                                                    if (objMail55.CC.Count > 0)
                                                                        subjectText = subjectText + ResourceKeys.GetString(30174) + objMail55.CC.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                try
                                                                {
                                                                    if (objMail55.Bcc.Count > 0)
                                                                        subjectText = subjectText + ResourceKeys.GetString(30191) + objMail55.Bcc.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                try
                                                                {
                                                                    if (objMail55.Subject.ToString().Length > 0)
                                                                    {
                                                                        subjectText = subjectText + ResourceKeys.GetString(30210) + objMail55.Subject.ToString() + ResourceKeys.GetString(30115);
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                if (attachmentNameList.Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30237) + attachmentNameList.ToString() + ResourceKeys.GetString(30115);

                                                                // The header is followed by resource 28514, the
                                                                // original HTML decoded as UTF-8 and resource 30270.
                                                                // The combined text overwrites the HTML file.
                                                                subjectText = subjectText + ResourceKeys.GetString(28514);

                                                                subjectText = subjectText + Encoding.UTF8.GetString(htmlBytes);

                                                                subjectText = subjectText + ResourceKeys.GetString(30270);

                                                                File.WriteAllBytes(htmlBodyStart, Encoding.UTF8.GetBytes(subjectText));

                                                                // The message counts as saved only when the whole
                                                                // HTML route finished. An exception anywhere in it
                                                                // skips the message without a log line.
                                                                countMessagesValid++;
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    else if (iSavingType == 2)
                                                    {
                                                        string targetFileName = string.Empty;
                                                        string pathTempMailMessages44 = string.Empty;
                                                        //generate name
                                                        targetFileName = BuildFileName(mapiMessage44, objMail44, irow7, strTreePath);

                                                        // EML name: BuildFileName plus resource 28519, with
                                                        // the collision and probe rules.
                                                        pathTempMailMessages44 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(28519);
                                                        if (File.Exists(pathTempMailMessages44))
                                                        {
                                                            pathTempMailMessages44 = string.Empty;
                                                            string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(28519) };
                                                            pathTempMailMessages44 = string.Concat(temp2);
                                                        }

                                                        //попытка создать файл в томенной структуре или с длинным именем
                                                        try
                                                        {
                                                            FileStream fs = File.Create(pathTempMailMessages44);
                                                            fs.Close();
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        //если такой файл найден
                                                        if (File.Exists(pathTempMailMessages44))
                                                        {
                                                            File.Delete(pathTempMailMessages44);
                                                        }
                                                        else
                                                        {
                                                            pathTempMailMessages44 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                        }

                                                        // exportMode 3 appends resource 30299 after the EML
                                                        // extension. This happens after the probe, so the
                                                        // probed name and the saved name differ by that
                                                        // suffix.
                                                        if (exportMode == 3)
                                                            pathTempMailMessages44 = pathTempMailMessages44 + ResourceKeys.GetString(30299);

                                                        // Saved with SaveOptions.DefaultEml to the probed or
                                                        // fallback path.
                                                        objMail44.Save(pathTempMailMessages44, SaveOptions.DefaultEml);

                                                        countMessagesValid++;
                                                    }
                                                    else if (iSavingType == 4)
                                                    {
                                                        // mbox: the message is appended through the
                                                        // mboxWriter opened for this selected path's file.
                                                        mboxWriter.WriteMessage(objMail44);
                                                        countMessagesValid++;
                                                    }
                                                    else if (iSavingType == 5)
                                                    {
                                                        //msg -> html -> pdf
                                                        string tempFNname = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(27752);

                                                        // PDF route: the message is saved as a temporary
                                                        // MSG, reloaded with a UTF-8 body encoding and
                                                        // rendered to HTML. The HTML is wrapped with the
                                                        // same header block as the HTML export, converted to
                                                        // PDF and then given its attachments.
                                                        SaveOptions saveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
                                                        (saveOptions as MsgSaveOptions).PreserveOriginalDates = true;
                                                        MsgSaveOptions objMsgSaveOptions = saveOptions as MsgSaveOptions;

                                                        objMail44.Save(tempFNname, objMsgSaveOptions);

                                                        try
                                                        {
                                                            MailMessage objMail55 = MailMessage.Load(tempFNname);
                                                            try
                                                            {
                                                                // BodyEncoding is set to UTF-8 so the rendered HTML
                                                                // matches the UTF-8 decoding the header code applies
                                                                // to the file bytes. A failure here is ignored.
                                                                objMail55.BodyEncoding = Encoding.UTF8;
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            // The intermediate HTML is named from resource
                                                            // 29849, irow7 and resource 29858 in the output
                                                            // folder, so each accepted message in a folder gets
                                                            // its own intermediate name.
                                                            string textHTML_target = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(29858);
                                                            objMail55.Save(textHTML_target, SaveOptions.DefaultHtml);

                                                            if (File.Exists(tempFNname))
                                                                File.Delete(tempFNname);

                                                            // The rendered HTML bytes are read before the header
                                                            // is built, so the header can be put in front of
                                                            // them.
                                                            byte[] htmlBytes = File.ReadAllBytes(textHTML_target);

                                                            // A Unicode MAPI copy of the reloaded message
                                                            // supplies the attachment list and, later, the
                                                            // attachments to embed.
                                                            MapiMessage convertedMapiMessage = MapiMessage.FromMailMessage(objMail55, MapiConversionOptions.UnicodeFormat);

                                                            string attachmentNameList = string.Empty;

                                                            foreach (MapiAttachment objMapiModified_Att in convertedMapiMessage.Attachments)
                                                            {
                                                                string attachmentFullname = string.Empty;

                                                                if (objMapiModified_Att.LongFileName != null)
                                                                    attachmentFullname = objMapiModified_Att.LongFileName;
                                                                else
                                                                    if (objMapiModified_Att.DisplayName != null)
                                                                        attachmentFullname = objMapiModified_Att.DisplayName;
                                                                    else
                                                                        if (objMapiModified_Att.FileName != null)
                                                                            attachmentFullname = objMapiModified_Att.FileName;

                                                                if (attachmentFullname.Length > 0)
                                                                {
                                                                    attachmentNameList = attachmentNameList + attachmentFullname;
                                                                    attachmentNameList = attachmentNameList + ResourceKeys.GetString(17946);
                                                                }
                                                            }

                                                            //subject
                                                            string subjectText = string.Empty;
                                                            string secretSubject = string.Empty;

                                                            try
                                                            {
                                                                secretSubject = ResourceKeys.GetString(29908);
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            subjectText = ResourceKeys.GetString(29919) + secretSubject + ResourceKeys.GetString(30063);

                                                            try
                                                            {
                                                                DateTime headerDate = objMail55.Date;
                                                                if (headerDate.ToString().Length > 0)
                                                                {
                                                                    headerDate = objMail55.Date;
                                                                    if (headerDate.ToString() != ResourceKeys.GetString(29869))
                                                                        subjectText = subjectText + ResourceKeys.GetString(30094) + objMail55.Date.ToString() + ResourceKeys.GetString(30115);
                                                                    else
                                                                    {
                                                                        headerDate = mapiMessage44.DeliveryTime;
                                                                        headerDate = headerDate.Date;
                                                                        subjectText = subjectText + ResourceKeys.GetString(30094) + headerDate.ToString() + ResourceKeys.GetString(30115);
                                                                    }
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.From.ToString().Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30136) + objMail55.From.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.To.ToString().Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30157) + objMail55.To.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.CC.Count > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30174) + objMail55.CC.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.Bcc.Count > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30191) + objMail55.Bcc.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.Subject.ToString().Length > 0)
                                                                {
                                                                    subjectText = subjectText + ResourceKeys.GetString(30210) + objMail55.Subject.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            if (attachmentNameList.Length > 0)
                                                                subjectText = subjectText + ResourceKeys.GetString(30237) + attachmentNameList.ToString() + ResourceKeys.GetString(30115);

                                                            subjectText = subjectText + ResourceKeys.GetString(28514);

                                                            subjectText = subjectText + Encoding.UTF8.GetString(htmlBytes);

                                                            subjectText = subjectText + ResourceKeys.GetString(30270);

                                                            File.WriteAllBytes(textHTML_target, Encoding.UTF8.GetBytes(subjectText));

                                                            //write target document
                                                            string targetFileName = string.Empty;
                                                            //generate name
                                                            targetFileName = BuildFileName(mapiMessage44, objMail55, irow7, strTreePath);

                                                            // Final PDF name: BuildFileName plus resource 30302,
                                                            // with the collision and probe rules.
                                                            string pathTempMailMessages55 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(30302);
                                                            if (File.Exists(pathTempMailMessages55))
                                                            {
                                                                pathTempMailMessages55 = string.Empty;
                                                                string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(30302) };
                                                                pathTempMailMessages55 = string.Concat(temp2);
                                                            }

                                                            //попытка создать файл в томенной структуре или с длинным именем
                                                            try
                                                            {
                                                                FileStream fs = File.Create(pathTempMailMessages55); fs.Close();
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            //если такой файл найден
                                                            if (File.Exists(pathTempMailMessages55))
                                                            {
                                                                File.Delete(pathTempMailMessages55);
                                                            }
                                                            else
                                                            {
                                                                pathTempMailMessages55 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(30302);
                                                            }

                                                            string pdfPath = pathTempMailMessages55;
                                                            // With attachments, the converter writes to a fixed
                                                            // intermediate name (resource 30311) in the output
                                                            // folder, and a stamped copy with the attachments
                                                            // takes the final name later. Without attachments,
                                                            // the PDF is written straight to the final path.
                                                            if (convertedMapiMessage.Attachments.Count > 0)
                                                                pdfPath = folderPath + ResourceKeys.GetString(4630) + ResourceKeys.GetString(30311) + ResourceKeys.GetString(30302);

                                                            // The NReco converter reads the HTML file. A thrown
                                                            // error is swallowed here, and a missing output file
                                                            // is handled by the retry below.
                                                            NReco.PdfGenerator.HtmlToPdfConverter pdfConverter = new NReco.PdfGenerator.HtmlToPdfConverter();
                                                            try
                                                            {
                                                                pdfConverter.GeneratePdfFromFile(textHTML_target, null, pdfPath);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            if (!File.Exists(pdfPath))
                                                            {
                                                                //retry from the temporary folder with a short name
                                                                string tempHtmlPath = Path.GetTempPath();
                                                                // The retry copies the HTML into the system temp
                                                                // folder under resource 30311 names, converts there,
                                                                // copies the result over pdfPath and removes both
                                                                // temp files. An error in this retry skips the
                                                                // message through the outer catch.
                                                                string tempPdfPath = Path.GetTempPath();
                                                                tempPdfPath = tempPdfPath + ResourceKeys.GetString(30311) + ResourceKeys.GetString(30302);
                                                                tempHtmlPath = tempHtmlPath + ResourceKeys.GetString(30311) + ResourceKeys.GetString(29858);
                                                                if (File.Exists(textHTML_target))
                                                                    File.Copy(textHTML_target, tempHtmlPath, true);
                                                                pdfConverter.GeneratePdfFromFile(tempHtmlPath, null, tempPdfPath);
                                                                if (File.Exists(tempPdfPath))
                                                                    File.Copy(tempPdfPath, pdfPath, true);
                                                                File.Delete(tempHtmlPath);
                                                                File.Delete(tempPdfPath);
                                                            }

                                                            //embed attachments into the pdf
                                                            string stampedPdfPath = folderPath + ResourceKeys.GetString(4630) + ResourceKeys.GetString(30320) + ResourceKeys.GetString(30302);
                                                            // iTextSharp opens pdfPath, and a PdfStamper writes
                                                            // an edited copy to the resource 30320 file. That
                                                            // copy is only complete after the stamper is closed.
                                                            iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(pdfPath);
                                                            FileStream pdfStream = new FileStream(stampedPdfPath, FileMode.Create);
                                                            iTextSharp.text.pdf.PdfStamper pdfStamper = new iTextSharp.text.pdf.PdfStamper(pdfReader, pdfStream);
                                                            iTextSharp.text.pdf.PdfWriter pdfWriter = pdfStamper.Writer;
                                                            // Each attachment is saved beside the PDF under a
                                                            // cleaned name, embedded from that file with
                                                            // FileEmbedded, and the loose copy is deleted. A
                                                            // failure for one attachment is skipped and the
                                                            // others are still embedded.
                                                            foreach (MapiAttachment objMapiModified_Att in convertedMapiMessage.Attachments)
                                                            {
                                                                string attachmentFullname = string.Empty;

                                                                if (objMapiModified_Att.LongFileName != null)
                                                                    attachmentFullname = objMapiModified_Att.LongFileName;
                                                                else
                                                                    if (objMapiModified_Att.DisplayName != null)
                                                                        attachmentFullname = objMapiModified_Att.DisplayName;
                                                                    else
                                                                        if (objMapiModified_Att.FileName != null)
                                                                            attachmentFullname = objMapiModified_Att.FileName;
                                                                try
                                                                {
                                                                    attachmentFullname = AttachmentFileName(attachmentFullname);
                                                                    // AttachmentFileName returns null for a null name,
                                                                    // in which case that attachment is not embedded.
                                                                    if (attachmentFullname != null)
                                                                    {
                                                                        objMapiModified_Att.Save(string.Concat(folderPath, '\\', attachmentFullname));
                                                                        string attachmentPath = string.Concat(folderPath, '\\', attachmentFullname);
                                                                        // FileEmbedded receives the full path both as the
                                                                        // file to read and as the name shown for the
                                                                        // embedded file.
                                                                        iTextSharp.text.pdf.PdfFileSpecification fileSpecification = iTextSharp.text.pdf.PdfFileSpecification.FileEmbedded(pdfWriter, attachmentPath, attachmentPath, null);
                                                                        pdfWriter.AddFileAttachment(attachmentPath, fileSpecification);
                                                                        if (File.Exists(attachmentPath))
                                                                            File.Delete(attachmentPath);
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                            // With isIncludeAttachments set, every page gets the
                                                            // text of resource 34389 drawn under the page
                                                            // content at its centre. The text is rotated 45
                                                            // degrees, 25-point, blue, with fill opacity 0.4, in
                                                            // the font given by resources 34347 and 34376.
                                                            if (isIncludeAttachments)
                                                            {
                                                                for (int pageNumber = 1; pageNumber <= pdfReader.NumberOfPages; pageNumber++)
                                                                {
                                                                    iTextSharp.text.Rectangle rect = pdfReader.GetPageSizeWithRotation(pageNumber);
                                                                    iTextSharp.text.pdf.PdfContentByte cb = pdfStamper.GetUnderContent(pageNumber);
                                                                    cb.SetFontAndSize(iTextSharp.text.pdf.BaseFont.CreateFont(ResourceKeys.GetString(34347), ResourceKeys.GetString(34376), false), 25f);
                                                                    iTextSharp.text.pdf.PdfGState gs = new iTextSharp.text.pdf.PdfGState();
                                                                    gs.FillOpacity = 0.4f;
                                                                    cb.SetGState(gs);
                                                                    cb.SetColorFill(iTextSharp.text.BaseColor.Blue);
                                                                    cb.BeginText();
                                                                    // The centre is half the width and height of the
                                                                    // page size as returned with rotation applied.
                                                                    cb.ShowTextAligned(iTextSharp.text.pdf.PdfContentByte.ALIGN_CENTER, ResourceKeys.GetString(34389), rect.Width / 2f, rect.Height / 2f, 45f);
                                                                    cb.EndText();
                                                                }
                                                            }
                                                            // Close writes the stamped copy. It replaces the
                                                            // output only for messages with attachments: the
                                                            // intermediate PDF is deleted and the stamped file
                                                            // is copied to the final name. For messages without
                                                            // attachments, the stamped copy is discarded and the
                                                            // direct PDF stays.
                                                            pdfStamper.Close();
                                                            if (File.Exists(stampedPdfPath) && convertedMapiMessage.Attachments.Count > 0)
                                                            {
                                                                if (File.Exists(pdfPath))
                                                                    File.Delete(pdfPath);
                                                                // File.Copy without overwrite relies on the probe
                                                                // having left the final name free.
                                                                File.Copy(stampedPdfPath, pathTempMailMessages55);
                                                                File.Delete(stampedPdfPath);
                                                            }
                                                            else if (File.Exists(stampedPdfPath))
                                                                File.Delete(stampedPdfPath);

                                                            // The intermediate HTML is removed last, and the
                                                            // message is counted only when every step above
                                                            // completed.
                                                            if (File.Exists(textHTML_target))
                                                                File.Delete(textHTML_target);
                                                            countMessagesValid++;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 6)
                                                    {
                                                        //msg -> html
                                                        string tempFNname = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                        // XPS route: this one goes through a temporary EML
                                                        // rather than an MSG, renders HTML and writes
                                                        // attachments as separate files beside the output.
                                                        objMail44.Save(tempFNname, SaveOptions.DefaultEml);
                                                        try
                                                        {
                                                            MailMessage objMail55 = MailMessage.Load(tempFNname);
                                                            string textHTML_target = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(29858);

                                                            // The rendered HTML is written into folderPath under
                                                            // resource 29849, irow7 and resource 29858, and is
                                                            // removed after printing.
                                                            objMail55.Save(textHTML_target, SaveOptions.DefaultHtml);

                                                            if (File.Exists(tempFNname))
                                                                File.Delete(tempFNname);

                                                            byte[] htmlBytes = File.ReadAllBytes(textHTML_target);

                                                            MapiMessage convertedMapiMessage = MapiMessage.FromMailMessage(objMail55, MapiConversionOptions.UnicodeFormat);

                                                            #region Write Attachments
                                                            string attachmentNameList = string.Empty;

                                                            foreach (MapiAttachment objMapiModified_Att in convertedMapiMessage.Attachments)
                                                            {
                                                                string attachmentFullname = string.Empty;

                                                                if (objMapiModified_Att.LongFileName != null)
                                                                    attachmentFullname = objMapiModified_Att.LongFileName;
                                                                else
                                                                    if (objMapiModified_Att.DisplayName != null)
                                                                        attachmentFullname = objMapiModified_Att.DisplayName;
                                                                    else
                                                                        if (objMapiModified_Att.FileName != null)
                                                                            attachmentFullname = objMapiModified_Att.FileName;

                                                                // The attachment name is cleaned before being used
                                                                // as a file name.
                                                                attachmentFullname = AttachmentFileName(attachmentFullname);
                                                                // Attachments go into a folder named folderPath plus
                                                                // resource 30331, created on first use. A name
                                                                // already there gets irow7 and resource 25734 in
                                                                // front. Example: a second report.pdf from message 4
                                                                // becomes 4, resource 25734 and report.pdf.
                                                                string attachmentFolder = folderPath + ResourceKeys.GetString(30331);
                                                                if (!Directory.Exists(attachmentFolder))
                                                                {
                                                                    DirectoryInfo di = Directory.CreateDirectory(attachmentFolder);
                                                                }
                                                                string attachmentPath = attachmentFolder + ResourceKeys.GetString(4630) + attachmentFullname;
                                                                if (File.Exists(attachmentPath))
                                                                {
                                                                    attachmentFullname = irow7.ToString() + ResourceKeys.GetString(25734) + attachmentFullname;
                                                                    attachmentPath = attachmentFolder + ResourceKeys.GetString(4630) + attachmentFullname;
                                                                }
                                                                // The attachment is written before being listed, so
                                                                // the header lists the name actually used on disk,
                                                                // including any irow7 prefix. One with no name is
                                                                // neither written nor listed.
                                                                if (attachmentFullname.Length > 0)
                                                                {
                                                                    objMapiModified_Att.Save(attachmentPath);
                                                                    attachmentNameList = attachmentNameList + attachmentFullname;
                                                                    attachmentNameList = attachmentNameList + ResourceKeys.GetString(17946);
                                                                }
                                                            }

                                                            #endregion

                                                            #region Built Subject
                                                            //subject
                                                            string subjectText = string.Empty;
                                                            string secretSubject = string.Empty;

                                                            try
                                                            {
                                                                secretSubject = ResourceKeys.GetString(29908);
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            subjectText = ResourceKeys.GetString(29919) + secretSubject + ResourceKeys.GetString(30063);

                                                            try
                                                            {
                                                                DateTime headerDate = objMail55.Date;
                                                                if (headerDate.ToString().Length > 0)
                                                                {
                                                                    headerDate = objMail55.Date;
                                                                    if (headerDate.ToString() != ResourceKeys.GetString(29869))
                                                                        subjectText = subjectText + ResourceKeys.GetString(30094) + objMail55.Date.ToString() + ResourceKeys.GetString(30115);
                                                                    else
                                                                    {
                                                                        headerDate = mapiMessage44.DeliveryTime;
                                                                        headerDate = headerDate.Date;
                                                                        subjectText = subjectText + ResourceKeys.GetString(30094) + headerDate.ToString() + ResourceKeys.GetString(30115);
                                                                    }
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.From.ToString().Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30136) + objMail55.From.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.To.ToString().Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30157) + objMail55.To.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.CC.Count > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30174) + objMail55.CC.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.Bcc.Count > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30191) + objMail55.Bcc.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.Subject.ToString().Length > 0)
                                                                {
                                                                    subjectText = subjectText + ResourceKeys.GetString(30210) + objMail55.Subject.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (attachmentNameList.Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30237) + attachmentNameList.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            #endregion

                                                            subjectText = subjectText + ResourceKeys.GetString(28514);

                                                            subjectText = subjectText + Encoding.UTF8.GetString(htmlBytes);

                                                            subjectText = subjectText + ResourceKeys.GetString(30270);

                                                            // The wrapped HTML is also put into HtmlBody because
                                                            // MailPrinter prints the MailMessage itself. The
                                                            // HTML file is only an intermediate and is deleted
                                                            // afterwards.
                                                            objMail55.HtmlBody = subjectText;

                                                            File.WriteAllBytes(textHTML_target, Encoding.UTF8.GetBytes(subjectText));

                                                            //write target document
                                                            string targetFileName = string.Empty;
                                                            //generate name
                                                            targetFileName = BuildFileName(mapiMessage44, objMail55, irow7, strTreePath);

                                                            // XPS name: BuildFileName plus resource 30354, with
                                                            // the collision and probe rules.
                                                            string pathTempMailMessages55 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(30354);
                                                            if (File.Exists(pathTempMailMessages55))
                                                            {
                                                                pathTempMailMessages55 = string.Empty;
                                                                string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(30354) };
                                                                pathTempMailMessages55 = string.Concat(temp2);
                                                            }

                                                            try
                                                            {
                                                                FileStream fs = File.Create(pathTempMailMessages55); fs.Close();
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            //если такой файл найден
                                                            if (File.Exists(pathTempMailMessages55))
                                                            {
                                                                File.Delete(pathTempMailMessages55);
                                                            }
                                                            else
                                                            {
                                                                pathTempMailMessages55 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(30354);
                                                            }

                                                            // MailPrinter with no formatting flags renders the
                                                            // message as XPS to the final path.
                                                            MailPrinter objMailPrinter = new MailPrinter();
                                                            objMailPrinter.FormattingFlags = MessageFormattingFlags.None;
                                                            objMailPrinter.Print(objMail55, pathTempMailMessages55, PrintFormat.Xps);

                                                            if (File.Exists(textHTML_target))
                                                                File.Delete(textHTML_target);

                                                            countMessagesValid++;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 7 || iSavingType == 8)
                                                    {
                                                        // DOC and RTF share one route: temporary EML, HTML,
                                                        // attachment files and header as for XPS.
                                                        // SautinSoft's converter then turns the wrapped HTML
                                                        // file into the target format.
                                                        string tempFNname = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                        objMail44.Save(tempFNname, SaveOptions.DefaultEml);
                                                        try
                                                        {
                                                            // As in the XPS route, the temporary EML is reloaded
                                                            // and rendered to HTML in folderPath.
                                                            MailMessage objMail55 = MailMessage.Load(tempFNname);
                                                            string textHTML_target = folderPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(29858);

                                                            objMail55.Save(textHTML_target, SaveOptions.DefaultHtml);

                                                            if (File.Exists(tempFNname))
                                                                File.Delete(tempFNname);

                                                            byte[] htmlBytes = File.ReadAllBytes(textHTML_target);

                                                            MapiMessage convertedMapiMessage = MapiMessage.FromMailMessage(objMail55, MapiConversionOptions.UnicodeFormat);

                                                            #region Write Attachments
                                                            string attachmentNameList = string.Empty;

                                                            foreach (MapiAttachment objMapiModified_Att in convertedMapiMessage.Attachments)
                                                            {
                                                                string attachmentFullname = string.Empty;

                                                                if (objMapiModified_Att.LongFileName != null)
                                                                    attachmentFullname = objMapiModified_Att.LongFileName;
                                                                else
                                                                    if (objMapiModified_Att.DisplayName != null)
                                                                        attachmentFullname = objMapiModified_Att.DisplayName;
                                                                    else
                                                                        if (objMapiModified_Att.FileName != null)
                                                                            attachmentFullname = objMapiModified_Att.FileName;

                                                                attachmentFullname = AttachmentFileName(attachmentFullname);
                                                                string attachmentFolder = folderPath + ResourceKeys.GetString(30331);
                                                                if (!Directory.Exists(attachmentFolder))
                                                                {
                                                                    DirectoryInfo di = Directory.CreateDirectory(attachmentFolder);
                                                                }
                                                                string attachmentPath = attachmentFolder + ResourceKeys.GetString(4630) + attachmentFullname;
                                                                if (File.Exists(attachmentPath))
                                                                {
                                                                    attachmentFullname = irow7.ToString() + ResourceKeys.GetString(25734) + attachmentFullname;
                                                                    attachmentPath = attachmentFolder + ResourceKeys.GetString(4630) + attachmentFullname;
                                                                }
                                                                if (attachmentFullname.Length > 0)
                                                                {
                                                                    objMapiModified_Att.Save(attachmentPath);
                                                                    attachmentNameList = attachmentNameList + attachmentFullname;
                                                                    attachmentNameList = attachmentNameList + ResourceKeys.GetString(17946);
                                                                }
                                                            }

                                                            #endregion

                                                            #region Built Subject
                                                            //subject
                                                            string subjectText = string.Empty;
                                                            string secretSubject = string.Empty;

                                                            try
                                                            {
                                                                secretSubject = ResourceKeys.GetString(29908);
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            subjectText = ResourceKeys.GetString(29919) + secretSubject + ResourceKeys.GetString(30063);

                                                            try
                                                            {
                                                                DateTime headerDate = objMail55.Date;
                                                                if (headerDate.ToString().Length > 0)
                                                                {
                                                                    headerDate = objMail55.Date;
                                                                    if (headerDate.ToString() != ResourceKeys.GetString(29869))
                                                                        subjectText = subjectText + ResourceKeys.GetString(30094) + objMail55.Date.ToString() + ResourceKeys.GetString(30115);
                                                                    else
                                                                    {
                                                                        headerDate = mapiMessage44.DeliveryTime;
                                                                        headerDate = headerDate.Date;
                                                                        subjectText = subjectText + ResourceKeys.GetString(30094) + headerDate.ToString() + ResourceKeys.GetString(30115);
                                                                    }
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.From.ToString().Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30136) + objMail55.From.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.To.ToString().Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30157) + objMail55.To.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.CC.Count > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30174) + objMail55.CC.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.Bcc.Count > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30191) + objMail55.Bcc.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (objMail55.Subject.ToString().Length > 0)
                                                                {
                                                                    subjectText = subjectText + ResourceKeys.GetString(30210) + objMail55.Subject.ToString() + ResourceKeys.GetString(30115);
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                if (attachmentNameList.Length > 0)
                                                                    subjectText = subjectText + ResourceKeys.GetString(30237) + attachmentNameList.ToString() + ResourceKeys.GetString(30115);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            #endregion

                                                            subjectText = subjectText + ResourceKeys.GetString(28514);

                                                            subjectText = subjectText + Encoding.UTF8.GetString(htmlBytes);

                                                            subjectText = subjectText + ResourceKeys.GetString(30270);

                                                            objMail55.HtmlBody = subjectText;

                                                            File.WriteAllBytes(textHTML_target, Encoding.UTF8.GetBytes(subjectText));

                                                            //write target document
                                                            string targetFileName = string.Empty;
                                                            //generate name
                                                            targetFileName = BuildFileName(mapiMessage44, objMail55, irow7, strTreePath);

                                                            // iSavingType 7 uses extension resource 30363 and
                                                            // HTML_to_DOC; 8 uses resource 30372 and
                                                            // HTML_to_RTF.
                                                            string targetExtension = iSavingType == 7 ? ResourceKeys.GetString(30363) : ResourceKeys.GetString(30372);
                                                            string pathTempMailMessages55 = folderPath + ResourceKeys.GetString(4630) + targetFileName + targetExtension;
                                                            if (File.Exists(pathTempMailMessages55))
                                                            {
                                                                pathTempMailMessages55 = string.Empty;
                                                                string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), targetExtension };
                                                                pathTempMailMessages55 = string.Concat(temp2);
                                                            }
                                                            //попытка создать файл в томенной структуре или с длинным именем
                                                            try
                                                            {
                                                                FileStream fs = File.Create(pathTempMailMessages55); fs.Close();
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            //если такой файл найден
                                                            if (File.Exists(pathTempMailMessages55))
                                                            {
                                                                File.Delete(pathTempMailMessages55);
                                                            }
                                                            else
                                                            {
                                                                pathTempMailMessages55 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + targetExtension;
                                                            }

                                                            // officeConverter reads the wrapped HTML file from
                                                            // disk, so the file is written completely before
                                                            // this call and deleted only after it.
                                                            if (iSavingType == 7)
                                                                officeConverter.ConvertFile(textHTML_target, pathTempMailMessages55, eDirection.HTML_to_DOC);
                                                            else
                                                            {
                                                                int status = officeConverter.ConvertFile(textHTML_target, pathTempMailMessages55, eDirection.HTML_to_RTF);
                                                            }

                                                            if (File.Exists(textHTML_target))
                                                                File.Delete(textHTML_target);

                                                            countMessagesValid++;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 9)
                                                    {
                                                        // iSavingType 9 writes EML from the MAPI copy rather
                                                        // than from the MailMessage, under the same naming
                                                        // rules. It then sets the file's last-write time to
                                                        // the message date.
                                                        string pathTempMailMessages77 = string.Empty;
                                                        string targetFileName = string.Empty;
                                                        //generate name
                                                        targetFileName = BuildFileName(mapiMessage44, objMail44, irow7, strTreePath);

                                                        pathTempMailMessages77 = folderPath + ResourceKeys.GetString(4630) + targetFileName + ResourceKeys.GetString(28519);
                                                        if (File.Exists(pathTempMailMessages77))
                                                        {
                                                            pathTempMailMessages77 = string.Empty;
                                                            string[] temp2 = { folderPath, ResourceKeys.GetString(4630), targetFileName, ResourceKeys.GetString(25734), irow7.ToString(), ResourceKeys.GetString(28519) };
                                                            pathTempMailMessages77 = string.Concat(temp2);
                                                        }
                                                        //попытка создать файл в томенной структуре или с длинным именем
                                                        try
                                                        {
                                                            FileStream fs = File.Create(pathTempMailMessages77); fs.Close();
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        //если такой файл найден
                                                        if (File.Exists(pathTempMailMessages77))
                                                        {
                                                            File.Delete(pathTempMailMessages77);
                                                        }
                                                        else
                                                        {
                                                            pathTempMailMessages77 = folderPath + ResourceKeys.GetString(4630) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                        }

                                                        // mapiMessage44.Save with DefaultEml writes EML
                                                        // built from the MAPI form of the message.
                                                        mapiMessage44.Save(pathTempMailMessages77, SaveOptions.DefaultEml);

                                                        countMessagesValid++;

                                                        try
                                                        {
                                                            // When the date part renders as resource 29869, the
                                                            // date part of the delivery time is used for the
                                                            // timestamp instead. A failure to set it leaves the
                                                            // file's own time.
                                                            System.DateTime mailDate = objMail44.Date;
                                                            DateTime mailDay = mailDate.Date;
                                                            if (mailDay.ToString() != ResourceKeys.GetString(29869))
                                                                File.SetLastWriteTime(pathTempMailMessages77, mailDate);
                                                            else
                                                                File.SetLastWriteTime(pathTempMailMessages77, mapiMessage44.DeliveryTime.Date);
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 10)
                                                    {
                                                        //msg -> html -> notes document
                                                        string tempPath = Path.GetTempPath();
                                                        // Notes route: the temporary MSG and HTML live in
                                                        // the system temp folder, since the result is a
                                                        // document in newDatabase rather than a file in
                                                        // folderPath.
                                                        string tempFNname = tempPath + ResourceKeys.GetString(29849) + irow7.ToString() + ResourceKeys.GetString(27752);

                                                        SaveOptions saveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
                                                        (saveOptions as MsgSaveOptions).PreserveOriginalDates = true;
                                                        MsgSaveOptions objMsgSaveOptions = saveOptions as MsgSaveOptions;

                                                        // PreserveOriginalDates keeps the message dates in
                                                        // the temporary MSG that is then reloaded.
                                                        objMail44.Save(tempFNname, objMsgSaveOptions);

                                                        try
                                                        {
                                                            MailMessage objMail55 = MailMessage.Load(tempFNname);
                                                            // The HTML name in the temp folder is built from
                                                            // resource 33256 and irow7.
                                                            string textHTML_target = tempPath + ResourceKeys.GetString(33256) + irow7.ToString() + ResourceKeys.GetString(29858);
                                                            objMail55.Save(textHTML_target, SaveOptions.DefaultHtml);

                                                            // Everything below runs only when HTML rendering
                                                            // produced a file; otherwise the message is not
                                                            // counted.
                                                            if (File.Exists(textHTML_target))
                                                            {
                                                                try
                                                                {
                                                                    // The original message's linked resources are saved
                                                                    // into the temp subfolder named by resource 33263,
                                                                    // created if missing, and their paths are collected
                                                                    // for embedding. A resource that fails to save is
                                                                    // left out.
                                                                    LinkedResourceCollection lrc = objMail44.LinkedResources;

                                                                    ArrayList resources = new ArrayList();
                                                                    string d = Path.GetTempPath() + ResourceKeys.GetString(33263);
                                                                    if (!Directory.Exists(d))
                                                                    {
                                                                        DirectoryInfo di = Directory.CreateDirectory(d);
                                                                    }
                                                                    foreach (LinkedResource res in lrc)
                                                                    {
                                                                        try
                                                                        {
                                                                            // Resource file names come from each content type's
                                                                            // Name, cleaned by AttachmentFileName.
                                                                            string resourceFN = d + AttachmentFileName(res.ContentType.Name);
                                                                            res.Save(resourceFN);
                                                                            int resourceIndex = resources.Add(resourceFN);
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }

                                                                    // A new document is created in newDatabase. Its body
                                                                    // is written as a MIME entity fed from a Notes
                                                                    // stream created by notesSession.
                                                                    Domino.NotesDocument notesDocument = newDatabase.CreateDocument();

                                                                    Domino.NotesStream bodyStream = notesSession.CreateStream();

                                                                    // The body is the MAPI HTML body when it has text;
                                                                    // an empty one falls back to the rendered HTML file
                                                                    // read as UTF-8.
                                                                    if (mapiMessage44.BodyHtml.Length == 0)
                                                                    {
                                                                        byte[] fileUtf8 = File.ReadAllBytes(textHTML_target);
                                                                        string htmlText = Encoding.UTF8.GetString(fileUtf8);

                                                                        int bytesWritten = bodyStream.WriteText(htmlText, Domino.EOL_TYPE.EOL_NONE);
                                                                    }
                                                                    else
                                                                    {
                                                                        int bytesWritten = bodyStream.WriteText(mapiMessage44.BodyHtml, Domino.EOL_TYPE.EOL_NONE);
                                                                    }
                                                                    // The MIME entity is created under item name
                                                                    // resource 28828 and filled with content type
                                                                    // resource 33272 using 8-bit identity encoding.
                                                                    Domino.NotesMIMEEntity bodyEntity = notesDocument.CreateMIMEEntity(ResourceKeys.GetString(28828));
                                                                    bodyEntity.SetContentFromText(bodyStream, ResourceKeys.GetString(33272), Domino.MIME_ENCODING.ENC_IDENTITY_8BIT);

                                                                    // Item resource 28572 is set to resource 33319. The
                                                                    // header items below are each written in their own
                                                                    // try, so a failing value only drops that one item.
                                                                    Domino.NotesItem replyToItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(28572), ResourceKeys.GetString(33319));

                                                                    //subject
                                                                    try
                                                                    {
                                                                        Domino.NotesItem subjectItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(14078), mapiMessage44.Subject);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }

                                                                    //Received by
                                                                    try
                                                                    {
                                                                        Domino.NotesItem toItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(33328), mapiMessage44.DisplayTo);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }

                                                                    //Received copy by
                                                                    try
                                                                    {
                                                                        Domino.NotesItem copyToItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(33341), mapiMessage44.DisplayCc);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }

                                                                    //hidden copy received by
                                                                    try
                                                                    {
                                                                        Domino.NotesItem blindCopyToItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(33354), mapiMessage44.DisplayBcc);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }

                                                                    //SENDER
                                                                    try
                                                                    {
                                                                        // The sender item takes its text from the reloaded
                                                                        // MailMessage, while the subject and recipient items
                                                                        // come from the MAPI display fields.
                                                                        Domino.NotesItem fromItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(13829), objMail55.From.ToString());
                                                                    }
                                                                    catch
                                                                    {
                                                                    }

                                                                    //POSTED DATE
                                                                    try
                                                                    {
                                                                        // The posted date item gets the message date unless
                                                                        // that renders as resource 29869, in which case the
                                                                        // delivery time's date is stored.
                                                                        if (objMail44.Date.ToString() != ResourceKeys.GetString(29869))
                                                                        {
                                                                            Domino.NotesItem postedDateItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(33377), objMail44.Date);
                                                                        }
                                                                        else
                                                                        {
                                                                            Domino.NotesItem postedDateItem = notesDocument.ReplaceItemValue(ResourceKeys.GetString(33377), mapiMessage44.DeliveryTime.Date);
                                                                        }
                                                                    }
                                                                    catch
                                                                    {
                                                                    }

                                                                    //attachments for notes
                                                                    Domino.NotesRichTextItem attachmentItem = notesDocument.CreateRichTextItem(ResourceKeys.GetString(33398));
                                                                    // Linked resources are embedded first into the rich
                                                                    // text item named by resource 33398. The list is
                                                                    // then cleared and reused to collect the saved
                                                                    // attachment files.
                                                                    foreach (string attfn in resources)
                                                                    {
                                                                        try
                                                                        {
                                                                            attachmentItem.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", attfn, ResourceKeys.GetString(33398));
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }
                                                                    resources.Clear();

                                                                    // Each attachment is saved under a cleaned name into
                                                                    // the same temp subfolder and embedded into the same
                                                                    // rich text item. Failures are skipped per
                                                                    // attachment.
                                                                    foreach (Attachment attachment in objMail44.Attachments)
                                                                    {
                                                                        try
                                                                        {
                                                                            string bufferFN = d + AttachmentFileName(attachment.Name);
                                                                            attachment.Save(bufferFN);
                                                                            resources.Add(bufferFN);

                                                                            Domino.NotesEmbeddedObject embeddedObject = attachmentItem.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", bufferFN, ResourceKeys.GetString(33398));
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }

                                                                    //save, otherwise attachments are not inserted
                                                                    bool saved = notesDocument.Save(true, true, false);

                                                                    // The saved document is filed into strCurrentFolder,
                                                                    // the selected path without its first segment, with
                                                                    // true as PutInFolder's second argument.
                                                                    notesDocument.PutInFolder(strCurrentFolder, true);
                                                                    countMessagesValid++;

                                                                    // Only the attachment files are deleted one by one,
                                                                    // since the list was cleared after embedding the
                                                                    // resources. The whole temp subfolder named by
                                                                    // resource 33419 is removed recursively afterwards.
                                                                    foreach (string bufferFN in resources)
                                                                    {
                                                                        try
                                                                        {
                                                                            File.Delete(bufferFN);
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }

                                                                    // clear
                                                                    try
                                                                    {
                                                                        string tempString = Path.GetTempPath() + ResourceKeys.GetString(33419);
                                                                        Directory.Delete(tempString, true);
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                // The temporary HTML and MSG are deleted even when
                                                                // an error inside the Notes block was swallowed;
                                                                // the message is counted only once filed.
                                                                File.Delete(textHTML_target);

                                                                File.Delete(tempFNname);
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 11)
                                                    {
                                                        //OWA upload
                                                        bool uploadAllowed = true;

                                                        // Exchange upload: the message is appended to
                                                        // exchangeFolder.Uri, and the returned item id is
                                                        // used to mark the copy as read. A failed read flag
                                                        // is ignored; a failed upload skips the message
                                                        // without counting it.
                                                        try
                                                        {
                                                            if (uploadAllowed)
                                                            {
                                                                string OWAmessageUploadResult = Client.AppendMessage(exchangeFolder.Uri, objMail44);
                                                                countMessagesValid++;

                                                                try
                                                                {
                                                                    Client.SetReadFlag(OWAmessageUploadResult, true);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 12)
                                                    {
                                                        // Every message of this selected path goes through
                                                        // the mboxWriter that the folder walk opened for it.
                                                        mboxWriter.WriteMessage(objMail44);
                                                        countMessagesValid++;
                                                    }
                                                    else if (iSavingType == 13)
                                                    {
                                                        if (appendCheckBox.Checked)
                                                        {
                                                            //write buffer file .eml
                                                            bool uploadAllowed = false;
                                                            // Chilkat upload: the message is saved as a temp EML
                                                            // named with resource 33256 and irow7. That file
                                                            // serves both for the size check and as the source
                                                            // of the Chilkat Email.
                                                            string pathTempMailMessages_45 = string.Empty;
                                                            try
                                                            {
                                                                pathTempMailMessages_45 = Path.GetTempPath();
                                                                pathTempMailMessages_45 = pathTempMailMessages_45 + ResourceKeys.GetString(33256) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                                objMail44.Save(pathTempMailMessages_45, SaveOptions.DefaultEml);
                                                                // For exportMode 17 or 24, only an EML under
                                                                // 26214400 bytes is uploaded. For other modes,
                                                                // uploadAllowed turns true once the EML is saved, and an
                                                                // exception while saving leaves it false.
                                                                if (exportMode == 17 || exportMode == 24)
                                                                {
                                                                    FileInfo fInfo = new FileInfo(pathTempMailMessages_45);
                                                                    if (fInfo.Length < 26214400)
                                                                        uploadAllowed = true;
                                                                }
                                                                else
                                                                    uploadAllowed = true;
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            // Upload loop: success counts the message, deletes
                                                            // the temp file and leaves. On failure the user
                                                            // picks Abort, which sets isDirectoryScanned and
                                                            // ends the run, or Retry, which disconnects,
                                                            // reconnects and logs the Chilkat client in again
                                                            // before another attempt. Ignore gives up on this
                                                            // message.
                                                            while (true)
                                                            {
                                                                bool uploadOk = true;
                                                                try
                                                                {
                                                                    if (uploadAllowed)
                                                                    {
                                                                        Chilkat.Email chilkatmessage = new Chilkat.Email();
                                                                        // AppendMail uploads into folderPath, the mailbox
                                                                        // the folder walk ended on.
                                                                        uploadOk = chilkatmessage.LoadEml(pathTempMailMessages_45) && clientImapTargetChilkat.AppendMail(folderPath, chilkatmessage);
                                                                    }

                                                                    if (uploadOk)
                                                                    {
                                                                        // A message too large to upload is skipped, not counted.
                                                                        if (uploadAllowed)
                                                                            countMessagesValid++;
                                                                        File.Delete(pathTempMailMessages_45);
                                                                        break;
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                    uploadOk = false;
                                                                }
                                                                if (!uploadOk)
                                                                {
                                                                    string strMessageBoxText = ResourceKeys.GetString(33426);
                                                                    MessageBoxButtons buttons = MessageBoxButtons.AbortRetryIgnore;
                                                                    DialogResult result;
                                                                    result = TopMostMessageBox.Show(strMessageBoxText, dialogTitle, buttons);
                                                                    if (result == DialogResult.Abort)
                                                                    {
                                                                        isDirectoryScanned = true;
                                                                        break;
                                                                    }
                                                                    if (result == DialogResult.Retry)
                                                                    {
                                                                        try
                                                                        {
                                                                            bool success = clientImapTargetChilkat.Disconnect();
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                        try
                                                                        {
                                                                            // The reconnect uses serverHost, targetLogin and
                                                                            // password. A failure is swallowed, and the next
                                                                            // attempt then fails again and brings the dialog
                                                                            // back.
                                                                            if (clientImapTargetChilkat.Connect(serverHost))
                                                                            {
                                                                                bool success = clientImapTargetChilkat.Login(targetLogin, password);
                                                                            }
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                        continue;
                                                                    }
                                                                    break;
                                                                }
                                                            }

                                                            // After Abort the temp EML stays; otherwise it is
                                                            // deleted here. File.Delete does not throw for a
                                                            // file that is already gone, so the second delete
                                                            // after a successful upload is harmless.
                                                            if (!isDirectoryScanned)
                                                                File.Delete(pathTempMailMessages_45);
                                                        }
                                                        else if (connectionState == 0)
                                                        {
                                                            // Aspose ImapClient branch: a temp EML is written
                                                            // only for exportMode 17 or 24, to measure the
                                                            // message, and is deleted at once. The upload itself
                                                            // sends the MailMessage object to folderPath.
                                                            bool uploadAllowed = false;
                                                            string pathTempMailMessages_45 = string.Empty;
                                                            try
                                                            {
                                                                if (exportMode == 17 || exportMode == 24)
                                                                {
                                                                    pathTempMailMessages_45 = Path.GetTempPath();
                                                                    pathTempMailMessages_45 = pathTempMailMessages_45 + ResourceKeys.GetString(33256) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                                    objMail44.Save(pathTempMailMessages_45, SaveOptions.DefaultEml);
                                                                    FileInfo fInfo = new FileInfo(pathTempMailMessages_45);
                                                                    if (fInfo.Length < 26214400)
                                                                        uploadAllowed = true;
                                                                    File.Delete(pathTempMailMessages_45);
                                                                }
                                                                else
                                                                    uploadAllowed = true;
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            // Upload loop: success, or a message skipped by the
                                                            // size check, breaks out; an exception brings up
                                                            // Abort, Retry or Ignore.
                                                            while (true)
                                                            {
                                                                try
                                                                {
                                                                    //target
                                                                    if (uploadAllowed)
                                                                    {
                                                                        // AppendMessage uploads the MailMessage into
                                                                        // folderPath, the mailbox the folder walk ended on.
                                                                        string appendResult = clientImapTarget.AppendMessage(folderPath, objMail44);
                                                                        countMessagesValid++;
                                                                    }
                                                                    break;
                                                                }
                                                                catch
                                                                {
                                                                    string strMessageBoxText = ResourceKeys.GetString(33426);
                                                                    MessageBoxButtons buttons = MessageBoxButtons.AbortRetryIgnore;
                                                                    DialogResult result;
                                                                    result = TopMostMessageBox.Show(strMessageBoxText, dialogTitle, buttons);
                                                                    if (result == DialogResult.Abort)
                                                                    {
                                                                        isDirectoryScanned = true;
                                                                        break;
                                                                    }
                                                                    else
                                                                        if (result == DialogResult.Retry)
                                                                        {
                                                                            try
                                                                            {
                                                                                // Retry replaces clientImapTarget with a new
                                                                                // ImapClient built from serverHost, serverPort,
                                                                                // targetLogin and password, sets SecurityOptions.Auto
                                                                                // and selects folderPath. Only this method's
                                                                                // parameter is reassigned, so the new client serves
                                                                                // the rest of this call while the caller's reference
                                                                                // is unchanged.
                                                                                clientImapTarget.Dispose();
                                                                            }
                                                                            catch
                                                                            {
                                                                            }
                                                                            try
                                                                            {
                                                                                clientImapTarget = new ImapClient(serverHost, serverPort, targetLogin, password);
                                                                                clientImapTarget.SecurityOptions = SecurityOptions.Auto;
                                                                            }
                                                                            catch
                                                                            {
                                                                            }
                                                                            try
                                                                            {
                                                                                clientImapTarget.SelectFolder(folderPath);
                                                                            }
                                                                            catch
                                                                            {
                                                                            }
                                                                        }
                                                                        else
                                                                            break;
                                                                }
                                                            }
                                                        }
                                                        #region other storages
                                                        else
                                                        {
                                                            // MailBee branch: the size is measured on a temp EML
                                                            // as above. The upload, however, loads pathTempFile,
                                                            // the buffer EML written right after the fetch, and
                                                            // sends it with the Seen flag and the message's own
                                                            // date.
                                                            bool uploadAllowed = false;
                                                            string pathTempMailMessages_45 = string.Empty;
                                                            try
                                                            {
                                                                if (exportMode == 17 || exportMode == 24)
                                                                {
                                                                    pathTempMailMessages_45 = Path.GetTempPath();
                                                                    pathTempMailMessages_45 = pathTempMailMessages_45 + ResourceKeys.GetString(33256) + irow7.ToString() + ResourceKeys.GetString(28519);
                                                                    objMail44.Save(pathTempMailMessages_45, SaveOptions.DefaultEml);
                                                                    FileInfo fInfo = new FileInfo(pathTempMailMessages_45);
                                                                    if (fInfo.Length < 26214400)
                                                                        uploadAllowed = true;
                                                                    File.Delete(pathTempMailMessages_45);
                                                                }
                                                                else
                                                                    uploadAllowed = true;
                                                            }
                                                            catch
                                                            {
                                                            }

                                                            while (true)
                                                            {
                                                                bool uploadOk = true;

                                                                try
                                                                {
                                                                    //target
                                                                    if (uploadAllowed)
                                                                    {
                                                                        MailBee.Mime.MailMessage mailBeeMessage = new MailBee.Mime.MailMessage();
                                                                        // LoadMessage reads pathTempFile into a MailBee
                                                                        // message. The upload stores it with the system Seen
                                                                        // flag set and mailBeeMessage.Date as its date.
                                                                        if (mailBeeMessage.LoadMessage(pathTempFile))
                                                                            uploadOk = clientImapTargetX.UploadMessage(mailBeeMessage, folderPath, MailBee.ImapMail.MessageFlagSet.SystemFlagsToString(MailBee.ImapMail.SystemMessageFlags.Seen), mailBeeMessage.Date);
                                                                    }

                                                                    if (uploadOk)
                                                                    {
                                                                        countMessagesValid++;
                                                                        break;
                                                                    }
                                                                }
                                                                catch (Exception exc)
                                                                {
                                                                    uploadOk = false;
                                                                    // An error whose text contains resource 33551,
                                                                    // compared case-insensitively, triggers a quiet
                                                                    // reconnect when the client has dropped. The code
                                                                    // then gives up on this message without a dialog.
                                                                    if (exc.Message.IndexOf(ResourceKeys.GetString(33551), 0, StringComparison.OrdinalIgnoreCase) != -1)
                                                                    {
                                                                        try
                                                                        {
                                                                            if (!clientImapTargetX.IsConnected)
                                                                            {
                                                                                clientImapTargetX = new MailBee.ImapMail.Imap();
                                                                                if (clientImapTargetX.Connect(serverHost, serverPort))
                                                                                    if (clientImapTargetX.Login(targetLogin, password))
                                                                                        clientImapTargetX.SelectFolder(folderPath);
                                                                            }
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                        break;
                                                                    }
                                                                }

                                                                // Other failures ask Abort, Retry or Ignore. Retry
                                                                // disconnects and builds a fresh MailBee client that
                                                                // logs in and reselects folderPath before the next
                                                                // attempt. Ignore only reconnects if the link has
                                                                // dropped and moves on.
                                                                if (!uploadOk)
                                                                {
                                                                    string strMessageBoxText = ResourceKeys.GetString(33426);
                                                                    MessageBoxButtons buttons = MessageBoxButtons.AbortRetryIgnore;
                                                                    DialogResult result;
                                                                    result = TopMostMessageBox.Show(strMessageBoxText, dialogTitle, buttons);
                                                                    if (result == DialogResult.Abort)
                                                                    {
                                                                        // Abort sets the stop flag and leaves the retry
                                                                        // loop; the message loop and path loop then end on
                                                                        // their next check.
                                                                        isDirectoryScanned = true;
                                                                        break;
                                                                    }
                                                                    else
                                                                        if (result == DialogResult.Retry)
                                                                        {
                                                                            try
                                                                            {
                                                                                bool success = clientImapTargetX.Disconnect();
                                                                            }
                                                                            catch
                                                                            {
                                                                            }
                                                                            try
                                                                            {
                                                                                clientImapTargetX = new MailBee.ImapMail.Imap();
                                                                                if (clientImapTargetX.Connect(serverHost, serverPort))
                                                                                    if (clientImapTargetX.Login(targetLogin, password))
                                                                                    {
                                                                                        bool success = clientImapTargetX.SelectFolder(folderPath);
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
                                                                                if (!clientImapTargetX.IsConnected)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        clientImapTargetX = new MailBee.ImapMail.Imap();
                                                                                        if (clientImapTargetX.Connect(serverHost, serverPort))
                                                                                            if (clientImapTargetX.Login(targetLogin, password))
                                                                                            {
                                                                                                bool success = clientImapTargetX.SelectFolder(folderPath);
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
                                                                            // Ignore ends the retry loop for this message after
                                                                            // the reconnect check.
                                                                            break;
                                                                        }
                                                                }
                                                            }
                                                        }
                                                        #endregion //other storages
                                                    }
                                                    else if (iSavingType == 19)
                                                    {
                                                        try
                                                        {
                                                            // iSavingType 19 appends one entry per message to a
                                                            // single file in folderPath, named by resources
                                                            // 33600 and 28910. The first message creates the
                                                            // file with header text resource 33617 in UTF-8.
                                                            string sourcefilename = string.Empty;
                                                            sourcefilename = folderPath + ResourceKeys.GetString(4630) + ResourceKeys.GetString(33600) + ResourceKeys.GetString(28910);
                                                            if (!File.Exists(sourcefilename))
                                                            {
                                                                string headerText = ResourceKeys.GetString(33617);
                                                                File.WriteAllText(sourcefilename, headerText, Encoding.UTF8);
                                                            }

                                                            string LDIF_entry = string.Empty;
                                                            // FormatMessageRow renders the MAPI message as the
                                                            // entry text, and resource 28514 is written before
                                                            // each entry as its separator.
                                                            LDIF_entry = FormatMessageRow(mapiMessage44);
                                                            File.AppendAllText(sourcefilename, ResourceKeys.GetString(28514));
                                                            File.AppendAllText(sourcefilename, LDIF_entry);

                                                            countMessagesValid++;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    else if (iSavingType == 23)
                                                    {
                                                        // Same Exchange upload as iSavingType 11, into the
                                                        // folder resolved for this selected path.
                                                        bool uploadAllowed = true;

                                                        try
                                                        {
                                                            if (uploadAllowed)
                                                            {
                                                                string OWAmessageUploadResult = Client.AppendMessage(exchangeFolder.Uri, objMail44);
                                                                countMessagesValid++;

                                                                try
                                                                {
                                                                    Client.SetReadFlag(OWAmessageUploadResult, true);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }

                                            // The buffer EML is deleted after each handled
                                            // message, accepted or filtered out; a failed delete
                                            // is ignored.
                                            try
                                            {
                                                File.Delete(pathTempFile);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        catch
                                        {
                                            // An exception while handling a message logs resource
                                            // 33704 with the running count and, when the summary
                                            // exists, its number with subject, sender and date.
                                            // The loop then goes on with the folder's next
                                            // message.
                                            try
                                            {
                                                string logLine = ResourceKeys.GetString(33704) + countMessages.ToString();
                                                WriteLogLine(logLine);
                                                if (messageSummary.Length > 0)
                                                {
                                                    string[] temp2 =
                                                        {
                                                            ResourceKeys.GetString(33761), messageNumberText.ToString(), ResourceKeys.GetString(33874),
                                                            messageSummary, ResourceKeys.GetString(4885)
                                                        };
                                                    logLine = string.Concat(temp2);
                                                    WriteLogLine(logLine);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            continue;
                                        }
                                }

                                // Logs resource 33877 with countMessagesValid and the mailbox's
                                // NumMessages, separated by resource 19474. Example: 48 and 50
                                // when two messages were filtered out or failed.
                                try
                                {
                                    string[] tempArr = { ResourceKeys.GetString(33877), ResourceKeys.GetString(5060), countMessagesValid.ToString(), ResourceKeys.GetString(19474), chilkatImap.NumMessages.ToString() };
                                    string summaryLine = string.Concat(tempArr);
                                    WriteLogLine(summaryLine);
                                }
                                catch
                                {
                                }

                                //dispose and close - cleanup
                                if (iSavingType == 4 && mboxWriter != null)
                                {
                                    mboxWriter.Dispose();
                                    mboxWriter = null;
                                }
                                else
                                    if (iSavingType == 12 && mboxWriter != null)
                                    {
                                        // For iSavingType 12 the writer is disposed and cleared
                                        // after each selected path, so the next path starts with
                                        // no open file.
                                        if (mboxWriter != null)
                                        {
                                            mboxWriter.Dispose();
                                            mboxWriter = null;
                                        }
                                    }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // The source connection is closed after all selected paths or after a stop. The
                // outer catch swallows any remaining error, so the method never throws to its
                // caller.
                try
                {
                    bool success = chilkatImap.Disconnect();
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Turns an attachment name into a usable file name. Null or empty comes back unchanged,
        /// every character from Path.GetInvalidFileNameChars becomes '_', and a result made only of
        /// dots and spaces becomes a single '_'. Example: a:b?.txt becomes a_b_.txt, and .. becomes
        /// _.
        /// </summary>
        private static string AttachmentFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // The builder is sized to the input, since each character is replaced one for one and
            // the length never changes.
            StringBuilder builder = new StringBuilder(name.Length);
            foreach (char c in name)
                builder.Append(Array.IndexOf(invalidChars, c) >= 0 ? '_' : c);
            string fileName = builder.ToString();
            // Trim is used only for this test. Leading or trailing dots and spaces are kept when
            // other characters remain, so ' a. ' comes back as it was.
            if (fileName.Trim('.', ' ').Length == 0)
                fileName = "_";
            return fileName;
        }
    }
}
