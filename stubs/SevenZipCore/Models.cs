// Stand-in for the SevenZipCore library's entry model and progress event arguments.
using SevenZipCore.Common.Enums;

namespace SevenZipCore.Dll.Models
{
    public sealed class ArchiveEntryModel
    {
        /// <summary>
        /// The entry's number in the archive, as 7z lists it.
        /// </summary>
        public int Index { get; init; }

        public bool IsDirectory { get; init; }

        /// <summary>
        /// The path inside the archive, with backslashes, e.g. "docs\b.txt".
        /// </summary>
        public string FilePath { get; init; } = string.Empty;

        /// <summary>
        /// The path under the archive's file name, e.g. "a.7z\docs\b.txt".
        /// </summary>
        public string FilePath_local { get; init; } = string.Empty;

        public string Name { get; init; } = string.Empty;

        public long Size { get; init; }

        public DateTime? Modified { get; init; }

        /// <summary>
        /// The entry's content needs the password.
        /// </summary>
        public bool IsEncrypted { get; init; }
    }
}

namespace SevenZipCore.Common.CustomEventArgs
{
    public sealed class SevenZipProcessEventArgs : EventArgs
    {
        /// <summary>
        /// Output that carries no progress.
        /// </summary>
        public bool IsGarbage { get; init; }

        public bool OccuredError { get; init; }

        public SevenZipResultEnum ErrorType { get; init; }

        /// <summary>
        /// Set once, on the last event of a run, after the process has ended.
        /// </summary>
        public bool IsCompleted { get; init; }

        public int Progress { get; init; }
    }
}

namespace SevenZipCore.Common.Utils
{
    public static class ExplorerUtil
    {
        private static readonly char[] InvalidChars = "<>:\"/\\|?*".ToCharArray();

        /// <summary>
        /// A file or folder name with the characters Windows refuses removed, and without trailing
        /// dots and spaces.
        /// </summary>
        public static string? SanitizePathComponent(string? name)
        {
            if (name == null)
            {
                return null;
            }

            var chars = name.Where(c => c >= 32 && !InvalidChars.Contains(c)).ToArray();
            return new string(chars).TrimEnd('.', ' ');
        }
    }
}
