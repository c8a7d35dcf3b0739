/*
 * Defines shared job, pen and laser enums plus a set of limits. Most enums number their members
 * consecutively from a written start. LaserId, LaserSystemModel, LaserSelection and PenProcess
 * instead assign sparse explicit values, so each member's integer comes from its declaration
 * rather than its position. Several PELVEBEXConstants limits match counts or values in these
 * enums.
 */
namespace PELVEBEX
{
    /// <summary>
    /// Numbering starts at 1, so Gas is 2 and a zero value matches no member.
    /// </summary>
    public enum AirAssistComposition
    {
        Air = 1,
        Gas,
    }

    public enum AutomaticProcess
    {
        /// <summary>
        /// Raster, VectorMark and VectorCut take 0, 1 and 2; these three members match
        /// NumDatabaseProcessTypes below.
        /// </summary>
        Raster = 0,
        VectorMark,
        VectorCut,
    }

    public enum JobDither
    {
        ErrorDiffusion = 0,
        HalfTone8X8,
        BlackAndWhite,
    }

    /// <summary>
    /// Standard through PinTable run 0 to 4, and Bogus is set to -1 so it lies outside that run.
    /// </summary>
    public enum JobFixture
    {
        Standard = 0,
        Rotary,
        Cutting,
        None,
        PinTable,
        Bogus = -1,
    }

