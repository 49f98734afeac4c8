/*
 * Pairs a request Guid with an error message for the report's error list.
 */
using System;

namespace Lantalix.AutoStore
{
    public class ArchiveError
    {
        public Guid RequestId { get; set; }
        public string Message { get; set; }
    }
}
