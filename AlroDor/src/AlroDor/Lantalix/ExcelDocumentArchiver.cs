/*
 * Connects the archiver to Excel. Each opened or new workbook gets a unique id stored as a custom
 * property, so the id persists in the file. Workbook activation points CurrentUniqueId at the
 * active workbook's id. The class also supplies Excel's save and copy steps and the icon state.
 */
using AlroDor.Extensions;
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Lantalix.OfficeConnector.Settings;
using Settings = Lantalix.OfficeConnector.Settings.Settings;
using Excel = Microsoft.Office.Interop.Excel;
using AlroDor.Lantalix;

namespace AlroDor.Lantalix
{
    internal class ExcelDocumentArchiver : DocumentArchiver<Excel.Application>
    {
        public ExcelDocumentArchiver(Excel.Application application) : base(application, Settings.Excel)
        {
            // Opened and new workbooks both get an id; activation only reads one.
            application.WorkbookOpen += SetUniqueIdOnDocument;
            application.NewWorkbook += SetUniqueIdOnDocument;
            application.WorkbookActivate += Application_WorkbookActivate;
        }

        private void SetUniqueIdOnDocument(Workbook Wb)
        {
            // A missing property yields null, the default for string, and triggers creation of a
            // new id.
            var uniquekey = Wb.GetCustomProperty<string>(UniqueKeyCustomProperty);
            if (string.IsNullOrEmpty(uniquekey))
            {
                // Format "N" gives 32 hex digits without dashes.
                uniquekey = Guid.NewGuid().ToString("N");
                Wb.SetCustomProperty(UniqueKeyCustomProperty, uniquekey);
            }
            CurrentUniqueId = uniquekey;
        }

        private void Application_WorkbookActivate(Workbook Wb)
        {
            //for some reason sometimes it fires document change when there are no documents. !??!?!
            if (Application.Workbooks.Count <= 0) return;
            // A workbook without the property leaves CurrentUniqueId on the previous id rather
            // than creating one.
            var uniquekey = Wb.GetCustomProperty<string>(UniqueKeyCustomProperty);
            if (!string.IsNullOrEmpty(uniquekey))
            {
                CurrentUniqueId = uniquekey;
            }
        }

        protected override IconState GetIconState()
        {
            // The button is disabled when no workbook is active or when the current id is marked
            // archived.
            if (Application.ActiveWorkbook == null || IsArchived())
                return IconState.InActive;
            else
                return IconState.Active;
        }

        protected override void SaveCopyTo(FileInfo file)
        {
            Application.ActiveWorkbook.SaveCopyAs(file.FullName);
        }

        protected override bool SaveDocument(out string? filename)
        {
            // A workbook never saved has an empty Path, so the user picks a file. A cancelled
            // dialog or an empty name aborts archiving.
            if (string.IsNullOrEmpty(Application.ActiveWorkbook.Path))
            {
                var dlg = new SaveFileDialog
                {
                    Filter = "Excel files (*.xlsx)|*.xlsx"
                };
                if (dlg.ShowDialog() == DialogResult.OK && dlg.FileName != string.Empty)
                {
                    Application.ActiveWorkbook.SaveAs(dlg.FileName, AccessMode: XlSaveAsAccessMode.xlNoChange);
                }
                else
                {
                    filename = null;
                    return false;
                }
            }
            else
            {
                try
                {
                    // A COMException from Save is caught here, so it ends archiving without the
                    // retry prompt.
                    Application.ActiveWorkbook.Save();
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    filename = null;
                    return false;
                }
            }

            // Name is the file name without its folder, which ArchiveDocument places in the temp
            // folder.
            filename = Application.ActiveWorkbook.Name;
            return true;
        }
    }
}
