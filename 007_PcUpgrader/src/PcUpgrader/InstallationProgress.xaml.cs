/*
 * Shows the progress of a package install or activation in a window whose controls can be driven
 * from any thread. Callers move it through phases by setting ViewMode, then report percentages and
 * text; each public update method marshals onto the UI thread through the application dispatcher.
 * The phase decides which detail controls are shown: a per-item progress bar while transferring, a
 * scrolling text log while verifying, and nothing while programming. A show/hide toggle keeps the
 * user's choice across phase changes, so the setter and the click handler must agree on which
 * controls each phase shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PcUpgrader
{
    /// <summary>
    /// Interaction logic for InstallationProgress.xaml
    /// </summary>
    public partial class InstallationProgress : Window
    {
        /// <summary>
        /// Phases in the order MainWindow drives them: transfer files, check the transferred files,
        /// program the device, check the programmed image; activation alone starts at FLASHING.
        /// </summary>
        public enum ViewModeType
        {
            INSTALLING,
            VERIFYING,
            FLASHING,
            FLASH_VERIFYING
        }

        /// <summary>
        /// The user's show/hide choice; it persists across phase changes and decides whether the
        /// current phase's detail controls are visible.
        /// </summary>
        bool ShowingDetails;

        ViewModeType _ViewMode;

        /// <summary>
        /// Starts with details hidden and every detail control collapsed, along with the close
        /// button; the first ViewMode set then lays out the phase.
        /// </summary>
        public InstallationProgress()
        {
            InitializeComponent();
            ShowingDetails = false;
            btShowDetails.Content = "Show details";
            lbDetailedLabel.Visibility = Visibility.Collapsed;
            pbDetailedProgress.Visibility = Visibility.Collapsed;
            lbVerificationResults.Visibility = Visibility.Collapsed;
            tbVerificationResults.Visibility = Visibility.Collapsed;
            btClose.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Setting the phase resets both progress bars to 0 and re-lays out the controls, so
        /// setting the same value again visibly restarts the bars.
        /// </summary>
        public ViewModeType ViewMode
        {
            get
            {
                return _ViewMode;
            }
            set
            {
                // Runs on the UI thread so that a background caller can change phases; the nested
                // update calls below are then made from the UI thread itself.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _ViewMode = value;
                    ShowSummaryProgress(0);
                    ShowDetailedProgress(0);
                    switch (_ViewMode)
                    {
                        case ViewModeType.INSTALLING:
                            {
                                SetSummaryText("Transferring files to engraver...");
                                // In the transfer phase the detail button is visible, and the
                                // per-item label and bar follow the user's show/hide choice.
                                btShowDetails.Visibility = Visibility.Visible;
                                if (ShowingDetails)
                                {
                                    lbDetailedLabel.Visibility = Visibility.Visible;
                                    pbDetailedProgress.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    lbDetailedLabel.Visibility = Visibility.Collapsed;
                                    pbDetailedProgress.Visibility = Visibility.Collapsed;
                                }
                                lbVerificationResults.Visibility = Visibility.Collapsed;
                                tbVerificationResults.Visibility = Visibility.Collapsed;
                                break;
                            }
                        case ViewModeType.VERIFYING:
                            {
                                SetSummaryText("Verifying files on engraver...");
                                // Verification swaps the per-item bar for the results log, again
                                // only when details are shown.
                                btShowDetails.Visibility = Visibility.Visible;
                                lbDetailedLabel.Visibility = Visibility.Collapsed;
                                pbDetailedProgress.Visibility = Visibility.Collapsed;
                                if (ShowingDetails)
                                {
                                    lbVerificationResults.Visibility = Visibility.Visible;
                                    tbVerificationResults.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    lbVerificationResults.Visibility = Visibility.Collapsed;
                                    tbVerificationResults.Visibility = Visibility.Collapsed;
                                }
                               break;
                            }
                        case ViewModeType.FLASHING:
                            {
                                SetSummaryText("Programming engraver...");
                                // Hidden rather than collapsed, so the button keeps its space in
                                // the layout while the user can't toggle details in the
                                // programming phases.
                                btShowDetails.Visibility = Visibility.Hidden;
                                lbDetailedLabel.Visibility = Visibility.Collapsed;
                                pbDetailedProgress.Visibility = Visibility.Collapsed;
                                lbVerificationResults.Visibility = Visibility.Collapsed;
                                tbVerificationResults.Visibility = Visibility.Collapsed;
                                break;
                            }
                        case ViewModeType.FLASH_VERIFYING:
                            {
                                SetSummaryText("Verifying engraver program...");
                                btShowDetails.Visibility = Visibility.Hidden;
                                lbDetailedLabel.Visibility = Visibility.Collapsed;
                                pbDetailedProgress.Visibility = Visibility.Collapsed;
                                lbVerificationResults.Visibility = Visibility.Collapsed;
                                tbVerificationResults.Visibility = Visibility.Collapsed;
                                break;
                            }
                    }
                });
            }
        }

        /// <summary>
        /// Each update method can be called from any thread; Invoke blocks the caller until the UI
        /// thread has applied the change.
        /// </summary>
        public void SetSummaryText(string Summary)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                lbSummaryLabel.Content = Summary;
            });
        }

        public void ShowSummaryProgress(int Progress)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                pbSummaryProgress.Value = Progress;
            });
        }

        public void SetDetailedText(string Detail)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                lbDetailedLabel.Content = Detail;
                // A new item name restarts the detail bar at 0, so the next ShowDetailedProgress
                // reports progress for that item alone.
                pbDetailedProgress.Value = 0;
            });
        }

        public void ShowDetailedProgress(int Progress)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                pbDetailedProgress.Value = Progress;
            });
        }

        public void ShowDetailedTextProgress(string Progress)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Appends rather than replaces, so the log gains one line per report and keeps the
                // newest line in view.
                tbVerificationResults.Text += "\n" + Progress;
                tbVerificationResults.ScrollToEnd();
            });
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on the UI thread as a click handler, so it changes controls directly. Hiding
        /// collapses every detail control whatever the phase; showing reveals only the controls
        /// that phase uses, matching the ViewMode setter.
        /// </summary>
        private void btShowDetails_Click(object sender, RoutedEventArgs e)
        {
            if (ShowingDetails)
            {
                ShowingDetails = false;
                btShowDetails.Content = "Show details";
                lbDetailedLabel.Visibility = Visibility.Collapsed;
                pbDetailedProgress.Visibility = Visibility.Collapsed;
                lbVerificationResults.Visibility = Visibility.Collapsed;
                tbVerificationResults.Visibility = Visibility.Collapsed;
            }
            else
            {
                ShowingDetails = true;
                btShowDetails.Content = "Hide details";
                switch (_ViewMode)
                {
                    case ViewModeType.INSTALLING:
                        {
                            lbDetailedLabel.Visibility = Visibility.Visible;
                            pbDetailedProgress.Visibility = Visibility.Visible;
                            lbVerificationResults.Visibility = Visibility.Collapsed;
                            tbVerificationResults.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case ViewModeType.VERIFYING:
                        {
                            lbDetailedLabel.Visibility = Visibility.Collapsed;
                            pbDetailedProgress.Visibility = Visibility.Collapsed;
                            lbVerificationResults.Visibility = Visibility.Visible;
                            tbVerificationResults.Visibility = Visibility.Visible;
                            break;
                        }
                    // These cases keep everything collapsed; the button itself is hidden in these
                    // phases.
                    case ViewModeType.FLASHING:
                        {
                            lbDetailedLabel.Visibility = Visibility.Collapsed;
                            pbDetailedProgress.Visibility = Visibility.Collapsed;
                            lbVerificationResults.Visibility = Visibility.Collapsed;
                            tbVerificationResults.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case ViewModeType.FLASH_VERIFYING:
                        {
                            lbDetailedLabel.Visibility = Visibility.Collapsed;
                            pbDetailedProgress.Visibility = Visibility.Collapsed;
                            lbVerificationResults.Visibility = Visibility.Collapsed;
                            tbVerificationResults.Visibility = Visibility.Collapsed;
                            break;
                        }
                }
            }
        }
    }
}
