/*
 * Collects created-document entries and archive errors; both lists start empty, so callers can
 * append to them directly.
 */
using System.Collections.Generic;

namespace Lantalix.AutoStore
{
    public class AutoStoreReport
    {
        public List<DocumentCreatedReport> DocumentsCreated { get; set; } = new List<DocumentCreatedReport>();
        public List<ArchiveError> Errors { get; set; } = new List<ArchiveError>();
    }
}
