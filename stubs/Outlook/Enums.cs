// Stand-in for the Outlook enumerations the add-in names (Microsoft.Office.Interop.Outlook), with the members it uses.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDeletedItems,
        olFolderSentMail
    }

    public enum OlAttachmentType
    {
        olByValue,
        olOLE
    }

    public enum OlUserPropertyType
    {
        olText,
        olYesNo
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry,
        olExchangeRemoteUserAddressEntry,
        olSmtpAddressEntry
    }
}
