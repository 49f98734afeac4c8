/*
 * Calls AutomationProcessor directly and checks the JSON package it writes into the watch folder.
 * The checks cover the template, security and protection names, the indexes, and which documents
 * each archive option files. The constructor waits for the start-up mail to be flagged and then
 * clears the folder, so each test sees only its own package. Attachment writes source files into
 * Folder, and Document reduces each packaged document to a name=text string for comparison. Other
 * tests check GetInformation against a state file and GetIndexes against mail fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using Outlook.Dialogs.Models;
using Outlook.Lantalix;
using Outlook.Lantalix.Extensions;
using Outlook.Lantalix.Models;
using Xunit;

namespace AlroDor.Tests
{
    /// <summary>Packages written by AutomationProcessor, with the start-up scan's package out of the way.</summary>
    public class PackageTests : OutlookTest
    {
        public PackageTests()
        {
            // xUnit builds a new instance per test, so this runs before every test; waiting for
            // the start-up flag first keeps that package from appearing after the clear.
            WaitFor(() => ((MailItem)App.GetOrCreateFolder(WatchedAtStart).Items[1]).HasArchiveFlag());
            ClearPackages();
        }

        /// <summary>
        /// Path of the state file GetInformation reads; it is created and deleted only by the
        /// GetInformation test.
        /// </summary>
        private static string StateFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantalix3", "template.Lantalix.json");

        private static string Attachment(string name)
        {
            // The content is "bytes of " plus the name, so a separately filed attachment reads
            // back as, for example, a.txt=bytes of a.txt.
            File.WriteAllText(Path.Combine(Folder, name), "bytes of " + name);
            return Path.Combine(Folder, name);
        }

        /// <summary>A document as name=text, a saved item's text cut to its line of attachment names.</summary>
        private static string Document(JToken document)
        {
            // Casting the JSON value to byte[] decodes the base64 data, which is then read as
            // UTF-8 text.
            var text = Encoding.UTF8.GetString((byte[])document["Data"]);
            // For a saved item, the first line starting with "Attachments:" is kept and trimmed,
            // giving for example Options.msg=Attachments: logo.png; ole.bin; any other document
            // keeps its whole text.
            return document["Name"] + "=" + (text.Split('\n').FirstOrDefault(l => l.StartsWith("Attachments:"))?.Trim() ?? text);
        }

        [Fact]
        public void ArchivingAMailWritesItsPackage()
        {
            var mail = (MailItem)App.Deliver("Inbox\\Package", false, "ann@example.com", "bob@example.com", "Offer: 12/3", "Body");
            // Each Selected* value refers to an entry by Id, and the package records that entry by
            // name and version, as the expected JSON shows.
            var template = new RecognitionTemplateModel { Id = Guid.NewGuid(), Name = "Invoice", Version = 2 };
            var security = new TemplateModel { Id = Guid.NewGuid(), Name = "Staff", Version = 1 };
            var protection = new DocumentProtectionBaseModel { Id = Guid.NewGuid(), Name = "Confidential" };
            var model = new ArchiveModel
            {
                BaseInformation = new LantalixInformation
                {
                    RecognitionTemplates = { template },
                    SecurityTemplates = { security },
                    WorkflowTemplates = { new TemplateModel() },
                    DocumentProtections = { protection }
                },
                SelectedTemplate = template.Id,
                SelectedSecurityTemplate = security.Id,
                SelectedDocumentProtection = protection.Id,
                ArchiveOption = ArchiveOption.EmailAndAttachnemts,
                Indexes =
                {
                    new IndexViewModel { Name = "Subject", Fetching = new IndexFetching { MailSubject = true } },
                    new IndexViewModel { Name = "Customer", Data = "ACME", Hidden = true },
                    new IndexViewModel { Name = "Empty" }
                }
            };

            // SaveAutostore returns true when a package was written.
            Assert.True(AutomationProcessor.Instance.SaveAutostore(mail, model));

            var set = (JObject)Packages().Single().Single();
            var document = set["Documents"].Single();
            // The subject "Offer: 12/3" becomes the file name "Offer_ 12_3.msg": the colon and the
            // slash turn into underscores and the space is kept.
            Assert.Equal("Offer_ 12_3.msg", (string)document["Name"]);
            Assert.Contains("Subject: Offer: 12/3", Encoding.UTF8.GetString((byte[])document["Data"]));
            // Documents is removed so that the rest of the set can be compared as a whole.
            set.Remove("Documents");
            // The expected set has no workflow entry and no "Empty" index, which had no data. The
            // Subject index takes the mail's subject in place of typed data, and Customer keeps
            // its typed data and hidden flag.
            Assert.True(JToken.DeepEquals(JObject.Parse(@"{
                Template: { Name: 'Invoice', Version: 2 }, Security: { Name: 'Staff', Version: 1 }, DataProtection: 'Confidential',
                Indexes: [ { Name: 'Subject', Data: 'Offer: 12/3', isHidden: false, enabled: true },
                           { Name: 'Customer', Data: 'ACME', isHidden: true, enabled: true } ],
                LinkedDocuments: [] }"), set), set.ToString());
            Assert.True(mail.HasArchiveFlag());
        }

        /// <summary>
        /// With EmailAndAttachnemts, a.txt stays listed in the saved item, while EmailOnly removes
        /// it from the item. EmailAndAttachmentsSeperatly files a.txt as its own document ahead of
        /// the item, and AttachmentsOnly files only a.txt. The inline logo.png and the OLE
        /// attachment always stay in the item and are never filed separately.
        /// </summary>
        [Theory]
        [InlineData(false, ArchiveOption.EmailAndAttachnemts, "Options.msg=Attachments: a.txt; logo.png; ole.bin")]
        [InlineData(false, ArchiveOption.EmailOnly, "Options.msg=Attachments: logo.png; ole.bin")]
        [InlineData(false, ArchiveOption.EmailAndAttachmentsSeperatly, "a.txt=bytes of a.txt|Options.msg=Attachments: logo.png; ole.bin")]
        [InlineData(false, ArchiveOption.AttachmentsOnly, "a.txt=bytes of a.txt")]
        [InlineData(true, ArchiveOption.EmailOnly, "Options.msg=Attachments: logo.png; ole.bin")]
        [InlineData(true, ArchiveOption.EmailAndAttachmentsSeperatly, "a.txt=bytes of a.txt|Options.msg=Attachments: logo.png; ole.bin")]
        [InlineData(true, ArchiveOption.AttachmentsOnly, "a.txt=bytes of a.txt")]
        public void TheArchiveOptionChoosesTheDocuments(bool meeting, ArchiveOption option, string documents)
        {
            var item = App.Deliver("Inbox\\Options", meeting, "ann@example.com", "bob@example.com", "Options", "Body", Attachment("a.txt"), Attachment("logo.png"));
            // Added after Deliver as an OLE attachment, so the item has a third attachment that is
            // not a plain file.
            item.Attachments.Add(Attachment("ole.bin"), OlAttachmentType.olOLE);
            // Meetings look for embedded images in the plain body, mails in the HTML body.
            if (meeting) item.Body = "cid:logo.png"; else item.HTMLBody = "<img src=\"cid:logo.png\">";

            Assert.True(AutomationProcessor.Instance.SaveAutostore(item, new ArchiveModel { ArchiveOption = option }));

            // The filed documents are joined with "|" in package order, and each is reduced by
            // Document before the comparison.
            Assert.Equal(documents, string.Join("|", Packages().Single().Single()["Documents"].Select(Document)));
            // The item still has all three attachments afterwards, so a.txt is removed only from
            // the saved copy.
            Assert.Equal(3, item.Attachments.Count);
        }

        [Theory]
        [InlineData(ArchiveOption.AttachmentsOnly)]
        [InlineData(ArchiveOption.NoArchive)]
        public void NothingToFileWritesNoPackage(ArchiveOption option)
        {
            var mail = (MailItem)App.Deliver("Inbox\\Nothing", false, "ann@example.com", "bob@example.com", "Nothing", "Body", Attachment("logo.png"));
            // The cid reference is written as LOGO.png, in a different case from the attachment
            // name, yet the image still counts as embedded, so AttachmentsOnly finds no attachment
            // to file.
            mail.HTMLBody = "<img src=\"cid:LOGO.png\">";

            // When there is nothing to file, SaveAutostore returns false, writes no package and
            // leaves the archive flag unset.
            Assert.False(AutomationProcessor.Instance.SaveAutostore(mail, new ArchiveModel { ArchiveOption = option }));

            Assert.Empty(Packages());
            Assert.False(mail.HasArchiveFlag());
        }

        [Fact]
        public void GetInformationPutsBlankEntriesFirstWhenTheStateFileExists()
        {
            // With no state file present, every list is empty, including TemplateGroups.
            Assert.Empty(AutomationProcessor.Instance.GetInformation().TemplateGroups);
            // Moved in: beside LantaLix3, MONO_IOMAP would create a new Lantalix3\template.Lantalix.json in LantaLix3.
            File.WriteAllText(Attachment("state"), "{ RecognitionTemplates: [ { Name: 'Invoice', TemplateGroup: 'Finance' } ], SecurityTemplates: [ { Name: 'Staff' } ] }");
            // The file is written under Folder and then moved to StateFile, for the reason given
            // in the note above.
            File.Move(Path.Combine(Folder, "state"), StateFile);
            try
            {
                var information = AutomationProcessor.Instance.GetInformation();
                // Each list starts with a blank entry: an empty group name and templates with a
                // null name, followed by the entries from the file.
                Assert.Equal(new[] { "", "Finance" }, information.TemplateGroups);
                Assert.Equal(new[] { null, "Invoice" }, information.RecognitionTemplates.Select(t => t.Name));
                Assert.Equal(new[] { null, "Staff" }, information.SecurityTemplates.Select(t => t.Name));
                // Workflow templates and protections are absent from the file, so each of those
                // lists holds only the blank entry.
                Assert.Null(information.WorkflowTemplates.Single().Name);
                Assert.Null(information.DocumentProtections.Single().Name);
            }
            finally
            {
                File.Delete(StateFile);
            }
        }

        [Fact]
        public void IndexesFetchTheirDataFromTheMail()
        {
            // The To field holds two recipients separated by "; ", and a MailTo index returns that
            // text as it stands.
            var mail = (MailItem)App.Deliver("Inbox\\Indexes", false, "ann@example.com", "bob@example.com; carl@example.com", "Order 7", "Body");
            mail.CC = "dora@example.com";
            IndexViewModel Index(IndexFetching fetching) => new IndexViewModel { Data = "typed", Fetching = fetching };
            var model = new ArchiveModel
            {
                Indexes =
                {
                    Index(new IndexFetching { MailSubject = true }), Index(new IndexFetching { MailSender = true }),
                    Index(new IndexFetching { MailTo = true }), Index(new IndexFetching { MailCc = true }),
                    Index(new IndexFetching { MailBcc = true }), Index(new IndexFetching { MailSubject = true, MailTo = true }), Index(null)
                }
            };

            // The indexes read, in order, the subject, the sender, To, CC and an empty BCC. With
            // both MailSubject and MailTo set, To is used, and a null Fetching keeps the typed
            // data.
            Assert.Equal(new[] { "Order 7", "ann@example.com", "bob@example.com; carl@example.com", "dora@example.com", "", "bob@example.com; carl@example.com", "typed" },
                model.GetIndexes(mail).Select(i => i.Data));

            var meeting = App.Deliver("Inbox\\Indexes", true, "ann@example.com", "bob@example.com; carl@example.com", "Meeting", "Body", Attachment("a.txt"));
            var draft = App.Deliver("Drafts", false, null, "bob@example.com", "Draft", "Body");
            var others = new ArchiveModel
            {
                Indexes = { Index(new IndexFetching { MailTo = true }), Index(new IndexFetching { MailAttachment = true }), Index(new IndexFetching { MailSender = true }) }
            };
            // For a meeting, MailTo gives its recipients, MailAttachment gives the attachment name
            // a.txt, and MailSender gives the sender address.
            Assert.Equal(new[] { "bob@example.com; carl@example.com", "a.txt", "ann@example.com" }, others.GetIndexes(meeting).Select(i => i.Data));
            // The draft has no sender and no attachments, so those two indexes yield empty
            // strings.
            Assert.Equal(new[] { "bob@example.com", "", "" }, others.GetIndexes(draft).Select(i => i.Data));
        }

        [Fact]
        public void FilingAFileKeepsTheFile()
        {
            var path = Attachment("report.txt");

            // Passing a FileInfo with ArchiveOption.Document packages the file's own bytes under
            // its name.
            Assert.True(AutomationProcessor.Instance.SaveAutostore(new FileInfo(path), new ArchiveModel { ArchiveOption = ArchiveOption.Document }));

            Assert.Equal("report.txt=bytes of report.txt", Document(Packages().Single().Single()["Documents"].Single()));
            // Filing from disk leaves the source file in place.
            Assert.True(File.Exists(path));
        }
    }
}
