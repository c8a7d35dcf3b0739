/*
 * Backs the WPF preview of one page's design on the engraving field. Positions and sizes are kept
 * in inches and turned into pixels through PixelsPerInch, which depends on the viewport size, the
 * field size and Zoom. Setters must raise change notifications, by name, for every property
 * derived from them. Relocation edits pass through an UndoRedo before they reach the Page.
 * Duplication is held twice: the fill panel's copy is edited, checked and copied into the
 * preview's copy by UpdateDuplicationIfChanged, which a timer calls. The displayed preview image
 * is chosen from cached files by RecomputePreviewURIIfNeeded, which needs ReadPreviewInfo to
 * succeed first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonCS;
using GalaSoft.MvvmLight;

namespace Control.ViewModel
{
    /// <summary>
    /// Every derived property here is a getter with no backing field, so a binding only refreshes
    /// when some setter raises that property's name through RaisePropertyChanged. A new computed
    /// property must be added to the lists of each input it reads, or it will show stale values.
    /// </summary>
    public class PreviewVM : ViewModelBaseApp
    {
        #region Zooming and panning

        /// <summary>
        /// Multiplies the fit-to-viewport scale. At 1 the field's limiting dimension exactly fills
        /// the viewport (see PixelsPerInch), and GrayAreaWidth equals ViewportWidth, so there is
        /// nothing to pan.
        /// </summary>
        private double zoom;

        public double Zoom
        {
            get
            {
                return zoom;
            }
            // Private: zoom changes only through BestFitZoom, TryZoomTo, the Page setter and the
            // constructor. The list holds every name derived from PixelsPerInch or the gray area,
            // and ends with Zoom itself.
            private set
            {
                if (Equals(zoom, value))
                    return;
                zoom = value;
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("GrayAreaWidth");
                RaisePropertyChanged("GrayAreaHeight");
                RaisePropertyChanged("Zoom");
            }
        }

        private double[] fileImageSizes;
        /// <summary>
        /// Set by RecomputePreviewURIIfNeeded: true once the file list is read, back to false when
        /// no preview file or no info file is found.
        /// </summary>
        public bool previewfound = false;
        public double[] FileImageSizes
        {
            get
            {
                return fileImageSizes;
            }
            private set
            {
                if (Equals(fileImageSizes, value))
                    return;
                fileImageSizes = value;
                RaisePropertyChanged("FileImageSizes");
            }
        }

        /// <summary>
        /// Picks a zoom from the duplicated block's size against the field, then scrolls so the
        /// block's top-left corner sits a twentieth of the viewport in from the top-left of the
        /// view.
        /// </summary>
        public void BestFitZoom()
        {
            // Figure out the zoom factor that will make this page's design duplicated image
            // fill the field without overlapping its extremities.

            // Estimate how many pixels per inch we need, based on the smaller of the X and Y
            // ratios of field size to file size.
            // This is not very accurate since there are other factors affecting the image size,
            // the most significant of which is the moving relocation point.
            double zoomX = FieldWidthInches / DuplicatedSizeInchesX * 0.9;
            // Example: a 40 x 24 inch field and a 10 x 8 inch duplicated block give zoomX = 40 /
            // 10 * 0.9 = 3.6 and zoomY = 24 / 8 * 0.9 = 2.7, so the smaller, 2.7, is used and both
            // axes fit.
            double zoomY = FieldHeightInches / DuplicatedSizeInchesY * 0.9;
            double zoomGuess = Math.Min(zoomX, zoomY);
            // The guess goes to cu.Limit with the bounds 1 and MAX_ZOOM. Zoom is set before
            // scrolling because PixelsPerInch below, and the scroll setter's bounds, both read the
            // new Zoom.
            Zoom = cu.Limit(zoomGuess, 1, MAX_ZOOM);

            // If the image is too large for the current zoom factor, it will be at the bottom of the field,
            // which is exactly where we want to see it after BestFit.
            ScrollPositionPixelsX = (Relocation.X + CorelOffsetInchesX) * PixelsPerInch - ViewportWidth / 20;
            // (Relocation + CorelOffset) is the block's left or top edge in inches. Multiplying by
            // PixelsPerInch gives gray-area pixels, and subtracting ViewportWidth / 20 leaves a
            // small margin before the edge.
            ScrollPositionPixelsY = (Relocation.Y + CorelOffsetInchesY) * PixelsPerInch - ViewportHeight / 20;
        }

        /// <summary>
        /// Upper zoom bound that both TryZoomTo and BestFitZoom pass to cu.Limit; 1 is the lower
        /// bound in both.
        /// </summary>
        private const double MAX_ZOOM = 16;

        /// <summary>
        /// Only the sign of delta counts: any positive value asks for 1.1 times the current zoom
        /// and any other value for 0.9 times, however far the wheel turned. OnKeydown also calls
        /// this with +1 and -1.
        /// </summary>
        internal void OnWheelDelta(int delta, Point immovablePoint)
        {
            TryZoomBy(delta > 0 ? 1.1 : 0.9, immovablePoint);
        }

        /// <summary>
        /// The gesture reports cumulative zoom, so the ratio to the previous value gives the step.
        /// The current pointer position is used as the point that stays still. Returns false when
        /// the rounded zoom didn't change.
        /// </summary>
        internal bool OnTouchZoomDelta(double zoom, double prevZoom)
        {
            return TryZoomBy(zoom / prevZoom, CurrentPosition);
        }

        /// <summary>
        /// Sets Zoom to desiredZoom after passing it through cu.Limit, and shifts the scroll so
        /// immovablePoint, given in gray-area pixels, shows the same spot before and after. Returns
        /// false without changing anything when the zoom would change by less than 0.01%.
        /// </summary>
        private bool TryZoomTo(double desiredZoom, Point immovablePoint)
        {
            desiredZoom = cu.Limit(desiredZoom, 1, MAX_ZOOM);
            // The difference is relative to the target zoom, so at zoom 10 a request for 10.0005
            // is ignored as no change.
            if (Math.Abs(Zoom - desiredZoom) / desiredZoom < 1e-4)
                return false;
            double prevZoom = Zoom;
            // prevZoom must be read before the assignment, and Zoom must change before scrolling,
            // because the scroll setters bound the value by GrayAreaWidth - ViewportWidth, which
            // grows with the new zoom.
            Zoom = desiredZoom;
            double change = Zoom / prevZoom;
            // The position of the specified immovable point in full res pixels is changed by this factor.
            // To keep it immovable, we have to move the image by the opposite amount.
            ScrollPositionPixelsX += immovablePoint.X * (change - 1);
            // Example: zooming from 1 to 2 with the fixed point at x = 100 gives change 2, so the
            // scroll grows by 100 * (2 - 1) = 100 pixels, and the point that was under 100 is
            // still under 100.
            ScrollPositionPixelsY += immovablePoint.Y * (change - 1);
            return true;
        }

        /// <summary>
        /// Multiplies the current zoom and rounds it to one decimal place before TryZoomTo, so zoom
        /// values stay on tenths.
        /// </summary>
        private bool TryZoomBy(double zoomFactor, Point immovablePoint)
        {
            // Example: Zoom 1.1 times 1.1 is 1.21, which rounds to 1.2. Zoom 1.2 times 0.9 is
            // 1.08, which rounds to 1.1. Repeated wheel steps therefore don't pile up long
            // fractions.
            double desiredZoom = Math.Round(Zoom * zoomFactor * 10) / 10;
            return TryZoomTo(desiredZoom, immovablePoint);
        }

        #endregion Zooming and panning

        /// <summary>
        /// Switching pages resets undo history, field size, relocation, page counters, duplication
        /// (unless a user edit is still waiting to be sent), image and zoom. It then asks the page
        /// to download its previews and raises every property.
        /// </summary>
        public Page Page
        {
            get { return page; }
            set
            {
                if (page == value) return;
                page = value;
                // A fresh history for each page, so undo can never put back a relocation that
                // belonged to the previous page. The delegate passed here writes to whichever page
                // is current when it runs.
                RelocationUndoRedo = new UndoRedo<Point>(SetRelocationWithoutUndo, 32);

                RaisePropertyChanged("PageIndex");
                RaisePropertyChanged("PageIndexText");
                RaisePropertyChanged("PageBackEnabled");
                RaisePropertyChanged("PageNextEnabled");
                RaisePropertyChanged("Page");
                cu.Trace("Selected page " + page.PageId.ToUrlString());

                // A job size of zero falls back to a 40 x 24 inch field. The constructor uses 24 x
                // 16 before any page has been set.
                JobFieldWidthInches = page.Job.W == 0 ? 40 : page.Job.W;
                JobFieldHeightInches = page.Job.H == 0 ? 24 : page.Job.H;
                // Page relocation is stored in thousandths of an inch, so x = 1500 becomes 1.5
                // inches. SetRelocationWithoutUndo multiplies by 1000 to go back.
                RelocationInchesX = page.Relocation.x * 0.001;
                RelocationInchesY = page.Relocation.y * 0.001;
                PageCount = Page.Job.Pages.Count;
                PageIndex = Page.Job.SelectedPageIndexPlus1;
                // While a local duplication edit is still pending, the page's stored duplication
                // would overwrite it, so the copy from the page is skipped.
                if (!ShouldSendDuplicationToServer)
                    SetDuplicationFromPage(Page.Duplication);
                Uri = Page.DummyImage;
                // Each new page starts at fit-to-viewport zoom. Uri is first set to the
                // placeholder image until RecomputePreviewURIIfNeeded finds a cached file.
                Zoom = 1;
                ShouldRecomputePreviewUri = true;
                // The false argument is passed through unchanged; the flag set just above makes
                // the next RecomputePreviewURIIfNeeded call search the cache again.
                page.DownloadPreviews(Server, false);
                NotifyAll();
            }
        }
        /// <summary>
        /// Raised by page changes, machine changes and any change in ImageSizePixelsX or
        /// ImageSizePixelsY. RecomputePreviewURIIfNeeded clears it and does nothing while it is
        /// false.
        /// </summary>
        public bool ShouldRecomputePreviewUri = true;
        /// <summary>
        /// Starts as Page.DummyPage so that Page, Page.Job and the other page members can be read
        /// before any real page is selected.
        /// </summary>
        private Page page = Page.DummyPage;

        /// <summary>
        /// The order matters: RelocationUndoRedo must exist before anything sets Relocation, and
        /// both duplication objects must be non-null before any getter that reads Cols, Rows or
        /// gaps runs.
        /// </summary>
        public PreviewVM()
        {
            Uri = Page.DummyImage;
            Zoom = 1;
            ShouldRecomputePreviewUri = true;
            JobFieldWidthInches = 24;
            JobFieldHeightInches = 16;
            CurrentPosition = new Point();
            SelectionRect = new Rect();
            SelectedRelocationHandle = 0;
            RelocationUndoRedo = new UndoRedo<Point>(SetRelocationWithoutUndo, 32);
            ShadowImageVisibility = Visibility.Hidden;
            PreviewDuplication = new ImageDuplication(); // Just make sure it is non-null
            // When the preview copy's column or row count changes, refreshes the properties that
            // depend on it for that axis only. Changes to other properties of the preview copy
            // raise nothing here.
            PreviewDuplication.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                if (args.PropertyName == "Cols")
                {
                    RaisePropertyChanged("MaxGapXInches");
                    RaisePropertyChanged("MaxDuplicateWidth");
                    RaisePropertyChanged("MaxDuplicateWidthInches");
                    RaisePropertyChanged("DuplicatedSizeInchesX");
                    RaisePropertyChanged("DuplicatedSizePixelsX");
                    RaisePropertyChanged("DuplicationGapPixelsX");
                }
                else if (args.PropertyName == "Rows")
                {
                    RaisePropertyChanged("MaxGapYInches");
                    RaisePropertyChanged("MaxDuplicateHeight");
                    RaisePropertyChanged("MaxDuplicateHeightInches");
                    RaisePropertyChanged("DuplicatedSizeInchesY");
                    RaisePropertyChanged("DuplicatedSizePixelsY");
                    RaisePropertyChanged("DuplicationGapPixelsY");
                }
            };
            FillPanelDuplication = new ImageDuplication();
            // Any property change on the fill-panel copy bumps the job's version. The page's own
            // duplication is not touched here; UpdateDuplicationIfChanged handles that later.
            FillPanelDuplication.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                // This property is changed by the web panel intentionally. There's no point altering the
                // Page duplication, but we want the extra panels (which are the whole point of the 
                // duplication edits) to be served while the side panel is open.
                this.Page.Job.BumpVersion();
            };
        }

        #region Relocation and page dimensions

        private Uri uri;

        /// <summary>
        /// Either a file URI to the chosen cached preview PNG or Page.DummyImage. Private set: only
        /// the constructor, the Page setter and RecomputePreviewURIIfNeeded change it.
        /// </summary>
        public Uri Uri
        {
            get
            {
                return uri;
            }
            private set
            {
                if (uri == value) return;
                uri = value;
                RaisePropertyChanged("Uri");
            }
        }

        private double relocationInchesX;

        /// <summary>
        /// Horizontal offset of the page's design in inches, not counting CorelOffsetInchesX. It is
        /// filled from the page when Page is set. The Relocation setter does not write this field;
        /// it only hands the new point to RelocationUndoRedo.
        /// </summary>
        public double RelocationInchesX
        {
            get
            {
                return relocationInchesX;
            }
            set
            {
                if (Equals(relocationInchesX, value)) return;
                relocationInchesX = value;
                RaisePropertyChanged("RelativeRelocationInchesX");
                RaisePropertyChanged("RelativeRelocationX");
                RaisePropertyChanged("Relocation");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("MaxGapXInches");
                RaisePropertyChanged("MaxDuplicateWidthInches");
                RaisePropertyChanged("MaxDuplicateWidth");
                RaisePropertyChanged("RelocationInchesX");
            }
        }

        private double relocationInchesY;

        public double RelocationInchesY
        {
            get
            {
                return relocationInchesY;
            }
            set
            {
                if (Equals(relocationInchesY, value)) return;
                relocationInchesY = value;
                RaisePropertyChanged("RelativeRelocationInchesY");
                RaisePropertyChanged("RelativeRelocationY");
                RaisePropertyChanged("Relocation");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("MaxGapYInches");
                RaisePropertyChanged("MaxDuplicateHeightInches");
                RaisePropertyChanged("MaxDuplicateHeight");
                RaisePropertyChanged("RelocationInchesY");
            }
        }

        private double corelOffsetInchesX;

        /// <summary>
        /// Read from key "X" of the preview info file. It is added to the relocation everywhere the
        /// image's on-field left edge is needed: ImageMargin, Relocation bounds, MaxGap and
        /// IsDuplicationValid.
        /// </summary>
        public double CorelOffsetInchesX
        {
            get
            {
                return corelOffsetInchesX;
            }
            set
            {
                if (Equals(corelOffsetInchesX, value)) return;
                corelOffsetInchesX = value;
                RaisePropertyChanged("RelativeRelocationInchesX");
                RaisePropertyChanged("RelativeRelocationX");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("MaxGapXInches");
                RaisePropertyChanged("MaxDuplicateWidthInches");
                RaisePropertyChanged("MaxDuplicateWidth");
                RaisePropertyChanged("CorelOffsetInchesX");
            }
        }

        private double corelOffsetInchesY;

        public double CorelOffsetInchesY
        {
            get
            {
                return corelOffsetInchesY;
            }
            set
            {
                if (Equals(corelOffsetInchesY, value)) return;
                corelOffsetInchesY = value;
                RaisePropertyChanged("RelativeRelocationInchesY");
                RaisePropertyChanged("RelativeRelocationY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("MaxGapYInches");
                RaisePropertyChanged("MaxDuplicateHeightInches");
                RaisePropertyChanged("MaxDuplicateHeight");
                RaisePropertyChanged("CorelOffsetInchesY");
            }
        }

        /// <summary>
        /// The position shown to the user for the selected handle of the duplicated block. Handle %
        /// 3 picks the column (0 left, 1 middle, 2 right) and handle / 3 the row. Example:
        /// relocation 1, offset 0.5, block width 4, handle 5 (column 2) gives 1 + 0.5 + 2 * 2 =
        /// 5.5.
        /// </summary>
        public double RelativeRelocationInchesX
        {
            get
            {
                return RelocationInchesX + CorelOffsetInchesX + SelectedRelocationHandle % 3 * (DuplicatedSizeInchesX / 2);
            }
            set
            {
                if (Equals(RelativeRelocationInchesX, value)) return;
                // Undoes the getter's sums to get a raw relocation, so typing 5.5 with the values
                // above sets X back to 1. The Y part keeps its current value. The result then goes
                // through the Relocation setter's bounds.
                Relocation = new Point(value - (SelectedRelocationHandle % 3 * (DuplicatedSizeInchesX / 2)) - CorelOffsetInchesX, RelocationInchesY);
                RaisePropertyChanged("RelativeRelocationX");
                RaisePropertyChanged("RelativeRelocationInchesX");
            }
        }
        /// <summary>
        /// Handle / 3 is integer division, so handles 0 to 2 add nothing, 3 to 5 add half the block
        /// height and 6 to 8 add the full height.
        /// </summary>
        public double RelativeRelocationInchesY
        {
            get
            {
                return RelocationInchesY + CorelOffsetInchesY + SelectedRelocationHandle / 3 * (DuplicatedSizeInchesY / 2);
            }
            set
            {
                if (Equals(RelativeRelocationInchesY, value)) return;
                // Same inversion as the X setter, for the vertical axis; the X part keeps its
                // current value.
                Relocation = new Point(RelocationInchesX, value - SelectedRelocationHandle / 3 * (DuplicatedSizeInchesY / 2) - CorelOffsetInchesY);
                RaisePropertyChanged("RelativeRelocationY");
                RaisePropertyChanged("RelativeRelocationInchesY");
            }
        }

        /// <summary>
        /// Converts the inch value to the user's chosen units through Server.SystemSettings. Every
        /// property marked with this attribute converts units through Server.SystemSettings or, in
        /// one case, reads IsMetric.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public double RelativeRelocationX
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(RelativeRelocationInchesX);
            }
            set
            {
                if (Equals(RelativeRelocationX, value)) return;
                RelativeRelocationInchesX = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("RelativeRelocationX");
            }
        }
        [ShouldRefreshOnUnitsChange]
        public double RelativeRelocationY
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(RelativeRelocationInchesY);
            }
            set
            {
                if (Equals(RelativeRelocationY, value)) return;
                RelativeRelocationInchesY = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("RelativeRelocationY");
            }
        }

        /// <summary>
        /// Getter builds the point from the two inch fields. Setter changes nothing directly: it
        /// bounds the new point and passes old and new values to RelocationUndoRedo.Set.
        /// </summary>
        internal Point Relocation
        {
            get
            {
                return new Point(RelocationInchesX, RelocationInchesY);
            }
            set
            {
                if (Relocation != value)
                {
                    // The bounds keep the block's left edge (relocation + offset) between 0 and
                    // FieldWidth - DuplicatedWidth. Example: field 40, block 10, offset 0.5 gives
                    // X bounds -0.5 and 29.5.
                    value.X = cu.Limit(value.X, (0.0 - CorelOffsetInchesX), (FieldWidthInches - DuplicatedSizeInchesX - CorelOffsetInchesX));
                    value.Y = cu.Limit(value.Y, (0.0 - CorelOffsetInchesY), (FieldHeightInches - DuplicatedSizeInchesY - CorelOffsetInchesY));
                    // This is the only point where a user move enters the undo history;
                    // RelocationUndoRedo was created with SetRelocationWithoutUndo.
                    RelocationUndoRedo.Set(Relocation, value);
                }
                // Raised even when the value is unchanged, so a binding that sent an out-of-bounds
                // value reads the current point back.
                RaisePropertyChanged("Relocation");
            }
        }

        /// <summary>
        /// Writes to the page in thousandths of an inch, rounded to the nearest whole unit; 1.2346
        /// inches becomes 1235.
        /// </summary>
        void SetRelocationWithoutUndo(Point val)
        {
            Page.SetRelocationByUser( new RELOCPOINT() { x = (int)Math.Round(val.X * 1000), 
                                            y = (int)Math.Round(val.Y * 1000) } );
        }

        private UndoRedo<Point> relocationUndoRedo;

        /// <summary>
        /// Replaced with a new instance on every page change, so views bound to it must follow this
        /// property rather than keep the old object.
        /// </summary>
        public UndoRedo<Point> RelocationUndoRedo
        {
            get
            {
                return relocationUndoRedo;
            }
            private set
            {
                if (relocationUndoRedo == value) return;
                relocationUndoRedo = value;
                RaisePropertyChanged("RelocationUndoRedo");
            }
        }

        /// <summary>
        /// Mouse drags come in view pixels, so they are divided by PixelsPerInch. Example: a 40
        /// pixel drag at 20 pixels per inch moves the design 2 inches.
        /// </summary>
        public void RelocateByMouseOffset( Vector offset)
        {
            Relocation = new Point(Relocation.X + (offset.X / PixelsPerInch), Relocation.Y + (offset.Y / PixelsPerInch));
        }
        #endregion Relocation and page dimensions

        // Set by the Server message receiver
        private double machineFieldWidthInches = 0;

        /// <summary>
        /// Uses the machine's field only when the server and the machine are connected and the
        /// model is valid; otherwise both machine sizes become 0, which makes FieldWidthInches and
        /// FieldHeightInches fall back to the job's sizes. machine must be non-null, since
        /// UpdateCaretPosition reads it in every case.
        /// </summary>
        internal void OnConnectedMachineChanged(bool isServerConnected, Machine machine)
        {
            if (isServerConnected && machine.IsConnected && machine.IsValidModel)
            {
                MachineFieldWidthInches = machine.FieldWidthInches;
                // With a rotary attached the machine height is set to 0, so the vertical field
                // size comes from the job instead.
                MachineFieldHeightInches = machine.RotaryAttached ? 0 : machine.FieldHeightInches;
            }
            else
                MachineFieldWidthInches = MachineFieldHeightInches = 0;
            ShouldRecomputePreviewUri = true;

            // The caret and both duplication objects are refreshed after the field size changes,
            // because their displayed values depend on it.
            UpdateCaretPosition(machine.MachinePos, machine.RotaryAttached);
            this.PreviewDuplication.NotifyAll();
            this.FillPanelDuplication.NotifyAll();
        }


        /// <summary>
        /// 0 means no machine field is known. Its change list covers the field-based pixel values
        /// and the horizontal maximum gap values, which depend on the field width.
        /// </summary>
        public double MachineFieldWidthInches
        {
            get
            {
                return machineFieldWidthInches;
            }
            set
            {
                if (Equals(machineFieldWidthInches, value)) return;
                machineFieldWidthInches = value;
                RaisePropertyChanged("FieldWidthInches");
                RaisePropertyChanged("FieldWidth");
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("MaxGapXInches");
                RaisePropertyChanged("MaxDuplicateWidthInches");
                RaisePropertyChanged("MaxDuplicateWidth");
                RaisePropertyChanged("MachineFieldWidthInches");
            }
        }

        private double machineFieldHeightInches = 0;
        public double MachineFieldHeightInches
        {
            get
            {
                return machineFieldHeightInches;
            }
            set
            {
                if (Equals(machineFieldHeightInches, value)) return;
                machineFieldHeightInches = value;
                RaisePropertyChanged("FieldHeightInches");
                RaisePropertyChanged("FieldHeight");
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("MaxGapYInches");
                RaisePropertyChanged("MaxDuplicateHeightInches");
                RaisePropertyChanged("MaxDuplicateHeight");
                RaisePropertyChanged("MachineFieldHeightInches");
            }
        }


        // Set by user in this control
        private double jobFieldWidthInches;

        /// <summary>
        /// Used only while MachineFieldWidthInches is 0. It is set from the job when Page is set,
        /// or by the user through a binding.
        /// </summary>
        public double JobFieldWidthInches
        {
            get
            {
                return jobFieldWidthInches;
            }
            set
            {
                if (Equals(jobFieldWidthInches, value)) return;
                jobFieldWidthInches = value;
                RaisePropertyChanged("FieldWidthInches");
                RaisePropertyChanged("FieldWidth");
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("MaxGapXInches");
                RaisePropertyChanged("MaxDuplicateWidthInches");
                RaisePropertyChanged("MaxDuplicateWidth");
                RaisePropertyChanged("JobFieldWidthInches");
            }
        }

        private double jobFieldHeightInches;

        public double JobFieldHeightInches
        {
            get
            {
                return jobFieldHeightInches;
            }
            set
            {
                if (Equals(jobFieldHeightInches, value)) return;
                jobFieldHeightInches = value;
                RaisePropertyChanged("FieldHeightInches");
                RaisePropertyChanged("FieldHeight");
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("MaxGapYInches");
                RaisePropertyChanged("MaxDuplicateHeightInches");
                RaisePropertyChanged("MaxDuplicateHeight");
                RaisePropertyChanged("JobFieldHeightInches");
            }
        }

        /// <summary>
        /// A connected machine's field wins. The job's size is used only when the machine value is
        /// exactly 0.
        /// </summary>
        public double FieldWidthInches
        {
            get
            {
                if (MachineFieldWidthInches == 0)
                    return JobFieldWidthInches;
                return MachineFieldWidthInches;
            }
        }

        /// <summary>
        /// Same rule as FieldWidthInches; with a rotary attached the machine height is 0, so the
        /// job height is used.
        /// </summary>
        public double FieldHeightInches
        {
            get
            {
                if (MachineFieldHeightInches == 0)
                    return JobFieldHeightInches;
                return MachineFieldHeightInches;
            }
        }

        /// <summary>
        /// Field width in the user's units, for display only; it has no setter.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public double FieldWidth
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(FieldWidthInches);
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double FieldHeight
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(FieldHeightInches);
            }
        }

        #region preview viewing properties

        private double scrollPositionPixelsX;
        /// <summary>
        /// Horizontal pan in gray-area pixels, from 0 to GrayAreaWidth - ViewportWidth. At Zoom 1
        /// that span is 0, so there is no panning.
        /// </summary>
        public double ScrollPositionPixelsX
        {
            // NOT bound to any actual scroll control. Instead used to compute all the e.g. RangeHorzInches.
            get
            {
                return scrollPositionPixelsX;
            }
            set
            {
                if (Equals(scrollPositionPixelsX, value)) return;
                // Don't let them put the right edge too far right, or left edge too far left.
                value = cu.Limit(value, 0, GrayAreaWidth - ViewportWidth);
                // Checked a second time because the value passed through cu.Limit may equal the
                // stored value even though the requested value did not.
                if (value == scrollPositionPixelsX)
                    return;
                scrollPositionPixelsX = value;
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("CursorPositionX");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ScrollPositionPixelsX");
            }
        }

        private double scrollPositionPixelsY;
        public double ScrollPositionPixelsY
        {
            get
            {
                return scrollPositionPixelsY;
            }
            set
            {
                if (Equals(scrollPositionPixelsY, value)) return;
                value = cu.Limit(value, 0, GrayAreaHeight - ViewportHeight);
                if (value == scrollPositionPixelsY)
                    return;
                scrollPositionPixelsY = value;
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("CursorPositionY");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ScrollPositionPixelsY");
            }
        }

        /// <summary>
        /// Private, yet still raised by name in many setters; any binding to it would not resolve.
        /// </summary>
        private double ViewLeftInches
        {
            get
            {
                return ScrollPositionPixelsX / PixelsPerInch;
            }
        }

        private double ViewTopInches
        {
            get
            {
                return ScrollPositionPixelsY / PixelsPerInch;
            }
        }

        private double viewportWidth;

        /// <summary>
        /// A width of 0 makes PixelsPerInch fall back to 96. Every pixel value and the gray area
        /// depend on it, hence the long list.
        /// </summary>
        public double ViewportWidth
        {
            get
            {
                return viewportWidth;
            }
            set
            {
                if (Equals(viewportWidth, value)) return;
                viewportWidth = value;
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("GrayAreaWidth");
                RaisePropertyChanged("ViewportWidth");
            }
        }

        private double viewportHeight;
        public double ViewportHeight
        {
            get
            {
                return viewportHeight;
            }
            set
            {
                if (Equals(viewportHeight, value)) return;
                viewportHeight = value;
                RaisePropertyChanged("PixelsPerInch");
                RaisePropertyChanged("ViewLeftInches");
                RaisePropertyChanged("RangeHorzInches");
                RaisePropertyChanged("ViewTopInches");
                RaisePropertyChanged("RangeVertInches");
                RaisePropertyChanged("FieldWidthPixels");
                RaisePropertyChanged("FieldHeightPixels");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("ImageMargin");
                RaisePropertyChanged("RelocationHandlesMargin");
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("GrayAreaHeight");
                RaisePropertyChanged("ViewportHeight");
            }
        }

        /// <summary>
        /// The field is scaled to fit the viewport along whichever axis limits it, then multiplied
        /// by Zoom. Example: an 800 x 600 viewport and a 40 x 24 inch field give aspects of 1.33
        /// and 1.67; the field is wider, so width limits it, giving 800 / 40 = 20 pixels per inch
        /// at Zoom 1 and 40 at Zoom 2.
        /// </summary>
        public double PixelsPerInch
        {
            get
            {
                double vPortW = ViewportWidth;
                double vPortH = ViewportHeight;
                // A zero field or viewport size would divide by zero, so 96 pixels per inch is
                // returned instead.
                if (FieldWidthInches == 0 || FieldHeightInches == 0 || vPortW == 0 || vPortH == 0) return 96;
                double pageAspect = FieldWidthInches / FieldHeightInches;
                // We are trying to figure out what determines the scaling.  If the whole field is visible it's easy. 
                // Limiting factor is determined by which has the greater aspect ratio, the field or the window (viewport).
                // But when we are zoomed in we want the "Zoom" to match the value returned by PixelsPerInch for the same zoom.
                // Thus Zoom by itself does NOT determine the ppi.
                double winAspect = vPortW / vPortH;
                // Equal aspects take the width branch; both branches then give the same result.
                if (pageAspect >= winAspect)
                    // The limiting width 
                    return vPortW / FieldWidthInches * Zoom;
                else
                    return vPortH / FieldHeightInches * Zoom;
            }
        }


        /// <summary>
        /// Panning space grows with zoom: an 800 pixel viewport at Zoom 2 gives 1600 pixels, so
        /// ScrollPositionPixelsX can go up to 800.
        /// </summary>
        public double GrayAreaWidth
        {
            get
            {
                // This is the size of all the space over which we can pan. It may even exceed the field size.
                return ViewportWidth * Zoom;
            }
        }

        public double GrayAreaHeight
        {
            get
            {
                return ViewportHeight * Zoom;
            }
        }

        /// <summary>
        /// Field size in gray-area pixels. The field can be smaller than the gray area on the axis
        /// that does not limit the scale.
        /// </summary>
        public double FieldWidthPixels
        {
            get
            {
                return FieldWidthInches * PixelsPerInch;
            }
        }

        public double FieldHeightPixels
        {
            get
            {
                return FieldHeightInches * PixelsPerInch;
            }
        }

        /// <summary>
        /// Only acts when zoom mode is on in the UI. A tiny rectangle counts as a click: left
        /// button zooms in by 1.5, other buttons zoom out to about two thirds. A dragged rectangle
        /// is zoomed to fill the viewport, with its center as the fixed point.
        /// </summary>
        internal void OnMouseUp(bool leftButton, Rect rect)
        {
            if (App.VM.UIVM.ZoomChecked)
            {
                // Even if you don't move at all it counts as a zoom in or out by a fixed amount
                double zoomFactor = 1.0;
                // Under 25 square pixels, for example 4 x 5, counts as a click rather than a drag.
                if (rect.Width * rect.Height < 25)
                {
                    // No real zoom intended. react as usual.
                    zoomFactor = leftButton ? 1.5 : 0.66666;
                }
                else
                {
                    // This is the factor required if all we are concerned about is making the rectangle
                    // as big as possible within the window. That's mostly what we want.
                    double yFactor = (ViewportHeight / rect.Height);
                    // Example: a 200 x 100 drag in an 800 x 600 viewport gives factors 4 and 6.
                    // The smaller, 4, keeps the whole rectangle visible. TryZoomBy then rounds the
                    // product to tenths.
                    zoomFactor = Math.Min(ViewportWidth / rect.Width, yFactor);
                }
                // immovablePoint is in gray area pixels. That's the same as relative pixels w.r.t. the range.
                TryZoomBy(zoomFactor, new Point(rect.X + (rect.Width / 2), rect.Y + rect.Height / 2));
            }
        }

        /// <summary>
        /// Visible horizontal span in inches. GrayAreaWidth / Zoom is just ViewportWidth, so an 800
        /// pixel view scrolled to 200 pixels at 40 pixels per inch shows 5 to 25 inches.
        /// </summary>
        public Range RangeHorzInches
        {
            get
            {
                double left = ViewLeftInches;
                return new Range(left, left + GrayAreaWidth / Zoom / PixelsPerInch);
            }
        }

        public Range RangeVertInches
        {
            get
            {
                double top = ViewTopInches;
                return new Range(top, top + GrayAreaHeight / Zoom / PixelsPerInch);
            }
        }

        private double imageSizeInchesX;

        /// <summary>
        /// Single image width in inches, from key "W" of the info file or estimated by
        /// SetImageSize. It feeds the duplicated size, the gaps and the relative relocation values,
        /// which are all raised here.
        /// </summary>
        public double ImageSizeInchesX
        {
            get
            {
                return imageSizeInchesX;
            }
            set
            {
                if (Equals(imageSizeInchesX, value)) return;
                imageSizeInchesX = value;
                RaisePropertyChanged("ImageSizeX");
                RaisePropertyChanged("ImageSizePixelsX");
                RaisePropertyChanged("MaxGapXInches");
                RaisePropertyChanged("MaxDuplicateWidthInches");
                RaisePropertyChanged("MaxDuplicateWidth");
                RaisePropertyChanged("DuplicateWidthInches");
                RaisePropertyChanged("DuplicateWidth");
                RaisePropertyChanged("DuplicatedSizeInchesX");
                RaisePropertyChanged("RelativeRelocationInchesX");
                RaisePropertyChanged("RelativeRelocationX");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("ImageSizeInchesX");
            }
        }

        /// <summary>
        /// Image width in the user's units, for display only.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public double ImageSizeX
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(ImageSizeInchesX);
            }
        }

        private double imageSizeInchesY;

        public double ImageSizeInchesY
        {
            get
            {
                return imageSizeInchesY;
            }
            set
            {
                if (Equals(imageSizeInchesY, value)) return;
                imageSizeInchesY = value;
                RaisePropertyChanged("ImageSizeY");
                RaisePropertyChanged("ImageSizePixelsY");
                RaisePropertyChanged("MaxGapYInches");
                RaisePropertyChanged("MaxDuplicateHeightInches");
                RaisePropertyChanged("MaxDuplicateHeight");
                RaisePropertyChanged("DuplicateHeightInches");
                RaisePropertyChanged("DuplicateHeight");
                RaisePropertyChanged("DuplicatedSizeInchesY");
                RaisePropertyChanged("RelativeRelocationInchesY");
                RaisePropertyChanged("RelativeRelocationY");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("ImageSizeInchesY");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double ImageSizeY
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(ImageSizeInchesY);
            }
        }

        /// <summary>
        /// Has a side effect: whenever the computed size differs from the last value read, it marks
        /// the preview for recomputation, so a zoom or resize that is bound to this property
        /// triggers a new file choice. The returned size is at least 1 pixel.
        /// </summary>
        public double ImageSizePixelsX
        {
            get
            {
                double pixels = ImageSizeInchesX * PixelsPerInch;
                if (pixels != prevImageSizePixelsX)
                {
                    prevImageSizePixelsX = pixels;
                    ShouldRecomputePreviewUri = true;
                }
                return Math.Max(1, pixels);
            }
        }

        public double ImageSizePixelsY
        {
            get
            {
                double pixels = ImageSizeInchesY * PixelsPerInch;
                if (pixels != prevImageSizePixelsY)
                {
                    prevImageSizePixelsY = pixels;
                    ShouldRecomputePreviewUri = true;
                }
                return Math.Max(1, pixels);
            }
        }

        private double prevImageSizePixelsX;
        private double prevImageSizePixelsY;

        /// <summary>
        /// Image top-left in gray-area pixels, before scrolling: relocation plus offset, times
        /// PixelsPerInch.
        /// </summary>
        public Thickness ImageMargin
        {
            get
            {
                return new Thickness((RelocationInchesX + CorelOffsetInchesX) * PixelsPerInch, (RelocationInchesY + CorelOffsetInchesY) * PixelsPerInch, 0, 0);
            }
        }

        /// <summary>
        /// In the fill panel a single, undivided image shows an arrow cursor; in every other case
        /// the cursor comes from the UI view model.
        /// </summary>
        public Cursor ImageCursor
        {
            get
            {
                // In fill panel if there's a duplication it magically becomes draggable/relocatable.
                if (App.VM.UIVM.FillChecked && PreviewDuplication.Rows == 1 && PreviewDuplication.Cols == 1)
                    return Cursors.Arrow;
                return App.VM.UIVM.ImageCursor;
            }
        }

        public Cursor EngravingFieldCursor
        {
            get
            {
                return App.VM.UIVM.EngravingFieldCursor;
            }
        }

        private int previewVersion = 0;
        /// <summary>
        /// Read from key "Ver" of the info file. RecomputePreviewURIIfNeeded deletes a preview file
        /// whose version is below 8.
        /// </summary>
        private int PreviewVersion
        {
            get { return previewVersion; }
            set
            {
                if (Equals(previewVersion, value)) return;
                previewVersion = value;
                RaisePropertyChanged("PreviewVersion");
            }
        }

        /// <summary>
        /// Returns false, leaving every value as it was, when the info file is missing or cannot be
        /// parsed. Otherwise it sets the image size, version and offset from keys W, H, Ver, X and
        /// Y; each setter raises its own dependents.
        /// </summary>
        internal bool ReadPreviewInfo()
        {
            string infoFileName = Page.PreviewInfoFileName();
            if (!File.Exists(infoFileName)) return false;
            KVS kvs = Server.StringToKvs(File.ReadAllText(infoFileName));
            if (kvs == null)
                return false;
            ImageSizeInchesX = kvs.GetDouble("W");
            ImageSizeInchesY = kvs.GetDouble("H");
            PreviewVersion = kvs.GetInt("Ver");
            CorelOffsetInchesX = kvs.GetDouble("X");
            CorelOffsetInchesY = kvs.GetDouble("Y");
            return true;
        }

        /// <summary>
        /// Scan the preview directory for all PNG files related to the current page.
        /// (This assumes ImageCacheDirectory is on the local disk.  If not, we'd have to download
        /// all these PNGs.
        /// Select the one that is currently most suitable, i.e. the smallest one that is still as 
        /// large as we need in both dimensions, or the largest one if none are.
        /// </summary>
        public void RecomputePreviewURIIfNeeded()
        {
            // Runs at most once per request. Cached files are sorted by the size in their names,
            // smallest first, so the loop below can stop at the first file that is big enough. Any
            // failure falls through to the catch and shows the placeholder image.
            if (!ShouldRecomputePreviewUri)
                return;
            // Cleared before the work starts, so a failure does not retry on every call; the next
            // request comes from a page, machine or image size change.
            ShouldRecomputePreviewUri = false;
            try
            {
                // Get the list of file names that might show our image, but may be
                // a different size because it was cached while pan/zoom
                var fileNames = Page.GetAllPreviewsForPage(Page.PreviewFilePrefix(), Server.ImageCacheDirectory).ToList();
                // Make sure the smaller ones are at the head of the list.
                fileNames.Sort((s, s1) => Page.SizeFromFileName(s) - Page.SizeFromFileName(s1));
                previewfound = true;
                // With nothing cached, a download is requested and the throw sends control to the
                // catch, which shows the placeholder image.
                if (!fileNames.Any())
                {
                    Page.DownloadPreviews(Server, false);
                    previewfound = false;
                    throw new ApplicationException("No previews found");
                }

                // Read the .inf file that tells us the actual size of the downloaded images,
                // which corresponds most closely  to the highest resolution one we have.
                if (!ReadPreviewInfo())
                {
                    previewfound = false;
                    throw new ApplicationException("No preview info file found");
                }
                // We want to find the first preview file with a dimension as least as large as ImageSizePixelsX
                // or ImageSizePixelsY, whichever is relevant
                bool fieldIsLandscape = Page.Job.W > Page.Job.H;
                // The job's longer side decides which axis to match; on a square job, with W equal
                // to H, the vertical one is used.
                double pixels = fieldIsLandscape ? ImageSizePixelsX : ImageSizePixelsY;
                // Turns a file's size number into the pixels it gives the image here, scaling by
                // the image-to-job ratio on the chosen axis. Example: size 2000 on a 40 inch wide
                // job with a 10 inch image gives 2000 * 10 / 40 = 500 pixels. A size of 0 gives 0.
                Func<string, double> Pixels = delegate(string filename)
                {
                    int size = Page.SizeFromFileName(filename);
                    if (size == 0) return 0;
                    if (!fieldIsLandscape)
                        return 1.0 * size * ImageSizeInchesY / Page.Job.H;
                    else
                        return 1.0 * size * ImageSizeInchesX / Page.Job.W;
                };  // Convert a preview size (from its file name) into pixels within this ViewModel

                // The smallest file is the default if the loop never finds a match.
                string exactFile = fileNames.First();
                double prevPixels = 0;
                for (int i = 0; i < fileNames.Count; i++)
                {
                    double pixels1 = Pixels(fileNames[i]);
                    // Picks the first file that is at least as large as needed, or the last one if
                    // none is. Example: files giving 250, 500 and 1000 pixels with 600 needed
                    // picks the 1000 file; with 1500 needed, nothing matches until the last index,
                    // which is then picked.
                    if ((prevPixels < pixels && pixels <= pixels1) || (i == fileNames.Count - 1 && pixels > pixels1))
                    {
                        // This is the one, or none will be any better
                        exactFile = fileNames[i];
                        break;
                    }
                    prevPixels = pixels1;
                }

                FileInfo finfo = new FileInfo(exactFile);
                // A file still being written, 7 bytes or less, is not shown. The old URI stays
                // until a later call.
                if (finfo.Length > 7)  // It will be 0 if still downloading. 7 is the size of an "empty" PNG
                {
                    // The version comes from the info file, not the chosen PNG. A version below 8
                    // deletes the chosen file and throws, which shows the placeholder.
                    if (PreviewVersion < 8)
                    {
                        // Wrong version, we're going to DELETE this!
                        File.Delete(exactFile);
                        throw new ApplicationException("Preview file version is obsolete");
                    }
                    Uri newUri = new Uri(exactFile);
                    // Assigned only when different, so an unchanged choice neither raises Uri nor
                    // writes a trace.
                    if (newUri != Uri)
                    {
                        Uri = newUri;
                        cu.Trace("Preview URI set to " + Path.GetFileName(exactFile));
                    }
                }
                // Otherwise just keep the same URI. There will soon be another PreviewDownloaded message
            }
            catch (Exception e)
            {
                // Every failure, including the deliberate throws above, ends here and shows
                // Page.DummyImage.
                cu.Trace("Preview exception " + e.Message + ", Preview URI set to blank");
                Uri = Page.DummyImage;
            }
        }

        #region mouse coordinate translations etc.

        private Point currentPosition;

        /// <summary>
        /// Pointer position in gray-area pixels. It drives the status text and serves as the fixed
        /// point for touch zoom.
        /// </summary>
        public Point CurrentPosition
        {
            get
            {
                return currentPosition;
            }
            set
            {
                if (Equals(currentPosition, value)) return;
                currentPosition = value;
                RaisePropertyChanged("CursorPositionX");
                RaisePropertyChanged("CursorPositionY");
                RaisePropertyChanged("PositionText");
                RaisePropertyChanged("CurrentPosition");
            }
        }

        /// <summary>
        /// Subtracting the scroll gives the pointer position within the viewport.
        /// </summary>
        public double CursorPositionX
        {
            get
            {
                return CurrentPosition.X - ScrollPositionPixelsX;
            }
        }

        public double CursorPositionY
        {
            get
            {
                return CurrentPosition.Y - ScrollPositionPixelsY;
            }
        }

        /// <summary>
        /// Zoom, followed by the pointer position in millimeters with one decimal or in inches with
        /// three.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public string PositionText
        {
            get
            {
                // The "##.###" format drops trailing zeros, so Zoom 1.5 shows "x1.5" and Zoom 1
                // shows "x1".
                string zoomStr = $"x{Zoom:##.###}  ";
                double xInches = CurrentPosition.X / PixelsPerInch;
                double yInches = CurrentPosition.Y / PixelsPerInch;
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                // The invariant culture keeps the decimal point as '.' whatever the system locale.
                return zoomStr + (IsMetric ?
                    string.Format(culture, "({0:0.0}, {1:0.0})",  xInches * Constants.MMinInch, yInches * Constants.MMinInch) :  // mm
                    string.Format(culture, "({0:0.000}, {1:0.000})", xInches,     yInches));
            }
        }

        /// <summary>
        /// Example: 200 pixels at 20 pixels per inch gives 10 inches. No scroll is subtracted, so
        /// the input must already be in gray-area pixels.
        /// </summary>
        internal Point ScreenToEngraver(Point screenPos)
        {
            // Convert from screen position in pixels to position in inches on the Corel page.
            return new Point(screenPos.X / PixelsPerInch, screenPos.Y / PixelsPerInch);
        }

        private Rect selectionRect;

        public Rect SelectionRect
        {
            get
            {
                return selectionRect;
            }
            set
            {
                if (Equals(selectionRect, value)) return;
                selectionRect = value;
                RaisePropertyChanged("SelectionRect");
            }
        }
        #endregion mouse coordinate translations etc.

        /// <summary>
        /// Only fills sizes still at 0, using the current PixelsPerInch. Example: a 400 pixel wide
        /// bitmap at 20 pixels per inch gives 20 inches. Known sizes from the info file are never
        /// overwritten.
        /// </summary>
        public void SetImageSize(Size size)
        {
            // If we don't know them yet (e.g., because loading the page in Corel didn't work
            // at all) guess from the preview image. This is better than zero, and at least
            // makes sure what we have is consistent.
            if (ImageSizeInchesX == 0)
                ImageSizeInchesX = size.Width / PixelsPerInch;
            // Each axis is checked separately, so a known width is kept even when the height has
            // to be estimated.
            if (ImageSizeInchesY == 0)
                ImageSizeInchesY = size.Height / PixelsPerInch;

        }

        /// <summary>
        /// Viewport center, the fixed point for keyboard zoom.
        /// </summary>
        private Point CenterPixels()
        {
            return new Point(ViewportWidth / 2, ViewportHeight / 2);
        }

        /// <summary>
        /// Keyboard zoom: plus and minus step like the mouse wheel, 0 or O runs BestFitZoom, and 1
        /// to 4 jump to that zoom, each centered on the viewport.
        /// </summary>
        internal void OnKeydown(Key key)
        {
            // Equality means Control alone; Control with Shift or Alt held does nothing.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                Point center = CenterPixels();
                switch (key)
                {
                    case Key.Add:
                    case Key.OemPlus:
                    case Key.Zoom:
                        OnWheelDelta(1, center);
                        break;
                    case Key.Subtract:
                    case Key.OemMinus:
                        OnWheelDelta(-1, center);
                        break;
                    case Key.D0:
                    case Key.NumPad0:
                    case Key.O:
                        BestFitZoom();
                        break;
                    case Key.D1:
                    case Key.NumPad1:
                    case Key.Oem1:
                        TryZoomTo(1, center);
                        break;
                    case Key.D2:
                    case Key.NumPad2:
                    case Key.Oem2:
                        TryZoomTo(2, center);
                        break;
                    case Key.D3:
                    case Key.NumPad3:
                    case Key.Oem3:
                        TryZoomTo(3, center);
                        break;
                    case Key.D4:
                    case Key.NumPad4:
                    case Key.Oem4:
                        TryZoomTo(4, center);
                        break;
                }
            }
        }

        /// <summary>
        /// Handles show only while move mode is on in the UI.
        /// </summary>
        public Visibility RelocationHandlesVisibility
        {
            get
            {
                return cu.ToVisibility(App.VM.UIVM.MoveChecked);
            }
        }

        private int selectedRelocationHandle;

        /// <summary>
        /// Index 0 to 8 into a 3 x 3 grid of handles: % 3 gives the column and / 3 the row.
        /// Changing it moves the shown relative relocation, not the design.
        /// </summary>
        public int SelectedRelocationHandle
        {
            get
            {
                return selectedRelocationHandle;
            }
            set
            {
                if (Equals(selectedRelocationHandle, value)) return;
                selectedRelocationHandle = value;
                RaisePropertyChanged("RelativeRelocationInchesX");
                RaisePropertyChanged("RelativeRelocationX");
                RaisePropertyChanged("RelativeRelocationInchesY");
                RaisePropertyChanged("RelativeRelocationY");
                RaisePropertyChanged("SelectedRelocationHandle");
            }
        }

        /// <summary>
        /// Image margin minus the scroll, which places the handles in viewport coordinates.
        /// </summary>
        public Thickness RelocationHandlesMargin
        {
            get
            {
                return new Thickness(ImageMargin.Left - ScrollPositionPixelsX, ImageMargin.Top - ScrollPositionPixelsY, 0, 0);
            }
        }

        private Visibility shadowImageVisibility;

        public Visibility ShadowImageVisibility
        {
            get
            {
                return shadowImageVisibility;
            }
            set
            {
                if (Equals(shadowImageVisibility, value)) return;
                shadowImageVisibility = value;
                RaisePropertyChanged("ShadowImageVisibility");
            }
        }

        private Vector shadowImageOffset;

        /// <summary>
        /// Pixel offset of the shadow image from the real one; only ShadowImageMargin reads it.
        /// </summary>
        public Vector ShadowImageOffset
        {
            get
            {
                return shadowImageOffset;
            }
            set
            {
                if (Equals(shadowImageOffset, value)) return;
                shadowImageOffset = value;
                RaisePropertyChanged("ShadowImageMargin");
                RaisePropertyChanged("ShadowImageOffset");
            }
        }

        /// <summary>
        /// The image margin shifted by the shadow offset. No scroll is subtracted, unlike
        /// RelocationHandlesMargin.
        /// </summary>
        public Thickness ShadowImageMargin
        {
            get
            {
                return new Thickness(ImageMargin.Left + ShadowImageOffset.X, ImageMargin.Top + ShadowImageOffset.Y, 0, 0);
            }
        }

        private double caretPositionInchesX;

        public double CaretPositionInchesX
        {
            get
            {
                return caretPositionInchesX;
            }
            set
            {
                if (Equals(caretPositionInchesX, value)) return;
                caretPositionInchesX = value;
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("CaretPositionInchesX");
            }
        }

        private double caretPositionInchesY;

        public double CaretPositionInchesY
        {
            get
            {
                return caretPositionInchesY;
            }
            set
            {
                if (Equals(caretPositionInchesY, value)) return;
                caretPositionInchesY = value;
                RaisePropertyChanged("CaretMargin");
                RaisePropertyChanged("CaretPositionInchesY");
            }

        }

        /// <summary>
        /// Places the caret marker 10 pixels left of and above the carriage position, scaled by the
        /// current PixelsPerInch.
        /// </summary>
        public Thickness CaretMargin
        {
            get
            {
                return new Thickness(CaretPositionInchesX * PixelsPerInch - 10, CaretPositionInchesY * PixelsPerInch - 10, 0, 0);
            }
        }
        /// <summary>
        /// Machine positions are in thousandths of an inch, so nX = 2500 puts the caret at 2.5
        /// inches. With the rotary shown, the rotary axis nR takes the place of Y.
        /// </summary>
        internal void UpdateCaretPosition(Position machinePosition, bool ShowRotary)
        {
            CaretPositionInchesX = machinePosition.nX / 1000.0;
            if (ShowRotary) // rotary is displayed instead of Y. When we add the BB cutter it might be shown both
                CaretPositionInchesY = machinePosition.nR / 1000.0;
            else
                CaretPositionInchesY = machinePosition.nY / 1000.0;
        }
        #endregion preview viewing properties

        private int pageCount;
        /// <summary>
        /// Its change list includes PageNextEnabled and IsMultipage, which depend on it.
        /// </summary>
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                if (Equals(pageCount, value)) return;
                pageCount = value;
                RaisePropertyChanged("PageIndexText");
                RaisePropertyChanged("IsMultipage");
                RaisePropertyChanged("PageNextEnabled");
                RaisePropertyChanged("PageCount");
            }
        }
        /// <summary>
        /// One-based and stored on the job, not here, so changing it changes the job's selected
        /// page.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return Page.Job.SelectedPageIndexPlus1;
            }
            set
            {
                if (Equals(PageIndex, value))
                    return;
                Page.Job.SelectedPageIndexPlus1 = value;
                RaisePropertyChanged("PageIndexText");
                RaisePropertyChanged("PageBackEnabled");
                RaisePropertyChanged("PageNextEnabled");
                RaisePropertyChanged("PageIndex");
            }
        }
        /// <summary>
        /// Example: page 2 of 5 shows "2/5".
        /// </summary>
        public string PageIndexText
        {
            get
            {
                return PageIndex + "/" + PageCount;
            }
        }
        public bool IsMultipage
        {
            get
            {
                return PageCount > 1;
            }
        }
        /// <summary>
        /// Back is available from page 2 on; Next only before PageCount.
        /// </summary>
        public bool PageBackEnabled
        {
            get
            {
                return PageIndex > 1;
            }
        }
        public bool PageNextEnabled
        {
            get
            {
                return PageIndex < PageCount;
            }
        }

        /// <summary>
        /// Set the position of this page's design to match the current position of the engraver
        /// carriage. This implies that the edge towards which the selected relocation handle points
        /// (i.e. the opposite edge from that handle) will be at that position.
        /// </summary>
        internal void RelocateToCarriagePosition()
        {
            // If the selected handle is one of the left ones, the image edge should be on the 
            // left side of the image, where CorelOffsetInches defines it.
            // What we want here is for the handle of this, the opposite edge, to be at CaretPositionInches.
            // The handle is SelectedRelocationHandle%3 distances from the center.
            // The centers are where CaretPositionInches would be if the page were at (0, 0)
            // To get from here to there we subtract (SelectedRelocationHandle % 3 * (the appropriate dimension)).
            double relocX = CaretPositionInchesX - CorelOffsetInchesX - SelectedRelocationHandle % 3 * (DuplicatedSizeInchesX / 2);
            // The inverse of the RelativeRelocation getters, with the caret as the target.
            // Example: caret X 12, offset 0.5, block width 4 and handle 2 gives 12 - 0.5 - 2 * 2 =
            // 7.5. The Relocation setter still applies its field bounds.
            double relocY = CaretPositionInchesY - CorelOffsetInchesY - SelectedRelocationHandle / 3 * (DuplicatedSizeInchesY / 2);
            Relocation = new Point(relocX, relocY);
        }

        private ImageDuplication previewDuplication;

        /// <summary>
        /// The duplication actually drawn. It changes only through CopyFrom calls from the page or
        /// the fill panel, never through direct user edits.
        /// </summary>
        public ImageDuplication PreviewDuplication
        {
            get
            {
                return previewDuplication;
            }
            private set
            {
                if (previewDuplication == value) return;
                previewDuplication = value;

                // All these values are computed from PreviewDuplication
                RaisePropertyChanged("ImageCursor"); // In fill panel if Duplication.Rows/Cols == 1 it becomes arrow
                RaisePropertyChanged("DuplicatedSizeInchesX");
                RaisePropertyChanged("RelativeRelocationInchesX");
                RaisePropertyChanged("RelativeRelocationX");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicatedSizeInchesY");
                RaisePropertyChanged("RelativeRelocationInchesY");
                RaisePropertyChanged("RelativeRelocationY");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsX");
                RaisePropertyChanged("DuplicationGapPixelsY");
                RaisePropertyChanged("PreviewDuplication");
            }
        }

        private ImageDuplication fillPanelDuplication;

        /// <summary>
        /// The copy the user edits. UpdateDuplicationIfChanged checks it and copies it into
        /// PreviewDuplication when valid.
        /// </summary>
        public ImageDuplication FillPanelDuplication
        {
            get
            {
                return fillPanelDuplication;
            }
            set
            {
                if (fillPanelDuplication == value) return;
                fillPanelDuplication = value;
                RaisePropertyChanged("MaxGapXInches");
                RaisePropertyChanged("MaxDuplicateWidthInches");
                RaisePropertyChanged("MaxDuplicateWidth");
                RaisePropertyChanged("MaxGapYInches");
                RaisePropertyChanged("MaxDuplicateHeightInches");
                RaisePropertyChanged("MaxDuplicateHeight");
                RaisePropertyChanged("DuplicateWidthInches");
                RaisePropertyChanged("DuplicateWidth");
                RaisePropertyChanged("DuplicateHeightInches");
                RaisePropertyChanged("DuplicateHeight");
                RaisePropertyChanged("FillPanelDuplication");
            }
        }

        /// <summary>
        /// Largest even gap that still fits numCells images between the design's start and the
        /// field's far edge.
        /// </summary>
        private static double MaxGap( double fieldWidth, double relocation, double corelOffsetInches,  double imageSizeInches, double numCells)
        {
            // With one cell there is no gap, so the gap is computed as if there were two cells,
            // giving one gap.
            if (numCells <= 1)
            {
                numCells = 2;
            }
            // Example: field 40, relocation 2, offset 0.5, image 5 and 3 cells leave 40 - 2 - 0.5
            // - 15 = 22.5, split over 2 gaps gives 11.25. A negative remainder gives 0.
            double remainder = fieldWidth - relocation - corelOffsetInches - imageSizeInches * numCells;
            double numGaps = numCells - 1;
            return Math.Max(0, remainder / numGaps);
        }

        public double MaxGapXInches
        {
            get { return MaxGap(FieldWidthInches, RelocationInchesX, CorelOffsetInchesX, ImageSizeInchesX, FillPanelDuplication.Cols); }
        }

        public double MaxGapYInches
        {
            get { return MaxGap(FieldHeightInches, RelocationInchesY, CorelOffsetInchesY, ImageSizeInchesY, FillPanelDuplication.Rows); }
        }

        /// <summary>
        /// One image plus the largest gap: the greatest center-to-center step the user may enter.
        /// </summary>
        public double MaxDuplicateWidthInches
        {
            get
            {
                return ImageSizeInchesX + MaxGapXInches;
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double MaxDuplicateWidth
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(MaxDuplicateWidthInches);
            }
        }

        public double MaxDuplicateHeightInches
        {
            get
            {
                return ImageSizeInchesY + MaxGapYInches;
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double MaxDuplicateHeight
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(MaxDuplicateHeightInches);
            }
        }

        /// <summary>
        /// Image width plus the fill panel's gap, that is the step from one copy to the next.
        /// </summary>
        public double DuplicateWidthInches
        {
            get
            {
                return FillPanelDuplication.GapXInches + ImageSizeInchesX;
            }
            set
            {
                if (Equals(DuplicateWidthInches, value)) return;
                // The gap is kept between 0 and MaxGapXInches. Example: image 5, maximum gap
                // 11.25, and a typed step of 20 sets the gap to 11.25, not 15.
                FillPanelDuplication.GapXInches = Math.Max(0, Math.Min(MaxGapXInches, value - ImageSizeInchesX));
                RaisePropertyChanged("DuplicateWidthInches");
                RaisePropertyChanged("DuplicateWidth");
                RaisePropertyChanged("DuplicatedSizeInchesX");
                RaisePropertyChanged("DuplicatedSizePixelsX");
                RaisePropertyChanged("DuplicationGapPixelsX");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double DuplicateWidth
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(DuplicateWidthInches);
            }
            set
            {
                if (Equals(DuplicateWidth, value)) return;
                DuplicateWidthInches = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("DuplicateWidth");
            }
        }

        public double DuplicateHeightInches
        {
            get
            {
                return FillPanelDuplication.GapYInches + ImageSizeInchesY;
            }
            set
            {
                if (Equals(DuplicateHeightInches, value)) return;
                FillPanelDuplication.GapYInches = Math.Max(0, Math.Min(MaxGapYInches, value - ImageSizeInchesY));
                RaisePropertyChanged("DuplicateHeightInches");
                RaisePropertyChanged("DuplicateHeight");
                RaisePropertyChanged("DuplicatedSizeInchesY");
                RaisePropertyChanged("DuplicatedSizePixelsY");
                RaisePropertyChanged("DuplicationGapPixelsY");
            }
        }

        [ShouldRefreshOnUnitsChange]
        public double DuplicateHeight
        {
            get
            {
                return Server.SystemSettings.InchesToCurrentUnits(DuplicateHeightInches);
            }
            set
            {
                if (Equals(DuplicateHeight, value)) return;
                DuplicateHeightInches = Server.SystemSettings.CurrentUnitsToInches(value);
                RaisePropertyChanged("DuplicateHeight");
            }
        }

        private bool bSettingDuplicationFromPage;
        private bool shouldSendDuplicationToServer;

        /// <summary>
        /// Set by SetDuplicationChanged. While true, the Page setter does not copy duplication in
        /// from the page, and UpdateDuplicationIfChanged sends it once 100 ms have passed.
        /// </summary>
        public bool ShouldSendDuplicationToServer
        {
            get
            {
                return shouldSendDuplicationToServer;
            }
            set
            {
                if (Equals(shouldSendDuplicationToServer, value))
                    return;
                shouldSendDuplicationToServer = value;
                RaisePropertyChanged("ShouldSendDuplicationToServer");
            }
        }

        /// <summary>
        /// n copies hold n images and n - 1 gaps. Example: 3 columns of 5 inch images with 1 inch
        /// gaps give 3 * 6 - 1 = 17 inches.
        /// </summary>
        private double DuplicatedImageSizeInchesX(ImageDuplication dup)
        {
            return dup.Cols * (ImageSizeInchesX + dup.GapXInches) - dup.GapXInches;
        }
        private double DuplicatedImageSizeInchesY(ImageDuplication dup)
        {
            return dup.Rows * (ImageSizeInchesY + dup.GapYInches) - dup.GapYInches;
        }

        public double DuplicatedSizeInchesX
        {
            get { return DuplicatedImageSizeInchesX(PreviewDuplication); }
        }

        public double DuplicatedSizeInchesY
        {
            get { return DuplicatedImageSizeInchesY(PreviewDuplication); }
        }

        public double DuplicatedSizePixelsX
        {
            get
            {
                return DuplicatedSizeInchesX * PixelsPerInch;
            }
        }

        public double DuplicatedSizePixelsY
        {
            get
            {
                return DuplicatedSizeInchesY * PixelsPerInch;
            }
        }

        /// <summary>
        /// Gap size in gray-area pixels for the preview's drawing.
        /// </summary>
        public double DuplicationGapPixelsX
        {
            get { return PreviewDuplication.GapXInches * PixelsPerInch; }
        }

        public double DuplicationGapPixelsY
        {
            get { return PreviewDuplication.GapYInches * PixelsPerInch; }
        }

        /// <summary>
        /// The whole duplicated block, starting from the design's start, must fit inside the field
        /// on both axes.
        /// </summary>
        private bool IsDuplicationValid (ImageDuplication dup)
        {
            double fittedWidth = DuplicatedImageSizeInchesX(dup) + CorelOffsetInchesX + RelocationInchesX;
            double fittedHeight = DuplicatedImageSizeInchesY(dup) + CorelOffsetInchesY + RelocationInchesY;
            // A 0.00001 inch tolerance stops rounding error from rejecting a block that exactly
            // fills the field.
            return fittedWidth <= FieldWidthInches + 0.00001 && fittedHeight <= FieldHeightInches + 0.00001;
        }

        /// <summary>
        /// The flag is true only while the two copies run; UpdateDuplicationIfChanged skips its
        /// validate-and-copy step when it sees it set.
        /// </summary>
        internal void SetDuplicationFromPage(ImageDuplication dup)
        {
            bSettingDuplicationFromPage = true;
            PreviewDuplication.CopyFrom(dup);
            FillPanelDuplication.CopyFrom(dup);
            bSettingDuplicationFromPage = false;
        }

        /// <summary>
        /// Fits as many whole steps of image plus gap as the remaining field allows, within 1 to
        /// 1000. Example: height 24, relocation 2, image 5, gap 1 gives floor(22 / 6) = 3 rows.
        /// </summary>
        internal void FillField()
        {
            int rows = (int)cu.Limit(Math.Floor((FieldHeightInches - CorelOffsetInchesY - RelocationInchesY) / (ImageSizeInchesY + FillPanelDuplication.GapYInches)), 1, 1000);
            int cols = (int)cu.Limit(Math.Floor((FieldWidthInches - CorelOffsetInchesX - RelocationInchesX) / (ImageSizeInchesX + FillPanelDuplication.GapXInches)), 1, 1000);
            FillPanelDuplication.Rows = rows;
            FillPanelDuplication.Cols = cols;
        }

        /// <summary>
        /// Restarting the stopwatch means the send in UpdateDuplicationIfChanged waits until 100 ms
        /// pass without a further change.
        /// </summary>
        internal void SetDuplicationChanged()
        {
            ShouldSendDuplicationToServer = true;
            SinceDupChanged.Restart();
        }
        /// <summary>
        /// Measures the time since the last duplication edit.
        /// </summary>
        readonly Stopwatch SinceDupChanged = new Stopwatch();
        /// <summary>
        /// Called at frequent regular intervals, this method checks whether any changes have been made
        /// to the duplication, and if they have, ensures that we redisplay duplication info, and send
        /// this information to the server.
        /// </summary>
        internal void UpdateDuplicationIfChanged()
        {
            // Step one: a fill-panel edit is either rejected, by copying the preview back over it
            // when it doesn't fit the field, or accepted into the preview, which marks it for
            // sending when the copy changed something.
            if (FillPanelDuplication.CheckAndResetChanged())
            {
                // This makes the editing duplication match what was last set in Page. This value is
                // bound as a data source to the dialog used when right clicking an image. So we called
                // this to do what we need to to propagate the current duplication from the web panel
                // to the preview.
                if (!bSettingDuplicationFromPage)
                {
                    // We need to restore this or the GUI may not be synchronized if they have typed something invalid.
                    if (!IsDuplicationValid(FillPanelDuplication))
                        FillPanelDuplication.CopyFrom(PreviewDuplication);
                    else
                    if (PreviewDuplication.CopyFrom(FillPanelDuplication))
                        SetDuplicationChanged();
                }
                // Raised whether or not the edit was accepted, so the panel shows the restored
                // values after a rejection.
                NotifyPropertiesChanged(new[] { "PreviewDuplication", "DuplicationMargin", "ImageCursor",
                            "DuplicationGapPixelsX", "DuplicationGapPixelsY", "MaxGapX", "MaxGapY" });
            }
            // Step two: any change to the preview copy, whichever path made it, is passed to the
            // main window's preview control.
            if (PreviewDuplication.CheckAndResetChanged())
            {
                if (Application.Current.MainWindow is MainWindow mainWindow)
                    mainWindow.preview.UpdateDuplication();
            }

            // Step three: sends to the page after 100 ms without a new edit, and never for the
            // placeholder page.
            if (ShouldSendDuplicationToServer && SinceDupChanged.ElapsedMilliseconds > 100 && !Page.IsDummyPage)
            {
                Page.SetDuplicationByUser(PreviewDuplication);
            }
        }

        /// <summary>
        /// Unit label for the ruler corner, taken from the system settings.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public string RulerCornerUnitsText
        {
            get
            {
                return Server.SystemSettings.RulerCornerUnitsText;
            }
        }
        /// <summary>
        /// Chooses millimeters over inches in PositionText.
        /// </summary>
        [ShouldRefreshOnUnitsChange]
        public bool IsMetric
        {
            get
            {
                return Server.SystemSettings.Metric;
            }
        }
    }
}
