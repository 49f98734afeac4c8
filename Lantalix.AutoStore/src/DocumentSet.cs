/*
 * Groups documents with the templates, index values and links to apply to them; the document,
 * index and link lists start empty.
 */
using System.Collections.Generic;

namespace Lantalix.AutoStore
{
    public class DocumentSet
    {
        public TemplateInfo Template { get; set; }
        public TemplateInfo Security { get; set; }
        public TemplateInfo Workflow { get; set; }
        /// <summary>
        /// This is a plain string, unlike the TemplateInfo properties, so it carries no version.
        /// </summary>
        public string DataProtection { get; set; }
        public List<DocumentData> Documents { get; set; } = new List<DocumentData>();
        public List<IndexInfo> Indexes { get; set; } = new List<IndexInfo>();
        public List<LinkedDocument> LinkedDocuments { get; set; } = new List<LinkedDocument>();
    }
}
