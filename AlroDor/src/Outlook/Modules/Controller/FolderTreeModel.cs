using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using Outlook.Dialogs.Models;
using Serilog;
using AlroDor;

namespace Outlook.Modules.Controller
{
    /// <summary>
    /// One mail folder in the folder settings tree. It keeps only values read from the folder,
    /// no COM object; the folder is looked up again by EntryId when its children are reloaded.
    /// </summary>
    public class FolderTreeModel : BaseNotifyModel
    {
        private bool _isExpanded;
        private bool _isSelected;

        private FolderTreeModel(string entryId, string fullFolderPath, FolderTreeModel? parent)
        {
            EntryId = entryId;
            FullFolderPath = fullFolderPath;
            Parent = parent;
        }

        public event EventHandler? ChildrenLoaded;

        public ObservableCollection<FolderTreeModel> Children { get; } = new();

        public string EntryId { get; }

        public string FullFolderPath { get; }

        public FolderTreeModel? Parent { get; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (value == _isExpanded)
                    return;
                _isExpanded = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value == _isSelected)
                    return;
                _isSelected = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Read from and written to FolderConfig; a change toggles the folder there, which saves the
        /// configuration and raises its FolderWatcherChanged.
        /// </summary>
        public bool IsWatched
        {
            get => FolderConfig.Instance.IsWatched(EntryId);
            set
            {
                if (value == IsWatched)
                    return;
                FolderConfig.Instance.ToggleEnable(EntryId);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Builds the item of the folder and, recursively, of all its subfolders. The caller keeps
        /// and releases the folder it passes in; no item holds on to a folder.
        /// </summary>
        public static FolderTreeModel From(Microsoft.Office.Interop.Outlook.MAPIFolder folder)
        {
            return From(folder, null);
        }

        private static FolderTreeModel From(Microsoft.Office.Interop.Outlook.MAPIFolder folder, FolderTreeModel? parent)
        {
            var item = new FolderTreeModel(folder.EntryID, folder.FullFolderPath, parent);
            foreach (var child in SubfolderItems(folder, item))
            {
                item.Children.Add(child);
            }
            return item;
        }

        private static List<FolderTreeModel> SubfolderItems(Microsoft.Office.Interop.Outlook.MAPIFolder folder, FolderTreeModel parent)
        {
            var items = new List<FolderTreeModel>();
            var folders = folder.Folders;
            for (var i = 1; i <= folders.Count; i++)
            {
                items.Add(From(folders[i], parent));
            }
            return items;
        }

        /// <summary>
        /// Rebuilds the subfolder items on a pool thread and swaps them in on the dispatcher.
        /// ChildrenLoaded is raised when done, also after an error, from the pool thread.
        /// </summary>
        public void LoadChildren(Dispatcher dispatcher)
        {
            _ = ThreadPool.QueueUserWorkItem(_ =>
            {
                Microsoft.Office.Interop.Outlook.MAPIFolder? folder = null;
                try
                {
                    folder = AddinModule.CurrentInstance.OutlookApp.Application.Session.GetFolderFromID(EntryId);
                    var children = SubfolderItems(folder, this);
                    dispatcher.Invoke(() =>
                    {
                        Children.Clear();
                        foreach (var child in children)
                        {
                            Children.Add(child);
                        }
                    });
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex, "Error loading subfolders of '{folder}'", FullFolderPath);
                }
                finally
                {
                    if (folder != null)
                    {
                        _ = Marshal.ReleaseComObject(folder);
                    }
                    ChildrenLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }
    }
}
