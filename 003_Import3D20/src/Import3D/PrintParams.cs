/*
 * Holds one job's engraver settings, starts them at fixed defaults and then overlays values from
 * an INI-format settings file in the user's local application data folder. PrintJobView creates
 * one per render, calls Load, and reads the properties and per-pen records to build the job header
 * and pen table. Each INI section is applied in turn over the current values, so a later section
 * overrides only the keys it contains. Per-pen lists fill PenParams and ColorOrder by index.
 */
using System;
using Import3D.Model;

namespace Import3D
{
    public sealed class PrintParams
    {
        /// <summary>
        /// This constant sizes ColorOrder and PenParams and caps each per-pen list in Load;
        /// PrintJobView sends only the first eight of each.
        /// </summary>
        const int MaxPens = 16;

        public PrintParams(string jobname)
        {
            Init(jobname);
        }

        /// <summary>
        /// PrintJobView passes its formatted model, axis and value string here; AddJobNameCommand
        /// later keeps only its file name part.
        /// </summary>
        public string JobName { get; set; }
        public bool CenterImage { get; set; }
        public bool ColorInverted { get; set; }
        public int DitherType { get; set; }
        public uint FieldHeight { get; set; }
        public uint FieldWidth { get; set; }
        public uint FixtureHeight { get; set; }
        public uint FixtureType { get; set; }
        public uint ImageDensity { get; set; }
        public uint LaserID1 { get; set; }
        public uint LaserID2 { get; set; }
        public uint LaserID3 { get; set; }
        public uint MaterialCode { get; set; }
        public uint MaterialThickness { get; set; }
        public uint MergePages { get; set; }
        public uint ModelType { get; set; }
        public bool PageMirrored { get; set; }
        public uint PenModeSupport { get; set; }
        public uint PrintDirection { get; set; }
        public uint PrintMode { get; set; }
        public int RastMarkingAdj { get; set; }
        public uint RastMarkingAirAssist { get; set; }
        public uint RasterStrokeType { get; set; }
        public uint RasterStrokeMargin { get; set; }
        public uint Reduction { get; set; }
        public uint RotaryDiameter { get; set; }
        public uint RotationFactor { get; set; }
        public uint RotarySteps { get; set; }
        public bool SuperSpeed { get; set; }
        public uint TextureScale { get; set; }
        public uint VectorAcceleration { get; set; }
        public uint VectorCornerError { get; set; }
        public int VectCuttingAdj { get; set; }
        public uint VectCuttingAirAssist { get; set; }
        public int VectMarkingAdj { get; set; }
        public uint VectMarkingAirAssist { get; set; }
        public uint VectorOptimizer { get; set; }
        public uint VectorSimplification { get; set; }
        public uint[] ColorOrder { get; set; }
        public PensStruct[] PenParams { get; set; }

        /// <summary>
        /// Replaces both arrays with fresh ones, so calling it again discards all loaded pen data;
        /// every new PensStruct starts with all fields zero.
        /// </summary>
        public void Init(string jobname)
        {
            ColorOrder = new uint[MaxPens];
            PenParams = new PensStruct[MaxPens];

            for (var i = 0; i < MaxPens; ++i)
            {
                PenParams[i] = new PensStruct();
            }

            JobName = jobname;
            CenterImage = false;
            ColorInverted = false;
            DitherType = 0;
            FieldHeight = 0;
            FieldWidth = 0;
            FixtureType = 0;
            ImageDensity = 0;
            LaserID1 = 0;
            LaserID2 = 0;
            LaserID3 = 0;
            MaterialCode = 0;
            MaterialThickness = 10;
            MergePages = 0;
            ModelType = 0;
            PageMirrored = false;
            PenModeSupport = 0;
            // Stores the character code of 'D', which is 68; PrintJobView writes it back as the
            // letter in PRINTDIR.
            PrintDirection = Convert.ToUInt32('D');
            PrintMode = 0;
            RastMarkingAdj = 0;
            RastMarkingAirAssist = 0;
            RasterStrokeType = 0;
            RasterStrokeMargin = 0;
            Reduction = 0;
            RotaryDiameter = 0;
            RotationFactor = 0;
            RotarySteps = 0;
            SuperSpeed = false;
            TextureScale = 0;
            VectorAcceleration = 0;
            VectorCornerError = 0;
            VectCuttingAdj = 0;
            VectCuttingAirAssist = 0;
            VectMarkingAdj = 0;
            VectMarkingAirAssist = 0;
            VectorOptimizer = 0;
            VectorSimplification = 0;
        }

