using System;

namespace Imported
{
    public enum PageCmd
    {
        PGC_FIRST,
        PGC_PREV,
        PGC_NEXT,
        PGC_LAST,
        PGC_SET
    }

    /// <summary>
    /// The values are explicit and not contiguous, so convert raw numbers by value, never by
    /// position. For example, 25W 10.6u is 25 while 25W 9.3u is 26.
    /// </summary>
    public enum LaserId
    {
        LASERID_NULL = 0,
        LASERID_CO2_25W_10_6u = 25, //10R25W-JPI-1
        LASERID_CO2_30W_10_6u = 30,//10R30W-RF-1
        LASERID_Fiber_30W_1_06u = 1,//10R30W-FYB-1
        LASERID_CO2_25W_9_3u = 26,
        LASERID_CO2_30W_9_3u = 31
    }

    public enum LENSTYPE
    {
        Null = 0,
        Lens15 = 1,  //MPEV
        Lens20 = 2,  //ACGAM
        Lens25 = 3,
        Lens30 = 4,
        LensHP = 5,
        Lens40 = 6,
        Lens2MW = 7,  //MPEV
        Lens2MWH = 8,  //MPEV
        Lens3MWH = 9,  //MPEV
        LensF = 10,
        LensG = 11,
        LensH = 12,  //END MPEV
        /// <summary>
        /// 0xff (255) is a sentinel outside the lens range.
        /// </summary>
        LensBogus = 0xff  
    }

    public enum LASER_MODES
    {
        /// <summary>
        /// Three names share -1, so a switch cannot tell them apart and ToString on -1 may return
        /// any of them. LASER_MODE_CNT comes out as 3.
        /// </summary>
        LASER_INVALID = -1,
        LASER_ALL_MODES = -1,
        LASER_ANY = -1,
        LASER_CO2 = 0,
        LASER_GATED,
        LASER_CO2SW,
        LASER_MODE_CNT
    }

    public enum LASER_SELECT_ENUM
    {
        LASER_NONE = 0,
        LASER_1 = 1,
        LASER_2 = 2,
        /// <summary>
        /// The values are single bits, so LASER_ALL is 7. Without [Flags], ToString on a
        /// combination prints the number.
        /// </summary>
        LASER_3 = 4,
        LASER_ALL = (LASER_1 | LASER_2 | LASER_3)
    }

    public enum PROCESS_STATE
    {
        /// <summary>
        /// The values are character codes ('c' and 'b' here), and they descend.
        /// </summary>
        PROCESS_CAMERAREGERROR = (Char)0x63,
        PROCESS_VECTORTOOLONG = (Char)0x62,
        PROCESS_JOB = (Char)0x61,   //'a',
        PROCESS_SKIP = (Char)0x60,           //'`',
        PROCESS_ERROR = (Char)0x5F,           //'_',			// an error has occurred,
        PROCESS_DONE = (Char)0x5E,           //'^',			// job has completed,
        PROCESS_REGSETUPERROR = (Char)0x5D//']'		// job has an error related to registration
    }

    public enum GLOBALSIGNALS
    {

        SIGNAL_JOBCOMPLETE_GLOBAL,
        SIGNAL_JOBABORT_GLOBAL,
        SIGNAL_DOORCHANGE_GLOBAL,
        SIGNAL_WAKEPARENT_GLOBAL,
        SIGNAL_FILEFOUND_GLOBAL,
        SIGNAL_DXFIMPORTED_GLOBAL,
        SIGNAL_CALCOMPLETE_GLOBAL,
        SIGNAL_FIDUCIALLOCATED_GLOBAL,
        SIGNAL_FASTMATCH_GLOBAL,
        SIGNAL_MATCH_GLOBAL,
        SIGNAL_FIND_GLOBAL,
        /// <summary>
        /// LASTGLOBALSIGNAL comes out as 11, matching NUMGLOBALSIGNALS. A signal added above it
        /// must also raise NUMGLOBALSIGNALS.
        /// </summary>
        LASTGLOBALSIGNAL,
        NUMGLOBALSIGNALS=11
    }

