/*
 * Holds one log entry's text, source, time and a matched flag, each as a property that notifies
 * only on a real change. ToString joins the time text, source and message with spaces.
 */
using GalaSoft.MvvmLight;
using System;

namespace Control.ViewModel
{
    /// <summary>
    /// viewmodel that holds log messages
    /// </summary>
    public class LogMessage : ViewModelBaseApp
    {
        private string message;
        private string source;
        private DateTime time;
        private bool matched;

        public string Message
        {
            get { return message; }
            set
            {
                // Ordinal comparison, so a change in letter case alone counts as a change.
                if (String.Equals(message, value, StringComparison.Ordinal))
                    return;

                message = value;
                RaisePropertyChanged("Message");
            }
        }

        public string Source
        {
            get { return source; }
            set
            {
                if (String.Equals(source, value, StringComparison.Ordinal))
                    return;

                source = value;
                RaisePropertyChanged("Source");
            }
        }

        public DateTime Time
        {
            get { return time; }
            set
            {
                if (object.Equals(time, value))
                    return;

                time = value;
                // TimeString has no setter, so its notification is raised here whenever Time
                // changes.
                RaisePropertyChanged("TimeString");
                RaisePropertyChanged("Time");
            }
        }

        public string TimeString
        {
            // Uses the current culture's default date and time format.
            get { return Time.ToString(); }
        }

        public bool Matched
        {
            get { return matched; }
            set
            {
                if (object.Equals(matched, value))
                    return;

                matched = value;
                RaisePropertyChanged("Matched");
            }
        }

        public override string ToString()
        {
            return TimeString + " " + Source + " " + Message;
        }
    }
}
