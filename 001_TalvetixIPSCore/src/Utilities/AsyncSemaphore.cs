using System.Threading;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Utilities
{
    /// <summary>
    /// A counting semaphore whose wait can be awaited; AsyncLock holds one of count 1.
    /// </summary>
    public class AsyncSemaphore
    {
        private readonly SemaphoreSlim _semaphore;

        public AsyncSemaphore(int initialCount)
        {
            _semaphore = new SemaphoreSlim(initialCount);
        }

        public Task WaitAsync()
        {
            return _semaphore.WaitAsync();
        }

        public void Release()
        {
            _semaphore.Release();
        }
    }
}
