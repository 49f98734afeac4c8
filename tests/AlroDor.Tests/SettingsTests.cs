/*
 * Exercises the per-host settings objects for Word, Excel, Powerpoint and Legacy, each backed by
 * its own appSettings XML file at ConfigPath. The helpers read that file back as key=value pairs
 * in document order, overwrite it with raw entries, and create a fresh instance through the
 * non-public constructor, passing the nested Target enum value parsed from Source, to mimic a
 * restart. The hosts are static instances shared per process, so the steps inside each test depend
 * on their order, and every test uses a different host.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;
using Settings = Lantalix.OfficeConnector.Settings.Settings;

namespace AlroDor.Tests
{
    /// <summary>
    /// Settings are one per host and process: each test uses a host of its own (Outlook's is the add-in's).
    /// </summary>
    public class SettingsTests : TestRun
    {
        /// <summary>
        /// Comparing arrays checks both which keys were written and their order in the file.
        /// </summary>
        private static string[] Entries(Settings settings) => XDocument.Load(settings.ConfigPath).Descendants("add")
            .Select(e => e.Attribute("key").Value + "=" + e.Attribute("value").Value).ToArray();

        /// <summary>The host's settings as a new start of the program reads them.</summary>
        private static Settings Restarted(Settings settings) => (Settings)Activator.CreateInstance(typeof(Settings), BindingFlags.NonPublic | BindingFlags.Instance, null,
            new[] { Enum.Parse(typeof(Settings).GetNestedType("Target", BindingFlags.NonPublic), settings.Source) }, null);

        /// <summary>
        /// Replaces the whole file; the tests then read right away, so the host object is expected
        /// to see file changes without a restart.
        /// </summary>
        private static void Write(Settings settings, string entries) =>
            File.WriteAllText(settings.ConfigPath, $"<configuration><appSettings>{entries}</appSettings></configuration>");

        [Fact]
        public void EachHostHasItsFileAndReadsSeedTheDefaults()
        {
            var word = Settings.Word;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantalix3", "Watchfolder.Word");
            // The default watch folder sits under ApplicationData, which TestRun redirects into
            // the run folder.
            Assert.Equal(folder, word.WatchFolder);
            word.ShowArchiveWindow = true;
            // The WatchFolder read above leaves no entry, yet UseAutoStoreV2 is expected ahead of
            // the one value just set.
            Assert.Equal(new[] { "UseAutoStoreV2=True", "ShowArchiveWindow=True" }, Entries(word));
            // Excel keeps its own file, so Word's change does not show there.
            Assert.False(Settings.Excel.ShowArchiveWindow);
            word.UseAutoStoreV2 = false;
            // A value written as false must survive into a freshly constructed instance.
            Assert.False(Restarted(word).UseAutoStoreV2);

            File.Delete(word.ConfigPath);
            // With the file gone, reading DefaultTemplate gives Guid.Empty and recreates the file
            // holding only that key.
            Assert.Equal(Guid.Empty, word.DefaultTemplate);
            Assert.Equal(new[] { "DefaultTemplate=" + Guid.Empty }, Entries(word));
        }

        [Fact]
        public void KeysMatchWhateverTheirCase()
        {
            var excel = Settings.Excel;
            Write(excel, "<add key='watchfolder' value='/from/file' /><add key='ARCHIVEONSAVEORSEND' value='True' />");
            Assert.Equal("/from/file", excel.WatchFolder);
            Assert.True(excel.ArchiveOnSaveOrSend);
            excel.WatchFolder = "/changed";
            // Writing updates the existing key in its stored spelling and leaves the other entries
            // in place.
            Assert.Equal(new[] { "watchfolder=/changed", "ARCHIVEONSAVEORSEND=True" }, Entries(excel));
        }

        [Fact]
        public void LegacyTakesPathToWatchfolderAndIsActiveOnlyWithIt()
        {
            var legacy = Settings.Legacy;
            Assert.False(legacy.UseAutoStoreV2);
            Write(legacy, "<add key='WatchFolder' value='/new' />");
            // Legacy ignores the WatchFolder key, so without PathToWatchfolder the value is null
            // and the host inactive.
            Assert.Null(legacy.WatchFolder);
            Assert.False(legacy.Active);
            Write(legacy, "<add key='PathToWatchfolder' value='/old' />");
            Assert.Equal("/old", legacy.WatchFolder);
            Assert.True(legacy.Active);
        }

        [Fact]
        public void ActiveOnlyOnceAWatchFolderIsStored()
        {
            var powerpoint = Settings.Powerpoint;
            File.Delete(powerpoint.ConfigPath);
            // A read alone, with no file present, must not make the host active; only storing a
            // value does.
            _ = powerpoint.WatchFolder;
            Assert.False(powerpoint.Active);
            powerpoint.WatchFolder = "/set";
            Assert.True(powerpoint.Active);
        }
    }
}
