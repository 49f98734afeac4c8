/*
 * Base class for Office archivers. Save has the subclass save the document, optionally shows the
 * archive dialog, writes a copy to the temp folder and hands it to
 * AutomationProcessor.SaveAutostore, then marks the document archived. Archive state is kept in
 * memory per document unique id. Subclasses set CurrentUniqueId from application events, and each
 * id change or state change raises SetButtonVisibility with the subclass's icon state. Dispose
 * releases the COM application object.
 */
using Lantalix.OfficeConnector.Settings;
using AlroDor.Extensions;
using Outlook.Dialogs;
using Outlook.Dialogs.Models;
using Outlook.Lantalix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace AlroDor.Lantalix;

internal abstract class DocumentArchiver<TApplication> : IDocumentArchiver, IDisposable
{
    bool _disposed;

    protected abstract bool SaveDocument(out string? filename);
    protected abstract void SaveCopyTo(FileInfo file);
    /// <summary>
    /// Name of the custom document property that holds each document's unique id.
    /// </summary>
    protected string UniqueKeyCustomProperty => "UniqueKeyCustomProperty";

    /// <summary>
    /// Archive flag per unique id, kept only in memory. An id without an entry counts as not
    /// archived.
    /// </summary>
    private readonly Dictionary<string, bool> _isarchived = new Dictionary<string, bool>();
    private readonly Settings _settings;
    private string? _currentUniqueId;

    protected DocumentArchiver(TApplication application, Settings settings)
    {
        _settings = settings;
        Application = application;
    }

    protected TApplication Application { get; }

    public void Save()
    {
        // The whole sequence runs inside Retry.Do. Any exception from saving, the dialog or the
        // upload offers a retry of everything, including the save.
        Retry.Do(() =>
        {
            // A false return from the subclass, for example a cancelled save dialog, ends quietly;
            // a true return always comes with a filename.
            if (!SaveDocument(out var filename)) return;
            if (!ArchiveDocument(filename!)) return;
            SetIsArchived(true);
            DialogManager.ShowArchiveCompleteDialog();
        });
    }

    protected bool IsArchived() => _isarchived.ContainsKey(CurrentUniqueId) && _isarchived[CurrentUniqueId];

    protected void SetIsArchived(bool isarchived)
    {
        if (CurrentUniqueId == null) return;
        // Returns early when the state is unchanged, so the icon event fires only on a real
        // change.
        if (_isarchived.ContainsKey(CurrentUniqueId) && _isarchived[CurrentUniqueId] == isarchived) return;
        _isarchived[CurrentUniqueId] = isarchived;
        FireUpdateStateIconEvent();
    }

    protected abstract IconState GetIconState();

    public event EventHandler<IconState>? SetButtonVisibility;

    protected void FireUpdateStateIconEvent()
    {
        var iconState = GetIconState();
        SetButtonVisibility?.Invoke(this, iconState);
    }

    public void SetIconState(bool isArchived)
    {
        SetIsArchived(isArchived);
    }

    /// <summary>
    /// Returns false when the user cancels the archive dialog. When the dialog is turned off in
    /// settings, a new ArchiveModel is used and archiving goes ahead.
    /// </summary>
    private bool ArchiveDocument(string sourcefilename)
    {
        var isokToarchive = false;
        ArchiveModel archiveModel;
               
        if (_settings.ShowArchiveWindow)
        {
            (archiveModel, isokToarchive) = DialogManager.ShowArchiveDialog(_settings);
        }
        else
        {
            (archiveModel, isokToarchive) = (new ArchiveModel(), true);
        }

        if (!isokToarchive) return false;

        //create document copy 
        var temppath = Path.GetTempPath();
        // The copy keeps the document's own file name. For example, Report.xlsx becomes
        // Report.xlsx inside the system temp folder.
        var tempfile = new FileInfo(Path.Combine(temppath, sourcefilename));
        try
        {
            SaveCopyTo(tempfile);
            // The option is set to Document whatever the dialog returned.
            archiveModel.ArchiveOption = ArchiveOption.Document;

            return AutomationProcessor.Instance.SaveAutostore(
                tempfile,
                archiveModel,
                _settings);
        }
        finally // always delete temp file
        {
            // This runs even when the copy or the upload throws, so the temp file is gone before
            // Retry shows its dialog.
            if (tempfile.Exists)
            {
                tempfile.Delete();
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The _disposed flag ensures the COM application is released at most once. The finalizer also
    /// comes here, with disposing false, and still releases Application.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed) return;
        if (Application != null)
        {
            try
            {
                _ = Marshal.ReleaseComObject(Application);
            }
            catch
            {
                // Ignore errors related to releasing the COM object
            }
        }
        _disposed = true;
    }

    ~DocumentArchiver()
    {
        Dispose(false);
    }

    /// <summary>
    /// The setter raises the icon event even when the value is unchanged, so each activation
    /// refreshes the button.
    /// </summary>
    protected string CurrentUniqueId
    {
        get => _currentUniqueId;
        set
        {
            _currentUniqueId = value;
            FireUpdateStateIconEvent();
        }
    }
}
