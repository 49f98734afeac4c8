/*
 * Totals attachment counts over an Outlook selection by asking each mail or meeting item for its
 * own count; items of any other type add nothing.
 */
using Microsoft.Office.Interop.Outlook;

namespace Outlook.Lantalix.Extensions
{
	internal static class SelectionExtensions
	{
		internal static int GetAttachmentCount(this Selection selection)
		{
			int count = 0;
			foreach (object item in selection)
			{
				MailItem mailItem = item as MailItem;
				if (mailItem != null)
				{
					count += mailItem.GetAttachmentCount();
					continue;
				}
				MeetingItem meetingItem = item as MeetingItem;
				if (meetingItem != null)
				{
					count += meetingItem.GetAttachmentCount();
				}
			}
			return count;
		}
	}
}
