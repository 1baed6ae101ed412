namespace Fenravik.Core.Services
{
    /// <summary>
    /// A named mutex shared between processes; disposing releases it only when this instance holds
    /// it.
    /// </summary>
    public sealed class MutexHelper : IDisposable
    {
        private readonly Mutex _mutex;
        private bool _owned;

        public MutexHelper(string name)
        {
            _mutex = new Mutex(false, name);
        }

        public bool WaitOne(TimeSpan timeout)
        {
            try
            {
                _owned = _mutex.WaitOne(timeout);
            }
            catch (AbandonedMutexException)
            {
                // The previous holder ended without releasing; ownership passes to this caller.
                _owned = true;
            }
            return _owned;
        }

        public void Dispose()
        {
            if (_owned)
            {
                _mutex.ReleaseMutex();
                _owned = false;
            }
            _mutex.Dispose();
        }
    }
}
