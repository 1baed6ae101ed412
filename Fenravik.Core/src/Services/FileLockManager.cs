namespace Fenravik.Core.Services
{
    /// <summary>
    /// Holds files open without write or delete sharing, so other programs cannot change them while
    /// they are in use here.
    /// </summary>
    public sealed class FileLockManager
    {
        public static FileLockManager Instance { get; } = new();

        private readonly Dictionary<string, List<FileStream>> _locks = new(StringComparer.OrdinalIgnoreCase);

        private FileLockManager()
        {
        }

        /// <summary>
        /// Locks the file and the other files that belong to it; when any of them cannot be locked,
        /// none stays locked.
        /// </summary>
        public bool TryLock(string path, IEnumerable<string> otherPaths)
        {
            lock (_locks)
            {
                if (_locks.ContainsKey(path))
                {
                    return true;
                }

                var streams = new List<FileStream>();
                try
                {
                    foreach (var p in otherPaths.Prepend(path))
                    {
                        streams.Add(new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.Read));
                    }
                }
                catch (Exception)
                {
                    streams.ForEach(i => i.Dispose());
                    return false;
                }

                _locks[path] = streams;
                return true;
            }
        }

        public bool TryUnlock(string path)
        {
            lock (_locks)
            {
                if (!_locks.Remove(path, out var streams))
                {
                    return false;
                }

                streams.ForEach(i => i.Dispose());
                return true;
            }
        }
    }
}
