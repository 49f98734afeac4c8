/*
 * Extension methods that let archiving work on an Outlook MailItem. They count and save the real
 * attachments, save the mail to a temporary file, resolve the sender's SMTP address, and mark
 * mails through named user properties. An attachment counts as real unless IsEmbeddedImage finds
 * it referenced by cid in the HTML body or it is an OLE object. The count, save and detach methods
 * all use that same filter. Flags live in UserProperties, and each set or removal saves the mail
 * item at once.
 */
using Microsoft.Office.Interop.Outlook;
using Serilog;
using AlroDor.Lantalix;

using System;
using System.Collections.Generic;
using System.IO;

namespace Outlook.Lantalix.Extensions
{
    internal static class MailItemExtensions
    {
        public static int GetAttachmentCount(this MailItem mailItem)
        {
            var count = 0;
            foreach (Attachment attachment in mailItem.Attachments)
            {
                // Example: a mail with a PDF and a logo shown through cid:logo.png in its body
                // counts 1.
                if (attachment.IsEmbeddedImage(mailItem.HTMLBody) || attachment.IsEmbeddedOLE())
                    continue;

                count++;
            }
            Log.Logger.Debug("mail '{mailId}' has '{attachmentCount}' attachments", mailItem.EntryID, count);
            return count;
        }

        public static ICollection<Tuple<string, FileInfo>> SaveAttachments(this MailItem mailItem)
        {
            var results = new List<Tuple<string, FileInfo>>();
            foreach (Attachment attachment in mailItem.Attachments)
            {
                if (attachment.IsEmbeddedImage(mailItem.HTMLBody) || attachment.IsEmbeddedOLE())
                    continue;

                // Each kept attachment goes to its own temp file, paired with its original name.
                // Deleting those files is left to the caller.
                results.Add(attachment.Save());
            }
            return results;
        }

        public static Tuple<string, FileInfo> SaveWithoutAttachments(this MailItem mailItem)
        {
            // With no real attachments, the item is saved as it is and its attachment list is left
            // alone.
            if (mailItem.GetAttachmentCount() == 0)
            {
                return mailItem.SaveMail();
            }

            var fileNames = new List<string>();

            // A new directory named by a GUID keeps the detached files apart from other temp
            // files.
            var tempDir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            tempDir.CreateIfNotExists();


            // Attachments is 1-based, and Remove(i) shifts later items down. Walking from Count to
            // 1 keeps each remaining index valid: with three attachments it removes 3, then 2,
            // then 1. Skipped inline images and OLE objects stay on the mail.
            for (int i = mailItem.Attachments.Count; i >= 1; i--)
            {
                var attachment = mailItem.Attachments[i];
                if (attachment.IsEmbeddedImage(mailItem.HTMLBody) || attachment.IsEmbeddedOLE())
                    continue;

                var tempFileName = Path.Combine(tempDir.FullName, attachment.FileName).ToUniqueFileName();
                attachment.SaveAsFile(tempFileName);
                fileNames.Add(tempFileName);

                mailItem.Attachments.Remove(i);
            }

            // The saved copy is taken while the real attachments are detached.
            var result = mailItem.SaveMail();

            // The files were collected last-to-first, so they are appended back in reverse of
            // their former order. Each file is deleted once it is attached, which leaves the
            // directory empty for the non-recursive Delete below.
            foreach (var fileName in fileNames)
            {
                _ = mailItem.Attachments.Add(fileName, OlAttachmentType.olByValue);
                File.Delete(fileName);
            }

            // Saving stores the restored attachments on the item itself.
            mailItem.Save();
            tempDir.Delete();

            return result;
        }

