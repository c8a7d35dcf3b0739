/*
 * Groups a window's WindowState with its bounding Rect.
 */
using System.Windows;

namespace Import3D
{
    public class WindowPosition
    {
        public WindowState State;
        public Rect Pos;
    }
}
