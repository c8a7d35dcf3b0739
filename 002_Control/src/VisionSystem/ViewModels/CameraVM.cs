/*
 * Runs the camera dialog used for registration: manual fiducial registration, auto-registration
 * training with cropped fiducial images, test runs of that training, and plain camera jogging. A
 * nested Stateless state machine holds the workflow. Button commands fire its triggers, and entry
 * actions call Server asynchronously and then fire follow-up triggers such as
 * ServerActionCompleted to move on. Each transition copies the new state into State, whose setter
 * raises change notices for every state-derived display property. Callers build the object with
 * CreateAsync, call StartFetchingCameraImages to begin timer-driven captures, and call Stop to end
 * them. The zoom slider value feeds the alignment circle size, jog distances and capture requests.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommonCS;
using Control;
using Control.View.Dialogs;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Imported;
using Stateless;
using Application = System.Windows.Application;
using Size = System.Drawing.Size;
using Brush = System.Windows.Media.Brush;

namespace Control.ViewModel
{
    public class CameraVM : ViewModelBaseApp
    {
        /// <summary>
        /// Fallback pixel scale values, used by UpdateAlignmentCircle only when the machine reports
        /// zero for either calibration axis.
        /// </summary>
        public const double PixMilXDefault = 0.3937;
        public const double PixMilYDefault = 0.3937;
        /// <summary>
        /// Divisor applied together with the pixel scale when the alignment circle radius is
        /// converted to on-screen size.
        /// </summary>
        public const double CameraImageRatio = 4d;

        /// <summary>
        /// Mirror of the state machine's current state. The OnTransitioned callback writes it
        /// through the State setter so that the computed display properties get change notices.
        /// </summary>
        private States state;
        /// <summary>
        /// Created in InitializeAsync after the field defaults are set. Commands, entry actions and
        /// several visibility properties go through it, so it must not be used before
        /// initialization.
        /// </summary>
        private StateMachine sm;

        private ICommand upArrowPressedCommand;
        private ICommand downArrowPressedCommand;
        private ICommand leftArrowPressedCommand;
        private ICommand rightArrowPressedCommand;
        private ICommand testButtonPressedCommand;
        private ICommand stopTestButtonPressedCommand;
        private ICommand startButtonPressedCommand;
        private ICommand acceptFiducialButtonPressedCommand;
        private ICommand cropButtonPressedCommand;
        private ICommand saveFiducialImageButtonPressedCommand;

        private string units;
        private string lengthString;
        private bool alignmentCircleChecked;
        private double alignmentCircleWidth;
        private double alignmentCircleHeight;
        private bool clearLineVisible;
        private bool measuring;
        private Brush measurementToolBackground;
        private MovementMode currentMovementMode;
        private ImageSource cameraImageSource;
        /// <summary>
        /// Exists only after StartFetchingCameraImages has run, which is why Stop checks it for
        /// null.
        /// </summary>
        private DispatcherTimer cameraTimer;
        private ICommand nextResolutionCommand;
        private int resolution;
        private int autoZoomSelectedIndex;
        private ICommand zoomInCommand;
        private ICommand zoomOutCommand;
        private int zoomSliderValue;
        /// <summary>
        /// Backing field for BrightnessSliderValue. The setter sends each new value to the server
        /// as soon as it is set.
        /// </summary>
        private int theBrightness;
        private CameraDialogMode cameraDialogMode;
        /// <summary>
        /// Row and column passed unchanged to every move-to-fiducial and test-registration call.
        /// Both come from CreateAsync and default to 0.
        /// </summary>
        private int duplicationRow;
        private int duplicationCol;

        /// <summary>
        /// Private so that instances come only from CreateAsync, which runs the async
        /// initialization that creates the state machine and commands.
        /// </summary>
        private CameraVM()
        {
        }

        /// <summary>
        /// Construct a new CameraVM, initialize and return
        /// </summary>
        /// <returns></returns>
        public static Task<CameraVM> CreateAsync(
            CameraDialogMode cameraCameraDialogMode, int duplicationRow = 0, int duplicationCol = 0)
        {
            var ret = new CameraVM();

            // The returned task completes with this same instance once InitializeAsync finishes.
            // Callers must await it, because commands and the state machine are not usable before
            // then.
            return ret.InitializeAsync(cameraCameraDialogMode, duplicationRow, duplicationCol);
        }

        /// <summary>
        /// The getter and setter go straight to the server's auto-saved tolerance. Registration
        /// passes when the score is less than or equal to this value.
        /// </summary>
        public double ToleranceMilsPerInch
        {
            get
            {
                return Server.CameraRegistrationScoreToleranceAutoSaved;
            }
            set
            {
                // Exact double comparison, so re-entering the same value neither fires a trigger
                // nor raises a notice.
                if (Equals(ToleranceMilsPerInch, value))
                    return;

                Server.CameraRegistrationScoreToleranceAutoSaved = value;

                // Re-judges the current score against the new tolerance. Only
                // ManualAcceptingFiducial and the two manual result states accept these triggers,
                // so in other states the trigger is just logged by the unhandled-trigger handler.
                // For example, with score 2.0 and tolerance lowered from 3 to 1,
                // ManualRegistrationSucceeded moves to ManualRegistrationFailed.
                sm.Fire(Server.ConnectedMachine.RegistrationScore <= value
                    ? Triggers.ScoreWithinTolerance
                    : Triggers.ScoreOutsideTolerance);

                RaisePropertyChanged("StatusMessage");
                RaisePropertyChanged("ToleranceMilsPerInch");
            }
        }

        /// <summary>
        /// Initialize an instance (do not call directly, use CreateAsync).
        /// </summary>
        /// <returns></returns>
        private async Task<CameraVM> InitializeAsync(CameraDialogMode mode, int duplicationRow = 0, int duplicationCol = 0)
        {
            // Sets the defaults first, while no binding or state machine exists yet. The setters
            // only raise notices or call Server, so running them early does not touch sm.
            cameraDialogMode = mode;

            // Any value above 0 makes the flow reset the zoom to 1 after each fiducial. The value
            // is not used in any other way here.
            AutoZoomSelectedIndex = 4;
            ZoomSliderValue = 1;
            CurrentFiducial = 1;
            DuplicationRow = duplicationRow;
            DuplicationCol = duplicationCol;

            FiducialHeight = 50;
            FiducialWidth = 50;
            LengthString = "";
            // Starts at the largest jog step. Resolution has three steps, 1 to 3.
            Resolution = 3;
            CurrentMovementMode = MovementMode.Movement;

            // Camera-only use leaves the current job untouched. Every registration mode resets it
            // first.
            if (mode != CameraDialogMode.OnlyUseCamera)
                Server.ResetJob();

            Units = Server.SystemSettings.Metric ? "mm" : "mils";

            NextResolutionCommand = new RelayCommand(NextResolution);
            ZoomInCommand = new RelayCommand(ZoomIn);
            ZoomOutCommand = new RelayCommand(ZoomOut);

            // TrainAutoRegistration starts in AutoInitialTestAllowed if training already exists,
            // and in AutoInitial if not. RunManualRegistration starts in ManualInitial. Every
            // other mode, including OnlyUseCamera, falls through to UsingCameraInitial.
            States initialState = mode == CameraDialogMode.TrainAutoRegistration ?
                (Server.AutoRegistrationAlreadyTrained ? States.AutoInitialTestAllowed : States.AutoInitial) :
                (mode == CameraDialogMode.RunManualRegistration ? States.ManualInitial : States.UsingCameraInitial);

            sm = new StateMachine(this, initialState);

            // Each command wraps one button trigger, so what a button does depends on whether the
            // current state permits that trigger.
            TestButtonPressedCommand = sm.CreateCommand(Triggers.TestButtonPressed);
            StopTestButtonPressedCommand = sm.CreateCommand(Triggers.StopTestRegistrationButtonPressed);
            UpArrowPressedCommand = sm.CreateCommand(Triggers.UpArrowPressed);
            DownArrowPressedCommand = sm.CreateCommand(Triggers.DownArrowPressed);
            LeftArrowPressedCommand = sm.CreateCommand(Triggers.LeftArrowPressed);
            RightArrowPressedCommand = sm.CreateCommand(Triggers.RightArrowPressed);
            StartButtonPressedCommand = sm.CreateCommand(Triggers.StartButtonPressed);
            AcceptFiducialButtonPressedCommand = sm.CreateCommand(Triggers.AcceptFiducialButtonPressed);
            CropButtonPressedCommand = sm.CreateCommand(Triggers.CropButtonPressed);
            SaveFiducialImageButtonPressedCommand = sm.CreateCommand(Triggers.SaveFiducialImageButtonPressed);

            // The pixel-scale and calibration requests run in sequence and finish before
            // initialization returns.
            await Server.GetPixelMilsXAsync();
            await Server.GetPixelMilsYAsync();
            await Server.GetCalibrationAsync();

            // The score reset is skipped in camera-only mode, as the job reset is.
            if (mode != CameraDialogMode.OnlyUseCamera)
                await ResetScore();

            // Forwards machine property changes as notices for the view model properties computed
            // from them: IsIdle drives motion-control visibility, RegistrationScore drives the
            // score and status text, and FastMatchScore drives the template match score.
            Server.ConnectedMachine.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "IsIdle")
                    RaisePropertyChanged("MotionControlsVisible");
                else if (args.PropertyName == "RegistrationScore")
                {
                    RaisePropertyChanged("Score");
                    RaisePropertyChanged("StatusMessage");
                } else if (args.PropertyName == "FastMatchScore")
                    RaisePropertyChanged("TemplateMatchScore");
            };

            return this;
        }

        ~CameraVM()
        {
            // Runs Stop, which stops the polling timer, sends brightness 0 and detaches the image
            // handler.
            Stop();
        }

        /// <summary>
        /// A capture is requested every half second while the timer runs.
        /// </summary>
        private readonly TimeSpan cameraImagePollingInterval = TimeSpan.FromSeconds(.5);

        /// <summary>
        /// Alignment circle radius in the current display units, starting at 125.
        /// UpdateAlignmentCircle turns it into screen width and height.
        /// </summary>
        double alignmentCircleRadius = 125.0f;
        /// <summary>
        /// Only Y is read. Incoming frames shorter than 640 rows are not shown.
        /// </summary>
        private System.Drawing.Point imageSize = new System.Drawing.Point(480, 640);
        /// <summary>
        /// Holds the distance of the most recent jog. Each jog recomputes it before sending.
        /// </summary>
        private int nMoveDistancePfrs = 1;
        /// <summary>
        /// The computed properties listed here depend on the state, so each one is notified
        /// whenever the state actually changes. Setting the same state again raises nothing.
        /// </summary>
        private States State
        {
            get { return state; }
            set
            {
                if (Equals(state, value))
                    return;

                state = value;

                RaisePropertyChanged("StartButtonText");
                RaisePropertyChanged("StatusMessage");
                RaisePropertyChanged("MotionControlsVisible");
                RaisePropertyChanged("ScoreVisible");
                RaisePropertyChanged("ToleranceVisible");
                RaisePropertyChanged("BrightnessVisible");
                RaisePropertyChanged("TemplateMatchVisible");
                RaisePropertyChanged("CropButtonLabel");
                RaisePropertyChanged("TestButtonVisible");
                RaisePropertyChanged("FiducialSpinnerEnabled");
                RaisePropertyChanged("MeasuringToolVisible");
                RaisePropertyChanged("State");
            }
        }

        private int currentFiducial;
        /// <summary>
        /// One-based fiducial number. Move requests take it as is, while the save and brightness
        /// calls take CurrentFiducial - 1 as a zero-based index.
        /// </summary>
        private int CurrentFiducial
        {
            get { return currentFiducial; }
            set
            {
                if (Equals(currentFiducial, value))
                {
                    return;
                }
                currentFiducial = value;
                
                RaisePropertyChanged("StatusMessage");
                RaisePropertyChanged("CurrentFiducial");
            }
        }

        private int fiducialWidth;
        /// <summary>
        /// Crop size sent with SaveImage. The setter is public for the view, while the getter is
        /// private, and both sizes start at 50.
        /// </summary>
        public int FiducialWidth
        {
            private get { return fiducialWidth; }
            set
            {
                if (Equals(fiducialWidth, value))
                {
                    return;
                }
                fiducialWidth = value;
                RaisePropertyChanged("FiducialWidth");
            }
        }

        private int fiducialHeight;
        public int FiducialHeight
        {
            private get { return fiducialHeight; }
            set
            {
                if (Equals(fiducialHeight, value))
                {
                    return;
                }
                fiducialHeight = value;
                RaisePropertyChanged("FiducialHeight");
            }
        }

        #region Button Commands

        /// <summary>
        /// All command setters notify only when the reference changes. InitializeAsync assigns each
        /// command once.
        /// </summary>
        public ICommand UpArrowPressedCommand
        {
            get { return upArrowPressedCommand; }
            private set
            {
                if (upArrowPressedCommand == value) return;
                upArrowPressedCommand = value;
                RaisePropertyChanged("UpArrowPressedCommand");
            }
        }

        public ICommand DownArrowPressedCommand
        {
            get { return downArrowPressedCommand; }
            private set
            {
                if (downArrowPressedCommand == value) return;
                downArrowPressedCommand = value;
                RaisePropertyChanged("DownArrowPressedCommand");
            }
        }

        public ICommand LeftArrowPressedCommand
        {
            get { return leftArrowPressedCommand; }
            private set
            {
                if (leftArrowPressedCommand == value) return;
                leftArrowPressedCommand = value;
                RaisePropertyChanged("LeftArrowPressedCommand");
            }
        }

        public ICommand RightArrowPressedCommand
        {
            get { return rightArrowPressedCommand; }
            private set
            {
                if (rightArrowPressedCommand == value) return;
                rightArrowPressedCommand = value;
                RaisePropertyChanged("RightArrowPressedCommand");
            }
        }

        public ICommand TestButtonPressedCommand
        {
            get { return testButtonPressedCommand; }
            private set
            {
                if (testButtonPressedCommand == value) return;
                testButtonPressedCommand = value;
                RaisePropertyChanged("TestButtonPressedCommand");
            }
        }

        public ICommand StopTestButtonPressedCommand
        {
            get { return stopTestButtonPressedCommand; }
            private set
            {
                if (stopTestButtonPressedCommand == value) return;
                stopTestButtonPressedCommand = value;
                RaisePropertyChanged("StopTestButtonPressedCommand");
            }
        }

        public ICommand StartButtonPressedCommand
        {
            get { return startButtonPressedCommand; }
            private set
            {
                if (startButtonPressedCommand == value) return;
                startButtonPressedCommand = value;
                RaisePropertyChanged("StartButtonPressedCommand");
            }
        }

        public ICommand AcceptFiducialButtonPressedCommand
        {
            get { return acceptFiducialButtonPressedCommand; }
            private set
            {
                if (acceptFiducialButtonPressedCommand == value) return;
                acceptFiducialButtonPressedCommand = value;
                RaisePropertyChanged("AcceptFiducialButtonPressedCommand");
            }
        }

        public ICommand CropButtonPressedCommand
        {
            get { return cropButtonPressedCommand; }
            private set
            {
                if (cropButtonPressedCommand == value) return;
                cropButtonPressedCommand = value;
                RaisePropertyChanged("CropButtonPressedCommand");
            }
        }

        public ICommand SaveFiducialImageButtonPressedCommand
        {
            get { return saveFiducialImageButtonPressedCommand; }
            private set
            {
                if (saveFiducialImageButtonPressedCommand == value) return;
                saveFiducialImageButtonPressedCommand = value;
                RaisePropertyChanged("SaveFiducialImageButtonPressedCommand");
            }
        }

        #endregion

        /// <summary>
        /// Manual, Auto, test-registration and UsingCamera states form separate flows. Which flow
        /// runs is chosen by the initial state picked in InitializeAsync.
        /// </summary>
        private enum States
        {
            ManualInitial,
            ManualMovingToFiducial,
            ManualShowingFiducial,
            ManualMovingLeft,
            ManualMovingRight,
            ManualMovingUp,
            ManualMovingDown,
            ManualAcceptingFiducial,
            ManualRegistrationSucceeded,
            ManualRegistrationFailed,
            AutoInitial,
            AutoInitialTestAllowed,
            AutoMovingToFiducial,
            AutoShowingFiducial,
            AutoMovingLeft,
            AutoMovingRight,
            AutoMovingUp,
            AutoMovingDown,
            AutoShowingCropMarkers,
            AutoSavingFiducialImage,
            AutoTeachingComplete,
            RunningTestRegistration,
            StoppingTestRegistration,
            TestRegistrationComplete,
            UsingCameraInitial,
            UsingCameraMovingLeft,
            UsingCameraMovingRight,
            UsingCameraMovingUp,
            UsingCameraMovingDown,
            Closed
        }

        /// <summary>
        /// The first ten triggers come from buttons through the commands. FiducialsRemaining,
        /// LastFiducialSaved, the two tolerance triggers and ServerActionCompleted are fired from
        /// entry actions or from the tolerance setter.
        /// </summary>
        private enum Triggers
        {
            TestButtonPressed,
            UpArrowPressed,
            DownArrowPressed,
            LeftArrowPressed,
            RightArrowPressed,
            StartButtonPressed,
            AcceptFiducialButtonPressed,
            CropButtonPressed,
            SaveFiducialImageButtonPressed,
            StopTestRegistrationButtonPressed,
            FiducialsRemaining,
            LastFiducialSaved,
            ScoreWithinTolerance,
            ScoreOutsideTolerance,
            ServerActionCompleted
        }

        /// <summary>
        /// Adds the transition table and a change notice to the Stateless machine, and calls back
        /// into the owning view model for entry actions and state mirroring.
        /// </summary>
        private class StateMachine : StateMachine<States, Triggers>, INotifyPropertyChanged
        {
            public StateMachine(CameraVM cameraVM, States initialState)
                : base(initialState)
            {
                // On every transition this logs the step, copies the destination into the view
                // model, and makes WPF re-query command CanExecute so that buttons match the new
                // state.
                OnTransitioned(o =>
                {
                    Console.WriteLine("Camera state transition");
                    Console.WriteLine("  Source state {0}", o.Source);
                    Console.WriteLine("  Trigger {0}", o.Trigger);
                    Console.WriteLine("  Destination state {0}", o.Destination);
                    cameraVM.State = o.Destination;
                    OnPropertyChanged("State");
                    // Force update of commands after the state changes
                    CommandManager.InvalidateRequerySuggested();
                });

                // The transition callback does not run for the starting state, so the view model's
                // mirror is seeded here.
                cameraVM.State = initialState;

                // Triggers that the current state does not permit, such as an arrow press during a
                // move, are logged and ignored instead of throwing.
                OnUnhandledTrigger((s, t) => { Console.WriteLine("State {0} did not handle trigger {1}", s, t); });

                Configure(States.ManualInitial)
                    .Permit(Triggers.StartButtonPressed, States.ManualMovingToFiducial);

                // The entry action is async. The machine stays here until the move completes and
                // the action fires ServerActionCompleted.
                Configure(States.ManualMovingToFiducial)
                    .OnEntry(cameraVM.EnterManualMovingToFiducial)
                    .Permit(Triggers.ServerActionCompleted, States.ManualShowingFiducial);

                Configure(States.ManualShowingFiducial)
                    .Permit(Triggers.UpArrowPressed, States.ManualMovingUp)
                    .Permit(Triggers.DownArrowPressed, States.ManualMovingDown)
                    .Permit(Triggers.LeftArrowPressed, States.ManualMovingLeft)
                    .Permit(Triggers.RightArrowPressed, States.ManualMovingRight)
                    .Permit(Triggers.AcceptFiducialButtonPressed, States.ManualAcceptingFiducial);

                // The entry action either loops back to move to the next fiducial or, after the
                // last one, ends in success or failure by comparing the score with the tolerance.
                Configure(States.ManualAcceptingFiducial)
                    .OnEntry(cameraVM.EnterAcceptingFiducial)
                    .Permit(Triggers.FiducialsRemaining, States.ManualMovingToFiducial)
                    .Permit(Triggers.ScoreWithinTolerance, States.ManualRegistrationSucceeded)
                    .Permit(Triggers.ScoreOutsideTolerance, States.ManualRegistrationFailed);

                // Jog states send the move without waiting for a reply and fire
                // ServerActionCompleted at once, so the flow returns to ShowingFiducial without
                // waiting for the motion itself.
                Configure(States.ManualMovingUp)
                    .OnEntry(() =>
                             {
                                 cameraVM.Up();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.ManualShowingFiducial);

                Configure(States.ManualMovingDown)
                    .OnEntry(() =>
                             {
                                 cameraVM.Down();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.ManualShowingFiducial);

                Configure(States.ManualMovingLeft)
                    .OnEntry(() =>
                             {
                                 cameraVM.Left();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.ManualShowingFiducial);

                Configure(States.ManualMovingRight)
                    .OnEntry(() =>
                             {
                                 cameraVM.Right();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.ManualShowingFiducial);

                // The two manual result states only switch between each other, when the tolerance
                // setter re-judges the score. Neither accepts Start.
                Configure(States.ManualRegistrationFailed)
                    .Permit(Triggers.ScoreWithinTolerance, States.ManualRegistrationSucceeded);

                Configure(States.ManualRegistrationSucceeded)
                    .Permit(Triggers.ScoreOutsideTolerance, States.ManualRegistrationFailed);

                Configure(States.AutoInitial)
                    .Permit(Triggers.StartButtonPressed, States.AutoMovingToFiducial);

                // Same as AutoInitial, plus the test button for training that already exists.
                Configure(States.AutoInitialTestAllowed)
                    .Permit(Triggers.StartButtonPressed, States.AutoMovingToFiducial)
                    .Permit(Triggers.TestButtonPressed, States.RunningTestRegistration);

                Configure(States.AutoMovingToFiducial)
                    .OnEntry(cameraVM.EnterAutoMovingToFiducial)
                    .Permit(Triggers.ServerActionCompleted, States.AutoShowingFiducial);

                // The entry action hides the crop markers. It runs again each time a jog or a crop
                // cancel returns here.
                Configure(States.AutoShowingFiducial)
                    .OnEntry(cameraVM.EnterAutoShowingFiducial)
                    .Permit(Triggers.UpArrowPressed, States.AutoMovingUp)
                    .Permit(Triggers.DownArrowPressed, States.AutoMovingDown)
                    .Permit(Triggers.LeftArrowPressed, States.AutoMovingLeft)
                    .Permit(Triggers.RightArrowPressed, States.AutoMovingRight)
                    .Permit(Triggers.CropButtonPressed, States.AutoShowingCropMarkers);

                Configure(States.AutoMovingUp)
                    .OnEntry(() =>
                             {
                                 cameraVM.Up();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.AutoShowingFiducial);
                
                Configure(States.AutoMovingDown)
                    .OnEntry(() =>
                             {
                                 cameraVM.Down();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.AutoShowingFiducial);

                Configure(States.AutoMovingLeft)
                    .OnEntry(() =>
                             {
                                 cameraVM.Left();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.AutoShowingFiducial);

                Configure(States.AutoMovingRight)
                    .OnEntry(() =>
                             {
                                 cameraVM.Right();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.AutoShowingFiducial);

                // A second crop press cancels, going back to AutoShowingFiducial. This matches the
                // Cancel Crop label.
                Configure(States.AutoShowingCropMarkers)
                    .OnEntry(cameraVM.EnterAutoShowingCropMarkers)
                    .Permit(Triggers.SaveFiducialImageButtonPressed, States.AutoSavingFiducialImage)
                    .Permit(Triggers.CropButtonPressed, States.AutoShowingFiducial);

                // The save entry action either continues with the next fiducial or ends teaching
                // after the last one.
                Configure(States.AutoSavingFiducialImage)
                    .OnEntry(cameraVM.EnterAutoSavingFiducialImage)
                    .Permit(Triggers.FiducialsRemaining, States.AutoMovingToFiducial)
                    .Permit(Triggers.LastFiducialSaved, States.AutoTeachingComplete);

                // Start from here repeats training from fiducial 1, because the entry action
                // resets CurrentFiducial.
                Configure(States.AutoTeachingComplete)
                    .OnEntry(cameraVM.EnterAutoTeachingComplete)
                    .Permit(Triggers.TestButtonPressed, States.RunningTestRegistration)
                    .Permit(Triggers.StartButtonPressed, States.AutoMovingToFiducial);

                // Leaves on ServerActionCompleted, fired when the test call returns, or on the
                // stop button.
                Configure(States.RunningTestRegistration)
                    .OnEntry(cameraVM.EnterRunningTestRegistration)
                    .Permit(Triggers.ServerActionCompleted, States.TestRegistrationComplete)
                    .Permit(Triggers.StopTestRegistrationButtonPressed, States.StoppingTestRegistration);

                // After the stop request completes, the machine returns to AutoInitialTestAllowed
                // so that a test or new training can begin.
                Configure(States.StoppingTestRegistration)
                    .OnEntry(cameraVM.EnterStoppingTestRegistration)
                    .Permit(Triggers.ServerActionCompleted, States.AutoInitialTestAllowed);

                Configure(States.TestRegistrationComplete)
                    .Permit(Triggers.TestButtonPressed, States.RunningTestRegistration)
                    .Permit(Triggers.StartButtonPressed, States.AutoMovingToFiducial);

                // Camera-only mode permits jogging and nothing else. Each jog state returns here.
                Configure(States.UsingCameraInitial)
                    .Permit(Triggers.UpArrowPressed, States.UsingCameraMovingUp)
                    .Permit(Triggers.DownArrowPressed, States.UsingCameraMovingDown)
                    .Permit(Triggers.LeftArrowPressed, States.UsingCameraMovingLeft)
                    .Permit(Triggers.RightArrowPressed, States.UsingCameraMovingRight);

                Configure(States.UsingCameraMovingUp)
                    .OnEntry(() =>
                             {
                                 cameraVM.Up();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.UsingCameraInitial);

                Configure(States.UsingCameraMovingDown)
                    .OnEntry(() =>
                             {
                                 cameraVM.Down();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.UsingCameraInitial);

                Configure(States.UsingCameraMovingLeft)
                    .OnEntry(() =>
                             {
                                 cameraVM.Left();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.UsingCameraInitial);

                Configure(States.UsingCameraMovingRight)
                    .OnEntry(() =>
                             {
                                 cameraVM.Right();
                                 Fire(Triggers.ServerActionCompleted);
                             })
                    .Permit(Triggers.ServerActionCompleted, States.UsingCameraInitial);

                // Entering Closed turns the brightness to 0 and asks the dialog to hide.
                Configure(States.Closed)
                    .OnEntry(cameraVM.EnterClosed);
            }

            /// <summary>
            /// Raised with "State" on each transition.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap allocates. The garbage collector does
        /// not release that handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Async void so that it fits the entry-action signature. The transition finishes at the
        /// first await, and the completion trigger is fired later from the continuation.
        /// </summary>
        private async void EnterManualMovingToFiducial()
        {
            await Server.MoveToFiducialAsync(CurrentFiducial, DuplicationRow, DuplicationCol, CameraCorrections.None);
            sm.Fire(Triggers.ServerActionCompleted);
        }

        /// <summary>
        /// Stores the position and brightness for the zero-based index. The second argument is true
        /// only for the first fiducial. For example, with 3 fiducials and CurrentFiducial at 2,
        /// index 1 is saved, the number becomes 3, and the flow moves to fiducial 3. At 3, the
        /// score is requested and judged instead.
        /// </summary>
        private async void EnterAcceptingFiducial()
        {
            await Server.SaveFiducialPositionAsync(CurrentFiducial - 1, CurrentFiducial == 1);
            await Server.SaveBrightnessAsync(CurrentFiducial - 1, BrightnessSliderValue);
            
            if (CurrentFiducial == Server.NumberOfFiducials)
            {
                await Server.RequestCameraRegistrationScoreAsync();
                // Notifies Score before firing the result trigger, so the value and the status
                // change together.
                RaisePropertyChanged("Score");

                sm.Fire(Server.ConnectedMachine.RegistrationScore <= ToleranceMilsPerInch
                    ? Triggers.ScoreWithinTolerance
                    : Triggers.ScoreOutsideTolerance);
            }
            else
            {
                CurrentFiducial++;
                // Returns to zoom 1 for the next fiducial unless AutoZoomSelectedIndex is 0 or
                // less.
                if (AutoZoomSelectedIndex > 0)
                    ZoomSliderValue = 1;
                sm.Fire(Triggers.FiducialsRemaining);
            }
        }

        /// <summary>
        /// After moving, loads the brightness stored for this fiducial.
        /// </summary>
        private async void EnterAutoMovingToFiducial()
        {
            await Server.MoveToFiducialAsync(CurrentFiducial, DuplicationRow, DuplicationCol, CameraCorrections.None);
            BrightnessSliderValue = await Server.GetBrightness(CurrentFiducial-1);
            // The slider setter returns early when the loaded value equals the current one, so the
            // brightness is sent here as well to make sure the server applies it.
            AdjustBrightness(BrightnessSliderValue);
            sm.Fire(Triggers.ServerActionCompleted);
        }

        private void EnterAutoShowingFiducial()
        {
            Messenger.Default.Send(new HideCropMessage());
        }

        /// <summary>
        /// Resets zoom to 1 before showing the crop markers. SaveImage later sends the
        /// ServerZoomValue current at save time.
        /// </summary>
        private void EnterAutoShowingCropMarkers()
        {
            ZoomSliderValue = 1;
            Messenger.Default.Send(new ShowCropMessage());
        }

        /// <summary>
        /// The image save is sent without waiting for a reply. The position and brightness saves
        /// are awaited before the crop markers are hidden and the flow goes on.
        /// </summary>
        private async void EnterAutoSavingFiducialImage()
        {
            SaveImage(CurrentFiducial, ServerZoomValue);
            await Server.SaveFiducialPositionAsync(CurrentFiducial - 1, CurrentFiducial == 1);
            await Server.SaveBrightnessAsync(CurrentFiducial - 1, BrightnessSliderValue);
            Messenger.Default.Send(new HideCropMessage());

            if (CurrentFiducial == Server.NumberOfFiducials)
            {
                sm.Fire(Triggers.LastFiducialSaved);
            }
            else
            {
                CurrentFiducial++;
                if (AutoZoomSelectedIndex > 0)
                    ZoomSliderValue = 1;
                sm.Fire(Triggers.FiducialsRemaining);
            }
        }

        /// <summary>
        /// Turns the brightness off and rewinds to fiducial 1 so that Repeat Training starts from
        /// the beginning.
        /// </summary>
        private void EnterAutoTeachingComplete()
        {
            AdjustBrightness(0);
            CurrentFiducial = 1;
        }

        private async void EnterRunningTestRegistration()
        {
            await Server.TestRegistrationAsync(DuplicationRow, DuplicationCol);
            sm.Fire(Triggers.ServerActionCompleted);
        }

        /// <summary>
        /// Rewinds to fiducial 1, then returns to AutoInitialTestAllowed once the server confirms
        /// the stop.
        /// </summary>
        private async void EnterStoppingTestRegistration()
        {
            CurrentFiducial = 1;
            await Server.StopTestRegistrationAsync();
            sm.Fire(Triggers.ServerActionCompleted);
        }

        private void EnterClosed()
        {
            AdjustBrightness(0);
            Messenger.Default.Send(new HideCameraDialogMessage());
        }

        public CameraDialogMode DialogMode
        {
            get { return cameraDialogMode; }
        }

        /// <summary>
        /// Returns an empty label in every state without a start action.
        /// </summary>
        public string StartButtonText
        {
            get
            {
                switch (State)
                {
                    case States.ManualInitial:
                        return transtext["Start Registration"];

                    case States.AutoInitial:
                    case States.AutoInitialTestAllowed:
                        return transtext["Start Training"];

                    case States.AutoTeachingComplete:
                    case States.TestRegistrationComplete:
                        return transtext["Repeat Training"];

                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Each state maps to one translated message. Moving states insert the fiducial number, and
        /// TestRegistrationComplete uses the same less-than-or-equal tolerance test as acceptance.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                switch (State)
                {
                    case States.ManualInitial:
                        return transtext["Press 'Start Registration' to begin"];
                        
                    case States.AutoInitial:
                        return transtext["Press 'Start Training' to begin"];

                    case States.AutoInitialTestAllowed:
                        return
                            transtext["Press 'Start Training' to begin, or press 'Test Auto-Registration' to test the existing settings."];

                    case States.ManualMovingToFiducial:
                    case States.AutoMovingToFiducial:
                        return string.Format(transtext["Moving to fiducial {0}"], CurrentFiducial);

                    case States.ManualShowingFiducial:
                        return transtext["Center the crosshair on the fiducial and press 'Accept Fiducial'"];

                    case States.ManualAcceptingFiducial:
                        return transtext["Recording information for this fiducial"];

                    case States.ManualRegistrationSucceeded:
                        return transtext["Registration succeeded.  Close this dialog to run the job."];

                    case States.ManualRegistrationFailed:
                        return transtext["Registration failed.  Please close this dialog and re-start the registration process."];

                    case States.AutoShowingFiducial:
                        return transtext["Center the crosshair on the fiducial and press 'Crop'"];

                    case States.AutoShowingCropMarkers:
                        return transtext["Adjust the crop markers and press 'Save Image'."];

                    case States.AutoSavingFiducialImage:
                        return transtext["Saving image data for this fiducial."];

                    case States.AutoTeachingComplete:
                        return
                            transtext["All fiducials have been saved.  You may now test the auto-registration, repeat the training, or close this dialog to run the job."];

                    case States.RunningTestRegistration:
                        return transtext["Running test registration."];

                    case States.StoppingTestRegistration:
                        return transtext["Stopping test registration."];

                    case States.TestRegistrationComplete:
                        if (Score <= ToleranceMilsPerInch)
                        {
                            return
                                transtext["Test registration succeeded.  You may now repeat the test, repeat the training, or close this dialog to run the job."];
                        }
                        else
                        {
                            return transtext["Test registration failed.  You may now repeat the test or repeat the training."];
                        }

                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Motion controls are shown only while the machine is idle and the state accepts arrow
        /// triggers. The value is recomputed on IsIdle changes and on state changes.
        /// </summary>
        public bool MotionControlsVisible
        {
            get
            {
                return Server.ConnectedMachine.IsIdle &&
                    (State == States.ManualShowingFiducial ||
                     State == States.AutoShowingFiducial ||
                     State == States.UsingCameraInitial);
            }
        }

        public bool ScoreVisible
        {
            get
            {
                return State == States.ManualRegistrationSucceeded || State == States.ManualRegistrationFailed ||
                    State == States.TestRegistrationComplete;
            }
        }

        /// <summary>
        /// The tolerance is hidden in every camera-only state and in Closed, and shown in all
        /// others.
        /// </summary>
        public bool ToleranceVisible
        {
            get
            {
                var toleranceHiddenStates = new[]
                                           {
                                               States.UsingCameraInitial,
                                               States.UsingCameraMovingLeft,
                                               States.UsingCameraMovingRight,
                                               States.UsingCameraMovingUp,
                                               States.UsingCameraMovingDown,
                                               States.Closed
                                           };

                return !Array.Exists<States>(toleranceHiddenStates, s => s == State);
            }
        }

        /// <summary>
        /// Shows Cancel Crop while the crop markers are up, because a second crop press cancels.
        /// </summary>
        public string CropButtonLabel
        {
            get { return sm.State == States.AutoShowingCropMarkers ? transtext["Cancel Crop"] : transtext["Crop"]; }
        }

        /// <summary>
        /// The brightness slider is shown only while a fiducial is on screen for centring or
        /// cropping.
        /// </summary>
        public bool BrightnessVisible
        {
            get
            {
                return State == States.ManualShowingFiducial ||
                       State == States.AutoShowingFiducial || State == States.AutoShowingCropMarkers;
            }
        }

        /// <summary>
        /// Get registration score.  Score is available multiple times, but only calculated
        /// if mode is ManualAcceptingFiducial.
        /// </summary>
        public double Score
        {
            get
            {
                return Server.ConnectedMachine.RegistrationScore;
            }
        }

        /// <summary>
        /// Get Template Match Score. Score is available multiple times, but only calculated
        /// if mode is ManualAcceptingFiducial.
        /// </summary>
        public int TemplateMatchScore
        {
            get
            {
                return Server.ConnectedMachine.FastMatchScore;
            }
        }

        /// <summary>
        /// A template match score of -1 keeps this hidden even during or after a test run.
        /// </summary>
        public bool TemplateMatchVisible
        {
            get
            {
                return (State == States.RunningTestRegistration || State == States.TestRegistrationComplete)
                       && TemplateMatchScore != -1;
            }
        }

        #region Units

        /// <summary>
        /// Length can be either mils or mm.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public string Units
        {
            get { return units; }
            set
            {
                if (string.Equals(units, value, StringComparison.Ordinal)) return;
                units = value;
                RaisePropertyChanged("Units");
            }
        }

        public string LengthString
        {
            get { return lengthString; }
            set
            {
                if (string.Equals(lengthString, value, StringComparison.Ordinal)) return;
                lengthString = value;
                RaisePropertyChanged("LengthString");
            }
        }

        #endregion

        #region Visibility
        public Visibility SetupVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Hidden, not collapsed, in camera-only states, so the layout space is kept.
        /// </summary>
        public Visibility RegistrationVisibility
        {
            get
            {
                var invisibleRegistrationStates = new[]
                                                  {
                                                      States.UsingCameraInitial,
                                                      States.UsingCameraMovingDown,
                                                      States.UsingCameraMovingLeft,
                                                      States.UsingCameraMovingRight,
                                                      States.UsingCameraMovingUp
                                                  };

                return Array.Exists<States>(invisibleRegistrationStates, s => s == sm.State) ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// True exactly when the current state permits TestButtonPressed: AutoInitialTestAllowed,
        /// AutoTeachingComplete and TestRegistrationComplete.
        /// </summary>
        public bool TestButtonVisible
        {
            get { return sm.CanFire(Triggers.TestButtonPressed); }
        }

        /// <summary>
        /// The fiducial spinner can only be changed before manual registration starts.
        /// </summary>
        public bool FiducialSpinnerEnabled
        {
            get
            {
                return sm.State == States.ManualInitial;
            }
        }

        public bool DisplayAlignmentCircleChecked
        {
            get { return alignmentCircleChecked; }
            set
            {
                if (Equals(alignmentCircleChecked, value))
                {
                    return;
                }

                alignmentCircleChecked = value;
                RaisePropertyChanged("DisplayAlignmentCircleChecked");

                // The circle size is recomputed on every toggle.
                UpdateAlignmentCircle();
            }
        }

        public double AlignmentCircleWidth
        {
            get { return alignmentCircleWidth; }
            set
            {
                if (Equals(alignmentCircleWidth, value))
                {
                    return;
                }
                alignmentCircleWidth = value;
                RaisePropertyChanged("AlignmentCircleWidth");
            }
        }

        public double AlignmentCircleHeight
        {
            get { return alignmentCircleHeight; }
            set
            {
                if (Equals(alignmentCircleHeight, value))
                {
                    return;
                }
                alignmentCircleHeight = value;
                RaisePropertyChanged("AlignmentCircleHeight");
            }
        }

        public double Radius
        {
            get { return alignmentCircleRadius; }
            set
            {
                if (Equals(alignmentCircleRadius, value)) return;
                // Zero is ignored, so the radius keeps its previous value.
                if (value == 0) return;
                alignmentCircleRadius = value;
                RaisePropertyChanged("RadiusString");
                RaisePropertyChanged("Radius");
                UpdateAlignmentCircle();
            }
        }

        public string RadiusString
        {
            get
            {
                // One decimal place, so 12.34 shows as 12.3.
                return string.Format("{0:f1}", Radius);
            }
            set
            {
                // Compared against the formatted text, so typing the text already shown is a
                // no-op.
                if (string.Equals(RadiusString, value, StringComparison.Ordinal)) return;

                try
                {
                    // Uses the current culture. Text that cannot be parsed throws and is
                    // swallowed, and a parsed 0 is ignored by the Radius setter.
                    double j = Convert.ToDouble(value);
                    Radius = j;
                }
                catch (Exception)
                {

                }
                // Notifies even after rejected input so that the text box reverts to the formatted
                // radius.
                RaisePropertyChanged("RadiusString");
            }
        }

        void UpdateAlignmentCircle()
        {
            // PixelMils is calibrations.xml readings for pixels per inch.
            double ppi_x = Server.ConnectedMachine.PixelMilsx;
            // If either axis is 0, both axes fall back to the defaults together.
            double ppi_y = Server.ConnectedMachine.PixelMilsy;

            if (ppi_x == 0.0 || ppi_y == 0.0)
            {
                ppi_y = PixMilYDefault;
                ppi_x = PixMilXDefault;
            }

            // Easier to think of Metric as larger scale units even though it is millimeters
            var metric_scale = Server.SystemSettings.Metric ? 39.37007874015748 : 1.0;
            // radius in inches converted to pixels (4x is dependent on PFR machine implementation)
            AlignmentCircleHeight = 2.0 * ((alignmentCircleRadius / (ppi_y * CameraImageRatio)) * ZoomFactor)
                                    * metric_scale;
            // Diameter in pixels is 2 × radius ÷ (scale × 4) × ZoomFactor × metric factor. With
            // the default scale 0.3937, radius 125, zoom slider 1 and mils, that gives 2 × 125 ÷
            // 1.5748 ≈ 158.75. At slider 3, ZoomFactor 4 makes it about 635.
            AlignmentCircleWidth = 2.0 * ((alignmentCircleRadius / (ppi_x * CameraImageRatio)) * ZoomFactor)
                                   * metric_scale;
        }

        /// <summary>
        /// Visible in the same states in which motion controls are offered, but without the idle
        /// check.
        /// </summary>
        public bool MeasuringToolVisible
        {
            get
            {
                return sm.State == States.ManualShowingFiducial ||
                    sm.State == States.AutoShowingFiducial ||
                    sm.State == States.UsingCameraInitial;
            }
        }

        public bool ClearLineVisible
        {
            get { return clearLineVisible; }
            set
            {
                if (Equals(clearLineVisible, value))
                {
                    return;
                }

                clearLineVisible = value;
                RaisePropertyChanged("ClearLineVisible");
            }
        }

        public bool Measuring
        {
            get { return measuring; }
            set
            {
                if (Equals(measuring, value))
                {
                    return;
                }

                measuring = value;
                RaisePropertyChanged("Measuring");
            }
        }

        public Brush MeasurementToolBackground
        {
            get { return measurementToolBackground; }
            set
            {
                if (measurementToolBackground == value) return;
                measurementToolBackground = value;
                RaisePropertyChanged("MeasurementToolBackground");
            }
        }

        public MovementMode CurrentMovementMode
        {
            get
            {
                return currentMovementMode;
            }
            set
            {
                if (Equals(currentMovementMode, value))
                {
                    return;
                }
                currentMovementMode = value;
                RaisePropertyChanged("CurrentMovementMode");
            }
        }
        #endregion

        #region Camera

        /// <summary>
        /// Get the camera running.
        /// </summary>
        /// <returns>Task to await</returns>
        public async Task<bool> CameraStartedAsync()
        {
            // Starts the camera only if it is not running, then reports the server's running flag
            // after the attempt.
            if (!Server.CameraRunning)
                await Server.StartCameraAsync();

            return Server.CameraRunning;
        }

        private void SaveImage(int fiducialNumber, int zoom)
        {
            // Sends the current crop width and height with the zoom. No reply is awaited.
            Server.SendSaveFiducialImageNoReply(fiducialNumber, FiducialWidth, FiducialHeight, zoom);
        }

        /// <summary>
        /// Jog upward.  Movement amount is specified by Resolution.
        /// </summary>
        private void Up()
        {
            // The distance is recomputed on every press, so changes to resolution or zoom take
            // effect on the next jog.
            nMoveDistancePfrs = GetMoveDistancePfrs();
            Server.SendMoveNoReply(VMSIGNALS.SIGNAL_MOVEUP, nMoveDistancePfrs, CameraCorrections.None);
        }

        /// <summary>
        /// Jog downward.  Movement amount is specified by Resolution.
        /// </summary>
        private void Down()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();
            Server.SendMoveNoReply(VMSIGNALS.SIGNAL_MOVEDOWN, nMoveDistancePfrs, CameraCorrections.None);
        }

        /// <summary>
        /// Jog left.  Movement amount is specified by Resolution.
        /// </summary>
        private void Left()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();
            Server.SendMoveNoReply(VMSIGNALS.SIGNAL_MOVELEFT, nMoveDistancePfrs, CameraCorrections.None);
        }

        /// <summary>
        /// Jog right.  Movement amount is specified by Resolution.
        /// </summary>
        private void Right()
        {
            nMoveDistancePfrs = GetMoveDistancePfrs();
            Server.SendMoveNoReply(VMSIGNALS.SIGNAL_MOVERIGHT, nMoveDistancePfrs, CameraCorrections.None);
        }

        /// <summary>
        /// The Server wrappers below add no logic of their own.
        /// </summary>
        private Task ResetScore()
        {
            return Server.ResetScore();
        }

        private void AdjustBrightness(int brightness)
        {
            Server.AdjustBrightness(brightness);
        }

        private Task<int> GetBrightness(int fiducialNum)
        {
            return Server.GetBrightness(fiducialNum);
        }

        public ImageSource CameraImageSource
        {
            get { return cameraImageSource; }
            set
            {
                // Reference comparison. Each received frame is a new object, so every frame raises
                // a notice.
                if (cameraImageSource == value) return;
                cameraImageSource = value;
                RaisePropertyChanged("CameraImageSource");
            }
        }

        /// <summary>
        /// The timer ticks on the dispatcher thread and only requests captures. The frames arrive
        /// through the ReceivedImage handler attached here.
        /// </summary>
        public void StartFetchingCameraImages()
        {
            cameraTimer = new DispatcherTimer();
            cameraTimer.Tick += CameraTick;
            cameraTimer.Interval = cameraImagePollingInterval;
            cameraTimer.Start();
            Server.ReceivedImage += Server_receivedImage;
        }

        public void Stop()
        {
            // The timer exists only if fetching was started.
            if (cameraTimer != null)
                cameraTimer.Stop();
            Server.AdjustBrightness(0);
            Server.ReceivedImage -= Server_receivedImage;
        }

        private async void CameraTick(object sender, EventArgs e)
        {
            // Sends the zero-based server zoom as text. For example, slider 3 sends "2".
            await CameraCaptureAsync(ServerZoomValue.ToString());
        }

        private async Task CameraCaptureAsync(string zoomvalue)
        {
            await Server.GetCameraCaptureAsync(zoomvalue);
        }

        private void Server_receivedImage(Bitmap o, EventArgs e)
        {
            if (o != null)
            {
                try
                {
                    // Frames at least 640 pixels high are displayed. Shorter ones are skipped
                    // without being shown.
                    if (imageSize.Y <= o.Height) {
                        CameraBitmapSource = o;
                    }
                }
                catch (Exception a)
                {
                    // Conversion errors are logged, so one bad frame does not stop the image
                    // stream.
                    Console.WriteLine("Bitmap error {0}", a.Message);
                }
            }
        }

        /// <summary>
        /// Write-only. It converts a GDI+ bitmap into a WPF ImageSource through a temporary HBITMAP
        /// and takes ownership of the bitmap it is given.
        /// </summary>
        private Bitmap CameraBitmapSource
        {
            set
            {
                if (value == null) return;
                var hBitmap = value.GetHbitmap();

                try
                {
                    ImageSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());

                    CameraImageSource = bitmapSource;
                }
                finally
                {
                    // Delete the temporary bitmap object dynamically allocated above
                    DeleteObject(hBitmap);
                    // The bitmap passed in is disposed here, so the sender must not use it
                    // afterwards. The GC.Collect call runs once per displayed frame.
                    value.Dispose();
                    GC.Collect();
                }
            }
        }

        #endregion Camera

        #region Manual Zoom
        public ICommand NextResolutionCommand
        {
            get { return nextResolutionCommand; }
            private set
            {
                if (nextResolutionCommand == value) return;
                nextResolutionCommand = value;
                RaisePropertyChanged("NextResolutionCommand");
            }
        }

        /// <summary>
        /// Resolution of manual move by number. 1, 2, or 3 for low, medium, high.
        /// Measurements are taken from system resolution.
        /// </summary>
        private int Resolution
        {
            // Ranges from 1 to 3 and sets the scale unit in GetMoveDistancePfrs. Changing it
            // refreshes the step icons and the step text.
            get { return resolution; }
            set
            {
                if (Equals(resolution, value))
                {
                    return;
                }
                resolution = value;
                RaisePropertyChanged("Resolution1IconOpacity");
                RaisePropertyChanged("Resolution2IconOpacity");
                RaisePropertyChanged("Resolution3IconOpacity");
                RaisePropertyChanged("StepSizeText");
                RaisePropertyChanged("Resolution");
            }
        }

        /// <summary>
        /// The step icons fill up in order. At Resolution 2, icons 1 and 2 show at opacity 100 and
        /// icon 3 at 0.
        /// </summary>
        public double Resolution1IconOpacity
        {
            get
            {
                return Resolution >= 1 ? 100 : 0;
            }
        }

        public double Resolution2IconOpacity
        {
            get
            {
                return Resolution >= 2 ? 100 : 0;
            }
        }

        public double Resolution3IconOpacity
        {
            get
            {
                return Resolution >= 3 ? 100 : 0;
            }
        }

        private void NextResolution()
        {
            // Cycles 1 → 2 → 3 → 1.
            var x = Resolution + 1;
            if (x > 3)
            {
                x = 1;
            }
            Resolution = x;
        }

        public string StepSizeText
        {
            get
            {
                // Any value outside 1 to 3 gives empty text.
                switch (Resolution)
                {
                    case 1:
                        return Server.transtext["Step size: small"];
                    case 2:
                        return Server.transtext["Step size: medium"];
                    case 3:
                        return Server.transtext["Step size: large"];
                    default:
                        return "";
                }
            }
        }
        #endregion Manual Zoom

        #region Apply Auto Zoom or Neither
        /// <summary>
        /// Zoom level before the CameraDialog opens. -1 when
        /// no preset zoom exists, and ZoomSliderValue is used.
        /// </summary>
        public int AutoZoomSelectedIndex
        {
            get { return autoZoomSelectedIndex; }
            set
            {
                if (Equals(autoZoomSelectedIndex, value))
                {
                    return;
                }
                autoZoomSelectedIndex = value;

                RaisePropertyChanged("AutoZoomSelectedIndex");

            }
        }
        #endregion Apply Auto Zoom or Neither

        #region Adjust Zoom

        public ICommand ZoomInCommand
        {
            get { return zoomInCommand; }
            set
            {
                if (zoomInCommand == value) return;
                zoomInCommand = value;
                RaisePropertyChanged("ZoomInCommand");
            }
        }

        private void ZoomIn()
        {
            // Clamped to the slider maximum of 5. ZoomOut clamps to the minimum of 1.
            ZoomSliderValue = Math.Min(this.ZoomSliderValue + 1, this.MaxZoomSliderValue);
        }

        private void ZoomOut()
        {
            ZoomSliderValue = Math.Max(this.ZoomSliderValue - 1, MinZoomSliderValue);
        }

        public ICommand ZoomOutCommand
        {
            get { return zoomOutCommand; }
            set
            {
                if (zoomOutCommand == value) return;
                zoomOutCommand = value;
                RaisePropertyChanged("ZoomOutCommand");
            }
        }

        /// <summary>
        /// Get or set the zoom value. ZoomValue is between 1 and 5.
        /// Server zoom value properties will be modified accordingly.
        /// </summary>
        public int ZoomSliderValue
        {
            get { return zoomSliderValue; }
            // The setter does not clamp. Only ZoomIn and ZoomOut enforce the 1 to 5 range.
            set
            {
                if (Equals(zoomSliderValue, value))
                {
                    return;
                }
                zoomSliderValue = value;
                RaisePropertyChanged("ServerZoomValue");
                RaisePropertyChanged("ZoomFactor");
                RaisePropertyChanged("ZoomSliderValue");
                // Zoom changes rescale the view, so the measuring line is asked to redraw and the
                // alignment circle is resized.
                Messenger.Default.Send<RedrawMeasuringLineMessage>(new RedrawMeasuringLineMessage());
                UpdateAlignmentCircle();
            }
        }

        /// <summary>
        /// Minimum value of the zoom slider and textbox.
        /// </summary>
        public int MinZoomSliderValue
        {
            get { return 1; }
        }
        /// <summary>
        /// Maximum value of the zoom slider and textbox.
        /// </summary>
        public int MaxZoomSliderValue
        {
            get { return 5; }
        }

        /// <summary>
        /// The actual value used by the server to zoom in/out.
        /// </summary>
        public int ServerZoomValue
        {
            // Slider values 1 to 5 become server zoom values 0 to 4.
            get { return ZoomSliderValue - 1; }
        }

        /// <summary>
        /// Get the zoom factor.
        /// </summary>
        public int ZoomFactor
        {
            // Doubles at each step: slider 1 to 5 gives factors 1, 2, 4, 8 and 16.
            get { return 1 << ServerZoomValue; }
        }

        public int BrightnessSliderValue
        {
            get { return theBrightness; }
            // The brightness is sent to the server on every change. The slider range is 0 to 100.
            set
            {
                if (Equals(theBrightness, value))
                {
                    return;
                }
                theBrightness = value;
                RaisePropertyChanged("BrightnessSliderValue");
                AdjustBrightness(theBrightness);
            }
        }

        public int MinBrightnessSliderValue
        {
            get { return 0; }
        }

        public int MaxBrightnessSliderValue
        {
            get { return 100; }
        }
        #endregion

        /// <summary>
        /// The jog distance is scale unit × (1920 ÷ zoom slider × PixelMilsx) × 16, truncated to an
        /// integer. For example, with PixelMilsx 0.5 and slider 1, the base is 960. Resolution 3
        /// gives 1536, and Resolution 1 gives 15.36, truncated to 15.
        /// </summary>
        private int GetMoveDistancePfrs()
        {
            var scaleUnit = 0.0;
            // Unlike UpdateAlignmentCircle, there is no default here, so a zero scale gives a zero
            // distance.
            var mills_per_pixel = Server.ConnectedMachine.PixelMilsx;
            // Divides by the raw slider value, not by ZoomFactor, so slider 5 gives one fifth of
            // the slider-1 distance.
            var total_pixels = 1920.0 / ZoomSliderValue * mills_per_pixel;
            switch (Resolution)
            {
                case 1:
                    scaleUnit = 0.001;
                    break;
                case 2:
                    scaleUnit = 0.010;
                    break;
                case 3:
                    scaleUnit = 0.100;
                    break;
            }
            // A resolution outside 1 to 3 leaves the scale unit at 0, which gives a distance of 0.
            return (int)(scaleUnit * total_pixels * 16);
        }

        #region Properties
        private int DuplicationRow
        {
            get { return duplicationRow; }
            set
            {
                if (Equals(duplicationRow, value))
                {
                    return;
                }
                duplicationRow = value;
                RaisePropertyChanged("DuplicationRow");
            }
        }

        private int DuplicationCol
        {
            get { return duplicationCol; }
            set
            {
                if (Equals(duplicationCol, value))
                {
                    return;
                }
                duplicationCol = value;
                RaisePropertyChanged("DuplicationCol");
            }
        }
        #endregion
    }
}
