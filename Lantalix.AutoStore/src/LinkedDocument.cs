/*
 * Names a link to a DocumentData, with IsParent marking its direction; Json.NET serialises the
 * linked document by reference.
 */
using Newtonsoft.Json;

namespace Lantalix.AutoStore
{
    public class LinkedDocument
    {
        public bool IsParent { get; set; }
        public string LinkName { get; set; }
        [JsonProperty( IsReference = true)]
        public DocumentData Document { get; set; }
    }
}
