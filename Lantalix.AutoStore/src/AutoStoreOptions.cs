/*
 * Carries a boolean report switch and a report name string.
 */
namespace Lantalix.AutoStore
{
    public class AutoStoreOptions
    {
        public bool CreateReport { get; set; }
        public string ReportName { get; set; }
    }
}
