/*
 * Draws a tick scale along one axis over the span RangeInches, numbered in inches or, when Metric
 * is set, centimetres. Changes to Metric, RangeInches or the control's size all go through
 * RebuildDelayed, which queues one idle-priority rebuild. Rebuild then fills RulerGrid with one
 * RulerElement or RulerElementVert per whole unit and shifts the grid so the range start sits at
 * the control's edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using CommonCS;
using Control.View.Elements;

namespace Control.View.Controls {
	/// <summary>
	/// Orientation is used to determine which dimension to range
	/// </summary>
	public partial class Ruler: UserControl {
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
		private static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Ruler), new PropertyMetadata(Orientation.Vertical));

		public bool Metric {
			get { return (bool)GetValue(MetricProperty); }
			set { SetValue(MetricProperty, value); }
		}
		private static readonly DependencyProperty MetricProperty = DependencyProperty.Register("Metric", typeof(bool), typeof(Ruler), new PropertyMetadata(false, OnMetricPropertyChanged));
		private static void OnMetricPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Ruler ruler = d as Ruler; if (ruler == null) { return; }
			ruler.RebuildDelayed();
		}

		/// <summary>
		/// Set by RebuildDelayed and cleared by the first queued rebuild that runs, so a burst of
		/// changes before it runs causes only one Rebuild.
		/// </summary>
		private bool bShouldRebuildRuler = true;

		public Range RangeInches {
			get { return (Range)GetValue(RangeInchesProperty); }
			set { SetValue(RangeInchesProperty, value); }
		}
		private static readonly DependencyProperty RangeInchesProperty = DependencyProperty.Register("RangeInches", typeof(Range), typeof(Ruler), new PropertyMetadata(new Range(0,12), OnRangeInchesPropertyChanged));
		private static void OnRangeInchesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			Ruler ruler = d as Ruler; if (ruler == null) { return; }
			Range? range = e.NewValue as Range?;
			if (range == null) { return; }
			ruler.RebuildDelayed();
		}

		public Ruler() {
			InitializeComponent();
			SizeChanged += (sender,args) => {
				RebuildDelayed();
			};
		}

		private void RebuildDelayed() {
			bShouldRebuildRuler = true;
			// ContextIdle runs after pending work of higher priority, such as layout and render,
			// so ActualWidth and ActualHeight are settled when Rebuild reads them.
			Dispatcher.BeginInvoke(new Action(()=> {
				if (bShouldRebuildRuler) {
					bShouldRebuildRuler = false;
					Rebuild();
				}
			}), DispatcherPriority.ContextIdle);
		}
		private void Rebuild() {
			Range range = RangeInches;
			// Rejects design mode and ranges that are NaN, negative, reversed, above 1,000,000 or
			// narrower than 0.001 inch; returning here leaves the existing ticks as they were.
			if (
				App.IsInDesignMode ||
				double.IsNaN(range.From) || double.IsNaN(range.To) ||
				range.From < 0 || range.From > 1000000 ||
				range.To < range.From || range.To > 1000000 ||
				range.To - range.From < 0.001) {
				return;
			}

			bool bIsHorizontal = Orientation == Orientation.Horizontal;
            double sizePixels = bIsHorizontal ? ActualWidth : ActualHeight;

			//	Size in pixels of 1 inch
			double ratio = Metric ? 2.54 : 1;
			// With ratio 2.54 this is pixels per centimetre: e.g. 600 px over 0 to 12 inches gives
			// 50 px per inch, or about 19.7 px per cm.
			double numPxPerUnit = sizePixels/(range.To-range.From)/ratio;

			// Cells start at the whole unit at or below the range start; e.g. From 1.5, To 4.2
			// inches gives firstNum 1, four cells covering 1 to 5, and firstOffset of half a cell,
			// which the negative margin below hides so 1.5 lands at the edge.
			double firstNum = Math.Floor(range.From*ratio);
			int numElements = (int)Math.Round(Math.Ceiling(range.To*ratio) - firstNum);
			if (numElements == 0) {
				return;
			}
			double firstOffset = (range.From*ratio-firstNum)*numPxPerUnit;

			RulerGrid.Columns = bIsHorizontal ? numElements : 1;
			RulerGrid.Rows = bIsHorizontal ? 1 : numElements;
			RulerGrid.Children.Clear();
			if (bIsHorizontal) {
				RulerGrid.Width = numElements*numPxPerUnit;
				RulerGrid.Margin = new Thickness(-firstOffset,0,0,0);
			} else {
				RulerGrid.Height = numElements*numPxPerUnit;
				RulerGrid.Margin = new Thickness(0,-firstOffset,0,0);
			}

			// Labels every unit above 100 px per unit, every second above 20 px, otherwise every
			// fifth; counting starts at firstNum, so firstNum 3 with frequency 2 labels 3, 5, 7.
			int numFrequency = numPxPerUnit>100 ? 1 : (numPxPerUnit>20 ? 2 : 5);
			for (int i = 0; i < numElements; i++) {
				TextBlock label;
				UIElement ui;
				if (bIsHorizontal) {
					RulerElement elem = new RulerElement();
					ui = elem;
					label = elem.label;
				} else {
					RulerElementVert elem = new RulerElementVert();
					ui = elem;
					label = elem.label;
				}
				RulerGrid.Children.Add(ui);

				if (i%numFrequency == 0) {
					label.Text = (firstNum+i).ToInvariantString();
					// A leading 0 is moved 6 px along the ruler axis.
					if (i == 0 && label.Text == "0") {
						if (bIsHorizontal) {
							label.Margin = new Thickness(6,0,0,0);
						} else {
							label.Margin = new Thickness(0,6,0,0);
						}
					}
					label.Visibility = Visibility.Visible;
				} else {
					label.Visibility = Visibility.Hidden;
				}
			}
		}
	}
}
