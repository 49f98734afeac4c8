using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Outlook.Lantalix.Extensions;
using Xunit;

namespace AlroDor.Tests
{
    public class OutlookJobTests : OutlookTest
    {
        [Fact]
        public void StartUpCreatesTheWatchFolderAndScansTheConfiguredFolders()
        {
            Assert.True(Directory.Exists(WatchFolder));
            var mail = (MailItem)App.GetOrCreateFolder(WatchedAtStart).Items[1];
            WaitFor(() => mail.HasArchiveFlag());
        }
    }
}
