using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json;

namespace CommonCS
{
    /// <summary>
    /// Common utilities: logging through System.Diagnostics.Trace, limiting a value to a range, byte arrays and streams,
    /// the per-user data folder, and finding elements in a WPF visual tree.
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

        /// <summary>Traces an error that is not shown to the user: what was being done, and the exception with its stack.</summary>
        public static void ShowErrorTrace(string doing, Exception ex)
        {
            "Error".log(doing + ": " + ex);
        }

        public static T Limit<T>(this T value, T min, T max) where T : IComparable
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        /// <summary>True in a Debug build.</summary>
        public static bool IsDebug()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        public static Visibility ToVisibility(this bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public static string ToJsonString(this uint value)
        {
            return JsonConvert.ToString(value);
        }

        /// <summary>The arrays one after the other in one array.</summary>
        public static byte[] Combine(params byte[][] arrays)
        {
            var result = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                Buffer.BlockCopy(array, 0, result, offset, array.Length);
                offset += array.Length;
            }
            return result;
        }

        public static void Write(this Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The user's PELVEBEX folder (LocalApplicationData\PELVEBEX), created when it is not there.</summary>
        public static string GetPELVEBEXDataDirectory()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PELVEBEX");
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Every element below this one in the visual tree, depth first.</summary>
        public static IEnumerable<DependencyObject> EnumerateChildren(this DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (DependencyObject grandChild in child.EnumerateChildren())
                    yield return grandChild;
            }
        }

        /// <summary>The first element of that type below this one in the visual tree (depth first), or null.</summary>
        public static T GetFirstChildOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            return parent.EnumerateChildren().OfType<T>().FirstOrDefault();
        }

        /// <summary>The nearest element of that type above this one in the visual tree, or null.</summary>
        public static T GetFirstParentOfType<T>(this DependencyObject child) where T : DependencyObject
        {
            for (DependencyObject parent = VisualTreeHelper.GetParent(child); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T)
                    return (T)parent;
            }
            return null;
        }
    }
}
