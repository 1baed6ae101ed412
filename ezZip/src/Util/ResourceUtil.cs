/*
 * Looks up a string resource by key, throwing NotImplementedException carrying the key when the
 * value is missing, empty or whitespace.
 */
using ezZip.Properties;
using System;

namespace ezZip.Util
{
    public static class ResourceUtil
    {
        public static string GetString(string resourceKey)
        {
            var strings = Resources.ResourceManager.GetString(resourceKey);

            if (string.IsNullOrWhiteSpace(strings))
            {
                throw new NotImplementedException(resourceKey);
            }

            return strings;
        }
    }
}
