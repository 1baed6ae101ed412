/*
 * Builds a frozen solid brush from the color in the first bound value and an alpha from the second
 * bound value; fewer than two values gives a transparent brush.
 */
namespace Fenravik.Core.Foundation.Converters;

public sealed class CoreColorWithAlphaMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || values.Length < 2)
        {
            return Brushes.Transparent;
        }

        object brushOrColor = values[0];
        object alpha = values[1];

        Color baseColor = brushOrColor switch
        {
            SolidColorBrush solid => solid.Color,
            Color color => color,
            _ => Colors.Transparent
        };

        // A double is truncated before clamping, so 127.9 gives 127 and 300.0 gives 255; any other
        // type, including float, gives full opacity.
        byte newAlpha = alpha switch
        {
            double d => (byte)Math.Clamp((int)d, 0, 255),
            int i => (byte)Math.Clamp(i, 0, 255),
            byte b => b,
            _ => (byte)255
        };

        SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(newAlpha, baseColor.R, baseColor.G, baseColor.B));
        // Freezing makes the brush unchangeable, so WPF can share it across threads without change
        // tracking.
        brush.Freeze();

        return brush;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
