namespace Outlook.Dialogs.Models
{
    /// <summary>
    /// Members are numbered 0 to 5 by their order, so inserting one shifts the numbers after it.
    /// </summary>
    public enum ArchiveOption
    {
        EmailOnly,
        EmailAndAttachnemts,
        AttachmentsOnly,
        EmailAndAttachmentsSeperatly,
        Document,
        NoArchive
    }
}
