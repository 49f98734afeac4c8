/*
 * Top-level input: report options plus document sets, whose list starts empty.
 */
using System.Collections.Generic;

namespace Lantalix.AutoStore
{
    public class AutoStore
    {
        public AutoStoreOptions Options { get; set; }
        public List<DocumentSet> DocumentSets { get; set; } = new List<DocumentSet>();
    }
}
