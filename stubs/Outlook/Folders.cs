// Stand-in for Outlook's stores and folders (Microsoft.Office.Interop.Outlook): Stores, Store, MAPIFolder,
// Folders, Items (with Find/FindNext and ItemAdd) and UserDefinedProperties. Plain in-memory objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// In-memory imitation of Outlook's store and folder tree, where each store has one root
    /// folder, child folders are made by name on demand, and each folder's item list raises ItemAdd
    /// when an item is put in and answers one simple Find filter.
    /// </summary>
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);

    public class Stores : IEnumerable
    {
        private readonly Store[] _stores;

        internal Stores(params Store[] stores) => _stores = stores;

        public int Count => _stores.Length;

        public Store this[int Index] => _stores[Index - 1];

        public IEnumerator GetEnumerator() => _stores.GetEnumerator();
    }

    public class Store
    {
        private readonly MAPIFolder _root;

        internal Store(Application application, string displayName)
        {
            Application = application;
            DisplayName = displayName;
            _root = new MAPIFolder(this, null, displayName);
        }

        internal Application Application { get; }

        public string DisplayName { get; }

        public MAPIFolder GetRootFolder() => _root;

        /// <summary>
        /// Any folder type other than olFolderSentMail gives Deleted Items, looked up by its
        /// English name, whereas Outlook maps each default folder type to its own folder.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) =>
            _root.Folders[FolderType == OlDefaultFolders.olFolderSentMail ? "Sent Items" : "Deleted Items"];
    }

    public class MAPIFolder
    {
        internal MAPIFolder(Store store, MAPIFolder parent, string name)
        {
            Store = store;
            Name = name;
            FullFolderPath = parent == null ? @"\\" + name : parent.FullFolderPath + @"\" + name;
            // Derived from the path, so it stays the same across runs.
            using (var sha1 = SHA1.Create())
            {
                EntryID = BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(FullFolderPath))).Replace("-", "");
            }
            Items = new Items(this);
        }

        public string Name { get; }

        public string EntryID { get; }

        /// <summary>For example \\Mailbox\Inbox.</summary>
        public string FullFolderPath { get; }

        public Items Items { get; }

        public Folders Folders { get; } = new Folders(new MAPIFolder[0]);

        public Store Store { get; }

        public UserDefinedProperties UserDefinedProperties { get; } = new UserDefinedProperties();

        internal MAPIFolder GetOrCreateFolder(string name)
        {
            var folder = Folders.Find(name);
            if (folder == null)
            {
                folder = new MAPIFolder(Store, this, name);
                Folders.List.Add(folder);
            }
            return folder;
        }

        internal IEnumerable<MAPIFolder> SelfAndDescendants() =>
            new[] { this }.Concat(Folders.List.ToArray().SelectMany(f => f.SelfAndDescendants()));
    }

    public class Folders : IEnumerable
    {
        internal readonly List<MAPIFolder> List;

        internal Folders(IEnumerable<MAPIFolder> folders) => List = folders.ToList();

        public int Count => List.Count;

        /// <summary>By name, or by position from 1.</summary>
        public MAPIFolder this[object Index] => Index is int position
            ? List[position - 1]
            : Find((string)Index) ?? throw new ArgumentException($"No folder named '{Index}'", nameof(Index));

        public IEnumerator GetEnumerator() => List.ToArray().GetEnumerator();

        internal MAPIFolder Find(string name) => List.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public class Items : IEnumerable
    {
        private readonly MAPIFolder _folder;
        private readonly List<OutlookItem> _items = new List<OutlookItem>();
        private string _findProperty;
        private string _findValue;
        private OutlookItem[] _found;
        private int _foundPosition;

        internal Items(MAPIFolder folder) => _folder = folder;

        /// <summary>Raised whenever an item is delivered, sent or moved into the folder.</summary>
        public event ItemsEvents_ItemAddEventHandler ItemAdd;

        public int Count
        {
            get { lock (_items) return _items.Count; }
        }

        public object this[int Index]
        {
            get { lock (_items) return _items[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            lock (_items) return _items.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Only the filter form "[property] &lt;&gt; value": an item matches when it lacks the user property
        /// or holds another value (a yes/no true equals 1).
        /// </summary>
        public object Find(string Filter)
        {
            // Outlook's Find accepts the full Jet and DASL filter syntax, while here any other
            // form throws ArgumentException.
            var match = Regex.Match(Filter, @"^\s*\[(.+)\]\s*<>\s*(.*?)\s*$");
            if (!match.Success)
            {
                throw new ArgumentException($"Unsupported filter '{Filter}'", nameof(Filter));
            }
            _findProperty = match.Groups[1].Value;
            _findValue = match.Groups[2].Value.Trim('\'', '"');
            lock (_items) _found = _items.ToArray();
            _foundPosition = 0;
            return FindNext();
        }

        /// <summary>The next item, still in this folder, that matches the last Find's filter; null at the end.</summary>
        public object FindNext()
        {
            while (_found != null && _foundPosition < _found.Length)
            {
                var item = _found[_foundPosition++];
                if (item.Parent == _folder && Matches(item))
                {
                    return item;
                }
            }
            return null;
        }

        private bool Matches(OutlookItem item)
        {
            var value = item.UserProperties.Find(_findProperty)?.Value;
            var text = value is bool flag ? (flag ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
            return value == null || !string.Equals(text, _findValue, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Puts the item into the folder and raises ItemAdd; an exception from a handler is logged and swallowed.</summary>
        internal void Add(OutlookItem item)
        {
            item.Parent = _folder;
            lock (_items) _items.Add(item);
            foreach (ItemsEvents_ItemAddEventHandler handler in ItemAdd?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(item);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"ItemAdd handler failed: {ex}");
                }
            }
        }

        internal void Remove(OutlookItem item)
        {
            lock (_items) _items.Remove(item);
        }
    }

    public class UserDefinedProperties
    {
        private readonly List<UserDefinedProperty> _properties = new List<UserDefinedProperty>();

        public UserDefinedProperty Find(string Name) =>
            _properties.Find(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Type and DisplayFormat are ignored and the returned property records only its name,
        /// whereas Outlook keeps the property's type.
        /// </summary>
        public UserDefinedProperty Add(string Name, OlUserPropertyType Type, object DisplayFormat = null)
        {
            var property = new UserDefinedProperty { Name = Name };
            _properties.Add(property);
            return property;
        }
    }

    public class UserDefinedProperty
    {
        public string Name { get; internal set; }
    }
}
