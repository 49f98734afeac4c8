using Microsoft.Office.Interop.Outlook;
using Outlook.Dialogs.Models;

namespace Outlook.Monitor
{
	internal partial class FolderMonitor
	{
		/// <summary>
		/// Hooks ItemAdd on the folder and, with IncludeSubdirectories, on each subfolder that has no
		/// FolderConfig entry of its own, as ProcessFolder walks them. Each Items is kept in
		/// _folderItems so it stays referenced while its event is hooked.
		/// </summary>
		private void AddEvents(MAPIFolder folder)
		{
			Items items = folder.Items;
			items.ItemAdd += ArchiveItem;
			_folderItems[folder.EntryID] = items;
			if (!_foldermodel.IncludeSubdirectories)
			{
				return;
			}
			foreach (MAPIFolder subfolder in folder.Folders)
			{
				if (!FolderConfig.Instance.ContainsKey(subfolder.EntryID))
				{
					AddEvents(subfolder);
				}
			}
		}

		private void RemoveEvents()
		{
			foreach (Items items in _folderItems.Values)
			{
				items.ItemAdd -= ArchiveItem;
			}
			_folderItems.Clear();
		}
	}
}
