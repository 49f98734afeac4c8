using System;
using System.Windows;

namespace AlroDor.Dialogs
{
    /// <summary>
    /// Shows a failed action's error. Retry closes with DialogResult true, Cancel with false.
    /// </summary>
    public partial class ErrorWindow
    {
        public ErrorWindow(Exception exception, string? message = null)
        {
            InitializeComponent();
            txtMessage.Text = message ?? Properties.Resources.SomethingWentWrong;
            txtException.Text = exception.ToString();
        }

        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
