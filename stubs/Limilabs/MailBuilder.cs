// Stand-in for the Limilabs mail parser: reads an .eml through MimeKit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Limilabs.Mail.MIME;
using MimeKit;

namespace Limilabs.Mail
{
    public class MailBox
    {
        public string Address { get; set; }
    }

    public interface IMail
    {
        MailBox Sender { get; }
        string Subject { get; }
        IList<MimeData> NonVisuals { get; }
    }

    class ParsedMail : IMail
    {
        public MailBox Sender { get; set; }
        public string Subject { get; set; }
        public IList<MimeData> NonVisuals { get; set; }
    }

    public class MailBuilder
    {
        // The Sender header, else the first From address. NonVisuals are the parts that are not shown
        // in the message body: those marked as attachments and non-text parts no body refers to by Content-Id.
        public IMail CreateFromEml(byte[] eml)
        {
            var message = MimeMessage.Load(new MemoryStream(eml));
            var sender = message.Sender ?? message.From.Mailboxes.FirstOrDefault();
            return new ParsedMail
            {
                Sender = sender == null ? null : new MailBox { Address = sender.Address },
                Subject = message.Subject,
                NonVisuals = message.BodyParts.OfType<MimePart>()
                    .Where(p => p.IsAttachment || (!(p is TextPart) && p.ContentId == null))
                    .Select(p => new MimeData(p)).ToList()
            };
        }
    }
}

namespace Limilabs.Mail.MIME
{
    public class MimeData
    {
        private readonly MimePart part;

        public MimeData(MimePart part)
        {
            this.part = part;
        }

        // The attachment's own file name without any folder part or characters a file name cannot hold.
        public string SafeFileName
        {
            get
            {
                var name = part.FileName?.Split('/', '\\').Last();
                return name == null ? null : string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
            }
        }

        public void Save(string path)
        {
            using (var file = File.Create(path))
                part.Content.DecodeTo(file);
        }
    }
}
