/*
 * Runs a folder settings window that, once loaded, builds a tree of each Outlook store's root
 * folder on a pool thread and then preselects the folder whose EntryId was passed to the
 * constructor. Selecting a tree node shows that folder's model from FolderConfig as the
 * DataContext. Apply saves FolderConfig, and Cancel clears and reloads it. IsLoadingFolders is
 * true while stores are read or a node's children load. Picking another archive template rebuilds
 * the index list from that template and keeps values already entered for index names it shares.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Outlook.Dialogs.Models;
using Outlook.Modules.Controller;
using Outlook.Lantalix;
using Outlook.Lantalix.Models;
using Serilog;
using AlroDor;
using AlroDor.Dialogs.Extensions;
using AlroDor.Extensions;
using MessageBox = System.Windows.MessageBox;

namespace Outlook.Dialogs
{
    public partial class FolderSettings
    {
        /// <summary>
        /// Dependency properties belong to the UI thread, so code on pool threads sets this flag
        /// through Dispatcher.Invoke.
        /// </summary>
        public static readonly DependencyProperty IsLoadingFoldersProperty =
            DependencyProperty.Register(nameof(IsLoadingFolders), typeof(bool), typeof(FolderSettings),
                new PropertyMetadata(false));

        /// <summary>
        /// Because it is static, every instance of the window shares this one lock, which the
        /// constructor registers for Folders.
        /// </summary>
        private static readonly object _lock = new();
        private readonly string _selectedEntryId;

        public bool IsLoadingFolders
        {
            get => (bool)GetValue(IsLoadingFoldersProperty);
            set => SetValue(IsLoadingFoldersProperty, value);
        }

        public ObservableCollection<FolderTreeModel> Folders { get; } = new();

        public FolderSettings(string? selectedEntryId = null)
        {
            InitializeComponent();
            _selectedEntryId = selectedEntryId;
            // Registers the lock with WPF, so collection views bound to Folders synchronize their
            // access through it.
            BindingOperations.EnableCollectionSynchronization(Folders, _lock);
        }

        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            FolderConfig.Instance.Save(true);
            Log.Logger.Debug("Saving folder configuration");
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing and then reloading drops any edits made in this window that were not saved.
            FolderConfig.Instance.Clear();
            FolderConfig.Instance.LoadData();
            Close();
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Log.Logger.Debug("Refresh state button clicked");
            // The refresh only writes a request file, so it runs on the UI thread and returns at once.
            AutomationProcessor.Instance.RefreshLantalixInformation();
        }

        private void CbMonitorEnabled_Checked(object sender, RoutedEventArgs e)
        {
            // Nothing is written when no tree node is selected, so the flag only ever goes to the
            // selected folder's tree model.
            if (!(sender is CheckBox box) || !(foldertree.SelectedItem is FolderTreeModel model))
            {
                return;
            }

            model.IsWatched = box?.IsChecked ?? false;
        }

        private void CreateTree()
        {
            // Runs on main thread
            try
            {
                _ = Dispatcher.Invoke(() => IsLoadingFolders = true);
                var sw = Stopwatch.StartNew();
                Log.Verbose("Start Loading stores");
                // Stores are read on a pool thread so the window stays responsive. A ConcurrentBag
                // collects the roots because Parallel.ForEach adds to it from several threads,
                // which also leaves the order of stores in the tree unspecified.
                _ = ThreadPool.QueueUserWorkItem(_ =>
                {
                    var concurrentFolders = new ConcurrentBag<FolderTreeModel>();
                    try
                    {
                        _ = Parallel.ForEach(AddinModule.CurrentInstance.OutlookApp.Application.Session.Stores
                            .Cast<Microsoft.Office.Interop.Outlook.Store>().ToList(), store =>
                          {
                              Microsoft.Office.Interop.Outlook.MAPIFolder? rootFolder = null;
                              try
                              {
                                  rootFolder = store.GetRootFolder();
                                  var rootTreeItem = FolderTreeModel.From(rootFolder);
                                  Log.Logger.Verbose("Created tree item for store '{header}'", rootTreeItem.FullFolderPath);
                                  concurrentFolders.Add(rootTreeItem);
                              }
                              catch (Exception ex)
                              {
                                  // A store that fails is logged and left out, and the other
                                  // stores still load.
                                  Log.Logger.Error(ex, "Error loading tree item for folder");
                              }
                              finally
                              {
                                  // The COM wrappers of the root folder and the store are released
                                  // even when reading failed, and rootFolder is still null if
                                  // GetRootFolder threw.
                                  if (rootFolder != null)
                                  {
                                      _ = Marshal.ReleaseComObject(rootFolder);
                                  }
                                  _ = Marshal.ReleaseComObject(store);
                              }
                          });
                        // Folders is bound to the tree, so the roots are added and the
                        // preselection runs on the UI thread, only after the parallel loop has
                        // handled every store.
                        Dispatcher.Invoke(() =>
                        {
                            foreach (var item in concurrentFolders)
                            {
                                Folders.Add(item);
                            }
                            GoToSelectedItem();
                        });
                        Log.Logger.Verbose("Loading {count} stores took {Elapsed}", concurrentFolders.Count, sw.Elapsed);
                    }
                    catch (Exception e)
                    {
                        Log.Logger.Error(e, "Error creating folder tree");
                    }
                    finally
                    {
                        _ = Dispatcher.Invoke(() => IsLoadingFolders = false);
                    }
                });
            }
            catch (Exception ex)
            {
                // Only reached if queuing the work item fails, since errors inside the work item
                // go to its own catch.
                Log.Logger.Error(ex, "Error creating folder tree");
                _ = Dispatcher.Invoke(() => IsLoadingFolders = false);
            }
        }

        private void MoveTo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            PopupTreeView.Width = txtMoveTo.ActualWidth;
            PopupTreeView.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            PopupTreeView.IsOpen = !PopupTreeView.IsOpen;
        }

        private void PopupTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!(e.NewValue is FolderTreeModel selected))
                {
                    return;
                }

                txtMoveTo.Text = selected.FullFolderPath;
                Log.Logger.Verbose("folder '{folder}' selected to move mails to", selected.FullFolderPath);
                PopupTreeView.IsOpen = false;
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "error selecting folder to move mails to");
            }
        }

        private void Foldertree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!(e.NewValue is FolderTreeModel selected))
                {
                    return;
                }

                // A node without a configuration model leaves the DataContext on the model of the
                // folder shown before.
                var model = FolderConfig.Instance.GetModel(selected.EntryId);
                if (model == null)
                {
                    return;
                }
                Log.Logger.Verbose("folder '{folder}' selected", selected.FullFolderPath);
                // Setting null first makes the bindings re-evaluate even when GetModel returns the
                // instance that is already the DataContext.
                DataContext = null;
                DataContext = model;
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "error selecting folder");
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // CreateTree returns before the pool thread has filled Folders; the folder to preselect
            // is searched once they are added.
            CreateTree();
        }

        /// <summary>
        /// Goes to the selected item when dialog is opened.
        /// </summary>
        private void GoToSelectedItem()
        {
            if (_selectedEntryId == null)
            {
                return;
            }
            // Flatten walks the loaded tree through Children. If no id was given or no folder
            // matches, the tree is left as it is.
            var selectedFolder = Folders.Flatten(f => f.Children).FirstOrDefault(f => f.EntryId == _selectedEntryId);
            if (selectedFolder == null)
            {
                return;
            }
            // The stack runs from the selected folder up to its store root, so enumerating it
            // yields the root first. Example: with root A, child B and grandchild C selected, it
            // pushes C, B, A and enumerates A at 0, B at 1, C at 2. With Count 3, only C is
            // selected, and A and B are expanded.
            var stack = new Stack<FolderTreeModel>();
            stack.Push(selectedFolder);
            while (selectedFolder.Parent != null)
            {
                stack.Push(selectedFolder.Parent);
                selectedFolder = selectedFolder.Parent;
            }
            foreach (var (value, index) in stack.Select((value, index) => (value, index)))
            {
                value.IsSelected = index == stack.Count - 1;
                value.IsExpanded = index < stack.Count - 1;
            }
        }

        private void btnclearConfig_Click(object sender, RoutedEventArgs e)
        {
            if (foldertree.SelectedItem is not FolderTreeModel selected)
            {
                return;
            }
            // Remove is only called for a folder that has a stored entry. DataContext is reloaded
            // from GetModel in both cases, so the pane shows what FolderConfig returns now, which
            // can be null.
            if (FolderConfig.Instance.ContainsKey(selected.EntryId))
            {
                _ = FolderConfig.Instance.Remove(selected.EntryId);
            }

            DataContext = FolderConfig.Instance.GetModel(selected.EntryId);
        }

        private void archivecontrol_TemplateChanged(object sender, EventArgs e)
        {
            if (DataContext is not FolderModel folderModel)
            {
                return;
            }
            // Saves the values entered so far, keyed by index name, so indexes the new template
            // also has get them back.
            var currentValues = folderModel.ArchiveModel.Indexes.ToDictionary(d => d.Name, d => d.Data);
            folderModel.ArchiveModel.Indexes.Clear();
            // With no template selected, or with an id that matches no recognition template, the
            // index list stays empty.
            if (folderModel.ArchiveModel.SelectedTemplate == Guid.Empty)
            {
                return;
            }

            var recTemplate = folderModel.ArchiveModel.BaseInformation.RecognitionTemplates.FirstOrDefault(t => t.Id == folderModel.ArchiveModel.SelectedTemplate);
            if (recTemplate == null)
            {
                return;
            }

            // Security, workflow and document protection take the template's defaults only while
            // still unset, so choices already made survive a change of template.
            if (folderModel.ArchiveModel.SelectedSecurityTemplate == Guid.Empty)
            {
                folderModel.ArchiveModel.SelectedSecurityTemplate = recTemplate.DefaultSecurityId;
            }

            if (folderModel.ArchiveModel.SelectedWorkflowTemplate == Guid.Empty)
            {
                folderModel.ArchiveModel.SelectedWorkflowTemplate = recTemplate.DefaultWorkflowId;
            }

            if (folderModel.ArchiveModel.SelectedDocumentProtection == Guid.Empty)
            {
                folderModel.ArchiveModel.SelectedDocumentProtection = recTemplate.DefaultDocumentProtectionId;
            }

            // Builds one view model for each template index, copying its flags and possible
            // values. Data is an empty string for names that had no saved value.
            foreach (IndexModel? item in recTemplate.Indexes)
            {
                var index = new IndexViewModel
                {
                    Name = item.Name,
                    ExpectedFormat = item.ExpectedFormat,
                    Informative = item.Informative,
                    Hidden = item.Hidden,
                    IsMultiIndex = item.IsMultiIndex,
                    Mandatory = item.Mandatory,
                    ReadOnly = item.ReadOnly,
                    Fetching = item.MailIndexes,
                    Data = currentValues.TryGetValue(item.Name, out var v) ? v : string.Empty
                };
                item.PossibleIndexValues.ForEach(index.PossibleValues.Add);
                folderModel.ArchiveModel.Indexes.Add(index);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SavePlacement();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // OnSourceInitialized runs once the window handle exists and before the window is
            // first shown, so placement is applied before it appears.
            this.ApplyPlacement();
        }

        private void PopupTreeView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Closes the popup whenever its tree stops being visible, so IsOpen doesn't stay true
            // while it can't be seen.
            if (e.NewValue is bool isVisible && !isVisible)
            {
                PopupTreeView.IsOpen = false;
            }
        }

        private void foldertree_Expanded(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the node that actually expanded, because Expanded bubbles up to
            // the tree from nested TreeViewItems.
            if (e.OriginalSource is TreeViewItem item && item.DataContext is FolderTreeModel model)
            {
                IsLoadingFolders = true;
                EventHandler? childrenLoaded = null;
                // The handler removes itself on its first call, so each expansion clears the
                // loading flag once and handlers don't pile up on the model. Dispatcher.Invoke
                // lets ChildrenLoaded be raised from any thread.
                childrenLoaded = (s, ea) =>
                {
                    model.ChildrenLoaded -= childrenLoaded;
                    _ = Dispatcher.Invoke(() => IsLoadingFolders = false);
                };
                model.ChildrenLoaded += childrenLoaded;
                model.LoadChildren(Dispatcher);
            }
        }
    }
}
