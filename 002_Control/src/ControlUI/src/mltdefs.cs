/*
 * Defines string keys for device mode parameters as static readonly fields of one static class.
 * Each key is built by passing a literal through TEXT, which returns its argument unchanged, so
 * every key equals its literal. The class also has its own SZSIGNAL and SZGLOBAL helpers, which
 * build prefixed names the same way as the signals class. The fields are set in textual order
 * during type initialization, the first time the class is touched. Because the helpers are methods
 * rather than fields, that order cannot change any value.
 */
namespace Imported
{
    /// <summary>
    /// Static, so it cannot be instantiated, and its members are reached through the type name; for
    /// example, lasfiledefs.DM_NDENSITY yields "Density".
    /// </summary>
    public static class lasfiledefs
    {
        // lasfiledefs.h
        // corresponds with signals.h
        public static string SZSIGNAL(string s) { return "UCP." + s; }
        /// <summary>
        /// TEXT hands back the same string reference it receives, so TEXT("Orientation") is
        /// "Orientation" and a null argument comes back as null. SZSIGNAL above turns "X" into
        /// "UCP.X", and SZGLOBAL below turns it into "Global\UCP.X", where the verbatim literal
        /// keeps the backslash as written. These three helpers are separate copies of the ones in
        /// signals, so editing a prefix here does not change names built there, and the reverse
        /// holds too.
        /// </summary>
        public static string TEXT(string s) { return s; }

        // Global .NET signals (these correspond with 'global' constants defined in signals.h)
        // Must prepend 'Global\' in C# and 'Local\' is the default in C/C++ on Windows
        public static string SZGLOBAL(string s) { return @"Global\UCP." + s; }

