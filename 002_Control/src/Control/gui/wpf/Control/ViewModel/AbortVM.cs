/*
 * Collects incoming abort codes into one AbortDialogVM per recommended action and decides whether
 * to show a dialog. Each abort updates the entry for its action. Log-only and status-bar actions
 * stop there, and other actions open a modal AbortDialog unless a visible window already holds one
 * for the same action.
 */
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight;
using CommonCS;
using Control.View.Dialogs;
using Imported;

namespace Control.ViewModel
{
   public class AbortVM : ViewModelBaseApp
   {
      #region Properties
      private Dictionary<enRecommendedActions, AbortDialogVM> aborts;
      public Dictionary<enRecommendedActions, AbortDialogVM> Aborts
      {
         get { return aborts; }
         private set
         {
            if (aborts == value)
               return;
            aborts = value;
            RaisePropertyChanged("Aborts");
         }
      }
      #endregion

      public AbortVM()
      {
         Aborts = new Dictionary<enRecommendedActions, AbortDialogVM>();
      }

      public void AddAbort(AbortCode abort)
      {
         AbortDialogVM aborter = null;

         var code = abort.RecommendedAction;
         var title = abort.Title;
         var param = abort.Param;
         var data = abort.Data;

         if (!Aborts.TryGetValue(code, out aborter))
         {
            aborter = new AbortDialogVM(code, title, param, data);
            Aborts.Add(code, aborter);
         }
         // Messages are keyed by CodeString, so a repeated code replaces its earlier text instead
         // of adding a line, while Param, Data and Title follow the latest abort.
         aborter.Messages[abort.CodeString] = abort.Text;
         aborter.Param = abort.Param;
         aborter.Data = abort.Data;
         aborter.Title = abort.Title;

         if (code == enRecommendedActions.RECOMMENDED_ACTION_LOG ||
             code == enRecommendedActions.RECOMMENDED_ACTION_SHOW_IN_STATUS_BAR)
            return;

         AbortDialog otherdialog = null;
         //see if there's already an abort window, and pop that up instead
         foreach (Window w in Application.Current.Windows)
         {
            otherdialog = cu.GetFirstChildOfType<AbortDialog>(w);
            if (otherdialog != null && otherdialog.VM.RecommendedAction == code && w.IsVisible)
            {
               w.BringIntoView();
               break;
            }
            // Cleared on each pass, so it is non-null after the loop only when a matching visible
            // dialog was found, in which case no new dialog is opened.
            otherdialog = null;
         }

         if (otherdialog == null)
            ModalDialogBox.ShowDialog(new AbortDialog(aborter));
      }
   }
}
