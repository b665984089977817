/*
 * Rounds a bound double to the nearest whole number for display; converting back always yields
 * null.
 */
using System;
using System.Windows.Data;

namespace CytaDex.CLBCreate.Author {
    public class DoubleFormatConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The cast throws unless value is a boxed double; midpoints round to even, so 2.5
            // shows as 2.
            return Math.Round((double)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return null;
        }
    }
}
