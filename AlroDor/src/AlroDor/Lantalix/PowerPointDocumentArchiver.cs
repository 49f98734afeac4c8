/*
 * Connects the archiver to PowerPoint. Opened and new presentations get a unique id stored as a
 * custom property. Window activation switches CurrentUniqueId to the activated presentation's id,
 * if it has one. The class supplies PowerPoint's save and copy steps and the icon state.
 */
using Lantalix.OfficeConnector.Settings;
using AlroDor.Extensions;
using AlroDor.Lantalix;
using System;
using System.IO;
using System.Runtime.InteropServices;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace AlroDor.Lantalix;

internal class PowerPointDocumentArchiver : DocumentArchiver<PowerPoint.Application>
{
    public PowerPointDocumentArchiver(PowerPoint.Application application) : base(application, Settings.Powerpoint)
    {
        application.PresentationOpen += SetUniqueIdOnDocument;
        application.NewPresentation += SetUniqueIdOnDocument;
        // WindowActivate passes the presentation itself, so the id is read from that argument
        // rather than from ActivePresentation.
        application.WindowActivate += Application_WindowActivate;
    }

    private void SetUniqueIdOnDocument(PowerPoint.Presentation Pres)
    {
        // A missing property yields null, which triggers a new 32-digit id written back to the
        // presentation.
        var uniquekey = Pres.GetCustomProperty<string>(UniqueKeyCustomProperty);
        if (string.IsNullOrEmpty(uniquekey))
        {
            uniquekey = Guid.NewGuid().ToString("N");
            Pres.SetCustomProperty(UniqueKeyCustomProperty, uniquekey);
        }
        CurrentUniqueId = uniquekey;
    }

    private void Application_WindowActivate(PowerPoint.Presentation Pres, PowerPoint.DocumentWindow Wn)
    {
        //for some reason sometimes it fires document change when there are no documents. !??!?!
        if (Application.Presentations.Count <= 0) return;
        // A presentation without the property leaves the previous id current.
        var uniquekey = Pres.GetCustomProperty<string>(UniqueKeyCustomProperty);
        if (!string.IsNullOrEmpty(uniquekey))
        {
            CurrentUniqueId = uniquekey;
        }
    }

    protected override IconState GetIconState()
    {
        // The button is disabled when no presentation is active or the current id is archived.
        if (Application.ActivePresentation == null || IsArchived())
            return IconState.InActive;
        else
            return IconState.Active;
    }

    protected override void SaveCopyTo(FileInfo file)
    {
        Application.ActivePresentation.SaveCopyAs(file.FullName);
    }

    protected override bool SaveDocument(out string? filename)
    {
        // A presentation already marked saved is not saved again, even one that has never had a
        // path; its Name is still returned.
        if (Application.ActivePresentation.Saved != Microsoft.Office.Core.MsoTriState.msoTrue)
        {
            // With no path yet, the user picks a file. Cancelling or choosing an empty name aborts
            // archiving.
            if (string.IsNullOrEmpty(Application.ActivePresentation.Path))
            {
                var dlg = new System.Windows.Forms.SaveFileDialog
                {
                    Filter = "Powerpoint files (*.pptx)|*.pptx"
                };
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != string.Empty)
                {
                    Application.ActivePresentation.SaveAs(dlg.FileName);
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
                    // A COMException from Save is caught here, ending archiving without the retry
                    // prompt.
                    Application.ActivePresentation.Save();
                }
                catch (COMException)
                {
                    filename = null;
                    return false;
                }
            }
        }

        filename = Application.ActivePresentation.Name;
        return true;
    }
}
