using System;

namespace Outlook.Dialogs.Models
{
    /// <summary>
    /// The options dialog's copy of the host settings; Apply writes it back to the settings.
    /// </summary>
    public class OptionsModel : BaseNotifyModel
    {
        /// <summary>
        /// Fields start as false, null and Guid.Empty until the dialog sets them.
        /// </summary>
        private bool _archiveOnSaveOrSend;
        private bool _showArchiveWindow;
        private string _watchFolder;
        private Guid _defaultTemplate;
        private string _defaultTemplateGroup;

        public bool ArchiveOnSaveOrSend
        {
            get => _archiveOnSaveOrSend;
            set
            {
                // An equal value returns early, so no change notification fires and bindings are
                // not refreshed for nothing.
                if (value == _archiveOnSaveOrSend)
                    return;
                _archiveOnSaveOrSend = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowArchiveWindow
        {
            get => _showArchiveWindow;
            set
            {
                if (value == _showArchiveWindow)
                    return;
                _showArchiveWindow = value;
                NotifyPropertyChanged();
            }
        }

        public string WatchFolder
        {
            get => _watchFolder;
            set
            {
                // Strings compare by value, ordinal and case-sensitive, so a change of case alone
                // still notifies.
                if (value == _watchFolder)
                    return;
                _watchFolder = value;
                NotifyPropertyChanged();
            }
        }

        public Guid DefaultTemplate
        {
            get => _defaultTemplate;
            set
            {
                // Guid compares by value, so setting the same id again raises nothing.
                if (value == _defaultTemplate)
                    return;
                _defaultTemplate = value;
                NotifyPropertyChanged();
            }
        }

        public string DefaultTemplateGroup
        {
            get => _defaultTemplateGroup;
            set
            {
                if (value == _defaultTemplateGroup)
                    return;
                _defaultTemplateGroup = value;
                NotifyPropertyChanged();
            }
        }
    }
}
