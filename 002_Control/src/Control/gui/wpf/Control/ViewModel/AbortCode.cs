/*
 * Holds one abort message for display: its numeric code, text, title, recommended action,
 * parameter and extra data, either passed in directly or read by key from a KVS. Setters are
 * private, so values are fixed at construction, and each raises change notification only when the
 * value differs. CodeString is derived from Code and Param, which is why both of their setters
 * also raise it.
 */
using System;
using System.Linq;
using System.Text;
using CommonCS;
using Control;
using Imported;
using System.Windows;

namespace Control.ViewModel
{
   public class AbortCode : ViewModelBaseApp
   {
      #region Properties
      private string _Text;
      public string Text
      {
         get { return _Text; }
         private set
         {
            if (_Text == value)
               return;
            _Text = value;
            RaisePropertyChanged("Text");
         }
      }

      private int code;
      public int Code
      {
         get { return code; }
         private set
         {
            if (code == value)
               return;
            code = value;
            RaisePropertyChanged("CodeString");
            RaisePropertyChanged("Code");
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
            RaisePropertyChanged("RecommendedAction");
         }
      }

      private string param;
      public string Param
      {
         get { return param; }
         private set
         {
            if (param == value)
               return;
            param = value;
            RaisePropertyChanged("CodeString");
            RaisePropertyChanged("Param");
         }
      }

      private string data;
      public string Data
      {
         get { return data; }
         private set
         {
            if (data == value)
               return;
            data = value;
            RaisePropertyChanged("Data");
         }
      }

      public string CodeString
      {
         get
         {
            // Code 0 yields an empty string whatever Param holds; otherwise the code text is
            // followed by "-" and Param when Param is non-empty.
            return Code == 0 ? string.Empty : TextUtilities.ToInvariantString(Code) + (TextUtilities.IsNullOrEmpty(Param) ? "" : "-" + Param);
         }
      }

      private string title;
      public string Title
      {
         get { return title; }
         private set
         {
            if (title == value)
               return;
            title = value;
            RaisePropertyChanged("Title");
         }
      }
      #endregion
      #region Constructor

      public AbortCode(int code, string text, string title, enRecommendedActions recaction, string param)
      {
         this.Code = code;
         this.Text = text;
         this.Title = title;
         this.Param = param;
         this.RecommendedAction = recaction;
      }

      /// <summary>
      /// RecommendedAction is cast straight from the stored integer, so values outside the enum
      /// pass through unchecked.
      /// </summary>
      public AbortCode(KVS kvs)
         : this    (kvs.GetInt      ("Code")            ,
                    WithoutLonePeriod(kvs.GetString("Text"))       ,
                    kvs.GetString   ("Title")             ,
                    (enRecommendedActions)kvs.GetInt   ("RecommendedAction"),
                    kvs.GetString   ("Param")             )
      {
         // Data is set only by this constructor; the five-argument one leaves it null.
         Data = kvs.GetString("Data");

      }
      #endregion

      #region Private methods

      /// <summary>
      /// Removes the period only when exactly one occurs: "Door open." becomes "Door open", while
      /// text with no period or with several is returned unchanged. Text must be non-null, because
      /// Count throws on null.
      /// </summary>
      private static string WithoutLonePeriod(string text)
      {
         if (text.Count(ch => ch == '.') == 1)
            return text.Replace(".", "");
         else
            return text;
      }
      #endregion
   }
}
