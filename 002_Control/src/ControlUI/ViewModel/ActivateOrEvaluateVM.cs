/*
 * Reads a product's trial state and day count from a key-value store and turns them into bound
 * properties and translated text for a dialog offering activation or evaluation. The constructor
 * fills every property once through the private setters. Each setter also raises change notices
 * for any computed property that reads it, so EvaluationButtonEnabled and EvaluationTextVisibility
 * stay in step with IsTrial and TrialExpired.
 */
using System;

using CommonCS;

namespace Control.ViewModel
{
    public class ActivateOrEvaluateVM : ViewModelBaseApp
    {
        private bool isTrial;
        private bool trialExpired;
        private int trialDays;
        private string activateText;
        private string evaluateText;
        private string evaluationPeriodText;

        public ActivateOrEvaluateVM() { }

        public ActivateOrEvaluateVM(KVS kvs, string productID, string productName)
        {
            // Keys are the product ID plus a fixed suffix, so product "P1" reads "P1-IsTrial",
            // "P1-TrialOver" and "P1-TrialDays".
            IsTrial = kvs.GetBool(productID + "-IsTrial");
            TrialExpired = kvs.GetBool(productID + "-TrialOver");
            TrialDays = kvs.GetInt(productID + "-TrialDays");
            ActivateText = transtext["Activate LSM -"] + productName;
            EvaluateText = transtext["Evaluate LSM -"] + productName;
            // The day count goes into the English sentence before the lookup, so with TrialDays 12
            // the translation key is "You have 12 days left in your evaluation period".
            string evalPeriodTextCopy = "You have xxx days left in your evaluation period";
            evalPeriodTextCopy = evalPeriodTextCopy.Replace("xxx", TrialDays.ToString());
            EvaluationPeriodText = transtext[evalPeriodTextCopy];
        }

        public bool IsTrial
        {
            get { return isTrial; }
            private set
            {
                // An equal value returns early, so no change notice goes out when the state stays
                // the same.
                if (Equals(isTrial, value))
                    return;
                isTrial = value;
                RaisePropertyChanged(nameof(EvaluationButtonEnabled));
                RaisePropertyChanged(nameof(EvaluationTextVisibility));
                RaisePropertyChanged(nameof(IsTrial));
            }
        }

        public bool TrialExpired
        {
            get { return trialExpired; }
            private set
            {
                if (Equals(trialExpired, value))
                    return;
                trialExpired = value;
                RaisePropertyChanged(nameof(EvaluationButtonEnabled));
                RaisePropertyChanged(nameof(TrialExpired));
            }
        }

        public int TrialDays
        {
            get { return trialDays; }
            private set
            {
                if (Equals(trialDays, value))
                    return;
                trialDays = value;
                RaisePropertyChanged(nameof(TrialDays));
            }
        }

        public string ActivateText
        {
            get { return activateText; }
            private set
            {
                if (string.Equals(activateText, value, StringComparison.Ordinal))
                    return;
                activateText = value;
                RaisePropertyChanged(nameof(ActivateText));
            }
        }

        public string EvaluateText
        {
            get { return evaluateText; }
            private set
            {
                if (string.Equals(evaluateText, value, StringComparison.Ordinal))
                    return;
                evaluateText = value;
                RaisePropertyChanged(nameof(EvaluateText));
            }
        }

        public string EvaluationPeriodText
        {
            get { return evaluationPeriodText; }
            private set
            {
                if (string.Equals(evaluationPeriodText, value, StringComparison.Ordinal))
                    return;
                evaluationPeriodText = value;
                RaisePropertyChanged(nameof(EvaluationPeriodText));
            }
        }

        /// <summary>
        /// True only when the product is neither in its trial nor past it; both the IsTrial and
        /// TrialExpired setters raise this property's notice.
        /// </summary>
        public bool EvaluationButtonEnabled
        {
            get { return !TrialExpired && !IsTrial; }
        }

        public System.Windows.Visibility EvaluationTextVisibility
        {
            // Hidden rather than Collapsed, so the text keeps its layout space even when no trial
            // is running.
            get { return IsTrial ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden; }
        }
    }
}
