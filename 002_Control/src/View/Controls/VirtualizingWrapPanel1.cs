using System.Windows.Controls;

namespace Control.View.Controls
{
    /// <summary>The thumbnails' panel: a virtualizing row of items that the view scrolls a line left or right.</summary>
    public class VirtualizingWrapPanel1 : VirtualizingStackPanel
    {
        public VirtualizingWrapPanel1()
        {
            Orientation = Orientation.Horizontal;
        }
    }
}
