/*
 * Contract for a slice held as polylines of PointF device-unit points.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Import3D.ViewModel
{
    public interface ISliceViewModel
    {
        List<List<PointF>> PolylinesDeviceUnits { get; }

        void NormalizePoints();
    }
}
