/*
 * Holds the activation text for binding; the two-argument constructor sets it to productName, and
 * the parameterless one leaves it null.
 */
using CommonCS;

namespace Control.ViewModel
{
   public class ActivateProductVM : ViewModelBaseApp
   {
      private string activationText;
      public string ActivationText
      {
         get { return activationText; }
         private set
         {
            if (activationText == value)
               return;
            activationText = value;
            RaisePropertyChanged("ActivationText");
         }
      }

      public ActivateProductVM() { }
      public ActivateProductVM(string productID, string productName)
      {
         ActivationText = productName;
      }
   }
}
