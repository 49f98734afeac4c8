// Stand-in for Word's interop (Microsoft.Office.Interop.Word): the application with its documents and the
// events the add-in joins, plus the host's side (Open, New, Type) that the example host calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Core;
using Stubs.Office;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);

    public class Application
    {
        private int _newCount;

        public Documents Documents { get; } = new Documents();
        public Document ActiveDocument { get; private set; }
        public Window ActiveWindow => ActiveDocument?.Window;
        public LanguageSettings LanguageSettings => null;

        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;

        /// <summary>Host side: opens a file, makes it active, raises DocumentOpen then DocumentChange.</summary>
        public Document Open(string path)
        {
            var doc = Add(OfficeFile.Open(path));
            DocumentOpen?.Invoke(doc);
            DocumentChange?.Invoke();
            return doc;
        }

        /// <summary>Host side: a new unsaved document (Document1, Document2...), raises NewDocument then DocumentChange.</summary>
        public Document New()
        {
            var doc = Add(new OfficeFile("Document" + ++_newCount));
            NewDocument?.Invoke(doc);
            DocumentChange?.Invoke();
            return doc;
        }

        /// <summary>Host side: appends text to the active document, which becomes unsaved.</summary>
        public void Type(string text) => ActiveDocument.File.Type(text);

        private Document Add(OfficeFile file)
        {
            var doc = new Document(file);
            Documents.Items.Add(doc);
            ActiveDocument = doc;
            return doc;
        }
    }

    public class Documents
    {
        internal List<Document> Items { get; } = new List<Document>();

        public int Count => Items.Count;
    }

    public class Window
    {
        internal Window(Document document) => Document = document;

        public Document Document { get; }
    }

    public class Document : IPersistFile
    {
        internal Document(OfficeFile file)
        {
            File = file;
            Window = new Window(this);
        }

        internal OfficeFile File { get; }
        internal Window Window { get; }

        public string Name => File.Name;
        public string Path => File.Path;
        public bool Saved => File.Saved;
        public object CustomDocumentProperties => File.CustomDocumentProperties;

        public void Save() => File.Save();

        /// <summary>Writes a copy to pszFileName; the add-in asks for copies only (fRemember false).</summary>
        void IPersistFile.Save(string pszFileName, bool fRemember) => File.SaveCopyAs(pszFileName);

        void IPersistFile.GetClassID(out Guid pClassID) => throw new NotImplementedException();
        int IPersistFile.IsDirty() => throw new NotImplementedException();
        void IPersistFile.Load(string pszFileName, int dwMode) => throw new NotImplementedException();
        void IPersistFile.SaveCompleted(string pszFileName) => throw new NotImplementedException();
        void IPersistFile.GetCurFile(out string ppszFileName) => throw new NotImplementedException();
    }
}
