/*
 * Holds three constant string keys sharing an "Sd-" prefix, exposed as read-only static
 * properties.
 */
namespace AlroDor.Lantalix
{
    internal static class Flags
    {
        public static string ArchiveFlag { get; } = "Sd-archived";
        public static string ArchiveOnSend { get; } = "Sd-archiveonsend";
        public static string CurrentUser { get; } = "Sd-currentuser";
    }
}
