/*
 * Stores per-application connector options as add elements under configuration/appSettings in an
 * XML file in the user's roaming application data folder. Each target has one lazily created
 * instance. Every property goes through GetSetting or SetSetting, which load the whole file, match
 * the key ignoring case and save the whole document back. A key that is missing is written with
 * its default on the first read, so reading also creates and fills the file. A lock object shared
 * per file path makes these read-modify-write cycles run one at a time within the process.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Lantalix.OfficeConnector.Settings
{
    public class Settings
    {
        private Settings(Target target)
        {
            Source = target.ToString();
            // Every target except Legacy has UseAutoStoreV2 on by default; the default is written
            // only when the file holds no value, so a stored choice stays.
            _ = GetSetting(nameof(UseAutoStoreV2), (target != Target.Legacy).ToString());
        }

        internal enum Target
        {
            Outlook,
            Word,
            Excel,
            Powerpoint,
            Legacy
        }

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode builds each instance once, on first
        /// access, and the constructor then touches the file.
        /// </summary>
        internal static readonly Lazy<Settings> InternalOutlook = new Lazy<Settings>(() => new Settings(Target.Outlook));
        internal static readonly Lazy<Settings> InternalWord = new Lazy<Settings>(() => new Settings(Target.Word));
        internal static readonly Lazy<Settings> InternalExcel = new Lazy<Settings>(() => new Settings(Target.Excel));
        internal static readonly Lazy<Settings> InternalPowerpoint = new Lazy<Settings>(() => new Settings(Target.Powerpoint));
        internal static readonly Lazy<Settings> InternalLegacy = new Lazy<Settings>(() => new LegacySetting());

        /// <summary>
        /// Keyed by the full config path, so instances that resolve to the same file share one lock
        /// object.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> FileLocks = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Reads the folder from the PathToWatchfolder key with no fallback path, and counts as
        /// active whenever that key holds a value.
        /// </summary>
        private class LegacySetting : Settings
        {
            internal LegacySetting() : base(Target.Legacy) { }
            public override string WatchFolder => GetSetting("PathToWatchfolder", null);

            public override bool Active => WatchFolder != null;
        }

        public static Settings Outlook => InternalOutlook.Value;

        public static Settings Word => InternalWord.Value;

        public static Settings Excel => InternalExcel.Value;

        public static Settings Powerpoint => InternalPowerpoint.Value;

        public static Settings Legacy => InternalLegacy.Value;

        /// <summary>
        /// Each target, such as Word, gets its own file, for example
        /// Lantalix.Office.Connector.Word.Settings.config.
        /// </summary>
        public string ConfigPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            $@"Lantalix\Lantalix.Office.Connector.{Source}.Settings.config");

        /// <summary>
        /// Holds the target's enum name, such as Word, which ConfigPath and the watch folder
        /// fallback build on.
        /// </summary>
        public string Source { get; }

        public bool ArchiveOnSaveOrSend
        {
            // Convert.ToBoolean throws on stored text other than True or False in any letter case,
            // and turns a missing value attribute (null) into false.
            get => Convert.ToBoolean(GetSetting(nameof(ArchiveOnSaveOrSend), bool.FalseString));
            set => SetSetting(nameof(ArchiveOnSaveOrSend), value.ToString());
        }

        public virtual string WatchFolder
        {
            // The fallback is not written to the file, so Active stays false until a folder is set.
            get => GetSetting(nameof(WatchFolder), null) ??
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                   "Lantalix3",
                   "Watchfolder." + Source);

            set => SetSetting(nameof(WatchFolder), value);
        }

        /// <summary>
        /// Checks the stored key rather than the WatchFolder property, because that property falls
        /// back to a path and so never returns null.
        /// </summary>
        public virtual bool Active => GetSetting(nameof(WatchFolder), null) != null;

        public bool UseAutoStoreV2
        {
            get => Convert.ToBoolean(GetSetting(nameof(UseAutoStoreV2), bool.FalseString));
            set => SetSetting(nameof(UseAutoStoreV2), value.ToString());
        }

        public bool ShowArchiveWindow
        {
            get => Convert.ToBoolean(GetSetting(nameof(ShowArchiveWindow), bool.FalseString));
            set => SetSetting(nameof(ShowArchiveWindow), value.ToString());
        }

        public Guid DefaultTemplate
        {
            get
            {
                // Guid.Parse throws when the stored text is not a valid Guid or the value
                // attribute is missing.
                return Guid.Parse(GetSetting(nameof(DefaultTemplate), Guid.Empty.ToString()));
            }
            set => SetSetting(nameof(DefaultTemplate), value.ToString());
        }

        public string DefaultTemplateGroup
        {
            get => GetSetting(nameof(DefaultTemplateGroup), string.Empty);
            set => SetSetting(nameof(DefaultTemplateGroup), value);
        }

        private object GetFileLock() => FileLocks.GetOrAdd(ConfigPath, _ => new object());

        private string GetSetting(string name, string defaultValue)
        {
            // GetSetting calls SetSetting while holding this lock, and Monitor locks are reentrant
            // on the same thread, so the nested lock does not block.
            lock (GetFileLock())
            {
                EnsureDirectoryCreated();
                if (!File.Exists(ConfigPath))
                {
                    // With a null default, the file is still created, holding an empty appSettings
                    // section.
                    SetSetting(name, defaultValue);
                    return defaultValue;
                }

                var appSettings = XDocument.Load(ConfigPath).Element("configuration")?.Element("appSettings");
                if (appSettings == null)
                {
                    // Unlike the missing-key case below, nothing is written here, so this default
                    // comes back on every read until a setter adds the section.
                    return defaultValue;
                }

                var setting = appSettings.Elements("add").FirstOrDefault(
                    e => string.Equals(e.Attribute("key")?.Value, name, StringComparison.InvariantCultureIgnoreCase));

                if (setting != null)
                {
                    // Returns null if the matching element has no value attribute; when several
                    // keys differ only by case, the first one wins.
                    return setting.Attribute("value")?.Value;
                }

                SetSetting(name, defaultValue);

                return defaultValue;
            }
        }

        private void EnsureDirectoryCreated()
        {
            var folder = Path.GetDirectoryName(ConfigPath);
            if (folder != null && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        private void SetSetting(string name, string value)
        {
            lock (GetFileLock())
            {
                // Reloading the whole document keeps the file's other keys and elements when it is
                // saved.
                var doc = File.Exists(ConfigPath) ? XDocument.Load(ConfigPath) : new XDocument(new XElement("configuration"));
                var appSettings = doc.Element("configuration")?.Element("appSettings");
                if (appSettings == null)
                {
                    appSettings = new XElement("appSettings");
                    // The new section is attached only when the root is configuration; otherwise
                    // the document is saved back without it.
                    doc.Element("configuration")?.Add(appSettings);
                }

                // A null value adds or changes nothing, but the file is still saved.
                if (value != null)
                {
                    var setting = appSettings.Elements("add").FirstOrDefault(
                        e => string.Equals(e.Attribute("key")?.Value, name, StringComparison.InvariantCultureIgnoreCase));

                    if (setting != null)
                    {
                        var valueAttribute = setting.Attribute("value");
                        if (valueAttribute != null)
                        {
                            valueAttribute.Value = value;
                        }
                        else
                        {
                            setting.Add(new XAttribute("value", value));
                        }
                    }
                    else
                    {
                        appSettings.Add(new XElement("add", new XAttribute("key", name), new XAttribute("value", value)));
                    }
                }

                // Setters reach this point without going through GetSetting, so the folder may not
                // exist yet.
                EnsureDirectoryCreated();
                doc.Save(ConfigPath);
            }
        }
    }
}
