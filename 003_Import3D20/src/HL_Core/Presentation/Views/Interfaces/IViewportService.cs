/*
 * Contract for a service that drives a Helix 3D viewport. It holds the model, viewport, grid lines
 * and bounding box, shifts the model by separate X, Y and Z offsets, and accepts or cancels a
 * slice.
 */
using HelixToolkit.Wpf;
using System.Windows.Media.Media3D;

namespace Import3D
{
    public interface IViewportService
    {
        void ZoomExtents();
        void ChangeColor();
        void ResetTransforms();

        void SetXOffset(double offset);

        void SetYOffset(double offset);

        void SetZOffset(double offset);
        
        bool AcceptSlice(string modelName, string axisName, double axisValue, string axisUnits);
        void CancelSlice();

        MainWindow TheMainWindow { get; set; }
        Model3D Model { get; set; }
        HelixViewport3D Viewport { get; set; }
        GridLinesVisual3D GridLines { get; set; }
        double UnitsPerTick { get; }
        Rect3D BoundingBox { get; set; }
    }

}
