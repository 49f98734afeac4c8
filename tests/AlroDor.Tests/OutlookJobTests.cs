/*
 * Checks the Outlook add-in's jobs end to end: the start-up scan, archiving a selection, clearing
 * the archive flag, Send & Archive, the per-folder watcher toggle, the refresh request and
 * shut-down. All tests share the static App and Module from OutlookTest. A test delivers mail,
 * triggers a ribbon control or the folder configuration, then polls with WaitFor for the flag the
 * monitors set and counts the JSON packages in the watch folder. Tests that count packages clear
 * them first. Tests that watch a new folder first wait in Scanned, so that folder's initial scan
 * cannot claim the mail delivered next.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using Outlook.Dialogs.Models;
using Outlook.Lantalix;
using Outlook.Lantalix.Extensions;
using Xunit;

namespace AlroDor.Tests
{
    public class OutlookJobTests : OutlookTest
    {
        /// <summary>The module is loaded (App touched) and its monitors, which start 250 ms later, have scanned before a test counts packages.</summary>
        static OutlookJobTests()
        {
            // Reading App runs OutlookTest's static constructor, which creates the host and
            // connects the module, before the sleep begins.
            _ = App;
            // The 1000 ms wait leaves 750 ms after the monitors' 250 ms start delay for their
            // first scan.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Reads the folder configuration file written by the add-in; its entries are keyed by
        /// folder EntryID and read as config[entryId]["IsEnabled"].
        /// </summary>
        internal static JObject ConfigFile() => JObject.Parse(File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LantaLix3", "monitor.lantalix.json")));

        /// <summary>Waits until a new monitor's scan of the (empty) folder is done, so it cannot take a mail delivered next.</summary>
        internal static void Scanned(MAPIFolder folder)
        {
            // The folder gains the ArchiveFlag user-defined property when a monitor has worked on
            // it, and that property is treated here as the end of the scan. The extra 50 ms lets
            // the scan finish before the caller delivers mail.
            WaitFor(() => folder.UserDefinedProperties.Find(Lantalix.Flags.ArchiveFlag) != null);
            Thread.Sleep(50);
        }

        [Fact]
        public void StartUpCreatesTheWatchFolderAndScansTheConfiguredFolders()
        {
            // The watch folder must already exist after the module connects in the static
            // constructor.
            Assert.True(Directory.Exists(WatchFolder));
            // Items[1] is the first item because Outlook item collections are 1-based; it is the
            // mail delivered before the module connected.
            var mail = (MailItem)App.GetOrCreateFolder(WatchedAtStart).Items[1];
            // WaitFor polls up to 100 times at 50 ms, about five seconds, for the start-up scan to
            // flag this mail.
            WaitFor(() => mail.HasArchiveFlag());
        }

        [Fact]
        public void ArchiveFilesOnePackagePerSelectedMailAndFlagsThem()
        {
            // Clearing first means the packages counted below are only those written by this
            // click.
            ClearPackages();
            var first = (MailItem)App.Deliver("Inbox\\Selection", false, "ann@example.com", "bob@example.com", "First", "Body");
            var second = (MailItem)App.Deliver("Inbox\\Selection", false, "ann@example.com", "bob@example.com", "Second", "Body");
            // An item of another kind, such as a contact, is passed over and the rest are filed.
            App.Select(first, new object(), second);
            // Archive is clicked with no context, so the job works from the current selection.
            Click("Archive");
            // Each selected mail gets its own package holding one .msg document named after its
            // subject, and sorting by name makes the check independent of write order.
            Assert.Equal(new[] { "First.msg", "Second.msg" }, Packages().Select(p => (string)p.Single()["Documents"].Single()["Name"]).OrderBy(n => n));
            Assert.True(first.HasArchiveFlag() && second.HasArchiveFlag());
        }

        [Fact]
        public void MarkAsUnarchivedClearsTheFlagOfTheSelectionAndShowsItPressed()
        {
            var mail = (MailItem)App.Deliver("Inbox\\Unarchive", false, "ann@example.com", "bob@example.com", "Filed", "Body");
            mail.SetArchiveFlag();
            var button = Module.FindControl("Mark as Unarchived");
            // rcpPressed is queried with the mail as context, so the pressed state reflects that
            // mail's archive flag before anything is selected.
            Assert.Equal(true, Module.GetPropertyValue(button, ADXRibbonControlPropertyType.rcpPressed, mail));
            App.Select(mail);
            // The click passes a null context, so the mail is reached through the selection made
            // just before.
            Module.Click(button, null);
            Assert.False(mail.HasArchiveFlag());
            Assert.Equal(false, Module.GetPropertyValue(button, ADXRibbonControlPropertyType.rcpPressed, mail));
        }

        [Fact]
        public void SendAndArchiveSendsTheMailAndArchivesItInSentItems()
        {
            ClearPackages();
            var mail = (MailItem)App.Deliver("Drafts", false, "me@example.com", "bob@example.com", "Outgoing", "Body");
            App.Open(mail);
            Click("Send & Archive");
            // After sending, the mail must sit in Sent Items, and it is archived there with its
            // archive-on-send flag cleared.
            Assert.Equal("\\\\Mailbox\\Sent Items", mail.Parent.FullFolderPath);
            Assert.Single(Packages());
            Assert.True(mail.HasArchiveFlag());
            Assert.False(mail.HasArchiveOnSendFlag());
        }

        [Fact]
        public void StartStopWatcherStoresTheStateAndStartsAndStopsTheMonitor()
        {
            // A monitor's completion handler names WPF, which Mono cannot load: off xunit's context it fails unseen.
            SynchronizationContext.SetSynchronizationContext(null);
            ClearPackages();
            var folder = App.GetOrCreateFolder("Inbox\\Watched");
            var present = (MailItem)App.Deliver("Inbox\\Watched", false, "ann@example.com", "bob@example.com", "Present", "Body");
            var button = Module.FindControl("Start/Stop Watcher");
            // Clicking with the folder as context toggles that folder's watcher, and the new state
            // is written to the configuration file under the folder's EntryID.
            Module.Click(button, folder);
            Assert.True((bool)ConfigFile()[folder.EntryID]["IsEnabled"]);
            // Starting the watcher scans mail already in the folder, so the mail delivered before
            // the click is archived.
            WaitFor(() => present.HasArchiveFlag());
            Assert.Single(Packages());
            // While the folder is watched, the supertip offers to stop the watcher and the image
            // is an Icon.
            Assert.Equal("Stop Watcher", Module.GetPropertyValue(button, ADXRibbonControlPropertyType.rcpSuperTip, folder));
            Assert.IsType<Icon>(Module.GetPropertyValue(button, ADXRibbonControlPropertyType.rcpImage, folder));
            // The second click stops the watcher, and the supertip switches back.
            Module.Click(button, folder);
            Assert.Equal("Start Watcher", Module.GetPropertyValue(button, ADXRibbonControlPropertyType.rcpSuperTip, folder));
            var later = (MailItem)App.Deliver("Inbox\\Watched", false, "ann@example.com", "bob@example.com", "Later", "Body");
            // Checked right after delivery, as in the monitor test below, because archiving there
            // is expected to finish during Deliver; a stopped watcher leaves the mail unflagged.
            Assert.False(later.HasArchiveFlag());
        }

        [Fact]
        public void TheMonitorArchivesAMailDeliveredIntoAWatchedFolder()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            var folder = App.GetOrCreateFolder("Inbox\\Monitored");
            // For a folder with no configuration entry, ToggleEnable turns watching on.
            FolderConfig.Instance.ToggleEnable(folder.EntryID);
            Scanned(folder);
            // Packages are cleared only after the scan, so the single package counted comes from
            // the delivery.
            ClearPackages();
            var mail = (MailItem)App.Deliver("Inbox\\Monitored", false, "ann@example.com", "bob@example.com", "New", "Body");
            // There is no WaitFor here, because the test expects the mail to be archived by the
            // time Deliver returns.
            Assert.True(mail.HasArchiveFlag());
            Assert.Single(Packages());
        }

        [Fact]
        public void ARefreshRequestIsWrittenOnlyWhileLantalixRuns()
        {
            // CreateDirectory also returns a directory that already exists, so requests always
            // points at the folder where request files appear.
            var requests = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lantalix", "Automation"));
            // A state file younger than 15 minutes would hold the request back.
            var state = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantalix3", "template.Lantalix.json");
            // The state file is moved aside and restored in the outer finally block, so its age
            // cannot affect this test or stay changed afterwards.
            if (File.Exists(state))
                File.Move(state, state + ".bak");
            // A fresh temporary directory keeps the copy from clashing with any earlier run.
            var lantalix = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "Lantalix");
            // A copy of /bin/sleep named Lantalix gives a running process with that name, because
            // the first refresh, made with none running, must write no request.
            File.Copy("/bin/sleep", lantalix);
            try
            {
                AutomationProcessor.Instance.RefreshLantalixInformation();
                Assert.Empty(requests.GetFiles());
                // The argument 30 keeps the process alive for 30 seconds, which is long enough for
                // the second refresh; the inner finally block kills it.
                using var process = Process.Start(lantalix, "30");
                try
                {
                    AutomationProcessor.Instance.RefreshLantalixInformation();
                    // Exactly one request file is expected, named GetLantalixInformation- followed
                    // by any text and ending in .xml.
                    Assert.Matches("^GetLantalixInformation-.*\\.xml$", requests.GetFiles().Single().Name);
                }
                finally
                {
                    process.Kill();
                }
            }
            finally
            {
                // Request files are deleted even when an assertion fails, so none are left for a
                // later run to see.
                foreach (var file in requests.GetFiles())
                    file.Delete();
                if (File.Exists(state + ".bak"))
                    File.Move(state + ".bak", state);
            }
        }

        [Fact]
        public void ShutDownStopsTheMonitors()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            var folder = App.GetOrCreateFolder("Inbox\\ShutDown");
            FolderConfig.Instance.ToggleEnable(folder.EntryID);
            Scanned(folder);
            // Disconnecting the shared module must stop the monitors, so a mail delivered
            // afterwards stays unflagged.
            Module.DisconnectFromHost();
            try
            {
                var mail = (MailItem)App.Deliver("Inbox\\ShutDown", false, "ann@example.com", "bob@example.com", "After shut-down", "Body");
                Assert.False(mail.HasArchiveFlag());
            }
            finally
            {
                // Not watched after the reconnect, so the mail left unarchived stays out of later tests.
                FolderConfig.Instance.ToggleEnable(folder.EntryID);
                // Reconnects the shared Module for the tests that follow, then waits past the
                // monitors' 250 ms start delay.
                Module.ConnectToHost(App);
                Thread.Sleep(500);
            }
        }
    }
}
