/*
 * Reports whether the first two bound values are equal by object.Equals, so boxed 1 and 1.0
 * differ; fewer than two values gives false.
 */
namespace Fenravik.Core.Foundation.Converters;

internal sealed class CoreEqualityMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length < 2)
        {
            return false;
        }

        return Equals(values[0], values[1]);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
