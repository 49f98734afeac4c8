/*
 * Describes one index field by name, holding a Data string or a Values list.
 */
using System.Collections.Generic;

namespace Lantalix.AutoStore
{
    public class IndexInfo
    {
        public string Name { get; set; }
        public string Data { get; set; }
        public List<string> Values { get; set; }
        public bool isHidden { get; set; }
        /// <summary>
        /// Defaults to true, so an index counts as enabled unless it is switched off.
        /// </summary>
        public bool enabled { get; set; } = true;
    }
}
