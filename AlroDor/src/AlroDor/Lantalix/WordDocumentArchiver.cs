/*
 * Connects the archiver to Word. Opened and new documents get a unique id stored as a custom
 * property. DocumentChange switches CurrentUniqueId to the active window's document. Word's copy
 * step writes through IPersistFile, and the icon lookup treats any exception as inactive.
 */
using Lantalix.OfficeConnector.Settings;
using AlroDor.Extensions;
using AlroDor.Lantalix;
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace AlroDor.Lantalix
{
    internal class WordDocumentArchiver : DocumentArchiver<Word.Application>
    {
        public WordDocumentArchiver(Word.Application application) : base(application, Settings.Word)
        {
            application.DocumentOpen += SetUniqueIdOnDocument;
            application.NewDocument += SetUniqueIdOnDocument;
            application.DocumentChange += Application_DocumentChange;
        }

        private void SetUniqueIdOnDocument(Word.Document Doc)
        {
            try
            {
                // A missing property yields null, which triggers a new 32-digit id written back to
                // the document.
                var uniquekey = Doc.GetCustomProperty<string>(UniqueKeyCustomProperty);
                if (string.IsNullOrEmpty(uniquekey))
                {
                    uniquekey = Guid.NewGuid().ToString("N");
                    Doc.SetCustomProperty(UniqueKeyCustomProperty, uniquekey);
                }
                CurrentUniqueId = uniquekey;
            }
            catch (Exception)
            {
                // If reading or writing the property fails, a fresh id still becomes current so
                // tracking moves on. That id is not stored in the document, so the next open gets
                // another id, and the exception is rethrown to the event's caller.
                CurrentUniqueId = Guid.NewGuid().ToString("N");
                throw;
            }
        }

        private void Application_DocumentChange()
        {
            //for some reason sometimes it fires document change when there are no documents. !??!?!
            if (Application.Documents.Count <= 0) return;
            // DocumentChange carries no document argument, so the id is read from the active
            // window's document.
            var uniquekey = Application.ActiveWindow.Document.GetCustomProperty<string>(UniqueKeyCustomProperty);
            if (!string.IsNullOrEmpty(uniquekey))
            {
                CurrentUniqueId = uniquekey;
            }
        }

        protected override IconState GetIconState()
        {
            try
            {
                // The button is disabled with no active document or when the current id is
                // archived.
                return Application.ActiveDocument == null || IsArchived()
                    ? IconState.InActive
                    : IconState.Active;
            }
            catch //CAN GIVE EXCEPTION IF WORD CLOSES
            {
                return IconState.InActive;
            }
        }

        /// <summary>
        /// IPersistFile.Save with fRemember false writes a copy to that path without making it the
        /// document's file location.
        /// </summary>
        protected override void SaveCopyTo(FileInfo file)
        {
            ((IPersistFile)Application.ActiveDocument).Save(file.FullName, false);
        }

        protected override bool SaveDocument(out string? filename)
        {
            // The document is saved when it has unsaved changes or has never had a path; otherwise
            // only its Name is returned.
            if (!Application.ActiveDocument.Saved || string.IsNullOrEmpty(Application.ActiveDocument.Path))
            {
                try
                {
                    // Any COMException from Save ends archiving without the retry prompt.
                    Application.ActiveDocument.Save();
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    filename = null;
                    return false;
                }
            }
            filename = Application.ActiveDocument.Name;
            return true;
        }
    }
}
