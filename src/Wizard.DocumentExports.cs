/*
 * Runs one processing mode over the folder typed into pathTextBox and then leads the user through
 * the results. Each Run method follows the same sequence: it passes a mode number to
 * ReadFolderStructure, builds a completion message from an output folder name and the trimmed
 * path, writes two lines with WriteLogLine, calls ResetForm and shows the message. When
 * isIncludeAttachments is set it shows a second notice, then opens
 * outputFolder\Output\Email_Details.docx in Word if that file exists and opens the entered folder
 * in Explorer if it exists. The two Word-based modes also create a UseOffice converter and start
 * Word before the scan, then close Word after it. Any exception in the sequence is shown as a
 * plain message box followed by ResetForm.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace QuadeRio
{
    public partial class Wizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs mode 2 and names Convert_To_PDF_All in the completion message; the steps below are
        /// repeated almost line for line by the other modes.
        /// </summary>
        private void RunStandardScan()
        {
            try
            {
                // Nothing below runs until ReadFolderStructure returns, and an exception from it
                // skips every notice, the log lines and the opened windows and goes straight to
                // the catch at the end.
                ReadFolderStructure(2, null, null, pathTextBox.Text, "", "", null, null, null);
                string message = "";
                // Both branches assign the same folder name, so the message text does not depend
                // on isDirectoryScanned; only the second log line below does.
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_PDF_All\\";
                else
                    message = "\\Output\\Convert_To_PDF_All\\";

                // With pathTextBox holding " C:\Mail " the message becomes
                // \Output\Convert_To_PDF_All\\Regular\C:\Mail: the doubled backslash comes from
                // the folder name ending in one and the next segment starting with one, and Trim
                // removes only the outer spaces.
                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                // The empty catch swallows any logging error, so a failed write never stops the
                // notices and the windows that follow.
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    // The second log line is the HTML output path when isDirectoryScanned is true,
                    // otherwise the bare local root; only in this method does the first form end
                    // in a backslash.
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML\\");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                // The untrimmed text is kept before ResetForm runs, so the Explorer step later
                // uses the path exactly as entered, whatever ResetForm does to the form's
                // controls.
                string enteredPath = pathTextBox.Text;
                ResetForm();
                // The completion message shows the composed path text rather than a resource
                // string, and its returned result does not change what happens next.
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    // The second notice text comes from TheForm.rApp.GetString with the key
                    // Openning and the number 137, and it overwrites the completion text held in
                    // the same variable.
                    message = TheForm.rApp.GetString("Openning", 137);
                    DialogResult dr1 = TopMostMessageBox.Show(message, dialogTitle);

                }

                // The details document is looked up under outputFolder, not under the scanned
                // folder, so a missing file just skips the Word step.
                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    // If winword.exe cannot be started, Process.Start throws into the outer catch,
                    // which shows the error and calls ResetForm a second time.
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }



                // Directory.Exists returns false for an empty or malformed path instead of
                // throwing, so a bad entry only skips Explorer.
                if (Directory.Exists(enteredPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                }

            }
            catch (Exception exc)
            {
                // The handler shows just exc.Message with no title and then resets the form; a
                // failure after the earlier ResetForm leads to a second reset.
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }
        /// <summary>
        /// Runs mode 19 and names Convert_To_RTF_All, the same folder RunDirectScan names, but
        /// keeps the \Regular\ segment and writes the log lines that RunDirectScan leaves out.
        /// </summary>
        private void RunExtendedScan()
        {
            try
            {
                ReadFolderStructure(19, null, null, pathTextBox.Text, "", "", null, null, null);
                string message = "";
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_RTF_All\\";
                else
                    message = "\\Output\\Convert_To_RTF_All\\";

                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                // The path is taken before ResetForm for the same reason as in RunStandardScan:
                // the Explorer step needs the text as entered.
                string enteredPath = pathTextBox.Text;
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);

                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    TopMostMessageBox.Show(message, dialogTitle);
                }
                // Whatever the mode, the document opened afterwards is the same Email_Details.docx
                // under outputFolder.
                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }
                if (Directory.Exists(enteredPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                }

            }
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }

        /// <summary>
        /// Runs mode 1 and names Convert_To_DOCX_All; the sequence and error handling match
        /// RunStandardScan.
        /// </summary>
        private void RunBasicScan()
        {
            
            try
            {
                ReadFolderStructure(1, null, null, pathTextBox.Text, "", "", null, null, null);
                string message = "";
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_DOCX_All\\";
                else
                    message = "\\Output\\Convert_To_DOCX_All\\";

                // For " D:\Docs " the message reads \Output\Convert_To_DOCX_All\\Regular\D:\Docs.
                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                string enteredPath = pathTextBox.Text;
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    DialogResult dr1 = TopMostMessageBox.Show(message, dialogTitle);
                }
                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                    System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                
                if (Directory.Exists(enteredPath))
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);

            }
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }
        /// <summary>
        /// Runs mode 5 and names Convert_To_DOC_All; the sequence and error handling match
        /// RunStandardScan.
        /// </summary>
        private void RunQuickScan()
        {
            try
            {
                ReadFolderStructure(5, null, null, pathTextBox.Text, "", "", null, null, null);
                string message = "";
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_DOC_All\\";
                else
                    message = "\\Output\\Convert_To_DOC_All\\";

                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                string enteredPath = pathTextBox.Text;
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    TopMostMessageBox.Show(message, dialogTitle);
                }

                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }
                if (Directory.Exists(enteredPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                }

            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }
        /// <summary>
        /// Runs mode 6 and names Convert_To_TXT_All; the sequence and error handling match
        /// RunStandardScan.
        /// </summary>
        private void RunSimpleScan()
        {
            try
            {
                ReadFolderStructure(6, null, null, pathTextBox.Text, "", "", null, null, null);
                string message = "";
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_TXT_All\\";
                else
                    message = "\\Output\\Convert_To_TXT_All\\";

                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                string enteredPath = pathTextBox.Text;
                ResetForm();
                TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    DialogResult dr1 = TopMostMessageBox.Show(message, dialogTitle);
                }

                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }


                if (Directory.Exists(enteredPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                }
            }
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }
        /// <summary>
        /// Runs mode 7 with Word started through UseOffice around the scan, and names
        /// Convert_To_WPD_All in the completion message.
        /// </summary>
        private void RunWordScan()
            {
            try
            {
                try
                {
                    // A new converter is created on every run and stored in the officeConverter
                    // field; if construction throws, the empty catch leaves the field holding its
                    // previous value, and InitWord below works on that.
                    officeConverter = new SautinSoft.UseOffice();
                    officeConverter.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                catch { };
                int a;
                string lWord;
                try
                {
                    // Only a result of 4 from InitWord is acted on; any other value, or an
                    // exception swallowed by the catch, lets the scan go ahead.
                    a = officeConverter.InitWord();
                    if (a == 4)
                    {
                        // On 4 the MissWord text is shown and the method returns before the scan;
                        // ResetForm is not called on this path, so the form keeps its current
                        // state.
                        lWord = TheForm.rApp.GetString("MissWord", 152);
                        DialogResult drW = TopMostMessageBox.Show(lWord, dialogTitle);
                        return;
                    }
                }
                catch { };

                ReadFolderStructure(7, null, null, pathTextBox.Text, "", "", null, null, null);
                try
                {
                    // CloseWord is reached here when ReadFolderStructure returns normally; an
                    // exception from the scan goes to the outer catch, which closes Word too. A
                    // failure inside CloseWord itself is swallowed.
                    officeConverter.CloseWord();
                }
                catch { };
                string message;

                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_WPD_All\\";
                else
                    message = "\\Output\\Convert_To_WPD_All\\";

                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                string enteredPath = pathTextBox.Text;
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    // As in the other modes, the second notice text comes from the GetString
                    // lookup.
                    message = TheForm.rApp.GetString("Openning", 137);
                    DialogResult dr1 = TopMostMessageBox.Show(message, dialogTitle);
                }

                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }
                // As in the other modes, Explorer opens the scanned folder, not the output folder
                // named in the message.
                if (Directory.Exists(enteredPath))
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
            }
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                try { officeConverter.CloseWord(); } catch { };
                ResetForm();
            }
            }

        /// <summary>
        /// Runs mode 8 with the same UseOffice setup and Word start and stop as RunWordScan, and
        /// names Convert_To_ODT_All; its second notice uses the GetString lookup.
        /// </summary>
        private void RunWordScanAlternate()
            {
            try
            {
                try
                {
                    officeConverter = new SautinSoft.UseOffice();
                    officeConverter.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                catch { };
                int a;
                string lWord;
                try
                {
                    // As in RunWordScan, a result of 4 shows the MissWord text and ends the run
                    // before the scan, without resetting the form.
                    a = officeConverter.InitWord();
                    if (a == 4)
                    {
                        lWord = TheForm.rApp.GetString("MissWord", 152);
                        DialogResult drW = TopMostMessageBox.Show(lWord, dialogTitle);
                        return;
                    }
                }
                catch { };
                ReadFolderStructure(8, null, null, pathTextBox.Text, "", "", null, null, null);
                try
                {
                    // Word is closed here after a scan that returns normally, and in the outer
                    // catch after one that throws; errors from closing are ignored.
                    officeConverter.CloseWord();
                }
                catch { };
                string message;

                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_ODT_All\\";
                else
                    message = "\\Output\\Convert_To_ODT_All\\";

                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                string enteredPath = pathTextBox.Text;
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    DialogResult dr1 = TopMostMessageBox.Show(message, dialogTitle);
                }

                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }
                if (Directory.Exists(enteredPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                }
            }
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                try { officeConverter.CloseWord(); } catch { };
                ResetForm();
            }
            }

        /// <summary>
        /// Runs mode 12 and, unlike the other modes, writes no log lines and leaves the \Regular\
        /// segment out of the message.
        /// </summary>
        private void RunDirectScan()
        {
            

            try
            {
                ReadFolderStructure(12, null, null, pathTextBox.Text, "", "", null, null, null);
                string message;
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_To_RTF_All\\";
                else
                    message = "\\Output\\Convert_To_RTF_All\\";

                // For "C:\Mail" the message is \Output\Convert_To_RTF_All\C:\Mail, with a single
                // backslash at the join because only the folder name supplies one.
                message = message + pathTextBox.Text.Trim();
                string enteredPath = pathTextBox.Text;
                // With no logging step, ResetForm here follows the scan and the message build
                // directly.
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    DialogResult dr1 = TopMostMessageBox.Show(message, dialogTitle);
                }

                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");

                }
                if (Directory.Exists(enteredPath))
                     System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                
                }
            
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }

        /// <summary>
        /// Runs mode 4 and names Convert_HTML_FullCSS in the completion message; the sequence
        /// otherwise matches RunStandardScan.
        /// </summary>
        private void RunDeepScan()
        {
            try
            {
                ReadFolderStructure(4, null, null, pathTextBox.Text, "", "", null, null, null);
                string message;
                if (isDirectoryScanned)
                    message = "\\Output\\Convert_HTML_FullCSS\\";
                else
                    message = "\\Output\\Convert_HTML_FullCSS\\";

                // For " C:\Mail " the message reads \Output\Convert_HTML_FullCSS\\Regular\C:\Mail.
                message = message + "\\Regular\\" + pathTextBox.Text.Trim();
                try
                {
                    string link = "";
                    link = "\\local\\" + pathTextBox.Text.Trim();
                    WriteLogLine(link);
                    if (isDirectoryScanned == true)
                        WriteLogLine("\\local\\Output\\Convert_To_HTML");
                    else
                        WriteLogLine("\\local");
                }
                catch { };
                // Kept before ResetForm so the Explorer step still has the path as entered; unlike
                // the message text, it is not trimmed.
                string enteredPath = pathTextBox.Text;
                ResetForm();
                DialogResult dr = TopMostMessageBox.Show(message, dialogTitle);
                if (isIncludeAttachments == true)
                {
                    message = TheForm.rApp.GetString("Openning", 137);
                    TopMostMessageBox.Show(message, dialogTitle);
                }

                String detailsFile = this.outputFolder + "\\Output\\Email_Details.docx";
                if (File.Exists(detailsFile))
                {
                    System.Diagnostics.Process wordProcess = System.Diagnostics.Process.Start("winword.exe", "\"" + detailsFile + "\"");
                }

                // A path with surrounding spaces may fail this check even though the trimmed form
                // was used in the message, in which case Explorer is not opened.
                if (Directory.Exists(enteredPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", enteredPath);
                }
            }
            catch (Exception exc)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(exc.Message);
                ResetForm();
            }
        }

    }
}
