/*
 * Watches one Outlook folder under the settings of a FolderModel and archives its items. The
 * constructor compiles any regex filter clauses, hooks the folder's events and starts a background
 * worker. The worker walks the folder, and its subfolders when the model asks, for items without
 * the archive flag and hands each one to ArchiveItem. ArchiveItem saves a matching item through
 * AutomationProcessor or flags a non-matching one so later scans skip it, then lets ProcessMail
 * delete or move mail items. Dispose clears isrunning, which the scan checks before each item, and
 * removes the events.
 */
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

		/// <summary>
		/// Indexes into regexcache, one per filter clause. The same index is passed to ApplyFilter
		/// for that clause.
		/// </summary>
		private const int FROM = 0;

		private const int TO = 1;

		private const int SUBJECT = 2;

		private const int CONTENT = 3;

		private readonly FolderModel _foldermodel;

		private readonly Dictionary<string, Items> _folderItems = new Dictionary<string, Items>();

		private readonly BackgroundWorker _searchworker;

		/// <summary>
		/// Only the slots whose clause has a regex type are filled; the rest stay null. ApplyFilter
		/// reads a slot only for those types. Patterns are compiled once, so changed filter text
		/// needs a new monitor.
		/// </summary>
		private readonly Regex[] regexcache = new Regex[4];

		private bool isrunning = true;

		public FolderMonitor(MAPIFolder folder, FolderModel foldermodel)
		{
			_foldermodel = foldermodel ?? throw new ArgumentNullException("foldermodel");
			// Built before the scan starts, because ArchiveItem reaches ApplyFilter, which reads
			// the cache.
			BuildRegexCache();
			AddEvents(folder);
			_searchworker = new BackgroundWorker();
			_searchworker.DoWork += Searchworker_DoWork;
			_searchworker.RunWorkerAsync(folder);
			_searchworker.RunWorkerCompleted += Searchworker_RunWorkerCompleted;
		}

		private void BuildRegexCache()
		{
			BuildRegexCache(_foldermodel.Filter.From, FROM);
			BuildRegexCache(_foldermodel.Filter.To, TO);
			BuildRegexCache(_foldermodel.Filter.Subject, SUBJECT);
			BuildRegexCache(_foldermodel.Filter.Content, CONTENT);
		}

		private void BuildRegexCache(EmailFilterClause filter, int index)
		{
			if (filter.Type == FilterType.RegexMatch || filter.Type == FilterType.RegexNoMatch)
			{
				// An invalid pattern makes the Regex constructor throw, and the exception escapes
				// the FolderMonitor constructor.
				regexcache[index] = new Regex(filter.FilterText);
			}
		}

		public void Dispose()
		{
			isrunning = false;
			RemoveEvents();
		}

		/// <summary>
		/// Items that are neither mail nor meeting count as not archived. MatchesFilter lets them
		/// through, so they are passed to SaveAutostore.
		/// </summary>
		private void ArchiveItem(object Item)
		{
			bool isArchived = false;
			MailItem mailItem = Item as MailItem;
			if (mailItem != null)
			{
				isArchived = mailItem.HasArchiveFlag();
			}
			else
			{
				MeetingItem meetingItem = Item as MeetingItem;
				if (meetingItem != null)
				{
					isArchived = meetingItem.HasArchiveFlag();
				}
			}
			if (!isArchived)
			{
				if (MatchesFilter(Item))
				{
					AutomationProcessor.Instance.SaveAutostore(Item, _foldermodel.ArchiveModel, null);
					if (Item is MailItem matchedMail)
					{
						ProcessMail(matchedMail);
					}
				}
				else
				{
					MailItem unmatchedMail = Item as MailItem;
					if (unmatchedMail != null)
					{
						Serilog.Log.Logger.Debug("mail '{mailId}' does not match the filter", unmatchedMail.EntryID);
						// Non-matching mail is flagged so later scans don't find it again. It
						// still goes through ProcessMail, so the delete and move settings apply to
						// it too. Non-matching meetings are only flagged.
						unmatchedMail.SetArchiveFlag();
						ProcessMail(unmatchedMail);
					}
					else
					{
						MeetingItem unmatchedMeeting = Item as MeetingItem;
						if (unmatchedMeeting != null)
						{
							Serilog.Log.Logger.Debug("mail '{meetingId}' does not match the filter", unmatchedMeeting.EntryID);
							unmatchedMeeting.SetArchiveFlag();
						}
					}
				}
			}
			else
			{
				MailItem archivedMail = Item as MailItem;
				if (archivedMail != null)
				{
					Serilog.Log.Logger.Verbose("message '{messageId}' is already archived", archivedMail.EntryID);
				}
				else
				{
					MeetingItem archivedMeeting = Item as MeetingItem;
					if (archivedMeeting != null)
					{
						Serilog.Log.Logger.Verbose("meeting '{messageId}' is already archived", archivedMeeting.EntryID);
					}
				}
			}
			// Releases the COM reference of every item the scan hands in, whichever branch ran.
			Marshal.ReleaseComObject(Item);
		}

		private void ProcessMail(MailItem mail)
		{
			// Deleting here means moving the mail into the Deleted Items folder of the store that
			// holds it.
			if (_foldermodel.DeleteArchivedMail)
			{
				MAPIFolder deletedItemsFolder = (mail.Parent as MAPIFolder).Store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
				if (deletedItemsFolder != null)
				{
					mail.Move(deletedItemsFolder);
					Serilog.Log.Logger.Information("moving mail '{mailId}' to deleted folder '{folder}'", mail.EntryID, deletedItemsFolder.FullFolderPath);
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
			// The folder arrives as the argument the constructor passed to RunWorkerAsync; any
			// other argument ends the work at once.
			if (!(e.Argument is MAPIFolder folder))
			{
				return;
			}
			// An error ends the scan and reaches Searchworker_RunWorkerCompleted as e.Error.
			ProcessFolder(folder);
		}

		private void Searchworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				// A scan error is shown in a message box as the exception's full text.
				System.Windows.MessageBox.Show(e.Error.ToString());
			}
		}

		private void ProcessFolder(MAPIFolder folder)
		{
			Serilog.Log.Logger.Information("Start watching for mails in folder '{folder}'", folder.FullFolderPath);
			// The Find restriction below names this property, so it is added to the folder first
			// when missing.
			if (folder.UserDefinedProperties.Find(Flags.ArchiveFlag) == null)
			{
				folder.UserDefinedProperties.Add(Flags.ArchiveFlag, OlUserPropertyType.olYesNo, 1);
			}
			Items items = folder.Items;
			// Find and FindNext step through the items whose flag is not 1. The loop also ends
			// once Dispose clears isrunning.
			object item = items.Find("[" + Flags.ArchiveFlag + "] <> 1");
			while (item != null && isrunning)
			{
				ArchiveItem(item);
				item = items.FindNext();
			}
			if (!_foldermodel.IncludeSubdirectories)
			{
				return;
			}
			// Subfolders with their own entry in FolderConfig are left to their own monitor. The
			// rest are scanned recursively under this model.
			foreach (MAPIFolder subfolder in folder.Folders)
			{
				if (!FolderConfig.Instance.ContainsKey(subfolder.EntryID))
				{
					ProcessFolder(subfolder);
				}
			}
		}

		/// <summary>
		/// For "\\Mailbox\\Inbox\\Archive", leading backslashes are trimmed and the path splits
		/// into Mailbox, Inbox and Archive. The first segment is looked up among the session's
		/// top-level folders and the others are walked one level at a time. Any exception on the
		/// way, such as a name not found, yields null.
		/// </summary>
		public MAPIFolder GetFolder(string folderPath)
		{
			MAPIFolder folder = null;
			try
			{
				folderPath = folderPath.TrimStart("\\".ToCharArray());
				string[] segments = folderPath.Split("\\".ToCharArray());
				folder = AddinModule.CurrentInstance.OutlookApp.Application.Session.Folders[segments[0]];
				if (folder != null)
				{
					for (int i = 1; i < segments.Length; i++)
					{
						string segment = segments[i];
						folder = folder.Folders[segment];
					}
				}
				return folder;
			}
			catch
			{
				return null;
			}
		}

		private bool MatchesFilter(object item)
		{
			// Models without filtering, and items that are not mail, always match.
			if (_foldermodel.IsFiltered && item is MailItem mailItem)
			{
				string recipientAddresses = "";
				if (_foldermodel.Filter.To.Type != FilterType.None)
				{
					string separator = "";
					foreach (Recipient recipient in mailItem.Recipients)
					{
						recipientAddresses += $"{separator}{GetSMTPAddress(recipient)}";
						separator = "; ";
					}
				}
				// Clauses are tested in the order From, To, Subject, Content and stop at the first
				// that fails. A mail without a sender is tested as an empty string.
				if (ApplyFilter(mailItem.Sender?.Address ?? string.Empty, _foldermodel.Filter.From, FROM) && ApplyFilter(recipientAddresses, _foldermodel.Filter.To, TO) && ApplyFilter(mailItem.Subject, _foldermodel.Filter.Subject, SUBJECT))
				{
					return ApplyFilter(mailItem.Body, _foldermodel.Filter.Content, CONTENT);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The text comparisons are case-sensitive. FilterType.None and any unlisted type pass.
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

		/// <summary>
		/// Reads the recipient's address through PropertyAccessor, using the schema property name
		/// held in PR_SMTP_ADDRESS.
		/// </summary>
		private string GetSMTPAddress(Recipient recipient)
		{
			return recipient.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS).ToString();
		}
	}
}
