/*
 * Shows the live camera image in a dialog, lets the user move the machine by clicking the image or
 * measure distances on it, and lets a crop rectangle set the fiducial size. Measurement endpoints
 * are stored in unzoomed image coordinates and mapped to screen coordinates through ZoomedPoint
 * each time a line is drawn. The mouse handlers share the start and current points, the line state
 * and the tool flag, and the drawing methods read them. Messenger registrations made in the
 * constructor let other code show or hide cropping, close or activate the dialog, or redraw the
 * line. Window_Closed removes those registrations, and Window_Loaded starts the image feed.
 */
using Control.View.Controls;
using Control.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Threading;
using CommonCS;

namespace Control.View.Dialogs
{
    public partial class CameraDialog : Window
    {
        /// <summary>
        /// Set true in the constructor and false in Window_Closed, so other code can tell whether
        /// an instance is open.
        /// </summary>
        public static bool Showing = false;
        MainWindow mainWindow;
        Window frame;
        private readonly Line measureLine = new Line();
        private readonly Line leftVectorLine = new Line();
        private readonly Line rightVectorLine = new Line();
        /// <summary>
        /// NotStarted means no line is being dragged; FirstPointSet means the first click was made
        /// and mouse moves stretch the line.
        /// </summary>
        private LineStatus linestarted = LineStatus.NotStarted;
        private CroppingAdorner croppingAdorner;
        private bool cameraImageMouseInteractionDisabled;
        /// <summary>
        /// Offset of the last click from the image centre, in displayed pixels and not divided by
        /// the zoom; it is sent to the server as the move target.
        /// </summary>
        private Point mousePos;
        /// <summary>
        /// The moving or final endpoint in unzoomed image coordinates; it equals startPos whenever
        /// no line is shown.
        /// </summary>
        private Point currentPos;
        private Point startPos;
        /// <summary>
        /// Half-length of each end tick in screen pixels; CreatePerpendicularLines divides by the
        /// zoom so the tick keeps this size at any zoom.
        /// </summary>
        private const int perpendicularLength = 40;
        private const double dashOffset = 0.5;
        /// <summary>
        /// Dash pattern of 4 on and 4 off, shared by the measuring line and both end ticks.
        /// </summary>
        private readonly double[] dashArray = new double[] { 4.0d, 4.0d, 4.0d, 4.0d, 4.0d, };
        /// <summary>
        /// Copied onto both end ticks each time CreateMeasuringLine(Line) runs, so change this
        /// before calling it.
        /// </summary>
        private Visibility vectorLineVisble = Visibility.Hidden;
        /// <summary>
        /// Allows a new line to be started; it is cleared once a line is finished and set again by
        /// Clear Line or by turning measurement on.
        /// </summary>
        private bool measuringToolEnabled = false;
        private readonly CameraVM cameraVM;
        /// <summary>
        /// Chooses which end tick is drawn yellow after a click near that end of a finished line.
        /// </summary>
        private bool highlightLeft = false;
        private bool highlightRight = false;

        private enum LineStatus
        {
            NotStarted = 0,
            FirstPointSet = 1,
        }

        /// <summary>
        /// The fog on the main window is only shown when the dialog is not in OnlyUseCamera mode;
        /// Window_Closed applies the same test to hide it.
        /// </summary>
        public CameraDialog(CameraVM newCameraVM)
        {
            DataContext = newCameraVM;

            InitializeComponent();

            Owner = App.mainWindow;
            mainWindow = Owner as MainWindow;
            if (newCameraVM.DialogMode != CameraDialogMode.OnlyUseCamera && mainWindow != null)
            {
                mainWindow.fog.Visibility = Visibility.Visible;
            }

            Showing = true;

            this.cameraVM = newCameraVM;

            // Every registration here is removed by Messenger.Default.Unregister(this) in
            // Window_Closed.
            Messenger.Default.Register<ShowCropMessage>(this, m => ShowCropAdorner());
            Messenger.Default.Register<HideCropMessage>(this, m => HideCropAdorner());
            Messenger.Default.Register<HideCameraDialogMessage>(this, m => OnClose());
            Messenger.Default.Register<ActivateCameraDialogMessage>(this, m => Activate());
            // Maps the stored unzoomed endpoints through the current ZoomFactor again; the length
            // text is not recomputed.
            Messenger.Default.Register<RedrawMeasuringLineMessage>(this, m =>
            {
                CreateMeasuringLine(startPos, currentPos);
                CreatePerpendicularLines();
            });

            Utils.AddBehavior_DraggableThroughVisualTree(this, 3);

            // Esc takes the same path as the close button, so both go through OnClose and then
            // Window_Closed.
            this.KeyDown += (o1, e1) =>
            {
                switch (e1.Key)
                {
                    case Key.Escape:
                        OnClose();
                        break;
                }
            };

            CloseButton.Click += (s, a) =>
            {
                OnClose();
            };
        }

