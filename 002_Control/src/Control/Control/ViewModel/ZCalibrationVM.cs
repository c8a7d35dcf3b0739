/*
 * Defines two empty notification types and a view model for a Z calibration form, whose header
 * text and visibility flags are derived from the form type. For the train auto-focus type, the
 * constructor sets the initial prompt, enables the button, and registers with the default MVVM
 * Light messenger. A later failure or success message then replaces the prompt and re-enables the
 * button. Other form types register no handlers and leave TrainText null.
 */
using Control.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Control.ViewModel
{
    /// <summary>
    /// This carries no data; the messenger routes by type alone, so sender and receiver only need
    /// to agree on the class.
    /// </summary>
    public class TrainAutoFocusSucceededMessage
    {
        public TrainAutoFocusSucceededMessage() { }
    }

    public class TrainAutoFocusFailedMessage
    {
        public TrainAutoFocusFailedMessage() { }
    }

    public class ZCalibrationVM : ViewModelBaseApp
    {
        private ZCalFormType ztype;
        /// <summary>
        /// Every header and Is* property is computed from ztype, so the setter raises each of them
        /// on change.
        /// </summary>
        private ZCalFormType ZType
        {
            get
            {
                return ztype;
            }
            set
            {
                if (Equals(ztype, value)) { return; }
                ztype = value;
                RaisePropertyChanged("ZCalHeaderText");
                RaisePropertyChanged("IsLensType");
                RaisePropertyChanged("IsRotaryType");
                RaisePropertyChanged("IsTrainAFType");
                RaisePropertyChanged("IsNotTrainAFType");
                RaisePropertyChanged("ZType");
            }
        }

        /// <summary>
        /// Table has a header but no matching Is* flag, and any unlisted type shows an empty
        /// header.
        /// </summary>
        public string ZCalHeaderText
        {
            get
            {
                switch (ZType)
                {
                    case ZCalFormType.Lens: return transtext[@"Lens Calibration"];
                    case ZCalFormType.Table: return transtext[@"Table Calibration"];
                    case ZCalFormType.Rotary: return transtext[@"Rotary Calibration"];
                    case ZCalFormType.TrainAF: return transtext[@"Train Auto-Focus Sensor"];
                    default: return string.Empty;
                }
            }
        }

        public bool IsLensType
        {
            get
            {
                return ZType == ZCalFormType.Lens;
            }
        }

        public bool IsRotaryType
        {
            get
            {
                return ZType == ZCalFormType.Rotary;
            }
        }

        public bool IsTrainAFType
        {
            get
            {
                return ZType == ZCalFormType.TrainAF;
            }
        }

        public bool IsNotTrainAFType
        {
            get
            {
                return !IsTrainAFType;
            }
        }

        private string trainText;
        public string TrainText
        {
            get
            {
                return trainText;
            }
            set
            {
                // An ordinal comparison skips the change notification when the text is unchanged.
                if (string.Equals(trainText, value, StringComparison.Ordinal)) { return; }
                trainText = value;
                RaisePropertyChanged("TrainText");
            }
        }

        private bool trainButtonEnabled;
        public bool TrainButtonEnabled
        {
            get
            {
                return trainButtonEnabled;
            }
            set
            {
                if (Equals(trainButtonEnabled, value)) { return; }
                trainButtonEnabled = value;
                RaisePropertyChanged("TrainButtonEnabled");
            }
        }

        /// <summary>
        /// The parameterless constructor defaults to TrainAF, so it always registers the training
        /// message handlers.
        /// </summary>
        public ZCalibrationVM()
        : this(ZCalFormType.TrainAF)
        {
        }

        public ZCalibrationVM(ZCalFormType _ZType)
            : base()
        {
            ZType = _ZType;
            if (ZType == ZCalFormType.TrainAF)
            {
                TrainText = transtext[@"zcalib-presstrain"];
                TrainButtonEnabled = true;

                // The view model itself is the recipient token, and each failure or success
                // message sent while registered rewrites the text and re-enables the button.
                Messenger.Default.Register<TrainAutoFocusFailedMessage>(this, new Action<TrainAutoFocusFailedMessage>((m) =>
                {
                    TrainText = transtext[@"Auto-focus sensor training failed."];
                    TrainButtonEnabled = true;
                }));
                Messenger.Default.Register<TrainAutoFocusSucceededMessage>(this, new Action<TrainAutoFocusSucceededMessage>((m) =>
                {
                    TrainText = transtext[@"Auto-focus sensor training succeeded."];
                    TrainButtonEnabled = true;
                }));
            }
        }
    }
}
