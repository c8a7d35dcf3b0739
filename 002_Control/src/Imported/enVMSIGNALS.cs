/*
 * Lists the signals as an enum whose members take consecutive integers from zero in declaration
 * order, so each signal's number depends on its position. The final two members mark the end of
 * the list.
 */
using System.Linq;

namespace Imported
{
    public enum VMSIGNALS
    {
        /// <summary>
        /// SIGNAL_QUIT is 0. The twelve signals in this group run 0 through 11, and the MOVE group
        /// starts at 12.
        /// </summary>
        SIGNAL_QUIT,
        SIGNAL_START,
        SIGNAL_STOP,
        SIGNAL_RESUME,
        SIGNAL_HOMEXY,
        SIGNAL_HOMEZ,
        SIGNAL_STEPUP,
        SIGNAL_STEPDOWN,
        SIGNAL_STEPLEFT,
        SIGNAL_STEPRIGHT,
        SIGNAL_STEPRAISE,
        SIGNAL_STEPLOWER,

        SIGNAL_MOVEUP,
        SIGNAL_MOVEDOWN,
        SIGNAL_MOVELEFT,
        SIGNAL_MOVERIGHT,
        SIGNAL_MOVEUPRIGHT,
        SIGNAL_MOVEUPLEFT,
        SIGNAL_MOVEDOWNLEFT,
        SIGNAL_MOVEDOWNRIGHT,
        SIGNAL_MOVERAISE,
        SIGNAL_MOVELOWER,

        SIGNAL_HALTX,
        SIGNAL_HALTY,
        SIGNAL_HALT,
        SIGNAL_GOTOXY,         // move with optional zoom parameter and quickposition
        SIGNAL_GOTOXYRAW,         // request from jav to go to raw xy position in inteters
        SIGNAL_GOTOZ,
        SIGNAL_AUTOFOCUS,
        SIGNAL_DATAEXCHANGE,
        SIGNAL_THREADSYNCH,	// this is not being used
        SIGNAL_UPDATELCDMENU,
        SIGNAL_UPDATEPRINTPARAMS,
        SIGNAL_LENSCAL,
        SIGNAL_SEEKTEST,
        SIGNAL_FIRELASER,

        SIGNAL_ROTARYOFFSET,
        SIGNAL_POWERBUTTON,
        SIGNAL_FOCUSMODE,
        SIGNAL_LIMITUPPERZAXIS,
        SIGNAL_FREEUPPERZAXIS,
        SIGNAL_TRAINAUTOFOCUS,

        SIGNAL_CANCELMOTION,
        SIGNAL_XYMENU,
        SIGNAL_ZMENU,
        SIGNAL_MAINMENU,
        SIGNAL_TESTUSB,
        SIGNAL_CAPTUREFID,
        SIGNAL_CANCELAUTOFOCUS,
        SIGNAL_CALIBRATECAMERAOFFSET,
      

        // this should really be in the custom signals structure
        SIGNAL_IO_COMPLETION_STATUS,
        SIGNAL_IO_COMPLETION_COMMAND,
        SIGNAL_IO_COMPLETION_DATA,

        SIGNAL_STOREPERSISTENTDATA,
        SIGNAL_VMEXIT,
        SIGNAL_MAPCARRIAGE,
        SIGNAL_CALIBRATECAMERAPIXMIL,
        SIGNAL_SETFIDPOS,
        /// <summary>
        /// 58 real signals precede this member, numbered 0 through 57, so it is 58 and serves as
        /// the count.
        /// </summary>
        LASTVMSIGNAL,
        /// <summary>
        /// Assigning from LASTVMSIGNAL gives both names 58; a signal inserted above them raises
        /// both by one.
        /// </summary>
        NUMVMSIGNALS = LASTVMSIGNAL,

    }
}
