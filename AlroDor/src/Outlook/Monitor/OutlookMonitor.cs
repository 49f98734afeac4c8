using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Outlook.Dialogs.Models;
using Serilog;

namespace Outlook.Monitor
{
	internal sealed class OutlookMonitor
	{
		private static OutlookMonitor _instance;

		private readonly Dictionary<string, FolderMonitor> Monitors = new Dictionary<string, FolderMonitor>();

		/// <summary>
		/// The instance is created on first access.
		/// </summary>
		public static OutlookMonitor Instance => _instance ?? (_instance = new OutlookMonitor());

		/// <summary>
		/// Returns true when the folder is disabled or already monitored, since there is nothing to
		/// do. Returns false only when opening the folder or starting its monitor throws.
		/// Synchronized, as are RemoveFolder and the change handler: the start-up work adds monitors
		/// on a pool thread while a change may arrive.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool AddFolder(string entryId, FolderModel folderModel)
		{
			if (!folderModel.IsEnabled || Monitors.ContainsKey(entryId))
			{
				return true;
			}
			try
			{
				FolderMonitor monitor = new FolderMonitor(AlroDor.AddinModule.CurrentInstance.OutlookApp.Application.Session.GetFolderFromID(entryId), folderModel);
				Monitors.Add(entryId, monitor);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveFolder(string entryId)
		{
			if (Monitors.ContainsKey(entryId))
			{
				Monitors[entryId].Dispose();
				Monitors.Remove(entryId);
			}
		}

		public void Start()
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				Thread.Sleep(250);
				foreach (KeyValuePair<string, FolderModel> entry in FolderConfig.Instance)
				{
					AddFolder(entry.Key, entry.Value);
				}
			});
			FolderConfig.Instance.FolderWatcherChanged += Instance_FolderWatcherChanged;
		}

		public void Stop()
		{
			FolderConfig.Instance.FolderWatcherChanged -= Instance_FolderWatcherChanged;
			// The loop iterates over a copy because RemoveFolder removes entries from Monitors.
			foreach (KeyValuePair<string, FolderMonitor> monitor in new List<KeyValuePair<string, FolderMonitor>>(Monitors))
			{
				RemoveFolder(monitor.Key);
			}
		}

		/// <summary>
		/// A changed folder is always rebuilt from its current config, so new filter settings take
		/// effect. A folder that is now disabled stays unmonitored, because AddFolder skips it.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void Instance_FolderWatcherChanged(object sender, FolderWatchedChangedEventArgs e)
		{
			// Save may have pruned the entry; then its folder is only removed.
			if (!FolderConfig.Instance.ContainsKey(e.EntryId))
			{
				RemoveFolder(e.EntryId);
				return;
			}
			if (Monitors.ContainsKey(e.EntryId))
			{
				RemoveFolder(e.EntryId);
				AddFolder(e.EntryId, FolderConfig.Instance[e.EntryId]);
			}
			else
			{
				AddFolder(e.EntryId, FolderConfig.Instance[e.EntryId]);
			}
		}
	}
}
