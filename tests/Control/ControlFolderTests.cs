/*
 * Checks Control's build output folder for Control.exe and for the programs and files it needs
 * beside it. The path goes four levels up from the test's own output folder and into
 * 002_Control\bin\Debug\net48.
 */
using System;
using System.IO;
using Xunit;

namespace Tests.Control
{
    /// <summary>Control starts Import3D (3D import) and ServiceController (the diagnostics' service buttons) from its own folder.</summary>
    public class ControlFolderTests
    {
        private static readonly string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "..", "002_Control", "bin", "Debug", "net48"));

        [Fact]
        public void TheProgramsControlStartsStandBesideItWithTheirFiles()
        {
            // The folder is passed as the assertion message, so a failure shows where the test
            // looked.
            Assert.True(File.Exists(Path.Combine(folder, "Control.exe")), folder);
            // Each file's name is its assertion message, so a failure names the missing file.
            foreach (string file in new[] { "Import3D.exe", "import3d_text.ods", "HelixToolkit.Wpf.dll", "INIFileParser.dll", "ServiceController.exe" })
                Assert.True(File.Exists(Path.Combine(folder, file)), file);
        }
    }
}
