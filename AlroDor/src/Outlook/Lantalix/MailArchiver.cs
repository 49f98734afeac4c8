/*
 * Runs the archive flow for a single mail, a single meeting or a whole selection, each inside
 * Retry.Do. When the item or selection has no attachments, it is archived at once with the
 * email-and-attachments option. Otherwise the user first picks an option, and cancelling that
 * picker ends the flow. ArchiveObject then shows the archive dialog unless settings turn it off.
 * It puts the option on the returned model, hands item and model to AutomationProcessor, and shows
 * a completion dialog only when saving succeeded.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Outlook.Dialogs;
using Outlook.Dialogs.Models;
using Outlook.Lantalix.Extensions;
using Lantalix.OfficeConnector.Settings;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace Outlook.Lantalix
{
    class MailArchiver
    {
        public void ArchiveMailItem(MailItem mailItem)
        {
            AlroDor.Extensions.Retry.Do(() =>
            {
                // With no attachments there is nothing to split, so the option dialog is not
                // shown.
                if (mailItem.GetAttachmentCount() == 0)
                {
                    ArchiveObject(mailItem, ArchiveOption.EmailAndAttachnemts);
                    return;
                }

                if (TryChooseArchiveOption(out ArchiveOption archiveOption))
                {
                    ArchiveObject(mailItem, archiveOption);
                }
            });
        }

        public void ArchiveMeetingItem(MeetingItem meetingItem)
        {
            AlroDor.Extensions.Retry.Do(() =>
            {
                if (meetingItem.GetAttachmentCount() == 0)
                {
                    ArchiveObject(meetingItem, ArchiveOption.EmailAndAttachnemts);
                    return;
                }

                if (TryChooseArchiveOption(out ArchiveOption archiveOption))
                {
                    ArchiveObject(meetingItem, archiveOption);
                }
            });
        }

        public void ArchiveSelection(Selection selection)
        {
            AlroDor.Extensions.Retry.Do(() =>
            {
                if (selection.GetAttachmentCount() == 0)
                {
                    ArchiveObject(selection, ArchiveOption.EmailAndAttachnemts);
                    return;
                }

                if (TryChooseArchiveOption(out ArchiveOption archiveOption))
                {
                    ArchiveObject(selection, archiveOption);
                }
            });
        }

        private void ArchiveObject(object item, ArchiveOption archiveOption = ArchiveOption.EmailAndAttachnemts)
        {
            var dialogResult = ShowArchiveWindow();
            // A false second value means the archive dialog was cancelled, so nothing is saved.
            if (!dialogResult.Item2)
                return;

            var archiveData = dialogResult.Item1;
            // The chosen option overrides whatever option the dialog's model held.
            archiveData.ArchiveOption = archiveOption;

            // No settings are passed, so the JSON goes to the global Outlook watch folder.
            if (AutomationProcessor.Instance.SaveAutostore(item, archiveData))
            {
                DialogManager.ShowArchiveCompleteDialog();
            }
        }

        private Tuple<ArchiveModel, bool> ShowArchiveWindow()
        {
            var currentSettings = AlroDor.AddinModule.CurrentInstance.GetSettingsForCurrentPlugin();

            if (!Settings.Outlook.ShowArchiveWindow)
            {
                // With the window turned off, a blank ArchiveModel counts as confirmed, so no
                // template, security, workflow or protection is selected unless the model's
                // defaults say otherwise.
                return new Tuple<ArchiveModel, bool>(new ArchiveModel(), true);
            }

            return DialogManager.ShowArchiveDialog(currentSettings);
        }

        private bool TryChooseArchiveOption(out ArchiveOption archiveOption)
        {
            var chooseArchiveDialog = new ChooseArchiveOption();
            // ShowDialog returns a nullable bool; only an explicit false cancels, and a null
            // result is taken as accepted.
            if (chooseArchiveDialog.ShowDialog() == false)
            {
                archiveOption = ArchiveOption.EmailAndAttachnemts;
                return false;
            }
            
            archiveOption = chooseArchiveDialog.ArchiveOption;
            return true;
        }
    }
}
