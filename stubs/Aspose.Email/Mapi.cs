// Stands in for Aspose.Email.Mapi: MapiMessage is the MAPI (Outlook) view of a MailMessage, read from its
// MimeKit message when converted; MapiAttachment is one attachment part. MapiTask is only a type name here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MimeKit.Text;
using MimeKit.Utils;

namespace Aspose.Email.Mapi
{
    public class MapiConversionOptions
    {
        private static readonly MapiConversionOptions unicode = new MapiConversionOptions();

        private MapiConversionOptions()
        {
        }

        // Strings are always Unicode here, so this is the only kind.
        public static MapiConversionOptions UnicodeFormat
        {
            get { return unicode; }
        }
    }

    public class MapiMessage
    {
        private MapiMessage(MailMessage message)
        {
            MimeMessage mime = message.Mime;
            Message = message;
            Subject = mime.Subject ?? string.Empty;
            BodyHtml = mime.HtmlBody ?? string.Empty;
            Body = mime.TextBody ?? HtmlText.ToText(BodyHtml);
            MailboxAddress sender = mime.Sender ?? mime.From.Mailboxes.FirstOrDefault();
            SenderEmailAddress = sender == null ? null : sender.Address;
            DisplayTo = DisplayNames(mime.To);
            DisplayCc = DisplayNames(mime.Cc);
            DisplayBcc = DisplayNames(mime.Bcc);
            DeliveryTime = ReceivedTime(mime);
            Attachments = new MapiAttachmentCollection(message.AttachmentParts().Select(p => new MapiAttachment(p)));
        }

        internal MailMessage Message { get; }

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return new MapiMessage(message);
        }

        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            return new MapiMessage(message);
        }

        public string Subject { get; }

        // The text body, or the HTML body as text.
        public string Body { get; }

        // The HTML body, "" when the message has none.
        public string BodyHtml { get; }

        public string SenderEmailAddress { get; }

        // Display names (else addresses) of the recipients joined with "; ", as Outlook shows them.
        public string DisplayTo { get; }

        public string DisplayCc { get; }

        public string DisplayBcc { get; }

        // Time of the newest Received header, else the Date header (local time).
        public DateTime DeliveryTime { get; }

        public MapiAttachmentCollection Attachments { get; }

        public void Save(string fileName, SaveOptions options)
        {
            Message.Save(fileName, options);
        }

        private static string DisplayNames(InternetAddressList list)
        {
            return string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name));
        }

        private static DateTime ReceivedTime(MimeMessage mime)
        {
            Header received = mime.Headers.FirstOrDefault(h => h.Id == HeaderId.Received);
            DateTimeOffset date;
            if (received != null && received.Value.Contains(";") && DateUtils.TryParse(received.Value.Substring(received.Value.LastIndexOf(';') + 1), out date))
            {
                return date.LocalDateTime;
            }
            return MailMessage.ToLocal(mime.Date);
        }
    }

    public class MapiAttachment
    {
        private readonly MimeEntity entity;

        internal MapiAttachment(MimeEntity entity)
        {
            this.entity = entity;
            LongFileName = MimeFiles.FileName(entity);
            FileName = entity.ContentType.Name ?? LongFileName;
            DisplayName = LongFileName;
        }

        // The name of the Content-Type header, else the Content-Disposition file name; null when unnamed.
        public string FileName { get; }

        // The Content-Disposition file name, else the Content-Type name; null when unnamed.
        public string LongFileName { get; }

        public string DisplayName { get; }

        public void Save(string fileName)
        {
            MimeFiles.Save(entity, fileName);
        }
    }

    public class MapiAttachmentCollection : ItemCollection<MapiAttachment>
    {
        internal MapiAttachmentCollection(IEnumerable<MapiAttachment> items) : base(items)
        {
        }

        public int Count
        {
            get { return Items.Count; }
        }
    }

    public class MapiTask
    {
    }

    // HTML to plain text with MimeKit's tokenizer: text kept, block ends and <br> as line breaks,
    // head, style and script left out.
    internal static class HtmlText
    {
        internal static string ToText(string html)
        {
            StringBuilder text = new StringBuilder();
            HtmlTokenizer tokenizer = new HtmlTokenizer(new StringReader(html));
            HtmlToken token;
            int hidden = 0;
            while (tokenizer.ReadNextToken(out token))
            {
                HtmlTagToken tag = token as HtmlTagToken;
                HtmlDataToken data = token as HtmlDataToken;
                if (tag != null)
                {
                    bool hides = tag.Id == HtmlTagId.Head || tag.Id == HtmlTagId.Style || tag.Id == HtmlTagId.Script || tag.Id == HtmlTagId.Title;
                    if (hides && !tag.IsEmptyElement)
                    {
                        hidden = Math.Max(0, hidden + (tag.IsEndTag ? -1 : 1));
                    }
                    else if (tag.Id == HtmlTagId.Br || (tag.IsEndTag && IsBlock(tag.Id)))
                    {
                        text.Append("\r\n");
                    }
                }
                else if (data != null && hidden == 0 && token.Kind == HtmlTokenKind.Data)
                {
                    text.Append(Regex.Replace(data.Data, @"\s+", " "));
                }
            }
            return Regex.Replace(text.ToString(), " *\r\n *", "\r\n").Trim();
        }

        private static bool IsBlock(HtmlTagId id)
        {
            return id == HtmlTagId.P || id == HtmlTagId.Div || id == HtmlTagId.TR || id == HtmlTagId.LI || id == HtmlTagId.Table
                || id == HtmlTagId.H1 || id == HtmlTagId.H2 || id == HtmlTagId.H3 || id == HtmlTagId.H4 || id == HtmlTagId.BlockQuote;
        }
    }
}
