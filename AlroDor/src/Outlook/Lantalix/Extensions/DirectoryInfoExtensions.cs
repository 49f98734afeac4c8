using System.IO;

namespace Outlook.Lantalix.Extensions
{
    internal static class DirectoryInfoExtensions
    {
        /// <summary>
        /// creates the directoy if it doesn't exist yet
        /// </summary>
        internal static void CreateIfNotExists(this DirectoryInfo directory)
        {
            // Checks the disk itself instead of the cached DirectoryInfo.Exists value, which can
            // be stale.
            if (Directory.Exists(directory.FullName)) return;
            directory.Create();
        }
    }
}
