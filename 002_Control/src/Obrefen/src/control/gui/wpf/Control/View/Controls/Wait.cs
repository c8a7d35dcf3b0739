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
         Dispose();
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
