/*
 * Converts a boolean binding value to a configurable Visibility and back, defaulting to Visible
 * for true and Hidden for false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;

namespace Import3D
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public sealed class FlexibleVisibilityConverter : IValueConverter
    {
        public FlexibleVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Hidden;
        }

        public Visibility TrueValue { get; set; }

        public Visibility FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Non-bool input, including null, yields null rather than a Visibility.
            if (!(value is bool))
                return null;
            return ((bool)value) ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // TrueValue is checked first, so if both properties hold the same Visibility it
            // converts back to true; any other value gives null.
            if (Object.Equals(value, TrueValue))
                return true;
            else if (Object.Equals(value, FalseValue))
                return false;
            return null;
        }
    }
}
