using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using Outlook.Dialogs.Models;
using Outlook.Lantalix;
using Outlook.Lantalix.Extensions;
using Serilog;
using Lantalix.OfficeConnector.Settings;
using AlroDor;
using AlroDor.Lantalix;

namespace Outlook.Monitor
{
	internal partial class FolderMonitor : IDisposable
	{
		private const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

		private const int FROM = 0;

		private const int TO = 1;

		private const int SUBJECT = 2;

		private const int CONTENT = 3;

		private readonly FolderModel _foldermodel;

		private readonly Dictionary<string, Items> _itemfolders = new Dictionary<string, Items>();

		private readonly BackgroundWorker _searchworker;

		/// <summary>
		/// There is one slot per filter field, indexed by FROM, TO, SUBJECT and CONTENT. A slot
		/// stays null unless its field uses a regex filter type.
		/// </summary>
		private readonly Regex[] regexcache = new Regex[4];

		private bool isrunning = true;

		/// <summary>
		/// Compiles the filter regexes and hooks item events on the folder. The background worker
		/// then scans the items already in the folder.
		/// </summary>
		public FolderMonitor(MAPIFolder folder, FolderModel foldermodel)
		{
			_foldermodel = foldermodel ?? throw new ArgumentNullException("foldermodel");
			BuildRegexCache();
			AddEvents(folder);
			_searchworker = new BackgroundWorker();
			_searchworker.DoWork += Searchworker_DoWork;
			_searchworker.RunWorkerAsync(folder);
			_searchworker.RunWorkerCompleted += Searchworker_RunWorkerCompleted;
		}

		private void BuildRegexCache()
		{
			BuildRegexCache(_foldermodel.Filter.From, 0);
			BuildRegexCache(_foldermodel.Filter.To, 1);
			BuildRegexCache(_foldermodel.Filter.Subject, 2);
			BuildRegexCache(_foldermodel.Filter.Content, 3);
		}

		/// <summary>
		/// Only regex filter types compile a pattern. An invalid FilterText throws here, so
		/// construction fails.
		/// </summary>
		private void BuildRegexCache(EmailFilterClause filter, int index)
		{
			if (filter.Type == FilterType.RegexMatch || filter.Type == FilterType.RegexNoMatch)
			{
				regexcache[index] = new Regex(filter.FilterText);
			}
		}

		/// <summary>
		/// Clearing isrunning stops the background scan loop before its next item.
		/// </summary>
		public void Dispose()
		{
			isrunning = false;
			RemoveEvents();
		}

		/// <summary>
		/// Unflagged items that pass the filter are archived. Unflagged items that fail it are only
		/// flagged, so later scans skip them. In both cases, mail also goes through the delete and
		/// move handling. The COM reference is released at the end.
		/// </summary>
		private void ArchiveItem(object Item)
		{
			bool flag = false;
			MailItem mailItem = Item as MailItem;
			if (mailItem != null)
			{
				flag = mailItem.HasArchiveFlag();
			}
			else
			{
				MeetingItem meetingItem = Item as MeetingItem;
				if (meetingItem != null)
				{
					flag = meetingItem.HasArchiveFlag();
				}
			}
			if (!flag)
			{
				if (MatchesFilter(Item))
				{
					AutomationProcessor.Instance.SaveAutostore(Item, _foldermodel.ArchiveModel, null);
					if (Item is MailItem mailItem2)
					{
						ProcessMail(mailItem2);
					}
				}
				else
				{
					MailItem mailItem3 = Item as MailItem;
					if (mailItem3 != null)
					{
						Serilog.Log.Logger.Debug("mail '{mailId}' does not match the filter", mailItem3.EntryID);
						mailItem3.SetArchiveFlag();
						ProcessMail(mailItem3);
					}
					else
					{
						MeetingItem meetingItem2 = Item as MeetingItem;
						if (meetingItem2 != null)
						{
							Serilog.Log.Logger.Debug("mail '{meetingId}' does not match the filter", meetingItem2.EntryID);
							meetingItem2.SetArchiveFlag();
						}
					}
				}
			}
			else
			{
				MailItem mailItem4 = Item as MailItem;
				if (mailItem4 != null)
				{
					Serilog.Log.Logger.Verbose("message '{messageId}' is already archived", mailItem4.EntryID);
				}
				else
				{
					MeetingItem meetingItem3 = Item as MeetingItem;
					if (meetingItem3 != null)
					{
						Serilog.Log.Logger.Verbose("meeting '{messageId}' is already archived", meetingItem3.EntryID);
					}
				}
			}
			Marshal.ReleaseComObject(Item);
		}

		private void ProcessMail(MailItem mail)
		{
			if (_foldermodel.DeleteArchivedMail)
			{
				// The Deleted Items folder is taken from the store that holds the mail, not from
				// the default store.
				MAPIFolder defaultFolder = (mail.Parent as MAPIFolder).Store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
				if (defaultFolder != null)
				{
					mail.Move(defaultFolder);
					Serilog.Log.Logger.Information("moving mail '{mailId}' to deleted folder '{folder}'", mail.EntryID, defaultFolder.FullFolderPath);
				}
			}
			if (!_foldermodel.MoveArchivedMail)
			{
				return;
			}
			MAPIFolder folder = GetFolder(_foldermodel.MoveArchivedMailTo);
			if (folder != null)
			{
				Serilog.Log.Logger.Information("moving mail '{mailId}' to folder '{folder}'", mail.EntryID, folder.FullFolderPath);
				mail.Move(folder);
			}
			else
			{
				Serilog.Log.Logger.Information("We can't move mail to Folder '{folder}'. Folder doesn't exists", _foldermodel.MoveArchivedMailTo);
			}
		}

