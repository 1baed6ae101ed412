/*
 * Turns a solid brush or a color into a color with its alpha replaced by a byte parsed from the
 * converter parameter, keeping red, green and blue.
 */
namespace Fenravik.Core.Foundation.Converters;

public sealed class CoreBrushToColorAlphaConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        Color? color = value switch
        {
            SolidColorBrush brush => brush.Color,
            Color c => c,
            _ => null
        };

        // Any other brush, such as a gradient, and null give transparent.
        if (color is not Color baseColor)
        {
            return Colors.Transparent;
        }

        byte alpha = 255;

        // A missing parameter, or one that is not a whole number from 0 to 255 such as "300",
        // leaves alpha at 255.
        if (parameter is not null && byte.TryParse(parameter.ToString(), out byte parsedAlpha))
        {
            alpha = parsedAlpha;
        }

        return Color.FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
