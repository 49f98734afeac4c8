/*
 * Static helpers that build each dialog, show it modally and hand back plain results.
 */
using Outlook.Dialogs.Models;
using AlroDor.Dialogs;
using System;

namespace Outlook.Dialogs
{
    internal static class DialogManager
    {
        internal static Tuple<ArchiveModel, bool> ShowArchiveDialog(global::Lantalix.OfficeConnector.Settings.Settings settings)
        {
            var archiveWindow = new ArchiveWindow(settings);
            // The tuple gets the window's model instance, which the dialog fills while it is open.
            // The flag is true only when Apply set DialogResult; closing any other way yields
            // false.
            return new Tuple<ArchiveModel, bool>(archiveWindow.ArchiveModel, archiveWindow.ShowDialog() == true);
        }

        internal static void ShowArchiveCompleteDialog()
        {
            var dialog = new ArchiveCompleteDialog();
            dialog.ShowDialog();
        }

        internal static void ShowFolderSettings(string? selectedEntryId = null)
        {
            var dialog = new FolderSettings(selectedEntryId);
            dialog.ShowDialog();
        }

        internal static bool ShowRetryAfterError(Exception exception, string? message = null)
        {
            var dialog = new ErrorWindow(exception, message);
            // A null result, from closing without a choice, becomes false, meaning no retry.
            return dialog.ShowDialog().GetValueOrDefault();
        }
    }
}
