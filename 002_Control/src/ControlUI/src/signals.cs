/*
 * Builds the names of signals and messages as static readonly strings of one static class. Most
 * come from SZSIGNAL, which puts "UCP." in front of a tag, so SZSIGNAL("QUIT") gives "UCP.QUIT".
 * Those built with SZGLOBAL also get "Global\" in front, giving "Global\UCP.DEVICE" for "DEVICE".
 * One, SZNAME_AUTOPORTEVENT, goes through TEXT and keeps its bare tag. Fields are set in textual
 * order at type initialization, and since every prefix comes from a method rather than another
 * field, reordering declarations leaves each value as it is.
 */
namespace Imported
{
    /// <summary>
    /// Static, so members are reached through the type name; for example, signals.SZNAME_HALT
    /// yields "UCP.HALT". As static readonly strings they cannot be switch case labels, so
    /// dispatching on them needs equality tests.
    /// </summary>
    public static class signals
    {
        // signals.h

        // corresponds with lasfiledefs.h
        public static string SZSIGNAL(string s) { return "UCP." + s; }
        /// <summary>
        /// TEXT returns its argument unchanged and adds no prefix, which is why
        /// SZNAME_AUTOPORTEVENT at the end is "AUTOPORTEVENT", with neither "UCP." nor "Global\".
        /// These helpers match the ones in lasfiledefs but are separate methods, so changing a
        /// prefix here affects only this class's names. On Windows, a named kernel object whose
        /// name starts with "Global\" lives in the namespace shared across sessions, which is what
        /// SZGLOBAL's prefix selects.
        /// </summary>
        public static string TEXT(string s) { return s; }

        // Global .NET signals (these correspond with 'global' constants defined in signals.h)
        // Must prepend 'Global\' in C# and 'Local\' is the default in C/C++ on Windows
        public static string SZGLOBAL(string s) { return @"Global\UCP." + s; }


        // Control messages
        public static readonly string SZNAME_QUIT = SZSIGNAL("QUIT");

        /// <summary>
        /// Every name in this control group goes through SZSIGNAL and so has only the "UCP."
        /// prefix, as in "UCP.START" and "UCP.STOP".
        /// </summary>
        public static readonly string SZNAME_START = SZSIGNAL("START");  // cut job
        public static readonly string SZNAME_STOP = SZSIGNAL("STOP");   // stop job



