/*
 * Checks the archiving rules on index view models, subject-derived file names, unique file
 * numbering and CleanDefaults pruning of an AutoStore configuration. Each test builds its objects
 * in place and asserts one outcome. Only the unique-name test touches the disk, in a subfolder of
 * the run folder that TestRun clears once per run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lantalix.AutoStore;
using Outlook.Dialogs.Models;
using Outlook.Lantalix.Extensions;
using Xunit;

namespace AlroDor.Tests
{
    public class RuleTests : TestRun
    {
        /// <summary>
        /// The cases expect a whitespace-only value to count as missing, a multi index to pass even
        /// when mandatory and empty, an empty optional value to pass, and an unanchored pattern
        /// such as \d to pass on a partial match.
        /// </summary>
        [Theory]
        [InlineData(true, false, null, " ", false)]
        [InlineData(true, true, null, "", true)]
        [InlineData(false, false, null, "", true)]
        [InlineData(false, false, @"^\d+$", "12a", false)]
        [InlineData(true, false, @"\d", "a1b", true)]
        public void IndexFormatCheck(bool mandatory, bool multi, string format, string data, bool correct)
        {
            var index = new IndexViewModel { Mandatory = mandatory, IsMultiIndex = multi, ExpectedFormat = format, Data = data };
            Assert.Equal(correct, index.IndexIsCorrect);
        }

        /// <summary>
        /// The cases expect no filtering below three characters ("am" keeps all three), then a
        /// case-insensitive substring match ("AMS" keeps Amsterdam, "dam" keeps both cities ending
        /// in it).
        /// </summary>
        [Theory]
        [InlineData("am", "Amsterdam|Rotterdam|Berlin")]
        [InlineData("AMS", "Amsterdam")]
        [InlineData("dam", "Amsterdam|Rotterdam")]
        public void PossibleValuesAreFilteredFromThreeCharacters(string data, string values)
        {
            var index = new IndexViewModel { PossibleValues = new List<string> { "Amsterdam", "Rotterdam", "Berlin" }, Data = data };
            Assert.Equal(values, string.Join("|", index.PossibleValues));
        }

        /// <summary>
        /// Each invalid character becomes one underscore, so the eight characters of the second
        /// case give eight underscores, and a whitespace-only subject falls back to Untitled.
        /// </summary>
        [Theory]
        [InlineData("Re: a/b\\c", "Re_ a_b_c.msg")]
        [InlineData("<>\"|?*\t\u0001", "________.msg")]
        [InlineData(" ", "Untitled.msg")]
        public void FileNameFromSubject(string subject, string fileName) => Assert.Equal(fileName, subject.GetFilenameFromSubject());

        [Fact]
        public void UniqueFileNameCountsPastExistingFiles()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Folder, "unique")).FullName;
            var name = Path.Combine(folder, "a.pdf");
            // A free path comes back unchanged; once a.pdf and a(1).pdf exist, numbering continues
            // to a(2).pdf.
            Assert.Equal(name, name.ToUniqueFileName());
            File.WriteAllText(name, "");
            File.WriteAllText(Path.Combine(folder, "a(1).pdf"), "");
            Assert.Equal(Path.Combine(folder, "a(2).pdf"), name.ToUniqueFileName());
        }

        [Fact]
        public void CleanDefaultsDropsUnnamedTemplatesAndEmptyIndexes()
        {
            var set = new DocumentSet
            {
                Template = new TemplateInfo(),
                Security = new TemplateInfo { Name = "Staff" },
                DataProtection = "",
                Indexes = { new IndexInfo { Name = "a" }, new IndexInfo { Name = "b", Data = "" }, new IndexInfo { Name = "c", Data = "x" } }
            };
            // The empty first set is included so that pruning a set with no values set is
            // exercised too.
            new AutoStore { DocumentSets = { new DocumentSet(), set } }.CleanDefaults();
            // A template without a name becomes null, while a named one is kept; an empty
            // DataProtection becomes null, and indexes whose Data is null or empty are removed.
            Assert.Null(set.Template);
            Assert.Equal("Staff", set.Security.Name);
            Assert.Null(set.DataProtection);
            Assert.Equal("c", set.Indexes.Single().Name);
        }
    }
}
