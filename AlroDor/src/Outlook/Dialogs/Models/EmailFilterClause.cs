/*
 * One filter condition: the text to match and a FilterType saying how. The text starts as an empty
 * string, and each setter notifies only on a change, with strings compared ordinally by ==.
 */
namespace Outlook.Dialogs.Models
{
    internal class EmailFilterClause : BaseNotifyModel
    {
        private string _filterText = string.Empty;
        private FilterType _filterType;

        public string FilterText
        {
            get => _filterText;
            set
            {
                if (value == _filterText)
                    return;
                _filterText = value;
                NotifyPropertyChanged();
            }
        }

        public FilterType Type
        {
            get => _filterType;
            set
            {
                if (value == _filterType)
                    return;
                _filterType = value;
                NotifyPropertyChanged();
            }
        }
    }
}
