using System;
using System.Windows;
using System.Windows.Controls;

namespace Control.View.Controls {
	/// <summary>
	/// A panel laid out like UniformGrid, with GapX and GapY between cells. A Rows or Columns value
	/// of 0 is computed from the number of non-collapsed children.
	/// </summary>
	public class UniformGrid1: Panel {
		private int _rows;
		private int _columns;

		// Constructor(s)
		public UniformGrid1() {
		}

		#region FirstColumn

		/// <summary>
		/// FirstColumn is used in determining Columns and Rows when one of them is 0 and
		/// in positioning of children.
		/// </summary>
		public static readonly DependencyProperty FirstColumnProperty = DependencyProperty.Register(nameof(FirstColumn), typeof(int), typeof(UniformGrid1),
			new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure), ValidateFirstColumn);
		public int FirstColumn {
			get {
				return (int)GetValue(FirstColumnProperty);
			}
			set {
				SetValue(FirstColumnProperty, value);
			}
		}
		/// <summary>
		/// Negative values fail validation, so setting one throws ArgumentException. Columns and
		/// Rows follow the same rule.
		/// </summary>
		private static bool ValidateFirstColumn(object o) {
			int value = (int)o;
			return value >= 0;
		}
		#endregion //FirstColumn

		#region Columns

