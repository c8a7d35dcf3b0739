// Stand-in: ZedGraph, the charting library ServoGUI draws its graphs with, which no registry serves. It holds only the
// members ServoGUI calls, and draws for real: the pane and chart fills, the title, the X, Y and Y2 axes with linear or
// logarithmic scales (their tics, labels, titles and grids), the curves with their symbols, and the legend.
// There is no ZedGraph.Label type: ServoGUI's files use "Label" for the Windows Forms one.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ZedGraph
{
    public enum SymbolType { Default, None, Circle, Square, Diamond, Triangle, HDash }

    public enum LegendPos { Right, BottomCenter }

    public enum AlignP { Inside }

    public enum AxisType { Linear, Log }

    public class FontSpec
    {
        public FontSpec(float size, bool isBold)
        {
            Size = size;
            IsBold = isBold;
        }

        public float Size { get; set; }
        public bool IsBold { get; set; }
        /// <summary>
        /// The alignment and the drop shadow take effect only on the pane title in this stub, while
        /// ZedGraph applies them wherever the FontSpec is used.
        /// </summary>
        public StringAlignment StringAlignment { get; set; } = StringAlignment.Center;
        public bool IsDropShadow { get; set; }
        public Color DropShadowColor { get; set; } = Color.Black;
        public Color FontColor { get; set; } = Color.Black;
    }

    /// <summary>
    /// A title: the pane's or an axis'.
    /// </summary>
    public class GapLabel
    {
        public GapLabel(float size)
        {
            FontSpec = new FontSpec(size, true);
        }

        public string Text { get; set; } = "";
        public FontSpec FontSpec { get; }
    }

    /// <summary>
    /// A gradient from the first colour to the second, at the angle given in degrees.
    /// </summary>
    public class Fill
    {
        private readonly Color color1;
        private readonly Color color2;
        private readonly float angle;

        public Fill(Color color1, Color color2, float angle)
        {
            this.color1 = color1;
            this.color2 = color2;
            this.angle = angle;
        }

        internal void Draw(Graphics g, RectangleF rect)
        {
            using (var brush = new LinearGradientBrush(rect, color1, color2, angle))
            {
                g.FillRectangle(brush, rect);
            }
        }
    }

    public class Chart
    {
        public Fill Fill { get; set; } = new Fill(Color.White, Color.LightGoldenrodYellow, 45f);
    }

    public class Legend
    {
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// This stub defaults to Right, while ZedGraph's legend defaults to the top of the pane.
        /// </summary>
        public LegendPos Position { get; set; } = LegendPos.Right;
    }

    /// <summary>
    /// This stub never draws minor tics on any axis, so IsOpposite here is only stored, while
    /// ZedGraph draws minor tics between the major ones.
    /// </summary>
    public class MinorTic
    {
        public bool IsOpposite { get; set; } = true;
    }

    public class MajorTic : MinorTic
    {
    }

    public class MajorGrid
    {
        public bool IsVisible { get; set; }
        public bool IsZeroLine { get; set; }
        public float PenWidth { get; set; } = 1f;
    }

    /// <summary>
    /// An axis' range: set bounds stay, the others follow the data (AxisChange) until RestoreScale.
    /// </summary>
    public class Scale
    {
        private double min;
        private double max = 1;
        internal bool MinAuto = true;
        internal bool MaxAuto = true;
        internal double Step = 0.2;

        public double Min
        {
            get { return min; }
            set { min = value; MinAuto = false; }
        }

        public double Max
        {
            get { return max; }
            set { max = value; MaxAuto = false; }
        }

        public FontSpec FontSpec { get; } = new FontSpec(10, false);
        /// <summary>
        /// This value is only stored: the tic labels sit in the same place whatever it holds, while
        /// ZedGraph aligns them by it.
        /// </summary>
        public AlignP Align { get; set; }

        /// <summary>
        /// Sets the bounds left to the data around it: on a linear axis to a step of 1, 2 or 5 times a power of ten,
        /// on a log axis to whole decades (a bound set at zero or below cannot be drawn there and follows the data).
        /// </summary>
        internal void Pick(double dataMin, double dataMax, bool log)
        {
            // This stub fits a step to a fifth of the range and gives no margin beyond it, while
            // ZedGraph's linear pick also widens the range by a grace fraction and can drop a
            // positive minimum to zero when it lies close to zero relative to the range.
            if (dataMin > dataMax)
            {
                dataMin = log ? 1 : 0;
                dataMax = log ? 10 : 1;
            }
            if (log)
            {
                if (MinAuto || min <= 0)
                    min = Math.Pow(10, Math.Floor(Math.Log10(dataMin)));
                if (MaxAuto || max <= min)
                    max = Math.Max(Math.Pow(10, Math.Ceiling(Math.Log10(dataMax))), min * 10);
                return;
            }
            if (dataMax - dataMin < 1e-12)
            {
                double pad = dataMin == 0 ? 1 : Math.Abs(dataMin) * 0.1;
                dataMin -= pad;
                dataMax += pad;
            }
            double lo = MinAuto ? dataMin : min;
            double hi = MaxAuto ? dataMax : max;
            Step = NiceStep((hi > lo ? hi - lo : 1) / 5);
            if (MinAuto)
                min = Math.Floor(lo / Step) * Step;
            if (MaxAuto)
                max = Math.Ceiling(hi / Step) * Step;
            if (max <= min)
                max = min + Step;
        }

        private static double NiceStep(double raw)
        {
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double normal = raw / magnitude;
            return (normal < 1.5 ? 1 : normal < 3.5 ? 2 : normal < 7.5 ? 5 : 10) * magnitude;
        }
    }

    public class Axis
    {
        internal Axis(bool isZeroLine)
        {
            MajorGrid.IsZeroLine = isZeroLine;
        }

        public GapLabel Title { get; } = new GapLabel(12);
        public Scale Scale { get; } = new Scale();
        public MajorTic MajorTic { get; } = new MajorTic();
        public MinorTic MinorTic { get; } = new MinorTic();
        public MajorGrid MajorGrid { get; } = new MajorGrid();
        public bool IsVisible { get; set; } = true;
        public AxisType Type { get; set; }

        internal bool IsLog
        {
            get { return Type == AxisType.Log; }
        }

        internal bool CanShow(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && (!IsLog || value > 0);
        }

        /// <summary>
        /// The pixel of a value, the range's ends falling on from and to (kept within what GDI+ can draw).
        /// </summary>
        internal float ToPixel(double value, float from, float to)
        {
            double lo = IsLog ? Math.Log10(Scale.Min) : Scale.Min;
            double hi = IsLog ? Math.Log10(Scale.Max) : Scale.Max;
            double pixel = from + ((IsLog ? Math.Log10(value) : value) - lo) / (hi - lo) * (to - from);
            return (float)Math.Max(-1e5, Math.Min(1e5, pixel));
        }

        /// <summary>
        /// The values of the major tics: the steps of a linear scale, the decades of a log scale.
        /// </summary>
        internal IEnumerable<double> Tics()
        {
            if (IsLog)
            {
                for (double v = Scale.Min; v <= Scale.Max * 1.0001; v *= 10)
                    yield return v;
                yield break;
            }
            for (long k = (long)Math.Ceiling(Scale.Min / Scale.Step - 1e-9); k * Scale.Step <= Scale.Max + Scale.Step * 1e-9; k++)
                yield return k * Scale.Step;
        }
    }

    public class Symbol
    {
        internal readonly SymbolType Type;
        private readonly Color color;

        public Symbol(SymbolType type, Color color)
        {
            Type = type;
            this.color = color;
        }

        internal void Draw(Graphics g, PointF p)
        {
            const float s = 3.5f;
            using (var pen = new Pen(color))
            {
                // SymbolType.Default and None both draw nothing in this stub, while in ZedGraph
                // Default draws its default symbol, a square.
                switch (Type)
                {
                    case SymbolType.Circle:
                        g.DrawEllipse(pen, p.X - s, p.Y - s, 2 * s, 2 * s);
                        break;
                    case SymbolType.Square:
                        g.DrawRectangle(pen, p.X - s, p.Y - s, 2 * s, 2 * s);
                        break;
                    case SymbolType.Diamond:
                        g.DrawPolygon(pen, new[] { new PointF(p.X, p.Y - s), new PointF(p.X + s, p.Y), new PointF(p.X, p.Y + s), new PointF(p.X - s, p.Y) });
                        break;
                    case SymbolType.Triangle:
                        g.DrawPolygon(pen, new[] { new PointF(p.X, p.Y - s), new PointF(p.X + s, p.Y + s), new PointF(p.X - s, p.Y + s) });
                        break;
                    case SymbolType.HDash:
                        g.DrawLine(pen, p.X - s, p.Y, p.X + s, p.Y);
                        break;
                }
            }
        }
    }

    public class CurveItem
    {
        internal readonly string Label;
        internal readonly double[] X;
        internal readonly double[] Y;

        public CurveItem(string label, double[] x, double[] y, Color color, SymbolType symbolType)
        {
            Label = label;
            X = x == null ? new double[0] : (double[])x.Clone();
            Y = y == null ? new double[0] : (double[])y.Clone();
            Color = color;
            Symbol = new Symbol(symbolType, color);
        }

        public Color Color { get; }
        public bool IsY2Axis { get; set; }
        public bool IsVisible { get; set; } = true;
        public Symbol Symbol { get; set; }
    }

    public class LineItem : CurveItem
    {
        public LineItem(string label, double[] x, double[] y, Color color, SymbolType symbolType) : base(label, x, y, color, symbolType)
        {
        }
    }

    public class CurveList : List<CurveItem>
    {
    }

    public class GraphPane
    {
        private const float Gap = 6;
        private const float TicLength = 5;
        private readonly FontSpec legendFont = new FontSpec(10, false);
        internal RectangleF Rect = new RectangleF(0, 0, 640, 480);

        public GapLabel Title { get; } = new GapLabel(16);
        public Axis XAxis { get; } = new Axis(false);
        public Axis YAxis { get; } = new Axis(true);
        public Axis Y2Axis { get; } = new Axis(true) { IsVisible = false };
        public CurveList CurveList { get; } = new CurveList();
        public Fill Fill { get; set; } = new Fill(Color.White, Color.LightGoldenrodYellow, 45f);
        public Chart Chart { get; } = new Chart();
        public Legend Legend { get; } = new Legend();
        public bool IsFontsScaled { get; set; } = true;

        public LineItem AddCurve(string label, double[] x, double[] y, Color color, SymbolType symbolType)
        {
            var curve = new LineItem(label, x, y, color, symbolType);
            CurveList.Add(curve);
            return curve;
        }

        /// <summary>
        /// Sets each axis' free bounds to the visible curves drawn against it.
        /// </summary>
        internal void AxisChange()
        {
            List<CurveItem> visible = CurveList.Where(c => c.IsVisible).ToList();
            Pick(XAxis, visible.Select(c => c.X));
            Pick(YAxis, visible.Where(c => !c.IsY2Axis).Select(c => c.Y));
            Pick(Y2Axis, visible.Where(c => c.IsY2Axis).Select(c => c.Y));
        }

        private static void Pick(Axis axis, IEnumerable<double[]> values)
        {
            double lo = double.PositiveInfinity;
            double hi = double.NegativeInfinity;
            foreach (double v in values.SelectMany(a => a).Where(axis.CanShow))
            {
                lo = Math.Min(lo, v);
                hi = Math.Max(hi, v);
            }
            axis.Scale.Pick(lo, hi, axis.IsLog);
        }

        /// <summary>
        /// Fonts shrink with the pane below a pane of 8 x 8 inches, as ZedGraph's do unless IsFontsScaled is off.
        /// </summary>
        private Font MakeFont(FontSpec spec)
        {
            // The scale is capped at 1 and the size never goes below 6, so fonts never grow past
            // their set size, while ZedGraph's factor has no cap and enlarges fonts on panes
            // larger than its base size.
            float scale = IsFontsScaled ? Math.Min(1f, (Rect.Width + Rect.Height) / 1536f) : 1f;
            return new Font(FontFamily.GenericSansSerif, Math.Max(6f, spec.Size * scale), spec.IsBold ? FontStyle.Bold : FontStyle.Regular);
        }

        private static string Format(double value)
        {
            // This stub prints labels in full with six significant digits, while ZedGraph by
            // default divides very large or very small labels by a power of ten and adds that
            // power to the axis title.
            return value.ToString("G6");
        }

        /// <summary>
        /// The chart's rectangle: the pane less the title, the legend and the axes' labels and titles.
        /// </summary>
        public RectangleF CalcChartRect(Graphics g)
        {
            AxisChange();
            RectangleF r = RectangleF.Inflate(Rect, -Gap, -Gap);
            if (Title.Text != "")
            {
                using (Font font = MakeFont(Title.FontSpec))
                {
                    float height = g.MeasureString(Title.Text, font).Height;
                    r.Y += height;
                    r.Height -= height;
                }
            }
            SizeF legend = LegendSize(g);
            if (Legend.Position == LegendPos.Right)
                r.Width -= legend.Width;
            else
                r.Height -= legend.Height;
            r.Height -= AxisSpace(g, XAxis);
            float left = AxisSpace(g, YAxis);
            r.X += left;
            r.Width -= left + AxisSpace(g, Y2Axis);
            return r;
        }

        private float AxisSpace(Graphics g, Axis axis)
        {
            if (!axis.IsVisible)
                return 0;
            using (Font title = MakeFont(axis.Title.FontSpec))
            using (Font labels = MakeFont(axis.Scale.FontSpec))
            {
                float space = TicLength + (axis.Title.Text == "" ? 0 : g.MeasureString(axis.Title.Text, title).Height);
                if (axis == XAxis)
                    return space + g.MeasureString("0", labels).Height;
                return space + axis.Tics().Select(v => g.MeasureString(Format(v), labels).Width).DefaultIfEmpty().Max();
            }
        }

        private List<CurveItem> LegendEntries()
        {
            return Legend.IsVisible ? CurveList.Where(c => c.IsVisible && !string.IsNullOrEmpty(c.Label)).ToList() : new List<CurveItem>();
        }

        private SizeF LegendSize(Graphics g)
        {
            List<CurveItem> entries = LegendEntries();
            if (entries.Count == 0)
                return SizeF.Empty;
            using (Font font = MakeFont(legendFont))
            {
                IEnumerable<float> widths = entries.Select(c => g.MeasureString(c.Label, font).Width + 30);
                float line = font.GetHeight(g);
                return Legend.Position == LegendPos.Right
                    ? new SizeF(widths.Max() + Gap, entries.Count * line + Gap)
                    : new SizeF(widths.Sum() + Gap, line + Gap);
            }
        }

        internal void Draw(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Fill.Draw(g, Rect);
            RectangleF chart = CalcChartRect(g);
            if (chart.Width < 2 || chart.Height < 2)
                return;
            Chart.Fill.Draw(g, chart);
            DrawTitle(g);
            DrawAxis(g, XAxis, chart);
            DrawAxis(g, YAxis, chart);
            DrawAxis(g, Y2Axis, chart);
            g.DrawRectangle(Pens.Black, chart.X, chart.Y, chart.Width, chart.Height);
            g.SetClip(chart);
            foreach (CurveItem curve in CurveList.Where(c => c.IsVisible))
                DrawCurve(g, curve, chart);
            g.ResetClip();
            DrawLegend(g, chart);
        }

        private void DrawTitle(Graphics g)
        {
            if (Title.Text == "")
                return;
            using (Font font = MakeFont(Title.FontSpec))
            using (var brush = new SolidBrush(Title.FontSpec.FontColor))
            using (var shadow = new SolidBrush(Title.FontSpec.DropShadowColor))
            {
                var format = new StringFormat { Alignment = Title.FontSpec.StringAlignment };
                var rect = new RectangleF(Rect.X + Gap, Rect.Y + Gap, Rect.Width - 2 * Gap, font.GetHeight(g) * 1.5f);
                if (Title.FontSpec.IsDropShadow)
                    g.DrawString(Title.Text, font, shadow, new RectangleF(rect.X + 2, rect.Y + 2, rect.Width, rect.Height), format);
                g.DrawString(Title.Text, font, brush, rect, format);
            }
        }

        /// <summary>
        /// Grid, tics and labels of an axis along its side of the chart (X below, Y left, Y2 right), then its title.
        /// </summary>
        private void DrawAxis(Graphics g, Axis axis, RectangleF chart)
        {
            if (!axis.IsVisible)
                return;
            bool x = axis == XAxis;
            float side = axis == Y2Axis ? 1 : -1;
            float edge = axis == Y2Axis ? chart.Right : chart.Left;
            float opposite = axis == Y2Axis ? chart.Left : chart.Right;
            using (Font labels = MakeFont(axis.Scale.FontSpec))
            using (Font title = MakeFont(axis.Title.FontSpec))
            using (var labelBrush = new SolidBrush(axis.Scale.FontSpec.FontColor))
            using (var titleBrush = new SolidBrush(axis.Title.FontSpec.FontColor))
            using (var grid = new Pen(Color.Gray, axis.MajorGrid.PenWidth) { DashStyle = DashStyle.Dash })
            {
                float labelSpace = 0;
                foreach (double v in axis.Tics())
                {
                    string text = Format(v);
                    SizeF size = g.MeasureString(text, labels);
                    if (x)
                    {
                        float px = axis.ToPixel(v, chart.Left, chart.Right);
                        if (axis.MajorGrid.IsVisible)
                            g.DrawLine(grid, px, chart.Top, px, chart.Bottom);
                        g.DrawLine(Pens.Black, px, chart.Bottom, px, chart.Bottom - TicLength);
                        if (axis.MajorTic.IsOpposite)
                            g.DrawLine(Pens.Black, px, chart.Top, px, chart.Top + TicLength);
                        g.DrawString(text, labels, labelBrush, px - size.Width / 2, chart.Bottom + 2);
                        labelSpace = Math.Max(labelSpace, size.Height);
                    }
                    else
                    {
                        float py = axis.ToPixel(v, chart.Bottom, chart.Top);
                        if (axis.MajorGrid.IsVisible)
                            g.DrawLine(grid, chart.Left, py, chart.Right, py);
                        g.DrawLine(Pens.Black, edge, py, edge - side * TicLength, py);
                        if (axis.MajorTic.IsOpposite)
                            g.DrawLine(Pens.Black, opposite, py, opposite + side * TicLength, py);
                        g.DrawString(text, labels, labelBrush, side < 0 ? edge - 2 - size.Width : edge + 2, py - size.Height / 2);
                        labelSpace = Math.Max(labelSpace, size.Width);
                    }
                }
                if (axis.MajorGrid.IsZeroLine && !axis.IsLog && axis.Scale.Min < 0 && axis.Scale.Max > 0)
                {
                    float zero = axis.ToPixel(0, x ? chart.Left : chart.Bottom, x ? chart.Right : chart.Top);
                    if (x)
                        g.DrawLine(Pens.Black, zero, chart.Top, zero, chart.Bottom);
                    else
                        g.DrawLine(Pens.Black, chart.Left, zero, chart.Right, zero);
                }
                if (axis.Title.Text == "")
                    return;
                var center = new StringFormat { Alignment = StringAlignment.Center };
                if (x)
                {
                    g.DrawString(axis.Title.Text, title, titleBrush, (chart.Left + chart.Right) / 2, chart.Bottom + 2 + labelSpace, center);
                    return;
                }
                GraphicsState state = g.Save();
                g.TranslateTransform(edge + side * (2 + labelSpace + TicLength), (chart.Top + chart.Bottom) / 2);
                g.RotateTransform(side < 0 ? -90 : 90);
                g.DrawString(axis.Title.Text, title, titleBrush, 0, -g.MeasureString(axis.Title.Text, title).Height, center);
                g.Restore(state);
            }
        }

        private void DrawCurve(Graphics g, CurveItem curve, RectangleF chart)
        {
            Axis y = curve.IsY2Axis ? Y2Axis : YAxis;
            var line = new List<PointF>();
            // Lines are 1.5 pixels wide in this stub, while ZedGraph's default line width is 1.
            using (var pen = new Pen(curve.Color, 1.5f))
            {
                for (int i = 0; i <= Math.Min(curve.X.Length, curve.Y.Length); i++)
                {
                    bool shown = i < curve.X.Length && i < curve.Y.Length && XAxis.CanShow(curve.X[i]) && y.CanShow(curve.Y[i]);
                    if (shown)
                    {
                        var p = new PointF(XAxis.ToPixel(curve.X[i], chart.Left, chart.Right), y.ToPixel(curve.Y[i], chart.Bottom, chart.Top));
                        line.Add(p);
                        curve.Symbol.Draw(g, p);
                        continue;
                    }
                    if (line.Count > 1)
                        g.DrawLines(pen, line.ToArray());
                    line.Clear();
                }
            }
        }

        private void DrawLegend(Graphics g, RectangleF chart)
        {
            List<CurveItem> entries = LegendEntries();
            if (entries.Count == 0)
                return;
            SizeF size = LegendSize(g);
            float x = Legend.Position == LegendPos.Right ? Rect.Right - size.Width : Rect.X + (Rect.Width - size.Width) / 2;
            float y = Legend.Position == LegendPos.Right ? chart.Top : Rect.Bottom - size.Height;
            g.FillRectangle(Brushes.White, x, y, size.Width - Gap, size.Height - Gap);
            g.DrawRectangle(Pens.Black, x, y, size.Width - Gap, size.Height - Gap);
            using (Font font = MakeFont(legendFont))
            {
                float line = font.GetHeight(g);
                foreach (CurveItem curve in entries)
                {
                    using (var pen = new Pen(curve.Color, 2))
                    {
                        g.DrawLine(pen, x + 4, y + Gap / 2 + line / 2, x + 24, y + Gap / 2 + line / 2);
                    }
                    g.DrawString(curve.Label, font, Brushes.Black, x + 27, y + Gap / 2);
                    float width = g.MeasureString(curve.Label, font).Width + 30;
                    if (Legend.Position == LegendPos.Right)
                        y += line;
                    else
                        x += width;
                }
            }
        }
    }
}
