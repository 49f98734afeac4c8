using System;

namespace AlroDor.Lantalix
{
    internal interface IDocumentArchiver
    {
        /// <summary>
        /// Listeners get the IconState the button should take.
        /// </summary>
        event EventHandler<IconState> SetButtonVisibility;

        void Save();

        void SetIconState(bool isArchived);
    }
}
