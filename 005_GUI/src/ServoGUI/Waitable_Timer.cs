/*
 * Turns a Timer into a waitable event: each timer tick sets the ManualResetEventSlim, and it stays
 * set until RestartTimer re-arms the timer with the stored due time and period and then resets the
 * event.
 */
namespace ServoGUI
{
    using System;
    using System.Threading;

    class WaitableTimer : ManualResetEventSlim
    {
        Timer timer;
        int dueTime;
        int period;

        public WaitableTimer(Object state, int dueTime_, int period_)
        {

            dueTime = dueTime_;
            period = period_;

            timer = new Timer(TimerCallback, state, dueTime_, period_);
        }
        public void RestartTimer()
        {
            this.Change(dueTime, period);
            // A tick that fires between Change and Reset is lost here, because Reset clears the
            // event that tick just set.
            this.Reset();
        }

        public void Change(int dueTime_, int period_)
        {
            dueTime = dueTime_;
            period = period_;
            timer.Change(dueTime, period);
        }

        void TimerCallback(Object state)
        {

            this.Set();

        }


    }


}
