/*
 * Code-behind for a camera panel whose three buttons open a camera dialog in different modes, each
 * built from a view model made by CameraVM.CreateAsync. On Loaded, the DataContext becomes the
 * shared App view model. Both registration buttons first broadcast a hide message, then open a
 * modal dialog. The camera view button activates a dialog that is already showing, or otherwise
 * opens a modeless one.
 */
using System.Windows;
using System.Windows.Controls;
using Control.View.Dialogs;
using Control.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for CameraPanel.xaml
    /// </summary>
    public partial class CameraPanel : UserControl
    {
        public CameraPanel()
        {
            InitializeComponent();
        }

        private void CameraPanel_OnLoaded(object sender, RoutedEventArgs e)
        {
            DataContext = App.VM;
        }

        private async void RunManualRegistrationButton_OnClick(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new HideCameraDialogMessage());
            // Earlier registration data is cleared only while the connected machine is idle.
            if (App.VM.Server.ConnectedMachine.IsIdle)
                App.VM.Server.RegistrationKVS.Clear();
            var cameraDialog = new CameraDialog(await CameraVM.CreateAsync(CameraDialogMode.RunManualRegistration));
            cameraDialog.ShowDialog();
        }

        private async void TrainAutoRegistrationButton_OnClick(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new HideCameraDialogMessage());
            var cameraDialog = new CameraDialog(await CameraVM.CreateAsync(CameraDialogMode.TrainAutoRegistration));
            cameraDialog.ShowDialog();
        }

        private async void CameraViewButton_OnClick(object sender, RoutedEventArgs e)
        {
            // An open dialog is reached by message rather than by a new instance, so at most one
            // modeless camera view is opened from here.
            if (CameraDialog.Showing)
            {
                Messenger.Default.Send(new ActivateCameraDialogMessage());
            }
            else
            {
                var cameraDialog = new CameraDialog(await CameraVM.CreateAsync(CameraDialogMode.OnlyUseCamera));
                cameraDialog.Show();
            }
        }
    }
}
