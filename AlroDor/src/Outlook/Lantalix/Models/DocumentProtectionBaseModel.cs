/*
 * Adds nothing to BaseModel and gives document protections their own type.
 */
namespace Outlook.Lantalix.Models
{
    public class DocumentProtectionBaseModel : BaseModel
    {
        
    }
}
