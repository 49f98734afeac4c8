using Microsoft.Office.Interop.Outlook;
using Outlook.Dialogs.Models;

namespace Outlook.Monitor
{
	internal partial class FolderMonitor
	{
		/// <summary>
		/// Hooks ItemAdd on the folder and, with IncludeSubdirectories, on each subfolder that has no
		/// FolderConfig entry of its own, as ProcessFolder walks them. Each Items is kept in
		/// _itemfolders so it stays referenced while its event is hooked.
		/// </summary>
		private void AddEvents(MAPIFolder folder)
		{
			Items items = folder.Items;
			items.ItemAdd += ArchiveItem;
			_itemfolders[folder.EntryID] = items;
			if (!_foldermodel.IncludeSubdirectories)
			{
				return;
			}
			foreach (MAPIFolder folder2 in folder.Folders)
			{
				if (!FolderConfig.Instance.ContainsKey(folder2.EntryID))
				{
					AddEvents(folder2);
				}
			}
		}

		private void RemoveEvents()
		{
			foreach (Items items in _itemfolders.Values)
			{
				items.ItemAdd -= ArchiveItem;
			}
			_itemfolders.Clear();
		}
	}
}
