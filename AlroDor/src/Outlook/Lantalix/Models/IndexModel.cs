/*
 * Describes one index field of a recognition template: its name, format, display and validation
 * switches, and mail fields through MailIndexes.
 */
namespace Outlook.Lantalix.Models
{
    using System.Collections.Generic;

    public class IndexModel
    {
        public string Description { get; set; }
        public string ExpectedFormat { get; set; }
        public bool Hidden { get; set; }
        public bool Informative { get; set; }
        public bool IsMultiIndex { get; set; }
        public IndexFetching MailIndexes { get; set; }
        public bool Mandatory { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is never null unless set that way.
        /// </summary>
        public List<string> PossibleIndexValues { get; set; } = new List<string>();
        public bool ReadOnly { get; set; }
    }
}