		/// <summary>
		/// Columns DependencyProperty
		/// </summary>
		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int),
			typeof(UniformGrid1), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure),
			ValidateColumns);

		/// <summary>
		/// The number of Columns.
		/// </summary>
		public int Columns {
			get {
				return (int)GetValue(ColumnsProperty);
			}
			set {
				SetValue(ColumnsProperty, value);
			}
		}
		private static bool ValidateColumns(object o) {
			int value = (int)o;
			return value >= 0;
		}
		#endregion //Columns

		#region Rows

		/// <summary>
		/// Rows DependencyProperty
		/// </summary>
		public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(int), typeof(UniformGrid1),
			new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure), ValidateRows);

		/// <summary>
		/// The number of Rows.
		/// </summary>
		public int Rows {
			get {
				return (int)GetValue(RowsProperty);
			}
			set {
				SetValue(RowsProperty, value);
			}
		}
		private static bool ValidateRows(object o) {
			int value = (int)o;
			return value >= 0;
		}
		#endregion //Rows

		#region GapX

		/// <summary>
		/// GapX Dependency Property is the horizontal distance between the cells
		/// in the UniformGrid.  May be zero or greater.
		/// </summary>
		public static readonly DependencyProperty GapXProperty = DependencyProperty.Register(nameof(GapX), typeof(double), typeof(UniformGrid1),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure), ValidateGap);

		/// <summary>
		/// Shared by GapX and GapY. A negative gap fails validation and throws on set.
		/// </summary>
		private static bool ValidateGap(object o) {
			double value = (double)o;
			return value >= 0.0;
		}

		/// <summary>
		/// GapX is the horizontal distance between the cells in the UniformGrid.
		/// May be zero or greater.
		/// </summary>
		public double GapX {
			get {
				return (double)GetValue(GapXProperty);
			}
			set {
				SetValue(GapXProperty, value);
			}
		}
		#endregion //GapX

		#region GapY
		/// <summary>
		/// GapY property is the vertical distance between the cells
		/// in the UniformGrid.  May be zero or greater.
		/// </summary>
		public static readonly DependencyProperty GapYProperty = DependencyProperty.Register(nameof(GapY), typeof(double), typeof(UniformGrid1),
				   new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure), ValidateGap);
		public double GapY {
			get {
				return (double)GetValue(GapYProperty);
			}
			set {
				SetValue(GapYProperty, value);
			}
		}
		#endregion //GapY

		#region UniformGrid1 overrides for Panel virtuals

		/// <summary>
		/// Implemented for UniformGrid Specific Behavior.
		///
		/// FirstColumn has no effect in MeasureOverride.
		/// </summary>
		/// <param name="constraint">Constraint Size.</param>
		/// <returns>Desired Size.</returns>
		protected override Size MeasureOverride(Size constraint) {
			// Must run first. It fills _rows and _columns, which ArrangeOverride also reuses
			// without recomputing.
			UpdateComputedValues();

			// Only the gaps between cells count, so 4 columns with GapX 5 add 15.
			var gapX = (_columns - 1) * GapX;
			var gapY = (_rows - 1) * GapY;

			// Each child gets an equal share of the remaining space, at least 1. A width of 215
			// gives (215 - 15) / 4 = 50.
			var childConstraint =
				new Size(Math.Max(1, (constraint.Width - gapX) / _columns), Math.Max(1, (constraint.Height - gapY) / _rows));
			double maxWidth = 0;
			double maxHeight = 0;

			for (int i = 0, count = InternalChildren.Count; i < count; i++) {
				UIElement child = InternalChildren[i];

				// measure the child
				child.Measure(childConstraint);

				// find the cell that can contain each child
				var size = child.DesiredSize;

				if (maxWidth < size.Width) {
					maxWidth = size.Width;
				}

				if (maxHeight < size.Height) {
					maxHeight = size.Height;
				}
			}

			// Every cell is sized to the largest child, so the desired size is that size times the
			// count plus the gaps.
			return new Size(maxWidth * _columns + gapX, maxHeight * _rows + gapY);
		}

		/// <summary>
		/// GapX and GapY are used to separate columns and rows instead of directly abutting the children.
		/// FirstColumn determines where the first row is placed.
		/// The CollapsedCount is reset when a row is completed.
		/// </summary>
		/// <param name="arrangeSize">Arrange Size.</param>
		/// <returns>The arranged size.</returns>
		protected override Size ArrangeOverride(Size arrangeSize) {
			double gapX = (_columns - 1) * GapX;
			double gapY = (_rows - 1) * GapY;

			// used to position child
			var rect =
				new Rect(0, 0, Math.Max(1, (arrangeSize.Width - gapX) / _columns), Math.Max(1, (arrangeSize.Height - gapY) / _rows));

			double cellWidth = rect.Width;

			// prOpposedPosition is used to stop the layout when a row is filled up
			double prOpposedPosition = arrangeSize.Width - 1;

			// Take care of FirstColumn
			rect.X += rect.Width * FirstColumn;

			// n.b. CollapsedCount is actually Visible Children Positioned in Row Count
			int collapsedCount = 0;

			foreach (UIElement child in InternalChildren) {
				// Before placing a child (n) for (n>0) add gap to rectangle origin
				if (collapsedCount != 0 && child.Visibility != Visibility.Collapsed) {
					rect.X += GapX;
				}

				// Collapsed children are still arranged at the current position, but they take no
				// cell.
				child.Arrange(rect);

				// Only for Visible Children.
				if (child.Visibility != Visibility.Collapsed) {
					rect.X += cellWidth;
					collapsedCount++;

					// Wrapping depends on width only. Children beyond the last row keep going
					// downward past arrangeSize.
					if (rect.X >= prOpposedPosition) {
						rect.Y += rect.Height + GapY;
						rect.X = 0;

						// Continue for all children (painting overlaps if is overfilled).
						collapsedCount = 0;
					}
				}
			}

			return arrangeSize;
		}

		/// <summary>
		/// Update cached Columns and Rows values - computing if necessary
		/// </summary>
		private void UpdateComputedValues() {
			// See: http://msdn.microsoft.com/en-us/library/system.windows.controls.uniformgrid.aspx
			// For Properties FirstColumn, Columns, Rows:
			// Equal to 0 indicates the corresponding dimension is Auto.

			_columns = Columns;
			_rows = Rows;

			// See ArrangeOverride for Required implementation of FirstColumn
			// Although legal in setting this property, you can't assign a value less
			// than 0 or equal to/greater than Columns.
			if (FirstColumn >= _columns) {
				FirstColumn = 0;
			}

			// When both Rows and Columns are set, they are used as given, whatever the child
			// count.
			if (_rows == 0 || _columns == 0) {
				int nonCollapsedCount = 0;

				for (int i = 0, count = InternalChildren.Count; i < count; i++) {
					UIElement child = InternalChildren[i];

					if (child.Visibility != Visibility.Collapsed) {
						nonCollapsedCount++;
					}
				}

				// Not possible to determine a dimension - calculate a new one
				if (nonCollapsedCount == 0) {
					// With no visible children, the count is taken as one. This keeps computed
					// dimensions at least 1, so the divisions in measure and arrange never divide
					// by 0.
					nonCollapsedCount = 1;
				}

				if (_rows == 0) {
					if (_columns > 0) {
						// Ceiling division that includes the FirstColumn offset. For example, 7
						// children, FirstColumn 1 and 3 columns give (7 + 1 + 2) / 3 = 3 rows.
						_rows = (nonCollapsedCount + FirstColumn + (_columns - 1)) / _columns;
						return;
					} else {
						// determine the new row/columns count from the number of children that
						// are not collapsed.
						_rows = (int)Math.Sqrt(nonCollapsedCount);

						if (_rows * _rows < nonCollapsedCount) {
							_rows++;
						}

						_columns = _rows;
						return;
					}
				} else if (_columns == 0) {
					// Ceiling division without FirstColumn. For example, 7 children in 2 rows give
					// 4 columns.
					_columns = (nonCollapsedCount + (_rows - 1)) / _rows;
					return;
				}
			}
		}
		#endregion //UniformGrid1 overrides
	}
}
