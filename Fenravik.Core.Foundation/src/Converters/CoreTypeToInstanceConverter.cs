/*
 * Creates a new instance of a bound Type through its parameterless constructor; any other value
 * gives null.
 */
namespace Fenravik.Core.Foundation.Converters;

internal sealed class CoreTypeToInstanceConverter : IValueConverter
{

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not Type type)
        {
            return null;
        }

        // A type without a public parameterless constructor makes this throw.
        return Activator.CreateInstance(type);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
