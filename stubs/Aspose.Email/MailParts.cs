// Stands in for the parts of Aspose.Email's message model (namespace Aspose.Email) around MailMessage:
// addresses, save options, attachments and linked (inline) resources, each over MimeKit objects.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email
{
    public class MailAddress
    {
        private readonly InternetAddress address;

        internal MailAddress(InternetAddress address)
        {
            this.address = address;
        }

        // "Display Name <user@host>", or the bare address when the display name is missing or the address.
        public override string ToString()
        {
            MailboxAddress mailbox = address as MailboxAddress;
            if (mailbox == null)
            {
                return address.ToString();
            }
            bool bare = string.IsNullOrEmpty(mailbox.Name) || string.Equals(mailbox.Name, mailbox.Address, System.StringComparison.OrdinalIgnoreCase);
            return bare ? mailbox.Address : mailbox.Name + " <" + mailbox.Address + ">";
        }
    }

    public class MailAddressCollection : ItemCollection<MailAddress>
    {
        internal MailAddressCollection(IEnumerable<InternetAddress> list) : base(list.Select(a => new MailAddress(a)))
        {
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public MailAddress this[int index]
        {
            get { return Items[index]; }
        }

        // The addresses joined with ", ".
        public override string ToString()
        {
            return string.Join(", ", Items);
        }
    }

    // The output format of MailMessage.Save is the kind of options object passed.
    public abstract class SaveOptions
    {
        private static readonly EmlSaveOptions eml = new EmlSaveOptions();
        private static readonly MhtSaveOptions mhtml = new MhtSaveOptions();
        private static readonly HtmlSaveOptions html = new HtmlSaveOptions();

        public static EmlSaveOptions DefaultEml
        {
            get { return eml; }
        }

        public static MhtSaveOptions DefaultMhtml
        {
            get { return mhtml; }
        }

        public static HtmlSaveOptions DefaultHtml
        {
            get { return html; }
        }
    }

    public class EmlSaveOptions : SaveOptions
    {
        internal EmlSaveOptions()
        {
        }
    }

    public class MhtSaveOptions : SaveOptions
    {
        internal MhtSaveOptions()
        {
        }
    }

    public class HtmlSaveOptions : SaveOptions
    {
        internal HtmlSaveOptions()
        {
        }
    }

    public enum MailMessageSaveType
    {
        OutlookMessageFormatUnicode
    }

    // Outlook .msg, written by MsgKit (Unicode is the only kind MsgKit writes).
    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType saveType)
        {
        }

        // True: the .msg carries the message's own Date; false: it is dated when saved.
        public bool PreserveOriginalDates { get; set; }
    }

    public class Attachment
    {
        private readonly MimeEntity entity;

        internal Attachment(MimeEntity entity)
        {
            this.entity = entity;
        }

        public string Name
        {
            get { return MimeFiles.FileName(entity); }
        }

        public void Save(string fileName)
        {
            MimeFiles.Save(entity, fileName);
        }
    }

    // The list behind each of the library's collections, walked with foreach.
    public abstract class ItemCollection<T> : IEnumerable<T>
    {
        internal readonly List<T> Items;

        internal ItemCollection(IEnumerable<T> items)
        {
            Items = items.ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class AttachmentCollection : ItemCollection<Attachment>
    {
        internal AttachmentCollection(IEnumerable<Attachment> items) : base(items)
        {
        }
    }

    public class LinkedResource
    {
        private readonly MimePart part;

        internal LinkedResource(MimePart part)
        {
            this.part = part;
        }

        // Media type of the part, with Name set to its file name (null when it has none).
        public System.Net.Mime.ContentType ContentType
        {
            get
            {
                System.Net.Mime.ContentType type = new System.Net.Mime.ContentType(part.ContentType.MimeType);
                type.Name = part.FileName;
                return type;
            }
        }

        public void Save(string fileName)
        {
            MimeFiles.Save(part, fileName);
        }
    }

    public class LinkedResourceCollection : ItemCollection<LinkedResource>
    {
        internal LinkedResourceCollection(IEnumerable<LinkedResource> items) : base(items)
        {
        }
    }

    // File name and content of an attached or inline MIME entity.
    internal static class MimeFiles
    {
        // The file name of the part; an unnamed attached message is named after its subject.
        internal static string FileName(MimeEntity entity)
        {
            MimePart part = entity as MimePart;
            if (part != null)
            {
                return part.FileName;
            }
            string name = entity.ContentDisposition?.FileName ?? entity.ContentType.Name;
            MessagePart message = entity as MessagePart;
            if (name == null && message != null && message.Message != null)
            {
                name = (string.IsNullOrEmpty(message.Message.Subject) ? "message" : message.Message.Subject) + ".eml";
            }
            return name;
        }

        // A MIME part is written decoded; an attached message (message/rfc822) as its .eml text.
        internal static void Save(MimeEntity entity, string fileName)
        {
            using (FileStream stream = File.Create(fileName))
            {
                MimePart part = entity as MimePart;
                MessagePart message = entity as MessagePart;
                if (part != null && part.Content != null)
                {
                    part.Content.DecodeTo(stream);
                }
                else if (message != null && message.Message != null)
                {
                    message.Message.WriteTo(stream);
                }
            }
        }
    }
}
