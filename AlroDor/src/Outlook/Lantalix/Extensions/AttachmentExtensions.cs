/*
 * Helpers for single Outlook attachments. They read a named MAPI property as a string, tell inline
 * images referenced from the HTML body and OLE objects apart from real attachments, and save an
 * attachment to a new temp file.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.IO;

namespace Outlook.Lantalix.Extensions
{
    internal static class AttachmentExtensions
    {
        internal static string GetProperty(this Attachment attachment, string property)
        {
            // A null or empty property name gives an empty string. A property whose value is not a
            // string throws on the cast.
            if (string.IsNullOrEmpty(property))
            {
                return string.Empty;
            }

            return (string)attachment.PropertyAccessor.GetProperty(property);
        }

        public static bool IsEmbeddedImage(this Attachment attachment, string body)
        {
            // The match ignores case, e.g. "Logo.PNG" matches a body containing "cid:logo.png".
            return attachment.FileName.IsImage()
                && body.ToLowerInvariant().Contains($"cid:{attachment.FileName.ToLowerInvariant()}");
        }

        public static bool IsEmbeddedOLE(this Attachment attachment)
        {
            return attachment.Type == OlAttachmentType.olOLE;
        }

        internal static Tuple<string, FileInfo> Save(this Attachment attachment)
        {
            // Path.GetTempFileName creates the file, which is then overwritten. The caller owns
            // the file and must delete it.
            var tempFile = new FileInfo(Path.GetTempFileName());

            attachment.SaveAsFile(tempFile.FullName);

            return Tuple.Create(attachment.FileName, tempFile);
        }
    }
}
