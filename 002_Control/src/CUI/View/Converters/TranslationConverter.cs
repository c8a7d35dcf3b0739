/*
 * Translates a bound string by using its text as the key into one shared text table, which
 * LoadTranslations fills from controlui_text.ods with the ControlUI and English arguments.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CommonCS;

namespace Control.View.Converters
{
	[ValueConversion(typeof (String), typeof (String))]
	internal class TranslationConverter : IValueConverter
	{
		internal static readonly PELVEBEXText _transtext = new PELVEBEXText();

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null bound value throws here, since ToString is called on it directly.
			return _transtext[value.ToString()];
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding is one-way only.
			throw new NotSupportedException();
		}

		#endregion

		public static void LoadTranslations()
		{
			_transtext.Load("controlui_text.ods", "ControlUI", "English");
		}
	}
}
