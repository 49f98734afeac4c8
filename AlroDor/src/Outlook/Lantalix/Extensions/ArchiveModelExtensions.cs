/*
 * Fills archive index values from an Outlook mail or meeting item. GetIndexes walks the model's
 * indexes and, for each index that has Fetching switches, writes the chosen item fields into its
 * Data. When a field is null, the index keeps its previous Data. The index objects in the model
 * are changed in place and also returned in a new list. The mail sender comes from
 * GetSenderEmailAddress in MailItemExtensions.
 */
using Outlook.Dialogs.Models;
using System.Collections.Generic;
using System.Linq;
using MeetingItem = Microsoft.Office.Interop.Outlook.MeetingItem;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;
using Recipient = Microsoft.Office.Interop.Outlook.Recipient;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;

namespace Outlook.Lantalix.Extensions
{
    internal static class ArchiveModelExtensions
    {
        public static List<IndexViewModel> GetIndexes(this ArchiveModel archiveModel, object item)
        {
            // A null model gives an empty list. An item that is neither a mail nor a meeting gives
            // a copy of the model's index list with nothing changed.
            if (archiveModel == null)
            {
                return new List<IndexViewModel>();
            }

            MailItem mailItem = null;
            MeetingItem meetingItem = null;
            if (item is MailItem)
            {
                mailItem = item as MailItem;
            }

            if (item is MeetingItem)
            {
                meetingItem = item as MeetingItem;
            }

            if (meetingItem == null && mailItem == null)
                return archiveModel.Indexes.ToList();

            List<IndexViewModel> indexes = new List<IndexViewModel>();

            foreach (var index in archiveModel.Indexes)
            {
                if (index.Fetching != null)
                {
                    // The switches are applied in order, so if both MailSubject and MailSender are
                    // set, a non-null sender replaces the subject. Only null falls through ??, so
                    // an empty subject or an empty sender address still overwrites Data.
                    if (index.Fetching.MailSubject)
                    {
                        index.Data = mailItem?.Subject ?? meetingItem?.Subject ?? index.Data;
                    }

                    if (index.Fetching.MailSender)
                    {
                        index.Data = mailItem?.GetSenderEmailAddress() ?? meetingItem?.SenderEmailAddress ?? index.Data;
                    }

                    if (index.Fetching.MailTo)
                    {
                        // For a meeting, the recipients' addresses are joined with "; ". For a
                        // mail, meetingItem is null, so the whole ?. chain yields null and Join
                        // passes that null on.
                        index.Data = mailItem?.To ?? Join(meetingItem?.Recipients.Cast<Recipient>().Select(r => r.Address)) ?? index.Data;
                    }

                    if (index.Fetching.MailCc)
                    {
                        // Meetings read no Cc or Bcc here, so these indexes keep their current
                        // Data for a meeting.
                        index.Data = mailItem?.CC ?? index.Data;
                    }

                    if (index.Fetching.MailBcc)
                    {
                        index.Data = mailItem?.BCC ?? index.Data;
                    }

                    if (index.Fetching.MailAttachment)
                    {
                        // Attachment file names are joined in the same way. An item whose
                        // attachment list is empty gives an empty string rather than null, which
                        // clears Data.
                        index.Data = Join((mailItem?.Attachments ?? meetingItem?.Attachments)?.Cast<Attachment>().Select(a => a.FileName)) ?? index.Data;
                    }
                }

                indexes.Add(index);
            }

            return indexes.ToList();
        }

        /// <summary>Names as Outlook lists them in a To field, e.g. "a@example.com; b@example.com"; null gives null.</summary>
        private static string Join(IEnumerable<string> names) => names == null ? null : string.Join("; ", names);
    }
}
