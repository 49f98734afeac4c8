/*
 * A versioned template tagged with the group it belongs to.
 */
namespace Outlook.Lantalix.Models
{
    public class TemplateModel : VersionBaseModel
    {
        public string TemplateGroup { get; set; }
    }
}