        internal static string GetSenderEmailAddress(this MailItem mail)
        {
            if (mail == null)
            {
                return null;
            }

            var sender = mail.Sender;
            string senderEmailAddress = "";

            // Handle the senderEmailAddress for Exchange sender
            // More info:
            // https://learn.microsoft.com/en-us/office/vba/api/outlook.mailitem.senderemailaddress#returns-distributionlist
            // https://learn.microsoft.com/en-us/office/vba/api/outlook.mailitem.senderemailtype

            // A mail not yet sent, such as a draft, has no Sender and takes the else branch.
            if (sender?.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry
                || sender?.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
            {

                // Exchange senders are resolved to their primary SMTP address. If GetExchangeUser
                // returns null, the result stays an empty string rather than null, and ?? in
                // callers does not skip an empty string.
                ExchangeUser exchangeUser = sender.GetExchangeUser();
                if (exchangeUser != null)
                {
                    senderEmailAddress = exchangeUser.PrimarySmtpAddress;
                }
            }
            else
            {
                senderEmailAddress = mail.SenderEmailAddress;
            }

            return senderEmailAddress;
        }

        public static Tuple<string, FileInfo> SaveMail(this MailItem mailitem)
        {
            var tempFile = new FileInfo(Path.GetTempFileName());
            try
            {
                mailitem.SaveAs(tempFile.FullName);
                // The file times are set to the received time, so the saved file carries the
                // mail's date. A ReceivedTime equal to the fixed value checked below is replaced
                // by the current time.
                var receivedTime = mailitem.ReceivedTime;
                if (receivedTime == new DateTime(4501, 1, 1))
                {
                    receivedTime = DateTime.Now;
                }

                tempFile.CreationTime = receivedTime;
                tempFile.LastAccessTime = receivedTime;
                tempFile.LastWriteTime = receivedTime;
            }
            catch
            {
                // Any failure, including one while setting the times after SaveAs succeeded,
                // deletes the temp file and is swallowed. The tuple is still returned, with a path
                // that no longer holds a saved mail.
                if (tempFile.Exists)
                {
                    tempFile.Delete();
                }
            }

            // The returned name comes from the subject through GetFilenameFromSubject, not from
            // the temp path.
            return Tuple.Create(mailitem.Subject.GetFilenameFromSubject(), tempFile);
        }

        /// <summary>
        /// checks if that mail has the flag set that it is already archived
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        public static bool HasArchiveFlag(this MailItem mailItem)
        {
            return mailItem.HasBoolFlag((Flags.ArchiveFlag));
        }

        public static void SetArchiveFlag(this MailItem mailItem, bool flag = true)
        {
            mailItem.SetBoolFlag(Flags.ArchiveFlag, flag);
        }

        /// <summary>
        /// Checks if the mailItem got tagged for archiving on Send.
        /// Caution: If the mail containes multiple recipients the sent event is fired multiple times.
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        public static bool HasArchiveOnSendFlag(this MailItem mailItem)
        {
            // This needs both the bool flag and a CurrentUser value that matches this machine and
            // account, ignoring case. A flag set under another user or machine reads as unset.
            return mailItem.HasBoolFlag(Flags.ArchiveOnSend) &&
                   mailItem.HasStringFlag(Flags.CurrentUser, GetUniqueUserIdentification());
        }

        public static void SetArchiveOnSendFlag(this MailItem mailItem, bool flag = true)
        {
            // Each set call saves the item, so this method saves it twice. CurrentUser is written
            // even when flag is false.
            mailItem.SetBoolFlag(Flags.ArchiveOnSend, flag);
            mailItem.SetStringFlag(Flags.CurrentUser, GetUniqueUserIdentification());
        }

        public static void RemoveArchiveOnSendFlag(this MailItem mailItem)
        {
            mailItem.RemoveFlag(Flags.ArchiveOnSend);
            mailItem.RemoveFlag(Flags.CurrentUser);
        }

        public static bool HasBoolFlag(this MailItem mailItem, string flag)
        {
            // A missing property, or one whose value is not a bool, reads as false.
            var value = mailItem.UserProperties.Find(flag)?.Value is bool val && val;
            Log.Logger.Debug("mail '{mailId}' has flag '{flag}': '{result}'", mailItem.EntryID, flag, value);
            return value;
        }

        public static bool HasStringFlag(this MailItem mailItem, string flag, string value)
        {
            // A missing property or a non-string value gives false.
            var result = mailItem.UserProperties.Find(flag)?.Value is string val && string.Equals(val, value, StringComparison.InvariantCultureIgnoreCase);
            Log.Logger.Debug("mail '{mailId}' has flag '{flag}': '{result}'", mailItem.EntryID, flag, result);
            return result;
        }

        private static void SetBoolFlag(this MailItem mailItem, string flag, bool value = true)
        {
            try
            {
                // The property is created on first use with a yes/no type. Errors are logged and
                // swallowed, so the caller cannot tell whether the flag was stored.
                var prop = mailItem.UserProperties.Find(flag) ?? mailItem.UserProperties.Add(flag, OlUserPropertyType.olYesNo);
                prop.Value = value;
                mailItem.Save();
                Log.Logger.Debug("set flag '{flag}' to '{value}' for mail '{mailId}'", flag, value, mailItem.EntryID);
            }
            catch (System.Exception ex)
            {
                Log.Logger.Error(ex, "Error setting flag '{flag}' for mail '{mailId}'", flag, mailItem.EntryID);
            }
        }

        private static void SetStringFlag(this MailItem mailItem, string flag, string value)
        {
            try
            {
                // Same as SetBoolFlag, but the property is created as text.
                var prop = mailItem.UserProperties.Find(flag) ?? mailItem.UserProperties.Add(flag, OlUserPropertyType.olText);
                prop.Value = value;
                mailItem.Save();
                Log.Logger.Debug("set flag '{flag}' to '{value}' for mail '{mailId}'", flag, value, mailItem.EntryID);
            }
            catch (System.Exception ex)
            {
                Log.Logger.Error(ex, "Error setting flag '{flag}' for mail '{mailId}'", flag, mailItem.EntryID);
            }
        }

        public static void RemoveFlag(this MailItem mailItem, string flag)
        {
            var prop = mailItem.UserProperties.Find(flag);
            // Nothing is saved when the property is absent.
            if (prop != null)
            {
                prop.Delete();
                mailItem.Save();
                Log.Logger.Debug("Removed flag '{flag}' from mail '{mailId}'", flag, mailItem.EntryID);
            }
        }

        public static bool CanBeSent(this MailItem mailItem)
        {
            // Only a null mail and an empty recipient list are refused. Recipients are not
            // resolved or otherwise checked.
            if (mailItem == null)
                return false;

            if (mailItem.Recipients.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Example: machine HOST, domain CORP and user USER give "HOST-CORP-USER".
        /// </summary>
        private static string GetUniqueUserIdentification()
=> $"{Environment.MachineName}-{Environment.UserDomainName}-{Environment.UserName}";



    }
}
