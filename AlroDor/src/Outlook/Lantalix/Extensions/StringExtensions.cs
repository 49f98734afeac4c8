/*
 * String helpers that name exported message files, make file names unique on disk and classify
 * attachment names.
 */
using System.IO;
using AlroDor.Lantalix;

namespace Outlook.Lantalix.Extensions
{
	internal static class StringExtensions
	{
		public static string GetFilenameFromSubject(this string subject)
		{
			if (!string.IsNullOrWhiteSpace(subject))
			{
				// The ".msg" extension is added before the name goes through PathSanitizer, with
				// '_' as the replacement character. A null or blank subject gives "Untitled.msg".
				return PathSanitizer.SanitizeFilename(subject + ".msg", '_');
			}
			return "Untitled.msg";
		}

		internal static bool IsEmbeddedImage(this string filename)
		{
			// True when the name contains either fixed marker or an '@' anywhere.
			return filename.Contains("01CD76D8") || filename.Contains("01CD76DA") || filename.Contains("@");
		}

		internal static bool IsImage(this string filename)
		{
			// Lower-casing makes the match case-insensitive, so "scan.TIFF" counts. A name without
			// an extension yields "" and gives false.
			switch (Path.GetExtension(filename).ToLower())
			{
			case ".bmp":
			case ".gif":
			case ".jpeg":
			case ".jpg":
			case ".png":
			case ".tif":
			case ".tiff":
				return true;
			default:
				return false;
			}
		}

		public static string ToUniqueFileName(this string filename)
		{
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filename);
			string extension = Path.GetExtension(filename);
			string directoryName = Path.GetDirectoryName(filename);
			string candidate = filename;
			// Tries the name as given, then name(1), name(2) and so on in the same folder until no
			// such file exists. The file itself is not created here.
			for (int suffix = 1; File.Exists(candidate); suffix++)
			{
				candidate = Path.Combine(directoryName, $"{fileNameWithoutExtension}({suffix}){extension}");
			}
			return candidate;
		}
	}
}
