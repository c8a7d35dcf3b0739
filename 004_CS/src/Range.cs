namespace CommonCS
{
    /// <summary>A span of numbers, from From to To (a ruler's inches, a field's width).</summary>
    public struct Range
    {
        public Range(double from, double to)
        {
            From = from;
            To = to;
        }

        public double From { get; }
        public double To { get; }
    }
}
