/*
 * Gathers Outlook mail items, meeting items or files into document sets and writes them as one
 * JSON file per call into a watch folder, then flags the archived Outlook items. Each set carries
 * the recognition, security and workflow template and the protection chosen by Id in the
 * ArchiveModel, plus index values computed per item. Item content is saved to temporary files by
 * extension methods, read into memory and the temporaries deleted. Separately, a refresh request
 * is written as an embedded XML resource into the automation folder, but only while a Lantalix
 * process runs in the user's session and the state file is not fresh. GetInformation reads that
 * state file back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using Outlook.Dialogs.Models;
using Outlook.Lantalix.Extensions;
using Outlook.Lantalix.Models;
using Serilog;
using Lantalix.AutoStore;
using Lantalix.OfficeConnector.Settings;
using DocumentProtectionBaseModel = Outlook.Lantalix.Models.DocumentProtectionBaseModel;
using RecognitionTemplateModel = Outlook.Lantalix.Models.RecognitionTemplateModel;
using TemplateModel = Outlook.Lantalix.Models.TemplateModel;

namespace Outlook.Lantalix
{
    /// <summary>
    /// Singleton that reads the Lantalix state file and writes filing packages as JSON into the
    /// watch folder.
    /// </summary>
    internal sealed class AutomationProcessor
    {
        /// <summary>
        /// Backing field for the lazily created singleton, set on the first read of Instance.
        /// </summary>
        private static AutomationProcessor _instance;

        public static AutomationProcessor Instance => _instance ?? (_instance = new AutomationProcessor());
        /// <summary>
        /// Request files for the Lantalix process are dropped here, under local (not roaming)
        /// application data.
        /// </summary>
        private readonly string _automationfolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lantalix", "Automation");
        /// <summary>
        /// State file read by GetInformation; its creation time also decides whether
        /// RefreshLantalixInformation sends a new request.
        /// </summary>
        private readonly string _informationjsonfile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lantalix3",  "template.Lantalix.json");

        /// <summary>
        /// Private so only Instance creates the object; the first access may already write a
        /// refresh request.
        /// </summary>
        private AutomationProcessor()
        {         
            Log.Logger.Information("Lantalix information state file '{informationFile}'", _informationjsonfile);
            Log.Logger.Information("Lantalix automation folder '{autoomationFolder}'", _automationfolder);

            RefreshLantalixInformation();
        }

        public LantalixInformation GetInformation()
        {
            // The refresh only writes a request file and returns without waiting, so this read
            // sees whatever state file is on disk now; an answer to this request can show up only
            // on a later call.
            RefreshLantalixInformation();

            if (File.Exists(_informationjsonfile))
            {
                using (var reader = new StreamReader(_informationjsonfile))
                {
                    var information = JsonConvert.DeserializeObject<LantalixInformation>(reader.ReadToEnd());
                    
                    // A blank entry is put at index 0 of every list, so each starts with an empty
                    // choice ahead of the entries read from the file.
                    information.TemplateGroups.Insert(0, string.Empty);
                    information.RecognitionTemplates.Insert(0, new RecognitionTemplateModel());
                    information.SecurityTemplates.Insert(0, new TemplateModel());
                    information.WorkflowTemplates.Insert(0, new TemplateModel());
                    information.DocumentProtections.Insert(0, new DocumentProtectionBaseModel());

                    return information;
                }
            }

            // With no state file an empty information object is returned, and no blank entries are
            // added.
            return new LantalixInformation();
        }

        /// <summary>
        /// Dispatches on the runtime type: mail, meeting and FileInfo go to the list overload as
        /// single-item lists, and any other type returns false without writing anything.
        /// </summary>
        public bool SaveAutostore(object item, ArchiveModel archiveModel, Settings settings = null)
        {
            switch (item)
            {
                case MailItem mailItem:
                    return SaveAutostore(new List<object>() {mailItem}, archiveModel, settings);
                case MeetingItem meetingItem:
                    return SaveAutostore(new List<object>() {meetingItem}, archiveModel, settings);
                case Selection selection:
                {
                    // Outlook collections are 1-based, so index i is stored at i-1. Every element
                    // is archived through this overload on its own, giving one JSON file per
                    // element; all are attempted even after a failure, and the result is true only
                    // if every element succeeded.
                    var result = new bool[selection.Count];

                    for (int i = 1; i <= selection.Count; i++)
                        result[i - 1] = SaveAutostore(selection[i], archiveModel, settings);

                    return result.All(r => r);
                }
                case FileInfo fileInfo:
                    return SaveAutostore(new List<object>() {fileInfo}, archiveModel, settings);
                default:
                    return false;
            }
        }

        private bool SaveAutostore(List<object> selecteditems, ArchiveModel archiveModel, Settings settings = null)
        {
            // An ArchiveOption of NoArchive stops here with false before any file is saved or
            // written.
            if (selecteditems == null || selecteditems.Count == 0 || archiveModel == null || archiveModel.ArchiveOption == ArchiveOption.NoArchive)
                return false;

            //create Autostore
            var autoStore = new AutoStore();

            // One DocumentSet is built per selected item, with its own metadata lookups and
            // indexes.
            for (var i = 0; i < selecteditems.Count; i++)
            {
                var documentset = new DocumentSet();

                //fill documetset with model data
                var template = archiveModel?.BaseInformation?.RecognitionTemplates?.FirstOrDefault(t => t.Id == archiveModel.SelectedTemplate);
                // If no entry has the selected Id, the field stays null and is left out of the
                // JSON by the serializer settings below.
                if (template != null)
                {
                    documentset.Template = new TemplateInfo()
                    {
                        Name = template.Name,
                        Version = template.Version
                    };
                }

                var security = archiveModel?.BaseInformation?.SecurityTemplates?.FirstOrDefault(t => t.Id == archiveModel.SelectedSecurityTemplate);
                if (security != null)
                {
                    documentset.Security = new TemplateInfo()
                    {
                        Name = security.Name,
                        Version = security.Version
                    };
                }

                var workflow = archiveModel?.BaseInformation?.WorkflowTemplates?.FirstOrDefault(t => t.Id == archiveModel.SelectedWorkflowTemplate);
                if (workflow != null)
                {
                    documentset.Workflow = new TemplateInfo()
                    {
                        Name = workflow.Name,
                        Version = workflow.Version
                    };
                }


                var protection = archiveModel?.BaseInformation?.DocumentProtections?.FirstOrDefault(t => t.Id == archiveModel.SelectedDocumentProtection);
                if (protection != null)
                {
                    // Unlike the three template lookups, only the protection's name is carried,
                    // without a version.
                    documentset.DataProtection = protection.Name;
                }

                // Indexes are computed per item, so items in one call can get different index
                // values.
                documentset.Indexes = archiveModel.GetIndexes(selecteditems[i]).ToAutoStoreIndexes();

                //add data
                var files = new List<Tuple<string, FileInfo>>();
                switch (selecteditems[i])
                {
                    case MailItem mailitem:
                        Log.Logger.Information("Adding mail '{mailId}' to autostore file", mailitem.EntryID);
                        files.AddRange(SaveMail(mailitem,archiveModel.ArchiveOption));
                        break;
                    case MeetingItem meetingItem:
                        Log.Logger.Information("Adding meeting '{meetingId}' to autostore file", meetingItem.EntryID);
                        files.AddRange(SaveMeetingInvite(meetingItem, archiveModel.ArchiveOption));
                        break;
                    case FileInfo fileInfo:
                        Log.Logger.Information("Adding file '{file}' to autostore file", fileInfo.FullName);
                        files.Add(new Tuple<string, FileInfo>(fileInfo.Name, fileInfo));
                        break;
                    default:
                        // The public overload only passes mail, meeting and FileInfo items, which
                        // are all handled above.
                        throw new ArgumentOutOfRangeException("object type not supported");
                }

                // Each gathered file is read into memory and then deleted, except a FileInfo item:
                // that is the caller's own file, not a temporary copy.
                foreach (var tuple in files)
                {
                    documentset.Documents.Add(new DocumentData()
                    {
                        Name = tuple.Item1,
                        Data = tuple.Item2.ConvertToByteArray()
                    });
                    if (!(selecteditems[i] is FileInfo))
                        tuple.Item2.Delete();
                }

                // An item that produced no files, such as one whose option hits the default branch
                // of SaveMail, adds no empty set.
                if (documentset.Documents.Count > 0)
                    autoStore.DocumentSets.Add(documentset);
            }

            //save json
            if (autoStore.DocumentSets.Count == 0)
            {
                // Nothing is written and no item is flagged when every item produced no documents.
                Log.Logger.Information("No Documents found in autostore. skip saving.");
                return false;
            }

            autoStore.CleanDefaults();            

            // Only the DocumentSets list is serialized, not the AutoStore wrapper, and null
            // properties are omitted.
            var result = JsonConvert.SerializeObject(autoStore.DocumentSets, Formatting.Indented, new JsonSerializerSettings() {NullValueHandling = NullValueHandling.Ignore});
            
            // The watch folder from the given settings wins over the global one; the GUID name
            // means each call creates a new file and never overwrites an earlier one.
            var path = Path.Combine(settings?.WatchFolder ?? Settings.Outlook.WatchFolder, Guid.NewGuid() + ".json");
            File.WriteAllText(path, result);
            Log.Logger.Information("saved autostore to '{path}'", path);

            // Flags are set only after the JSON file has been written, so an exception while
            // writing leaves the items unflagged; FileInfo items get no flag.
            foreach (var item in selecteditems)
            {
                switch (item)
                {
                    case MailItem mailitem:
                        mailitem.SetArchiveFlag(true);
                        break;
                    case MeetingItem meetingItem:
                        meetingItem.SetArchiveFlag(true);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the option to saved files: a single file with attachments included, the attachments
        /// followed by the mail without them, the mail without attachments only, or the attachments
        /// only. Any other option returns an empty list.
        /// </summary>
        private ICollection<Tuple<string, FileInfo>> SaveMail(MailItem mailitem, ArchiveOption archiveOption)
        {
            switch (archiveOption)
            {
                case ArchiveOption.EmailAndAttachnemts :
                    Log.Logger.Information("Archiving mail '{mailId}' with attachments", mailitem.EntryID);
                    return new List<Tuple<string, FileInfo>> {mailitem.SaveMail()};
                case ArchiveOption.EmailAndAttachmentsSeperatly:
                    Log.Logger.Information("Archiving mail '{mailId}' with email and attachments seperatly.", mailitem.EntryID);
                    var files = new List<Tuple<string, FileInfo>>();
                    files.AddRange(mailitem.SaveAttachments());
                    files.Add(mailitem.SaveWithoutAttachments());
                    return files;
                case ArchiveOption.EmailOnly:
                    Log.Logger.Information("Archiving mail '{mailId}' with attachments removed", mailitem.EntryID);
                    return new List<Tuple<string, FileInfo>> {mailitem.SaveWithoutAttachments()};
                case ArchiveOption.AttachmentsOnly:
                    Log.Logger.Information("Archiving mail '{mailId}' with attachments only", mailitem.EntryID);
                    return mailitem.SaveAttachments();
                default:
                    return new List<Tuple<string, FileInfo>>();
            }
        }

        /// <summary>
        /// Same mapping as SaveMail for meeting items, using SaveMeetingInvite for the full item.
        /// </summary>
        private ICollection<Tuple<string, FileInfo>> SaveMeetingInvite(MeetingItem meetingItem, ArchiveOption archiveOption)
        {
            switch (archiveOption)
            {
                case ArchiveOption.EmailAndAttachnemts :
                    Log.Logger.Information("Archiving meeting '{meetingId}' with attachments", meetingItem.EntryID);
                    return new List<Tuple<string, FileInfo>> {meetingItem.SaveMeetingInvite()};
                case ArchiveOption.EmailAndAttachmentsSeperatly:
                    Log.Logger.Information("Archiving meeting '{meetingId}' with email and attachments seperatly.", meetingItem.EntryID);
                    var files = new List<Tuple<string, FileInfo>>();
                    files.AddRange(meetingItem.SaveAttachments());
                    files.Add(meetingItem.SaveWithoutAttachments());
                    return files;
                case ArchiveOption.EmailOnly:
                    Log.Logger.Information("Archiving meeting '{meetingId}' with attachments removed", meetingItem.EntryID);
                    return new List<Tuple<string, FileInfo>> {meetingItem.SaveWithoutAttachments()};
                case ArchiveOption.AttachmentsOnly:
                    Log.Logger.Information("Archiving meeting '{meetingId}' with attachments only", meetingItem.EntryID);
                    return meetingItem.SaveAttachments();
                default:
                    return new List<Tuple<string, FileInfo>>();
            }
        }

        /// <summary>
        /// Runs from the constructor and from GetInformation; it never reads the state file, it
        /// only asks for a new one.
        /// </summary>
        public void RefreshLantalixInformation()
        {
            Log.Logger.Information("Start refreshing Lantalix state");

            // Requests are only written while Lantalix runs, since otherwise nothing answers them.
            if (!IsLantalixRunning())
            {
                Log.Logger.Information("Lantalix was not running");
            
                return;
            }
            
            if (File.Exists(_informationjsonfile))
            {
                // Compares the creation time, not the last write time. Example: a file created 10
                // minutes ago is newer than now minus 15 minutes, so no request is written; one
                // created 20 minutes ago lets the request go out.
                if (File.GetCreationTimeUtc(_informationjsonfile) > DateTime.UtcNow.AddMinutes(-15))
                {
                    Log.Logger.Information("file '{informationfile}' is not older then '{date}' utc. So we do not refresh the state.", _informationjsonfile, DateTime.UtcNow.AddMinutes(-15));
                    return;
                }
            }
            
            // The GUID in the name keeps repeated requests from replacing one another in the
            // folder.
            var filepath = Path.Combine(_automationfolder, "GetLantalixInformation-" + Guid.NewGuid().ToString() + ".xml");
            WriteResourceToFile("AlroDor.Lantalix.GetLantalixInformation.xml", filepath);

            Log.Logger.Information("Refreshing lantalix state");
        }

        private bool IsLantalixRunning()
        {
            // Process names are matched without the .exe extension.
            var currentSessionID =  Process.GetCurrentProcess().SessionId;
            // Only instances in this user's session count, so another logged-on user's Lantalix
            // does not count.
            return Process.GetProcessesByName("Lantalix").Any(p => p.SessionId == currentSessionID);
        }

        /// <summary>
        /// Copies the embedded resource stream into the target file; FileMode.Create overwrites a
        /// file of the same name.
        /// </summary>
        private void WriteResourceToFile(string resourceName, string fileName)
        {
            using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    resource.CopyTo(file);
                }
            }
        }
    }

    public static class ConversionExtensions
    {
        /// <summary>
        /// Converts one-to-one in the same order, mapping Hidden to isHidden.
        /// </summary>
        internal static List<global::Lantalix.AutoStore.IndexInfo> ToAutoStoreIndexes(this List<IndexViewModel> indexes)
        {
            return indexes.ConvertAll<global::Lantalix.AutoStore.IndexInfo>((i) =>
            {
                return new global::Lantalix.AutoStore.IndexInfo()
                {
                    Name = i.Name,
                    Data = i.Data,
                    isHidden = i.Hidden
                };
            });
        }

        public static byte[] ConvertToByteArray(this FileInfo fileInfo)
        {
            // A missing file does not throw: the UTF-8 bytes of the text "File not found" become
            // the document's content instead.
            if (!fileInfo.Exists)
                return System.Text.Encoding.UTF8.GetBytes("File not found");

            // Read only, so a read-only file or one another program holds open can still be read.
            using (FileStream stream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The whole file is read into memory at once.
                    return reader.ReadBytes((int)stream.Length);
                }
            }
        }
    }
}
