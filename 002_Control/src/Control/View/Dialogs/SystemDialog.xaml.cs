/*
 * Backs the system dialog. The control binds to the app's main view model and adds its own list of
 * sound entries and a stress test helper. The constructor first gives every sound event an entry
 * in the shared settings, so the list and the settings hold the same objects. Loading marks the
 * dialog as up and fetches the license to fill the activation and product panes. Unloading clears
 * that mark and disposes the stress test. The button handlers either send a command to the server
 * or open another dialog, some only after awaiting the data it shows.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Control.ViewModel;

namespace Control.View.Dialogs
{
    /// <summary>
    /// The system dialog that the main window's System button (Ctrl+S) opens and closes: the control service's settings,
    /// the automation port, the sounds of the job events, the machine's calibrations and identity, the software update,
    /// the activation state and the stress test.
    /// </summary>
    public partial class SystemDialog : UserControl
    {
        // the job events whose sound the user picks, by the names Server.PlaySound looks them up with
        private static readonly string[] soundEvents = { "Job Complete", "Pause", "Resume" };

        /// <summary>
        /// Owned by this control: it is built in the constructor, started and stopped by the
        /// buttons, and disposed on unload.
        /// </summary>
        private readonly StressTest stress;

        public SystemDialog()
        {
            // Set before InitializeComponent so that bindings made while the markup loads already
            // find the main view model.
            DataContext = App.VM;
            InitializeComponent();

            // Only missing names are added, so sounds the user picked earlier are kept. For
            // example, with only "Pause" saved, new entries are made for "Job Complete" and
            // "Resume".
            foreach (var name in soundEvents.Where(name => !App.GlobalSettings.Sounds.ContainsKey(name)))
                App.GlobalSettings.Sounds[name] = new SoundVM(name);
            // The list follows the order of soundEvents and holds the very objects stored in the
            // settings, so edits made in the list land in the settings.
            soundsList.ItemsSource = soundEvents.Select(name => App.GlobalSettings.Sounds[name]).ToList();

            stressTest.DataContext = stress = new StressTest(App.VM.Server);
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            App.VM.UIVM.IsSystemDialogUp = true;

            // Until this reply arrives the activation and product panes have no data. The awaiting
            // handler then resumes on the UI thread to fill them.
            var license = await App.VM.Server.GetLicenseDataAsync();
            activation.DataContext = new ActivationDialogVM(license);
            // Each row pairs a product with its license state, and both are built from the same id
            // and caption.
            products.ItemsSource = new[]
            {
                new { Product = new ActivateProductVM("PDFDXF", "Direct import package"), State = new ActivateOrEvaluateVM(license, "PDFDXF", "Direct import package") },
                new { Product = new ActivateProductVM("ExtDB", "HV materials package"), State = new ActivateOrEvaluateVM(license, "ExtDB", "HV materials package") },
            };
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            App.VM.UIVM.IsSystemDialogUp = false;
            stress.Dispose();
        }

        private void OnWriteLaserID(object sender, RoutedEventArgs e)
        {
            var laser = (Imported.LASER_SELECT_ENUM)((FrameworkElement)sender).Tag;
            var settings = App.VM.Server.SystemSettings;
            // LASER_1 writes LaserID1 and LASER_2 writes LaserID2; any other value falls through
            // to LaserID3.
            settings.WriteLaserID(laser, laser == Imported.LASER_SELECT_ENUM.LASER_1 ? settings.LaserID1
                                         : laser == Imported.LASER_SELECT_ENUM.LASER_2 ? settings.LaserID2 : settings.LaserID3);
        }

        private async void OnCameraCalibration(object sender, RoutedEventArgs e)
        {
            var dialog = await CalibrateDialog.CreateAsync();
            // Making this control's window the owner keeps the calibration window above it while
            // it runs modally.
            dialog.Owner = Window.GetWindow(this);
            dialog.ShowDialog();
        }

        private async void OnAlignmentMode(object sender, RoutedEventArgs e)
        {
            // The alignment data is awaited first, so the modal dialog opens only once the server
            // has answered.
            ModalDialogBox.ShowDialog(new AlignmentModeDialog(await App.VM.Server.GetAlignmentUserDataAsync()));
        }

        private async void OnDeflections(object sender, RoutedEventArgs e)
        {
            ModalDialogBox.ShowDialog(new DeflectionsDialog(await App.VM.Server.GetDeflectionUserDataAsync()));
        }

        private void OnZCalibration(object sender, RoutedEventArgs e)
        {
            // The clicked element's Tag chooses which Z calibration form the dialog builds.
            ModalDialogBox.ShowDialog(new ZCalibrationDialog((ZCalFormType)((FrameworkElement)sender).Tag));
        }

        private void OnSoftwareUpdate(object sender, RoutedEventArgs e)
        {
            ModalDialogBox.ShowDialog(new SoftwareUpdateDialog());
        }

        private void OnWriteSerialNumber(object sender, RoutedEventArgs e)
        {
            App.VM.Server.SendWriteSerialNumberNoReply();
        }

        private void OnWriteModel(object sender, RoutedEventArgs e)
        {
            App.VM.Server.SendWriteModelNoReply();
        }

        private void OnStartStressTest(object sender, RoutedEventArgs e)
        {
            stress.Start();
        }

        private void OnStopStressTest(object sender, RoutedEventArgs e)
        {
            stress.Stop();
        }
    }
}
