// Stands in for Aspose.Email.Storage.Mbox: MboxrdStorageWriter writes an mboxrd file (MimeKit writes each
// message; the "From " line and the mboxrd quoting are done here). MboxrdStorageReader is only a type name.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader
    {
    }

    public class MboxrdStorageWriter : IDisposable
    {
        private readonly Stream file;

        // Creates (or empties) the mbox file. The file is this writer's own, so leaveOpen has nothing
        // to leave open: Dispose always closes it.
        public MboxrdStorageWriter(string fileName, bool leaveOpen)
        {
            file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        }

        // Writes at the stream's position, e.g. the end of an existing mbox file opened for appending.
        // The code passes leaveOpen false only: Dispose closes the stream.
        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            file = stream;
        }

        // Appends "From sender asctime", the message with LF line ends where every line matching
        // ^>*From  gets one more '>', and an empty line.
        public void WriteMessage(MailMessage message)
        {
            MimeMessage mime = message.Mime;
            MailboxAddress sender = mime.Sender ?? mime.From.Mailboxes.FirstOrDefault();
            string address = sender == null || string.IsNullOrEmpty(sender.Address) ? "MAILER-DAEMON" : sender.Address.Replace(' ', '_');
            DateTime date = (mime.Date == DateTimeOffset.MinValue ? DateTimeOffset.Now : mime.Date).UtcDateTime;
            string asctime = string.Format(CultureInfo.InvariantCulture, "{0:ddd MMM} {1,2} {0:HH:mm:ss yyyy}", date, date.Day);
            byte[] fromLine = System.Text.Encoding.ASCII.GetBytes("From " + address + " " + asctime + "\n");
            file.Write(fromLine, 0, fromLine.Length);

            byte[] text;
            using (MemoryStream buffer = new MemoryStream())
            {
                FormatOptions options = FormatOptions.Default.Clone();
                options.NewLineFormat = NewLineFormat.Unix;
                mime.WriteTo(options, buffer);
                text = buffer.ToArray();
            }
            int start = 0;
            while (start < text.Length)
            {
                int end = Array.IndexOf(text, (byte)'\n', start);
                int next = end < 0 ? text.Length : end + 1;
                if (IsFromLine(text, start, next))
                {
                    file.WriteByte((byte)'>');
                }
                file.Write(text, start, next - start);
                start = next;
            }
            if (text.Length > 0 && text[text.Length - 1] != '\n')
            {
                file.WriteByte((byte)'\n');
            }
            file.WriteByte((byte)'\n');
        }

        public void Dispose()
        {
            file.Dispose();
        }

        // Does the line from start to end match ^>*From  ?
        private static bool IsFromLine(byte[] text, int start, int end)
        {
            int i = start;
            while (i < end && text[i] == '>')
            {
                i++;
            }
            return end - i >= 5 && text[i] == 'F' && text[i + 1] == 'r' && text[i + 2] == 'o' && text[i + 3] == 'm' && text[i + 4] == ' ';
        }
    }
}
