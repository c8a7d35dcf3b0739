/*
 * Runs a step-by-step camera calibration dialog for laser 1. A Stateless state machine leads the
 * user through choosing calibration positions, moving to four fiducials, engraving aluminum cards
 * and accepting each engraved mark, while bound properties derive the help text, button captions
 * and control visibility from the current state. CreateAsync builds the view model and then loads
 * pixel clock, pixel-mil, camera offset and calibration-position data from the server before
 * returning it. Button commands fire triggers on the nested machine, whose entry actions call the
 * server and then fire ServerActionCompleted or ShowErrorMessage to move on without user input.
 * Camera frames are requested on a DispatcherTimer, arrive through the server's ReceivedImage
 * event and are converted into a WPF ImageSource.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommonCS;
using GalaSoft.MvvmLight.CommandWpf;
using Stateless;

namespace Control.ViewModel
{
    /// <summary>
    /// Build it through CreateAsync, since the constructor is private and the server data is loaded
    /// only in InitializeAsync; the constructor itself already reads Server.ConnectedMachine to
    /// pick the starting state.
    /// </summary>
    public class CalibrateVM : ViewModelBaseApp
    {
        #region code from CalibrateVM.xaml.cs

        #region DLL Imports

        /// <summary>
        /// Frees a GDI object handle; CameraBitmapSource uses it to release the HBITMAP that
        /// Bitmap.GetHbitmap allocates for each frame, which the garbage collector does not reclaim
        /// on its own.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);

        #endregion DLL Imports

        #endregion code from CalibrateVM.xaml.cs

        #region Commands
        /// <summary>
        /// Each command property in this region is assigned once in the constructor from
        /// sm.CreateCommand with the matching trigger; the private setters raise PropertyChanged
        /// only when the reference actually changes.
        /// </summary>
        public ICommand YesButtonPressedCommand
        {
            get { return _YesButtonPressedCommand; }
            private set
            {
                if (_YesButtonPressedCommand == value)
                {
                    return;
                }

                _YesButtonPressedCommand = value;
                RaisePropertyChanged("YesButtonPressedCommand");
            }
        }
        private ICommand _YesButtonPressedCommand;

        /// <summary>
        /// Besides answering No to questions, this trigger reenters
        /// AskingAboutLaserFocusAnsweredNo, so repeated No answers keep the focus prompt on screen.
        /// </summary>
        public ICommand NoButtonPressedCommand
        {
            get { return _NoButtonPressedCommand; }
            private set
            {
                if (_NoButtonPressedCommand == value)
                {
                    return;
                }

                _NoButtonPressedCommand = value;
                RaisePropertyChanged("NoButtonPressedCommand");
            }
        }
        private ICommand _NoButtonPressedCommand;

        /// <summary>
        /// The four arrow commands have transitions only in the four WaitingToAccept states, where
        /// each press runs one jog through a Moving*From* state.
        /// </summary>
        public ICommand UpArrowPressedCommand
        {
            get { return _UpArrowPressedCommand; }
            private set
            {
                if (_UpArrowPressedCommand == value)
                {
                    return;
                }

                _UpArrowPressedCommand = value;
                RaisePropertyChanged("UpArrowPressedCommand");
            }
        }
        private ICommand _UpArrowPressedCommand;

        public ICommand DownArrowPressedCommand
        {
            get { return _DownArrowPressedCommand; }
            private set
            {
                if (_DownArrowPressedCommand == value)
                {
                    return;
                }

                _DownArrowPressedCommand = value;
                RaisePropertyChanged("DownArrowPressedCommand");
            }
        }
        private ICommand _DownArrowPressedCommand;

        public ICommand LeftArrowPressedCommand
        {
            get { return _LeftArrowPressedCommand; }
            private set
            {
                if (_LeftArrowPressedCommand == value)
                {
                    return;
                }

                _LeftArrowPressedCommand = value;
                RaisePropertyChanged("LeftArrowPressedCommand");
            }
        }
        private ICommand _LeftArrowPressedCommand;

        public ICommand RightArrowPressedCommand
        {
            get { return _RightArrowPressedCommand; }
            private set
            {
                if (_RightArrowPressedCommand == value)
                {
                    return;
                }

                _RightArrowPressedCommand = value;
                RaisePropertyChanged("RightArrowPressedCommand");
            }
        }
        private ICommand _RightArrowPressedCommand;

        /// <summary>
        /// In the custom-position states the same trigger accepts the jogged top-left or
        /// bottom-right position instead of moving to a fiducial, which is why MoveButtonText
        /// changes its caption there.
        /// </summary>
        public ICommand MoveToNextFiducialCommand
        {
            get { return _MoveToNextFiducialCommand; }
            private set
            {
                if (_MoveToNextFiducialCommand == value)
                {
                    return;
                }

                _MoveToNextFiducialCommand = value;
                RaisePropertyChanged("MoveToNextFiducialCommand");
            }
        }
        private ICommand _MoveToNextFiducialCommand;

        /// <summary>
        /// Starts engraving from PlacingCardTopRight, accepts the fiducial in each WaitingToAccept
        /// state and rechecks the doors in WaitingForClosedDoor.
        /// </summary>
        public ICommand CalibrateButtonPressedCommand
        {
            get { return _CalibrateButtonPressedCommand; }
            private set
            {
                if (_CalibrateButtonPressedCommand == value)
                {
                    return;
                }

                _CalibrateButtonPressedCommand = value;
                RaisePropertyChanged("CalibrateButtonPressedCommand");
            }
        }
        private ICommand _CalibrateButtonPressedCommand;

        #endregion Commands

        /// <summary>
        /// Created once in the constructor with a starting state chosen from the machine's lasers
        /// and lens; readonly so the commands built from it stay tied to this one instance.
        /// </summary>
        private readonly StateMachine sm;

        /// <summary>
        /// InitNoLaser1, InitWrongLens and CalibrationComplete have no outgoing transitions
        /// configured, so the flow ends there; each Moving*From* state lasts for one jog and then
        /// returns to its WaitingToAccept state.
        /// </summary>
        public enum States
        {
            InitNoLaser1,
            InitWrongLens,
            AskingAboutUseCurrentPositions,
            InitWaitingForFiducialSelection,
            MovingToTopLeft,
            PlacingCardTopLeft,
            MovingToBottomLeft,
            PlacingCardBottomLeft,
            MovingToTopRight,
            PlacingCardTopRight,
            MovingToBottomRight,
            PlacingCardBottomRight,
            AskingAboutLaserFocusNeverAnswered,
            AskingAboutLaserFocusAnsweredNo,
            WaitingForClosedDoor,
            EngravingCardTopLeft,
            WaitingToAcceptCardTopLeft,
            MovingLeftFromTopLeft,
            MovingRightFromTopLeft,
            MovingDownFromTopLeft,
            MovingUpFromTopLeft,
            EngravingCardBottomLeft,
            WaitingToAcceptCardBottomLeft,
            MovingLeftFromBottomLeft,
            MovingRightFromBottomLeft,
            MovingDownFromBottomLeft,
            MovingUpFromBottomLeft,
            EngravingCardTopRight,
            WaitingToAcceptCardTopRight,
            MovingLeftFromTopRight,
            MovingRightFromTopRight,
            MovingDownFromTopRight,
            MovingUpFromTopRight,
            EngravingCardBottomRight,
            WaitingToAcceptCardBottomRight,
            MovingLeftFromBottomRight,
            MovingRightFromBottomRight,
            MovingDownFromBottomRight,
            MovingUpFromBottomRight,
            CalibratingCardTopLeft,
            CalibratingCardBottomLeft,
            CalibratingCardTopRight,
            CalibratingCardBottomRight,
            CalibrationComplete,
            AskAboutUsingDefaultPositions,
            ResetToDefaultPositions,
            AskAboutJoggingToTopLeft,
            AskAboutJoggingToBottomRight,
            SetPositionTopLeft,
            DisplayTopLeftErrorMessage,
            SetPositionBottomRight,
            DisplayBottomRightErrorMessage,
        }

        /// <summary>
        /// The first eight triggers are exposed as UI commands; ServerActionCompleted and
        /// ShowErrorMessage have no command and are fired only from entry actions once a server
        /// call has returned.
        /// </summary>
        private enum Triggers
        {
            YesButtonPressed,
            NoButtonPressed,
            UpArrowPressed,
            DownArrowPressed,
            LeftArrowPressed,
            RightArrowPressed,
            MoveToNextFiducialButtonPressed,
            CalibrateButtonPressed,
            ServerActionCompleted,
            ShowErrorMessage
        }
        /// <summary>
        /// Copy of sm.State that lets the view model raise change notifications; it is written by
        /// the constructor and by the OnTransitioned handler.
        /// </summary>
        private States _state;
        private States State
        {
            get { return _state; }
            set
            {
                // Equal values are skipped, so a reentry transition that lands on the same state
                // raises no notifications.
                if (Equals(_state, value)) { return; }
                _state = value;
                // Every property whose getter depends on the state is listed here; a new
                // state-dependent property must be added to this list or the view will not refresh
                // it.
                RaisePropertyChanged("MotionControlsVisible");
                RaisePropertyChanged("HelpText");
                RaisePropertyChanged("PositiveButtonText");
                RaisePropertyChanged("NegativeButtonText");
                RaisePropertyChanged("ShowPowerComboBox");
                RaisePropertyChanged("MoveButtonText");
                RaisePropertyChanged("CalibrateButtonText");
                RaisePropertyChanged("State");

            }
        }

        /// <summary>
        /// The jog arrows show only while an engraved fiducial waits for acceptance; during a
        /// Moving*From* state they are hidden until ConfigureMove fires the return transition.
        /// </summary>
        public bool MotionControlsVisible
        {
            get
            {
                switch (State)
                {
                    case States.WaitingToAcceptCardTopLeft:
                    case States.WaitingToAcceptCardBottomLeft:
                    case States.WaitingToAcceptCardTopRight:
                    case States.WaitingToAcceptCardBottomRight:
                        return true;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// Each text is looked up through transtext with the English sentence as key, so editing a
        /// literal here also changes the key passed to the lookup.
        /// </summary>
        public string HelpText
        {
            get
            {
                switch (State)
                {
                    case States.InitNoLaser1:
                        return transtext["Laser 1 not found.  Only laser 1 can be calibrated."];
                    case States.InitWrongLens:
                        return transtext["Calibration only supports 2.0 or HPDFO lens."];
                    case States.AskingAboutUseCurrentPositions:
                        return transtext["Use current calibration positions?"];
                    case States.AskAboutUsingDefaultPositions:
                        return transtext["Do you want to use Default or Custom calibration positions?"];
                    case States.InitWaitingForFiducialSelection:
                        return transtext["To begin, press 'Move to Top Left Fiducial'."];
                    case States.AskAboutJoggingToTopLeft:
                        return transtext["Move red laser dot to upper left calibration position using Jog wheel, then click the 'Accept' Button. (Note: This position should be outside your artwork)"];
                    case States.AskAboutJoggingToBottomRight:
                        return transtext["Move red laser dot to lower right calibration position using Jog wheel, then click the 'Accept' Button. (Note: This position should be outside your artwork)"];
                    case States.MovingToTopLeft:
                        return transtext["Moving to top left fiducial..."];
                    case States.MovingToBottomLeft:
                        return transtext["Moving to bottom left fiducial..."];
                    case States.MovingToBottomRight:
                        return transtext["Moving to bottom right fiducial..."];
                    case States.MovingToTopRight:
                        return transtext["Moving to top right fiducial..."];
                    // The placement prompts name the next button and follow the card order top
                    // left, bottom left, bottom right, top right that the PlacingCard transitions
                    // use.
                    case States.PlacingCardTopLeft:
                        return transtext["Place an aluminum card under the laser carriage, then press 'Move to Bottom Left Fiducial'."];
                    case States.PlacingCardBottomLeft:
                        return transtext["Place an aluminum card under the laser carriage, then press 'Move to Bottom Right Fiducial'."];
                    case States.PlacingCardBottomRight:
                        return transtext["Place an aluminum card under the laser carriage, then press 'Move to Top Right Fiducial'."];
                    case States.PlacingCardTopRight:
                        // Only this prompt mentions laser power, matching ShowPowerComboBox, which
                        // is true only in this state.
                        return transtext["Place an aluminum card under the laser carriage, select laser power, then press 'Start Calibration'."];
                    case States.AskingAboutLaserFocusNeverAnswered:
                        return transtext["Is the laser focused?"];
                    case States.AskingAboutLaserFocusAnsweredNo:
                        return transtext["Please focus the laser using the LCD panel controls.  Did you focus the laser?"];
                    case States.WaitingForClosedDoor:
                        return transtext["Please close all doors"];
                    case States.EngravingCardTopLeft:
                        return transtext["Engraving the top left card..."];
                    case States.WaitingToAcceptCardTopLeft:
                        return transtext["Move crosshair to center of fiducial, then press 'Accept Top Left Fiducial'."];
                    case States.CalibratingCardTopLeft:
                        return transtext["Adjusting camera pixel resolution..."];
                    case States.EngravingCardBottomLeft:
                        return transtext["Engraving the bottom left card..."];
                    case States.WaitingToAcceptCardBottomLeft:
                        return transtext["Move crosshair to center of fiducial, then press 'Accept Bottom Left Fiducial'."];
                    case States.CalibratingCardBottomLeft:
                        return transtext["Checking the bottom left card..."];
                    case States.EngravingCardBottomRight:
                        return transtext["Engraving the bottom right card..."];
                    case States.WaitingToAcceptCardBottomRight:
                        return transtext["Move crosshair to center of fiducial, then press 'Accept Bottom Right Fiducial'."];
                    case States.CalibratingCardBottomRight:
                        return transtext["Checking the bottom right card..."];
                    case States.EngravingCardTopRight:
                        return transtext["Engraving the top right card..."];
                    case States.WaitingToAcceptCardTopRight:
                        return transtext["Move crosshair to center of fiducial, then press 'Accept Top Right Fiducial'."];
                    case States.CalibratingCardTopRight:
                        return transtext["Checking the top right card..."];
                    case States.CalibrationComplete:
                        return transtext["Calibration has completed successfully.  You may close this dialog."];
                    // Both error states share the message chosen by SetPosErrorCode, the server's
                    // reply to the last set-position command; the entry actions fire
                    // ShowErrorMessage only for nonzero codes, and codes other than 1 to 5 give
                    // the unknown-error text.
                    case States.DisplayTopLeftErrorMessage:
                    case States.DisplayBottomRightErrorMessage:
                        switch (SetPosErrorCode)
                        {
                            case 1:
                                return transtext["ERROR: The fiducial cannot be located at the current X location, (minimum X = 2.8 inches, maximum X = 39.5 inches). Click 'OK' to retry"];
                            case 2:
                                return transtext["ERROR: The fiducial would engrave outside of field, (Y = +/-0.5 inches of field height). Click 'OK' to retry"];
                            case 3:
                                return transtext["ERROR: The upper left and lower right calibration positions must be at least 1 inch apart in X and Y. Click 'OK' to retry"];
                            case 4:
                                return transtext["ERROR: The upper left X position must be less than the lower right X position. Click 'OK' to retry"];
                            case 5:
                                return transtext["ERROR: The upper left Y position must be less than the lower right Y position. Click 'OK' to retry"];
                            default:
                                return transtext["ERROR: Unknown error message"];
                        }


                    // States without a prompt, such as ResetToDefaultPositions, SetPositionTopLeft
                    // and the Moving*From* states, show an empty string.
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// True when at least one laser in ConnectedMachine.Lasers reports WhichLaser 1; an empty
        /// collection gives false, which starts the machine in InitNoLaser1.
        /// </summary>
        private bool Laser1Found
        {
            get { return this.Server.ConnectedMachine.Lasers.Values.Any(v => v.WhichLaser == 1); }
        }
        /// <summary>
        /// The positive button reads Default or OK in some states but still fires YesButtonPressed,
        /// so in AskAboutUsingDefaultPositions Yes means default positions.
        /// </summary>
        public string PositiveButtonText
        {
            get
            {
                switch (State)
                {
                    case States.AskAboutUsingDefaultPositions:
                        return transtext["Default"];
                    case States.InitNoLaser1:
                    case States.InitWrongLens:
                    case States.DisplayTopLeftErrorMessage:
                    case States.DisplayBottomRightErrorMessage:
                        return transtext["OK"];
                    default:
                        return transtext["Yes"];
                }
            }
        }
        /// <summary>
        /// In AskAboutUsingDefaultPositions the negative button reads Custom and leads into the
        /// jogging states.
        /// </summary>
        public string NegativeButtonText
        {
            get
            {
                switch (State)
                {
                    case States.AskAboutUsingDefaultPositions:
                        return transtext["Custom"];
                    default:
                        return transtext["No"];
                }
            }
        }

        /// <summary>
        /// Reads sm.State rather than State; the two match once the OnTransitioned handler has run.
        /// The power choice appears only in PlacingCardTopRight, and SetCalibrationPower sends it
        /// when EngravingCardTopLeft is entered.
        /// </summary>
        public bool ShowPowerComboBox
        {
            get
            {
                switch (sm.State)
                {
                    case States.PlacingCardTopRight:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// States where MoveToNextFiducialButtonPressed has no transition get an empty caption; in
        /// the two jogging states the same trigger accepts the jogged position.
        /// </summary>
        public string MoveButtonText
        {
            get
            {
                switch (sm.State)
                {
                    case States.AskAboutJoggingToBottomRight:
                        return transtext["Accept Bottom Right Position."];

                    case States.AskAboutJoggingToTopLeft:
                        return transtext["Accept Top Left Position."];

                    case States.InitWaitingForFiducialSelection:
                        return transtext["Move to Top Left Fiducial"];

                    case States.PlacingCardTopLeft:
                        return transtext["Move to Bottom Left Fiducial"];

                    case States.PlacingCardBottomLeft:
                        return transtext["Move to Bottom Right Fiducial"];

                    case States.PlacingCardBottomRight:
                        return transtext["Move to Top Right Fiducial"];

                    default:
                        return "";
                }
            }
        }

        [ShouldRefreshOnUnitsChange]
        public string UpperleftCoordinates
        {
            get
            {
                // Concatenation uses each double's default ToString, so TopLeftX 3.5 and TopLeftY
                // 1.25 give (3.5, 1.25).
                return "("+TopLeftX +", "+ TopLeftY+")";
            }
        }

        [ShouldRefreshOnUnitsChange]
        public string LowerRightCoordinates
        {
            get
            {

                    return "("+BottomRightX +", "+ BottomRightY+")";

            }
        }

        public string CalibrateCustomText {
            get { return transtext["Setup Custom Calibration"]; }
        }

        public string CalibrateButtonText
        {
            get
            {
                // Only states with a CalibrateButtonPressed transition get a caption; in
                // WaitingForClosedDoor the same button rechecks DoorOpen each time it is pressed.
                switch (sm.State)
                {                        
                    case States.PlacingCardTopRight:
                        return transtext["Start Calibration >>"];

                    case States.WaitingToAcceptCardTopLeft:
                        return transtext["Accept Top Left Fiducial"];

                    case States.WaitingToAcceptCardBottomLeft:
                        return transtext["Accept Bottom Left Fiducial"];

                    case States.WaitingToAcceptCardBottomRight:
                        return transtext["Accept Bottom Right Fiducial"];

                    case States.WaitingToAcceptCardTopRight:
                        return transtext["Accept Top Right Fiducial"];

                    case States.WaitingForClosedDoor:
                        return transtext["Closed the Doors"];

                    default:
                        return "";
                }
            }
        }

        #region text fields

        /// <summary>
        /// CameraTick requests a frame every half second; the frame arrives later through
        /// Server.ReceivedImage, not as the result of the request.
        /// </summary>
        private readonly TimeSpan cameraImagePollingInterval = TimeSpan.FromSeconds(0.5);
        /// <summary>
        /// This Point holds 640 in Y, and Server_receivedImage compares Y with the bitmap height,
        /// so frames shorter than 640 pixels are ignored.
        /// </summary>
        private Point imageSize = new Point(480.0, 640.0);
        private string _statusMessage;

        public string StatusMessage
        {
            get { return this._statusMessage; }
            set
            {
                if (String.Equals(_statusMessage, value, StringComparison.Ordinal)) { return; }
                _statusMessage = value;
                RaisePropertyChanged("StatusMessage");
            }
        }


        private string _cameraOffsetString;
        [ShouldRefreshOnUnitsChange]
        public string CameraOffsetString
        {
            get { return this._cameraOffsetString; }
            set
            {
                if (String.Equals(_cameraOffsetString, value, StringComparison.Ordinal)) { return; }
                _cameraOffsetString = value;
                RaisePropertyChanged("CameraOffsetString");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public string CarriageString
        {
            get
            {
                // MachinePos values are divided by 1000, so nX 12500 is shown as X =12.5.
                double nX = this.Server.ConnectedMachine.MachinePos.nX / 1000.0;
                double nY = this.Server.ConnectedMachine.MachinePos.nY / 1000.0;

                return "X =" + nX + "  Y =" + nY;
            }
        }


        /// <summary>
        /// Set by UpdateCameraDataAsync from the server's integer offset divided by 1000.
        /// </summary>
        private PointT<double> _cameraOffset;
        private PointT<double> CameraOffset
        {
            get { return _cameraOffset; }
            set
            {
                if (_cameraOffset == value) { return; }
                _cameraOffset = value;
                RaisePropertyChanged("CameraOffset");
            }
        }


        private int pixelClockRate;
        public int PixelClockRate
        {
            get { return pixelClockRate; }
            set
            {
                if (Equals(pixelClockRate, value)) { return; }
                pixelClockRate = value;
                RaisePropertyChanged("PixelClockRate");
                // Every change is sent to the server without waiting for a reply, including the
                // value loaded during InitializeAsync when it differs from the starting 0.
                this.Server.SendSetPixelClockRateNoReply(this.PixelClockRate);
            }
        }

        private int _MaxPixelClockRate;
        public int MaxPixelClockRate
        {
            get { return _MaxPixelClockRate; }
            set
            {
                if (Equals(_MaxPixelClockRate, value)) { return; }
                _MaxPixelClockRate = value;
                RaisePropertyChanged("MaxPixelClockRate");
            }
        }

        private int _MinPixelClockRate;
        public int MinPixelClockRate
        {
            get { return _MinPixelClockRate; }
            set
            {
                if (Equals(_MinPixelClockRate, value)) { return; }
                _MinPixelClockRate = value;
                RaisePropertyChanged("MinPixelClockRate");
            }
        }

        #endregion text fields

        /// <summary>
        /// Resolution 3 selects the large jog step and zoom 1 the lowest zoom; the zoom and
        /// resolution commands are created before the state machine.
        /// </summary>
        private CalibrateVM()
        {
           Resolution = 3;
           ZoomSliderValue = 1;
         NextResolutionCommand = new RelayCommand(() => NextResolution());
         ZoomInCommand = new RelayCommand(() => ZoomIn());
         ZoomOutCommand = new RelayCommand(() => ZoomOut());
            // The start state is InitNoLaser1 without laser 1, InitWrongLens when the lens is
            // neither IsLens20 nor IsLensHP, and AskingAboutUseCurrentPositions otherwise; the
            // laser check comes first, so a machine failing both checks shows the laser message.
            if (!Laser1Found)
            {
                sm = new StateMachine(this, States.InitNoLaser1);
            }
            else if (!this.Server.ConnectedMachine.IsLens20 && !this.Server.ConnectedMachine.IsLensHP)
            {
                sm = new StateMachine(this, States.InitWrongLens);
            }
            else
            {
                sm = new StateMachine(this, States.AskingAboutUseCurrentPositions);
            }
            // OnTransitioned does not run for the initial state, so State is copied here to keep
            // HelpText and the button captions in step from the start.
            State = sm.State;

            YesButtonPressedCommand = sm.CreateCommand(Triggers.YesButtonPressed);
            NoButtonPressedCommand = sm.CreateCommand(Triggers.NoButtonPressed);
            UpArrowPressedCommand = sm.CreateCommand(Triggers.UpArrowPressed);
            DownArrowPressedCommand = sm.CreateCommand(Triggers.DownArrowPressed);
            LeftArrowPressedCommand = sm.CreateCommand(Triggers.LeftArrowPressed);
            RightArrowPressedCommand = sm.CreateCommand(Triggers.RightArrowPressed);
            MoveToNextFiducialCommand = sm.CreateCommand(Triggers.MoveToNextFiducialButtonPressed);
            CalibrateButtonPressedCommand = sm.CreateCommand(Triggers.CalibrateButtonPressed);

            // update the screen when we have an update...
            this.Server.ConnectedMachine.PropertyChanged += (sender, args) =>
            {
                // Only MachinePos changes refresh CarriageString, which reads the carriage
                // position fresh on each get.
                if (args.PropertyName == "MachinePos")
                {
                    RaisePropertyChanged("CarriageString");
                }
            };
        }



        /// <summary>
        /// Runs the private constructor synchronously, then returns the task of InitializeAsync,
        /// which completes with the same instance once the server data is loaded.
        /// </summary>
        public static Task<CalibrateVM> CreateAsync()
        {
            var ret = new CalibrateVM();
            return ret.InitializeAsync();
        }


        /// <summary>
        /// Loads in a fixed order: pixel clock limits, pixel mils in X and Y, camera offset, then
        /// calibration positions. A failure in any await faults the returned task, so CreateAsync's
        /// caller gets the exception instead of a view model.
        /// </summary>
        private async Task<CalibrateVM> InitializeAsync()
        {
            await GetPixelRateInfoAsync();
            await this.Server.GetPixelMilsXAsync();
            await this.Server.GetPixelMilsYAsync();
            await UpdateCameraDataAsync();
            await GetCalibrationPositionAsync();
            return this;
        }

        /// <summary>
        /// Stops polling and removes the ReceivedImage handler when the instance is finalized.
        /// </summary>
        ~CalibrateVM()
        {
            Stop();
        }

        /// <summary>
        /// Moves only when the machine reports idle, otherwise it returns without moving;
        /// ConfigureGoto fires ServerActionCompleted in both cases, so the flow reaches the placing
        /// state either way.
        /// </summary>
        private async Task GotoCalibrationTarget(FiducialLocation location)
        {
            if (this.Server.ConnectedMachine.IsIdle)
            {
                await this.Server.GotoCalibrationFiducial(location, CameraCorrections.None);
            }
        }

        private bool DoorOpen()
        {
            return this.Server.ConnectedMachine.DoorOpen();
        }
        /// <summary>
        /// The server's reply string is awaited by the entry actions but never inspected; the
        /// FiducialLocation is sent as its integer value.
        /// </summary>
        Task<string> InitiateCalibrationSequenceAsync(FiducialLocation index)
        {
            return this.Server.SendCalibrateCameraAsync((int)index);
        }

        /// <summary>
        /// Used for the pix-mil step of each fiducial after it is accepted, again passing the
        /// location as an integer.
        /// </summary>
        Task<string> InitiatePixMilsSequenceAsync(FiducialLocation index)
        {
            return this.Server.SendCalibratePixMilAsync((int)index);
        }

        /// <summary>
        /// Reference offset for UpdateCameraDataAsync: a reported offset more than 500 away from
        /// either component is replaced by these values.
        /// </summary>
        readonly int[] cameraoffsets = new[] { -2789, 75};

        /// <summary>
        /// Holds the last computed step; each jog method recomputes it from the current zoom and
        /// resolution before sending, so the initial 1 is never sent.
        /// </summary>
        int nMoveDistancePfrs = 1;
        /// <summary>
        /// The jog methods send a move without waiting for a reply; ConfigureMove calls them and
        /// returns to the WaitingToAccept state right away.
        /// </summary>
        private void Up()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();

            this.Server.SendMoveNoReply(Imported.VMSIGNALS.SIGNAL_MOVEUP, nMoveDistancePfrs, CameraCorrections.None);
        }

        private void Down()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();

            this.Server.SendMoveNoReply(Imported.VMSIGNALS.SIGNAL_MOVEDOWN, nMoveDistancePfrs, CameraCorrections.None);
        }

        private void Left()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();

            this.Server.SendMoveNoReply(Imported.VMSIGNALS.SIGNAL_MOVELEFT, nMoveDistancePfrs, CameraCorrections.None);
        }

        private void Right()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();

            this.Server.SendMoveNoReply(Imported.VMSIGNALS.SIGNAL_MOVERIGHT, nMoveDistancePfrs, CameraCorrections.None);
        }

        /// <summary>
        /// Reads three integers from the server's reply; assigning PixelClockRate also sends the
        /// value back through its setter.
        /// </summary>
        private async Task GetPixelRateInfoAsync()
        {
            var k = await this.Server.GetPixelRateInfoAsync();
            this.PixelClockRate = k.GetInt("PixelClockRate");
            this.MinPixelClockRate = k.GetInt("MinPixelClockRate");
            this.MaxPixelClockRate = k.GetInt("MaxPixelClockRate");
        }

        #region UpperLeft and LowerRight Coordinates
        /// <summary>
        /// Sets and gets the TopLeft property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        private double _topLeftX;
        /// <summary>
        /// The four corner values have private setters and are written only by
        /// GetCalibrationPositionAsync; each raises its coordinate string as well as itself.
        /// </summary>
        public double TopLeftX
        {
            get { return _topLeftX; }
            private set
            {
                if (Equals(_topLeftX, value)) { return; }
                _topLeftX = value;
                RaisePropertyChanged("UpperleftCoordinates");
                RaisePropertyChanged("TopLeftX");
            }
        }


        private double _topLeftY;
        public double TopLeftY
        {
            get { return _topLeftY; }
            private set
            {
                if (Equals(_topLeftY, value)) { return; }
                _topLeftY = value;
                RaisePropertyChanged("UpperleftCoordinates");
                RaisePropertyChanged("TopLeftY");
            }
        }

        private double _bottomRightX;
        public double BottomRightX
        {
            get
            {
                return _bottomRightX;
            }
            private set
            {
                if (Equals(_bottomRightX, value)) { return; }
                _bottomRightX = value;
                RaisePropertyChanged("LowerRightCoordinates");
                RaisePropertyChanged("BottomRightX");
            }
        }

        private double _bottomRightY;
        public double BottomRightY
        {
            get
            {
                return _bottomRightY;
            }
            private set
            {
                if (Equals(_bottomRightY, value)) { return; }
                _bottomRightY = value;
                RaisePropertyChanged("LowerRightCoordinates");
                RaisePropertyChanged("UpperleftCoordinates");
                RaisePropertyChanged("BottomRightY");
            }
        }
        #endregion UpperLeft and LowerRight Coordinates
        /// <summary>
        /// Reread on entry to the fiducial-selection and jogging states, after a reset and after
        /// each accepted position, so the displayed coordinates follow what the server holds.
        /// </summary>
        private async Task GetCalibrationPositionAsync()
        {
            var k = await this.Server.GetCalibrationPositionAsync();
            this.TopLeftX = k.GetDouble("TopLeftX");
            this.TopLeftY = k.GetDouble("TopLeftY");
            this.BottomRightX = k.GetDouble("BottomRightX");
            this.BottomRightY = k.GetDouble("BottomRightY");
        }

        private async Task UpdateCameraDataAsync()
        {

            var k = await this.Server.GetVisionInfoAsync();

            // GetPointT gives integer components here, since the fallback below is a PointT<int>.
            var offset = k.GetPointT("CameraOffset");
            // in some circumstances, this might be garbage, so second check to make sure we have valid data
            if (Math.Abs(offset.X - cameraoffsets[0]) > 500 || Math.Abs(offset.Y - cameraoffsets[1]) > 500)
            {
                offset = new PointT<int>(cameraoffsets[0], cameraoffsets[1]);
            }

            // Example: a reported (-2700, 80) is within 500 of (-2789, 75) on both axes and is
            // kept, giving CameraOffset (-2.7, 0.08); (-3400, 75) is 611 away in X, so it is
            // replaced and gives (-2.789, 0.075).
            this.CameraOffset = new PointT<double>(offset.X / 1000.0, offset.Y / 1000.0);
            this.CameraOffsetString = "  dX =" + this.CameraOffset.X + " dY =" + this.CameraOffset.Y;
        }

        private ImageSource _cameraImageSource;
        public ImageSource CameraImageSource
        {
            get { return _cameraImageSource; }
            set
            {
                if (_cameraImageSource == value) { return; }
                _cameraImageSource = value;
                RaisePropertyChanged("CameraImageSource");
            }
        }

        private DispatcherTimer cameraTimer;

        /// <summary>
        /// Called by the view to begin polling; each tick asks for a capture at ServerZoomValue,
        /// and the frame is handled by Server_receivedImage.
        /// </summary>
        public void StartFetchingCameraImages()
        {
            this.cameraTimer = new DispatcherTimer();
            this.cameraTimer.Tick += CameraTick;
            this.cameraTimer.Interval = cameraImagePollingInterval;
            this.cameraTimer.Start();
            this.Server.ReceivedImage += this.Server_receivedImage;
        }

        public void Stop()
        {
            // Covers Stop being called before StartFetchingCameraImages, including from the
            // finalizer.
            if (cameraTimer != null)
            {
                this.cameraTimer.Stop();
            }
            this.Server.ReceivedImage -= this.Server_receivedImage;
        }


        /// <summary>
        /// async void because DispatcherTimer.Tick needs an EventHandler; the zoom is sent as text,
        /// so slider value 3 becomes "2".
        /// </summary>
        private async void CameraTick(object sender, EventArgs e)
        {
            await CameraCaptureAsync(this.ServerZoomValue.ToString());
        }

        private async Task CameraCaptureAsync(string zoomvalue)
        {
            await this.Server.GetCameraCaptureAsync(zoomvalue);
        }

        /// <summary>
        /// Null frames and frames under 640 pixels tall are ignored; exceptions thrown during
        /// conversion are written to the console and that frame is lost.
        /// </summary>
        void Server_receivedImage(System.Drawing.Bitmap o, EventArgs e)
        {

            if (o != null)
            {
                try
                {
                    if (this.imageSize.Y <= o.Height)
                    {
                        this.CameraBitmapSource = o;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Bitmap error {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Converts a System.Drawing bitmap to a WPF BitmapSource through a GDI handle. The finally
        /// block frees the handle and disposes the incoming bitmap even when conversion throws, so
        /// the caller must not use the bitmap after assigning it; GC.Collect then runs once per
        /// frame.
        /// </summary>
        private System.Drawing.Bitmap CameraBitmapSource
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                IntPtr intPtr = value.GetHbitmap();
                try
                {
                    ImageSource imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        intPtr,
                        IntPtr.Zero,
                        System.Windows.Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    CameraImageSource = imageSource;
                }
                finally
                {
                    DeleteObject(intPtr);
                    value.Dispose();
                    GC.Collect();
                }
            }
        }
        #region Resolution Choice

        private ICommand _NextResolutionCommand;
        public ICommand NextResolutionCommand
        {
            get { return _NextResolutionCommand; }
            private set
            {
                if (_NextResolutionCommand == value)
                {
                    return;
                }

                _NextResolutionCommand = value;
                RaisePropertyChanged("NextResolutionCommand");
            }
        }
    
        /// <summary>
        /// Cycles 3, 1, 2, 3; from the constructor's 3 the first press selects the small step.
        /// </summary>
        private void NextResolution()
        {
            int NewRes = Resolution + 1;
            if (NewRes > 3) { NewRes = 1; }
            Resolution = NewRes;
        }

        private int _resolution;

        private int Resolution
        {
            get { return _resolution; }
            set
            {
                if (Equals(_resolution, value)) { return; }
                _resolution = value;
                RaisePropertyChanged("Resolution1IconOpacity");
                RaisePropertyChanged("Resolution2IconOpacity");
                RaisePropertyChanged("Resolution3IconOpacity");
                RaisePropertyChanged("StepSizeText");
                RaisePropertyChanged("Resolution");
            }
        }

        /// <summary>
        /// The three opacities form a level bar: resolution 2 shows icons 1 and 2 at 100 and hides
        /// icon 3.
        /// </summary>
        public double Resolution1IconOpacity
        {
            get
            {
                return (Resolution >= 1) ? 100.0 : 0.0;
            }
        }
        public double Resolution2IconOpacity
        {
            get
            {
                return (Resolution >= 2) ? 100.0 : 0.0;
            }
        }
        public double Resolution3IconOpacity
        {
            get
            {
                return (Resolution >= 3) ? 100.0 : 0.0;
            }
        }

        /// <summary>
        /// Reads Server.transtext, while the state texts use transtext directly; values outside 1
        /// to 3 give an empty string.
        /// </summary>
        public String StepSizeText
        {
            get
            {

                switch (Resolution)
                {
                    case 1:
                        return this.Server.transtext["Step size: small"];
                    case 2:
                        return this.Server.transtext["Step size: medium"];
                    case 3:
                        return this.Server.transtext["Step size: large"];
                    default:
                        return "";
                }


            }
        }
        #endregion Resolution Choice
        #region Zoom
        private ICommand _zoomInCommand;
        public ICommand ZoomInCommand
        {
            get { return _zoomInCommand; }
            set
            {
                if (_zoomInCommand == value)
                {
                    return;
                }

                _zoomInCommand = value;
                RaisePropertyChanged("ZoomInCommand");
            }
        }
    


        /// <summary>
        /// Clamped to 1 to 5, so ServerZoomValue stays between 0 and 4.
        /// </summary>
        private void ZoomIn()
        {
            ZoomSliderValue = Math.Min(ZoomSliderValue + 1, MaxZoomSliderValue);
        }

        private void ZoomOut()
        {
            ZoomSliderValue = Math.Max(ZoomSliderValue - 1, MinZoomSliderValue);
        }

        private ICommand _zoomOutCommand;
        public ICommand ZoomOutCommand
        {
            get { return _zoomOutCommand; }
            set
            {
                if (_zoomOutCommand == value)
                {
                    return;
                }

                _zoomOutCommand = value;
                RaisePropertyChanged("ZoomOutCommand");
            }
        }
        private int _zoomSliderValue;
    
        /// <summary>
        /// The public setter lets the view's slider write values directly without the clamping
        /// ZoomIn and ZoomOut apply; ServerZoomValue is raised here because it is derived from this
        /// value.
        /// </summary>
        public int ZoomSliderValue
        {
            get { return _zoomSliderValue; }
            set
            {
                if (Equals(_zoomSliderValue, value)) { return; }
                _zoomSliderValue = value;
                RaisePropertyChanged("ServerZoomValue");
                RaisePropertyChanged("ZoomSliderValue");
            }
        }
        public int MinZoomSliderValue
        {
            get
            {
                return 1;
            }
        }
        public int MaxZoomSliderValue
        {
            get { return 5; }
        }
        public int ServerZoomValue
        {
            get { return this.ZoomSliderValue -1; }
        }

        /// <summary>
        /// The step is a fraction of the field width at the current zoom. Example with PixelMilsx
        /// 2.0 and zoom 1: width 1920 × 2 = 3840; the large step gives 0.1 × 3840 × 16 = 6144,
        /// medium 614.4 truncated to 614, small 61.44 truncated to 61. Zoom 2 halves each value,
        /// and a Resolution outside 1 to 3 leaves stepSize 0 and returns 0.
        /// </summary>
        private int GetMoveDistancePfrs()
        {


            Double stepSize = 0.00;
            double pixelx = this.Server.ConnectedMachine.PixelMilsx;
            double currentFieldWidth =
                    (1920.0 / this.ZoomSliderValue) * pixelx; // that should give us mils per field
            switch (this.Resolution)
            {
                case 1:
                    stepSize = .001;
                    break;
                case 2:
                    stepSize = 0.01;
                    break;
                case 3:
                    stepSize = 0.1;
                    break;

            }
            return (int)(stepSize * currentFieldWidth * 16.0);
        }
        #endregion Zoom
        #region Calibration Point Setup

        /// <summary>
        /// 0 means the server accepted the position, and codes 1 to 5 select the HelpText error
        /// messages. An identical repeated code raises nothing here, but HelpText still refreshes
        /// through the state change.
        /// </summary>
        private int _SetPosErrorCode;
        public int SetPosErrorCode
        {
            get { return _SetPosErrorCode; }
            set
            {
                if (Equals(_SetPosErrorCode, value)) { return; }
                _SetPosErrorCode = value;
                RaisePropertyChanged("HelpText");
                RaisePropertyChanged("SetPosErrorCode");
            }
        }

        /// <summary>
        /// Sends SetUpperLeftCalibrationPos with no arguments and stores the integer reply in
        /// SetPosErrorCode, which the SetPositionTopLeft entry action checks right after.
        /// </summary>
        private async Task SetTopLeftCalibrationPosition()
        {
            SetPosErrorCode = await this.Server.SendCommandWaitForErrorResponse("SetUpperLeftCalibrationPos");
        }
        /// <summary>
        /// Same pattern for the lower-right point; its reply decides between
        /// DisplayBottomRightErrorMessage and the fiducial-selection state.
        /// </summary>
        private async Task SetBottomRightCalibrationPosition()
        {
            SetPosErrorCode = await this.Server.SendCommandWaitForErrorResponse("SetLowerRightCalibrationPos");

        }

        /// <summary>
        /// Sent without waiting for a reply; ResetToDefaultPositions rereads the positions right
        /// after it.
        /// </summary>
        internal void ResetCameraCalibrationPositions()
        {
            this.Server.SendCmdNoReply("RestoreCalibrationDefaults");
        }

        /// <summary>
        /// CalibrationPower 40 gives the command SetCalibrationPower?Power=40; if the combo box was
        /// never used, 0 is sent.
        /// </summary>
        internal void SetCalibrationPower()
        {
            this.Server.SendCmdNoReply("SetCalibrationPower?Power=" + this.CalibrationPower);
        }
        #endregion Calibration Point Setup
        private int _calibrationPower;

        /// <summary>
        /// Set from the combo box shown in PlacingCardTopRight and sent once, when engraving the
        /// top-left card begins.
        /// </summary>
        public int CalibrationPower
        {
            get { return _calibrationPower; }
            set
            {
                if (Equals(_calibrationPower, value)) { return; }
                _calibrationPower = value;
                RaisePropertyChanged("CalibrationPower");
            }
        }

        /// <summary>
        /// Configures every transition in its constructor and reaches the view model only through
        /// the captured calibrateVM parameter. The server-facing entry actions are async lambdas
        /// given to OnEntry, which takes a plain action, so the transition finishes at the first
        /// await and the closing Fire runs later, once the server call returns.
        /// </summary>
        private class StateMachine : StateMachine<States, Triggers>, INotifyPropertyChanged
        {
            public StateMachine(CalibrateVM calibrateVM, States initialState) : base(initialState)
            {
                // Runs after every transition, reentry included: logs source, trigger and
                // destination, copies the destination into the view model's State, raises this
                // machine's own State notification and asks WPF to requery the commands'
                // CanExecute.
                OnTransitioned(t =>
                {
                    Console.WriteLine("Calibration state transition");
                    Console.WriteLine("  Source state {0}", t.Source);
                    Console.WriteLine("  Trigger {0}", t.Trigger);
                    Console.WriteLine("  Destination state {0}", t.Destination);
                    calibrateVM.State = t.Destination;
                    OnPropertyChanged("State");
                    CommandManager.InvalidateRequerySuggested();
                });

                // choosing and setting the calibration positions
                Configure(States.InitWaitingForFiducialSelection)
                    .OnEntry(async () => { await calibrateVM.GetCalibrationPositionAsync(); })
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.MovingToTopLeft);

                // Yes keeps the stored positions and goes to fiducial selection; No asks whether
                // to reset to default positions or jog custom ones.
                Configure(States.AskingAboutUseCurrentPositions)
                    .Permit(Triggers.NoButtonPressed, States.AskAboutUsingDefaultPositions)
                    .Permit(Triggers.YesButtonPressed, States.InitWaitingForFiducialSelection);

                // Default resets the positions on the server; Custom starts the top-left jogging
                // step.
                Configure(States.AskAboutUsingDefaultPositions)
                    .Permit(Triggers.YesButtonPressed, States.ResetToDefaultPositions)
                    .Permit(Triggers.NoButtonPressed, States.AskAboutJoggingToTopLeft);

                // Sends the reset, rereads the positions so the coordinates update, and then fires
                // ServerActionCompleted to reach fiducial selection without user input.
                Configure(States.ResetToDefaultPositions)
                    .OnEntry(async () =>
                    {
                        calibrateVM.ResetCameraCalibrationPositions();
                        await calibrateVM.GetCalibrationPositionAsync();
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, States.InitWaitingForFiducialSelection);

                Configure(States.AskAboutJoggingToTopLeft)
                    .OnEntry(async () => { await calibrateVM.GetCalibrationPositionAsync(); })
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.SetPositionTopLeft);

                // On success the positions are reread before the bottom-right prompt; on a nonzero
                // code ShowErrorMessage leads to DisplayTopLeftErrorMessage, whose OK returns to
                // jogging the top-left point.
                Configure(States.SetPositionTopLeft)
                    .OnEntry(async () =>
                    {
                        await calibrateVM.SetTopLeftCalibrationPosition();
                        if (calibrateVM.SetPosErrorCode != 0)
                        {
                            Fire(Triggers.ShowErrorMessage);
                        }
                        else
                        {
                            await calibrateVM.GetCalibrationPositionAsync();
                            Fire(Triggers.MoveToNextFiducialButtonPressed);
                        }
                    })
                    .Permit(Triggers.ShowErrorMessage, States.DisplayTopLeftErrorMessage)
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.AskAboutJoggingToBottomRight);

                Configure(States.DisplayTopLeftErrorMessage)
                    .Permit(Triggers.YesButtonPressed, States.AskAboutJoggingToTopLeft);

                Configure(States.AskAboutJoggingToBottomRight)
                    .OnEntry(async () => { await calibrateVM.GetCalibrationPositionAsync(); })
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.SetPositionBottomRight);

                // Mirrors the top-left step; success returns to fiducial selection with both
                // custom points stored and reread.
                Configure(States.SetPositionBottomRight)
                    .OnEntry(async () =>
                    {
                        await calibrateVM.SetBottomRightCalibrationPosition();
                        if (calibrateVM.SetPosErrorCode != 0)
                        {
                            Fire(Triggers.ShowErrorMessage);
                        }
                        else
                        {
                            await calibrateVM.GetCalibrationPositionAsync();
                            Fire(Triggers.MoveToNextFiducialButtonPressed);
                        }
                    })
                    .Permit(Triggers.ShowErrorMessage, States.DisplayBottomRightErrorMessage)
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.InitWaitingForFiducialSelection);

                // Codes 1 and 2 concern the bottom-right point alone, so OK returns to jogging it;
                // codes 3 to 5 compare both points, so OK restarts at the top-left prompt. The two
                // guards cover every integer and never hold together.
                Configure(States.DisplayBottomRightErrorMessage)
                    .PermitIf(Triggers.YesButtonPressed, States.AskAboutJoggingToBottomRight, () => calibrateVM.SetPosErrorCode < 3)
                    .PermitIf(Triggers.YesButtonPressed, States.AskAboutJoggingToTopLeft, () => calibrateVM.SetPosErrorCode >= 3);

                // moving to the fiducials and placing the cards
                ConfigureGoto(calibrateVM, States.MovingToTopLeft, FiducialLocation.LTop, States.PlacingCardTopLeft);
                // Each Moving state configured by ConfigureGoto moves to its fiducial and then
                // enters the matching Placing state, where the user places a card before pressing
                // the next move button.
                Configure(States.PlacingCardTopLeft)
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.MovingToBottomLeft);

                ConfigureGoto(calibrateVM, States.MovingToBottomLeft, FiducialLocation.LBottom, States.PlacingCardBottomLeft);
                Configure(States.PlacingCardBottomLeft)
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.MovingToBottomRight);

                ConfigureGoto(calibrateVM, States.MovingToBottomRight, FiducialLocation.RBottom, States.PlacingCardBottomRight);
                Configure(States.PlacingCardBottomRight)
                    .Permit(Triggers.MoveToNextFiducialButtonPressed, States.MovingToTopRight);

                ConfigureGoto(calibrateVM, States.MovingToTopRight, FiducialLocation.RTop, States.PlacingCardTopRight);
                // Only Start Calibration leaves this state, so CalibrationPower must be chosen
                // here before engraving begins.
                Configure(States.PlacingCardTopRight)
                    .Permit(Triggers.CalibrateButtonPressed, States.AskingAboutLaserFocusNeverAnswered);

                // focus and doors
                Configure(States.AskingAboutLaserFocusNeverAnswered)
                    .Permit(Triggers.NoButtonPressed, States.AskingAboutLaserFocusAnsweredNo)
                    .PermitIf(Triggers.YesButtonPressed, States.WaitingForClosedDoor, calibrateVM.DoorOpen)
                    .PermitIf(Triggers.YesButtonPressed, States.EngravingCardTopLeft, () => !calibrateVM.DoorOpen());

                // Both focus states split Yes on DoorOpen: an open door leads to
                // WaitingForClosedDoor, a closed one straight to engraving the top-left card. No
                // here reenters the same state.
                Configure(States.AskingAboutLaserFocusAnsweredNo)
                    .PermitReentry(Triggers.NoButtonPressed)
                    .PermitIf(Triggers.YesButtonPressed, States.WaitingForClosedDoor, calibrateVM.DoorOpen)
                    .PermitIf(Triggers.YesButtonPressed, States.EngravingCardTopLeft, () => !calibrateVM.DoorOpen());

                // Pressing 'Closed the Doors' reenters this state while DoorOpen is still true and
                // moves on to EngravingCardTopLeft once it is false.
                Configure(States.WaitingForClosedDoor)
                    .PermitReentryIf(Triggers.CalibrateButtonPressed, calibrateVM.DoorOpen)
                    .PermitIf(Triggers.CalibrateButtonPressed, States.EngravingCardTopLeft, () => !calibrateVM.DoorOpen());

                // top left card
                Configure(States.EngravingCardTopLeft)
                    .OnEntry(async () =>
                    {
                        // Power is sent only here, before the first card; the three later
                        // engravings send no power command.
                        calibrateVM.SetCalibrationPower();
                        await calibrateVM.InitiateCalibrationSequenceAsync(FiducialLocation.LTop);
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, States.WaitingToAcceptCardTopLeft);

                // Calibrate accepts the crosshair position; each arrow runs one jog state that
                // comes straight back here.
                Configure(States.WaitingToAcceptCardTopLeft)
                    .Permit(Triggers.CalibrateButtonPressed, States.CalibratingCardTopLeft)
                    .Permit(Triggers.LeftArrowPressed, States.MovingLeftFromTopLeft)
                    .Permit(Triggers.RightArrowPressed, States.MovingRightFromTopLeft)
                    .Permit(Triggers.DownArrowPressed, States.MovingDownFromTopLeft)
                    .Permit(Triggers.UpArrowPressed, States.MovingUpFromTopLeft);

                Configure(States.CalibratingCardTopLeft)
                    .OnEntry(async () =>
                    {
                        // The camera offset is reread first, then the top-left pix-mil step runs
                        // and both pixel-mil values are refreshed before the bottom-left card is
                        // engraved.
                        await calibrateVM.UpdateCameraDataAsync();
                        await calibrateVM.InitiatePixMilsSequenceAsync(FiducialLocation.LTop);
                        await calibrateVM.Server.GetPixelMilsXAsync();
                        await calibrateVM.Server.GetPixelMilsYAsync();
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, States.EngravingCardBottomLeft);

                ConfigureMove(States.MovingLeftFromTopLeft, calibrateVM.Left, States.WaitingToAcceptCardTopLeft);
                ConfigureMove(States.MovingRightFromTopLeft, calibrateVM.Right, States.WaitingToAcceptCardTopLeft);
                ConfigureMove(States.MovingDownFromTopLeft, calibrateVM.Down, States.WaitingToAcceptCardTopLeft);
                ConfigureMove(States.MovingUpFromTopLeft, calibrateVM.Up, States.WaitingToAcceptCardTopLeft);

                // bottom left card
                Configure(States.EngravingCardBottomLeft)
                    .OnEntry(async () =>
                    {
                        // No power command is sent for this card; the engraving starts as soon as
                        // the state is entered.
                        await calibrateVM.InitiateCalibrationSequenceAsync(FiducialLocation.LBottom);
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, States.WaitingToAcceptCardBottomLeft);

                // Accepting this mark goes straight to engraving the bottom-right card, whose
                // entry action runs the bottom-left pix-mil step first.
                Configure(States.WaitingToAcceptCardBottomLeft)
                    .Permit(Triggers.CalibrateButtonPressed, States.EngravingCardBottomRight)
                    .Permit(Triggers.LeftArrowPressed, States.MovingLeftFromBottomLeft)
                    .Permit(Triggers.RightArrowPressed, States.MovingRightFromBottomLeft)
                    .Permit(Triggers.DownArrowPressed, States.MovingDownFromBottomLeft)
                    .Permit(Triggers.UpArrowPressed, States.MovingUpFromBottomLeft);

                ConfigureMove(States.MovingLeftFromBottomLeft, calibrateVM.Left, States.WaitingToAcceptCardBottomLeft);
                ConfigureMove(States.MovingRightFromBottomLeft, calibrateVM.Right, States.WaitingToAcceptCardBottomLeft);
                ConfigureMove(States.MovingDownFromBottomLeft, calibrateVM.Down, States.WaitingToAcceptCardBottomLeft);
                ConfigureMove(States.MovingUpFromBottomLeft, calibrateVM.Up, States.WaitingToAcceptCardBottomLeft);

                // bottom right card
                Configure(States.EngravingCardBottomRight)
                    .OnEntry(async () =>
                    {
                        // Pix-mil step for the bottom-left fiducial just accepted, then the
                        // bottom-right engraving; the order keeps each acceptance processed before
                        // the next card.
                        await calibrateVM.InitiatePixMilsSequenceAsync(FiducialLocation.LBottom);
                        await calibrateVM.InitiateCalibrationSequenceAsync(FiducialLocation.RBottom);
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, States.WaitingToAcceptCardBottomRight);

                Configure(States.WaitingToAcceptCardBottomRight)
                    .Permit(Triggers.CalibrateButtonPressed, States.EngravingCardTopRight)
                    .Permit(Triggers.LeftArrowPressed, States.MovingLeftFromBottomRight)
                    .Permit(Triggers.RightArrowPressed, States.MovingRightFromBottomRight)
                    .Permit(Triggers.DownArrowPressed, States.MovingDownFromBottomRight)
                    .Permit(Triggers.UpArrowPressed, States.MovingUpFromBottomRight);

                ConfigureMove(States.MovingLeftFromBottomRight, calibrateVM.Left, States.WaitingToAcceptCardBottomRight);
                ConfigureMove(States.MovingRightFromBottomRight, calibrateVM.Right, States.WaitingToAcceptCardBottomRight);
                ConfigureMove(States.MovingDownFromBottomRight, calibrateVM.Down, States.WaitingToAcceptCardBottomRight);
                ConfigureMove(States.MovingUpFromBottomRight, calibrateVM.Up, States.WaitingToAcceptCardBottomRight);

                // top right card
                Configure(States.EngravingCardTopRight)
                    .OnEntry(async () =>
                    {
                        // Same pattern: the bottom-right pix-mil step runs before the top-right
                        // card is engraved.
                        await calibrateVM.InitiatePixMilsSequenceAsync(FiducialLocation.RBottom);
                        await calibrateVM.InitiateCalibrationSequenceAsync(FiducialLocation.RTop);
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, States.WaitingToAcceptCardTopRight);

                Configure(States.WaitingToAcceptCardTopRight)
                    .Permit(Triggers.CalibrateButtonPressed, States.CalibrationComplete)
                    .Permit(Triggers.LeftArrowPressed, States.MovingLeftFromTopRight)
                    .Permit(Triggers.RightArrowPressed, States.MovingRightFromTopRight)
                    .Permit(Triggers.DownArrowPressed, States.MovingDownFromTopRight)
                    .Permit(Triggers.UpArrowPressed, States.MovingUpFromTopRight);

                ConfigureMove(States.MovingLeftFromTopRight, calibrateVM.Left, States.WaitingToAcceptCardTopRight);
                ConfigureMove(States.MovingRightFromTopRight, calibrateVM.Right, States.WaitingToAcceptCardTopRight);
                ConfigureMove(States.MovingDownFromTopRight, calibrateVM.Down, States.WaitingToAcceptCardTopRight);
                ConfigureMove(States.MovingUpFromTopRight, calibrateVM.Up, States.WaitingToAcceptCardTopRight);

                // Final step: runs the top-right pix-mil step and rereads the camera data; no
                // transitions leave this state, so the dialog only needs closing.
                Configure(States.CalibrationComplete)
                    .OnEntry(async () =>
                    {
                        await calibrateVM.InitiatePixMilsSequenceAsync(FiducialLocation.RTop);
                        await calibrateVM.UpdateCameraDataAsync();
                    });
            }

            /// <summary>
            /// The entry action awaits the move, which may be skipped when the machine is not idle,
            /// then fires ServerActionCompleted to enter the placing state.
            /// </summary>
            private void ConfigureGoto(CalibrateVM calibrateVM, States moving, FiducialLocation location, States placing)
            {
                Configure(moving)
                    .OnEntry(async () =>
                    {
                        await calibrateVM.GotoCalibrationTarget(location);
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, placing);
            }

            /// <summary>
            /// Unlike ConfigureGoto, the entry action is synchronous: the move is sent without
            /// waiting and ServerActionCompleted is fired at once, so each arrow press is a round
            /// trip back to the waiting state.
            /// </summary>
            private void ConfigureMove(States moving, Action move, States waiting)
            {
                Configure(moving)
                    .OnEntry(() =>
                    {
                        move();
                        Fire(Triggers.ServerActionCompleted);
                    })
                    .Permit(Triggers.ServerActionCompleted, waiting);
            }

            /// <summary>
            /// Raised with "State" from the OnTransitioned handler, separately from the view
            /// model's own notifications.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                // Copying to a local first means a handler removed between the check and the call
                // does not leave a null delegate to invoke.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
