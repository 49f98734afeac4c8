/*
 * Records one created document by its request Guid, with the id and name of each applied archive,
 * security and workflow template and of the document protection.
 */
using System;

namespace Lantalix.AutoStore
{
    public class DocumentCreatedReport
    {
        /// <summary>
        /// This is the same Guid type as ArchiveError.RequestId, so one request can be matched
        /// across both report lists.
        /// </summary>
        public Guid RequestId { get; set; }
        public long LantalixId { get; set; }
        public long ArchiveTemplateId { get; set; }
        public string ArchiveTemplateName { get; set; }
        public long SecurityTemplateId { get; set; }
        public string SecurityTemplateName { get; set; }
        public long WorkflowTemplateId { get; set; }
        public string WorkflowTemplateName { get; set; }
        public long DocumentProtectionId { get; set; }
        public string DocumentProtectionName { get; set; }
    }
}
