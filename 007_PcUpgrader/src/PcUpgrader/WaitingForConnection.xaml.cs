/*
 * Waits for the engraver to appear by trying to connect once a second on a UI-thread timer, and
 * lets Escape or Cancel quit the application instead. On the first successful connection it stops
 * polling, sets up and initializes the upgrader library, asks the device to stay in its bootloader
 * and opens the main window with the version list. If the bootloader request fails, it shows
 * recovery steps instead. Either way, this window then closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace PcUpgrader
{
    /// <summary>
    /// Interaction logic for WaitingForConnection.xaml
    /// </summary>
    public partial class WaitingForConnection : Window
    {
        System.Windows.Threading.DispatcherTimer ConnectTimer;
        bool AdvancedGui;

        public bool Cancelled = false;

        public WaitingForConnection(bool advancedGui)
        {
            InitializeComponent();
            PreviewKeyDown += WaitingForConnection_PreviewKeyDown;
            AdvancedGui = advancedGui;
            ConnectTimer = new System.Windows.Threading.DispatcherTimer();
            ConnectTimer.Interval = new TimeSpan(0, 0, 1);
            ConnectTimer.Tick += ConnectTimer_Tick;
            // Ticks run on the UI thread, so each connection attempt runs there too.
            ConnectTimer.Start();
        }

        async private void ConnectTimer_Tick(object sender, EventArgs e)
        {
            bool Connected = Beltavel.Upgrader.ConnectToSuperCPU(ref Beltavel.Upgrader.SuperCpuUpgraderGuid);
            if (Connected == true)
            {
                // Stopped before any await, so no later tick reconnects while setup is in
                // progress.
                ConnectTimer.Stop();
                Beltavel.Upgrader.SetupLibUpgrader();
                Beltavel.Upgrader.Initialize();

                try
                {
                    await Beltavel.Upgrader.StayInBootloader();
                    MainWindow w = new MainWindow(AdvancedGui);
                    w.Show();
                    // Not awaited: it loads the version info after the window is shown and shows
                    // its own upgrader errors.
                    w.ShowVersionInfo();

                }
                catch (Exception)
                {
                    MessageBox.Show(
                        "Failed to communicate with the laser engraver.\r\n\r\nPlease try the following steps:\r\n1)  Acknowledge this message (the PC upgrader will exit).\r\n2)  Power off the laser engraver.\r\n3)  Re-start the PC Upgrader.\r\n4)  Power on the laser engraver.",
                        "Error",
                        MessageBoxButton.OK);
                }

                this.Close();
            }
        }

        void WaitingForConnection_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.Shutdown();
                });
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }
    }
}
