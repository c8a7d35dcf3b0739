using System.Windows;
using System.Windows.Controls;
using Control.ViewModel;

namespace Control.View.Dialogs
{
    /// <summary>
    /// The Z calibration of the lens, the cutting table or the rotary, or the training of the auto-focus sensor, whose
    /// result the control service signals.
    /// </summary>
    public partial class ZCalibrationDialog : UserControl
    {
        private readonly ZCalibrationVM VM;

        public ZCalibrationDialog(ZCalFormType type)
        {
            DataContext = VM = new ZCalibrationVM(type);
            Tag = VM.ZCalHeaderText;
            InitializeComponent();
        }

        private void OnCalibrate(object sender, RoutedEventArgs e)
        {
            if (VM.IsLensType)
                VM.Server.SendLensZCalNoReply();
            else if (VM.IsRotaryType)
                VM.Server.SendRotaryZCalNoReply();
            else
                VM.Server.SendTableZCalNoReply();
        }

        private void OnEnableZProtection(object sender, RoutedEventArgs e)
        {
            VM.Server.SendEnableZProtectionNoReply();
        }

        private void OnDisableZProtection(object sender, RoutedEventArgs e)
        {
            VM.Server.SendDisableZProtectionNoReply();
        }

        private void OnTrain(object sender, RoutedEventArgs e)
        {
            VM.TrainButtonEnabled = false;
            VM.Server.SendVmSignalNoReply(Imported.VMSIGNALS.SIGNAL_TRAINAUTOFOCUS);
        }
    }
}
