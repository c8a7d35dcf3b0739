/*
 * Backs one abort dialog for a single recommended action and collects the messages that share that
 * action, keyed by code string. The five button flags are computed from RecommendedAction, so its
 * setter raises all of them. Title, Param and Data have public setters because each later abort of
 * the same action overwrites them. Home, ResumeAsync and Continue turn the user's choice into
 * requests sent through Server.
 */
using System;
using System.Threading.Tasks;
using Control;
using System.Windows;
using CommonCS;
using Imported;

namespace Control.ViewModel
{
   public class AbortDialogVM : ViewModelBaseApp
   {
      #region Properties
      private ObservableDictionary<string, string> messages;
      public ObservableDictionary<string, string> Messages
      {
         get { return messages; }
         private set
         {
            if (messages == value)
               return;
            messages = value;
            RaisePropertyChanged("Messages");
         }
      }

      private enRecommendedActions recommendedAction;
      public enRecommendedActions RecommendedAction
      {
         get { return recommendedAction; }
         private set
         {
            if (recommendedAction == value)
               return;
            recommendedAction = value;
            RaisePropertyChanged("OKButton");
            RaisePropertyChanged("ResumeButton");
            RaisePropertyChanged("ContinueButton");
            RaisePropertyChanged("RehomeButton");
            RaisePropertyChanged("IgnoreRehomeButtons");
            RaisePropertyChanged("RecommendedAction");
         }
      }

      private string title;
      public string Title
      {
         get { return title; }
         set
         {
            if (title == value)
               return;
            title = value;
            RaisePropertyChanged("Title");
         }
      }

      private string param;
      public string Param
      {
         get { return param; }
         set
         {
            if (param == value)
               return;
            param = value;
            RaisePropertyChanged("Param");
         }
      }

      private string data;
      public string Data
      {
         get { return data; }
         set
         {
            if (data == value)
               return;
            data = value;
            RaisePropertyChanged("Data");
         }
      }

      /// <summary>
      /// SHOW_DIALOG shows OK; ALLOW_RESUME shows OK and Resume; ALLOW_CONTINUE shows Continue;
      /// REHOME shows Rehome; IGNORE_OR_REHOME shows Rehome and the ignore/rehome pair. Any other
      /// action shows none of them.
      /// </summary>
      public bool OKButton
      {
         get
         {
            return RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG ||
                   RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_ALLOW_RESUME;
         }
      }

      public bool ResumeButton
      {
         get { return RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_ALLOW_RESUME; }
      }

      public bool ContinueButton
      {
         get { return RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_ALLOW_CONTINUE; }
      }

      public bool RehomeButton
      {
         get
         {
            return RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_REHOME ||
                   RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_IGNORE_OR_REHOME;
         }
      }

      public bool IgnoreRehomeButtons
      {
         get { return RecommendedAction == enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_IGNORE_OR_REHOME; }
      }
      #endregion

      #region Constructors
      /// <summary>
      /// Uses fixed values: the ignore-or-rehome action with literal title, param and data strings.
      /// </summary>
      public AbortDialogVM()
         : this(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_IGNORE_OR_REHOME, "Abort", "Param", "Data")
      { }

      public AbortDialogVM(enRecommendedActions recommendedAction, string title, string param, string data)
      {
         this.RecommendedAction = recommendedAction;
         this.Title = title;
         this.Param = param;
         this.Data = data;
         // Starts empty; AbortVM fills it with entries keyed by CodeString.
         Messages = new ObservableDictionary<string, string>();
      }
      #endregion

      #region Command methods
      public void Home()
      {
         // Param "Z" or "z" selects SIGNAL_HOMEZ; any other value, including null or empty,
         // selects SIGNAL_HOMEXY.
         VMSIGNALS signal = Param == "Z" || Param == "z" ? VMSIGNALS.SIGNAL_HOMEZ : VMSIGNALS.SIGNAL_HOMEXY;
         Server.SendVmSignalNoReply(signal);
      }

      internal async Task ResumeAsync()
      {
         // Resume is sent only when the connected machine reports it is paused; otherwise the task
         // completes without sending anything.
         if (Server.ConnectedMachine.MachineState == MACHINE_STATES.STATE_PAUSED)
            await Server.SendResumeNoReplyAsync();
      }

      public void Continue()
      {
         // Data is appended after "IgnoreCondition&" (a null Data adds nothing). The selected job
         // is then started again from its selected page, so the print queue must have a selected
         // job.
         Server.SendCmdNoReply("IgnoreCondition&" + Data);
         Server.StartJob(new PageId(Server.PrintQueue.SelectedJob.Id, Server.PrintQueue.SelectedJob.SelectedPageIndex));
      }
      #endregion
   }
}
