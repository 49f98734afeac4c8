/*
 * Six on/off switches, one per mail field: attachments, Bcc, Cc, sender, subject and To.
 */
namespace Outlook.Lantalix.Models
{
    public class IndexFetching
    {
        public bool MailAttachment { get; set; }
        public bool MailBcc { get; set; }
        public bool MailCc { get; set; }
        public bool MailSender { get; set; }
        public bool MailSubject { get; set; }

        public bool MailTo { get; set; }
    }
}
