/*
 * Modal chooser with four archive buttons. Each button stores its ArchiveOption and closes with
 * DialogResult true, while Cancel closes with false.
 */
using Outlook.Dialogs.Models;
using System.Windows;
using System.Windows.Controls;

namespace Outlook.Dialogs
{
    /// <summary>
    /// Interaction logic for ChooseArchiveOption.xaml
    /// </summary>
    public partial class ChooseArchiveOption : Window
    {
        public ChooseArchiveOption()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the enum's default value until a button assigns it, so it is only meaningful after
        /// a true dialog result.
        /// </summary>
        public ArchiveOption ArchiveOption { get; private set; }

        private void btnArchiveAttachments_Click(object sender, RoutedEventArgs e)
        {
            ArchiveOption = ArchiveOption.AttachmentsOnly;

            // In WPF, setting DialogResult ends ShowDialog with that value; Close then shuts the
            // window.
            DialogResult = true;
            Close();
        }

        private void btnArchiveEmail_Click(object sender, RoutedEventArgs e)
        {
            ArchiveOption = ArchiveOption.EmailAndAttachnemts;

            DialogResult = true;
            Close();
        }


        private void btnArchiveMailWithAttachmentsSeparately_Click(object sender, RoutedEventArgs e)
        {
            ArchiveOption = ArchiveOption.EmailAndAttachmentsSeperatly;

            DialogResult = true;
            Close();
        }

        private void btnArchiveMailwithoutAttachments_Click(object sender, RoutedEventArgs e)
        {
            ArchiveOption = ArchiveOption.EmailOnly;

            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller to ignore ArchiveOption.
            DialogResult = false;
            Close();
        }
    }
}
