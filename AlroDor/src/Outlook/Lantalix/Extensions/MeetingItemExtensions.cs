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
		/// <summary>
		/// Counts only attachments that are neither embedded images in the body nor embedded OLE
		/// objects, which are the ones shown to the user as files.
		/// </summary>
		public static int GetAttachmentCount(this MeetingItem meetingItem)
		{
			int num = 0;
			foreach (Attachment attachment in ((_MeetingItem)meetingItem).Attachments)
			{
				if (!attachment.IsEmbeddedImage(((_MeetingItem)meetingItem).Body) && !attachment.IsEmbeddedOLE())
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Saves the whole item to a new temp file. Returns the subject-based file name with that
		/// file, or null if any step throws, after deleting the partial file.
		/// </summary>
		public static Tuple<string, FileInfo> SaveMeetingInvite(this MeetingItem meetingItem)
		{
			FileInfo fileInfo = new FileInfo(Path.GetTempFileName());
			try
			{
				((_MeetingItem)meetingItem).SaveAs(fileInfo.FullName);
				// All three timestamps take the received time, so the archived file carries the
				// message date instead of the save date.
				fileInfo.CreationTime = ((_MeetingItem)meetingItem).ReceivedTime;
				fileInfo.LastAccessTime = ((_MeetingItem)meetingItem).ReceivedTime;
				fileInfo.LastWriteTime = ((_MeetingItem)meetingItem).ReceivedTime;
				return Tuple.Create(((_MeetingItem)meetingItem).Subject.GetFilenameFromSubject(), fileInfo);
			}
			catch
			{
				if (fileInfo.Exists)
				{
					fileInfo.Delete();
				}
			}
			return null;
		}

		public static ICollection<Tuple<string, FileInfo>> SaveAttachments(this MeetingItem meetingItem)
		{
			List<Tuple<string, FileInfo>> list = new List<Tuple<string, FileInfo>>();
			foreach (Attachment attachment in ((_MeetingItem)meetingItem).Attachments)
			{
				if (!attachment.IsEmbeddedImage(((_MeetingItem)meetingItem).Body) && !attachment.IsEmbeddedOLE())
				{
					list.Add(attachment.Save());
				}
			}
			return list;
		}

		/// <summary>
		/// Each visible attachment is written to a private temp folder and removed from the item.
		/// The item is saved without them, then they are added back and the item is saved again.
		/// </summary>
		public static Tuple<string, FileInfo> SaveWithoutAttachments(this MeetingItem meetingItem)
		{
			if (meetingItem.GetAttachmentCount() == 0)
			{
				return meetingItem.SaveMeetingInvite();
			}
			List<string> list = new List<string>();
			DirectoryInfo directory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
			directory.CreateIfNotExists();
			// Attachments is 1-based, and removing index i shifts every later index, so the walk
			// runs from the last index down.
			for (int i = ((_MeetingItem)meetingItem).Attachments.Count; i >= 1; i--)
			{
				Attachment attachment = ((_MeetingItem)meetingItem).Attachments[i];
				if (!attachment.IsEmbeddedImage(((_MeetingItem)meetingItem).Body) && !attachment.IsEmbeddedOLE())
				{
					// Only the file name part is kept. The check below skips any name that would
					// resolve outside the temp folder.
					string text = Path.GetFullPath(Path.Combine(directory.FullName, Path.GetFileName(attachment.FileName) ?? string.Empty));
					if (!string.Equals(Path.GetDirectoryName(text), directory.FullName.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					// Two attachments with the same name become "name.ext" and "name(1).ext", so
					// neither overwrites the other.
					text = text.ToUniquefileName();
					attachment.SaveAsFile(text);
					list.Add(text);
					((_MeetingItem)meetingItem).Attachments.Remove(i);
				}
			}
			Tuple<string, FileInfo> result = meetingItem.SaveMeetingInvite();
			foreach (string item in list)
			{
				((_MeetingItem)meetingItem).Attachments.Add(item, OlAttachmentType.olByValue);
				File.Delete(item);
			}
			((_MeetingItem)meetingItem).Save();
			// A non-recursive delete needs an empty folder. Each saved file was deleted above once
			// it was re-attached.
			directory.Delete();
			return result;
		}

		public static bool HasArchiveFlag(this MeetingItem meetingItem)
		{
			return meetingItem.HasBoolFlag(Flags.ArchvieFlag);
		}

		public static void SetArchiveFlag(this MeetingItem meetingItem, bool flag = true)
		{
			meetingItem.SetBoolFlag(Flags.ArchvieFlag, flag);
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
		/// Gives true only when the property exists and holds boolean true. A missing property or a
		/// non-boolean value counts as false.
		/// </summary>
		private static bool HasBoolFlag(this MeetingItem meetingItem, string flag)
		{
			bool flag2 = default(bool);
			object value = ((_MeetingItem)meetingItem).UserProperties.Find(flag)?.Value;
			int num;
			if (value is bool)
			{
				flag2 = (bool)value;
				num = ((flag2 != default(bool)) ? 1 : 0);
			}
			else
			{
				num = 0;
			}
			return (byte)num != 0;
		}

		/// <summary>
		/// Creates the olYesNo property on first use, then saves the item so the flag persists. Any
		/// exception is discarded, so callers cannot tell whether the flag was stored.
		/// </summary>
		private static void SetBoolFlag(this MeetingItem meetingItem, string flag, bool flagbool = true)
		{
			try
			{
				(((_MeetingItem)meetingItem).UserProperties.Find(flag) ?? ((_MeetingItem)meetingItem).UserProperties.Add(flag, OlUserPropertyType.olYesNo, true, 1)).Value = flagbool;
				((_MeetingItem)meetingItem).Save();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Does nothing when the property is absent. Otherwise it deletes the property and saves
		/// the item.
		/// </summary>
		private static void RemoveFlag(this MeetingItem meetingItem, string flag)
		{
			UserProperty userProperty = ((_MeetingItem)meetingItem).UserProperties.Find(flag);
			if (userProperty != null)
			{
				userProperty.Delete();
				((_MeetingItem)meetingItem).Save();
			}
		}
	}
}
