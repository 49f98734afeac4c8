/*
 * Holds one document's raw bytes together with its path, name and Guid.
 */
using System;

namespace Lantalix.AutoStore
{
    public class DocumentData
    {
        public byte[] Data { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }
    }
}
