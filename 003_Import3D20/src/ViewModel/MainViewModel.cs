namespace Import3D.ViewModel
{
    #region usings

    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    using CommonCS;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using HelixToolkit.Wpf;

    #endregion

    /// <summary>
    /// The window's view model: opens the model named on the command line, follows the slicing plane the user moves,
    /// and ends the program with the slice accepted (exit 0, the print job written) or cancelled (exit -2).
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        const float DeviceUnitsPerInch = 16000f;
        const float MillimetersPerInch = 25.4f;
        const string Units = "mm";

        readonly ICommandLine _commandLine;
        readonly IViewportService _viewportService;
        bool _sliceIntersectsObject;
        double _sliceOffset;
        string _title;

        public MainViewModel(ICommandLine commandLine, IViewportService viewportService)
        {
            _commandLine = commandLine;
            _viewportService = viewportService;
            Translate.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "import3d_text.ods"), "Import3D", "English");
            FileOpenCommand = new RelayCommand(FileOpen);
            AcceptSliceCommand = new RelayCommand(AcceptSlice);
            CancelSliceCommand = new RelayCommand(CancelSlice);
        }

        public PELVEBEXText Translate { get; } = new PELVEBEXText();

        public ICommand FileOpenCommand { get; }

        public ICommand AcceptSliceCommand { get; }

        public ICommand CancelSliceCommand { get; }

        /// <summary>Model files count in millimetres; the print job in 1/16000 inch.</summary>
        public float DeviceUnitsPerArtworkUnit
        {
            get { return DeviceUnitsPerInch / MillimetersPerInch; }
        }

        /// <summary>The axis the slicing plane last moved along: X, Y or Z.</summary>
        public string SliceAxis { get; set; } = "Z";

        public bool SliceIntersectsObject
        {
            get { return _sliceIntersectsObject; }
            set
            {
                _sliceIntersectsObject = value;
                ShowTitle();
            }
        }

        /// <summary>The window's title: the model, where it is sliced, and what the user can do.</summary>
        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public void ShowSliceOffset(double offset)
        {
            _sliceOffset = offset;
            ShowTitle();
        }

        void ShowTitle()
        {
            Title = $"{Path.GetFileName(_commandLine.InputFullFilename)}  {SliceAxis} {_sliceOffset:N2} {Units}  " +
                    Translate[SliceIntersectsObject ? "accept-or-cancel" : "no-intersect"];
        }

        void FileOpen()
        {
            try
            {
                _viewportService.Model = new ModelImporter().Load(_commandLine.InputFullFilename);
            }
            catch (Exception e)
            {
                Messenger.Default.Send(new NotificationMessage(e.Message));
                Application.Current.Shutdown(-1);
                return;
            }
            _viewportService.ChangeColor();
            _viewportService.ResetTransforms();
            _viewportService.ZoomExtents();

            // Start with the horizontal slice through the middle of the model.
            var box = _viewportService.BoundingBox;
            _viewportService.SetZOffset(box.Z + box.SizeZ / 2);
            ShowSliceOffset(box.Z + box.SizeZ / 2);
        }

        void AcceptSlice()
        {
            bool written = _viewportService.AcceptSlice(Path.GetFileNameWithoutExtension(_commandLine.InputFullFilename), SliceAxis, _sliceOffset, Units);
            Application.Current.Shutdown(written ? 0 : -1);
        }

        void CancelSlice()
        {
            _viewportService.CancelSlice();
            Application.Current.Shutdown(-2);
        }
    }
}
