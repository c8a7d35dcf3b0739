using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Import3D.ViewModel;
using Xunit;

namespace Tests.Import3D
{
    public class SliceViewModelTests
    {
        static IEnumerable<PointF> Rounded(List<PointF> polyline)
        {
            return polyline.Select(p => new PointF((float)Math.Round(p.X), (float)Math.Round(p.Y)));
        }

        [Fact]
        public void OutlinesInModelMillimetresBecomeDeviceUnitsFromTheFieldCornerWithModelUpPointingUp()
        {
            // As AcceptSlice hands them on: the slice's points in millimetres times the view model's device units per millimetre.
            float perMillimetre = new MainViewModel(null, null).DeviceUnitsPerArtworkUnit;
            var slice = new SliceViewModel(32 * 16000f, 18 * 16000f);
            slice.PolylinesDeviceUnits.Add(new[] { new PointF(-12.7f, -6.35f), new PointF(12.7f, -6.35f), new PointF(0, 19.05f) }
                .Select(p => new PointF(p.X * perMillimetre, p.Y * perMillimetre)).ToList());
            slice.PolylinesDeviceUnits.Add(new List<PointF> { new PointF(0, 0), new PointF(0, 6.35f * perMillimetre) });

            slice.NormalizePoints();

            // An inch is 16000 device units; the page's Y runs down.
            Assert.Equal(new[] { new PointF(0, 16000), new PointF(16000, 16000), new PointF(8000, 0) }, Rounded(slice.PolylinesDeviceUnits[0]));
            Assert.Equal(new[] { new PointF(8000, 12000), new PointF(8000, 8000) }, Rounded(slice.PolylinesDeviceUnits[1]));
        }

        [Fact]
        public void OutlinesLargerThanTheFieldShrinkToFitItAndNoOutlinesStayNone()
        {
            var slice = new SliceViewModel(16000, 8000);
            slice.PolylinesDeviceUnits.Add(new List<PointF> { new PointF(0, 0), new PointF(64000, 16000) });

            slice.NormalizePoints();

            Assert.Equal(new[] { new PointF(0, 4000), new PointF(16000, 0) }, Rounded(slice.PolylinesDeviceUnits[0]));

            var empty = new SliceViewModel(16000, 8000);
            empty.NormalizePoints();
            Assert.Empty(empty.PolylinesDeviceUnits);
        }
    }
}