        public static readonly string SZNAME_RESUME = SZSIGNAL("RESUME");
        public static readonly string SZNAME_HOMEXY = SZSIGNAL("HOMEXY");
        public static readonly string SZNAME_HOMEZ = SZSIGNAL("HOMEZ");
        /// <summary>
        /// The STEP names and the MOVE names below form two parallel sets over the same ten
        /// directions: up, down, left, right, the four diagonals, raise and lower. Each is a
        /// distinct string, so a STEP signal never shares a name with its MOVE counterpart.
        /// </summary>
        public static readonly string SZNAME_STEPUP = SZSIGNAL("STEPUP");
        public static readonly string SZNAME_STEPDOWN = SZSIGNAL("STEPDOWN");
        public static readonly string SZNAME_STEPLEFT = SZSIGNAL("STEPLEFT");
        public static readonly string SZNAME_STEPRIGHT = SZSIGNAL("STEPRIGHT");
        public static readonly string SZNAME_STEPUPRIGHT = SZSIGNAL("STEPUPRIGHT");
        public static readonly string SZNAME_STEPUPLEFT = SZSIGNAL("STEPUPLEFT");
        public static readonly string SZNAME_STEPDOWNLEFT = SZSIGNAL("STEPDOWNLEFT");
        public static readonly string SZNAME_STEPDOWNRIGHT = SZSIGNAL("STEPDOWNRIGHT");
        public static readonly string SZNAME_STEPRAISE = SZSIGNAL("STEPRAISE");
        public static readonly string SZNAME_STEPLOWER = SZSIGNAL("STEPLOWER");
        public static readonly string SZNAME_MOVEUP = SZSIGNAL("MOVEUP");
        public static readonly string SZNAME_MOVEDOWN = SZSIGNAL("MOVEDOWN");
        public static readonly string SZNAME_MOVELEFT = SZSIGNAL("MOVELEFT");
        public static readonly string SZNAME_MOVERIGHT = SZSIGNAL("MOVERIGHT");
        public static readonly string SZNAME_MOVEUPRIGHT = SZSIGNAL("MOVEUPRIGHT");
        public static readonly string SZNAME_MOVEUPLEFT = SZSIGNAL("MOVEUPLEFT");
        public static readonly string SZNAME_MOVEDOWNLEFT = SZSIGNAL("MOVEDOWNLEFT");
        public static readonly string SZNAME_MOVEDOWNRIGHT = SZSIGNAL("MOVEDOWNRIGHT");
        public static readonly string SZNAME_MOVERAISE = SZSIGNAL("MOVERAISE");
        public static readonly string SZNAME_MOVELOWER = SZSIGNAL("MOVELOWER");
        public static readonly string SZNAME_HALTX = SZSIGNAL("HALTX");
        public static readonly string SZNAME_HALTY = SZSIGNAL("HALTY");
        public static readonly string SZNAME_HALT = SZSIGNAL("HALT");
        /// <summary>
        /// "UCP.GOTOXY" and "UCP.GOTOXYRAW" are two separate names; neither is treated as a variant
        /// of the other by anything in this class.
        /// </summary>
        public static readonly string SZNAME_GOTOXY = SZSIGNAL("GOTOXY");
        public static readonly string SZNAME_GOTOXYRAW = SZSIGNAL("GOTOXYRAW");
        public static readonly string SZNAME_GOTOZ = SZSIGNAL("GOTOZ");
        public static readonly string SZNAME_AUTOFOCUS = SZSIGNAL("AUTOFOCUS");
        public static readonly string SZNAME_DATAEXCHANGE = SZSIGNAL("DATAEXCHANGE");
        public static readonly string SZNAME_THREADSYNCH = SZSIGNAL("THREADSYNCH");
        public static readonly string SZNAME_UPDATELCDMENU = SZSIGNAL("UPDATELCDMENU");
        /// <summary>
        /// SZNAME_UPDATEPRINTPARAMS ("UCP.UPDATEPRINTPARAMS") here and SZNAME_UPDATEPRNTPARMS
        /// ("UCP.UPDATEPRNTPARMS") in the UI group below are spelled differently and are two
        /// different names, so use the field whose string the other side expects.
        /// </summary>
        public static readonly string SZNAME_UPDATEPRINTPARAMS = SZSIGNAL("UPDATEPRINTPARAMS");
        public static readonly string SZNAME_LENSCAL = SZSIGNAL("LENSCAL");
        public static readonly string SZNAME_SEEKTEST = SZSIGNAL("SEEKTEST");
        public static readonly string SZNAME_FIRELASER = SZSIGNAL("FIRELASER");
        public static readonly string SZNAME_ROTARYOFFSET = SZSIGNAL("ROTARYOFFSET");
        public static readonly string SZNAME_POWERBUTTON = SZSIGNAL("POWERBUTTON");
        public static readonly string SZNAME_FOCUSMODE = SZSIGNAL("FOCUSMODE");
        public static readonly string SZNAME_LIMITUPPERZAXIS = SZSIGNAL("LIMITUPPERZAXIS");
        public static readonly string SZNAME_FREEUPPERZAXIS = SZSIGNAL("FREEUPPERZAXIS");
        public static readonly string SZNAME_TRAINAUTOFOCUS = SZSIGNAL("TRAINAUTOFOCUS");
        public static readonly string SZNAME_CANCELMOTION = SZSIGNAL("CANCELMOTION");
        public static readonly string SZNAME_XYMENU = SZSIGNAL("XYMENU");
        public static readonly string SZNAME_ZMENU = SZSIGNAL("ZMENU");
        public static readonly string SZNAME_MAINMENU = SZSIGNAL("MAINMENU");
        public static readonly string SZNAME_TESTUSB = SZSIGNAL("TESTUSB");
        public static readonly string SZNAME_INITAFCAL = SZSIGNAL("INITAFCAL");
        /// <summary>
        /// The tag passed to SZSIGNAL need not match the field name. This field gives
        /// "UCP.CAMERAPIXMIL", SZNAME_SETFIDPOS gives "UCP.CAMERASETFIDPOS" and
        /// SZNAME_WRITELIGHTING gives "UCP.CAMERALIGHTING". Renaming a field keeps its string,
        /// while changing a tag changes the name.
        /// </summary>
        public static readonly string SZNAME_CAMERAOFFSETPIXMIL = SZSIGNAL("CAMERAPIXMIL");
        public static readonly string SZNAME_SETFIDPOS = SZSIGNAL("CAMERASETFIDPOS");
        public static readonly string SZNAME_CANCELAUTOFOCUS = SZSIGNAL("CANCELAUTOFOCUS");
        public static readonly string SZNAME_WRITELIGHTING = SZSIGNAL("CAMERALIGHTING");
        /// <summary>
        /// The three IO_COMPLETION names differ only in their last word (STATUS, COMMAND, DATA),
        /// and each is its own "UCP." string.
        /// </summary>
        public static readonly string SZNAME_IO_COMPLETION_STATUS = SZSIGNAL("IO_COMPLETION_STATUS");
        public static readonly string SZNAME_IO_COMPLETION_COMMAND = SZSIGNAL("IO_COMPLETION_COMMAND");
        public static readonly string SZNAME_IO_COMPLETION_DATA = SZSIGNAL("IO_COMPLETION_DATA");
        public static readonly string SZNAME_STOREPERSISTENTDATA = SZSIGNAL("STOREPERSISTENTDATA");
        public static readonly string SZNAME_VMEXIT = SZSIGNAL("VMEXIT");
        public static readonly string SZNAME_MAPCARRIAGE = SZSIGNAL("MAPCARRIAGE");

