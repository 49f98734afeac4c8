/*
 * Links archiving to sending. MailManager is a singleton created on first access to Instance, and
 * its constructor collects the Items of each store's default Sent folder. RegisterEvents must then
 * be called to attach the handlers. When an item is sent and archiving on send is enabled, the
 * user is asked and a Yes flags the item. When a flagged item arrives in a watched Sent folder, it
 * is archived through DefaultMailArchiver and its flag is removed. Stores added after that first
 * access are not watched.
 */
using Microsoft.Office.Interop.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;

using Outlook.Lantalix.Extensions;
using Serilog;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lantalix.OfficeConnector.Settings;
using AlroDor;
using AlroDor.Properties;

namespace Outlook.Lantalix
{
    internal sealed class MailManager
    {
        private static MailManager _instance;

        internal MailArchiver DefaultMailArchiver { get; } = new MailArchiver();
        /// <summary>
        /// The Items objects are kept in a field because events on a COM Items object stop firing
        /// once it is garbage collected. Keys are folder paths, so a folder met twice is added only
        /// once.
        /// </summary>
        private readonly Dictionary<string, Microsoft.Office.Interop.Outlook.Items> SentFolderItems = new Dictionary<string, Microsoft.Office.Interop.Outlook.Items>();

        private MailManager()
        {
            try
            {
                for (var i = 1; i <= AddinModule.CurrentInstance.OutlookApp.Application.Session.Stores.Count; i++)
                {
                    var store = AddinModule.CurrentInstance.OutlookApp.Application.Session.Stores[i];
                    // A store without a Sent folder is logged and skipped. The outer catch quietly
                    // keeps whatever was collected before a failure.
                    try
                    {
                        var sentFolder = store.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderSentMail);
                        if (sentFolder != null && !SentFolderItems.ContainsKey(sentFolder.FullFolderPath))
                        {
                            SentFolderItems.Add(sentFolder.FullFolderPath, sentFolder.Items);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Log.Logger.Error(ex, "error loading default Sent folder for account '{account}'", store.DisplayName);
                    }
                }
            }
            catch
            {

            }
        }

        public static MailManager Instance => _instance ?? (_instance = new MailManager());

        /// <summary>
        /// Joins the application's ItemSend and the ItemAdd of each collected Sent folder.
        /// </summary>
        public void RegisterEvents()
        {
            // Calling this twice attaches every handler twice.
            AddinModule.CurrentInstance.OutlookApp.Application.ItemSend += Application_ItemSend;
            foreach (var items in SentFolderItems.Values)
            {
                items.ItemAdd += SentFolder_ItemAdd;
            }
        }

        private void SentFolder_ItemAdd(object Item)
        {
            switch (Item)
            {
                case MailItem mail when mail.HasArchiveOnSendFlag():
                    // finally clears the flag even when archiving throws, so the item is not
                    // archived again on a later add. The exception still propagates.
                    try
                    {
                        DefaultMailArchiver.ArchiveMailItem(mail);
                    }
                    finally
                    {
                        mail.RemoveArchiveOnSendFlag();
                    }
                    break;
                case MeetingItem meeting when meeting.HasArchiveOnSendFlag():
                    try
                    {
                        DefaultMailArchiver.ArchiveMeetingItem(meeting);
                    }
                    finally
                    {
                        meeting.RemoveArchiveOnSendFlag();
                    }
                    break;
            }
        }

        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            switch (Item)
            {
                // Items already flagged skip the question, so if ItemSend fires again for the same
                // item the user is not asked again. Cancel is never set, so sending always
                // continues.
                case MailItem mail when !mail.HasArchiveOnSendFlag()
                    && Settings.Outlook.ArchiveOnSaveOrSend:
                    if (MessageBox.Show(Resources.ArchiveMailQuestion, "Lantalix™", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        mail.SetArchiveOnSendFlag();
                    break;
                // Here the question is part of the when clause, so answering No matches no case
                // and nothing happens.
                case MeetingItem meeting when !meeting.HasArchiveOnSendFlag()
                    && Settings.Outlook.ArchiveOnSaveOrSend
                    && MessageBox.Show(Resources.ArchiveMailQuestion, "Lantalix™", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes:
                    meeting.SetArchiveOnSendFlag();
                    break;

            }
        }
    }
}
