using System;
using System.IO;

namespace AlroDor.Tests
{
    /// <summary>
    /// Points ApplicationData, LocalApplicationData and the temp folder (Mono reads them from
    /// XDG_CONFIG_HOME, XDG_DATA_HOME and TMPDIR) at a folder of this test run before the add-in
    /// reads them. Every test class derives from it.
    /// </summary>
    public abstract class TestRun
    {
        public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "run");

        static TestRun()
        {
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Set("XDG_CONFIG_HOME", "appdata");
            Set("XDG_DATA_HOME", "localappdata");
            Set("TMPDIR", "temp");
        }

        private static void Set(string variable, string name)
        {
            var path = Directory.CreateDirectory(Path.Combine(Folder, name)).FullName;
            Environment.SetEnvironmentVariable(variable, path);
        }
    }
}