        // device mode parameters (these need to be kept in sync with device mode member variables)
        public static readonly string DM_WORIENTATION = TEXT("Orientation");
        /// <summary>
        /// These keys are static readonly rather than const, so their values exist only after type
        /// initialization. They cannot be used as switch case labels or attribute arguments, and
        /// code that dispatches on them has to compare with equality tests instead.
        /// </summary>
        public static readonly string DM_WPAGEHEIGHT = TEXT("PageHeight");
        public static readonly string DM_WPAGEWIDTH = TEXT("PageWidth");
        public static readonly string DM_NESTIMATORMACHINE = TEXT("EstimatorMachine");
        public static readonly string DM_NESTIMATORLASERMODE = TEXT("EstimatorLaserMode");
        /// <summary>
        /// The key "3DPwrCalib" starts with a digit and does not follow the field name. Anything
        /// that reads these keys sees only the string, so renaming the field leaves the key as it
        /// is, while editing the literal changes the key.
        /// </summary>
        public static readonly string DM_NPWRCALIB = TEXT("3DPwrCalib");
        public static readonly string DM_BAUTOSTART = TEXT("AutoStart");
        public static readonly string DM_BCENTERIMAGE = TEXT("CenterImage");
        public static readonly string DM_NCONTRAST = TEXT("Contrast");
        public static readonly string DM_BCOMPRESS = TEXT("Compress");
        public static readonly string DM_NCUSTOMHEIGHTMILS = TEXT("CustomHeightMils");
        public static readonly string DM_NDEFINITION = TEXT("Definition");
        public static readonly string DM_NDENSITY = TEXT("Density");
        /// <summary>
        /// DisableLaser1 and DisableLaser2 are two separate keys with their own fields; adding
        /// another laser would need a new field and a new literal, because nothing here generates
        /// numbered keys.
        /// </summary>
        public static readonly string DM_BDISABLELASER1 = TEXT("DisableLaser1");
        public static readonly string DM_BDISABLELASER2 = TEXT("DisableLaser2");
        public static readonly string DM_NDITHERTYPE = TEXT("DitherType");
        /// <summary>
        /// Field names and key text do not follow one pattern. DM_ULDPI16 is "DPI" while DM_ULDPI32
        /// below is "ScanResolution"; DM_ULLPI16 is "LPI" while DM_ULLPI32 is "Resolution";
        /// DM_NENHANCETYPE is "Enhanced". Always check the literal when matching a stored key.
        /// </summary>
        public static readonly string DM_ULDPI16 = TEXT("DPI");
        public static readonly string DM_BDUALHEADINSTALLED = TEXT("DualHeadInstalled");
        public static readonly string DM_NENHANCETYPE = TEXT("Enhanced");
        public static readonly string DM_NEXHAUSTFACTOR = TEXT("ExhaustFactor");
        public static readonly string DM_NFIXTURETYPE = TEXT("FixtureType");
        public static readonly string DM_NFRAMERASTERS = TEXT("FrameRasters");
        public static readonly string DM_NIMAGEDENSITY = TEXT("ImageDensity");
        public static readonly string DM_BINVERTCOLOR = TEXT("InvertColor");
        /// <summary>
        /// LaserMode is a single key, whereas the three LaserWatts keys that follow are numbered 1
        /// to 3 in their literals as well as in their field names.
        /// </summary>
        public static readonly string DM_NLASERMODE = TEXT("LaserMode");
        public static readonly string DM_NLASERWATTS1 = TEXT("LaserWatts1");
        public static readonly string DM_NLASERWATTS2 = TEXT("LaserWatts2");
        public static readonly string DM_NLASERWATTS3 = TEXT("LaserWatts3");
        public static readonly string DM_NLLTWEAK = TEXT("LLTweak");
        public static readonly string DM_ULLPI16 = TEXT("LPI");
        public static readonly string DM_NMATERIALCODE = TEXT("MaterialCode");
        public static readonly string DM_NMATERIALORIGIN = TEXT("MaterialOrigin");
        public static readonly string DM_NMATERIALTHICKNESS = TEXT("MaterialThickness");
        public static readonly string DM_NMECHTWEAK = TEXT("MechTweak");
        public static readonly string DM_NMERGEPAGES = TEXT("MergePages");
        public static readonly string DM_BMETRICPAGE = TEXT("MetricPage");
        public static readonly string DM_BMIRROR = TEXT("Mirror");
        public static readonly string DM_BOVERRIDE = TEXT("Override");
        public static readonly string DM_NPENMODESUPPORT = TEXT("PenModeSupport");
        public static readonly string DM_NPRINTDIR = TEXT("PrintDir");
        public static readonly string DM_NPRINTMODE = TEXT("PrintMode");
        public static readonly string DM_NRASTERDIR = TEXT("RasterDir");
        public static readonly string DM_NRASTEROPTIMIZER = TEXT("RasterOptimizer");
        public static readonly string DM_NRASTERSTROKEMARGIN = TEXT("RasterStrokeMargin");
        public static readonly string DM_NRASTERSTROKETYPE = TEXT("RasterStrokeType");
        public static readonly string DM_NRASTMARKINGADJ = TEXT("RastMarkingAdj");
        public static readonly string DM_NRASTMARKINGAIRFLOW = TEXT("RastMarkingAirFlow");
        public static readonly string DM_NREDUCTION = TEXT("Reduction");
        /// <summary>
        /// DM_ULLPI32 stores under "Resolution", which is not the same key as DM_ULLPI16's "LPI"
        /// above, even though both field names carry LPI.
        /// </summary>
        public static readonly string DM_ULLPI32 = TEXT("Resolution");
        public static readonly string DM_BROTARY = TEXT("Rotary");
        public static readonly string DM_NROTARYDIAMETER = TEXT("RotaryDiameter");
        public static readonly string DM_NROTARYFACTOR = TEXT("RotaryFactor");
        public static readonly string DM_NROTARYOVERLAP = TEXT("RotaryOverlap");
        public static readonly string DM_NROTARYSTEPS = TEXT("RotarySteps");
        public static readonly string DM_NROTORCIRCUMFERENCE = TEXT("RotorCircumference");
        /// <summary>
        /// DM_ULDPI32 stores under "ScanResolution", which is not the same key as DM_ULDPI16's
        /// "DPI" above, even though both field names carry DPI.
        /// </summary>
        public static readonly string DM_ULDPI32 = TEXT("ScanResolution");
        public static readonly string DM_NSHOULDERCUSTOMFLAG = TEXT("ShoulderCustomFlag");
        public static readonly string DM_NSHOULDERMILS = TEXT("ShoulderMils");
        public static readonly string DM_NSHOULDERPROFILE = TEXT("ShoulderProfile");
        public static readonly string DM_NSHOULDERRESOURCEID = TEXT("ShoulderResourceID");
        public static readonly string DM_BSUPERMODE = TEXT("SuperMode");
        public static readonly string DM_NTEXTURE = TEXT("Texture");
        public static readonly string DM_BTUNINGOVERRIDE = TEXT("TuningOverride");
        public static readonly string DM_BUSEZPOS = TEXT("UseZPos");
        public static readonly string DM_NVECTCUTTINGADJ = TEXT("VectCuttingAdj");
        public static readonly string DM_NVECTCUTTINGAIRFLOW = TEXT("VectCuttingAirFlow");
        public static readonly string DM_NVECTMARKINGADJ = TEXT("VectMarkingAdj");
        public static readonly string DM_NVECTMARKINGAIRFLOW = TEXT("VectMarkingAirFlow");
        public static readonly string DM_NVECTORACCELERATION = TEXT("VectorAcceleration");
        public static readonly string DM_NVECTORCORNERERROR = TEXT("VectorCornerError");
        public static readonly string DM_NVECTOROPTIMIZER = TEXT("VectorOptimizer");
        public static readonly string DM_NVECTORPERFORMANCE = TEXT("VectorPerformance");
        public static readonly string DM_NVECTORSIMPLIFY = TEXT("VectorSimplify");
        public static readonly string DM_NVECTORXSCALE = TEXT("VectorXScale");
        public static readonly string DM_NVECTORYSCALE = TEXT("VectorYScale");
        public static readonly string DM_NYAGPULSE = TEXT("YagPulse");
        /// <summary>
        /// Every key from here through DM_NPENDUTYCYCLE begins with "Pen", even where the field
        /// name does not, as with DM_NFIBERPOWER ("PenFiberPowers"), DM_NAIRASSIST
        /// ("PenAirAssist"), DM_NLASERTYPE ("PenLaser") and DM_NCOLORORDER ("PenColorOrder").
        /// DM_NPENMODESUPPORT, declared earlier, also begins with "Pen".
        /// </summary>
        public static readonly string DM_NPENPOWER = TEXT("PenPowers");
        public static readonly string DM_NPENPOWER2 = TEXT("PenPowers2");
        public static readonly string DM_NPENPOWER3 = TEXT("PenPowers3");
        /// <summary>
        /// DM_NPENSPEED and DM_FPENSPEED differ only by the N or F letter in the field name, yet
        /// they carry different keys, "PenSpeedsCips" and "PenSpeedPct10ths". Picking the wrong
        /// field addresses a different stored value.
        /// </summary>
        public static readonly string DM_NPENSPEED = TEXT("PenSpeedsCips");
        public static readonly string DM_FPENSPEED = TEXT("PenSpeedPct10ths");
        /// <summary>
        /// DM_NPENPPI maps to "PenRates"; the field name's PPI does not appear in the key.
        /// </summary>
        public static readonly string DM_NPENPPI = TEXT("PenRates");
        public static readonly string DM_NPENKHZ = TEXT("PenKHz");
        public static readonly string DM_NPENSIMMER = TEXT("PenSimmer");
        public static readonly string DM_NPENWAVEFORM = TEXT("PenWaveform");
        public static readonly string DM_NPENZDISP = TEXT("PenZDisp");
        public static readonly string DM_NPENMODE = TEXT("PenMode");
        public static readonly string DM_NPENMODENORM = TEXT("PenModeNorm");
        public static readonly string DM_NPENMODEOTHER = TEXT("PenModeOther");
        /// <summary>
        /// DM_NPENCOLOR and DM_SZPENCOLOR are separate keys, "PenColorValue" and "PenColorName".
        /// When stored, the literal tells them apart, not the N or SZ in the field name.
        /// </summary>
        public static readonly string DM_NPENCOLOR = TEXT("PenColorValue");
        public static readonly string DM_SZPENCOLOR = TEXT("PenColorName");
        public static readonly string DM_NPENDEFLASERMODE = TEXT("PenDefLaserMode");
        public static readonly string DM_NFIBERPOWER = TEXT("PenFiberPowers");
        public static readonly string DM_NAIRASSIST = TEXT("PenAirAssist");
        public static readonly string DM_NLASERTYPE = TEXT("PenLaser");
        public static readonly string DM_NCOLORORDER = TEXT("PenColorOrder");
        public static readonly string DM_NPENCOLORIDS = TEXT("PenColorIDs");
        public static readonly string DM_NPENENABLED = TEXT("PenEnabled");
        public static readonly string DM_NPENREPEAT = TEXT("PenRepeat");
        public static readonly string DM_NPENPIERCEMODE = TEXT("PenPierceMode");
        public static readonly string DM_NPENKERFCOMP = TEXT("PenKerfComp");
        public static readonly string DM_FPENKERFWIDTH = TEXT("PenKerfWidth");
        public static readonly string DM_NPENKEEPSIDE = TEXT("PenKeepSide");
        public static readonly string DM_NPENDRILLPULSES = TEXT("PenDrillPulses");
        public static readonly string DM_NPENDUTYCYCLE = TEXT("PenDutyCycle");
        /// <summary>
        /// DM_SZLANGUAGE is the key "Language". The eight fields that follow hold three-letter
        /// literals with no "Language" or other prefix, and nothing in this class links them to
        /// that key.
        /// </summary>
        public static readonly string DM_SZLANGUAGE = TEXT("Language");
        public static readonly string DM_ESP = TEXT("ESP");
        public static readonly string DM_FRA = TEXT("FRA");
        public static readonly string DM_NED = TEXT("NED");
        public static readonly string DM_DEU = TEXT("DEU");
        public static readonly string DM_ITA = TEXT("ITA");
        public static readonly string DM_POL = TEXT("POL");
        public static readonly string DM_JPN = TEXT("JPN");
        public static readonly string DM_ENG = TEXT("ENG");
        /// <summary>
        /// "ShoulderName" is declared apart from the other Shoulder keys (ShoulderCustomFlag,
        /// ShoulderMils, ShoulderProfile, ShoulderResourceID); its position in the list has no
        /// effect on its value.
        /// </summary>
        public static readonly string DM_SZSHOULDERNAME = TEXT("ShoulderName");


    }
}
