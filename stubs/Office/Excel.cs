// Stand-in for Excel's interop (Microsoft.Office.Interop.Excel): the application with its workbooks and the
// events the add-in joins, plus the host's side (Open, New, Type) that the example host calls.
using System.Collections.Generic;
using Microsoft.Office.Core;
using Stubs.Office;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        private int _newCount;

        public Workbooks Workbooks { get; } = new Workbooks();
        public Workbook ActiveWorkbook { get; private set; }
        public LanguageSettings LanguageSettings => null;

        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_NewWorkbookEventHandler NewWorkbook;

        /// <summary>Host side: opens a file, makes it active, raises WorkbookOpen then WorkbookActivate.</summary>
        public Workbook Open(string path)
        {
            var wb = Add(OfficeFile.Open(path));
            WorkbookOpen?.Invoke(wb);
            WorkbookActivate?.Invoke(wb);
            return wb;
        }

        /// <summary>Host side: a new unsaved workbook (Book1, Book2...), raises NewWorkbook then WorkbookActivate.</summary>
        public Workbook New()
        {
            var wb = Add(new OfficeFile("Book" + ++_newCount));
            NewWorkbook?.Invoke(wb);
            WorkbookActivate?.Invoke(wb);
            return wb;
        }

        /// <summary>Host side: appends text to the active workbook, which becomes unsaved.</summary>
        public void Type(string text) => ActiveWorkbook.File.Type(text);

        private Workbook Add(OfficeFile file)
        {
            var wb = new Workbook(file);
            Workbooks.Items.Add(wb);
            ActiveWorkbook = wb;
            return wb;
        }
    }

    public class Workbooks
    {
        internal List<Workbook> Items { get; } = new List<Workbook>();

        public int Count => Items.Count;
    }

    public class Workbook
    {
        internal Workbook(OfficeFile file) => File = file;

        internal OfficeFile File { get; }

        public string Name => File.Name;
        public string Path => File.Path;
        public object CustomDocumentProperties => File.CustomDocumentProperties;

        public void Save() => File.Save();

        public void SaveAs(string Filename, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange) => File.SaveAs(Filename);

        public void SaveCopyAs(string Filename) => File.SaveCopyAs(Filename);
    }
}
