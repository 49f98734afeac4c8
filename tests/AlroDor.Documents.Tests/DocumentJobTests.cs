/*
 * Runs the add-in module against Word, Excel and PowerPoint and checks the key it gives opened
 * documents and the package Save & Archive writes. Host builds an application whose open event
 * passes the document's custom properties to Carry. A test can therefore make the next opened
 * document arrive already holding a key by setting _carried before opening it. Each theory
 * connects a new AddinModule, opens files written into Folder, reads the key back through the Open
 * delegate and disconnects at the end. The two facts call GetProperty and SetProperty directly on
 * a property collection.
 */
using System;
using System.IO;
using System.Linq;
using AddinExpress.MSO;
using AlroDor.Extensions;
using Microsoft.Office.Core;
using Newtonsoft.Json.Linq;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Settings = Lantalix.OfficeConnector.Settings.Settings;
using Word = Microsoft.Office.Interop.Word;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlroDor.Tests
{
    /// <summary>Start-up and Save &amp; Archive in Word, Excel and PowerPoint, each with its own module and host.</summary>
    public class DocumentJobTests : TestRun
    {
        /// <summary>
        /// Name of the custom property the tests expect the module to add to each opened document,
        /// and the property Carry adds when _carried is set.
        /// </summary>
        private const string Key = "UniqueKeyCustomProperty";
        /// <summary>A key the next opened document already carries when the add-in sees it.</summary>
        private string _carried;

        /// <summary>The host, its Open (returning the document's custom properties) and its settings.</summary>
        private (object App, Func<string, DocumentProperties> Open, Settings Settings) Host(string name)
        {
            // Any name other than "Word" or "Excel" falls to the default branch and builds a
            // PowerPoint host.
            switch (name)
            {
                case "Word":
                    var word = new Word.Application();
                    // Subscribed here, before the module connects, so Carry is attached for every
                    // document this host opens during the test.
                    word.DocumentOpen += d => Carry(d.CustomDocumentProperties);
                    // Open returns the opened document's custom properties cast to
                    // DocumentProperties, which the tests then index by Key.
                    return (word, p => (DocumentProperties)word.Open(p).CustomDocumentProperties, Settings.Word);
                case "Excel":
                    var excel = new Excel.Application();
                    excel.WorkbookOpen += w => Carry(w.CustomDocumentProperties);
                    return (excel, p => (DocumentProperties)excel.Open(p).CustomDocumentProperties, Settings.Excel);
                default:
                    var powerPoint = new PowerPoint.Application();
                    powerPoint.PresentationOpen += p => Carry(p.CustomDocumentProperties);
                    return (powerPoint, p => (DocumentProperties)powerPoint.Open(p).CustomDocumentProperties, Settings.Powerpoint);
            }
        }

        /// <summary>
        /// xUnit creates a new test instance for each test, so _carried starts null in every test
        /// and only a later assignment makes opens carry a key.
        /// </summary>
        private void Carry(object properties)
        {
            // With _carried null nothing is added, so the document reaches the module with no key
            // of its own.
            if (_carried != null)
                ((DocumentProperties)properties).Add(Key, false, MsoDocProperties.msoPropertyTypeString, _carried);
        }

        /// <summary>
        /// Writes a small text file into Folder and returns its path; File.WriteAllText overwrites
        /// a file of the same name.
        /// </summary>
        private static string Write(string name)
        {
            var path = Path.Combine(Folder, name);
            File.WriteAllText(path, "Text of " + name);
            return path;
        }

        [Theory, InlineData("Word"), InlineData("Excel"), InlineData("PowerPoint")]
        public void StartUpCreatesTheWatchFolderAndKeysOpenedDocuments(string name)
        {
            // The host is built first, so the module connects to an application that already has
            // the Carry handler attached.
            var host = Host(name);
            var module = new AddinModule();
            module.ConnectToHost(host.App);
            Assert.True(Directory.Exists(host.Settings.WatchFolder));
            // A non-empty key on a freshly written file shows that the module assigned one when
            // the document opened.
            Assert.False(string.IsNullOrEmpty((string)host.Open(Write(name + " start.txt"))[Key].Value));
            module.DisconnectFromHost();
        }

        [Theory, InlineData("Word"), InlineData("Excel"), InlineData("PowerPoint")]
        public void SaveAndArchiveFilesTheDocumentAndTheButtonFollowsEachDocumentsKey(string name)
        {
            var host = Host(name);
            var module = new AddinModule();
            module.ConnectToHost(host.App);
            var path = Write(name + " report.txt");
            var key = (string)host.Open(path)[Key].Value;
            // The ribbon button is looked up by its caption, which includes the ampersand.
            var button = (ADXRibbonButton)module.FindControl("Save & Archive");

            // The job ends at the completion notice, a WPF window.
            module.Click(button, null);
            // Single() needs exactly one JSON package in the watch folder, and the package must
            // hold exactly one document set with one document.
            var package = JArray.Parse(File.ReadAllText(Directory.GetFiles(host.Settings.WatchFolder, "*.json").Single()));
            var document = package.Single()["Documents"].Single();
            Assert.Equal(Path.GetFileName(path), (string)document["Name"]);
            // Casting the JSON value to byte[] decodes the base64 text, so the packaged data is
            // compared byte for byte with the file on disk.
            Assert.Equal(File.ReadAllBytes(path), (byte[])document["Data"]);
            // After archiving, the button is disabled for the document that now has an archived
            // key.
            Assert.False(button.Enabled);

            // A newly opened document with its own key re-enables the button, so the button's
            // state follows the current document.
            host.Open(Write(name + " other.txt"));
            Assert.True(button.Enabled);
            // From here on, every opened document arrives already carrying the archived document's
            // key.
            _carried = key;
            Assert.Equal(key, host.Open(Write(name + " copy.txt"))[Key].Value);
            Assert.False(button.Enabled);
            // A key-down event re-enables the button for the copy even though it still carries the
            // archived key.
            module.RaiseKeyDown();
            Assert.True(button.Enabled);
            module.DisconnectFromHost();
        }

        [Fact]
        public void AMissingPropertyAmongOthersReadsAsTheDefaultAndIsAddedAsAString()
        {
            // A collection created directly, holding one unrelated property, shows GetProperty
            // returning the supplied default when the name is absent.
            var properties = new DocumentProperties();
            properties.Add("Author", false, MsoDocProperties.msoPropertyTypeString, "Ann");
            Assert.Null(properties.GetProperty<string>(Key, null));
            // SetProperty adds a missing name, and the check below expects it to be stored as a
            // string property.
            properties.SetProperty(Key, "k");
            Assert.Equal("k", properties.GetProperty<string>(Key, null));
            Assert.Equal(MsoDocProperties.msoPropertyTypeString, properties[Key].Type);
        }

        [Fact]
        public void AFloatPropertyIsSetAgainAndRead()
        {
            var properties = new DocumentProperties();
            // The first call creates the "Ratio" entry, and the second call replaces its value.
            properties.SetProperty("Ratio", 0.5f);
            // SetProperty returns the value it stored, here 0.25 replacing 0.5.
            Assert.Equal(0.25f, properties.SetProperty("Ratio", 0.25f));
            Assert.Equal(0.25f, properties.GetProperty("Ratio", 0f));
        }
    }
}
