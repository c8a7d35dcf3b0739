/*
 * Holds the settings of one automation output slot as a bindable view-model: the slot number, the
 * user output event and a delay. Each setter returns early on an equal value, and otherwise stores
 * it and raises a change notification under the property's name.
 */
namespace Control.ViewModel
{
    public class AutomationOutputEventSpec : ViewModelBaseApp
    {
        public uint Slot
        {
            get { return _slot; }
            set
            {
                if (Equals(_slot, value))
                    return;
                _slot = value;
                this.RaisePropertyChanged("Slot");
            }
        }

        public Imported.AutomationUserOutputs OutputEvent
        {
            get { return _outputEvent; }
            set
            {
                // Unlike the input spec, changing the event updates no other property.
                if (Equals(_outputEvent, value))
                    return;
                _outputEvent = value;
                this.RaisePropertyChanged("OutputEvent");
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

        #region private data
        private uint _slot;
        private Imported.AutomationUserOutputs _outputEvent;
        private uint _delay;
        #endregion private data
    }
}