    public enum PARENTSIGNALS
    {
        SIGNAL_WAKEPARENT,
        SIGNAL_DEVICE,
        SIGNAL_HWCOMMERROR,
        SIGNAL_KEYSTEPLEFT,
        SIGNAL_KEYSTEPRIGHT,
        SIGNAL_KEYSTEPUP,
        SIGNAL_KEYSTEPDOWN,
        SIGNAL_KEYSTEPRAISE,
        SIGNAL_KEYSTEPLOWER,
        SIGNAL_KEYMOVELEFT,
        SIGNAL_KEYMOVERIGHT,
        SIGNAL_KEYMOVEUP,
        SIGNAL_KEYMOVEDOWN,
        SIGNAL_KEYMOVERAISE,
        SIGNAL_KEYMOVELOWER,
        SIGNAL_KEYMOVEUPLEFT,
        SIGNAL_KEYMOVEUPRIGHT,
        SIGNAL_KEYMOVEDOWNLEFT,
        SIGNAL_KEYMOVEDOWNRIGHT,
        SIGNAL_KEYHALTX,
        SIGNAL_KEYHALTY,
        SIGNAL_KEYHALT,
        SIGNAL_KEYSTART,
        SIGNAL_KEYPAUSE,
        SIGNAL_KEYAUTOFOCUS,
        SIGNAL_KEYNEXTFILE,
        SIGNAL_KEYPREVFILE,
        SIGNAL_KEYPOWER,
        SIGNAL_KEYMENUCHANGE,
        SIGNAL_UPDATEPRNTPARMS,
        SIGNAL_MODELCHANGED,
        SIGNAL_JOBCOMPLETE,
        SIGNAL_AUTOFOCUS2TALL,
        SIGNAL_AUTOFOCUS2SHORT,
        SIGNAL_NOTUSED,
        SIGNAL_COMPRESSORDELAY,
        SIGNAL_AFSENSORERROR,
        SIGNAL_HOMINGZ,
        SIGNAL_POSITIONERROR,
        SIGNAL_STARTINGJOB,
        SIGNAL_KEYADDREG,
        SIGNAL_WRONGFIRMWARE,
        SIGNAL_ZHEIGHTERROR,
        SIGNAL_PROGZERROR,
        SIGNAL_JOBABORT,
        SIGNAL_DOORCHANGE,
        SIGNAL_FOCUSHEIGHTERROR,
        SIGNAL_CAMERAREGERROR,
        SIGNAL_REGJOBERROR,
        SIGNAL_STATUSUPDATE,
        SIGNAL_MOTIONABORTED,
        SIGNAL_CAMERACALERROR,
        /// <summary>
        /// LASTPARENTSIGNAL comes out as 52, matching NUMPARENTSIGNALS. Adding a signal means
        /// updating both.
        /// </summary>
        LASTPARENTSIGNAL,
        NUMPARENTSIGNALS=52
    }

    public enum JOYSTICK_RAMP
    {
        /// <summary>
        /// Starts at 1, so default(JOYSTICK_RAMP), which is 0, has no name.
        /// </summary>
        SLOW = 1,
        MED,
        FAST,
    }

    public enum VECTOPT_TYPES
    {
        VECTOPT_NONE,
        VECTOPT_NEAREST,
        VECTOPT_INNEROUTER
    }

    public enum VECTOR_PERFORMANCE_TYPES
    {
        VECTOR_HIQUALITY,
        VECTOR_NORMQUALITY,
        VECTOR_HISPEED
    }

    public enum DITHER_TYPE
    {
        DITHER_ERRORDIFFUSION,           //error diffusion dithering
        DITHER_HALFTONE8X8,              //halftone dithering
        DITHER_BLACKANDWHITE            //black and white dithering
    }

