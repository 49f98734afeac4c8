/*
 * Groups four filter clauses for message content, sender, subject and recipient, each created
 * empty up front so bindings see a clause object until one is replaced. Setters compare by
 * reference: assigning a different instance notifies, while edits inside a clause raise only that
 * clause's own PropertyChanged, not this object's.
 */
namespace Outlook.Dialogs.Models
{
    internal class EmailFilter : BaseNotifyModel
    {
        /// <summary>
        /// Each clause starts with an empty FilterText and the default FilterType value.
        /// </summary>
        private EmailFilterClause _content = new EmailFilterClause();
        private EmailFilterClause _from = new EmailFilterClause();
        private EmailFilterClause _subject = new EmailFilterClause();
        private EmailFilterClause _to = new EmailFilterClause();

        public EmailFilterClause Content
        {
            get => _content;
            set
            {
                if (value == _content)
                    return;
                _content = value;
                NotifyPropertyChanged();
            }
        }

        public EmailFilterClause From
        {
            get => _from;
            set
            {
                if (value == _from)
                    return;
                _from = value;
                NotifyPropertyChanged();
            }
        }

        public EmailFilterClause Subject
        {
            get => _subject;
            set
            {
                if (value == _subject)
                    return;
                _subject = value;
                NotifyPropertyChanged();
            }
        }

        public EmailFilterClause To
        {
            get => _to;
            set
            {
                if (value == _to)
                    return;
                _to = value;
                NotifyPropertyChanged();
            }
        }
    }
}
