/*
 * Lets the user filter and pick archive templates. Picking a template raises TemplateChanged once
 * the control is loaded and has a DataContext. Picking a template group refreshes three collection
 * views held as resources. The recognitions view's Filter handler then admits only templates that
 * match the chosen group, along with a few entries that are always shown.
 */
using Outlook.Lantalix.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Outlook.Dialogs
{
    /// <summary>
    /// Interaction logic for ArchiveControl.xaml
    /// </summary>
    public partial class ArchiveControl : UserControl
    {
        public event EventHandler? TemplateChanged;

        public ArchiveControl()
        {
            InitializeComponent();
        }

        private void CbTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes raised during loading, or before a DataContext exists, are
            // dropped, so the initial binding does not trigger listeners.
            if (!IsLoaded || DataContext == null) return;

            TemplateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void CbTemplategroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each Refresh re-runs that view's Filter handler against the newly selected group.
            if (!IsLoaded) return;

            (FindResource("recognitionsviewsource") as CollectionViewSource)?.View?.Refresh();
            (FindResource("workflowviewsource") as CollectionViewSource)?.View?.Refresh();
            (FindResource("securityviewsource") as CollectionViewSource)?.View?.Refresh();
        }

        private void Recognitionsviewsource_Filter(object sender, FilterEventArgs e)
        {
            if (!IsLoaded) return;

            // Items that are not a TemplateModel, or cases where no string group is selected, fall
            // to the else branch and are accepted.
            if (e.Item is TemplateModel template && cbTemplategroup.SelectedItem is string selectedGroup)
            {
                // The context is read dynamically, so if it has no ArchiveModel member the access
                // throws at runtime instead of failing to compile.
                dynamic context = DataContext;
                if (!(context.ArchiveModel is Outlook.Dialogs.Models.ArchiveModel)) { e.Accepted = false; return; }

                // With group "Invoices", a template in group "invoices" passes, since the match
                // ignores case. Templates with an empty Id, group "workflow" or "security", or the
                // name "unknown" pass for any group.
                e.Accepted = string.IsNullOrEmpty(selectedGroup) ||
                             template.Id == Guid.Empty ||
                             string.Equals(selectedGroup, template.TemplateGroup, StringComparison.CurrentCultureIgnoreCase) ||
                             string.Equals(template.TemplateGroup, "workflow", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(template.TemplateGroup, "security", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(template.Name, "unknown", StringComparison.OrdinalIgnoreCase);
            }
            else e.Accepted = true;
        }
    }
}
