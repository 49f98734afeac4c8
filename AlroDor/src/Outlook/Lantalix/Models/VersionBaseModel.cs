/*
 * Adds a version number to BaseModel. Name "Invoice" with Version 3 prints "Invoice (v3)", and an
 * empty Name prints "".
 */
using System;

namespace Outlook.Lantalix.Models
{
    public abstract class VersionBaseModel : BaseModel
    {
        public int Version { get; set; }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.Name))
            {
                return $"{this.Name} (v{this.Version})";
            }

            return string.Empty;
        }
    }
}
