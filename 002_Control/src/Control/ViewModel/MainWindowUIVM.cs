/*
 * Holds the main window's UI state for data binding: the window's maximized state, zoom scale,
 * preview or thumbnail view, the active tool and the cursors it implies, dialog flags, wait text
 * and the version string. Each setter ignores an unchanged value, then raises change notifications
 * for itself and for every computed property that reads it, so bindings on derived values stay
 * current. SetMainWindow must be called once a window exists, because Set writes through the
 * window field. Tool and view state are each stored as one enum and exposed as mutually exclusive
 * bool properties for toggle buttons.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using CommonCS;

namespace Control.ViewModel
{
    public class MainWindowUIVM : ViewModelBaseApp
    {
        /// <summary>
        /// Assigned only by SetMainWindow; Set uses it to push a requested state back to the
        /// window.
        /// </summary>
        private MainWindow window;
        /// <summary>
        /// Because PREVIEW and ARROW are the zero values of their enums, those two assignments
        /// return early without notifying, so the constructor never reaches Server.PreviewVM
        /// through the ToolMode setter.
        /// </summary>
        public MainWindowUIVM()
        {
            XYScale = 1.0;

            ViewMode = ViewModes.PREVIEW;

            ToolMode = ToolModes.ARROW;

            ProductName = string.Empty;

            // Product name and file version come from the file of the executing assembly, while
            // the build time below comes from the entry assembly's version number.
            var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            FileVersion = info.FileVersion;
            ProductName = info.ProductName;

            var version = Assembly.GetEntryAssembly().GetName().Version;
            // Example: Build 100 and Revision 3600 give 100 days plus 7200 seconds after the base
            // date, which is two hours past midnight on that day.
            BuildTime = new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * version.Build + // days since 1 January 2000
                                                                  TimeSpan.TicksPerSecond * version.Revision * 2)); // seconds since midnight, (multiply by 2 to get original)
        }

        public void SetMainWindow(MainWindow window_)
        {
            window = window_;
            // Caps the window height at the work-area height plus a fixed margin; the work area is
            // read once here and not re-read later.
            window.MaxHeight = SystemParameters.WorkArea.Height + 7.0;

            // Brings RealMaximized in line with the window's current state before any handlers are
            // attached, then keeps it in line through StateChanged and the three caption buttons.
            Set(window.WindowState);
            window.StateChanged += delegate { Set(window.WindowState); };
            window.MaximizeButton.Click += delegate { Set(WindowState.Maximized); };
            window.MinimizeButton.Click += delegate { Set(WindowState.Minimized); };
            window.NormalSizeButton.Click += delegate { Set(WindowState.Normal); };
        }

        /// <summary>
        /// In the designer both buttons get fixed visibilities. At run time both derive from
        /// RealMaximized, one of them inverted, so the maximize and normal-size buttons are
        /// opposite.
        /// </summary>
        public Visibility NormalSizeVisibility => App.IsInDesignMode ? Visibility.Collapsed : RealMaximized.ToVisibility();
        public Visibility MaximizeVisibility => App.IsInDesignMode ? Visibility.Visible : (!RealMaximized).ToVisibility();

        private bool realMaximized;
        /// <summary>
        /// Tracks whether Set last saw Maximized or Normal; the setter also notifies the three
        /// properties computed from it.
        /// </summary>
        public bool RealMaximized
        {
            get { return realMaximized; }
            private set
            {
                if (Equals(realMaximized, value)) { return; }
                realMaximized = value;
                RaisePropertyChanged(nameof(NormalSizeVisibility));
                RaisePropertyChanged(nameof(MaximizeVisibility));
                RaisePropertyChanged(nameof(MaximizedBorderThickness));
                RaisePropertyChanged(nameof(RealMaximized));
            }
        }

        private static readonly Thickness thickness6 = new Thickness(6.0);
        private static readonly Thickness thickness0 = new Thickness(0.0);

        public Thickness MaximizedBorderThickness
        {
            get
            {
                // Six units of border when maximized and none otherwise, using two shared static
                // instances.
                return RealMaximized ? thickness6 : thickness0;
            }
        }


        /// <summary>
        /// Writes the state to the window and updates RealMaximized. Minimized leaves RealMaximized
        /// as it was, so the buttons keep showing the state from before minimizing.
        /// </summary>
        private void Set(WindowState newState)
        {
            window.WindowState = newState;
            if (newState == WindowState.Maximized)
            {
                RealMaximized = true;
            }
            else if (newState == WindowState.Normal)
            {
                RealMaximized = false;
            }
        }

        private double xyScale;
        public double XYScale
        {
            get { return xyScale; }
            set
            {
                if (Equals(xyScale, value)) { return; }
                xyScale = value;
                RaisePropertyChanged(nameof(XYScale));
            }
        }

        private string productName;
        /// <summary>
        /// ProductName, FileVersion and BuildTime are assigned only in the constructor; each setter
        /// also notifies VersionString.
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            private set
            {
                if (string.Equals(productName, value, StringComparison.Ordinal)) { return; }
                productName = value;
                RaisePropertyChanged(nameof(VersionString));
                RaisePropertyChanged(nameof(ProductName));
            }
        }

        private string fileVersion;
        public string FileVersion
        {
            get { return fileVersion; }
            private set
            {
                if (string.Equals(fileVersion, value, StringComparison.Ordinal)) { return; }
                fileVersion = value;
                RaisePropertyChanged(nameof(VersionString));
                RaisePropertyChanged(nameof(FileVersion));
            }
        }

        private DateTime buildTime;
        public DateTime BuildTime
        {
            get { return buildTime; }
            private set
            {
                if (Equals(buildTime, value)) { return; }
                buildTime = value;
                RaisePropertyChanged(nameof(VersionString));
                RaisePropertyChanged(nameof(BuildTime));
            }
        }

        /// <summary>
        /// Two lines: name and file version joined by a space, then BuildTime in the current
        /// culture's default DateTime format.
        /// </summary>
        public string VersionString => ProductName + " " + FileVersion + "\n" + BuildTime;


        private MainWindowUIVM.ViewModes viewMode;

        public enum ViewModes { PREVIEW, THUMBS }
        public MainWindowUIVM.ViewModes ViewMode
        {
            get { return viewMode; }
            set
            {
                if (Equals(viewMode, value)) { return; }
                viewMode = value;
                RaisePropertyChanged(nameof(IsThumbsView));
                RaisePropertyChanged(nameof(ThumbsVis));
                RaisePropertyChanged(nameof(PreviewVis));
                RaisePropertyChanged(nameof(ThumbnailViewTooltip));
                RaisePropertyChanged(nameof(ViewMode));
            }
        }
        
        /// <summary>
        /// Bool view of ViewMode for a toggle: true selects THUMBS and false selects PREVIEW. The
        /// ViewMode setter already notifies this property, so the notification below repeats it.
        /// </summary>
        public bool IsThumbsView
        {
            get { return ViewMode == ViewModes.THUMBS; }
            set
            {
                if (Equals(IsThumbsView, value)) { return; }
                ViewMode = value ? ViewModes.THUMBS : ViewModes.PREVIEW;
                RaisePropertyChanged(nameof(IsThumbsView));
            }
        }
        
        public Visibility ThumbsVis => (ViewMode == ViewModes.THUMBS).ToVisibility();


        public Visibility PreviewVis => (ViewMode == ViewModes.PREVIEW).ToVisibility();


        /// <summary>
        /// The tooltip names the view a click would switch to: thumbnails while not in thumbnail
        /// view, otherwise the preview. Both texts come from the transtext lookup.
        /// </summary>
        public string ThumbnailViewTooltip => ViewMode != ViewModes.THUMBS ? transtext["Show job thumbnails"] : transtext["Show Preview"];


        private ToolModes           toolMode;
        /// <summary>
        /// Single source for the active tool. Every *Checked property reads it, so at most one of
        /// them is true at a time. A change notifies all tool-dependent properties, then calls
        /// NotifyAll on Server.PreviewVM.
        /// </summary>
        private MainWindowUIVM.ToolModes ToolMode
        {
            get { return toolMode; }
            set
            {
                if (Equals(toolMode, value)) { return; }
                toolMode = value;
                RaisePropertyChanged(nameof(ZoomChecked));
                RaisePropertyChanged(nameof(ImageCursor));
                RaisePropertyChanged(nameof(FocusChecked));
                RaisePropertyChanged(nameof(EngravingFieldCursor));
                RaisePropertyChanged(nameof(MoveChecked));
                RaisePropertyChanged(nameof(FillChecked));
                RaisePropertyChanged(nameof(TimeChecked));
                RaisePropertyChanged(nameof(CameraChecked));
                RaisePropertyChanged(nameof(ToolMode));
                Server.PreviewVM.NotifyAll();
            }
        }

        private enum ToolModes { ARROW, ZOOM, FOCUS, MOVE, FILL, TIME, CAMERA }

        /// <summary>
        /// Checking selects ZOOM and unchecking falls back to ARROW. Unchecking a tool that is not
        /// active returns early and leaves the current tool alone. The other tool toggles follow
        /// the same pattern.
        /// </summary>
        public bool ZoomChecked
        {
            get { return ToolMode == ToolModes.ZOOM; }
            set
            {
                if (Equals(ZoomChecked, value)) { return; }
                ToolMode = value ? ToolModes.ZOOM : ToolModes.ARROW;
                RaisePropertyChanged(nameof(ImageCursor));
                RaisePropertyChanged(nameof(ZoomChecked));
            }
        }

        public bool FocusChecked
        {
            get { return ToolMode == ToolModes.FOCUS; }
            set
            {
                if (Equals(FocusChecked, value)) { return; }
                ToolMode = value ? ToolModes.FOCUS : ToolModes.ARROW;
                RaisePropertyChanged(nameof(EngravingFieldCursor));
                RaisePropertyChanged(nameof(ImageCursor));
                RaisePropertyChanged(nameof(FocusChecked));
            }
        }
        
        public bool MoveChecked
        {
            get { return ToolMode == ToolModes.MOVE; }
            set
            {
                if (Equals(MoveChecked, value)) { return; }
                ToolMode = value ? ToolModes.MOVE : ToolModes.ARROW;
                RaisePropertyChanged(nameof(ImageCursor));
                RaisePropertyChanged(nameof(MoveChecked));
            }
        }

        public bool FillChecked
        {
            get { return ToolMode == ToolModes.FILL; }
            set
            {
                if (Equals(FillChecked, value)) { return; }
                ToolMode = value ? ToolModes.FILL : ToolModes.ARROW;
                RaisePropertyChanged(nameof(ImageCursor));
                RaisePropertyChanged(nameof(FillChecked));
            }

        }

        public bool TimeChecked
        {
            get { return ToolMode == ToolModes.TIME; }
            set
            {
                if (Equals(TimeChecked, value)) { return; }
                ToolMode = value ? ToolModes.TIME : ToolModes.ARROW;
                RaisePropertyChanged(nameof(TimeChecked));
            }

        }

        public bool CameraChecked
        {
            // Reported as checked only when the mode is CAMERA and CameraExists returns true,
            // which it always does here.
            get { return ToolMode == ToolModes.CAMERA && CameraExists(); }
            set
            {
                if (Equals(CameraChecked, value)) { return; }
                ToolMode = value ? ToolModes.CAMERA : ToolModes.ARROW;
                RaisePropertyChanged(nameof(CameraChecked));
            }
        }

        /// <summary>
        /// Resolved from application resources when the type is initialized. The as cast yields
        /// null if a key is missing or holds something other than a Cursor.
        /// </summary>
        private static readonly Cursor ZoomCursor = Application.Current.Resources["ZoomCursor"] as Cursor;
        private static readonly Cursor FocusCursor = Application.Current.Resources["FocusCursor"] as Cursor;
        private static readonly Cursor DuplicationCursor = Application.Current.Resources["DuplicationCursor"] as Cursor;

        /// <summary>
        /// Checked in priority order: zoom, move, fill, then EngravingFieldCursor, which is the
        /// focus cursor in FOCUS mode and the arrow otherwise. ARROW, TIME and CAMERA therefore all
        /// show the arrow.
        /// </summary>
        internal Cursor ImageCursor => ZoomChecked ? ZoomCursor :
                                       MoveChecked ? Cursors.SizeAll :
                                       FillChecked ? DuplicationCursor :
                                       EngravingFieldCursor;

        internal Cursor EngravingFieldCursor => FocusChecked ? FocusCursor : Cursors.Arrow;



        private bool isDiagnosticsDialogUp;
        public bool IsDiagnosticsDialogUp
        {
            get { return isDiagnosticsDialogUp; }
            set
            {
                if (Equals(isDiagnosticsDialogUp, value)) { return; }
                isDiagnosticsDialogUp = value;
                RaisePropertyChanged(nameof(IsDiagnosticsDialogUp));
            }
        }


        private bool isSystemDialogUp;
        public bool IsSystemDialogUp
        {
            get { return isSystemDialogUp; }
            set
            {
                if (Equals(isSystemDialogUp, value)) { return; }
                isSystemDialogUp = value;
                RaisePropertyChanged(nameof(IsSystemDialogUp));
            }
        }


        private bool isLogDialogUp;

        public bool IsLogDialogUp
        {
            get { return isLogDialogUp; }
            set
            {
                if (Equals(isLogDialogUp, value)) { return; }
                isLogDialogUp = value;
                RaisePropertyChanged(nameof(IsLogDialogUp));
            }
        }

        private bool isAlarmsDropDownOpen;
        /// <summary>
        /// The open state only holds while the connected machine has extra alarms. If
        /// StatusMoreAlarms is empty, the flag is reset to false and notified again, so a bound
        /// drop-down closes straight away.
        /// </summary>
        public bool IsAlarmsDropDownOpen
        {
            get { return isAlarmsDropDownOpen; }
            set
            {
                if (Equals(isAlarmsDropDownOpen, value)) { return; }
                isAlarmsDropDownOpen = value;
                RaisePropertyChanged(nameof(IsAlarmsDropDownOpen));
                if (Server.ConnectedMachine.StatusMoreAlarms.Count == 0)
                {
                    isAlarmsDropDownOpen = false;
                    RaisePropertyChanged(nameof(IsAlarmsDropDownOpen));
                }
            }
        }

        private bool _gearSelectChecked;
        public bool GearSelectChecked
        {
            get { return _gearSelectChecked; }
            set
            {
                if (Equals(_gearSelectChecked, value)) { return; }
                _gearSelectChecked = value;
                RaisePropertyChanged(nameof(GearSelectChecked));
            }
        }

        private string waitText;

        /// <summary>
        /// Status text that MainWindowVM sets when it prompts for a server or starts connecting to
        /// one.
        /// </summary>
        public string WaitText
        {
            get { return waitText; }
            set
            {
                if (string.Equals(waitText, value, StringComparison.Ordinal)) { return; }
                waitText = value;
                RaisePropertyChanged(nameof(WaitText));
            }
        }

        private bool hiddenRevealed;
        
        public bool HiddenRevealed
        {
            get { return hiddenRevealed; }
            set
            {
                if (Equals(hiddenRevealed, value)) { return; }
                hiddenRevealed = value;
                RaisePropertyChanged(nameof(HiddenRevealed));
            }
        }

        #region Camera
        private bool CameraExists()
        {
            return true;
        }
        #endregion
    }
}
