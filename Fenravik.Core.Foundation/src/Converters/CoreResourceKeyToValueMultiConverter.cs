/*
 * Looks up a localized string by the key in the second bound value and, when a non-null third
 * value exists, formats it in as the placeholder argument; without a string key the target is left
 * unchanged.
 */
namespace Fenravik.Core.Foundation.Converters;

internal sealed class CoreResourceKeyToValueMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values.Length > 1 && values[1] is string key)
        {
            string result = CoreLanguageManager.Instance.GetLocalizedString(key);

            if (values.Length > 2 && values[2] is not null)
            {
                object arg = values[2];

                if (arg is Enum enumValue)
                {
                    // An enum argument is shown by its localized name with any "* " removed.
                    arg = CoreLanguageManager.Instance.GetEnumLocalizedString(enumValue).Replace("* ", string.Empty);
                }

                result = string.Format(result, arg);
            }

            return result;
        }

        return Binding.DoNothing;
    }

    public object[] ConvertBack(object value, Type[] targetTypes,
        object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
