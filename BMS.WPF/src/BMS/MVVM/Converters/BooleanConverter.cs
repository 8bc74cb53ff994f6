/*
 * WPF value converter between bool and a pair of values of T. Convert yields True only for a boxed
 * true, so null or a non-bool gives False. ConvertBack returns true only for a value equal to
 * True, so anything else, False included, maps to false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BMS.MVVM.Converters
{
    /// <summary>
    /// Maps true and false to two values of T, and back.
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }

        public T False { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b && b ? True : False;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Equals(value, True);
    }
}
