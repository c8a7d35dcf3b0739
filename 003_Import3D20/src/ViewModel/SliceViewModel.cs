using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Import3D.ViewModel
{
    /// <summary>
    /// The accepted slice's outlines in the print job's device units, to be placed in the engraver's field.
    /// </summary>
    public class SliceViewModel : ISliceViewModel
    {
        readonly float _fieldWidth;
        readonly float _fieldHeight;

        public SliceViewModel(float fieldWidthDeviceUnits, float fieldHeightDeviceUnits)
        {
            _fieldWidth = fieldWidthDeviceUnits;
            _fieldHeight = fieldHeightDeviceUnits;
        }

        public List<List<PointF>> PolylinesDeviceUnits { get; } = new List<List<PointF>>();

        /// <summary>
        /// Moves the outlines to the field's top left corner, turned so the model's up (second coordinate) points up
        /// on the page, whose Y runs down, and shrinks them to fit the field when they are larger.
        /// </summary>
        public void NormalizePoints()
        {
            var points = PolylinesDeviceUnits.SelectMany(polyline => polyline).ToList();
            if (points.Count == 0) return;
            float left = points.Min(p => p.X), top = points.Max(p => p.Y);
            float width = points.Max(p => p.X) - left, height = top - points.Min(p => p.Y);
            float scale = Math.Min(1f, Math.Min(width > 0 ? _fieldWidth / width : 1f, height > 0 ? _fieldHeight / height : 1f));
            foreach (var polyline in PolylinesDeviceUnits)
                for (int i = 0; i < polyline.Count; i++)
                    polyline[i] = new PointF((polyline[i].X - left) * scale, (top - polyline[i].Y) * scale);
        }
    }
}
