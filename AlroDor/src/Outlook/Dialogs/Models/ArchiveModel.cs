/*
 * Holds the archive settings for one folder or dialog: the selected template, security template,
 * workflow template and document protection ids, the template group, the archive option and the
 * index values. Each setter skips equal values and otherwise raises PropertyChanged through the
 * base class, so bindings refresh only on real changes. The constructor loads BaseInformation from
 * the AutomationProcessor singleton for every instance. Because BaseInformation carries
 * JsonIgnore, it is fetched again rather than read back when a model is deserialized.
 */
using System;
using System.Runtime.CompilerServices;
using Outlook.Lantalix;
using Outlook.Lantalix.Models;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Outlook.Dialogs.Models
{
    public class ArchiveModel : BaseNotifyModel
    {
        public ArchiveModel()
        {
            BaseInformation = AutomationProcessor.Instance.GetInformation();
        }

        /// <summary>
        /// Guid.Empty in these fields means nothing is selected; FolderModel.IsEmpty tests the four
        /// Guids against it.
        /// </summary>
        private Guid _selectedDocumentProtection;
        private Guid _selectedSecurityTemplate;
        private Guid _selectedTemplate;
        private Guid _selectedWorkflowTemplate;
        /// <summary>
        /// Unlike the Guid selections, the group name is not part of FolderModel.IsEmpty, so a
        /// group alone does not keep a folder entry from being dropped on save.
        /// </summary>
        private string _selectedTemplateGroup;
        private ArchiveOption _archiveoption;

        /// <summary>
        /// (JSON ignore) Holds a list of the possible IndexViewModel values of the template
        /// </summary>
        [JsonIgnore]
        public LantalixInformation BaseInformation { get; set; }
        public Guid SelectedDocumentProtection
        {
            get => _selectedDocumentProtection;
            set
            {
                if (_selectedDocumentProtection == value)
                    return;
                _selectedDocumentProtection = value;
                NotifyPropertyChanged();
            }
        }

        public Guid SelectedSecurityTemplate {
            get => _selectedSecurityTemplate;
            set {
                if (_selectedSecurityTemplate == value)
                    return;
                _selectedSecurityTemplate = value;
                NotifyPropertyChanged();
            }
        }

        public Guid SelectedTemplate
        {
            get => _selectedTemplate;
            set {
                if (_selectedTemplate == value)
                    return;
                _selectedTemplate = value;
                NotifyPropertyChanged();
            }
        }

        public Guid SelectedWorkflowTemplate
        {
            get => _selectedWorkflowTemplate;
            set
            {
                if (_selectedWorkflowTemplate == value)
                    return;
                _selectedWorkflowTemplate = value;
                NotifyPropertyChanged();
            }
        }
        public string SelectedTemplateGroup {
            get => _selectedTemplateGroup;
            set {
                if (_selectedTemplateGroup == value)
                    return;
                _selectedTemplateGroup = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Latest received array of IndexViewModel from the backend
        /// </summary>
        public ObservableCollection<IndexViewModel> Indexes { get; set; } = new ObservableCollection<IndexViewModel>();

        /// <summary>
        /// FolderModel sets this to EmailAndAttachnemts on construction; only EmailOnly counts
        /// toward an empty folder entry.
        /// </summary>
        public ArchiveOption ArchiveOption {
            get => _archiveoption; 
            set { if (_archiveoption == value) return; 
                _archiveoption = value;
                NotifyPropertyChanged();
            }
        }
    }
}
