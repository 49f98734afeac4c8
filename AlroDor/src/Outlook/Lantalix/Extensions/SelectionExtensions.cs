using System.Collections;
using Microsoft.Office.Interop.Outlook;

namespace Outlook.Lantalix.Extensions
{
	internal static class SelectionExtensions
	{
		/// <summary>
		/// Sums the visible attachments of mail and meeting items in the selection. Items of any
		/// other type add nothing.
		/// </summary>
		internal static int GetAttatchmentCount(this Selection selection)
		{
			int num = 0;
			foreach (object item in (IEnumerable)selection)
			{
				MailItem mailItem = item as MailItem;
				if (mailItem != null)
				{
					num += mailItem.GetAttachmentCount();
					continue;
				}
				MeetingItem meetingItem = item as MeetingItem;
				if (meetingItem != null)
				{
					num += meetingItem.GetAttachmentCount();
				}
			}
			return num;
		}
	}
}
