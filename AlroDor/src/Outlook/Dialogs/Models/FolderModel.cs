/*
 * Stores how one monitored folder is handled: whether it is watched, whether subfolders and a
 * message filter apply, which archive settings to use, and whether archived mail is deleted or
 * moved elsewhere. Setters raise PropertyChanged only on change. FolderConfig keys these models by
 * entry id and uses IsEmpty to decide which entries to drop before saving.
 */
using System;
using Newtonsoft.Json;

namespace Outlook.Dialogs.Models
{
    internal class FolderModel : BaseNotifyModel
    {
        private ArchiveModel _archivemodel;
        private bool _deleteArchivedMail;
        private EmailFilter _filter = new EmailFilter();
        private bool _includesubdirectories;
        private bool _isenabled;
        private bool _isFiltered;
        private bool _moveArchivedMail;
        private string _moveArchivedMailTo;

        /// <summary>
        /// Every new instance gets its own ArchiveModel, whose constructor queries
        /// AutomationProcessor for template information, and starts with EmailAndAttachnemts as its
        /// archive option.
        /// </summary>
        public FolderModel()
        {
            ArchiveModel = new ArchiveModel
            {
                ArchiveOption = ArchiveOption.EmailAndAttachnemts
            };
        }
        public ArchiveModel ArchiveModel
        {
            get => _archivemodel;
            set
            {
                if (_archivemodel == value)
                    return;
                _archivemodel = value;
                NotifyPropertyChanged();
            }
        }
        public EmailFilter Filter
        {
            get => _filter;
            set
            {
                if (value == _filter)
                    return;
                // A null assignment is replaced by a fresh empty filter, so Filter is never null;
                // this path returns without raising PropertyChanged.
                if (value == null)
                {
                    _filter = new EmailFilter();
                    return;
                }
                _filter = value;
                NotifyPropertyChanged();
            }
        }
        public bool IncludeSubdirectories
        {
            get => _includesubdirectories;
            set
            {
                if (value == _includesubdirectories)
                    return;
                _includesubdirectories = value;
                NotifyPropertyChanged();
            }
        }
        public bool DeleteArchivedMail
        {
            get => _deleteArchivedMail;
            set
            {
                if (value == _deleteArchivedMail)
                    return;
                _deleteArchivedMail = value;
                NotifyPropertyChanged();
            }
        }
        public bool MoveArchivedMail
        {
            get => _moveArchivedMail;
            set
            {
                if (value == _moveArchivedMail)
                    return;
                _moveArchivedMail = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Stored independently of MoveArchivedMail; setting one does not change the other.
        /// </summary>
        public string MoveArchivedMailTo
        {
            get => _moveArchivedMailTo;
            set
            {
                if (_moveArchivedMailTo == value)
                    return;
                _moveArchivedMailTo = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// True only when all four Guid selections are Guid.Empty, the option is EmailOnly and the
        /// folder is not enabled. The filter, the subfolder, delete and move settings, the template
        /// group and the indexes are not checked, so an entry holding only those counts as empty
        /// and Save removes it.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => ArchiveModel.SelectedDocumentProtection == Guid.Empty &&
                               ArchiveModel.SelectedSecurityTemplate == Guid.Empty &&
                               ArchiveModel.SelectedWorkflowTemplate == Guid.Empty &&
                               ArchiveModel.SelectedTemplate == Guid.Empty &&
                               ArchiveModel.ArchiveOption == ArchiveOption.EmailOnly &&
                               !IsEnabled;

        public bool IsEnabled
        {
            get => _isenabled;
            set
            {
                if (value == _isenabled)
                    return;
                _isenabled = value;
                NotifyPropertyChanged();
            }
        }
        public bool IsFiltered
        {
            get => _isFiltered;
            set
            {
                if (value == _isFiltered)
                    return;
                _isFiltered = value;
                NotifyPropertyChanged();
            }
        }
    }
}
