/*
 * Formats a whole number with the culture's group separators and cuts it off with an ellipsis
 * after a set number of digits. The binding parameter gives that digit count, with an optional
 * suffix after it, as "count|suffix".
 */
using System.Globalization;
using System.Windows.Data;

namespace Fenravik.Core.Wpf.Converters;

public sealed class CoreMaxLengthEllipsisConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is null) return string.Empty;

        int maxDigits = int.MaxValue;
        string suffix = string.Empty;

        // Parse parameter — split at '|' without allocating substrings
        if (parameter is string paramStr && paramStr.Length > 0)
        {
            var span = paramStr.AsSpan();
            int pipeIdx = span.IndexOf('|');
            // If the count cannot be parsed, maxDigits is left at 0. No digit count reaches 0, so
            // the number is never cut.
            if (pipeIdx == -1)
                int.TryParse(span, out maxDigits);
            else
            {
                int.TryParse(span[..pipeIdx], out maxDigits);
                suffix = span[(pipeIdx + 1)..].ToString();
            }
        }

        // Values that are not whole numbers are shown as their text plus the suffix, with no cut.
        if (!TryGetLongValue(value, culture, out long longVal))
            return (value.ToString() ?? string.Empty) + suffix;

        string formatted = longVal.ToString("N0", culture);

        var fmtSpan = formatted.AsSpan();
        int digitCount = 0;
        int cutIdx = -1;

        // Only digits are counted, so separators and a minus sign are kept but never counted. For
        // example, in en-US, 1234567 with "4|pts" becomes "1,234,567". The fourth digit is at
        // index 4 and more digits follow, so the result is "1,234…" and the suffix is dropped.
        for (int i = 0; i < fmtSpan.Length; i++)
        {
            if (fmtSpan[i] is < '0' or > '9') continue;
            if (++digitCount != maxDigits) continue;

            cutIdx = i + 1;

            // If the limit falls on the last digit, nothing is hidden, so the full text and the
            // suffix are returned.
            if (!HasMoreDigits(fmtSpan[(i + 1)..])) break;

            return string.Concat(fmtSpan[..cutIdx], "…");
        }

        return formatted + suffix;
    }

    private static bool TryGetLongValue(object value, CultureInfo culture, out long result)
    {
        if (value is long lValue) { result = lValue; return true; }
        if (value is int iValue) { result = iValue; return true; }
        return long.TryParse(value.ToString(), NumberStyles.Any, culture, out result);
    }

    private static bool HasMoreDigits(ReadOnlySpan<char> span)
    {
        foreach (char c in span)
            if (c is >= '0' and <= '9') return true;
        return false;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
