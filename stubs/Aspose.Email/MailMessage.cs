// Stands in for Aspose.Email's MailMessage (namespace Aspose.Email). A message is a MimeKit MimeMessage.
// Load reads .eml files, and .msg files (OLE signature D0 CF 11 E0) through MsgKit's converter. Save writes
// .eml (MimeKit), .msg (MsgKit), and .mht and .html built here from the MIME parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MimeKit.Text;

namespace Aspose.Email
{
    public class MailMessage
    {
        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
            BodyEncoding = Encoding.UTF8;
        }

        internal MimeMessage Mime { get; }

        public static MailMessage Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                byte[] head = new byte[4];
                int read = stream.Read(head, 0, head.Length);
                stream.Position = 0;
                if (read == 4 && head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0)
                {
                    using (MemoryStream eml = new MemoryStream())
                    {
                        MsgKit.Converter.ConvertMsgToEml(stream, eml);
                        eml.Position = 0;
                        return new MailMessage(MimeMessage.Load(eml));
                    }
                }
                return new MailMessage(MimeMessage.Load(stream));
            }
        }

        public string Subject
        {
            get { return Mime.Subject ?? string.Empty; }
        }

        // The first From address, or null when the message has none.
        public MailAddress From
        {
            get
            {
                InternetAddress first = Mime.From.FirstOrDefault();
                return first == null ? null : new MailAddress(first);
            }
        }

        public MailAddressCollection To
        {
            get { return new MailAddressCollection(Mime.To); }
        }

        public MailAddressCollection CC
        {
            get { return new MailAddressCollection(Mime.Cc); }
        }

        public MailAddressCollection Bcc
        {
            get { return new MailAddressCollection(Mime.Bcc); }
        }

        // The Date header in local time; DateTime.MinValue when it is missing or unreadable.
        public DateTime Date
        {
            get { return ToLocal(Mime.Date); }
        }

        public string HtmlBody
        {
            get { return Mime.HtmlBody; }
            set { SetHtmlBody(value ?? string.Empty); }
        }

        // Character set of the HTML written by Save(DefaultHtml) and of a body set through HtmlBody.
        public Encoding BodyEncoding { get; set; }

        public LinkedResourceCollection LinkedResources
        {
            get { return new LinkedResourceCollection(Mime.BodyParts.Where(IsLinked).Select(p => new LinkedResource((MimePart)p))); }
        }

        public AttachmentCollection Attachments
        {
            get { return new AttachmentCollection(AttachmentParts().Select(p => new Attachment(p))); }
        }

        public void Save(string fileName, SaveOptions options)
        {
            if (options is MsgSaveOptions)
            {
                File.WriteAllBytes(fileName, ToMsgBytes(((MsgSaveOptions)options).PreserveOriginalDates));
            }
            else if (options is MhtSaveOptions)
            {
                ToMhtml().WriteTo(fileName);
            }
            else if (options is HtmlSaveOptions)
            {
                Encoding encoding = BodyEncoding ?? Encoding.UTF8;
                File.WriteAllBytes(fileName, encoding.GetBytes(BodyAsHtml(encoding, true)));
            }
            else if (options is EmlSaveOptions)
            {
                Mime.WriteTo(fileName);
            }
            else
            {
                throw new ArgumentException("Unknown save options.", nameof(options));
            }
        }

        internal static DateTime ToLocal(DateTimeOffset date)
        {
            return date == DateTimeOffset.MinValue ? DateTime.MinValue : date.LocalDateTime;
        }

        // A text part that is the readable body of the message rather than a file.
        internal static bool IsBodyText(MimeEntity entity)
        {
            TextPart text = entity as TextPart;
            return text != null && !text.IsAttachment && text.FileName == null && (text.IsPlain || text.IsHtml);
        }

        // An inline part referred to by Content-Id (an image of the HTML body).
        internal static bool IsLinked(MimeEntity entity)
        {
            return entity is MimePart && !entity.IsAttachment && entity.ContentId != null && !IsBodyText(entity);
        }

        internal IEnumerable<MimeEntity> AttachmentParts()
        {
            return Mime.BodyParts.Where(p => !IsBodyText(p) && !IsLinked(p));
        }

        // The message as Outlook .msg bytes, written by MsgKit from the MIME form.
        internal byte[] ToMsgBytes(bool preserveOriginalDates)
        {
            using (MemoryStream eml = new MemoryStream())
            using (MemoryStream msg = new MemoryStream())
            {
                Mime.WriteTo(eml);
                eml.Position = 0;
                if (!preserveOriginalDates)
                {
                    MimeMessage copy = MimeMessage.Load(eml);
                    copy.Date = DateTimeOffset.Now;
                    eml.SetLength(0);
                    copy.WriteTo(eml);
                    eml.Position = 0;
                }
                MsgKit.Converter.ConvertEmlToMsg(eml, msg);
                return msg.ToArray();
            }
        }

        // The body as one HTML document: the HTML body, else the text body turned into HTML (declaring
        // the encoding it will be written in). With dataUris, cid: references to inline parts become
        // data: URIs so the file stands alone.
        private string BodyAsHtml(Encoding encoding, bool dataUris)
        {
            string html = Mime.HtmlBody;
            if (html == null)
            {
                TextToHtml converter = new TextToHtml();
                converter.OutputHtmlFragment = true;
                html = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + encoding.WebName + "\"></head><body>"
                    + converter.Convert(Mime.TextBody ?? string.Empty) + "</body></html>";
            }
            if (dataUris)
            {
                foreach (MimePart part in Mime.BodyParts.Where(IsLinked))
                {
                    using (MemoryStream data = new MemoryStream())
                    {
                        part.Content.DecodeTo(data);
                        string uri = "data:" + part.ContentType.MimeType + ";base64," + Convert.ToBase64String(data.ToArray());
                        html = Regex.Replace(html, "cid:" + Regex.Escape(part.ContentId), uri.Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                }
            }
            return html;
        }

        // MIME web archive: multipart/related with the HTML (a header block, then the body) as its root
        // and the inline parts it refers to by cid:.
        private MimeMessage ToMhtml()
        {
            MimeMessage web = new MimeMessage();
            web.From.AddRange(Mime.From);
            web.To.AddRange(Mime.To);
            web.Cc.AddRange(Mime.Cc);
            if (Mime.MessageId != null)
            {
                web.MessageId = Mime.MessageId;
            }
            if (Mime.Subject != null)
            {
                web.Subject = Mime.Subject;
            }
            if (Mime.Headers.Contains(HeaderId.Date))
            {
                web.Date = Mime.Date;
            }
            StringBuilder header = new StringBuilder("<div style=\"font-family:sans-serif\">");
            AddHeaderLine(header, "From", From == null ? string.Empty : From.ToString());
            AddHeaderLine(header, "Sent", Date == DateTime.MinValue ? string.Empty : Date.ToString());
            AddHeaderLine(header, "To", To.ToString());
            AddHeaderLine(header, "Cc", CC.ToString());
            AddHeaderLine(header, "Subject", Subject);
            header.Append("</div><hr>");
            string html = BodyAsHtml(Encoding.UTF8, false);
            Match body = Regex.Match(html, "<body[^>]*>", RegexOptions.IgnoreCase);
            int at = body.Success ? body.Index + body.Length : 0;
            TextPart root = new TextPart("html");
            root.SetText(Encoding.UTF8, html.Insert(at, header.ToString()));
            MultipartRelated related = new MultipartRelated();
            related.Root = root;
            foreach (MimeEntity part in Mime.BodyParts.Where(IsLinked))
            {
                related.Add(part);
            }
            web.Body = related;
            return web;
        }

        private static void AddHeaderLine(StringBuilder header, string label, string value)
        {
            if (value.Length > 0)
            {
                header.Append("<b>").Append(label).Append(":</b> ").Append(WebUtility.HtmlEncode(value)).Append("<br>");
            }
        }

        // Replaces the HTML body part's text; a message without one gets an HTML alternative beside its
        // text body (or, with no text body either, an HTML part in front of its other parts).
        private void SetHtmlBody(string html)
        {
            Encoding encoding = BodyEncoding ?? Encoding.UTF8;
            TextPart existing = Mime.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.IsHtml && IsBodyText(p));
            if (existing != null)
            {
                existing.SetText(encoding, html);
                return;
            }
            TextPart fresh = new TextPart("html");
            fresh.SetText(encoding, html);
            TextPart plain = Mime.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.IsPlain && IsBodyText(p));
            if (plain == null)
            {
                Mime.Body = Mime.Body == null ? (MimeEntity)fresh : new Multipart("mixed") { fresh, Mime.Body };
                return;
            }
            MultipartAlternative alternative = new MultipartAlternative { plain, fresh };
            if (Mime.Body == plain)
            {
                Mime.Body = alternative;
            }
            else
            {
                Replace(Mime.Body, plain, alternative);
            }
        }

        private static bool Replace(MimeEntity root, MimeEntity old, MimeEntity replacement)
        {
            Multipart multipart = root as Multipart;
            if (multipart == null)
            {
                return false;
            }
            for (int i = 0; i < multipart.Count; i++)
            {
                if (multipart[i] == old)
                {
                    multipart[i] = replacement;
                    return true;
                }
                if (Replace(multipart[i], old, replacement))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
