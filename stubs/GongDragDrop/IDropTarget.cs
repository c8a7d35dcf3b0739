// Stand-in for gong-wpf-dragdrop's IDropTarget, IDropInfo and IDragInfo (not served by any registry): what a drop
// handler (Control's PrintQueue) is handed while items are dragged over a list and when they are dropped on it.
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        /// <summary>Items are dragged over the target: set dropInfo.Effects to what a drop there would do (None: refused).</summary>
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        /// <summary>The drag started from a list with DragDrop.IsDragSource; null when the data come from elsewhere.</summary>
        IDragInfo DragInfo { get; }

        /// <summary>The index in the target list before which the items go (its count: at the end).</summary>
        int InsertIndex { get; }

        DragDropEffects Effects { get; set; }
    }

    public interface IDragInfo
    {
        /// <summary>The items dragged: the source list's selected items, in the list's order, when the drag started on one of them.</summary>
        IEnumerable SourceItems { get; }
    }
}
