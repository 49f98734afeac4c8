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
		public bool Addfolder(string entryId, FolderModel folder)
		{
			if (!folder.IsEnabled || Monitors.ContainsKey(entryId))
			{
				return true;
			}
			try
			{
				FolderMonitor value = new FolderMonitor(AlroDor.AddinModule.CurrentInstance.OutlookApp.Application.Session.GetFolderFromID(entryId), folder);
				Monitors.Add(entryId, value);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveFolder(string entryid)
		{
			if (Monitors.ContainsKey(entryid))
			{
				Monitors[entryid].Dispose();
				Monitors.Remove(entryid);
			}
		}

		public void Start()
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				Thread.Sleep(250);
				foreach (KeyValuePair<string, FolderModel> item2 in FolderConfig.Instance)
				{
					Addfolder(item2.Key, item2.Value);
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
		/// effect. A folder that is now disabled stays unmonitored, because Addfolder skips it.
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
				Addfolder(e.EntryId, FolderConfig.Instance[e.EntryId]);
			}
			else
			{
				Addfolder(e.EntryId, FolderConfig.Instance[e.EntryId]);
			}
		}
	}
}
