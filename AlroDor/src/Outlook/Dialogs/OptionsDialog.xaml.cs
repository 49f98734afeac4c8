/*
 * Lets the user edit general settings: the watch folder, archive-on-save-or-send, showing the
 * archive window, and the default template group and template. The constructor copies a Settings
 * object into an OptionsModel used as DataContext, and fills two CollectionViewSource resources
 * from a fresh ArchiveModel's template information. The template view is filtered by the group
 * chosen in the other combo box. Apply copies the model back into the same Settings object and
 * closes, while Cancel closes without copying.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Outlook.Dialogs.Models;
using Outlook.Lantalix.Models;

using Settings = Lantalix.OfficeConnector.Settings.Settings;

namespace Outlook.Dialogs
{
    /// <summary>
    /// Interaction logic for OptionsDialog.xaml
    /// </summary>
    public partial class OptionsDialog
    {
        private readonly OptionsModel Model;
        private Settings appsettings;
        private readonly ArchiveModel archiveModel;

        // ReSharper disable once InconsistentNaming
        private string templatesviewsource_name = "templatesviewsource";
        // ReSharper disable once InconsistentNaming
        private string groupsviewsource_name = "groupsviewsource";

        public OptionsDialog(Settings settings)
        {
            // InitializeComponent must run first so the XAML resources and controls used below
            // exist.
            InitializeComponent();
            Model = new OptionsModel();
            archiveModel = new ArchiveModel();

            var templatesViewSource = this.FindResource(templatesviewsource_name) as CollectionViewSource;
            var groupsViewSource = this.FindResource(groupsviewsource_name) as CollectionViewSource;

            templatesViewSource.Source = archiveModel.BaseInformation.RecognitionTemplates;
            groupsViewSource.Source = archiveModel.BaseInformation.TemplateGroups;
            DataContext = Model;
            appsettings = settings;
            Model.ArchiveOnSaveOrSend = appsettings.ArchiveOnSaveOrSend;
            Model.ShowArchiveWindow = appsettings.ShowArchiveWindow;
            Model.WatchFolder = appsettings.WatchFolder;
            Model.DefaultTemplate = appsettings.DefaultTemplate;
            Model.DefaultTemplateGroup = appsettings.DefaultTemplateGroup;
            // The archive-on-send checkbox is hidden unless Source is Outlook, compared
            // case-insensitively.
            if (!string.Equals(appsettings.Source, "Outlook", StringComparison.OrdinalIgnoreCase))
                chkArchiveOnSend.Visibility = Visibility.Collapsed;

            // The group is selected and the template view refreshed before the template is
            // selected, so the filter already reflects that group. The SelectionChanged handlers
            // ignore these calls because the window is not loaded yet.
            cmbTemplateGroups.SelectedValue = Model.DefaultTemplateGroup;
            (this.FindResource(templatesviewsource_name) as CollectionViewSource).View?.Refresh();
            cmbTemplates.SelectedValue = Model.DefaultTemplate;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Creating the folder first means an invalid path throws before any setting
                // changes, leaving the dialog open with the error shown; an existing folder is
                // left as it is.
                Directory.CreateDirectory(Model.WatchFolder);
                appsettings.WatchFolder = Model.WatchFolder;
                appsettings.ArchiveOnSaveOrSend = Model.ArchiveOnSaveOrSend;
                appsettings.ShowArchiveWindow = Model.ShowArchiveWindow;
                appsettings.DefaultTemplate = Model.DefaultTemplate;
                appsettings.DefaultTemplateGroup = Model.DefaultTemplateGroup;
                Close();
            }
            catch (Exception ex)
            {
                lblErrorMessage.Content = "The path provided is invalid.";
                lblErrorMessage.ToolTip = ex.Message;
            }
        }

        private void btnBrowseWatchfolder_Click(object sender, RoutedEventArgs e)
        {
            var fd = new System.Windows.Forms.FolderBrowserDialog();
            // Only an OK result updates the model; cancelling the browser keeps the previous path.
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Model.WatchFolder = fd.SelectedPath;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text edit clears the last error shown by Apply.
            lblErrorMessage.Content = "";
            lblErrorMessage.ToolTip = "";
        }

        private void cmbTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            // Only a Guid selection is copied, so a null selection after filtering leaves the
            // default template unchanged.
            if (cmbTemplates.SelectedValue is Guid template)
                Model.DefaultTemplate = template;
        }

        /// <summary>
        /// Refreshes the template view so the filter runs again against the new group, then stores
        /// that group's text as the default.
        /// </summary>
        private void cmbTemplateGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
            (this.FindResource(templatesviewsource_name) as CollectionViewSource)?.View?.Refresh();
            Model.DefaultTemplateGroup = cmbTemplateGroups.SelectedValue.ToString();
        }

        private void Templatesviewsource_Filter(object sender, FilterEventArgs e)
        {
            // Skip the sercurity and show all
            // Must be one of the templateGroups

            // Only return ones that is in the current template group

            if (e.Item is TemplateModel template && cmbTemplateGroups.SelectedItem is string selectedGroup)
            {
                // When the selected group string is empty, or the template's Id is Guid.Empty, the
                // template is shown.
                if (string.IsNullOrEmpty(selectedGroup) || template.Id == Guid.Empty)
                {
                    // No group selected (early startup)
                    e.Accepted = true;
                    return;
                };
                if (this.archiveModel is not ArchiveModel model)
                {
                    e.Accepted = false;
                    return;
                }
                // Example: with group "Finance" selected and "finance" in TemplateGroups,
                // templates in "FINANCE", "Security" or "workflow" pass and one in "HR" is hidden.
                // If the selected group is not in the list, Find yields null and only templates
                // with a null group or one of the three fixed names pass.
                e.Accepted = string.Equals(template.TemplateGroup, model.BaseInformation.TemplateGroups.Find(x => string.Equals(selectedGroup, x, StringComparison.CurrentCultureIgnoreCase)), StringComparison.CurrentCultureIgnoreCase) || string.Equals(template.TemplateGroup, "workflow", StringComparison.OrdinalIgnoreCase) || string.Equals(template.TemplateGroup, "security", StringComparison.OrdinalIgnoreCase) || string.Equals(template.TemplateGroup, "unknown", StringComparison.OrdinalIgnoreCase);
                return;
            }
            else
                e.Accepted = true;
        }

        private void downloadpagelink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink from navigating on its own after
            // Process.Start has opened the address.
            e.Handled = true;
        }
    }
}