    public enum RASTENHANCE_TYPES
    {
        RASTENHANCE_DISABLED,
        RASTENHANCE_MANUAL,
        RASTENHANCE_AUTOWMARGIN,
        RASTENHANCE_AUTONOMARGIN,
        RASTENHANCE_INVALID
    }

    public enum RASTOPT_TYPES
    {
        RASTOPT_SPEED,
        RASTOPT_NORMAL,
        RASTOPT_QUALITY
    }

    public enum RASTER_STROKE : int
    {
        RASTER_STROKE_TIGHT,         //high quality setting
        RASTER_STROKE_FRAME,         //backlash speed setting
        /// <summary>
        /// Counts the stroke types (2).
        /// </summary>
        RASTER_STROKE_TYPES
    }

    public enum RASTER_PERFORMANCE_TYPES
    {
        /// <summary>
        /// The values are 0, 12 and 25, not indexes; casting 1 does not give RASTER_NORMQUALITY.
        /// </summary>
        RASTER_MAXQUALITY = 0,
        RASTER_NORMQUALITY = 12,
        RASTER_MAXSPEED = 25
    }

    public enum MACHINE_STATES
    {
        STATE_IDLE,
        STATE_PAUSED,
        STATE_INITIAL,
        STATE_HOMING,
        STATE_MANUALMOTIONXY,
        STATE_MANUALMOTIONZ,
        STATE_ENGRAVING,
        STATE_AUTOFOCUS,
        STATE_QUIT,
        STATE_JOBESTIMATE,
        STATE_PROCESSJOB,
        STATE_JOBCOMPLETE,
        STATE_ENGRAVE_ERROR,
        /// <summary>
        /// 13 is skipped. This makes TESTING 15, PAUSING 16, DISCONNECTED 17 and STATE_MAX 18,
        /// which is one more than the number of named states.
        /// </summary>
        STATE_PREENGRAVING = 14,
        STATE_TESTING,
        STATE_PAUSING,
        STATE_DISCONNECTED,
        STATE_MAX
    }

    public enum Model
    {
        Invalid = 0,

        OTP = 100,

        PM = 12,   //High Speed
        PMD = 13,  //High Speed Direct Drive
        PV = 21,   //High Speed
        PVD = 22,  //High Speed Direct Drive
        PX = 23,   //High Speed
        PXD = 24,  //High Speed Direct Drive
        PX2 = 25,  //High Speed
        PX2D = 26,  //High Speed Direct Drive
        PL375 = 27,  //High Speed
        PL375D = 28,  //High Speed Direct Drive
        PL475 = 29,  //High Speed
        PL475D = 30,  //High Speed Direct Drive
        PL675 = 31,  //High Speed
        PL675D = 32,  //High Speed Direct Drive
        PL6150 = 33,  //High Speed
        PL6150D = 34,  //High Speed Direct Drive
        PL6MW = 35,
        IX = 38, //PV400
        IXD = 39, //PV400 Direct Drive
        IY = 40, //PV500
        IYD = 41, //PV500 Direct Drive

        VL230 = 50, // Versa Laser
        VL350 = 51,
        VL360 = 60,
        VL460 = 62, //Extend z for VLS4.60 and ILS4.60
        VL660 = 64,
        VL125 = 65,

        C1 = 66,
        C2 = 67,
        C2D = 68,
        C3 = 69,
        C3D = 70,
        C4 = 71,
        C4D = 72, //C4 Direct Drive
        C3MW = 73,

