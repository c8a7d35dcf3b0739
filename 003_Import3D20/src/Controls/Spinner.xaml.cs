namespace Import3D.View.Controls
{
    #region usings

    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using CommonCS;

    #endregion

    /// <summary>
    ///  A spin control.
    /// </summary>
    public partial class Spinner : UserControl
    {
        #region constructor

        // constructor
        public Spinner()
        {
            InitializeComponent();
            ButtonUp.Click += (o, e) => { OnClicked(true); };
            ButtonDown.Click += (o, e) => { OnClicked(false); };

            Utils.AddBehavior_TextBoxUpdateSourceOnFocusLost(textbox);

            textbox.PreviewKeyDown += (sender, args) =>
            {
                switch (args.Key)
                {
                    case Key.Up:
                        OnClicked(true);
                        break;

                    case Key.Down:
                        OnClicked(false);
                        break;

                    case Key.Enter:
                        Utils.UpdateTextBox(textbox);
                        // ApplyRules runs after UpdateTextBox so it acts on whatever Value that
                        // call leaves.
                        ApplyRules();
                        break;
                }
            };
        }
        #endregion

        #region handler

        /// <summary>
        ///  take the current value and add/subtract
        /// </summary>
        private void OnClicked(bool bUp)
        {
            // Time since the previous click in either direction. It is zero on the first click,
            // since this stopwatch has not run yet.
            var ms = (int)stopwatchSinceLastClick.ElapsedMilliseconds;
            stopwatchSinceLastClick.Restart();
            if (!sinceButtonDown.IsRunning) sinceButtonDown.Start();

            // prevIsUp starts false, so the very first Up press also restarts the ramp.
            if (prevIsUp != bUp)
            {
                prevIsUp = bUp;
                sinceButtonDown.Restart();    // pressed the alterantive button so restart
            }
            else if (ms > ButtonDown.Interval + 100)    // new click event
            {
                // A gap longer than the repeat interval plus 100 ms means the button was released
                // and pressed again, so the ramp starts over from Step. The Down button's interval
                // is used for both directions.
                sinceButtonDown.Restart();
            }

            // One hundredth of the range, e.g. 0..1000 gives 10. With the defaults (0..100, Step
            // 1) this equals Step, so holding a button never speeds up.
            var fastStep = Math.Abs(MaxValue - MinValue) / 100.0;

            var d = Step;    // for the first second, always increment by the step

            if (sinceButtonDown.ElapsedMilliseconds < 1000)
            {
                d = Step;
            }
            else if (sinceButtonDown.ElapsedMilliseconds > 10000) // 10 seconds
            {
                d = fastStep;
            }
            else
            {
                // Linear ramp from Step at 1 s to fastStep at 10 s. With Step 1 and fastStep 10,
                // 5.5 s in gives 1 + 9 * 4500 / 9000 = 5.5. If fastStep is below Step, the step
                // shrinks instead.
                d = Step + (fastStep - Step) * (sinceButtonDown.ElapsedMilliseconds - 1000) / 9000.0;
            }

            // The raw sum may briefly leave the range. Setting it runs the Value callback, and
            // ApplyRules below clamps it.
            Value = Value + d * (bUp ? 1.0 : -1.0);

            ApplyRules();
        }

        #endregion

        /// <summary>
        ///  once the Value has been set, refine value based on min and max values
        /// </summary>
        private void ApplyRules()
        {
            var newValue = Value;
            if (IsInteger)
            {
                // Out-of-range integers snap inward so they stay inside fractional bounds, e.g.
                // MaxValue 9.5 gives 9. In range, Math.Round rounds halves to even, so 2.5 becomes
                // 2.
                if (newValue > MaxValue) newValue = Math.Floor(MaxValue);
                else if (newValue < MinValue) newValue = Math.Ceiling(MinValue);
                else newValue = Math.Round(newValue);
            }
            else
            {
                if (newValue > MaxValue) newValue = MaxValue;
                else if (newValue < MinValue) newValue = MinValue;
            }

            // sometimes setting the value doesn't actually change the value, like setting it to a number bigger than the max    
            newValue = Math.Min(MaxValue, Math.Max(MinValue, newValue));    // do it again

            // Any change made by clamping or integer rounding restarts the ramp, so pressing on
            // from a limit begins again at Step.
            if (newValue != Value) sinceButtonDown.Restart();   // hit limit 

            if (!IsInteger && PrecisionDigits >= 0)
            {
                // Applied after clamping. Math.Round accepts 0 to 15 digits and throws above that.
                newValue = Math.Round(newValue, PrecisionDigits);
            }

            Value = newValue;

            UpdateButtons();
        }

        /// <summary>
        ///  enable/disable buttons based on action
        /// </summary>
        private void UpdateButtons()
        {
            // Each button stays enabled only while a full Step of room remains, e.g. Min 0, Step
            // 1, Value 0.5 disables Down.
            ButtonDown.IsEnabled = Value >= MinValue + Step;
            ButtonUp.IsEnabled = Value <= MaxValue - Step;
        }

        #region dependency properties
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Every Value change, whether from clicks, typing or bindings, refreshes the buttons.
        /// MinValue, MaxValue and Step have no callback, so changing them leaves the buttons as
        /// they are until Value next changes.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(Spinner), new PropertyMetadata(0d, (o, args) =>
        {
            var control = (Spinner)o;
            control.UpdateButtons();
        }));

        /// <summary>
        /// <para> Set whether the Spin Value is an Integer Value</para>
        /// </summary>
        public bool IsInteger
        {
            get { return (bool)GetValue(IsIntegerProperty); }
            set { SetValue(IsIntegerProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so a Spinner rounds to whole numbers unless told otherwise.
        /// </summary>
        public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register("IsInteger", typeof(bool), typeof(Spinner), new PropertyMetadata(true));

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(Spinner), new PropertyMetadata(100.0));

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(Spinner), new PropertyMetadata(0.0));

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(Spinner), new PropertyMetadata(1.0));

        /// <summary>
        /// <para> negative numbers mean don't limit the precision</para>
        /// </summary>
        public int PrecisionDigits
        {
            get { return (int)GetValue(PrecisionDigitsProperty); }
            set { SetValue(PrecisionDigitsProperty, value); }
        }

        public static readonly DependencyProperty PrecisionDigitsProperty = DependencyProperty.Register("PrecisionDigits", typeof(int), typeof(Spinner), new PropertyMetadata(-1));

        /// <summary>
        /// Gets or sets the Units text shown beside the value.
        /// </summary>
        public string Units
        {
            get { return (string)GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof(string), typeof(Spinner), new PropertyMetadata(""));

        /// <summary>
        /// Gets or sets the whether to hide the control's arrow buttons.
        /// </summary>
        public bool HideArrows
        {
            get { return (bool)GetValue(HideArrowsProperty); }
            set { SetValue(HideArrowsProperty, value); }
        }

        public static readonly DependencyProperty HideArrowsProperty = DependencyProperty.Register("HideArrows", typeof(bool), typeof(Spinner), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets the display format
        /// <para>
        /// "" : (default) no formatting applied
        /// "n0" : (demo) force integer value, regardless of IsInteger
        /// "&lt;+#.#;-#.#&gt;" : (demo) show plus sign, no digits for zero value, one fraction digit.
        /// </para>
        /// </summary>
        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(Spinner), new PropertyMetadata("", (o, args) =>
        {
            var control = (Spinner)o;
            control.OnFormatChanged();
        }));

        private void OnFormatChanged()
        {
            // An empty format leaves the current binding in place, so clearing FormatString does
            // not undo an earlier format.
            if (TextUtilities.IsNullOrEmpty(FormatString)) return;
            Binding b = new Binding
            {
                Path = new PropertyPath("Value"),
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Spinner), 1),
                Mode = BindingMode.TwoWay,
                StringFormat = FormatString
            };

            // Replaces the text box's existing Text binding. The source is the nearest Spinner
            // ancestor, which is this control, and the value is written back only on focus loss.
            textbox.SetBinding(TextBox.TextProperty, b);
        }

        /// <summary>
        /// Gets or sets the whether to use Metric Digit Precision
        /// </summary>
        public bool IsMetric
        {
            get { return (bool)GetValue(IsMetricProperty); }
            set { SetValue(IsMetricProperty, value); }
        }

        public static readonly DependencyProperty IsMetricProperty = DependencyProperty.Register("IsMetric", typeof(bool), typeof(Spinner), new PropertyMetadata(false));
        #endregion

        private bool prevIsUp;
        private readonly Stopwatch sinceButtonDown = new Stopwatch();
        private readonly Stopwatch stopwatchSinceLastClick = new Stopwatch();
    }
}
