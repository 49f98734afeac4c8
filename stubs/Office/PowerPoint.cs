// Stand-in for PowerPoint's interop (Microsoft.Office.Interop.PowerPoint): the application with its
// presentations and the events the add-in joins, plus the host's side (Open, New, Type) that the example
// host calls.
using System.Collections.Generic;
using Microsoft.Office.Core;
using Stubs.Office;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_WindowActivateEventHandler(Presentation Pres, DocumentWindow Wn);
    public delegate void EApplication_PresentationOpenEventHandler(Presentation Pres);
    public delegate void EApplication_NewPresentationEventHandler(Presentation Pres);

    public class Application
    {
        private int _newCount;

        public Presentations Presentations { get; } = new Presentations();
        public Presentation ActivePresentation { get; private set; }
        public LanguageSettings LanguageSettings => null;

        public event EApplication_WindowActivateEventHandler WindowActivate;
        public event EApplication_PresentationOpenEventHandler PresentationOpen;
        public event EApplication_NewPresentationEventHandler NewPresentation;

        /// <summary>Host side: opens a file, makes it active, raises PresentationOpen then WindowActivate.</summary>
        public Presentation Open(string path)
        {
            var pres = Add(OfficeFile.Open(path));
            PresentationOpen?.Invoke(pres);
            WindowActivate?.Invoke(pres, pres.Window);
            return pres;
        }

        /// <summary>Host side: a new unsaved presentation (Presentation1...), raises NewPresentation then WindowActivate.</summary>
        public Presentation New()
        {
            var pres = Add(new OfficeFile("Presentation" + ++_newCount));
            NewPresentation?.Invoke(pres);
            WindowActivate?.Invoke(pres, pres.Window);
            return pres;
        }

        /// <summary>Host side: appends text to the active presentation, which becomes unsaved.</summary>
        public void Type(string text) => ActivePresentation.File.Type(text);

        private Presentation Add(OfficeFile file)
        {
            var pres = new Presentation(file);
            Presentations.Items.Add(pres);
            ActivePresentation = pres;
            return pres;
        }
    }

    public class Presentations
    {
        internal List<Presentation> Items { get; } = new List<Presentation>();

        public int Count => Items.Count;
    }

    public class DocumentWindow
    {
        internal DocumentWindow(Presentation presentation) => Presentation = presentation;

        public Presentation Presentation { get; }
    }

    public class Presentation
    {
        internal Presentation(OfficeFile file)
        {
            File = file;
            Window = new DocumentWindow(this);
        }

        internal OfficeFile File { get; }
        internal DocumentWindow Window { get; }

        public string Name => File.Name;
        public string Path => File.Path;
        public MsoTriState Saved => File.Saved ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public object CustomDocumentProperties => File.CustomDocumentProperties;

        public void Save() => File.Save();

        public void SaveAs(string FileName) => File.SaveAs(FileName);

        public void SaveCopyAs(string FileName) => File.SaveCopyAs(FileName);
    }
}
