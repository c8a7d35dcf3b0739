/*
 * Numeric up/down field whose Value is held between MinValue and MaxValue and rounded to whole
 * numbers when IsInteger is set. Buttons and the Up/Down keys go through OnClicked, which grows
 * the step the longer one direction keeps repeating. ApplyRules then clamps and rounds; it also
 * runs from the property callbacks of Value, IsInteger, MaxValue and MinValue, so values set by
 * code or bindings follow the same rules. On Return or lost focus the text box is rewritten from
 * Value.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommonCS;

namespace Control.View.Controls {
	public partial class Spinner : UserControl {
		/// <summary>
		/// Time since the current run of same-direction clicks began; drives step growth in
		/// OnClicked.
		/// </summary>
		private readonly Stopwatch sinceButtonDown = new Stopwatch();
		/// <summary>
		/// Measures the gap between clicks, to tell whether a run continues or a new one starts.
		/// </summary>
		private readonly Stopwatch stopwatchSinceLastClick = new Stopwatch();
		private bool prevIsUp;

		public Spinner() {
			InitializeComponent();
			ButtonUp.Click += (o,e) => { OnClicked(true); };
			ButtonDown.Click += (o,e) => { OnClicked(false); };
			textbox.LostFocus += (o,e) => { OnLostFocus(); };
			Utils.AddBehavior_TextBoxUpdateSourceOnFocusLost(textbox);
			textbox.PreviewKeyDown += (sender,args) => {
				switch (args.Key) {
				case Key.Up: {
					OnClicked(true);
					return;
				}
				case Key.Return: {
					// Return calls Utils.UpdateTextBox on the box, then normalises Value and its
					// text as on lost focus.
					Utils.UpdateTextBox(textbox);
					OnLostFocus();
					return;
				}
				case Key.Down: {
					OnClicked(false);
					return;
				}
				}
			};
		}

		/// <summary>
		/// Make sure text and value synchronized.
		/// </summary>
		private void OnLostFocus() {
			ApplyRules();
			string text = Value.ToInvariantString();
			if (text != textbox.Text) {
				textbox.Text = text;
			}
		}

		/// <summary>
		/// A clicked button.
		/// </summary>
		private void OnClicked(bool bUp) {
			// Read before Restart: milliseconds since the previous click, 0 on the first one.
			int outOfButton = (int)stopwatchSinceLastClick.ElapsedMilliseconds;
			stopwatchSinceLastClick.Restart();

			if (!sinceButtonDown.IsRunning) {
				sinceButtonDown.Start();
			}
			// A change of direction, or a gap longer than ButtonDown's Interval plus 100 ms,
			// starts a new run so the step falls back to Step.
			if (prevIsUp != bUp) {
				prevIsUp = bUp;
				sinceButtonDown.Restart();
			} else if (outOfButton > ButtonDown.Interval + 100) {
				sinceButtonDown.Stop();
				sinceButtonDown.Restart();
			}
			// The step ramps linearly from Step at 1 s to 1% of the range at 10 s; e.g. range 0 to
			// 1000, Step 1, 5.5 s into a run gives 1 + 9·4500/9000 = 5.5, rounded to 6 when
			// IsInteger.
			double increaseStepMetric = Math.Abs(MaxValue - MinValue) / 100;
			double stepVal = Step;
			if (sinceButtonDown.ElapsedMilliseconds < 1000) {
				stepVal = Step;
			} else if (sinceButtonDown.ElapsedMilliseconds > 10000) {
				stepVal = increaseStepMetric;
			} else {
				stepVal = Step + (increaseStepMetric - Step) * (sinceButtonDown.ElapsedMilliseconds - 1000) / 9000;
			}
			if (IsInteger) {
				stepVal = Math.Round(stepVal);
			} else {
				if (PrecisionDigits >= 0) {
					stepVal = Math.Round(stepVal, PrecisionDigits);
				}
			}

			// Setting Value runs ApplyRules through its callback only when the value changes; the
			// explicit call below also covers a zero step and refreshes the buttons.
			Value = Value + stepVal * (bUp ? 1 : -1);
			ApplyRules();
		}

		/// <summary>
		/// Also called whenever the value is changed, even by code.
		/// </summary>
		private void ApplyRules() {
			double newValue = Value;
			// In integer mode the limits are rounded inward: e.g. MaxValue 9.7 turns 10 into 9,
			// and MinValue 0.2 turns 0 into 1.
			if (IsInteger) {
				newValue = Math.Round(newValue);
				if (newValue > MaxValue) {
					newValue = Math.Floor(MaxValue);
				} else if (newValue < MinValue) {
					newValue = Math.Ceiling(MinValue);
				}
			} else {
				if (newValue > MaxValue) {
					newValue = MaxValue;
				} else if (newValue < MinValue) {
					newValue = MinValue;
				}
			}
			// Hitting a limit resets the run timer, so the next steps start again from Step.
			if (newValue != Value) {
				sinceButtonDown.Restart();
			}
			// When newValue differs, this SetValue re-enters ApplyRules through the callback; that
			// pass finds the value in range and changes nothing.
			Value = newValue;
			UpdateButtons();
		}

		/// <summary>
		/// Hide/show buttons on hitting limit.
		/// </summary>
		private void UpdateButtons() {
			// A button is disabled when one more Step would pass its limit; e.g. Min 0, Step 1,
			// Value 0.5 disables Down.
			ButtonDown.IsEnabled = Value >= MinValue + Step;
			ButtonUp.IsEnabled = Value <= MaxValue - Step;
		}

		//! Underlying value
		public double Value {
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(Spinner), new PropertyMetadata(0.0, (o, args) => { ((Spinner)o).ApplyRules(); }));

		//! To limit values to integer only
		public bool IsInteger {
			get { return (bool)GetValue(IsIntegerProperty); }
			set { SetValue(IsIntegerProperty, value); }
		}
		public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register("IsInteger", typeof(bool), typeof(Spinner), new PropertyMetadata(true, (o, args) => { ((Spinner)o).ApplyRules(); }));

		//! Maximum limit
		public double MaxValue {
			get { return (double)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}
		public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(Spinner), new PropertyMetadata(100.0, (o, args) => { ((Spinner)o).ApplyRules(); }));

		//! Minimum limit
		public double MinValue {
			get { return (double)GetValue(MinValueProperty); }
			set { SetValue(MinValueProperty, value); }
		}
		public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(Spinner), new PropertyMetadata(0.0, (o, args) => { ((Spinner)o).ApplyRules(); }));

		//! Step size
		public double Step {
			get { return (double)GetValue(StepProperty); }
			set { SetValue(StepProperty, value); }
		}
		public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(Spinner), new PropertyMetadata(1.0));

		//! Rounding
		public int PrecisionDigits {
			get { return (int)GetValue(PrecisionDigitsProperty); }
			set { SetValue(PrecisionDigitsProperty, value); }
		}
		/// <summary>
		/// A negative value skips digit rounding of the step in non-integer mode.
		/// </summary>
		public static readonly DependencyProperty PrecisionDigitsProperty = DependencyProperty.Register("PrecisionDigits", typeof(int), typeof(Spinner), new PropertyMetadata(-1));

		//! invariant text placed after the numbers
		public string Units {
			get { return (string)GetValue(UnitsProperty); }
			set { SetValue(UnitsProperty, value); }
		}
		public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof(string), typeof(Spinner), new PropertyMetadata(""));

		//! whether to show the little arrows.
		public bool HideArrows {
			get { return (bool)GetValue(HideArrowsProperty); }
			set { SetValue(HideArrowsProperty, value); }
		}
		public static readonly DependencyProperty HideArrowsProperty = DependencyProperty.Register("HideArrows", typeof(bool), typeof(Spinner), new PropertyMetadata(false));

		//! if set, overrides the default text edit box conversion
		public string FormatString {
			get { return (string)GetValue(FormatStringProperty); }
			set { SetValue(FormatStringProperty, value); }
		}
		public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(Spinner), new PropertyMetadata("", (o, args) => { ((Spinner)o).OnFormatChanged(); }));
		private void OnFormatChanged() {
			if (!FormatString.IsNullOrEmpty()) {
				// Binds the text two-way to this Spinner's Value, written back on lost focus and
				// shown through FormatString; an empty FormatString leaves the current binding in
				// place.
				Binding binding = new Binding {
					Path = new PropertyPath("Value"),
					UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
					RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Spinner), 1),
					Mode = BindingMode.TwoWay,
					StringFormat = FormatString,
				};
				textbox.SetBinding(TextBox.TextProperty, binding);
			}
		}

		//! decides which units to show
		public bool IsMetric {
			get { return (bool)GetValue(IsMetricProperty); }
			set { SetValue(IsMetricProperty, value); }
		}
		public static readonly DependencyProperty IsMetricProperty = DependencyProperty.Register("IsMetric", typeof(bool), typeof(Spinner), new PropertyMetadata(false));
	}
}
