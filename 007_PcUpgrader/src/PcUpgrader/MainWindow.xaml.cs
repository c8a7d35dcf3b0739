/*
 * Lets the user install a version package from a .7z file or activate a version already on the
 * engraver, and reports each step in a progress window. Installing runs three awaited stages in
 * order: transfer the package, verify it on the device, then activate it under the package's file
 * name; activating an existing version runs only the last stage. Progress reports arrive through
 * Progress<T> handlers created on the UI thread and are forwarded to the shared progress window.
 * Failures of the two upgrader exception types are shown in a message box; after a successful
 * activation both windows close.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PcUpgrader
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public string[] InstalledVersionPackages;

        /// <summary>
        /// A new progress window is created on each install or activate click; SetVersion uses
        /// whichever was created last.
        /// </summary>
        InstallationProgress _InstallationProgress;

        /// <summary>
        /// Full path chosen in the browse dialog; the install button is enabled only once it is
        /// set.
        /// </summary>
        string _SelectedFilename;
        Beltavel.Packager _Packager;
        FileManagement _Manager;
        /// <summary>
        /// Package file name without directory or extension, used as the version name to activate
        /// after installing.
        /// </summary>
        string _PackageBeingInstalled;

        /// <summary>
        /// The placeholder at index 0 reserves every SelectedIndex above 0 for real versions, which
        /// the selection handler relies on.
        /// </summary>
        public MainWindow(bool AdvancedGui)
        {
            InitializeComponent();
            btFileManagement.Visibility = AdvancedGui ? Visibility.Visible : Visibility.Collapsed;

            btInstallVersionPackage.IsEnabled = false;
            btActivateVersionPackage.IsEnabled = false;
            cbAvailableVersionPackages.Items.Add("(Select)");
            cbAvailableVersionPackages.SelectedIndex = 0;
        }

        /// <summary>
        /// Async void, so callers can't await it; only the two upgrader exception types are caught
        /// and shown here. The list is rebuilt with the placeholder first, and the placeholder is
        /// left selected.
        /// </summary>
        async public void ShowVersionInfo()
        {
            try
            {
                lbBootVersion.Content = string.Format("(Current active version is {0})", await Beltavel.Upgrader.GetVersion());
                cbAvailableVersionPackages.Items.Clear();
                cbAvailableVersionPackages.Items.Add("(Select)");
                string[] strings = await Beltavel.Upgrader.GetAvailableVersions();
                foreach (string s in strings)
                {
                    System.Diagnostics.Debug.WriteLine(s);
                    cbAvailableVersionPackages.Items.Add(s);
                }
                cbAvailableVersionPackages.SelectedIndex = 0;
            }
            catch (Beltavel.Upgrader.OperationFailedException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
            catch (Beltavel.Upgrader.UnexpectedResponseException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
        }

        /// <summary>
        /// Removes only the first item whose text equals the name, then stops.
        /// </summary>
        public void RemoveAvailableVersionPackage(string PackageName)
        {
            foreach (var item in cbAvailableVersionPackages.Items)
            {
                if (item.ToString() == PackageName)
                {
                    cbAvailableVersionPackages.Items.Remove(item);
                    return;
                }
            }
        }

        /// <summary>
        /// Exceptions from the upgrader propagate to the calling click handler before any window is
        /// closed.
        /// </summary>
        private async Task SetVersion(string version)
        {
            _InstallationProgress.ViewMode = InstallationProgress.ViewModeType.FLASHING;
            await Beltavel.Upgrader.SetVersion(
                version,
                new Progress<double>(flash_progress =>
                    {
                        // The cast truncates, so a report of 99.7 shows as 99.
                        _InstallationProgress.ShowSummaryProgress((int)flash_progress);
                    }
                ),
                new Progress<double>(verify_progress =>
                {
                    // Switches phase only once: the setter resets both bars to 0, so switching on
                    // every report would restart the bar each time.
                    if (_InstallationProgress.ViewMode != InstallationProgress.ViewModeType.FLASH_VERIFYING)
                    {
                        _InstallationProgress.ViewMode = InstallationProgress.ViewModeType.FLASH_VERIFYING;
                    }
                    _InstallationProgress.ShowSummaryProgress((int)verify_progress);
                }
                )
            );
            _InstallationProgress.Close();
            MessageBox.Show(
                "The first phase of the upgrade was successful.\nWatch the laser engraver display for\nfurther upgrade status.",
                "Success",
                MessageBoxButton.OK);
            // Closes the main window as well once the first upgrade phase has succeeded.
            this.Close();
        }


        async private void btActivateVersionPackage_Click(object sender, RoutedEventArgs e)
        {
            _InstallationProgress = new InstallationProgress();
            _InstallationProgress.Owner = this;
            _InstallationProgress.Show();

            try
            {
                // The combo holds strings, so SelectedValue is the version name; the button is
                // enabled only when a real entry is selected.
                await SetVersion(cbAvailableVersionPackages.SelectedValue as string);
            }
            catch (Beltavel.Upgrader.OperationFailedException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
            catch (Beltavel.Upgrader.UnexpectedResponseException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
        }

        private void btBrowse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // Set filter for file extension and default file extension 
                dlg.FileName = "package";
                dlg.DefaultExt = ".7z";
                dlg.Filter = "Version package (.7z)|*.7z";

                // Display OpenFileDialog by calling ShowDialog method 
                bool? result = dlg.ShowDialog();
                // Cancelling keeps any earlier selection and leaves the install button as it was.
                if (result == false) return;

                btInstallVersionPackage.IsEnabled = true;
                _SelectedFilename = dlg.FileName;
                tbVersionPackageFilename.Text = Path.GetFileName(_SelectedFilename);
            }
            catch (Exception)
            {
            }
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The window is shown before the remote listing loads, so it appears at once and fills in
        /// when the await finishes.
        /// </summary>
        async private void btFileManagement_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _Manager = new FileManagement();
                _Manager.Owner = this;
                _Manager.Show();
                await _Manager.UpdateRemoteDirectory();
            }
            catch (Beltavel.Upgrader.OperationFailedException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
            catch (Beltavel.Upgrader.UnexpectedResponseException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
        }

        private async void btInstallVersionPackage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _Packager = new Beltavel.Packager(_SelectedFilename);
                // For example, C:\pkgs\release5.7z gives release5, which is later passed to
                // SetVersion.
                _PackageBeingInstalled = Path.GetFileNameWithoutExtension(_SelectedFilename);
                _InstallationProgress = new InstallationProgress();
                _InstallationProgress.Owner = this;
                _InstallationProgress.ViewMode = InstallationProgress.ViewModeType.INSTALLING;
                _InstallationProgress.Show();

                // Each report carries the overall percent, the current item name and that item's
                // percent; SetDetailedText zeroes the detail bar before the item's percent is
                // applied.
                await _Packager.InstallPackage(
                    new Progress<Tuple<double, string, double>>(install_progress =>
                    {
                        _InstallationProgress.ShowSummaryProgress((int)install_progress.Item1);
                        _InstallationProgress.SetDetailedText(string.Format("Installing {0}", install_progress.Item2));
                        _InstallationProgress.ShowDetailedProgress((int)install_progress.Item3);

                    } 
                ));
            
                _InstallationProgress.ViewMode = InstallationProgress.ViewModeType.VERIFYING;
                // Each report carries the overall percent, an item name and a pass flag, logged as
                // a line such as PASS: name. Nothing here stops on a FAIL; activation runs once
                // this await completes without throwing.
                await _Packager.VerifyPackage(
                    new Progress<Tuple<double, string, bool>>(verify_progress => 
                    {
                        _InstallationProgress.ShowSummaryProgress((int)(verify_progress.Item1));
                        _InstallationProgress.ShowDetailedTextProgress(string.Format("{0}: {1}", verify_progress.Item3?"PASS":"FAIL", verify_progress.Item2));
                    })
                );

                await SetVersion(_PackageBeingInstalled);
            }
            catch (Beltavel.Upgrader.OperationFailedException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
            catch (Beltavel.Upgrader.UnexpectedResponseException f)
            {
                MessageBox.Show(f.Message, "Error");
            }
        }

        private void cbAvailableVersionPackages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 is the placeholder and -1 means nothing is selected, as right after the
                // list is cleared; both disable activation.
                btActivateVersionPackage.IsEnabled = (cbAvailableVersionPackages.SelectedIndex > 0);
            }
            catch (Exception)
            {
            }
        }
    }
}
