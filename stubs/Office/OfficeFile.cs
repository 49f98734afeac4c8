// Shared part of the Word, Excel and PowerPoint stand-ins (Document, Workbook, Presentation): a file held
// in memory as its text, with its name, folder, saved state and custom document properties.
using System.IO;
using Microsoft.Office.Core;

namespace Stubs.Office
{
    internal class OfficeFile
    {
        public OfficeFile(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        /// <summary>The folder of the file; empty until first saved.</summary>
        public string Path { get; private set; } = string.Empty;
        public bool Saved { get; private set; }
        public string Text { get; private set; } = string.Empty;
        public DocumentProperties CustomDocumentProperties { get; } = new DocumentProperties();

        public static OfficeFile Open(string path)
        {
            var file = new OfficeFile(System.IO.Path.GetFileName(path)) { Text = File.ReadAllText(path) };
            file.Bind(path);
            return file;
        }

        public void Type(string text)
        {
            Text += text;
            Saved = false;
        }

        /// <summary>A file never saved goes under its name into the current working folder.</summary>
        public void Save() =>
            SaveAs(Path.Length == 0 ? System.IO.Path.Combine(Directory.GetCurrentDirectory(), Name) : System.IO.Path.Combine(Path, Name));

        public void SaveAs(string path)
        {
            SaveCopyAs(path);
            Bind(path);
        }

        public void SaveCopyAs(string path) => File.WriteAllText(path, Text);

        private void Bind(string path)
        {
            var fullPath = System.IO.Path.GetFullPath(path);
            Name = System.IO.Path.GetFileName(fullPath);
            Path = System.IO.Path.GetDirectoryName(fullPath);
            Saved = true;
        }
    }
}
