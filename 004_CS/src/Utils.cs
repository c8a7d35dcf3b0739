using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Newtonsoft.Json;

namespace CommonCS
{
    /// <summary>
    /// Helpers shared by the programs' view models and views: replies of the control service, times, the view-model
    /// graph, and WPF behaviours (dragging a window, remembering its place, text boxes, touch, flashing).
    /// </summary>
    public static class Utils
    {
        /// <summary>A property of a view model, with the view model it was found on.</summary>
        public class PropAndVM
        {
            public PropertyInfo Prop;
            public ViewModelBaseNotifyAll VM;
        }

        /// <summary>
        /// Walks the view models reachable from root through properties whose type is a view model or a collection of
        /// view models (other getters are not called), and adds every public property of each view model met.
        /// </summary>
        public static void GetProps(object root, HashSet<PropAndVM> props)
        {
            GetProps(root, props, new HashSet<object>(new SameObject()));
        }

        private static void GetProps(object obj, HashSet<PropAndVM> props, HashSet<object> visited)
        {
            if (obj == null || !visited.Add(obj))
                return;
            var vm = obj as ViewModelBaseNotifyAll;
            foreach (PropertyInfo prop in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.GetIndexParameters().Length > 0)
                    continue;
                if (vm != null)
                    props.Add(new PropAndVM { Prop = prop, VM = vm });
                if (!prop.CanRead)
                    continue;
                if (typeof(ViewModelBaseNotifyAll).IsAssignableFrom(prop.PropertyType))
                    GetProps(prop.GetValue(obj, null), props, visited);
                else if (HoldsViewModels(prop.PropertyType))
                {
                    var items = (IEnumerable)prop.GetValue(obj, null);
                    if (items != null)
                        foreach (object item in items.Cast<object>().ToList())
                            GetProps(item, props, visited);
                }
            }
        }

        private static bool HoldsViewModels(Type type)
        {
            return type.GetInterfaces().Concat(new[] { type })
                .Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                          && typeof(ViewModelBaseNotifyAll).IsAssignableFrom(i.GetGenericArguments()[0]));
        }

        private class SameObject : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        /// <summary>
        /// The record of a reply: the first object of a JSON array, or the JSON object. An empty array or a reply that
        /// is not JSON gives an empty record; no reply (null) gives null.
        /// </summary>
        public static KVS GetKVSReply(string reply)
        {
            if (reply == null)
                return null;
            try
            {
                if (reply.TrimStart().StartsWith("["))
                    return JsonConvert.DeserializeObject<List<KVS>>(reply)?.FirstOrDefault() ?? new KVS();
                return JsonConvert.DeserializeObject<KVS>(reply) ?? new KVS();
            }
            catch (JsonException)
            {
                return new KVS();
            }
        }

        /// <summary>A job's time as hours:minutes:seconds, e.g. "1:02:03" or "0:00:45".</summary>
        public static string SecondsToJobTimeString(long seconds)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        private const uint FLASHW_ALL = 3; // the caption and the taskbar button

        [DllImport("user32.dll")]
        private static extern bool FlashWindowEx(ref FLASHWINFO info);

        /// <summary>Flashes the window's caption and taskbar button that many times.</summary>
        public static void FlashWindow(Window window, int count)
        {
            var info = new FLASHWINFO { hwnd = new WindowInteropHelper(window).Handle, dwFlags = FLASHW_ALL, uCount = (uint)count };
            info.cbSize = (uint)Marshal.SizeOf(info);
            FlashWindowEx(ref info);
        }

        public static bool HasTouchInput()
        {
            return Tablet.TabletDevices.Cast<TabletDevice>().Any(device => device.Type == TabletDeviceType.Touch);
        }

        /// <summary>
        /// The window moves with the mouse dragged (left button) on any part of it that does not take the mouse itself,
        /// once the mouse has moved more than threshold pixels.
        /// </summary>
        public static void AddBehavior_Draggable(this Window window, int threshold = 0)
        {
            AddBehavior_DraggableThroughVisualTree(window, threshold);
        }

        /// <summary>
        /// Dragging the element (left button, more than threshold pixels) moves the window that holds it, found through
        /// the visual tree when the drag starts.
        /// </summary>
        public static void AddBehavior_DraggableThroughVisualTree(FrameworkElement element, int threshold = 0)
        {
            Point? pressedAt = null;
            element.MouseLeftButtonDown += (sender, args) => pressedAt = args.GetPosition(element);
            element.MouseLeftButtonUp += (sender, args) => pressedAt = null;
            element.MouseMove += (sender, args) =>
            {
                if (pressedAt == null)
                    return;
                Vector moved = args.GetPosition(element) - pressedAt.Value;
                if (args.LeftButton != MouseButtonState.Pressed)
                    pressedAt = null;
                else if (Math.Abs(moved.X) > threshold || Math.Abs(moved.Y) > threshold)
                {
                    pressedAt = null;
                    Window.GetWindow(element)?.DragMove();
                }
            };
        }

        /// <summary>
        /// The window opens where and as (normal or maximized) it was last closed: kept in the user's PELVEBEX folder,
        /// in "&lt;window class&gt;.position".
        /// </summary>
        public static void AddBehavior_RememberPosition(Window window)
        {
            string file = Path.Combine(cu.GetPELVEBEXDataDirectory(), window.GetType().Name + ".position");
            if (File.Exists(file))
            {
                string[] stateAndPlace = File.ReadAllText(file).Split(';');
                Rect place = Rect.Parse(stateAndPlace[1]);
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = place.Left;
                window.Top = place.Top;
                window.Width = place.Width;
                window.Height = place.Height;
                window.WindowState = (WindowState)Enum.Parse(typeof(WindowState), stateAndPlace[0]);
            }
            window.Closing += (sender, args) =>
            {
                WindowState state = window.WindowState == WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
                File.WriteAllText(file, state + ";" + window.RestoreBounds.ToString(CultureInfo.InvariantCulture));
            };
        }

        public static void CloseParentWindow(FrameworkElement element)
        {
            Window.GetWindow(element)?.Close();
        }

        /// <summary>Writes the text box's text to its binding source.</summary>
        public static void UpdateTextBox(TextBox textBox)
        {
            var binding = textBox.GetBindingExpression(TextBox.TextProperty);
            if (binding != null)
                binding.UpdateSource();
        }

        /// <summary>Writes the text box's text to its binding source when the text box loses keyboard focus.</summary>
        public static void AddBehavior_TextBoxUpdateSourceOnFocusLost(TextBox textBox)
        {
            textBox.LostKeyboardFocus += (sender, args) => UpdateTextBox(textBox);
        }
    }
}
