/*
 * Hosts the main window. The constructor fixes the thread cultures and adapts the title bar for
 * touch screens. It keeps the window hidden and leaves the real setup to Init, which runs once the
 * native window source exists. Init binds the shared view model from App, starts it, and wires the
 * toolbar buttons, the alarms dropdown and close handling to dialogs and server calls. Job
 * context-menu handlers take the job from the sender's DataContext and send the work to the
 * server. A window-level key handler maps the F2, F5, Ctrl and Alt+Shift shortcuts, then passes
 * every key on to the preview view model.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CommonCS;
using Control.View.Controls;
using Control.View.Dialogs;
using Control.View.Panels;
using GalaSoft.MvvmLight.Messaging;
using Control.ViewModel;

namespace Control
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            // The same invariant culture goes to both culture properties before
            // InitializeComponent, so number and date formatting does not follow the machine's
            // regional settings.
            Thread.CurrentThread.CurrentUICulture = culture; // makes localized strings led with correct culture info
            Thread.CurrentThread.CurrentCulture = culture;

            InitializeComponent();

            if (Utils.HasTouchInput()) // get rid of window system buttons and put titlebar buttons further to left
            {
                WindowState = WindowState.Maximized;
                // Only Button children are shifted. Setting Left to 10 replaces whatever left
                // margin the XAML gave them and keeps the other three sides; Margin is a struct,
                // so it is copied, changed and assigned back.
                foreach (var b in ButtonsContainer.EnumerateChildren().Where(obj => obj is Button).Cast<Button>())
                {
                    var oldMargin = b.Margin;
                    oldMargin.Left = 10;
                    b.Margin = oldMargin;
                }
            }
            Utils.AddBehavior_Draggable(this);
            Utils.AddBehavior_RememberPosition(this);
            Visibility = Visibility.Hidden; // prevents springing into top left corner for a moment before resizing

            // Init is also what makes the window visible again, so the window stays hidden until
            // this event has fired.
            SourceInitialized += (o, e) => { Init(); }; // we need to wait for the window source to be initialized

            // The message type becomes the dialog's category string, and any type other than Alarm
            // gives "Information". When the user answers, the OK/Cancel choice and the input pin
            // are sent back to the server without waiting for a reply.
            Messenger.Default.Register<ShowAutomationDialogMessage>(this, msg =>
            {
                PELVEBEXMessageBox.ShowAutomationMessage(msg.InputPin, msg.MessageText, msg.OkButtonText, msg.CancelButtonText,
                    msg.MessageType == ShowAutomationDialogMessage.MessageTypeEnum.Alarm ? "Alarm" : "Information",
                    (okNotCancel, inputPin) =>
                    {
                        VM.Server.SendAutomationDialogChoiceNoReply(okNotCancel, inputPin);
                    });
            });

            // Other handlers read this static reference, for example OnMenuItem_Settings uses it
            // to set the wait cursor.
            App.mainWindow = this;
        }

        /// <summary>
        /// VM must be assigned before any handler below runs, because the Server and SelectedJob
        /// properties and every handler reach the server through it.
        /// </summary>
        void Init() { 

            // ok, we finally have a properly hosted window, let's do stuff with it.

            DataContext = VM = App.VM;
            VM.UIVM.SetMainWindow(this);
            VM.Start();
            preview.Focus();

            // Closing the main window also closes every other open application window and then
            // logs the performance summary; the view model is disposed only later, in Closed.
            Closing += (sender, args) =>
            {
                foreach (Window window in Application.Current.Windows)
                    if (window != sender)
                        window.Close();

                Server.PerformanceMonitor.LogSummary();
            };

            Closed += (sender, args) => { VM.Dispose(); };

            SystemButton.Click += (sender, args) =>
            {
                DialogBox.ToggleDialog(this, new SystemDialog());
            };

            netButton.Click += (sender, args) =>
            {
                VM.ToggleNetCombobox(); 
            };

            DiagButton.Click += (sender, args) =>
            {
                DialogBox.ToggleDialog(this, new DiagnosticsDialog());
            };


            CloseButton.Click += (sender, args) =>
            {
                Close();
            };

            LogButton.Click += (sender, args) =>
            {
                DialogBox.ToggleDialog(this, new LogDialog());
            };

            importButton.Click += (sender, args) =>
            {
                Server.Import();
            };

            exportButton.Click += (sender, args) =>
            {
                Server.Export(SelectedJob);
            };

            // Toggling on the preview mouse-down runs before the alarms control handles the click
            // itself.
            alarms.PreviewMouseLeftButtonDown += (sender, args) =>
            {
                VM.UIVM.IsAlarmsDropDownOpen = !VM.UIVM.IsAlarmsDropDownOpen;
            };

            settingsButton.Click += async (sender, args) =>
            {
                await Server.EditSettingsAsync(SelectedJob);
            };

            VM.UIVM.GearSelectChecked = false;

            // Pairs with OnPagesPreviewMouseLeftButtonDown, which sets the flag after toggling a
            // job's pages view. This handler swallows the matching mouse-up once and clears the
            // flag, so the combo box does not also react to that click.
            JobsCombo.PreviewMouseUp += (sender, args) =>
            {
                if (IgnoreNextMouseupEvent)
                {
                    IgnoreNextMouseupEvent = false;
                    args.Handled = true;
                }
            };

            Visibility = Visibility.Visible; // it is ok to spring into view now that it is properly sized and positioned
        }

        /// <summary>
        /// Marks every key as handled, so the server combo box ignores keyboard input.
        /// </summary>
        void ServersCombo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Only Enter with non-blank text connects; a name made only of spaces is ignored after
        /// Trim.
        /// </summary>
        void ServerName_KeyDown(object sender, KeyEventArgs e)
        {
            string host = ((TextBox)sender).Text.Trim();
            if (e.Key == Key.Return && host.Length > 0)
                VM.Connect(host);
        }
        #region Menu actions

        /// <summary>
        /// Returns null when the sender is not a FrameworkElement or its DataContext is not a Job;
        /// every menu handler stops early in that case.
        /// </summary>
        private Job GetJob(object frameworkElement)
        {
            var fe = frameworkElement as FrameworkElement;
            if (fe == null)
                return null;
            var job = fe.DataContext as Job;
            return job;
        }

        private void OnMenuItem_Delete(object sender, RoutedEventArgs e)
        {
            var job = GetJob(sender);
            if (job == null)
                return;
            // Permanent jobs are refused with a message. Any other job needs a yes/no
            // confirmation, and the delete then runs inside u.Try with a translated label.
            if (job.Permanent)
            {
                PELVEBEXMessageBox.Show(VM.transtext["cannot-delete-permanent"], (result, text) => { });
                return;
            }
            PELVEBEXMessageBox.AskYesNo(VM.transtext["areyousure-delete-job"] + " " + job.Name + " ?", (result) =>
            {
                if (result)
                    u.Try(VM.transtext["Deleting"], () => { VM.Server.Delete(job.AsSeq()); });
            });
        }
        private void OnMenuItem_Settings(object sender, RoutedEventArgs e)
        {
            var job = GetJob(sender);
            if (job == null)
                return;
            // The settings edit is queued at SystemIdle priority, so it runs only after the
            // dispatcher has done higher-priority work such as rendering the wait cursor. The
            // cursor is not reset here.
            App.mainWindow.Cursor = Cursors.Wait;

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(async () =>
            {
                await Server.EditSettingsAsync(job);
            }));
        }


        private void OnMenuItem_TogglePermanent(object sender, RoutedEventArgs e)
        {
            var job = GetJob(sender);
            if (job == null)
                return;
            u.Try(VM.transtext["Changing Permanent status"], async () =>
            {
                await Server.SetPermanentAsync(job.AsSeq(), !job.Permanent);
            });
        }

        private void OnMenuItem_Materials(object sender, RoutedEventArgs e)
        {
            GetJob(sender);
        }

        private void OnMenuItem_History(object sender, RoutedEventArgs e)
        {
            GetJob(sender);
        }

        private void OnMenuItem_Export(object sender, RoutedEventArgs e)
        {
            var job = GetJob(sender);
            if (job == null)
                return;
            u.Try(VM.transtext["Exporting"], () =>
            {
                Server.Export(job);
            });
        }
        /// <summary>
        /// Calls ProcessEstimateClick for each page of the job, and each call is wrapped in its own
        /// u.TrySilent.
        /// </summary>
        private void OnMenuItem_Estimate(object sender, RoutedEventArgs e)
        {
            var job = GetJob(sender);
            if (job == null)
                return;
            foreach (var page in job.Pages)
                u.TrySilent(VM.transtext["Estimating"], page.ProcessEstimateClick);
        }

        private bool IgnoreNextMouseupEvent;

        private void OnPagesPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var job = GetJob(sender);
            if (job == null)
                return;
            job.PagesViewOpen = !job.PagesViewOpen;


            // This flag is read and cleared by the JobsCombo PreviewMouseUp handler set up in
            // Init.
            IgnoreNextMouseupEvent = true;
            e.Handled = true;
        }

        #endregion //MenuActions

        private void PermanentPushPinButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Passing null event args works because the toggle handler only uses the sender.
            OnMenuItem_TogglePermanent(sender, null);
        }
        /// <summary>
        /// These shortcuts go through VM and so work only after Init has assigned it.
        /// </summary>
        private Server Server { get { return VM.Server; } }
        MainWindowVM VM { get; set; }
        private Job SelectedJob
        {
            get { return Server.PrintQueue.SelectedJob; }
        }
        internal async void  MainWindow_OnKeyDown(object sender, KeyEventArgs args)
        {
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            var key = args.Key == Key.System ? args.SystemKey : args.Key;
            switch (key)
            {
                case Key.F2:
                    var editBox = this.JobsCombo.GetFirstChildOfType<EditableTextBlock>();
                    if (editBox != null)
                        editBox.IsInEditMode = true;
                    break;
                case Key.F5:
                    // Asks the server to regenerate the queue, drops the cached previews and flags
                    // them for recompute. It then force-downloads the selected page's previews and
                    // refetches its 32 and 128 thumbnails, also forced.
                    Server.SendRegenerateQueueNoReply();

                    Server.PrintQueue.ClearPreviewCache();
                    Server.PreviewVM.NotifyAll();
                    Server.PreviewVM.ShouldRecomputePreviewUri = true;

                    var currentPage = Server.PrintQueue.SelectedJob.SelectedPage;
                    currentPage.DownloadPreviews(Server, force: true);
                    await Server.GetThumbnailAsync(currentPage.PageId, 32, true);
                    await Server.GetThumbnailAsync(currentPage.PageId, 128, true);
                    break;
            }

            // Modifiers are compared for equality, so these keys fire only with Control alone;
            // Ctrl+Shift+S does not match.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (key)
                {
                    case Key.S:
                        DialogBox.ToggleDialog(this, new SystemDialog());
                        break;
                    case Key.D:
                        DialogBox.ToggleDialog(this, new DiagnosticsDialog());
                        break;
                    case Key.L:
                        DialogBox.ToggleDialog(this, new LogDialog());
                        break;
                    case Key.P:
                        SelectedJob.PagesViewOpen = true;
                        break;
                    case Key.F:
                        // Fetches the selected job's dat file text and opens it in Notepad.
                        BringUpInNotepad(await Server.GetDatFileAsync(Server.PrintQueue.SelectedJob.IdString));
                        break;

                }
            }

            // Alt+Shift+T flips test mode, but only for users whose access level is at least
            // FullControl.
            if (Keyboard.Modifiers == (ModifierKeys.Alt|ModifierKeys.Shift))
            {
                switch (key)
                {
                    case Key.T:
                        if(Server.LoginVM.CurrentUser.Access >= Imported.AccessLevels.FullControl)
                          App.GlobalSettings.TestMode= !App.GlobalSettings.TestMode;
                        break;

                }
            }

            // Every key reaches the preview view model, whether or not a shortcut above handled
            // it.
            VM.Server.PreviewVM.OnKeydown(key);
        }

        internal void BringUpInNotepad(string stringData)
        {
            // Always the same file in the data directory, so each call overwrites the text from
            // the previous one. The file is closed before Notepad is started on it.
            string filename = cu.GetPELVEBEXDataDirectory() + "\\notepadfile.txt";
            System.IO.StreamWriter file = System.IO.File.CreateText(filename);
            file.Write(stringData);
            file.Close();
            System.Diagnostics.Process.Start("notepad.exe", filename);

        }
    }

    public class ShowAutomationDialogMessage
    {
        public enum MessageTypeEnum
        {
            Alarm,
            Information
        }

        public string InputPin { get; set; }
        public string MessageText { get; set; }
        public string OkButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public MessageTypeEnum MessageType { get; set; }
    }
}
