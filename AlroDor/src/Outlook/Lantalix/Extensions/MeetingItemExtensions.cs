/*
 * Extension methods that export Outlook meeting items and read or write boolean archive markers
 * kept as user properties. Counting and saving attachments share one filter that leaves out
 * embedded images and embedded OLE objects, so counts and saved files agree.
 * SaveWithoutAttachments takes the counted attachments off the item and saves the invite through
 * SaveMeetingInvite. It then puts the attachments back from temporary copies and saves the item
 * again. The flag setters and RemoveFlag save the item after each change, so every call is
 * persisted at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Lantalix.OfficeConnector;
using AlroDor.Lantalix;

namespace Outlook.Lantalix.Extensions
{
	internal static class MeetingItemExtensions
	{
		public static int GetAttachmentCount(this MeetingItem meetingItem)
		{
			int count = 0;
			foreach (Attachment attachment in meetingItem.Attachments)
			{
				if (!attachment.IsEmbeddedImage(meetingItem.Body) && !attachment.IsEmbeddedOLE())
				{
					count++;
				}
			}
			return count;
		}

		public static Tuple<string, FileInfo> SaveMeetingInvite(this MeetingItem meetingItem)
		{
			// Path.GetTempFileName creates an empty file on disk, so the catch deletes it when
			// saving fails. On success the caller owns the returned file.
			FileInfo tempFile = new FileInfo(Path.GetTempFileName());
			try
			{
				meetingItem.SaveAs(tempFile.FullName);
				// All three timestamps take the meeting's received time, so the exported file is
				// dated by when the invite arrived, not when it was written.
				tempFile.CreationTime = meetingItem.ReceivedTime;
				tempFile.LastAccessTime = meetingItem.ReceivedTime;
				tempFile.LastWriteTime = meetingItem.ReceivedTime;
				return Tuple.Create(meetingItem.Subject.GetFilenameFromSubject(), tempFile);
			}
			catch
			{
				if (tempFile.Exists)
				{
					tempFile.Delete();
				}
			}
			// Reached only after an exception, so callers get null instead of a tuple.
			return null;
		}

		public static ICollection<Tuple<string, FileInfo>> SaveAttachments(this MeetingItem meetingItem)
		{
			List<Tuple<string, FileInfo>> results = new List<Tuple<string, FileInfo>>();
			foreach (Attachment attachment in meetingItem.Attachments)
			{
				if (!attachment.IsEmbeddedImage(meetingItem.Body) && !attachment.IsEmbeddedOLE())
				{
					results.Add(attachment.Save());
				}
			}
			return results;
		}

		public static Tuple<string, FileInfo> SaveWithoutAttachments(this MeetingItem meetingItem)
		{
			// With nothing to take off, the invite is saved as it is and no temporary folder is
			// made.
			if (meetingItem.GetAttachmentCount() == 0)
			{
				return meetingItem.SaveMeetingInvite();
			}
			List<string> fileNames = new List<string>();
			// A new GUID-named folder under the temp path keeps these copies apart from those of
			// other calls.
			DirectoryInfo tempDir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			tempDir.CreateIfNotExists();
			// Attachments is one-based, and removing an entry shifts the later ones down. Walking
			// from Count down to 1 keeps every index still to be visited valid.
			for (int i = meetingItem.Attachments.Count; i >= 1; i--)
			{
				Attachment attachment = meetingItem.Attachments[i];
				if (!attachment.IsEmbeddedImage(meetingItem.Body) && !attachment.IsEmbeddedOLE())
				{
					// Path.GetFileName drops any directory part. The check below then skips a name
					// that would not sit directly in tempDir. For example, an empty file name
					// resolves to tempDir itself, whose directory is its parent. Skipped
					// attachments stay on the item and go into the saved invite.
					string tempFileName = Path.GetFullPath(Path.Combine(tempDir.FullName, Path.GetFileName(attachment.FileName) ?? string.Empty));
					if (!string.Equals(Path.GetDirectoryName(tempFileName), tempDir.FullName.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					// Two attachments both named "a.pdf" are saved as a.pdf and a(1).pdf instead
					// of overwriting each other.
					tempFileName = tempFileName.ToUniqueFileName();
					attachment.SaveAsFile(tempFileName);
					fileNames.Add(tempFileName);
					meetingItem.Attachments.Remove(i);
				}
			}
			// The invite is saved while the stripped attachments are gone, so the file holds the
			// meeting plus only the attachments that were skipped.
			Tuple<string, FileInfo> result = meetingItem.SaveMeetingInvite();
			foreach (string item in fileNames)
			{
				// Each copy is attached again by value and its temporary file deleted. Save then
				// persists the restored item, and the emptied folder can be removed.
				meetingItem.Attachments.Add(item, OlAttachmentType.olByValue);
				File.Delete(item);
			}
			meetingItem.Save();
			tempDir.Delete();
			return result;
		}

		public static bool HasArchiveFlag(this MeetingItem meetingItem)
		{
			return meetingItem.HasBoolFlag(Flags.ArchiveFlag);
		}

		public static void SetArchiveFlag(this MeetingItem meetingItem, bool flag = true)
		{
			meetingItem.SetBoolFlag(Flags.ArchiveFlag, flag);
		}

		public static bool HasArchiveOnSendFlag(this MeetingItem meetingItem)
		{
			return meetingItem.HasBoolFlag(Flags.ArchiveOnSend);
		}

		public static void SetArchiveOnSendFlag(this MeetingItem meetingItem, bool flag = true)
		{
			meetingItem.SetBoolFlag(Flags.ArchiveOnSend, flag);
		}

		public static void RemoveArchiveOnSendFlag(this MeetingItem meetingItem)
		{
			meetingItem.RemoveFlag(Flags.ArchiveOnSend);
		}

		/// <summary>
		/// True only when the property exists and holds the bool true. A missing property, or a
		/// value of another type, reads as false.
		/// </summary>
		private static bool HasBoolFlag(this MeetingItem meetingItem, string flag)
		{
			bool flagValue = default(bool);
			object value = meetingItem.UserProperties.Find(flag)?.Value;
			int result;
			if (value is bool)
			{
				flagValue = (bool)value;
				result = ((flagValue != default(bool)) ? 1 : 0);
			}
			else
			{
				result = 0;
			}
			return result != 0;
		}

		/// <summary>
		/// Reuses the property when it exists, otherwise adds it as a yes/no property, then saves
		/// the item so the value persists.
		/// </summary>
		private static void SetBoolFlag(this MeetingItem meetingItem, string flag, bool value = true)
		{
			try
			{
				(meetingItem.UserProperties.Find(flag) ?? meetingItem.UserProperties.Add(flag, OlUserPropertyType.olYesNo, true, 1)).Value = value;
				meetingItem.Save();
			}
			catch
			{
			}
		}

		/// <summary>
		/// The item is saved only when a property was actually deleted.
		/// </summary>
		private static void RemoveFlag(this MeetingItem meetingItem, string flag)
		{
			UserProperty userProperty = meetingItem.UserProperties.Find(flag);
			if (userProperty != null)
			{
				userProperty.Delete();
				meetingItem.Save();
			}
		}
	}
}
