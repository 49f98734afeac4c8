// Stand-in for Outlook's mail and meeting items (Microsoft.Office.Interop.Outlook): MailItem, MeetingItem
// (which converts to _MeetingItem), their recipients, sender, attachments and user properties.
// Plain in-memory objects; OutlookItem is the stand-in's own base holding what both item kinds have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public abstract class OutlookItem
    {
        private string _htmlBody;

        internal OutlookItem()
        {
        }

        public string EntryID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();

        public string Subject { get; set; }

        public string Body { get; set; }

        /// <summary>Unless set, the plain body as HTML.</summary>
        public string HTMLBody
        {
            get => _htmlBody ?? $"<html><body>{WebUtility.HtmlEncode(Body)}</body></html>";
            set => _htmlBody = value;
        }

        public string To { get; set; }

        public string CC { get; set; } = "";

        public string BCC { get; set; } = "";

        /// <summary>Null for an item not yet sent, such as a draft.</summary>
        public AddressEntry Sender { get; internal set; }

        public string SenderEmailAddress => Sender?.Address ?? "";

        public Recipients Recipients { get; } = new Recipients();

        public DateTime ReceivedTime { get; internal set; }

        public Attachments Attachments { get; } = new Attachments();

        public UserProperties UserProperties { get; } = new UserProperties();

        /// <summary>The folder that holds the item.</summary>
        public MAPIFolder Parent { get; internal set; }

        /// <summary>Changes are held in memory as they are made; there is nothing more to write.</summary>
        public void Save()
        {
        }

        /// <summary>Writes the item as plain text: headers, attachment names, a blank line, the body.</summary>
        public void SaveAs(string Path)
        {
            var text = new StringBuilder()
                .AppendLine($"From: {SenderEmailAddress}")
                .AppendLine($"To: {To}")
                .AppendLine($"CC: {CC}")
                .AppendLine($"Subject: {Subject}")
                .AppendLine($"Received: {ReceivedTime:yyyy-MM-dd HH:mm:ss}")
                .AppendLine($"Attachments: {string.Join("; ", Attachments.Cast<Attachment>().Select(a => a.FileName))}")
                .AppendLine()
                .Append(Body);
            File.WriteAllText(Path, text.ToString());
        }

        /// <summary>Moves the item into the folder (raising its ItemAdd) and returns it.</summary>
        public OutlookItem Move(MAPIFolder DestFldr)
        {
            Parent.Items.Remove(this);
            DestFldr.Items.Add(this);
            return this;
        }

        /// <summary>Raises ItemSend; unless a handler cancels, the item moves into its store's Sent Items.</summary>
        public void Send()
        {
            var application = Parent.Store.Application;
            if (!application.RaiseItemSend(this))
            {
                return;
            }
            ReceivedTime = DateTime.Now;
            Move(Parent.Store.GetDefaultFolder(OlDefaultFolders.olFolderSentMail));
        }
    }

    public class MailItem : OutlookItem
    {
        internal MailItem()
        {
        }
    }

    public abstract class _MeetingItem : OutlookItem
    {
        internal _MeetingItem()
        {
        }
    }

    public class MeetingItem : _MeetingItem
    {
        internal MeetingItem()
        {
        }
    }

    public class AddressEntry
    {
        internal AddressEntry(string address) => Address = address;

        public string Address { get; }

        /// <summary>The stand-in's senders are all SMTP addresses.</summary>
        public OlAddressEntryUserType AddressEntryUserType => OlAddressEntryUserType.olSmtpAddressEntry;

        /// <summary>An SMTP sender has no Exchange user.</summary>
        public ExchangeUser GetExchangeUser() => null;
    }

    public class ExchangeUser
    {
        public string PrimarySmtpAddress { get; internal set; }
    }

    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> _recipients = new List<Recipient>();

        public int Count => _recipients.Count;

        public IEnumerator GetEnumerator() => _recipients.GetEnumerator();

        internal void Add(string address) => _recipients.Add(new Recipient(address));
    }

    public class Recipient
    {
        internal const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        internal Recipient(string address)
        {
            Address = address;
            PropertyAccessor = new PropertyAccessor(new Dictionary<string, object> { [PR_SMTP_ADDRESS] = address });
        }

        public string Address { get; }

        /// <summary>Answers the SMTP address property.</summary>
        public PropertyAccessor PropertyAccessor { get; }
    }

    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> _properties;

        internal PropertyAccessor(Dictionary<string, object> properties) => _properties = properties;

        /// <summary>A property the object does not have throws, as Outlook does.</summary>
        public object GetProperty(string SchemaName) => _properties.TryGetValue(SchemaName, out var value)
            ? value
            : throw new ArgumentException($"Property '{SchemaName}' is unknown or cannot be found", nameof(SchemaName));
    }

    public class Attachments : IEnumerable
    {
        private readonly List<Attachment> _attachments = new List<Attachment>();

        public int Count => _attachments.Count;

        public Attachment this[int Index] => _attachments[Index - 1];

        /// <summary>Attaches a copy of the file's bytes.</summary>
        public Attachment Add(string Source, OlAttachmentType Type = OlAttachmentType.olByValue)
        {
            var attachment = new Attachment(System.IO.Path.GetFileName(Source), Type, File.ReadAllBytes(Source));
            _attachments.Add(attachment);
            return attachment;
        }

        public void Remove(int Index) => _attachments.RemoveAt(Index - 1);

        public IEnumerator GetEnumerator() => _attachments.GetEnumerator();
    }

    public class Attachment
    {
        private readonly byte[] _data;

        internal Attachment(string fileName, OlAttachmentType type, byte[] data)
        {
            FileName = fileName;
            Type = type;
            _data = data;
        }

        public string FileName { get; }

        public OlAttachmentType Type { get; }

        /// <summary>The stand-in keeps no MAPI properties for attachments: every GetProperty throws.</summary>
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor(new Dictionary<string, object>());

        public void SaveAsFile(string Path) => File.WriteAllBytes(Path, _data);
    }

    /// <summary>Locked: the add-in's folder monitors read and write flags on a background thread.</summary>
    public class UserProperties : IEnumerable
    {
        private readonly List<UserProperty> _list = new List<UserProperty>();

        public int Count { get { lock (_list) return _list.Count; } }

        /// <summary>Null when the item has no property of that name.</summary>
        public UserProperty Find(string Name)
        {
            lock (_list) return _list.Find(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public UserProperty Add(string Name, OlUserPropertyType Type, bool AddToFolderFields = true, object DisplayFormat = null)
        {
            var property = new UserProperty(this, Name);
            lock (_list) _list.Add(property);
            return property;
        }

        internal void Remove(UserProperty property)
        {
            lock (_list) _list.Remove(property);
        }

        public IEnumerator GetEnumerator()
        {
            lock (_list) return _list.ToArray().GetEnumerator();
        }
    }

    public class UserProperty
    {
        private readonly UserProperties _owner;

        internal UserProperty(UserProperties owner, string name)
        {
            _owner = owner;
            Name = name;
        }

        public string Name { get; }

        public object Value { get; set; }

        public void Delete() => _owner.Remove(this);
    }
}
