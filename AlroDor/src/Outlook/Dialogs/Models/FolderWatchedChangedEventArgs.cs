/*
 * Event data naming a folder entry id and whether it is now watched.
 */
using System;

namespace Outlook.Dialogs.Models
{
    internal class FolderWatchedChangedEventArgs : EventArgs
    {
        public bool Enabled { get; set; }
        public string EntryId { get; set; }
    }
}
