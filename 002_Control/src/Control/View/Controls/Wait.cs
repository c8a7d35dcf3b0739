/*
 * Shows a WaitControl for as long as a Wait lives: construction makes the control visible, and
 * Dispose hides it and drops the reference.
 */
using System;
using System.Windows;

namespace Control.View.Controls
{
   public class Wait : IDisposable
   {
      WaitControl waitControl;
      public Wait(string text)
      {
         waitControl = new WaitControl(text);
         waitControl.Visibility = Visibility.Visible;
      }

      ~Wait()
      {
         WaitControl control = waitControl;
         if (control != null)
         {
            waitControl = null;
            // The finalizer runs off the UI thread, so hiding is queued on the control's
            // dispatcher instead of done directly.
            control.Dispatcher.BeginInvoke(new Action(() => control.Visibility = Visibility.Hidden));
         }
      }

      public void Dispose()
      {
         if (waitControl != null)
         {
            waitControl.Visibility = Visibility.Hidden;
            waitControl = null;
         }
      }
   }
}
