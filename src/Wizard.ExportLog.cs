/*
 * Builds CSV text from mail messages and appends it to an export log in the output folder.
 * FormatMessageRow turns one MAPI message into six quoted fields, each followed by a comma, and
 * puts an empty quoted field wherever reading or cleaning a property throws. WriteLogLine writes
 * one line at the end of the log file, creating the file if needed and ignoring any failure. The
 * log path is rebuilt from the form's outputFolder field on every call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Aspose.Email.Outlook.Pst;
using Aspose.Email.Mail;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        private void WriteLogLine(string outputText)
        {
            try
            {
                StreamWriter writer;
                string logFile = outputFolder + "\\exchange_export_log.csv";
                FileStream fileStream = null;
                FileInfo logFileInfo = new FileInfo(logFile);
                // A missing log is created; an existing one is opened in Append mode so earlier
                // lines are kept.
                if (!logFileInfo.Exists)
                {
                    fileStream = logFileInfo.Create();
                }
                else
                {
                    fileStream = new FileStream(logFile, FileMode.Append);
                }

                writer = new StreamWriter(fileStream);
                writer.WriteLine(outputText);
                // Closing the writer flushes the line to the file and releases it. Any I/O error
                // above, such as a locked file, is swallowed by the empty catch, so logging never
                // throws to the caller.
                writer.Close();
            }
            catch
            {
            }
            return;

        }


        private string FormatMessageRow(Aspose.Email.Mapi.MapiMessage message)
        {
            // Every field ends with a comma, so the row does too. For example, subject Hi, body x,
            // sender a@b and no To or Cc give "time","Hi","x","a@b","","",
            string outputBuf = string.Empty;
            try
            {
                char qtChar = '"';
                char sepChar = ',';
                try
                {
                    System.DateTime delDate = message.DeliveryTime;
                    outputBuf = outputBuf + qtChar.ToString() + delDate.ToString() + qtChar.ToString() + sepChar.ToString();
                }
                catch
                {
                    outputBuf = outputBuf + qtChar.ToString() + qtChar.ToString() + sepChar.ToString();
                }

                try
                {
                    // Quotes are stripped, as in the fields below, so the subject cannot end its
                    // field early.
                    outputBuf = outputBuf + qtChar.ToString() + message.Subject.Replace("\"", "") + qtChar.ToString() + sepChar.ToString();
                }
                catch
                {
                    outputBuf = outputBuf + qtChar.ToString() + qtChar.ToString() + sepChar.ToString();
                }

                try
                {
                    string body = message.Body;
                    // Quotes are stripped so the body cannot end its field early. Commas can stay
                    // because the field is quoted.
                    body = body.Replace("\"", "");
                    // Longer bodies keep only their first 32500 characters, so a 40000-character
                    // body is cut to 32500.
                    if (body.Length > 32500)
                    {
                        body = body.Remove(32500);
                    }
                    outputBuf = outputBuf + qtChar.ToString() + body + qtChar.ToString() + sepChar.ToString();
                }
                catch
                {
                    outputBuf = outputBuf + qtChar.ToString() + qtChar.ToString() + sepChar.ToString();
                }


                try
                {
                    string sender = message.SenderEmailAddress;
                    sender = sender.Replace("\"", "");
                    // Commas become spaces, so "A, B" turns into "A  B".
                    sender = sender.Replace(",", " ");
                    outputBuf = outputBuf + qtChar.ToString() + sender + qtChar.ToString() + sepChar.ToString();
                }
                catch
                {
                    outputBuf = outputBuf + qtChar.ToString() + qtChar.ToString() + sepChar.ToString();
                }

                try
                {
                    // A null DisplayTo throws on Replace, and the catch writes an empty quoted
                    // field.
                    string sendTo = message.DisplayTo;
                    sendTo = sendTo.Replace("\"", "");
                    sendTo = sendTo.Replace(",", " ");
                    outputBuf = outputBuf + qtChar.ToString() + sendTo + qtChar.ToString() + sepChar.ToString();
                }
                catch
                {
                    outputBuf = outputBuf + qtChar.ToString() + qtChar.ToString() + sepChar.ToString();
                }

                try
                {
                    string DisCc = message.DisplayCc;
                    DisCc = DisCc.Replace("\"", "");
                    DisCc = DisCc.Replace(",", " ");
                    outputBuf = outputBuf + qtChar.ToString() + DisCc + qtChar.ToString() + sepChar.ToString();
                }
                catch
                {
                    outputBuf = outputBuf + qtChar.ToString() + qtChar.ToString() + sepChar.ToString();
                }
            }
            catch
            {
            }


            return outputBuf;
        }



    }
}
