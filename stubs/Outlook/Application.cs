// Stand-in for Outlook's Application, NameSpace, Explorer, Selection and Inspector
// (Microsoft.Office.Interop.Outlook), with the host's side that the example host and the tests call:
// GetOrCreateFolder, Deliver, Select and Open. Plain in-memory objects.
using System;
using System.Collections;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);

    /// <summary>Holds Application.Application, which C# forbids declaring in the class of the same name.</summary>
    public abstract class _Application
    {
        internal _Application()
        {
        }

        public Application Application => (Application)this;
    }

    public class Application : _Application
    {
        private readonly Explorer _explorer = new Explorer();
        private Inspector _inspector;

        /// <summary>One store, "Mailbox", whose root holds Inbox, Drafts, Sent Items and Deleted Items.</summary>
        public Application()
        {
            Session = new NameSpace(new Store(this, "Mailbox"));
            foreach (var name in new[] { "Inbox", "Drafts", "Sent Items", "Deleted Items" })
            {
                GetOrCreateFolder(name);
            }
        }

        public NameSpace Session { get; }

        /// <summary>The stand-ins expose no language settings.</summary>
        public Microsoft.Office.Core.LanguageSettings LanguageSettings => null;

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

        public Explorer ActiveExplorer() => _explorer;

        /// <summary>Null when no item is open.</summary>
        public Inspector ActiveInspector() => _inspector;

        /// <summary>
        /// Host side: the folder at a path under the store's root, such as "Inbox\Projects" (a full path
        /// such as "\\Mailbox\Inbox\Projects" is taken too); missing folders are made.
        /// </summary>
        public MAPIFolder GetOrCreateFolder(string path)
        {
            var folder = Session.Stores[1].GetRootFolder();
            var names = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var name in path.StartsWith(@"\\") ? names.Skip(1) : names)
            {
                folder = folder.GetOrCreateFolder(name);
            }
            return folder;
        }

        /// <summary>
        /// Host side: delivers a new mail (or meeting) into the folder, made on first use, and raises
        /// the folder's ItemAdd. The recipients are the addresses of <paramref name="to"/>, split on ';' and ','.
        /// A null <paramref name="from"/> makes an item without a sender, as a draft is.
        /// </summary>
        public OutlookItem Deliver(string folderPath, bool meeting, string from, string to, string subject, string body, params string[] attachmentPaths)
        {
            OutlookItem item = meeting ? new MeetingItem() : (OutlookItem)new MailItem();
            item.Sender = from == null ? null : new AddressEntry(from);
            item.To = to;
            foreach (var address in to.Split(';', ',').Select(a => a.Trim()).Where(a => a.Length > 0))
            {
                item.Recipients.Add(address);
            }
            item.Subject = subject;
            item.Body = body;
            item.ReceivedTime = DateTime.Now;
            foreach (var attachmentPath in attachmentPaths)
            {
                item.Attachments.Add(attachmentPath);
            }
            GetOrCreateFolder(folderPath).Items.Add(item);
            return item;
        }

        /// <summary>Host side: the explorer's selection becomes these items.</summary>
        public void Select(params object[] items) => _explorer.Selection = new Selection(items);

        /// <summary>Host side: opens the item in an inspector (null closes it).</summary>
        public void Open(object item) => _inspector = item == null ? null : new Inspector(item);

        /// <summary>Raises ItemSend; an exception from a handler is logged and swallowed. False when a handler cancels.</summary>
        internal bool RaiseItemSend(object item)
        {
            var cancel = false;
            foreach (ApplicationEvents_11_ItemSendEventHandler handler in ItemSend?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(item, ref cancel);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"ItemSend handler failed: {ex}");
                }
            }
            return !cancel;
        }
    }

    public class NameSpace
    {
        internal NameSpace(Store store) => Stores = new Stores(store);

        public Stores Stores { get; }

        /// <summary>The stores' root folders, by name.</summary>
        public Folders Folders => new Folders(Stores.Cast<Store>().Select(s => s.GetRootFolder()));

        public MAPIFolder GetFolderFromID(string EntryIDFolder) =>
            Stores.Cast<Store>().SelectMany(s => s.GetRootFolder().SelfAndDescendants()).FirstOrDefault(f => f.EntryID == EntryIDFolder)
            ?? throw new ArgumentException($"No folder with EntryID '{EntryIDFolder}'", nameof(EntryIDFolder));

        /// <summary>The one store is local: there are no remote headers to fetch.</summary>
        public void RefreshRemoteHeaders()
        {
        }
    }

    public class Explorer
    {
        public Selection Selection { get; internal set; } = new Selection(new object[0]);
    }

    public class Selection : IEnumerable
    {
        private readonly object[] _items;

        internal Selection(object[] items) => _items = items;

        public int Count => _items.Length;

        /// <summary>1-based, as Outlook's.</summary>
        public object this[object Index] => _items[(int)Index - 1];

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Inspector
    {
        internal Inspector(object item) => CurrentItem = item;

        public object CurrentItem { get; }
    }
}
