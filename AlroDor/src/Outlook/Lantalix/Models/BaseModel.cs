/*
 * Base of the protection and versioned models: an Id, Name and Description.
 */
using System;

namespace Outlook.Lantalix.Models
{
    public abstract class BaseModel
    {
        public string Description { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
