/*
 * Hosts the archive dialog around a single ArchiveModel. On load it copies the default template
 * group and template from settings into the model, then binds the window to it. When the embedded
 * control reports a template change, the index list is rebuilt from the matching recognition
 * template, and values already typed for indexes of the same name are kept. Apply closes with a
 * true result. Placement is restored once the window source exists and saved on closing.
 */
using Newtonsoft.Json;
using Outlook.Lantalix.Models;
using AlroDor.Dialogs.Extensions;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Outlook.Dialogs
{
    /// <summary>
    /// Interaction logic for ArchiveWindow.xaml
    /// </summary>
    public partial class ArchiveWindow : Window
    {
        /// <summary>
        /// Created with the window, so callers can hold this instance and read it after ShowDialog
        /// returns.
        /// </summary>
        public Outlook.Dialogs.Models.ArchiveModel ArchiveModel { get; private set; } = new Outlook.Dialogs.Models.ArchiveModel();
        private readonly global::Lantalix.OfficeConnector.Settings.Settings _settings;

        public ArchiveWindow(global::Lantalix.OfficeConnector.Settings.Settings settings)
        {
            InitializeComponent();

            _settings = settings;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void archivecontrol_TemplateChanged(object? sender, EventArgs e)
        {
            // Entered values are captured by index name before clearing; ToDictionary throws if
            // two indexes share a name.
            var data = ArchiveModel.Indexes.ToDictionary(d => d.Name, d => d.Data);

            ArchiveModel.Indexes.Clear();
            // The list is cleared first, so an empty selection or an unknown template id leaves no
            // indexes.
            if (ArchiveModel.SelectedTemplate == Guid.Empty) return;

            RecognitionTemplateModel? recognitionTemplate = ArchiveModel.BaseInformation.RecognitionTemplates.FirstOrDefault(t => t.Id == ArchiveModel.SelectedTemplate);
            if (recognitionTemplate == null) return;

            // Security and workflow are always replaced by the template defaults, while document
            // protection is filled only if none has been chosen yet.
            ArchiveModel.SelectedSecurityTemplate = recognitionTemplate.DefaultSecurityId;
            ArchiveModel.SelectedWorkflowTemplate = recognitionTemplate.DefaultWorkflowId;

            if (ArchiveModel.SelectedDocumentProtection == Guid.Empty)
                ArchiveModel.SelectedDocumentProtection = recognitionTemplate.DefaultDocumentProtectionId;

            foreach (var item in recognitionTemplate.Indexes)
            {
                // If the old list had "InvoiceNo" = "123" and the new template also has InvoiceNo,
                // "123" is kept; indexes new to this template start empty.
                Outlook.Dialogs.Models.IndexViewModel index = new Models.IndexViewModel()
                {
                    Name = item.Name,
                    ExpectedFormat = item.ExpectedFormat,
                    Informative = item.Informative,
                    Hidden = item.Hidden,
                    IsMultiIndex = item.IsMultiIndex,
                    Mandatory = item.Mandatory,
                    ReadOnly = item.ReadOnly,
                    Fetching = item.MailIndexes,
                    Data = (data.ContainsKey(item.Name)) ? data[item.Name] : string.Empty
                };

                item.PossibleIndexValues.ForEach(index.PossibleValues.Add);
                ArchiveModel.Indexes.Add(index);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The defaults are set before DataContext, so the first binding pass already sees
            // them.
            SelectDefaultTemplates();

            // Anonymous wrapper, so bindings address the model through the ArchiveModel path.
            DataContext = new
            {
                ArchiveModel
            };
        }

        private void SelectDefaultTemplates()
        {
            ArchiveModel.SelectedTemplateGroup = _settings.DefaultTemplateGroup;
            ArchiveModel.SelectedTemplate = _settings.DefaultTemplate;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.SavePlacement();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Called after the base call, when the window source exists.
            this.ApplyPlacement();
        }
    }
}
