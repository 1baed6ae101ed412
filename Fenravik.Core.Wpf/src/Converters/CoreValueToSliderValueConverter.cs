/*
 * Turns a bound value into a double for a slider and falls back to 0.0 whenever the conversion
 * throws. Values coming back from the slider pass through unchanged.
 */
using System.Globalization;
using System.Windows.Data;

namespace Fenravik.Core.Wpf.Converters
{
    public class CoreValueToSliderValueConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            try
            {
                return System.Convert.ToDouble(value);
            }
            catch
            {
                return 0.0;
            }
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            return value!;
        }
    }
}
