/*
 * Turns byte counts into display size strings and maps a file extension to a MIME type read from
 * the Windows registry; the two static methods share no state.
 */
using Microsoft.Win32;
using System.Globalization;

namespace Fenravik.Core.Utils
{

    public static class FileUtil
    {
        public static string GetCalcByteToKb(long bytes, bool useExplorerSizeFomat, CultureInfo culture)
        {
            // Plain mode always reports whole kilobytes rounded up, so 1025 bytes gives "2KB",
            // with group separators taken from the given culture.
            if (!useExplorerSizeFomat)
            {
                var kiloBytes = Math.Ceiling(bytes / 1024.0);
                return $"{kiloBytes.ToString("N0", culture)}KB";
            }

            const long OneMB = 1048576;
            const long OneGB = OneMB * 1024;

            double calcBytes;
            string keyUnit;
            string format;

            // Explorer mode picks the unit by size; below 1 MiB it rounds up to whole KB just like
            // plain mode.
            if (bytes < OneMB)
            {
                calcBytes = Math.Ceiling(bytes / 1024.0);
                keyUnit = "KB";
                format = "N0";
            }
            else if (bytes < OneGB)
            {
                calcBytes = bytes / 1024.0 / 1024.0;
                if (calcBytes < 100)
                {
                    // Truncation keeps two decimals but never rounds up, so 1,572,864 bytes (1.5
                    // MB) prints as "1.50MB".
                    calcBytes = Math.Truncate(calcBytes * 100) / 100;
                    format = "N2";
                }
                else
                {
                    calcBytes = Math.Floor(calcBytes);
                    format = "N0";
                }
                keyUnit = "MB";
            }
            else
            {
                // GB is the largest unit, so even larger sizes still print in GB.
                calcBytes = bytes / 1024.0 / 1024.0 / 1024.0;
                if (calcBytes < 100)
                {
                    calcBytes = Math.Truncate(calcBytes * 100) / 100;
                    format = "N2";
                }
                else
                {
                    calcBytes = Math.Floor(calcBytes);
                    format = "N0";
                }
                keyUnit = "GB";
            }

            return $"{calcBytes.ToString(format, culture)}{keyUnit}";
        }

        public static string GetMimeType(string filePath)
        {
            // If the extension's key or its Content Type value is missing, the method falls back
            // to application/octet-stream.
            using var extensionKey = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(filePath).ToLowerInvariant());
            return extensionKey?.GetValue("Content Type")?.ToString()
                ?? "application/octet-stream";
        }
    }
}
