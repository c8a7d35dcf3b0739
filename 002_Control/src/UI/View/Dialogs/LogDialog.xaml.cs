/*
 * Shows the server log in a list that polls for new messages every second while the dialog is
 * loaded. It filters through a debounced search and autoscrolls to the newest entry. Three
 * DispatcherTimers share the work. One polls the server, one delays filter updates until input
 * pauses for 250 ms, and one coalesces bursts of added messages into a single scroll.
 * Autoscrolling stops once the user scrolls upward and resumes when the message list becomes
 * empty.
 */
namespace Control.View.Dialogs
{
    using System;
    using System.Collections.Specialized;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using CommonCS;
    using Control.View.Controls;
    using Control.ViewModel;

    /// <summary>
    /// Interaction logic for LogDialog.xaml
    /// </summary>
    public partial class LogDialog
    {
        /// <summary>
        /// Casts DataContext to MainWindowVM, so this throws if DataContext is anything else.
        /// </summary>
        private Log VM
        {
            get { return ((MainWindowVM)this.DataContext).Server.Log; }
        }

        private DispatcherTimer logTimer;
        private readonly DispatcherTimer searchDelayTimer = new DispatcherTimer();
        private readonly DispatcherTimer scrollToLastTimer = new DispatcherTimer();
        /// <summary>
        /// Becomes false on the first upward scroll, and true again when Messages is emptied.
        /// </summary>
        private bool NeverScrolledBackward = true;

        /// <summary>
        /// Stops the timer first so that a direct call and a pending tick do not both scroll.
        /// </summary>
        private void ScrollToLast()
        {
            this.scrollToLastTimer.Stop();

            var LogMessages = this.LogListBox.Items;

            // If no message, return, otherwise scroll to latter
            if (LogMessages.Count == 0) return;
            var logMessage = LogMessages[LogMessages.Count - 1];
            this.LogListBox.ScrollIntoView(logMessage);
        }

        public LogDialog()
        {
            this.DataContext = App.VM;
            this.InitializeComponent();

            this.searchDelayTimer.Interval = TimeSpan.FromMilliseconds(250);
            // Debounce: every input restarts the timer, so the filter runs once, 250 ms after the
            // last change.
            this.searchDelayTimer.Tick += (sender, args) =>
                {
                    this.searchDelayTimer.Stop();
                    this.VM.OnFilterChanged(); // Now sync!
                };

            // The Log needs to automatically scroll
            ScrollViewer scrollViewer = null;
            // The scroll viewer exists only after the template is applied, which is why hookup
            // happens in Loaded rather than in the constructor.
            this.Loaded += async (sender, args) =>
            {
                App.VM.UIVM.IsLogDialogUp = true;
                // The subscription request is sent only when no messages are held yet, so
                // reopening the dialog does not subscribe again.
                if (this.VM.NumMessages == 0)
                {
                    App.VM.Server.SendSubscribeToLogMessagesNoReply();
                }
                this.logTimer = new System.Windows.Threading.DispatcherTimer();
                this.logTimer.Interval = TimeSpan.FromSeconds(1);
                this.logTimer.Tick += async (o, eventArgs) =>
                {
                    await App.VM.Server.GetLogMessagesAsync();
                };
                this.logTimer.Start();
                // Assigned here so the CollectionChanged handler, which ignores events while
                // scrollViewer is null, can start autoscrolling.
                scrollViewer = this.LogListBox.GetFirstChildOfType<ScrollViewer>();
                scrollViewer.ScrollChanged += (o, eventArgs) =>
                {
                    // A negative VerticalChange means the view moved up, so the user has scrolled
                    // back.
                    if (eventArgs.VerticalChange < 0)
                    {
                        this.NeverScrolledBackward = false;
                    }

                    // Since we cleared the list, need to reset
                    if (VM.Messages.Count == 0)
                    {
                        NeverScrolledBackward = true;
                    }
                };
                // Fetches once immediately instead of waiting one second for the first poll tick,
                // then jumps to the newest entry.
                await App.VM.Server.GetLogMessagesAsync();
                this.ScrollToLast();
            };

            this.Unloaded += (sender, args) =>
            {
                App.VM.UIVM.IsLogDialogUp = false;
                // logTimer is created in Loaded, so this stop assumes Loaded has already run.
                this.logTimer.Stop();
            };

            // Example: five messages added 30 ms apart each restart the 100 ms timer, so
            // ScrollToLast runs once, 100 ms after the fifth.
            this.scrollToLastTimer.Interval = TimeSpan.FromMilliseconds(100);
            this.scrollToLastTimer.Tick += (sender, args) => this.ScrollToLast();

            // Scroll to the bottom
            ((INotifyCollectionChanged)this.VM.FilteredMessages).CollectionChanged += (sender, args) =>
            {
                if (scrollViewer == null) return;

                // Counts as at the bottom only when a scroll bar is shown and the offset equals
                // ScrollableHeight; with no scroll bar, this is false.
                var viewIsAtLastMessage = scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible
                                          && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight;
                // Only Add triggers autoscroll; removals and resets are ignored here.
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Only autoscroll if downlist or haven't ever scrolled back
                        if (viewIsAtLastMessage || this.NeverScrolledBackward)
                        {
                            this.scrollToLastTimer.Stop();
                            this.scrollToLastTimer.Start();
                        }
                        break;
                }
            };
        }

        private void CheckBoxSource_OnClick(object sender, RoutedEventArgs e)
        {
            // Reset the timer: the function gets called once for the two events (mouse up and change)
            this.searchDelayTimer.Stop();
            this.searchDelayTimer.Start();
        }

        private void SearchText_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Reset the timer on every keystroke
            this.searchDelayTimer.Stop();
            this.searchDelayTimer.Start();
        }

        private void LogListBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Copy to clipboard
                u.TrySilent(VM.transtext["Copy to clipboard"], () =>
                    {
                        var all = new StringBuilder();
                        // Only items that are LogMessage are copied, each followed by CRLF.
                        foreach (var i in this.LogListBox.SelectedItems)
                        {
                            var m = (i as LogMessage);
                            if (m != null)
                            {
                                all.Append(m.ToString());
                                all.Append("\r\n");
                            }
                        }

                        // With nothing selected, the clipboard is left unchanged.
                        if (all.Length > 0)
                        {
                            Clipboard.SetText(all.ToString());
                        }
                    });
            }
        }

        private void OnMenuItem_Clear(object sender, RoutedEventArgs e)
        {
            this.VM.SetTimeOffset1ToNow();
        }

        private void OnMenuItem_ShowAll(object sender, RoutedEventArgs e)
        {
            this.VM.ShowAll();
            // Scrolls after ShowAll so the view lands on the last item of the refreshed list.
            this.ScrollToLast();
        }
    }
}
