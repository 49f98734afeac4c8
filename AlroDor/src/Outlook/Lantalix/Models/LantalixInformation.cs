/*
 * Holds what is loaded for template selection: recognition, security and workflow templates,
 * document protections, and the default template and group.
 */
namespace Outlook.Lantalix.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class LantalixInformation
    {
        private List<string> _templategroups;
        public List<string> TemplateGroups
        {
            get
            {
                // The groups are built on first read from RecognitionTemplates, without
                // duplicates, and cached. Templates in groups A, B, A give [A, B]. Later changes
                // to RecognitionTemplates show only after the setter assigns null.
                return this._templategroups ?? (this._templategroups = this.RecognitionTemplates.Select(t => t.TemplateGroup).Distinct().ToList());
            }
            set
            {
                _templategroups = value;
            }
        }

        public RecognitionTemplateModel DefaultTemplate { get; set; }

        public string DefaultTemplateGroup { get; set; }

        public ObservableCollection<DocumentProtectionBaseModel> DocumentProtections { get; set; } = new ObservableCollection<DocumentProtectionBaseModel>();

        public ObservableCollection<RecognitionTemplateModel> RecognitionTemplates { get; set; } = new ObservableCollection<RecognitionTemplateModel>();

        public ObservableCollection<TemplateModel> SecurityTemplates { get; set; } = new ObservableCollection<TemplateModel>();
        public ObservableCollection<TemplateModel> WorkflowTemplates { get; set; } = new ObservableCollection<TemplateModel>();
    }
}
