using System;

namespace AlroDor.Dialogs.Extensions
{
    internal static class StringExtensions
    {
        /// <summary>
        /// The overload that .NET Framework lacks; an empty value is contained in every string.
        /// </summary>
        public static bool Contains(this string source, string value, StringComparison comparisonType)
        {
            return source.IndexOf(value, comparisonType) >= 0;
        }
    }
}
