using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using CommonCS;
using Newtonsoft.Json;

namespace Control.ViewModel
{
    /// <summary>
    /// The user's settings of the client (the server, the selected page, the log's filter, sounds, the last import
    /// parameters), kept in an XML file: written as the JSON of this object turned into XML.
    /// </summary>
    public class GlobalSettings : IDisposable
    {
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore,   // an empty list or dictionary reads back as null: keep the default
        };

        private string path;
        private string savedText;

        public string ServerName { get; set; } = "localhost";
        public string Username { get; set; }
        public uint SelectedJobId { get; set; }
        public int SelectedPageNo { get; set; }
        public bool TestMode { get; set; }
        public bool UseSpeechSynthesis { get; set; }
        public double DiagDialogScroll { get; set; }
        public List<string> AllowedSources { get; set; } = new List<string>();
        public string LogTimePeriod { get; set; }
        public int LogMaxMessages { get; set; } = 1000;

        /// <summary>The sound played on a job's event, by the event's name.</summary>
        public Dictionary<string, SoundVM> Sounds { get; set; } = new Dictionary<string, SoundVM>();

        public PDFParams PDFParams { get; set; }
        public DXFParams DXFParams { get; set; }
        public PDFDXFParams ThreeDParams { get; set; }
        public DXFParams GCodeParams { get; set; }

        public PDFParams GetPDFParams() => PDFParams ?? (PDFParams = new PDFParams(Imported.Model.XLS10));
        public DXFParams GetDXFParams() => DXFParams ?? (DXFParams = new DXFParams(Imported.Model.XLS10));
        public PDFDXFParams GetThreeDParams() => ThreeDParams ?? (ThreeDParams = new PDFDXFParams(Imported.Model.XLS10));
        public DXFParams GetGCodeParams() => GCodeParams ?? (GCodeParams = new DXFParams(Imported.Model.XLS10));

        /// <summary>The settings in the file, or the defaults when there is no such file or it cannot be read.</summary>
        public static GlobalSettings Load(string path)
        {
            GlobalSettings settings = null;
            try
            {
                if (File.Exists(path))
                {
                    string json = JsonConvert.SerializeXNode(XDocument.Load(path).Root, Formatting.None, true);
                    settings = JsonConvert.DeserializeObject<GlobalSettings>(json, jsonSettings);
                }
            }
            catch (Exception x)
            {
                ("Reading " + path + ": " + x.Message).Trace();
            }
            settings = settings ?? new GlobalSettings();
            settings.path = path;
            return settings;
        }

        private string ToXml()
        {
            return JsonConvert.DeserializeXNode(JsonConvert.SerializeObject(this, jsonSettings), "GlobalSettings", true).ToString();
        }

        public void Save()
        {
            string text = ToXml();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, text);
                savedText = text;
            }
            catch (Exception x)
            {
                ("Writing " + path + ": " + x.Message).Trace();
            }
        }

        /// <summary>Saves the settings when they differ from those last written.</summary>
        public void SaveIfNeeded()
        {
            if (ToXml() != savedText)
                Save();
        }

        public void Dispose()
        {
            SaveIfNeeded();
        }
    }
}
