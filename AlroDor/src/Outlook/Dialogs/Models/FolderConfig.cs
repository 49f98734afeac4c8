/*
 * Keeps per-folder monitoring settings as a dictionary from entry id to FolderModel, reached
 * through a lazily created singleton and stored as JSON in a LantaLix3 folder under the user's
 * application data. LoadData merges the file into memory, and GetModel and ToggleEnable change
 * entries. Save drops empty entries, rewrites the file and raises FolderWatcherChanged so
 * listeners learn each folder's watched state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Outlook.Dialogs.Models
{
    internal sealed class FolderConfig : Dictionary<string, FolderModel>
    {
        internal event EventHandler<FolderWatchedChangedEventArgs> FolderWatcherChanged;

        private static readonly string _defaultPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LantaLix3", "monitor.lantalix.json");

        private static readonly JsonSerializer serializer = new JsonSerializer
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        private static FolderConfig _instance;

        internal static FolderConfig Instance => _instance ?? (_instance = new FolderConfig());

        private FolderConfig()
        {
            // Creating the folder first lets Save open the file with FileMode.Create without a
            // missing-directory error.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LantaLix3"));
        }

        internal FolderModel GetModel(string id)
        {
            // Reading an unknown id adds a new default entry, so a later Save writes it unless
            // IsEmpty removes it.
            if (!ContainsKey(id))
                this[id] = new FolderModel();

            return this[id];
        }

        internal bool IsWatched(string id)
        {
            return ContainsKey(id) && this[id].IsEnabled;
        }

        private void RemoveEmptyItems()
        {
            // ToList copies the matches before removal because a Dictionary cannot be modified
            // while it is being enumerated.
            this.Where(i => i.Value.IsEmpty).ToList().ForEach(i =>
            {
                this.Remove(i.Key);
            });
        }

        internal void Save(bool firechangedevent = true)
        {
            RemoveEmptyItems();
            using (var fs = new FileStream(_defaultPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                using var writer = new StreamWriter(fs);
                serializer.Serialize(writer, this);
            }

            // The loop runs after empty entries were removed, so dropped folders get no event.
            if (firechangedevent)
            {
                foreach (var item in this)
                    FolderWatcherChanged?.Invoke(this, new FolderWatchedChangedEventArgs
                    {
                        Enabled = IsWatched(item.Key),
                        EntryId = item.Key,
                    });
            }
        }

        internal void ToggleEnable(string id)
        {
            // Example: for an unknown id, wasEnabled is false, GetModel adds an entry, it becomes
            // enabled and is saved, and one event with Enabled true is sent.
            var wasEnabled = IsWatched(id);

            GetModel(id).IsEnabled = !wasEnabled;

            Save(false);

            FolderWatcherChanged?.Invoke(this, new FolderWatchedChangedEventArgs
            {
                Enabled = !wasEnabled,
                EntryId = id,
            });
        }

        public void LoadData()
        {
            foreach (var fld in this.LoadFromFile())
            {
                this[fld.Key] = fld.Value;
            }
        }

        /// <summary>
        /// Returns an empty dictionary when the file is missing, when it deserializes to null, or
        /// when reading fails for any reason, so an unreadable file yields no entries.
        /// </summary>
        private Dictionary<string, FolderModel> LoadFromFile()
        {
            if (!File.Exists(_defaultPath))
                return new FolderConfig();
            try
            {
                using var fs = File.OpenRead(_defaultPath);
                using var reader = new StreamReader(fs);
                using var json = new JsonTextReader(reader);
                return serializer.Deserialize<Dictionary<string, FolderModel>>(json) ?? new FolderConfig();
            }
            catch(Exception)
            {
                return new FolderConfig();
            }
        }
    }
}
