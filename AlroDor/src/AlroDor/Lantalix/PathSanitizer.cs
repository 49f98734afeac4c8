using System.Linq;

namespace AlroDor.Lantalix
{
    internal static class PathSanitizer
    {
        /// <summary>
        /// The characters a Windows file name cannot hold, listed here because the archive stores
        /// the name on Windows whatever system the add-in runs on.
        /// </summary>
        private static readonly char[] InvalidFilenameChars =
            Enumerable.Range(0, 32).Select(c => (char)c).Concat("<>:\"/\\|?*").ToArray();

        public static string SanitizeFilename(string filename, char replacement)
        {
            return new string(filename.Select(c => InvalidFilenameChars.Contains(c) ? replacement : c).ToArray());
        }
    }
}