        /// <summary>
        /// Returns true whenever it completes. A non-numeric entry in a per-pen list throws out of
        /// it, because those lambdas parse without a fallback.
        /// </summary>
        public bool Load()
        {
            // The same fixed path under the local application data folder is read on every call.
            var userInfoPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELVEBEX\\Convert3D.las";

            var ini = new IniParser.Parser.IniDataParser();
            // A repeated key keeps its last value instead of being concatenated, sections may
            // repeat, and names match regardless of case. Parse errors don't throw. Keys that sit
            // before any section are accepted, but they are never read, because only Sections is
            // iterated below.
            ini.Configuration.AllowDuplicateSections = true;
            ini.Configuration.AllowDuplicateKeys = true;
            ini.Configuration.OverrideDuplicateKeys = true;
            ini.Configuration.AllowKeysWithoutSection = true;
            ini.Configuration.CaseInsensitive = true;
            ini.Configuration.ConcatenateDuplicateKeys = false;
            ini.Configuration.ThrowExceptionsOnError = false;

            var parser = new IniParser.FileIniDataParser(ini);
            var data = parser.ReadFile(userInfoPath);

            // Sections are applied in file order, and each Get passes the current property value
            // as its fallback, so a missing or unconvertible key leaves the earlier value in
            // place.
            foreach (var section in data.Sections)
            {
                // This is assigned unconditionally in each section, so the last section's name
                // decides ModelType.
                ModelType = EngraverModel.modelNumberFromName(section.SectionName);

                var keys = section.Keys;

                // The overload follows the fallback's type: bool properties use the integer-backed
                // bool reader, uint ones Get<uint> and int ones Get<int>. A negative value for a
                // uint key fails conversion and keeps the fallback.
                CenterImage = keys.Get("CenterImage", CenterImage);
                FixtureHeight = keys.Get("CustomHeightMils", FixtureHeight);
                DitherType = keys.Get("DitherType", DitherType);
                FixtureType = keys.Get("FixtureType", FixtureType);
                ImageDensity = keys.Get("ImageDensity", ImageDensity);
                ColorInverted = keys.Get("InvertColor", ColorInverted);
                LaserID1 = keys.Get<uint>("LaserWatts1", LaserID1); 
                LaserID2 = keys.Get<uint>("LaserWatts2", LaserID2); 
                LaserID3 = keys.Get<uint>("LaserWatts3", LaserID3); 
                PageMirrored = keys.Get("Mirror", PageMirrored);
                FieldHeight = keys.Get("PageHeight", FieldHeight);
                FieldWidth = keys.Get("PageWidth", FieldWidth);
                // A non-numeric PrintDir such as a letter fails the uint conversion and keeps the
                // current code.
                PrintDirection = keys.Get("PrintDir", PrintDirection);
                PrintMode = keys.Get("PrintMode", PrintMode);
                RasterStrokeType = keys.Get("RasterStrokeType", RasterStrokeType);
                RasterStrokeMargin = keys.Get("RasterStrokeMargin", RasterStrokeMargin);
                Reduction = keys.Get("Reduction", Reduction);
                RotaryDiameter = keys.Get("RotaryDiameter", RotaryDiameter);
                RotationFactor = keys.Get("RotaryFactor", RotationFactor);
                RotarySteps = keys.Get<uint>("RotarySteps", RotarySteps);
                SuperSpeed = keys.Get("SuperMode", SuperSpeed);
                TextureScale = keys.Get("Texture", TextureScale);
                VectorAcceleration = keys.Get("VectorAcceleration", VectorAcceleration);
                VectorCornerError = keys.Get("VectorCornerError", VectorCornerError);
                VectorOptimizer = keys.Get("VectorOptimizer", VectorOptimizer);
                VectorSimplification = keys.Get("VectorSimplify", VectorSimplification);
                MaterialCode = keys.Get("MaterialCode", MaterialCode);
                MaterialThickness = keys.Get("MaterialThickness", MaterialThickness);
                MergePages = keys.Get("MergePages", MergePages);
                PenModeSupport = keys.Get("PenModeSupport", PenModeSupport);
                RastMarkingAdj = keys.Get("RastMarkingAdj", RastMarkingAdj);
                RastMarkingAirAssist = keys.Get("RastMarkingAdjFlow", RastMarkingAirAssist);
                VectCuttingAdj = keys.Get("VectCuttingAdj", VectCuttingAdj);
                VectCuttingAirAssist = keys.Get("VectCuttingAirFlow", VectCuttingAirAssist);
                VectMarkingAdj = keys.Get("VectMarkingAdj", VectMarkingAdj);
                VectMarkingAirAssist = keys.Get("VectMarkingAirFlow", VectMarkingAirAssist);

                // Per-pen lists are whitespace-separated, one entry per pen starting at pen 0.
                // PenPowers=100 80 60 sets nPower1 of pens 0, 1 and 2 and leaves the rest
                // unchanged; entries past the sixteenth are ignored.
                keys.ForEachPen("PenPowers", MaxPens, (i, val) => PenParams[i].nPower1 = uint.Parse(val));
                keys.ForEachPen("PenPowers2", MaxPens, (i, val) => PenParams[i].nPower2 = uint.Parse(val));
                keys.ForEachPen("PenPowers3", MaxPens, (i, val) => PenParams[i].nPower3 = uint.Parse(val));
                keys.ForEachPen("PenSpeedsCips", MaxPens, (i, val) => PenParams[i].nSpeed = uint.Parse(val));
                keys.ForEachPen("PenRates", MaxPens, (i, val) => PenParams[i].nPPI = uint.Parse(val));
                keys.ForEachPen("PenKHz", MaxPens, (i, val) => PenParams[i].nKHz = uint.Parse(val));
                keys.ForEachPen("PenSimmer", MaxPens, (i, val) => PenParams[i].nSimmer = uint.Parse(val));
                keys.ForEachPen("PenWaveform", MaxPens, (i, val) => PenParams[i].nWaveForm = uint.Parse(val));
                // Signed fields parse with int.Parse, so negative entries are accepted here; in
                // the uint.Parse lists a negative entry throws.
                keys.ForEachPen("PenZDisp", MaxPens, (i, val) => PenParams[i].nZDisp = int.Parse(val));
                keys.ForEachPen("PenEnabled", MaxPens, (i, val) => PenParams[i].nState = uint.Parse(val));
                // ColorOrder is filled from the same kind of list, though it lives outside
                // PenParams.
                keys.ForEachPen("PenColorOrder", MaxPens, (i, val) => ColorOrder[i] = uint.Parse(val));
                keys.ForEachPen("PenColorIDs", MaxPens, (i, val) => PenParams[i].nColorID = int.Parse(val));
                keys.ForEachPen("PenAirAssist", MaxPens, (i, val) => PenParams[i].nAirAssist = int.Parse(val));
                keys.ForEachPen("PenLaser", MaxPens, (i, val) => PenParams[i].nLaserSel = uint.Parse(val));
                keys.ForEachPen("PenDefLaserMode", MaxPens, (i, val) => PenParams[i].nDefLaserMode = int.Parse(val));
                keys.ForEachPen("PenMode", MaxPens, (i, val) => PenParams[i].nMode = int.Parse(val));
            }

            return true;
        }
    }
}
