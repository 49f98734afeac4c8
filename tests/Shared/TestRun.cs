using System;
using System.IO;

namespace AlroDor.Tests
{
    /// <summary>
    /// Points ApplicationData and LocalApplicationData (Mono reads them from XDG_CONFIG_HOME and
    /// XDG_DATA_HOME) at a folder of this test run before the add-in reads them. Every test class
    /// derives from it. Mono reads the temp folder once, before any test: the test command sets it.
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
        }

        private static void Set(string variable, string name)
        {
            var path = Directory.CreateDirectory(Path.Combine(Folder, name)).FullName;
            Environment.SetEnvironmentVariable(variable, path);
        }
    }
}
