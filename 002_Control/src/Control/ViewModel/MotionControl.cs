/*
 * Sends jog signals for the control panel's arrows to whichever server App.VM holds when the call
 * is made. Each press sends a move and each release sends a halt. Left and right stop with HALTX,
 * up and down with HALTY, and raise and lower with the general HALT.
 */
using Imported;

namespace Control.ViewModel
{
    /// <summary>
    /// Jogs the head with the control panel's arrows: pressing one starts the move, releasing it halts the axis.
    /// </summary>
    public class MotionControl
    {
        private static void Send(VMSIGNALS signal)
        {
            App.VM.Server.SendVmSignalNoReply(signal);
        }

        public void uppress() => Send(VMSIGNALS.SIGNAL_MOVEUP);
        public void uprelease() => Send(VMSIGNALS.SIGNAL_HALTY);
        public void downpress() => Send(VMSIGNALS.SIGNAL_MOVEDOWN);
        public void downrelease() => Send(VMSIGNALS.SIGNAL_HALTY);
        public void leftpress() => Send(VMSIGNALS.SIGNAL_MOVELEFT);
        public void leftrelease() => Send(VMSIGNALS.SIGNAL_HALTX);
        public void rightpress() => Send(VMSIGNALS.SIGNAL_MOVERIGHT);
        public void rightrelease() => Send(VMSIGNALS.SIGNAL_HALTX);
        public void raisepress() => Send(VMSIGNALS.SIGNAL_MOVERAISE);
        public void raiserelease() => Send(VMSIGNALS.SIGNAL_HALT);
        public void lowerpress() => Send(VMSIGNALS.SIGNAL_MOVELOWER);
        public void lowerrelease() => Send(VMSIGNALS.SIGNAL_HALT);
    }
}
