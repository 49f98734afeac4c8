/*
 * Base for the dialog models: NotifyPropertyChanged raises PropertyChanged with the calling
 * property's name, which CallerMemberName fills in when it is omitted.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Outlook.Dialogs.Models
{
    public abstract class BaseNotifyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void NotifyPropertyChanged([CallerMemberName]string property = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