        /// <summary>
        /// Subscribed only while a line is being dragged. Example with a 800 px wide image at zoom
        /// 2: a mouse X of 600 gives (600 - 400) / 2 + 400 = 500 in unzoomed coordinates.
        /// </summary>
        private void CameraImageMouseMove(object sender, MouseEventArgs e)
        {
            if (cameraImageMouseInteractionDisabled)
            {
                return;
            }
            double centerX = CameraImage.Width / 2.0;
            double centerY = CameraImage.Height / 2.0;
            Point p = e.GetPosition(CameraImage);
            currentPos.X = (p.X - centerX) / cameraVM.ZoomFactor + centerX;
            currentPos.Y = (p.Y - centerY) / cameraVM.ZoomFactor + centerY;

            // Mouse moves before the first point is set only track the position; the line, ticks
            // and length text change only while dragging.
            if (linestarted != LineStatus.NotStarted)
            {
                CreateMeasuringLine(startPos, currentPos);
                CreatePerpendicularLines();
                DistanceMeasure(startPos, currentPos);
            }
        }

        /// <summary>
        /// In measurement mode a click selects an end of a finished line, starts a line or finishes
        /// one. In movement mode it asks the server to move to the clicked spot.
        /// </summary>
        private async void cameraImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (cameraImageMouseInteractionDisabled)
            {
                return;
            }
            double centerX = CameraImage.Width / 2.0;
            double centerY = CameraImage.Height / 2.0;
            Point p = e.GetPosition(CameraImage);
            // Kept relative to the centre in displayed pixels, unlike the measurement points,
            // which are also divided by the zoom.
            mousePos.X = p.X - centerX;
            mousePos.Y = p.Y - centerY;