		private void Searchworker_DoWork(object sender, DoWorkEventArgs e)
		{
			if (!(e.Argument is MAPIFolder fold))
			{
				return;
			}
			// An error ends the scan and reaches Searchworker_RunWorkerCompleted as e.Error.
			ProcessFolder(fold);
		}

		private void Searchworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				System.Windows.MessageBox.Show(e.Error.ToString());
			}
		}

		private void ProcessFolder(MAPIFolder folder)
		{
			Serilog.Log.Logger.Information("Start watching for mails in folder '{folder}'", folder.FullFolderPath);
			// The folder-level property definition lets the Items.Find restriction below refer to
			// the custom flag.
			if (folder.UserDefinedProperties.Find(Flags.ArchvieFlag) == null)
			{
				folder.UserDefinedProperties.Add(Flags.ArchvieFlag, OlUserPropertyType.olYesNo, 1);
			}
			Items items = folder.Items;
			object obj = items.Find("[" + Flags.ArchvieFlag + "] <> 1");
			while (obj != null && isrunning)
			{
				ArchiveItem(obj);
				obj = items.FindNext();
			}
			if (!_foldermodel.IncludeSubdirectories)
			{
				return;
			}
			// Subfolders that have their own entry in FolderConfig are left to that entry's
			// monitor.
			foreach (MAPIFolder folder2 in folder.Folders)
			{
				if (!FolderConfig.Instance.ContainsKey(folder2.EntryID))
				{
					ProcessFolder(folder2);
				}
			}
		}

		/// <summary>
		/// A path such as "\\Mailbox\\Inbox" has its leading backslashes trimmed. The first segment
		/// names a top-level folder of the session and each later segment a child folder. Any
		/// lookup failure returns null.
		/// </summary>
		public MAPIFolder GetFolder(string folderPath)
		{
			MAPIFolder mAPIFolder = null;
			try
			{
				folderPath = folderPath.TrimStart("\\".ToCharArray());
				string[] array = folderPath.Split("\\".ToCharArray());
				mAPIFolder = AddinModule.CurrentInstance.OutlookApp.Application.Session.Folders[array[0]];
				if (mAPIFolder != null)
				{
					for (int i = 1; i < array.Length; i++)
					{
						string item = array[i];
						mAPIFolder = mAPIFolder.Folders[item];
					}
				}
				return mAPIFolder;
			}
			catch
			{
				mAPIFolder = null;
				return mAPIFolder;
			}
		}

		/// <summary>
		/// Non-mail items and unfiltered folders always match. All four clauses must pass, and
		/// evaluation stops at the first clause that fails.
		/// </summary>
		private bool MatchesFilter(object item)
		{
			if (_foldermodel.IsFiltered && item is MailItem mailItem)
			{
				string text = "";
				// Recipients are read only when the To clause is active.
				if (_foldermodel.Filter.To.Type != FilterType.None)
				{
					string text2 = "";
					foreach (Recipient recipient in mailItem.Recipients)
					{
						text += $"{text2}{GetSMTPAddress(recipient)}";
						text2 = "; ";
					}
				}
				if (ApplyFilter(mailItem.Sender?.Address ?? string.Empty, _foldermodel.Filter.From, 0) && ApplyFilter(text, _foldermodel.Filter.To, 1) && ApplyFilter(mailItem.Subject, _foldermodel.Filter.Subject, 2))
				{
					return ApplyFilter(mailItem.Body, _foldermodel.Filter.Content, 3);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Contains compares ordinally, while StartsWith and EndsWith use the current culture; all
		/// are case-sensitive. regexIndex must match the slot filled by BuildRegexCache. Unknown
		/// filter types pass.
		/// </summary>
		private bool ApplyFilter(string value, EmailFilterClause filter, int regexIndex)
		{
			switch (filter.Type)
			{
			case FilterType.None:
				return true;
			case FilterType.Contains:
				return value.Contains(filter.FilterText);
			case FilterType.NotContains:
				return !value.Contains(filter.FilterText);
			case FilterType.StartsWith:
				return value.StartsWith(filter.FilterText);
			case FilterType.NotStartsWith:
				return !value.StartsWith(filter.FilterText);
			case FilterType.EndsWith:
				return value.EndsWith(filter.FilterText);
			case FilterType.NotEndsWith:
				return !value.EndsWith(filter.FilterText);
			case FilterType.RegexMatch:
				return regexcache[regexIndex].IsMatch(value);
			case FilterType.RegexNoMatch:
				return !regexcache[regexIndex].IsMatch(value);
			default:
				return true;
			}
		}

		private string GetSMTPAddress(Recipient recipient)
		{
			return recipient.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E").ToString();
		}
	}
}