        XLS6ARA = 256, //XLS ARA Series
        XLS8ARA = 257,
        XLS10ARA = 258,
        XLS12ARA = 259,
        XLS8 = 260, //XLS Series
        XLS10 = 261,
        XLS12 = 262,
        XLS8MW = 263, //XLS Series Mid Wall
        XLS10MW = 264,
        XLS12MW = 265,
        XLS8HP = 266,  //XLS Series High power
        XLS10HP = 267,
        XLS12HP = 268,
        /// <summary>
        /// 0x1ff is 511, above the XLS range 256–268.
        /// </summary>
        XLSBogus = 0x1ff,  // this value is outside the enumerated range...
        //  ... so that no real model conflict will occur.

        PLSBogus = 99,
        VLSBogus = 98,	//Don't go into higher state lights
        ILSBogus = 97,
        VLPBogus = 96,	//Don't display license timer when connecting to 1.45 LS firmware
        TAGBogus = 95, 
        Estimate = 94,
        Importer = 93,
        Diags = 92
    }

    public enum PERIPHS_SUPPORTED
    {
        PERIPH_AEOLUS = 0x00000001,
        PERIPH_AIRASSIST = 0x00000002,
        PERIPH_AUTOMATIONPORT = 0x00000004,     /* Automation port */
        PERIPH_AXISMOTORS = 0x00000008,     /*is this Si31 x-axis motor? */
        PERIPH_CAMERA = 0x00000010,     //	Darkbox
        PERIPH_CARRIAGE = 0x00000020,     /*new motors on the carriage card*/
        PERIPH_CLASS4 = 0x00000040,     /* is Class 4 */
        PERIPH_COMPRESSOR = 0x00000080,     /* compressor equipped*/
        PERIPH_CUTTINGTABLE = 0x00000100,     /* Cutting table equipped*/
        PERIPH_KEYPADLCD = 0x00000200,     /* KeypadLCD equipped*/
        PERIPH_MANUALAIR = 0x00000400,     /* manual air control unit */
        PERIPH_ROTARY = 0x00000800,     /* rotary attachment */
        PERIPH_SUPERSPEED = 0x00001000,     /* Gecko */
        PERIPH_VLSFILTER = 0x00002000,     /* Filter Card */
        PERIPH_XHOME = 0x00004000, /* Handing limit switches */
        PERIPH_YHOME = 0x00008000,
        PERIPH_ZHOME = 0x00010000,
        PERIPH_SERVOX = 0x00020000,   /* Servo Amp X equipped */
        PERIPH_SERVOY = 0x00040000,   /* Servo Amp Y equipped */
        PERIPH_SERVOZ = 0x00080000,   /* Servo Amp Z equipped */
        PERIPH_SERVOR = 0x00100000,   /* Servo Amp R equipped */
        PERIPH_POWERCONTROL = 0x00200000,
        PERIPH_BACKPLANEIO = 0x00400000,   /* Backplane i/o card equipped */
        PERIPH_CPUVOLTMON = 0x00800000,   /* CPU voltage monitor on backplaneio */
        PERIPH_FIRESUPPRESSION = 0x01000000,   /* FireSuppression */
        /// <summary>
        /// -1 sets every bit, so it matches any peripheral mask. The real bits run from 0x1 to
        /// 0x1000000.
        /// </summary>
        PERIPH_EVERYTHING = -1
    };

    public enum PRINT_DIRECTIONS     //raster
    {
        PRINTDIR_DOWN = 0x44,//'D',
        PRINTDIR_UP = 0x55//'U'
    }

    public enum RASTERDIR_TYPES
    {
        RASTERDIR_EAST = 0x45,  //'E'
        RASTERDIR_WEST = 0x57,  //'W'
        /// <summary>
        /// 0x42 is 'B', in the same character-code scheme as E and W.
        /// </summary>
        RASTERDIR_BOTH = 0x42
    }

    public enum FIXTURE_TYPES
    {
        /// <summary>
        /// -1 marks an invalid fixture; real fixtures are 0 to 4.
        /// </summary>
        FIXTURE_BOGUS = -1,
        FIXTURE_STANDARD = 0,
        FIXTURE_ROTARY = 1,
        FIXTURE_CUTTING = 2,
        FIXTURE_NONE = 3,
        FIXTURE_PINTABLE = 4
    };