            if (cameraVM.CurrentMovementMode == MovementMode.Measurement)
            {
                // A finished line of nonzero length exists, so the click highlights the end tick
                // nearer to the click. DistanceMeasure also rewrites the length text with the same
                // line, so the text does not change.
                if ((currentPos != startPos) && linestarted == LineStatus.NotStarted)
                {
                    Point testingPoint = new Point();
                    testingPoint.X = (p.X - centerX) / cameraVM.ZoomFactor + centerX;
                    testingPoint.Y = (p.Y - centerY) / cameraVM.ZoomFactor + centerY;
                    if (DistanceMeasure(testingPoint, startPos) < DistanceMeasure(testingPoint, currentPos))
                    {
                        highlightLeft = true;
                        highlightRight = false;
                        vectorLineVisble = Visibility.Visible;
                        CreateMeasuringLine(leftVectorLine);
                        CreateMeasuringLine(rightVectorLine);
                    }
                    else
                    {
                        highlightRight = true;
                        highlightLeft = false;
                        vectorLineVisble = Visibility.Visible;
                        CreateMeasuringLine(leftVectorLine);
                        CreateMeasuringLine(rightVectorLine);
                    }
                }
                else if (measuringToolEnabled && linestarted == LineStatus.NotStarted)
                {
                    // First click: both endpoints sit on the click, a zero-length line is drawn
                    // and mouse moves start stretching it.
                    startPos.X = (p.X - centerX) / cameraVM.ZoomFactor + centerX;
                    startPos.Y = (p.Y - centerY) / cameraVM.ZoomFactor + centerY;
                    currentPos = startPos;
                    CreateMeasuringLine(startPos, currentPos);
                    linestarted = LineStatus.FirstPointSet;
                    CameraImage.MouseMove += CameraImageMouseMove;
                }
                else if (measuringToolEnabled)
                {
                    // Second click: fixes the end and stops tracking. The tool stays off until
                    // Clear Line or measurement mode is turned on again, so a later click only
                    // highlights an end.
                    measuringToolEnabled = false;
                    if (linestarted != LineStatus.NotStarted)
                    {
                        CameraImage.MouseMove -= CameraImageMouseMove;
                        Point endingPoint = new Point();
                        endingPoint.X = (p.X - centerX) / cameraVM.ZoomFactor + centerX;
                        endingPoint.Y = (p.Y - centerY) / cameraVM.ZoomFactor + centerY;
                        currentPos = endingPoint;
                        linestarted = LineStatus.NotStarted;
                        DistanceMeasure(startPos, currentPos);
                    }
                }
            }
            else
            {
                // Clicks are ignored while the machine is busy, so moves never queue up.
                if (!(cameraVM.Server.ConnectedMachine.IsIdle))
                {
                    return;
                }
                await cameraVM.Server.MoveToMouseAsync(mousePos, cameraVM.ServerZoomValue, CameraCorrections.None);
                // An index of 0 leaves the zoom slider unchanged after the move.
                if (cameraVM.AutoZoomSelectedIndex > 0)
                {
                    cameraVM.ZoomSliderValue = cameraVM.AutoZoomSelectedIndex;
                }
            }
        }
        /// <summary>
        /// Collapses the line to a zero-length line at the current point, hides the ticks, drops
        /// any drag in progress and re-enables the tool for a new line.
        /// </summary>
        private void clearLine_Click(object sender, RoutedEventArgs e)
        {
            startPos = currentPos;
            CreateMeasuringLine(startPos, startPos);
            vectorLineVisble = Visibility.Hidden;
            CreateMeasuringLine(leftVectorLine);
            CreateMeasuringLine(rightVectorLine);
            CameraImage.MouseMove -= CameraImageMouseMove;
            linestarted = LineStatus.NotStarted;
            measuringToolEnabled = true;
            cameraVM.LengthString = "";
        }

        /// <summary>
        /// Toggles between movement and measurement. Leaving measurement stops any drag, and it
        /// also clears the drawn line when the view model reports Measuring.
        /// </summary>
        private void MeasurementTool_Click(object sender, RoutedEventArgs e)
        {
            if (cameraVM.CurrentMovementMode == MovementMode.Movement)
            {
                cameraVM.MeasurementToolBackground = Brushes.Green;
                cameraVM.CurrentMovementMode = MovementMode.Measurement;
                cameraVM.ClearLineVisible = true;
                measuringToolEnabled = true;
            }
            else
            {
                cameraVM.MeasurementToolBackground = Brushes.Transparent;
                cameraVM.CurrentMovementMode = MovementMode.Movement;
                measuringToolEnabled = false;
                CameraImage.MouseMove -= CameraImageMouseMove;
                linestarted = LineStatus.NotStarted;
                if (cameraVM.Measuring)
                {
                    startPos = currentPos;
                    CreateMeasuringLine(startPos, startPos);
                    vectorLineVisble = Visibility.Hidden;
                    CreateMeasuringLine(leftVectorLine);
                    CreateMeasuringLine(rightVectorLine);
                    cameraVM.Measuring = false;
                }
            }
        }

        /// <summary>
        /// Mouse handling on the image is turned off while the crop rectangle is shown, so dragging
        /// the crop neither moves the machine nor draws lines.
        /// </summary>
        private void ShowCropAdorner()
        {
            cameraImageMouseInteractionDisabled = true;
            AddCropAdorner();
        }

        private void HideCropAdorner()
        {
            RemoveCropAdorner();
            cameraImageMouseInteractionDisabled = false;
        }

        /// <summary>
        /// The camera feed is started only after the window is found; if it is not, frame stays
        /// null and OnClose does nothing.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            frame = Window.GetWindow(this);

