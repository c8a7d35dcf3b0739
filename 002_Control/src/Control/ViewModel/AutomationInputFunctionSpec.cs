/*
 * Holds the settings of one automation input slot as a bindable view-model: the slot number, the
 * chosen input function, a numeric data value, a delay, and a message type and text. Each setter
 * returns early when the new value equals the stored one, and otherwise stores it and raises a
 * change notification under the property's name. The data limits, default and step are derived
 * from InputFunction, so changing the function re-announces all of them. When the new function
 * takes data, Data is reset to that function's default.
 */
using System;

namespace Control.ViewModel
{
    public class AutomationInputFunctionSpec : ViewModelBaseApp
    {
        public uint Slot
        {
            get { return _slot; }
            set
            {
                // Skipping equal values keeps bound views from getting change notifications for
                // assignments that change nothing.
                if (Equals(_slot, value))
                    return;
                _slot = value;
                this.RaisePropertyChanged("Slot");
            }
        }

        public Imported.AutomationInputs InputFunction
        {
            get { return _inputFunction; }
            set
            {
                if (Equals(_inputFunction, value))
                    return;
                _inputFunction = value;
                // The derived properties read InputFunction, so each needs its own notification
                // after the field changes for bound controls to refresh their limits.
                this.RaisePropertyChanged("TakesData");
                this.RaisePropertyChanged("MinDataValue");
                this.RaisePropertyChanged("DefaultDataValue");
                this.RaisePropertyChanged("MaxDataValue");
                this.RaisePropertyChanged("DataIncrement");
                this.RaisePropertyChanged("InputFunction");
                // Picking GoToZ resets Data to 6.0. Picking any other function leaves Data at
                // whatever it held before.
                if (TakesData)
                    Data = DefaultDataValue;
            }
        }

        public bool TakesData
        {
            // GoToZ is the only function that takes a data value.
            get { return InputFunction == Imported.AutomationInputs.GoToZ; }
        }

        public double Data
        {
            get { return _data; }
            set
            {
                if (Equals(_data, value))
                    return;
                _data = value;
                this.RaisePropertyChanged("Data");
            }
        }

        public double MinDataValue
        {
            get
            {
                // The switch has only a default branch, so every function gets 0.0 as its minimum.
                switch (InputFunction)
                {
                    default:
                        return 0.0;
                }
            }
        }

        public double DefaultDataValue
        {
            get {
                switch (InputFunction)
                {
                    // For GoToZ, Data starts at 6.0 in a range of 0.0 to 12.0 and moves in steps
                    // of 0.1.
                    case Imported.AutomationInputs.GoToZ:
                        return 6.0;
                    default:
                        return 0.0;
                }
            }
        }

        public double MaxDataValue
        {
            get
            {
                switch (InputFunction)
                {
                    case Imported.AutomationInputs.GoToZ:
                        return 12.0;
                    default:
                        // Functions that take no data get a maximum of 0, the same as their
                        // minimum.
                        return 0;
                }
            }
        }

        public double DataIncrement
        {
            get
            {
                switch (InputFunction)
                {
                    default:
                        return 0.1;
                }
            }
        }

        public uint Delay
        {
            get { return _delay; }
            set
            {
                if (Equals(_delay, value))
                    return;
                _delay = value;
                this.RaisePropertyChanged("Delay");
            }
        }

        public Imported.AutomationMessages MessageType
        {
            get { return _messageType; }
            set
            {
                if (Equals(_messageType, value))
                    return;
                _messageType = value;
                this.RaisePropertyChanged("MessageType");
            }
        }

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                // Ordinal comparison counts a change of letter case as a new value.
                if (string.Equals(_messageText, value, StringComparison.Ordinal))
                    return;
                _messageText = value;
                this.RaisePropertyChanged("MessageText");
            }
        }

        #region private data
        private uint _slot;
        private Imported.AutomationInputs _inputFunction;
        private double _data;
        private uint _delay;
        private Imported.AutomationMessages _messageType;
        /// <summary>
        /// Starts null until MessageText is set.
        /// </summary>
        private string _messageText;
        #endregion private data
    }
}
