/*
 * Shows nine small rectangles as a 3×3 grid of alignments over the control's edges and centre, and
 * keeps the index of the last one pressed in SelectedHandle. A press copies the rectangle's Tag
 * into SelectedHandle, and the property callback then repaints all of them so only the matching
 * one is filled.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Control.View.Controls {
	/// <summary>
	/// The left and right handles of a rectangle for editing.
	/// </summary>
	public partial class RelocationHandles : UserControl {
		//! Set this to control accented color
		public int SelectedHandle {
			get { return (int)GetValue(SelectedHandleProperty); }
			set { SetValue(SelectedHandleProperty, value); }
		}

		//! Event to update the selected handle
		private static readonly DependencyProperty SelectedHandleProperty = DependencyProperty.Register("SelectedHandle", typeof(int), typeof(RelocationHandles), new PropertyMetadata(0, SelectedHandleChangedCallback));
		/// <summary>
		/// Runs on each change: the rectangle whose Tag equals the new value gets parent's
		/// Foreground brush and every other one turns transparent, so -1 highlights none.
		/// </summary>
		private static void SelectedHandleChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args) {
			RelocationHandles ctrl = dependencyObject as RelocationHandles; if (ctrl == null) { return; }
			int handle = (int)args.NewValue;
			foreach (Rectangle rect in ctrl.rectangles) {
				rect.Fill = (int)(rect.Tag) == handle ? ctrl.parent.Foreground : Brushes.Transparent;
			}
		}

		//! Holds the corner draggers.
		public readonly List<Rectangle> rectangles = new List<Rectangle>();
		public RelocationHandles() {
			InitializeComponent();
			// Index i maps to row i/3 and column i%3; e.g. i=5 gives row 1, column 2, aligned
			// Center vertically and Right horizontally.
			for (int i = 0; i < 9; i++) {
				Rectangle rect = new Rectangle();
				int row = i/3, col = i%3;
				rect.VerticalAlignment = row == 0 ? VerticalAlignment.Top : row == 1 ? VerticalAlignment.Center : VerticalAlignment.Bottom;
				rect.HorizontalAlignment = col == 0 ? HorizontalAlignment.Left : col == 1 ? HorizontalAlignment.Center : HorizontalAlignment.Right;

				rect.Tag = i;
				rect.Cursor = System.Windows.Input.Cursors.Hand;
				rect.PreviewMouseDown += (sender,args) => {
					SelectedHandle = (int)rect.Tag;
					// Marking the press handled stops the routed mouse-down from going on to other
					// ordinary handlers.
					args.Handled = true;
				};

				// Outer-row and outer-column handles get -10 on their outer side, pushing them 10
				// px past the control's border; the middle row and column keep zero on that axis.
				rect.Margin = new Thickness(
					col == 0 ? -10 : 0,
					row == 0 ? -10 : 0,
					col == 2 ? -10 : 0,
					row == 2 ? -10 : 0
				);

				rectangles.Add(rect);
				LayoutRoot.Children.Add(rect);
				// -1 matches no Tag, so the control starts with no handle selected.
				SelectedHandle = -1;
			}
		}
	}
}