            if (frame == null)
            {
                return;
            }

            cameraImageMouseInteractionDisabled = false;

            cameraVM.StartFetchingCameraImages();
        }

        /// <summary>
        /// Closing through frame raises Window_Closed, which holds the shared clean-up.
        /// </summary>
        private void OnClose()
        {
            if (frame != null)
            {
                frame.Close();
            }
        }

        /// <summary>However the dialog closes (its X, Esc, the hide message, the title bar): the same clean-up.</summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Mirrors the constructor, so the fog is hidden only in the modes where it was shown.
            if (cameraVM.DialogMode != CameraDialogMode.OnlyUseCamera && mainWindow != null)
            {
                mainWindow.fog.Visibility = Visibility.Hidden;
            }

            cameraVM.Stop();
            Messenger.Default.Unregister(this);
            Showing = false;
        }

        /// <summary>
        /// Maps a point of the unzoomed image to its position on the zoomed image
        /// </summary>
        /// <param name="postion">The position of the point on the unzoomed image</param>
        /// <returns>The position of the point on the zoomed image</returns>
        private Point ZoomedPoint(Point postion)
        {
            double centerX = CameraImage.Width / 2.0;
            double centerY = CameraImage.Height / 2.0;

            // Inverse of the mapping in the mouse handlers. With a centre of 400 and zoom 2, an
            // unzoomed X of 500 maps to (500 - 400) * 2 + 400 = 600.
            double zoomedX = (postion.X - centerX) * cameraVM.ZoomFactor + centerX;
            double zoomedY = (postion.Y - centerY) * cameraVM.ZoomFactor + centerY;
            return new Point(zoomedX, zoomedY);

        }

        /// <summary>
        /// Safe to call when no adorner exists; the field is nulled so AddCropAdorner can tell.
        /// </summary>
        private void RemoveCropAdorner()
        {
            if (croppingAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(CameraImageContainer).Remove(croppingAdorner);
                croppingAdorner = null;
            }
        }

        /// <summary>
        /// Any previous adorner is removed first, so at most one is attached and only one
        /// CropChanged subscription is live.
        /// </summary>
        private void AddCropAdorner()
        {
            RemoveCropAdorner();

            // The starting rectangle is inset 20% on each side. A 500 x 400 container gives
            // Rect(100, 80, 300, 240).
            double L = CameraImageContainer.Width * 0.2;
            double T = CameraImageContainer.Height * 0.2;
            double W = CameraImageContainer.Width * 0.6;
            double H = CameraImageContainer.Height * 0.6;
            // A container with no positive size gets no adorner, and croppingAdorner stays null.
            if (W <= 0)
            {
                return;
            }
            if (H <= 0)
            {
                return;
            }
            Rect r = new Rect(L, T, W, H);

            croppingAdorner = new CroppingAdorner(CameraImageContainer, r);

            AdornerLayer.GetAdornerLayer(CameraImageContainer).Add(croppingAdorner);

            croppingAdorner.CropChanged += new RoutedEventHandler(croppingAdorner_CropChanged);
        }

        private void croppingAdorner_CropChanged(object sender, RoutedEventArgs e)
        {
            // Width and height are taken as absolute values and truncated to whole pixels; edges
            // at 100 and 400.7 give 300.
            cameraVM.FiducialWidth = (int)Math.Abs(croppingAdorner.ClippingRectangle.Right - croppingAdorner.ClippingRectangle.Left);
            cameraVM.FiducialHeight = (int)Math.Abs(croppingAdorner.ClippingRectangle.Bottom - croppingAdorner.ClippingRectangle.Top);
        }

        /// <summary>
        /// Places a dashed tick at each end of the line, perpendicular to it, in unzoomed
        /// coordinates that CreateMeasuringLine then maps to the screen.
        /// </summary>
        private void CreatePerpendicularLines()
        {
            var doubleCollection = new DoubleCollection(dashArray);
            // Equal endpoints would make distPoints zero and the division undefined, so that case
            // is handled in the else branch.
            if (startPos != currentPos)
            {
                double diffPointHoriz = startPos.X - currentPos.X;
                double diffPointVert = startPos.Y - currentPos.Y;
                // Scaling by the zoom makes perpendicularLength / distPoints times the unit normal
                // equal 40 / zoom in unzoomed units, which becomes 40 screen pixels after
                // ZoomedPoint.
                double distPoints = (Math.Sqrt(diffPointHoriz * diffPointHoriz + diffPointVert * diffPointVert)) * cameraVM.ZoomFactor;

                // (-dy, dx) is perpendicular to the line. Example at zoom 1, start (100,100),
                // current (200,100): dx = -100, dy = 0, so the tick runs from (100,60) to
                // (100,140).
                leftVectorLine.X1 = perpendicularLength * -diffPointVert / distPoints + startPos.X;
                leftVectorLine.Y1 = perpendicularLength * diffPointHoriz / distPoints + startPos.Y;
                leftVectorLine.X2 = perpendicularLength * diffPointVert / distPoints + startPos.X;
                leftVectorLine.Y2 = perpendicularLength * -diffPointHoriz / distPoints + startPos.Y;
                leftVectorLine.StrokeThickness = 1;
                leftVectorLine.StrokeDashOffset = dashOffset;
                leftVectorLine.StrokeDashArray = doubleCollection;
                vectorLineVisble = Visibility.Visible;
                CreateMeasuringLine(leftVectorLine);

                rightVectorLine.X1 = perpendicularLength * -diffPointVert / distPoints + currentPos.X;
                rightVectorLine.Y1 = perpendicularLength * diffPointHoriz / distPoints + currentPos.Y;
                rightVectorLine.X2 = perpendicularLength * diffPointVert / distPoints + currentPos.X;
                rightVectorLine.Y2 = perpendicularLength * -diffPointHoriz / distPoints + currentPos.Y;
                rightVectorLine.StrokeThickness = 1;
                rightVectorLine.StrokeDashOffset = dashOffset;
                rightVectorLine.StrokeDashArray = doubleCollection;
                CreateMeasuringLine(rightVectorLine);
            }
            else
            {
                // With no length there is no direction, so each tick is collapsed to a single
                // point at its previous second end.
                leftVectorLine.StrokeDashOffset = dashOffset;
                leftVectorLine.StrokeDashArray = doubleCollection;
                leftVectorLine.X1 = leftVectorLine.X2;
                leftVectorLine.Y1 = leftVectorLine.Y2;
                rightVectorLine.X1 = rightVectorLine.X2;
                rightVectorLine.Y1 = rightVectorLine.Y2;
                vectorLineVisble = Visibility.Visible;
                CreateMeasuringLine(leftVectorLine);
                CreateMeasuringLine(rightVectorLine);
            }
        }

        /// <summary>
        /// Adds the tick to the container on the first call and updates it afterwards. A null
        /// Stroke marks a line that has not been added yet, so it is added exactly once.
        /// </summary>
        private void CreateMeasuringLine(Line vector)
        {
            Point startingPoint = new Point();
            Point endingPoint = new Point();
            startingPoint.X = vector.X1;
            startingPoint.Y = vector.Y1;
            endingPoint.X = vector.X2;
            endingPoint.Y = vector.Y2;

            if (vector.Stroke is null)
            {
                vector.Stroke = Brushes.LimeGreen;
                vector.X1 = ZoomedPoint(startingPoint).X;
                vector.X2 = ZoomedPoint(endingPoint).X;
                vector.Y1 = ZoomedPoint(startingPoint).Y;
                vector.Y2 = ZoomedPoint(endingPoint).Y;
                vector.StrokeThickness = 2;
                vector.Visibility = vectorLineVisble;
                CameraImageContainer.Children.Add(vector);
            }
            else
            {
                // Only the two end ticks use the highlight flags; any other line passed here keeps
                // its stroke.
                if (vector == leftVectorLine)
                {
                    vector.Stroke = highlightLeft ? Brushes.Yellow : Brushes.LimeGreen;
                }
                else if (vector == rightVectorLine)
                {
                    vector.Stroke = highlightRight ? Brushes.Yellow : Brushes.LimeGreen;
                }
                vector.X1 = ZoomedPoint(startingPoint).X;
                vector.X2 = ZoomedPoint(endingPoint).X;
                vector.Y1 = ZoomedPoint(startingPoint).Y;
                vector.Y2 = ZoomedPoint(endingPoint).Y;
                vector.Visibility = vectorLineVisble;
            }
        }

        /// <summary>
        /// Same lazy add-once pattern as the overload above, applied to the dashed measuring line,
        /// which is always drawn in lime green.
        /// </summary>
        private void CreateMeasuringLine(Point startingPoint, Point endingPoint)
        {
            var doubleCollection = new DoubleCollection(dashArray);
            if (measureLine.Stroke is null)
            {
                measureLine.Stroke = Brushes.LimeGreen;
                measureLine.X1 = ZoomedPoint(startingPoint).X;
                measureLine.X2 = ZoomedPoint(endingPoint).X;
                measureLine.Y1 = ZoomedPoint(startingPoint).Y;
                measureLine.Y2 = ZoomedPoint(endingPoint).Y;
                measureLine.StrokeDashOffset = dashOffset;
                measureLine.StrokeDashArray = doubleCollection;
                measureLine.StrokeThickness = 2;
                CameraImageContainer.Children.Add(measureLine);
            }
            else
            {
                measureLine.StrokeDashOffset = dashOffset;
                measureLine.StrokeDashArray = doubleCollection;
                measureLine.Stroke = Brushes.LimeGreen;
                measureLine.X1 = ZoomedPoint(startingPoint).X;
                measureLine.X2 = ZoomedPoint(endingPoint).X;
                measureLine.Y1 = ZoomedPoint(startingPoint).Y;
                measureLine.Y2 = ZoomedPoint(endingPoint).Y;
            }
        }

        /// <summary>
        /// Converts a pixel distance in unzoomed coordinates to a physical length, scaling X and Y
        /// by the machine's separate per-pixel values before combining them.
        /// </summary>
        private double Distance(Point startingPoint, Point endingPoint)
        {
            double ifovX = cameraVM.Server.ConnectedMachine.PixelMilsx;
            double ifovY = cameraVM.Server.ConnectedMachine.PixelMilsy;
            double  unitConverter;
            
            //In case someone attempts to measure before calibration
            if (ifovX == 0 || ifovY == 0)
            {
                ifovY = 0.3937;
                ifovX = 0.3937;
            }

            // 0.0254 turns mils into millimetres, matching the unit label chosen in
            // DistanceMeasure.
            if (cameraVM.Server.SystemSettings.Metric)
                unitConverter = 0.0254;
            else
                unitConverter = 1;

            // Example in mils with both per-pixel values at 1: points 10 px apart horizontally
            // give 10 * 1 * 1 * 4 = 40, or 1.016 in millimetres.
            double diffX = (Math.Abs(startingPoint.X - endingPoint.X) * ifovX * unitConverter) * 4;
            double diffY = (Math.Abs(startingPoint.Y - endingPoint.Y) * ifovY * unitConverter) * 4;

            return (Math.Sqrt(diffX * diffX + diffY * diffY));
        }

        /// <summary>
        /// Returns the length between the two points passed, but the displayed text always
        /// describes startPos to currentPos. This lets the click handler compare distances without
        /// changing what is shown.
        /// </summary>
        public double DistanceMeasure(Point startingPoint, Point endingPoint)
        {
            double length = Distance(startingPoint, endingPoint);

            // The displayed text shows both endpoints to one decimal place and the length in mm or
            // mils.
            double distX = Distance(startPos, currentPos);
            string unit = cameraVM.Server.SystemSettings.Metric ? "mm" : "mils";
            cameraVM.LengthString = $"Start: ({startPos.X:0.0}, {startPos.Y:0.0})" +
                "\n" + $"End:  ({currentPos.X:0.0}, {currentPos.Y:0.0})" +
                "\n" + "Distance: " + $"{distX:0.0}" + " " + unit;

            return length;
        }
    }
}