    /// <summary>
    /// The values 1 through 9 are written out explicitly, and no member has the value 0.
    /// </summary>
    public enum JobImageDensity
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
    }

    public enum JobMergePages
    {
        Disabled = 0,
        Auto,
        Manual,
    }

    /// <summary>
    /// The members take the character codes of 'D' and 'U', 68 and 85, rather than small counters.
    /// </summary>
    public enum JobPrintDirection
    {
        Down = 'D',
        Up = 'U',
    }

    public enum JobPrintMode
    {
        Normal = 0,
        ClipArt,
        ThreeD,
        RubberStamp,
        SingleRaster,
        Reduction,
        Texture,
        SamePass,
        OneTouchPhoto,
    }

    public enum JobRasterStroke
    {
        Tight = 0,
        Frame,
    }

    public enum JobVectorOptimization
    {
        None = 0,
        NearestNeighbor,
        InnerOuter,
    }

    /// <summary>
    /// Fiber entries take 1 through 9, below the lowest CO2 value of 10. Most CO2 10.6 µm entries
    /// use their wattage as their value, so CO2_40W_10_6um is 40.
    /// </summary>
    public enum LaserId		// Synch with wmgr _LASER_ID enumeration in ng_consts.h
    {
        None = 0,

        Fiber_30W_1_06um = 1,
        Fiber_40W_1_06um = 2,
        Fiber_50W_1_06um = 3,
        Fiber_60W_1_06um = 4,
        Fiber_70W_1_06um = 5,
        Fiber_80W_1_06um = 6,
        Fiber_90W_1_06um = 7,
        Fiber_100W_1_06um = 8,
        Fiber_200W_1_06um = 9,

        CO2_10W_10_6um = 10,
        CO2_15W_10_6um = 15,
        CO2_20W_10_6um = 20,
        CO2_25W_10_6um = 25,
        CO2_30W_10_6um = 30,
        CO2_35W_10_6um = 35,
        CO2_40W_10_6um = 40,
        CO2_45W_10_6um = 45,
        CO2_50W_10_6um = 50,
        CO2_55W_10_6um = 55,
        CO2_60W_10_6um = 60,
        CO2_65W_10_6um = 75,
        CO2_70W_10_6um = 70,
        CO2_75W_10_6um = 75,
        CO2_80W_10_6um = 80,
        CO2_85W_10_6um = 85,
        CO2_90W_10_6um = 90,
        CO2_95W_10_6um = 95,
        CO2_100W_10_6um = 100,
        CO2_105W_10_6um = 105,
        CO2_110W_10_6um = 110,
        CO2_115W_10_6um = 115,
        CO2_120W_10_6um = 120,
        CO2_125W_10_6um = 125,
        CO2_130W_10_6um = 130,
        CO2_135W_10_6um = 135,
        CO2_140W_10_6um = 140,
        CO2_145W_10_6um = 145,
        CO2_150W_10_6um = 150,
        CO2_155W_10_6um = 155,
        CO2_160W_10_6um = 160,
        CO2_165W_10_6um = 165,
        CO2_170W_10_6um = 170,
        CO2_175W_10_6um = 175,
        CO2_180W_10_6um = 180,
        CO2_185W_10_6um = 185,
        CO2_190W_10_6um = 190,
        CO2_195W_10_6um = 195,
        CO2_200W_10_6um = 200,
        CO2_205W_10_6um = 205,
        CO2_210W_10_6um = 210,
        CO2_215W_10_6um = 215,
        CO2_220W_10_6um = 220,
        CO2_225W_10_6um = 225,
        CO2_230W_10_6um = 230,
        CO2_235W_10_6um = 235,
        CO2_240W_10_6um = 240,
        CO2_245W_10_6um = 245,
        CO2_250W_10_6um = 250,

        /// <summary>
        /// Most 9.3 µm entries are one above the 10.6 µm entry of the same wattage. For example,
        /// CO2_40W_9_3um is 41, so the two lists interleave in steps of five.
        /// </summary>
        CO2_10W_9_3um = 11,
        CO2_15W_9_3um = 16,
        CO2_20W_9_3um = 21,
        CO2_25W_9_3um = 26,
        CO2_30W_9_3um = 31,
        CO2_35W_9_3um = 36,
        CO2_40W_9_3um = 41,
        CO2_45W_9_3um = 46,
        CO2_50W_9_3um = 51,
        CO2_55W_9_3um = 56,
        CO2_60W_9_3um = 61,
        CO2_65W_9_3um = 76,
        CO2_70W_9_3um = 71,
        CO2_75W_9_3um = 76,
        CO2_80W_9_3um = 81,
        CO2_85W_9_3um = 86,
        CO2_90W_9_3um = 91,
        CO2_95W_9_3um = 96,
        CO2_100W_9_3um = 101,
        CO2_105W_9_3um = 106,
        CO2_110W_9_3um = 111,
        CO2_115W_9_3um = 116,
        CO2_120W_9_3um = 121,
        CO2_125W_9_3um = 126,
        CO2_130W_9_3um = 131,
        CO2_135W_9_3um = 136,
        CO2_140W_9_3um = 141,
        CO2_145W_9_3um = 146,
        CO2_150W_9_3um = 151,
        CO2_155W_9_3um = 156,
        CO2_160W_9_3um = 161,
        CO2_165W_9_3um = 166,
        CO2_170W_9_3um = 171,
        CO2_175W_9_3um = 176,
        CO2_180W_9_3um = 181,
        CO2_185W_9_3um = 186,
        CO2_190W_9_3um = 191,
        CO2_195W_9_3um = 196,
        CO2_200W_9_3um = 201,
        CO2_205W_9_3um = 206,
        CO2_210W_9_3um = 211,
        CO2_215W_9_3um = 216,
        CO2_220W_9_3um = 221,
        CO2_225W_9_3um = 226,
        CO2_230W_9_3um = 231,
        CO2_235W_9_3um = 236,
        CO2_240W_9_3um = 241,
        CO2_245W_9_3um = 246,
    }

    /// <summary>
    /// Ports are numbered from 1, so One, Two and Three are 1, 2 and 3.
    /// </summary>
    public enum LaserPort
    {
        One = 1,
        Two,
        Three,
    }

    /// <summary>
    /// Each value is a single bit (One is 1, Two is 2, Three is 4), so selections combine with
    /// bitwise OR. All is 1 | 2 | 4 = 7, and One plus Three gives 5, which has no named member.
    /// </summary>
    public enum LaserSelection
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 4,
        All = 7,
    }

    public enum LaserSystemModel
    {
        Invalid = 0,	// Invalid laser system type explicitly   

        OTP = 100,	// this is the only model NOT a bit encoded value
        PM = 12,
        PMD = 13,
        PV = 21,
        PVD = 22,
        PX = 23,
        PXD = 24,
        PX2 = 25,
        PX2D = 26,
        PL375 = 27,
        PL375D = 28,
        PL475 = 29,
        PL475D = 30,
        PL675 = 31,
        PL675D = 32,
        PL6150 = 33,
        PL6150D = 34,
        PL6MW = 35,
        IX = 38,
        IXD = 39,
        IY = 40,
        IYD = 41,
        VL230 = 50,
        VL350 = 51,
        VL360 = 60,
        VL460 = 62,
        VL660 = 64,
        VL125 = 65,
        C1 = 66,
        C2 = 67,
        C2D = 68,
        C3 = 69,
        C3D = 70,
        C4 = 71,
        C4D = 72,
        C3MW = 73,
        /// <summary>
        /// XLS models start at 256 (0x100), above every other model here. XLSBogus is 511 (0x1FF),
        /// the largest value that fits in nine bits.
        /// </summary>
        XLS6ARA = 256,
        XLS8ARA = 257,
        XLS10ARA = 258,
        XLS12ARA = 259,
        XLS8 = 260,
        XLS10 = 261,
        XLS12 = 262,
        XLS8MW = 263,
        XLS10MW = 264,
        XLS12MW = 265,
        XLS8HP = 266,
        XLS10HP = 267,
        XLS12HP = 268,
        XLSBogus = 511,
        PLSBogus = 99,	// laser system model "Bogus"
        VLSBogus = 98,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus
        ILSBogus = 97,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus
        VLPBogus = 96,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus
        TagBogus = 95,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus
        Estimator = 94,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus
        Importer = 93,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus
        Diagnostics = 92,	// need these values to be < NG_MODELID_FACTOR = 100, same as PLSBogus

    }


    public enum LaserWavelength
    {
        /// <summary>
        /// The values 0, 1 and 2 stand for CO2 10.6 µm, fiber 1.06 µm and CO2 9.3 µm, in that
        /// order.
        /// </summary>
        CO2_10_6 = 0,
        Fiber_1_06 = 1,
        CO2_9_3 = 2,
    }


    /// <summary>
    /// Twenty-four colors run from Black at 0 to White at 23.
    /// </summary>
    public enum PenColor
    {
        Black = 0,
        Red,
        Green,
        Yellow,
        Blue,
        Magenta,
        Cyan,
        Orange,
        Brown,
        Maroon,
        Forest,
        Olive,
        Pink,
        Purple,
        Teal,
        Slate,
        DarkGray,
        LightGray,
        Gold,
        BrickRed,
        VeryDarkGray,
        VeryLightGray,
        MediumGray,
        White,
    }

    /// <summary>
    /// The values are explicit and sparse. AutoVectorCut is 18, which is 16 + 2, on top of
    /// AutoVectorMark's 2. ManualRaster 33 and ManualVector 34 are 32 + 1 and 32 + 2, so their low
    /// bits repeat the 1 and 2 of AutoRaster and AutoVectorMark.
    /// </summary>
    public enum PenProcess
    {
        AutoRaster = 1,
        AutoVectorMark = 2,
        Fiducial = 4,
        Drill = 5,
        AutoVectorCut = 18,
        ManualRaster = 33,
        ManualVector = 34,
    }

    public static class PELVEBEXConstants
    {
        public const int NumDatabaseProcessTypes = 3;   // This value must be updated if we ever implement Manual process or Drill
        /// <summary>
        /// Three lasers matches LaserPort's three members and the three bits that
        /// LaserSelection.All covers.
        /// </summary>
        public const int MaxLaserCount = 3;
        public const int MaxPenCount = 16;
        public const int MaxPowerCalibrationValues = 16;
        /// <summary>
        /// 250 W matches the highest wattage named in LaserId, CO2_250W_10_6um.
        /// </summary>
        public const double MaxLaserWatts = 250.0;
        /// <summary>
        /// 98304 equals ROTXDEFAULTSCANS in ulsdefs and lies midway between the rotary limits 88304
        /// and 108304.
        /// </summary>
        public const int RotaryDefaultScans = 98304;
        public const int ShoulderNameLength = 32;
        public const int ShoulderProfileLength = 256;
        public const int ScratchPadMaterialID = 99001;
        /// <summary>
        /// The recipe ID is the scratch-pad material ID times 1000: 99001 × 1000 = 99001000.
        /// </summary>
        public const int ScratchPadRecipeID = 99001000;
        public const int MaxPenRepeat = 255;
        public const double MaxKerfWidthInches = 0.04;
    }
}