    public enum AIRASSIST_TYPES
    {
        AIRASSIST_OFF,
        AIRASSIST_AIR,
        AIRASSIST_GAS
    }

    public enum ENGRAVING_STATE
    {
        Idle,
        PreEngraving,
        Engraving,
        Paused,
        Pausing,
        /// <summary>
        /// 5 is skipped, so Max is 7. These numbers do not line up with MACHINE_STATES (Paused is 3
        /// here but 1 there), so the two enums cannot be cast into each other.
        /// </summary>
        Estimating = 6,
        Max,
    }

    public enum RecordOrigin
    {
        RO_STD,
        RO_CUST,
        RO_DNLD
    }

    public enum AutomationInputs
    {
        NullTask,
        StartJob,
        PauseJob,
        ResumeJob,
        PrevJob,
        NextJob,
        Autofocus,
        GoToZ,
        Message
    }

    public enum AutomationOutputs
    {
        NullStatus,
        JobComplete,
        JobAbort,
        JobRunning,
        Processing,
        Compressor,
        Filter,
    }

    public enum AutomationUserOutputs
    {
        NullStatus,
        JobComplete,
        JobAbort,
        JobRunning,
        Processing,
    }

    public enum AutomationMessages
    {
        NoMessage,
        AlarmMessage,
    }

    public enum FILE_PERMANENCE
    {
        NORMAL,
        PERMANENT,
        TRANSITORY
    }

    public enum AccessLevels
    {
        /// <summary>
        /// Declaring Min before Denied is legal; both are 0. Levels rise from 0 to 4, so checks
        /// like &gt;= JobOperations depend on this order.
        /// </summary>
        Min = Denied,
        Denied = 0,
        ReadOnly,
        JobOperations,
        FullControl,
        Admin
    }

    public enum MERGEPAGES_TYPES
    {
        MERGEPAGES_DISABLED,
        MERGEPAGES_AUTO,
        MERGEPAGES_MANUAL
    }

    public enum PEN_MODES
    {
        PENMODE_DEFAULTS = -1,
        PENMODE_RASTVECT = 0,
        PENMODE_RASTONLY = 1,
        PENMODE_VECTONLY = 2,
        PENMODE_FIDUCIAL = 4,
        PENMODE_DRILL = 5,

        /// <summary>
        /// Counts the base-mode slots 0–5; 3 has no name.
        /// </summary>
        BASE_PENMODES = 6,

        /// <summary>
        /// Masking with 0xf gives the base mode. For example, 0x21 &amp; 0xf = 1 (RASTONLY), and
        /// CUTVECT 18 &amp; 0xf = 2 (VECTONLY).
        /// </summary>
        PENMODE_BASEMASK = 0xf,

        PENMODE_CUTVECT = 18,

        /// <summary>
        /// CUSTRAST and CUSTVECT follow at 0x21 and 0x22. CUSTUNDEF is 0x25 (37), and the limit is
        /// 38.
        /// </summary>
        PENMODE_CUSTFLAG = 0x20,
        PENMODE_CUSTRAST,
        PENMODE_CUSTVECT,
        PENMODE_CUSTUNDEF = 0x25,

        PENMODE_LIMIT = 38
    }

    public enum PRINT_MODES
    {
        PRINTMODE_NORMAL = 0,
        PRINTMODE_CLIPART,
        PRINTMODE_3D,
        PRINTMODE_RUBBERSTAMP,
        PRINTMODE_SINGLERAST,
        PRINTMODE_REDUCTION,
        PRINTMODE_TEXTURE,
        PRINTMODE_SAMEPASS,
        PRINTMODE_1TOUCHPHOTO,
        /// <summary>
        /// Counts the print modes (9).
        /// </summary>
        PRINTMODE_COUNT
    }
}
