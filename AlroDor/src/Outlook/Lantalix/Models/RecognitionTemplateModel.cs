/*
 * A versioned template with default protection, security and workflow ids, and a list of index
 * definitions that starts empty.
 */
namespace Outlook.Lantalix.Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class RecognitionTemplateModel : TemplateModel
    {
        public Guid DefaultDocumentProtectionId { get; set; }
        
        public Guid DefaultSecurityId { get; set; }
        
        public Guid DefaultWorkflowId { get; set; }
        
        public List<IndexModel> Indexes { get; set; } = new List<IndexModel>();
    }
}
