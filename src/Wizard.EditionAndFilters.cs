/*
 * Sets up the mailbox-migration wizard form and filters the items it processes. LoadEdition runs
 * first: it turns a resource string into a registry path, reads the edition from that key into
 * three shared flags, and then uses those flags to set the window caption, toolbar buttons and
 * which option controls are shown. The two MatchesFilter overloads read the same filter check
 * boxes, text boxes and date pickers to accept or reject an item. An item passes only when every
 * enabled test passes. OnLinkClicked and HideCancelButton are UI handlers that read or reset state
 * shared with the rest of the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Ui.Resources;


namespace QuadeRio
{
    public partial class Wizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reads the edition from the registry and lays out the form to suit it; every exception is
        /// caught, so the method always returns true. The three flags it sets
        /// (isIncludeAttachments, includeOptionalFields, hasPremiumEdition) drive the caption, the
        /// toolbar and the confirm check box here, and they remain as form state afterwards.
        /// </summary>
        private bool LoadEdition()
        {
            try
            {
                // All three flags start as true. If the key is missing, cannot be opened, or has
                // no non-empty value 17230, the form keeps the full feature set.
                isIncludeAttachments = true;
                includeOptionalFields = true;
                hasPremiumEdition = true;

                string strtmpEmailManager = ResourceKeys.GetString(17182);

                // The resource text is taken as UTF-8 bytes, each byte is XORed with 10 by
                // GetBytes, and the result is read back as UTF-8 to give the registry key path.
                byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strtmpEmailManager);
                byte[] value = GetBytes(byStr, 10);
                registryPath = System.Text.Encoding.UTF8.GetString(value);
                try
                {
                    // Opens the key read-only under HKEY_CLASSES_ROOT. OpenSubKey returns null
                    // when the key does not exist, and the null check below then skips every
                    // registry value.
                    Microsoft.Win32.RegistryKey regK = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(registryPath);
                    object oValue;
                    if (regK != null)
                    {
                        // This inner try is separate so that a failure reading the output folder
                        // does not stop the edition values below from being read. An empty or
                        // absent value leaves outputFolder unchanged.
                        try
                        {
                            oValue = regK.GetValue(ResourceKeys.GetString(17213));
                            if (oValue != null) if (oValue.ToString() != "") outputFolder = oValue.ToString();
                        }
                        catch
                        {
                        }
                        oValue = regK.GetValue(ResourceKeys.GetString(17230));
                        // A non-empty value 17230 switches the form to the reduced state: all
                        // three flags become false, and value 17257 can then turn some of them
                        // back on.
                        if (oValue != null) if (oValue.ToString() != "")
                            {

                                isIncludeAttachments = false;
                                includeOptionalFields = false;
                                hasPremiumEdition = false;
                                oValue = regK.GetValue(ResourceKeys.GetString(17257));
                                if (oValue != null) if (oValue.ToString() != "")
                                    {
                                        string strExt = String.Empty;
                                        strExt = oValue.ToString();
                                        // value 17257 is compared exactly, and case-sensitively,
                                        // against three resource strings. The first match leaves
                                        // optional fields off, the second turns them on, and the
                                        // third turns on both optional fields and the premium
                                        // flag. Any other text leaves all three flags false.
                                        // isIncludeAttachments is never set back to true on this
                                        // path.
                                        if (strExt == ResourceKeys.GetString(17266)) includeOptionalFields = false; else if (strExt == ResourceKeys.GetString(17269)) includeOptionalFields = true; else if (strExt == ResourceKeys.GetString(17272))
                                        {
                                            includeOptionalFields = true;
                                            hasPremiumEdition = true;
                                        }


                                    }

                            }
                    }


                }
                catch (Exception)
                {

                }
                // With isIncludeAttachments true, one fixed caption text is used. Otherwise the
                // caption is picked from the two remaining flags: premium with optional fields,
                // optional fields only, or neither. Export and save are also disabled.
                if (isIncludeAttachments)
                {
                    dialogTitle = ResourceKeys.GetString(2696);
                    messageBody = ResourceKeys.GetString(17275);
                }
                else
                {
                    dialogTitle = ResourceKeys.GetString(2696);
                    if (includeOptionalFields && hasPremiumEdition) messageBody = ResourceKeys.GetString(17350); else if (includeOptionalFields) messageBody = ResourceKeys.GetString(17451); else messageBody = ResourceKeys.GetString(17550);
                    exportToolButton.Enabled = false;
                    saveToolButton.Enabled = false;
                }

                // messageBody becomes the window caption. dialogTitle gets the same resource on
                // both branches.
                this.Text = messageBody;
                detailsLabel.Text = ResourceKeys.GetString(17647);

                filterGroup.Visible = true;
                filterGroup.Text = String.Empty;

                captionLabel.Visible = false;
                domainBox.Visible = false;

                detailLabel2.Text = ResourceKeys.GetString(17791);
                firstInputLabel.Text = ResourceKeys.GetString(17828);
                detailLabel.Text = ResourceKeys.GetString(17865);
                lastMessage = ResourceKeys.GetString(17892);

                // The confirm check box is shown only when optional fields are enabled. Its two
                // dependent labels appear only if it is already checked.
                if (includeOptionalFields)
                {
                    confirmCheck.Text = ResourceKeys.GetString(12060);
                    confirmCheck.Visible = true;
                    if (confirmCheck.Checked)
                    {
                        detailsLabel.Visible = true;
                        advancedLabel.Visible = true;
                    }
                }
                else confirmCheck.Visible = false;

                // Separate try: if removing optionsTab or selecting index 0 throws (for example,
                // when itemList has no items), the rest of the layout still runs.
                try
                {
                    deleteCheckBox.Visible = false;
                    dateStampLabel.Visible = false;
                    dateStampCheckBox.Visible = false;
                    dateStampCheckBox.Text = ResourceKeys.GetString(13172);
                    mainTabs.TabPages.Remove(optionsTab);
                    itemList.SelectedIndex = 0;
                }
                catch
                {
                }

                // The confirm check box is then made visible and unchecked again, whatever the
                // edition. The block under modeIndex below hides it again when optional fields are
                // off.
                confirmCheck.Visible = true;
                confirmCheck.Text = ResourceKeys.GetString(17921);
                confirmCheck.Checked = false;
                detailsLabel.Visible = false;
                detailsGroup.Enabled = true;
                filterGroup.Visible = false;
                actionGroup.Visible = false;
                domainBox.Text = ResourceKeys.GetString(11507);
                optionalTextBox.Text = String.Empty;
                detailLabel2.Text = ResourceKeys.GetString(12114);
                firstInputLabel.Text = ResourceKeys.GetString(12201);
                advancedLabel.Visible = false;
                // TryParse sets imapPort to 0 when commentTextBox does not hold a valid integer,
                // such as empty text or "abc".
                bool suc = Int32.TryParse(commentTextBox.Text, out imapPort);

                categoryList.SelectedIndex = 0;
                // modeIndex is 0 at this point, so the block below runs: it switches modeIndex to
                // 41 and reapplies the filter-page labels and the edition-dependent confirm check
                // box.
                modeIndex = 0;
                categoryList.Items[0].Selected = true;
                categoryList.Select();
                if (modeIndex == 0)
                {
                    modeIndex = 41;
                    detailsLabel.Text = ResourceKeys.GetString(17647);

                    filterGroup.Visible = true;
                    filterGroup.Text = String.Empty;

                    captionLabel.Visible = false;
                    domainBox.Visible = false;

                    detailLabel2.Text = ResourceKeys.GetString(17791);
                    firstInputLabel.Text = ResourceKeys.GetString(17828);
                    detailLabel.Text = ResourceKeys.GetString(17865);
                    lastMessage = ResourceKeys.GetString(17892);

                    if (includeOptionalFields)
                    {
                        confirmCheck.Text = ResourceKeys.GetString(12060);
                        confirmCheck.Visible = true;
                        if (confirmCheck.Checked)
                        {
                            detailsLabel.Visible = true;
                            advancedLabel.Visible = true;
                        }
                    }
                    else confirmCheck.Visible = false;
                }
            }


            catch (Exception)
            {

            }
            return true;
        }
        /// <summary>
        /// Returns a new array of the same length in which each byte is XORed with iValue; the
        /// input array is not changed. For example, with iValue 10, byte 0x41 becomes 0x4B, and
        /// XORing again with 10 gives back 0x41. An empty input gives an empty array. A negative
        /// iValue gives a negative result, which Convert.ToByte rejects with an OverflowException.
        /// </summary>
        public byte[] GetBytes(byte[] szData, int iValue)
        {

            byte[] result = new byte[szData.Length];
            for (int i = 0; i < szData.Length; i++)
                result[i] = Convert.ToByte(szData[i] ^ iValue);

            return result;
        }
        /// <summary>
        /// Switches between the first two tab pages; if any other page is selected, the second page
        /// is chosen. mainTabs needs at least two pages, or TabPages[1] throws.
        /// </summary>
        void ToggleTabs(object sender, System.EventArgs e)
        {
            if (mainTabs.SelectedTab == mainTabs.TabPages[1])
                mainTabs.SelectedTab = mainTabs.TabPages[0];
            else
                mainTabs.SelectedTab = mainTabs.TabPages[1];
        }
        void OnPlaceholderClick(object sender, System.EventArgs e)
        {

        }
        void OnPlaceholderClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }
        /// <summary>
        /// Opens one resource string through Process.Start, chosen by the first true check in this
        /// fixed order: readme request, standard edition, trial edition, help enabled, then a
        /// default. Each branch returns, so only one target is ever opened per click.
        /// </summary>
        void OnLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (IsReadmeRequested)
            {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(2868));
                return;
            }
            if (isStandardEdition)
            {
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(ResourceKeys.GetString(2953));
                return;
            }

            if (isTrialEdition)
            {
                System.Diagnostics.Process.Start(ResourceKeys.GetString(3036));
                return;
            }
            if (IsHelpEnabled)
            {
                System.Diagnostics.Process helpProcess = System.Diagnostics.Process.Start(ResourceKeys.GetString(3147));
                return;
            }
            System.Diagnostics.Process process1 = System.Diagnostics.Process.Start(ResourceKeys.GetString(3256));
        }
        /// <summary>
        /// Clears cancelRequested and hides stopButton on the UI thread. When called from a
        /// worker thread, folderTree.InvokeRequired is true, so the method marshals itself through
        /// Invoke. The second call takes the first branch. Any exception, for example from Invoke
        /// when the form's handle is gone, is swallowed.
        /// </summary>
        void HideCancelButton()
        {
            try
            {
                if (!(folderTree.InvokeRequired))
                {
                    cancelRequested = false;
                    stopButton.Visible = false;
                }
                else
                {
                    this.Invoke(new HideButtonDelegate(HideCancelButton));
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Decides whether one Aspose item passes the filters. The first non-null argument of task,
        /// appointment or message is tested, and the others are ignored. archiveCheckBox enables
        /// the subject test, fromCheckBox the sender test, attachmentCheckBox the recipient test,
        /// and dateCheckBox the date test.
        /// </summary>
        bool MatchesFilter(Aspose.Email.Calendar.Task taskItem, Aspose.Email.Calendar.Appointment appointmentItem, Aspose.Email.Clients.Exchange.ExchangeMessageInfo messageItem)
        {
            // With no test enabled, every item passes, even when all three arguments are null.
            if (!archiveCheckBox.Checked && !fromCheckBox.Checked && !attachmentCheckBox.Checked && !dateCheckBox.Checked) return true;

            if (taskItem != null)
            {
                // Tasks are tested only on subject and date. If only the sender or recipient test
                // is enabled, every task passes.
                if (!archiveCheckBox.Checked && !dateCheckBox.Checked) return true;

                string strSubject = taskItem.Subject;
                DateTime dtCreation = taskItem.StartDate;
                // itemsApplied counts enabled tests and itemsMatched counts passed ones. For
                // example, with subject and date enabled, a matching subject and an out-of-range
                // date give 2 applied and 1 matched, so the task is rejected.
                int itemsApplied = 0;
                int itemsMatched = 0;
                try
                {
                    try
                    {
                        if (archiveCheckBox.Checked)
                        {
                            itemsApplied++;
                            if (strSubject.Length > 0)
                            {
                                // Characters such as ':', '*', '?', quotes, slashes, tab and
                                // newline in the subject become '_' before comparing. The search
                                // text is not changed, so a search text containing one of them
                                // does not match.
                                strSubject = strSubject.Replace(':', '_');
                                strSubject = strSubject.Replace('*', '_');
                                strSubject = strSubject.Replace('?', '_');
                                strSubject = strSubject.Replace('>', '_');
                                strSubject = strSubject.Replace('<', '_');
                                strSubject = strSubject.Replace('|', '_');
                                strSubject = strSubject.Replace('"', '_');
                                strSubject = strSubject.Replace('\\', '_');
                                strSubject = strSubject.Replace('/', '_');
                                strSubject = strSubject.Replace('\t', '_');
                                strSubject = strSubject.Replace('\n', '_');

                            }


                            string strContent = subjectTextBox.Text.ToString();
                            // Matching is a case-insensitive substring search. An empty search
                            // text never counts as a match, so an enabled subject test with an
                            // empty box rejects every item. A null subject throws here; the throw
                            // is caught, and the test stays unmatched.
                            if (strSubject.Length > 0 && strContent.Length > 0)
                                if (strSubject.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                        }
                    }

                    catch
                    {

                    }

                    try
                    {
                        if (dateCheckBox.Checked)
                        {
                            itemsApplied++;
                            DateTime tempStartDate = startDatePicker.Value;
                            DateTime tempEndDate = endDatePicker.Value;
                            // Both dates are cut to midnight, so only calendar days are compared.
                            // The item matches when its day is on or after dateStart and strictly
                            // before dateEnd. For example, with bounds of 1 March and 5 March, an
                            // item from 5 March does not match.
                            DateTime dateStart = new DateTime(tempStartDate.Year, tempStartDate.Month, tempStartDate.Day);
                            DateTime dateMsg = new DateTime(dtCreation.Year, dtCreation.Month, dtCreation.Day);

                            int iRes = DateTime.Compare(dateMsg, dateStart);
                            if (iRes >= 0)
                            {
                                DateTime dateEnd = new DateTime(tempEndDate.Year, tempEndDate.Month, tempEndDate.Day);
                                iRes = DateTime.Compare(dateMsg, dateEnd);
                                if (iRes < 0) itemsMatched++;
                            }
                        }
                    }
                    catch
                    {

                    }



                }

                catch
                {

                }


                // An item passes only if at least one test was applied and every applied test
                // matched.
                if (itemsMatched > 0 && itemsApplied == itemsMatched) return true;
                return false;


            }
            if (appointmentItem != null)
            {
                // Appointments are tested like tasks, using Summary as the subject and StartDate
                // as the date. Sender and recipient tests are not applied.
                if (!archiveCheckBox.Checked && !dateCheckBox.Checked) return true;

                string strSubject = appointmentItem.Summary;
                DateTime dtCreation = appointmentItem.StartDate;
                int itemsApplied = 0;
                int itemsMatched = 0;
                try
                {
                    try
                    {
                        if (archiveCheckBox.Checked)
                        {
                            itemsApplied++;
                            if (strSubject.Length > 0)
                            {
                                strSubject = strSubject.Replace(':', '_');
                                strSubject = strSubject.Replace('*', '_');
                                strSubject = strSubject.Replace('?', '_');
                                strSubject = strSubject.Replace('>', '_');
                                strSubject = strSubject.Replace('<', '_');
                                strSubject = strSubject.Replace('|', '_');
                                strSubject = strSubject.Replace('"', '_');
                                strSubject = strSubject.Replace('\\', '_');
                                strSubject = strSubject.Replace('/', '_');
                                strSubject = strSubject.Replace('\t', '_');
                                strSubject = strSubject.Replace('\n', '_');

                            }


                            string strContent = subjectTextBox.Text.ToString();
                            if (strSubject.Length > 0 && strContent.Length > 0)
                                if (strSubject.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                        }
                    }

                    catch
                    {

                    }

                    try
                    {
                        if (dateCheckBox.Checked)
                        {
                            itemsApplied++;
                            DateTime tempStartDate = startDatePicker.Value;
                            DateTime tempEndDate = endDatePicker.Value;
                            DateTime dateStart = new DateTime(tempStartDate.Year, tempStartDate.Month, tempStartDate.Day);
                            DateTime dateMsg = new DateTime(dtCreation.Year, dtCreation.Month, dtCreation.Day);

                            int iRes = DateTime.Compare(dateMsg, dateStart);
                            if (iRes >= 0)
                            {
                                DateTime dateEnd = new DateTime(tempEndDate.Year, tempEndDate.Month, tempEndDate.Day);
                                iRes = DateTime.Compare(dateMsg, dateEnd);
                                if (iRes < 0) itemsMatched++;
                            }
                        }
                    }
                    catch
                    {

                    }



                }

                catch
                {

                }


                if (itemsMatched > 0 && itemsApplied == itemsMatched) return true;
                return false;


            }

            // Messages can use all four tests. Sender and recipient lists are first flattened into
            // one string each, with the resource separator added after every address.
            if (messageItem != null)
            {
                string strSubject = messageItem.Subject;

                string strFromItems = string.Empty;

                // If reading the sender list throws partway, the addresses already appended are
                // kept and the error is ignored. The recipient loop below works the same way.
                try
                {

                    for (int iIndex = 0; iIndex < messageItem.From.Count; iIndex++)
                        strFromItems = strFromItems + messageItem.From[iIndex].ToString() + ResourceKeys.GetString(17946);
                }

                catch
                {

                }



                string strToItems = string.Empty;
                try
                {
                    for (int iIndex = 0; iIndex < messageItem.To.Count; iIndex++)
                        strToItems = strToItems + messageItem.To[iIndex].ToString() + ResourceKeys.GetString(17946);
                }
                catch
                {

                }





                // InternalDate is the date this branch compares against the range.
                DateTime dtCreation = messageItem.InternalDate;
                int itemsApplied = 0;
                int itemsMatched = 0;
                try
                {
                    try
                    {
                        if (archiveCheckBox.Checked)
                        {
                            itemsApplied++;
                            if (strSubject.Length > 0)
                            {
                                strSubject = strSubject.Replace(':', '_');
                                strSubject = strSubject.Replace('*', '_');
                                strSubject = strSubject.Replace('?', '_');
                                strSubject = strSubject.Replace('>', '_');
                                strSubject = strSubject.Replace('<', '_');
                                strSubject = strSubject.Replace('|', '_');
                                strSubject = strSubject.Replace('"', '_');
                                strSubject = strSubject.Replace('\\', '_');
                                strSubject = strSubject.Replace('/', '_');
                                strSubject = strSubject.Replace('\t', '_');
                                strSubject = strSubject.Replace('\n', '_');

                            }


                            string strContent = subjectTextBox.Text.ToString();
                            if (strSubject.Length > 0 && strContent.Length > 0)
                                if (strSubject.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                        }
                    }

                    catch
                    {

                    }


                    try
                    {
                        if (fromCheckBox.Checked)
                        {
                            itemsApplied++;
                            if (strFromItems.Length > 0)
                            {
                                strFromItems = strFromItems.Replace(':', '_');
                                strFromItems = strFromItems.Replace('*', '_');
                                strFromItems = strFromItems.Replace('?', '_');
                                strFromItems = strFromItems.Replace('>', '_');
                                strFromItems = strFromItems.Replace('<', '_');
                                strFromItems = strFromItems.Replace('|', '_');
                                strFromItems = strFromItems.Replace('"', '_');
                                strFromItems = strFromItems.Replace('\\', '_');
                                strFromItems = strFromItems.Replace('/', '_');
                                strFromItems = strFromItems.Replace('\t', '_');
                                strFromItems = strFromItems.Replace('\n', '_');

                            }


                            string strContent = fromTextBox.Text.ToString();
                            if (strFromItems.Length > 0)
                                if (strContent.Length > 0)
                                    if (strFromItems.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                        }
                    }

                    catch
                    {

                    }


                    try
                    {
                        if (attachmentCheckBox.Checked)
                        {
                            itemsApplied++;
                            if (strToItems.Length > 0)
                            {
                                strToItems = strToItems.Replace(':', '_');
                                strToItems = strToItems.Replace('*', '_');
                                strToItems = strToItems.Replace('?', '_');
                                strToItems = strToItems.Replace('>', '_');
                                strToItems = strToItems.Replace('<', '_');
                                strToItems = strToItems.Replace('|', '_');
                                strToItems = strToItems.Replace('"', '_');
                                strToItems = strToItems.Replace('\\', '_');
                                strToItems = strToItems.Replace('/', '_');
                                strToItems = strToItems.Replace('\t', '_');
                                strToItems = strToItems.Replace('\n', '_');

                            }


                            string strContent = toTextBox.Text.ToString();
                            if (strToItems.Length > 0)
                                if (strContent.Length > 0)
                                    if (strToItems.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                        }
                    }
                    catch
                    {

                    }
                    try
                    {
                        if (dateCheckBox.Checked)
                        {
                            itemsApplied++;
                            DateTime tempStartDate = startDatePicker.Value;
                            DateTime tempEndDate = endDatePicker.Value;
                            DateTime dateStart = new DateTime(tempStartDate.Year, tempStartDate.Month, tempStartDate.Day);
                            DateTime dateMsg = new DateTime(dtCreation.Year, dtCreation.Month, dtCreation.Day);

                            int iRes = DateTime.Compare(dateMsg, dateStart);
                            if (iRes >= 0)
                            {
                                DateTime dateEnd = new DateTime(tempEndDate.Year, tempEndDate.Month, tempEndDate.Day);
                                iRes = DateTime.Compare(dateMsg, dateEnd);
                                if (iRes < 0) itemsMatched++;
                            }
                        }
                    }
                    catch
                    {

                    }


                }

                catch
                {

                }



                // A message that fails falls through to the final return false.
                if (itemsMatched > 0 && itemsApplied == itemsMatched) return true;
            }

            // This is also reached when all three items are null while some test is enabled.
            return false;
        }

        /// <summary>
        /// Applies the same four filter tests to a Chilkat message, using Subject, sender name and
        /// address, every To name and address, and EmailDate. The pass rule is the same: at least
        /// one test applied, and all applied tests matched. A null messageItem throws at the
        /// Subject read, which is outside any try.
        /// </summary>
        bool MatchesFilter(Chilkat.Email messageItem)
        {
            string strSubject;

            strSubject = messageItem.Subject;

            string strFromItems = string.Empty;


            try
            {

                // The sender string is the display name, a resource separator and the address
                // joined together, so the search text can match either part.
                strFromItems = messageItem.FromName + ResourceKeys.GetString(17949) + messageItem.FromAddress;
            }



            catch
            {

            }

            string stToItems = string.Empty;
            try
            {
                // Each recipient adds name, separator and address, followed by the list separator.
                // With no recipients the string stays empty, and an enabled recipient test then
                // fails.
                for (int iIndex = 0; iIndex < messageItem.NumTo; iIndex++)
                {
                    string strName = messageItem.GetToName(iIndex);

                    string strAddress = messageItem.GetToAddr(iIndex);
                    stToItems = stToItems + strName + ResourceKeys.GetString(17949) + strAddress;
                    stToItems += ResourceKeys.GetString(17946);

                }


            }
            catch
            {

            }

            // Unlike the Aspose overload, there is no early return when no test is enabled.
            // itemsApplied is then 0, so the method returns false.
            DateTime dtCreation = messageItem.EmailDate;
            int itemsApplied = 0;
            int itemsMatched = 0;

            try
            {
                try
                {
                    if (archiveCheckBox.Checked)
                    {
                        itemsApplied++;
                        if (strSubject.Length > 0)
                        {
                            strSubject = strSubject.Replace(':', '_');
                            strSubject = strSubject.Replace('*', '_');
                            strSubject = strSubject.Replace('?', '_');
                            strSubject = strSubject.Replace('>', '_');
                            strSubject = strSubject.Replace('<', '_');
                            strSubject = strSubject.Replace('|', '_');
                            strSubject = strSubject.Replace('"', '_');
                            strSubject = strSubject.Replace('\\', '_');
                            strSubject = strSubject.Replace('/', '_');
                            strSubject = strSubject.Replace('\t', '_');
                            strSubject = strSubject.Replace('\n', '_');

                        }


                        string strContent = subjectTextBox.Text.ToString();
                        if (strSubject.Length > 0 && strContent.Length > 0)
                            if (strSubject.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                    }
                }

                catch
                {

                }

                try
                {
                    if (fromCheckBox.Checked)
                    {
                        itemsApplied++;
                        if (strFromItems.Length > 0)
                        {
                            strFromItems = strFromItems.Replace(':', '_');
                            strFromItems = strFromItems.Replace('*', '_');
                            strFromItems = strFromItems.Replace('?', '_');
                            strFromItems = strFromItems.Replace('>', '_');
                            strFromItems = strFromItems.Replace('<', '_');
                            strFromItems = strFromItems.Replace('|', '_');
                            strFromItems = strFromItems.Replace('"', '_');
                            strFromItems = strFromItems.Replace('\\', '_');
                            strFromItems = strFromItems.Replace('/', '_');
                            strFromItems = strFromItems.Replace('\t', '_');
                            strFromItems = strFromItems.Replace('\n', '_');

                        }


                        string strContent = fromTextBox.Text.ToString();
                        if (strFromItems.Length > 0)
                            if (strContent.Length > 0)
                                if (strFromItems.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                    }
                }

                catch
                {

                }
                try
                {
                    if (attachmentCheckBox.Checked)
                    {
                        itemsApplied++;
                        if (stToItems.Length > 0)
                        {
                            stToItems = stToItems.Replace(':', '_');
                            stToItems = stToItems.Replace('*', '_');
                            stToItems = stToItems.Replace('?', '_');
                            stToItems = stToItems.Replace('>', '_');
                            stToItems = stToItems.Replace('<', '_');
                            stToItems = stToItems.Replace('|', '_');
                            stToItems = stToItems.Replace('"', '_');
                            stToItems = stToItems.Replace('\\', '_');
                            stToItems = stToItems.Replace('/', '_');
                            stToItems = stToItems.Replace('\t', '_');
                            stToItems = stToItems.Replace('\n', '_');

                        }


                        string strContent = toTextBox.Text.ToString();
                        if (stToItems.Length > 0)
                            if (strContent.Length > 0)
                                if (stToItems.ToLower().IndexOf(strContent.ToLower(), 0) != -1) itemsMatched++;
                    }
                }
                catch
                {

                }
                try
                {
                    if (dateCheckBox.Checked)
                    {
                        itemsApplied++;
                        // The date test uses the same midnight cut and the same half-open range as
                        // the Aspose overload. The item's day must be on or after the first bound
                        // and before the second.
                        DateTime tempStartDate = startDatePicker.Value;
                        DateTime tempEndDate = endDatePicker.Value;
                        DateTime dateStart = new DateTime(tempStartDate.Year, tempStartDate.Month, tempStartDate.Day);
                        DateTime dateMsg = new DateTime(dtCreation.Year, dtCreation.Month, dtCreation.Day);

                        int iRes = DateTime.Compare(dateMsg, dateStart);
                        if (iRes >= 0)
                        {
                            DateTime dateEnd = new DateTime(tempEndDate.Year, tempEndDate.Month, tempEndDate.Day);
                            iRes = DateTime.Compare(dateMsg, dateEnd);
                            if (iRes < 0) itemsMatched++;
                        }
                    }
                }
                catch
                {

                }





            }

            catch
            {

            }


            // For example, with only the sender test enabled and the sender text matching, 1 is
            // applied and 1 is matched, so the message passes.
            if (itemsMatched > 0 && itemsApplied == itemsMatched) return true;





            return false;
        }
    }
}