        // GLOBAL
        public static readonly string SZNAME_WAKEPARENT = SZGLOBAL("WAKEPARENT");

        /// <summary>
        /// SZNAME_WAKEPARENT above and SZNAME_DEVICE go through SZGLOBAL, giving
        /// "Global\UCP.WAKEPARENT" and "Global\UCP.DEVICE". SZNAME_WAKEPARENT_GLOBAL further down
        /// is a different name, "Global\UCP.WAKEPARENT_GLOBAL", despite the shared wording.
        /// </summary>
        public static readonly string SZNAME_DEVICE = SZGLOBAL("DEVICE");

        // Keypad Signals
        public static readonly string SZNAME_HWCOMMERROR = SZSIGNAL("HWCOMMERROR");
        /// <summary>
        /// Many keypad names put KEY before a control tag, as in "UCP.KEYSTEPLEFT" against
        /// "UCP.STEPLEFT", so keypad and control signals for the same motion stay distinct.
        /// SZNAME_HWCOMMERROR above also uses SZSIGNAL and has no KEY in its tag.
        /// </summary>
        public static readonly string SZNAME_KEYSTEPLEFT = SZSIGNAL("KEYSTEPLEFT");
        public static readonly string SZNAME_KEYSTEPRIGHT = SZSIGNAL("KEYSTEPRIGHT");
        public static readonly string SZNAME_KEYSTEPUP = SZSIGNAL("KEYSTEPUP");
        public static readonly string SZNAME_KEYSTEPDOWN = SZSIGNAL("KEYSTEPDOWN");
        public static readonly string SZNAME_KEYSTEPRAISE = SZSIGNAL("KEYSTEPRAISE");
        public static readonly string SZNAME_KEYSTEPLOWER = SZSIGNAL("KEYSTEPLOWER");
        public static readonly string SZNAME_KEYMOVELEFT = SZSIGNAL("KEYMOVELEFT");
        public static readonly string SZNAME_KEYMOVERIGHT = SZSIGNAL("KEYMOVERIGHT");
        public static readonly string SZNAME_KEYMOVEUP = SZSIGNAL("KEYMOVEUP");
        public static readonly string SZNAME_KEYMOVEDOWN = SZSIGNAL("KEYMOVEDOWN");
        public static readonly string SZNAME_KEYMOVERAISE = SZSIGNAL("KEYMOVERAISE");
        public static readonly string SZNAME_KEYMOVELOWER = SZSIGNAL("KEYMOVELOWER");
        public static readonly string SZNAME_KEYMOVEUPLEFT = SZSIGNAL("KEYMOVEUPLEFT");
        public static readonly string SZNAME_KEYMOVEUPRIGHT = SZSIGNAL("KEYMOVEUPRIGHT");
        public static readonly string SZNAME_KEYMOVEDOWNLEFT = SZSIGNAL("KEYMOVEDOWNLEFT");
        public static readonly string SZNAME_KEYMOVEDOWNRIGHT = SZSIGNAL("KEYMOVEDOWNRIGHT");
        public static readonly string SZNAME_KEYHALTX = SZSIGNAL("KEYHALTX");
        public static readonly string SZNAME_KEYHALTY = SZSIGNAL("KEYHALTY");
        public static readonly string SZNAME_KEYHALT = SZSIGNAL("KEYHALT");
        /// <summary>
        /// "UCP.KEYSTART" differs from SZNAME_START's "UCP.START"; the remaining keypad tags
        /// (KEYPAUSE, KEYNEXTFILE, KEYPREVFILE, KEYPOWER, KEYMENUCHANGE) have no counterpart in the
        /// control group.
        /// </summary>
        public static readonly string SZNAME_KEYSTART = SZSIGNAL("KEYSTART");
        public static readonly string SZNAME_KEYPAUSE = SZSIGNAL("KEYPAUSE");
        public static readonly string SZNAME_KEYAUTOFOCUS = SZSIGNAL("KEYAUTOFOCUS");
        public static readonly string SZNAME_KEYNEXTFILE = SZSIGNAL("KEYNEXTFILE");
        public static readonly string SZNAME_KEYPREVFILE = SZSIGNAL("KEYPREVFILE");
        public static readonly string SZNAME_KEYPOWER = SZSIGNAL("KEYPOWER");
        public static readonly string SZNAME_KEYMENUCHANGE = SZSIGNAL("KEYMENUCHANGE");


