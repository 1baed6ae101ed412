/*
 * Compares version strings by parsing them with System.Version. IsGreater and IsLess both go
 * through the private Compare, which throws on null input or input that cannot be parsed.
 */
namespace Fenravik.Core.Utils
{
    public static class VersionUtil
    {
        private static int Compare(string v1, string v2)
        {
            ArgumentNullException.ThrowIfNull(v1, nameof(v1));
            ArgumentNullException.ThrowIfNull(v2, nameof(v2));

            if (!Version.TryParse(v1, out var nv))
            {
                throw new ArgumentException($"Invalid version format: '{v1}'", nameof(v1));
            }

            if (!Version.TryParse(v2, out var ov))
            {
                throw new ArgumentException($"Invalid version format: '{v2}'", nameof(v2));
            }

            // A missing component counts as lower than any given one, so "1.0" is less than
            // "1.0.0".
            return nv.CompareTo(ov);
        }

        public static bool IsGreater(string newV, string oldV)
        {
            return Compare(newV, oldV) > 0;
        }

        public static bool IsLess(string newV, string oldV)
        {
            return Compare(newV, oldV) < 0;
        }
    }
}
