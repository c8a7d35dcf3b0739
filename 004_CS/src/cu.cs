using System;

namespace CommonCS
{
    /// <summary>
    /// Common utilities: logging through System.Diagnostics.Trace, limiting a value to a range.
    /// </summary>
    public static class cu
    {
        public static void Trace(this string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }

        public static void log(this string category, string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(args.Length == 0 ? format : string.Format(format, args), category);
        }

        public static T Limit<T>(this T value, T min, T max) where T : IComparable
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }
    }
}
