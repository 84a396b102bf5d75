/*
 * Provides a mutual-exclusion lock that works with await. LockAsync waits on an AsyncSemaphore
 * created with a count of 1 and yields a Releaser. Disposing the Releaser releases the semaphore,
 * so callers hold the lock inside a using block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Utilities
{
    public class AsyncLock
    {
        private readonly AsyncSemaphore m_semaphore;
        private readonly Task<Releaser> m_releaser;

        public AsyncLock()
        {
            m_semaphore = new AsyncSemaphore(1);
            m_releaser = Task.FromResult(new Releaser(this));
        }

        public Task<Releaser> LockAsync()
        {
            var wait = m_semaphore.WaitAsync();

            // When the wait completes at once, the cached completed task goes back to the caller,
            // so an uncontended lock allocates no new task.
            if (wait.IsCompleted)
            {
                return m_releaser;
            }

            // Otherwise the Releaser is built synchronously as soon as the semaphore grants the
            // slot.
            return wait.ContinueWith<Releaser>(
                (_, state) => new Releaser((AsyncLock)state),
                this,
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }

        public struct Releaser : IDisposable
        {
            private readonly AsyncLock m_toRelease;

            internal Releaser(AsyncLock toRelease)
            {
                m_toRelease = toRelease;
            }

            public void Dispose()
            {
                // A default Releaser carries no lock, so disposing it does nothing.
                if (m_toRelease != null)
                {
                    m_toRelease.m_semaphore.Release();
                }
            }
        }
    }
}
