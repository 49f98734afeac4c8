using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using Xunit;
using OfficeConnectorSettings = Lantalix.OfficeConnector.Settings.Settings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlroDor.Tests
{
    /// <summary>
    /// One Outlook stand-in with the add-in loaded into it, as Office does it once per process.
    /// Before the load a folder is configured as watched and holds one mail, for the start-up test.
    /// </summary>
    public abstract class OutlookTest : TestRun
    {
        public const string WatchedAtStart = "Inbox\\Watched at start";
        protected static readonly Application App;
        protected static readonly AddinModule Module;

        static OutlookTest()
        {
            Directory.CreateDirectory(Folder);
            App = new Application();
            Module = new AddinModule();
            var folder = App.GetOrCreateFolder(WatchedAtStart);
            App.Deliver(WatchedAtStart, false, "ann@example.com", "bob@example.com", "Present at start", "Body");
            var config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LantaLix3");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "monitor.lantalix.json"),
                new JObject { [folder.EntryID] = new JObject { ["IsEnabled"] = true } }.ToString());
            Module.ConnectToHost(App);
        }

        protected static string WatchFolder => OfficeConnectorSettings.Outlook.WatchFolder;

        /// <summary>The packages in the watch folder, oldest first.</summary>
        protected static JArray[] Packages() => new DirectoryInfo(WatchFolder).GetFiles("*.json")
            .OrderBy(f => f.LastWriteTimeUtc).Select(f => JArray.Parse(File.ReadAllText(f.FullName))).ToArray();

        protected static void ClearPackages()
        {
            foreach (var file in Directory.GetFiles(WatchFolder, "*.json"))
                File.Delete(file);
        }

        /// <summary>Waits for work the add-in does on other threads (the folder monitors).</summary>
        protected static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        protected static void Click(string caption, object context = null) => Module.Click(Module.FindControl(caption), context);
    }
}
