/*
 * Loads the English texts from the Control build's table and checks that every id the code uses
 * resolves. It also checks that the file-dialog filters are well formed and that the import filter
 * covers each handled extension.
 */
using System;
using System.IO;
using CommonCS;
using Xunit;

namespace Tests.Control
{
    /// <summary>Control's text table (controlui_text.ods beside Control.exe, sheet ControlUI, English), as MainWindowVM.Start loads it.</summary>
    public class TextTableTests
    {
        /// <summary>
        /// Four levels up from the test's output folder, then into the Control project's Debug
        /// net48 build.
        /// </summary>
        private static readonly string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "..", "002_Control", "bin", "Debug", "net48"));

        /// <summary>
        /// Both tests use these ids: each must resolve, and each must parse as a filter.
        /// </summary>
        private static readonly string[] filters = { "openfiledialog-filter-jobs-emfpdfdxf", "savefiledialog-filter-zip" };

        private static PELVEBEXText Load()
        {
            var text = new PELVEBEXText();
            text.Load(Path.Combine(folder, "controlui_text.ods"), "ControlUI", "English");
            return text;
        }

        [Fact]
        public void EachIdTheCodeAsksForHasItsText()
        {
            var text = Load();
            // A text equal to its id counts as missing.
            foreach (string id in new[]
            {
                "areyousure-delete-job", "areyousure-delete-job-single", "areyousure-delete-job-many",   // deleting jobs
                "cannot-delete-permanent", "thumbs-cant-delete-perm",
                "version-short", "super-speed", "zcalib-presstrain", "login-errorString-operated",       // lasers, peripherals, Z, login
                "LPS-warning", "Super-Speed-deflection",                                                 // status line, SuperSpeed's status
                "unexpected error",                                                                      // PELVEBEXMessageBox.ShowError
            })
                Assert.NotEqual(id, text[id]);
            foreach (string id in filters)
                Assert.NotEqual(id, text[id]);
            // The error text takes the message through its {0} placeholder.
            Assert.Contains("disk is full", string.Format(text["unexpected error"], "disk is full"));
        }

        [Fact]
        public void TheFileDialogsFiltersAreDescriptionAndPatternPairsAndTheImportOneListsWhatImportHandles()
        {
            var text = Load();
            foreach (string id in filters)
            {
                string[] parts = text[id].Split('|');
                // Description and pattern pairs give an even count of parts; on failure the whole
                // text is shown.
                Assert.True(parts.Length % 2 == 0, text[id]);
                for (int i = 0; i < parts.Length; i += 2)
                {
                    Assert.NotEmpty(parts[i]);
                    // The patterns in a pair are separated by ';' and each must start with "*.".
                    Assert.All(parts[i + 1].Split(';'), pattern => Assert.StartsWith("*.", pattern));
                }
            }
            foreach (string extension in new[] { "emf", "json", "tmp", "pdf", "dxf", "3ds", "stl", "obj", "lwo", "gcode", "nc", "ngc" })
                Assert.Contains("*." + extension + ";", text[filters[0]] + ";");
        }
    }
}
