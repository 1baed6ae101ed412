using System.Diagnostics;

namespace ezZip.Util
{
    public static class EtcUtil
    {
        public static void OpenExplorer(string path)
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                // Folders open directly; files open their folder with the file selected. The path is
                // quoted, so a comma in it does not split it.
                Process.Start(new ProcessStartInfo
                {
                    FileName         = "explorer.exe",
                    Arguments        = Directory.Exists(path) ? "\"" + path + "\"" : "/select, \"" + path + "\"",
                    UseShellExecute  = false,
                })?.Dispose();
            }
        }

        public static string GetEnumResourceString(object value)
        {
            var type = value.GetType();
            if (!type.IsEnum)
            {
                // Only enum values are accepted, because the resource key is built as
                // "{TypeName}_{Value}".
                throw new Exception();
            }

            // A "* " marker is removed from the resource text before display.
            return ResourceUtil.GetString($"{type.Name}_{value}").Replace("* ", string.Empty);
        }

        public static int GetIEnumerableCount<T>(IEnumerable<T> items)
        {
            // Counts without enumerating when the source allows it; otherwise the sequence is
            // enumerated once extra.
            return items.TryGetNonEnumeratedCount(out var count) ? count : items.Count();
        }
    }
}
