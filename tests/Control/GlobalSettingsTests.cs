/*
 * Loads the user's settings file from a unique temporary folder with GlobalSettings.Load. A
 * missing folder or a broken file gives the defaults. A complete file sets the values it holds,
 * while the others keep their defaults. Dispose deletes the folder after each test.
 */
using System;
using System.IO;
using Control.ViewModel;
using Xunit;

namespace Tests.Control
{
    /// <summary>The user's settings file. Writing it cannot run under Mono: its sounds' type holds a WPF MediaPlayer.</summary>
    public class GlobalSettingsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder, so tests never see each other's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Deletes the folder and everything in it, if a test created it.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void WithoutTheFolderOrAReadableFileTheDefaultsHold()
        {
            // The folder is not created before this call, so the file cannot exist.
            GlobalSettings settings = GlobalSettings.Load(Path.Combine(folder, "PELVEBEX", "settings.xml"));
            Assert.Equal("localhost", settings.ServerName);
            Assert.Empty(settings.AllowedSources);
            Assert.Empty(settings.Sounds);
            Assert.Equal(Imported.Model.XLS10, settings.GetPDFParams().ModelId);

            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "settings.xml");
            // The XML stops in the middle of an element, so it cannot be read and laser2 is not
            // used.
            File.WriteAllText(path, "<GlobalSettings><ServerName>laser2");
            Assert.Equal("localhost", GlobalSettings.Load(path).ServerName);
        }

        [Fact]
        public void TheFileGivesTheServerTheSelectedPageTheLogSourcesAndTheImportParameters()
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "settings.xml");
            // The json:Array attribute, from Json.NET's XML conversion, makes the single
            // AllowedSources element read as a one-element array.
            File.WriteAllText(path,
                "<GlobalSettings>" +
                "<ServerName>laser2</ServerName><SelectedJobId>6699</SelectedJobId><SelectedPageNo>1</SelectedPageNo>" +
                "<AllowedSources json:Array=\"true\" xmlns:json=\"http://james.newtonking.com/projects/json\">Server</AllowedSources>" +
                "<UseSpeechSynthesis>true</UseSpeechSynthesis><DiagDialogScroll>12.5</DiagDialogScroll>" +
                "<PDFParams><ModelId>264</ModelId><AllStrokesAsVectors>true</AllStrokesAsVectors><MaterialId>7</MaterialId></PDFParams>" +
                "</GlobalSettings>");

            GlobalSettings settings = GlobalSettings.Load(path);

            Assert.Equal("laser2", settings.ServerName);
            // The file's decimal 6699 is 0x1A2B.
            Assert.Equal(0x1A2Bu, settings.SelectedJobId);
            Assert.Equal(1, settings.SelectedPageNo);
            Assert.Equal(new[] { "Server" }, settings.AllowedSources);
            Assert.True(settings.UseSpeechSynthesis);
            Assert.Equal(12.5, settings.DiagDialogScroll);
            // The numeric ModelId of 264 in the file reads as the XLS10MW model.
            Assert.Equal(Imported.Model.XLS10MW, settings.GetPDFParams().ModelId);
            Assert.True(settings.GetPDFParams().AllStrokesAsVectors);
            Assert.Equal(7u, settings.GetPDFParams().MaterialId);
            Assert.Equal(1000, settings.LogMaxMessages);   // not in the file
            Assert.Empty(settings.Sounds);
        }
    }
}
