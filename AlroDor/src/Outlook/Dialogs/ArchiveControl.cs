/*
 * Exposes a bindable MailMode flag that defaults to false, and turns the resend button's click and
 * the template box's selection change into events for the hosting window to handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Outlook.Dialogs.Models;
using Serilog;

namespace Outlook.Dialogs
{
    /// <summary>
    /// Interaction logic for ArchiveControl.xaml
    /// </summary>
    public partial class ArchiveControl : UserControl
    {
        public static readonly DependencyProperty MailModeProperty = DependencyProperty.Register(nameof(MailMode)
            , typeof(bool)
            , typeof(ArchiveControl)
            , new PropertyMetadata(false));

        public event EventHandler ResendToLantalix;

        public bool MailMode
        {
            get => (bool)GetValue(MailModeProperty);
            set => SetValue(MailModeProperty, value);
        }

        private void BtnResendMails_OnClick(object sender, RoutedEventArgs e)
        {
            ResendToLantalix?.Invoke(this, EventArgs.Empty);
        }

        private void cbTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the combo box and its selection arguments on unchanged, so handlers get the
            // combo box as sender, not this control.
            TemplateChanged?.Invoke(sender, e);
        }
    }
}
