using System.Collections.Generic;

namespace CommonCS
{
    /// <summary>
    /// A point of two numbers of one type (mils, tile column and row...), equal to another of the same X and Y, so it
    /// serves as a key of sets and dictionaries.
    /// </summary>
    public struct PointT<T>
    {
        public PointT(T x, T y)
        {
            X = x;
            Y = y;
        }

        public T X { get; }
        public T Y { get; }

        public override bool Equals(object obj)
        {
            return obj is PointT<T> && this == (PointT<T>)obj;
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(X) * 31 + EqualityComparer<T>.Default.GetHashCode(Y);
        }

        public static bool operator ==(PointT<T> a, PointT<T> b)
        {
            return EqualityComparer<T>.Default.Equals(a.X, b.X) && EqualityComparer<T>.Default.Equals(a.Y, b.Y);
        }

        public static bool operator !=(PointT<T> a, PointT<T> b)
        {
            return !(a == b);
        }
    }
}
