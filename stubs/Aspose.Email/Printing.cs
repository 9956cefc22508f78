// Stands in for Aspose.Email.Printing. No served package writes XPS, so this is a plain stand-in: MailPrinter
// writes the file the code names as UTF-8 text made from the message (its header lines, then its body as text).
using System;
using System.IO;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Printing
{
    [Flags]
    public enum MessageFormattingFlags
    {
        None = 0
    }

    public enum PrintFormat
    {
        Xps
    }

    public class MailPrinter
    {
        public MessageFormattingFlags FormattingFlags { get; set; }

        public void Print(MailMessage message, string outputFile, PrintFormat format)
        {
            StringBuilder text = new StringBuilder();
            AddLine(text, "From", message.From == null ? string.Empty : message.From.ToString());
            AddLine(text, "Sent", message.Date == DateTime.MinValue ? string.Empty : message.Date.ToString());
            AddLine(text, "To", message.To.ToString());
            AddLine(text, "Cc", message.CC.ToString());
            AddLine(text, "Subject", message.Subject);
            text.Append("\r\n");
            string html = message.HtmlBody;
            text.Append(html != null ? HtmlText.ToText(html) : message.Mime.TextBody ?? string.Empty);
            File.WriteAllText(outputFile, text.ToString(), new UTF8Encoding(false));
        }

        private static void AddLine(StringBuilder text, string label, string value)
        {
            if (value.Length > 0)
            {
                text.Append(label).Append(": ").Append(value).Append("\r\n");
            }
        }
    }
}
