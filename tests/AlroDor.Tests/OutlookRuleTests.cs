/*
 * Exercises the folder configuration: per-folder filters, watching subfolders, deleting or moving
 * archived mail, ToggleEnable and its event, LoadData merging, and the folder tree model. Most
 * tests create a folder with a GUID name so that no earlier entry applies to it. They then edit
 * the model from Config.GetModel and call Config.Save, after which the running monitors act and
 * the test waits for the archive flag. Where mail is delivered after a folder is enabled,
 * OutlookJobTests.Scanned first waits out the initial scan, so the delivery itself is what gets
 * handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using Outlook.Dialogs.Models;
using Outlook.Lantalix.Extensions;
using Outlook.Modules.Controller;
using Xunit;

namespace AlroDor.Tests
{
    public class OutlookRuleTests : OutlookTest
    {
        /// <summary>The module is loaded (App touched) and its monitors, which start 250 ms later, have scanned before a test counts packages.</summary>
        static OutlookRuleTests()
        {
            // Uses the same start-up wait as OutlookJobTests, so whichever class runs first has
            // finished the start-up scan before counting packages.
            _ = App;
            Thread.Sleep(1000);
        }

        // Not a static field: FolderConfig must not be touched before TestRun has set the folders.
        private static FolderConfig Config => FolderConfig.Instance;

        /// <summary>
        /// Each row delivers the same mail, subject "Quarterly report" and body "Numbers inside",
        /// sets one filter clause and states whether the mail passes. For example, Subject
        /// StartsWith "Quarterly" passes and is archived, while To NotContains "bob" fails because
        /// the recipient contains it. FilterType.None with empty text always passes in this set.
        /// </summary>
        [Theory]
        [InlineData("From", FilterType.None, "", true)]
        [InlineData("From", FilterType.Contains, "ann@", true)]
        [InlineData("Subject", FilterType.Contains, "Invoice", false)]
        [InlineData("To", FilterType.NotContains, "bob", false)]
        [InlineData("Subject", FilterType.StartsWith, "Quarterly", true)]
        [InlineData("Subject", FilterType.NotStartsWith, "Quarterly", false)]
        [InlineData("Content", FilterType.EndsWith, "inside", true)]
        [InlineData("Content", FilterType.NotEndsWith, "inside", false)]
        [InlineData("To", FilterType.RegexMatch, "^bob@", true)]
        [InlineData("From", FilterType.RegexNoMatch, "example\\.com$", false)]
        public void TheFolderFilterDecidesWhetherAMailIsArchivedAndFlagsTheOthers(string field, FilterType type, string text, bool archived)
        {
            // A monitor's completion handler names WPF, which Mono cannot load: off xunit's context it fails unseen.
            SynchronizationContext.SetSynchronizationContext(null);
            ClearPackages();
            // A folder with a GUID name starts with no configuration entry and cannot share an
            // entry with other tests' folders.
            var folder = App.GetOrCreateFolder("Inbox\\" + Guid.NewGuid());
            // The mail is delivered before watching is enabled, so it is handled by the scan that
            // follows Save.
            var mail = (MailItem)App.Deliver(folder.FullFolderPath, false, "ann@example.com", "bob@example.com", "Quarterly report", "Numbers inside");
            var model = Config.GetModel(folder.EntryID);
            // IsFiltered makes the clause apply, and IsEnabled starts watching the folder once the
            // configuration is saved.
            model.IsEnabled = model.IsFiltered = true;
            // Any field other than From, To or Subject selects the Content clause.
            var clause = field switch { "From" => model.Filter.From, "To" => model.Filter.To, "Subject" => model.Filter.Subject, _ => model.Filter.Content };
            clause.Type = type;
            clause.FilterText = text;
            Config.Save();
            // Every row waits for the flag, so a mail that fails the filter is flagged as well;
            // only a passing mail leaves a package.
            WaitFor(() => mail.HasArchiveFlag());
            Assert.Equal(archived ? 1 : 0, Packages().Length);
        }

        [Fact]
        public void AMailWithoutSenderMeetsTheFromFilterAsAnEmptyAddress()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            ClearPackages();
            var folder = App.GetOrCreateFolder("Inbox\\" + Guid.NewGuid());
            var model = Config.GetModel(folder.EntryID);
            model.IsEnabled = model.IsFiltered = true;
            // NotContains "@" passes only addresses without an @, so a mail with no sender passes
            // only if its sender is read as an empty address.
            model.Filter.From.Type = FilterType.NotContains;
            model.Filter.From.FilterText = "@";
            Config.Save();
            OutlookJobTests.Scanned(folder);
            // The null sender creates a mail with no sender address.
            var draft = (MailItem)App.Deliver(folder.FullFolderPath, false, null, "bob@example.com", "Draft", "Body");
            Assert.True(draft.HasArchiveFlag());
            Assert.Single(Packages());
        }

        [Fact]
        public void SubfoldersAreWatchedUnlessTheyHaveAnEntryOfTheirOwn()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            var path = "Inbox\\" + Guid.NewGuid();
            var own = App.GetOrCreateFolder(path + "\\Own");
            var sub = App.GetOrCreateFolder(path + "\\Sub");
            // Creating an entry for Own, even with default settings, gives it a configuration of
            // its own, which excludes it from the parent's subfolder watching.
            Config.GetModel(own.EntryID);
            var model = Config.GetModel(App.GetOrCreateFolder(path).EntryID);
            model.IsEnabled = model.IncludeSubdirectories = true;
            Config.Save();
            // Waits on Sub's scan, because Sub is watched only through its parent's
            // IncludeSubdirectories.
            OutlookJobTests.Scanned(sub);
            var inSub = (MailItem)App.Deliver(sub.FullFolderPath, false, "ann@example.com", "bob@example.com", "In sub", "Body");
            var inOwn = (MailItem)App.Deliver(own.FullFolderPath, false, "ann@example.com", "bob@example.com", "In own", "Body");
            Assert.True(inSub.HasArchiveFlag());
            // Own is not watched, because its own entry is not enabled.
            Assert.False(inOwn.HasArchiveFlag());
        }

        [Theory]
        [InlineData(true, null, "\\\\Mailbox\\Deleted Items")]
        [InlineData(false, "\\\\Mailbox\\Inbox\\Filed", "\\\\Mailbox\\Inbox\\Filed")]
        public void AnArchivedMailIsDeletedOrMoved(bool delete, string moveTo, string expectedFolder)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // Created first so the move target already exists when the monitor handles the mail.
            App.GetOrCreateFolder("Inbox\\Filed");
            var folder = App.GetOrCreateFolder("Inbox\\" + Guid.NewGuid());
            var mail = (MailItem)App.Deliver(folder.FullFolderPath, false, "ann@example.com", "bob@example.com", "To file", "Body");
            var model = Config.GetModel(folder.EntryID);
            model.IsEnabled = true;
            model.DeleteArchivedMail = delete;
            // MoveArchivedMail is set only when a target is given, so the delete row expects the
            // mail in Deleted Items.
            model.MoveArchivedMail = moveTo != null;
            model.MoveArchivedMailTo = moveTo;
            Config.Save();
            // Waiting on the final folder path covers both rows; the flag is checked once the mail
            // has arrived there.
            WaitFor(() => mail.Parent.FullFolderPath == expectedFolder);
            Assert.True(mail.HasArchiveFlag());
        }

        [Fact]
        public void ToggleEnableSavesTheStateAndRaisesItsEventAlsoWhenSavePrunesTheEntry()
        {
            var id = Guid.NewGuid().ToString();
            var kept = Guid.NewGuid().ToString();
            // kept is never toggled, and the test expects it to stay in the file after the save
            // that removes id.
            Config.GetModel(kept);
            Config.GetModel(id).ArchiveModel.ArchiveOption = ArchiveOption.EmailOnly;
            var events = new List<bool>();
            // Only events for this id are recorded, because Config is a shared instance whose
            // event other entries can also raise.
            EventHandler<FolderWatchedChangedEventArgs> handler = (s, e) => { if (e.EntryId == id) events.Add(e.Enabled); };
            Config.FolderWatcherChanged += handler;
            try
            {
                Config.ToggleEnable(id);
                Assert.True((bool)OutlookJobTests.ConfigFile()[id]["IsEnabled"]);
                Config.ToggleEnable(id);
            }
            finally
            {
                // Unsubscribed in finally so the handler does not stay on the shared instance
                // after this test.
                Config.FolderWatcherChanged -= handler;
            }
            // One event per toggle is expected, true then false, and the second is raised even
            // though that save removes the entry.
            Assert.Equal(new[] { true, false }, events);
            Assert.False(Config.ContainsKey(id));
            Assert.Null(OutlookJobTests.ConfigFile()[id]);
            Assert.NotNull(OutlookJobTests.ConfigFile()[kept]);
        }

        [Fact]
        public void LoadDataMergesTheFileIntoTheEntries()
        {
            var inFile = Guid.NewGuid().ToString();
            var notInFile = Guid.NewGuid().ToString();
            Config.GetModel(inFile);
            Config.GetModel(notInFile);
            // Overwrites the configuration file with only inFile enabled, while notInFile exists
            // only in memory.
            File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LantaLix3", "monitor.lantalix.json"),
                new JObject { [inFile] = new JObject { ["IsEnabled"] = true } }.ToString());
            // LoadData is expected to apply the file's state to inFile and keep notInFile, which
            // the file lacks.
            Config.LoadData();
            Assert.True(Config.IsWatched(inFile));
            Assert.True(Config.ContainsKey(notInFile));
        }

        [Fact]
        public void FromBuildsTheTreeOfAFolderAndItsSubfolders()
        {
            var path = "Inbox\\" + Guid.NewGuid();
            var root = App.GetOrCreateFolder(path);
            var a = App.GetOrCreateFolder(path + "\\A");
            var b = App.GetOrCreateFolder(path + "\\A\\B");
            var c = App.GetOrCreateFolder(path + "\\C");
            // From walks subfolders recursively, with children in folder order (A before C), and
            // gives each child a Parent pointing at the node above it.
            var tree = FolderTreeModel.From(root);
            Assert.Equal(root.EntryID, tree.EntryId);
            Assert.Null(tree.Parent);
            Assert.Equal(new[] { a.FullFolderPath, c.FullFolderPath }, tree.Children.Select(t => t.FullFolderPath));
            Assert.Same(tree, tree.Children[1].Parent);
            var leaf = tree.Children[0].Children.Single();
            Assert.Equal(b.EntryID, leaf.EntryId);
            Assert.Same(tree.Children[0], leaf.Parent);
        }

        [Fact]
        public void IsWatchedReadsAndTogglesTheFolderConfiguration()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            var folder = App.GetOrCreateFolder("Inbox\\" + Guid.NewGuid());
            var tree = FolderTreeModel.From(folder);
            Assert.False(tree.IsWatched);
            // Assigning true twice still leaves the folder watched, which blindly toggling on each
            // assignment would undo.
            tree.IsWatched = true;
            tree.IsWatched = true;
            Assert.True(Config.IsWatched(folder.EntryID));
            // Toggling through Config shows up in tree.IsWatched, so the property reads the
            // configuration each time rather than keeping its own copy.
            Config.ToggleEnable(folder.EntryID);
            Assert.False(tree.IsWatched);
        }
    }
}