        // Messages/events to update UI thread
        public static readonly string SZNAME_UPDATEPRNTPARMS = SZSIGNAL("UPDATEPRNTPARMS");
        public static readonly string SZNAME_MODELCHANGED = SZSIGNAL("MODELCHANGED");
        /// <summary>
        /// SZNAME_JOBCOMPLETE is "UCP.JOBCOMPLETE", without "Global\". SZNAME_JOBCOMPLETE_GLOBAL
        /// below is "Global\UCP.JOBCOMPLETE_GLOBAL", so the two differ in both prefix and tag.
        /// </summary>
        public static readonly string SZNAME_JOBCOMPLETE = SZSIGNAL("JOBCOMPLETE");

        // Global Device messages
        public static readonly string SZNAME_AUTOFOCUS2TALL = SZGLOBAL("AUTOFOCUSTOOTALL");
        public static readonly string SZNAME_AUTOFOCUS2SHORT = SZSIGNAL("AUTOFOCUSTOOSHORT");
        public static readonly string SZNAME_NOTUSED = SZGLOBAL("NOTUSED");
        /// <summary>
        /// Names in this group built with SZGLOBAL carry "Global\UCP.", and here too the tag may
        /// differ from the field name: SZNAME_AUTOFOCUS2TALL above yields
        /// "Global\UCP.AUTOFOCUSTOOTALL" and SZNAME_MOTIONABORTED yields "Global\UCP.MOTIONABORT".
        /// </summary>
        public static readonly string SZNAME_COMPRESSORDELAY = SZGLOBAL("COMPRESSORDELAY");
        public static readonly string SZNAME_AFSENSORERROR = SZGLOBAL("AFSENSORERROR");
        public static readonly string SZNAME_HOMINGZ = SZGLOBAL("HOMINGZ");
        public static readonly string SZNAME_POSITIONERROR = SZGLOBAL("POSITIONERROR");
        public static readonly string SZNAME_STARTINGJOB = SZSIGNAL("STARTINGJOB");
        public static readonly string SZNAME_KEYADDREG = SZGLOBAL("KEYADDREG");
        public static readonly string SZNAME_WRONGFIRMWARE = SZGLOBAL("WRONGFIRMWARE");
        public static readonly string SZNAME_AFERROR = SZGLOBAL("AFERROR");
        public static readonly string SZNAME_ZHEIGHTERROR = SZGLOBAL("ZHEIGHTERROR");
        public static readonly string SZNAME_PROGZERROR = SZGLOBAL("PROGZERROR");
        /// <summary>
        /// SZNAME_JOBABORT ("Global\UCP.JOBABORT") and SZNAME_JOBABORT_GLOBAL
        /// ("Global\UCP.JOBABORT_GLOBAL") both carry the global prefix yet are separate names; the
        /// same holds for the DOORCHANGE pair.
        /// </summary>
        public static readonly string SZNAME_JOBABORT = SZGLOBAL("JOBABORT");
        public static readonly string SZNAME_DOORCHANGE = SZGLOBAL("DOORCHANGE");
        public static readonly string SZNAME_FOCUSHEIGHTERROR = SZGLOBAL("FOCUSHEIGHTERROR");
        public static readonly string SZNAME_CAMERAREGERROR = SZGLOBAL("CAMERAREGERROR");
        public static readonly string SZNAME_REGJOBERROR = SZGLOBAL("REGJOBERROR");
        public static readonly string SZNAME_STATUSUPDATE = SZGLOBAL("STATUSUPDATE");
        public static readonly string SZNAME_MOTIONABORTED = SZGLOBAL("MOTIONABORT");
        public static readonly string SZNAME_CAMERACALERROR = SZGLOBAL("CAMERACALERROR");
        /// <summary>
        /// From here to SZNAME_FIND_GLOBAL each tag ends in _GLOBAL. The suffix is part of the tag
        /// text, not something SZGLOBAL adds; SZGLOBAL supplies only the "Global\UCP." prefix.
        /// </summary>
        public static readonly string SZNAME_JOBCOMPLETE_GLOBAL = SZGLOBAL("JOBCOMPLETE_GLOBAL");
        public static readonly string SZNAME_JOBABORT_GLOBAL = SZGLOBAL("JOBABORT_GLOBAL");
        public static readonly string SZNAME_DOORCHANGE_GLOBAL = SZGLOBAL("DOORCHANGE_GLOBAL");
        public static readonly string SZNAME_WAKEPARENT_GLOBAL = SZGLOBAL("WAKEPARENT_GLOBAL");
        public static readonly string SZNAME_FILEFOUND_GLOBAL = SZGLOBAL("FILEFOUND_GLOBAL");
        public static readonly string SZNAME_DXFIMPORTED_GLOBAL = SZGLOBAL("DXFIMPORTED_GLOBAL");
        public static readonly string SZNAME_CAMCALCOMPLETE_GLOBAL = SZGLOBAL("CAMCALCOMPLETE_GLOBAL");
        public static readonly string SZNAME_FIDLOCATED_GLOBAL = SZGLOBAL("FIDLOCATED_GLOBAL");
        public static readonly string SZNAME_FASTMATCH_GLOBAL = SZGLOBAL("FASTMATCH_GLOBAL");
        /// <summary>
        /// "Global\UCP.MATCH_GLOBAL" and "Global\UCP.FASTMATCH_GLOBAL" above are distinct whole
        /// strings, so a whole-string comparison tells them apart even though one tag ends with the
        /// other.
        /// </summary>
        public static readonly string SZNAME_MATCH_GLOBAL = SZGLOBAL("MATCH_GLOBAL");
        public static readonly string SZNAME_FIND_GLOBAL = SZGLOBAL("FIND_GLOBAL");

        // Autoport Event
        public static readonly string SZNAME_AUTOPORTEVENT = TEXT("AUTOPORTEVENT");




    }
}
