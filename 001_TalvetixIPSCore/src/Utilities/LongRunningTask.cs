/*
 * Tracks one cancellable activity at a time. StartActivity cancels and disposes any previous token
 * source, creates a new one that cancels itself after the timeout, and returns its token for the
 * work to watch. CancelActivity, HasActivity and IsCanceled act on or read the current source
 * under the same lock.
 */
using System;
using System.Threading;

namespace Talvetix.IPS.Core.Utilities
{
    public class LongRunningTask : IDisposable
    {
        object _lock = new object();
        CancellationTokenSource _tokenSource = null;

        /// <summary>
        /// Timeout is in milliseconds, and zero or less means no automatic cancellation; for
        /// example, 5000 cancels the token after five seconds.
        /// </summary>
        public CancellationToken StartActivity(int timeout = AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout /*60s*/)
        {
            lock (_lock)
            {
                // Starting again cancels the previous token first, so work still running on it
                // sees cancellation.
                this.Dispose();

                _tokenSource = new CancellationTokenSource();
                if (timeout > 0)
                {
                    _tokenSource.CancelAfter(TimeSpan.FromMilliseconds(timeout));
                }

                return _tokenSource.Token;
            }
        }

        public void CancelActivity()
        {
            lock (_lock)
            {
                if (this.HasActivity)
                {
                    _tokenSource.Cancel();
                }
            }
        }

        public bool HasActivity
        {
            get
            {
                lock (_lock)
                {
                    // have activity and not canceled
                    return _tokenSource != null && !_tokenSource.IsCancellationRequested;
                }
            }
        }

        public bool IsCanceled
        {
            get
            {
                lock (_lock)
                {
                    // have activity and canceled
                    return _tokenSource != null && _tokenSource.IsCancellationRequested;
                }
            }
        }

        /// <summary>
        /// Cancels before disposing so holders of the old token are signalled. CancelActivity takes
        /// the lock again on the same thread, which the C# lock statement allows.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if(_tokenSource != null)
                {
                    CancelActivity();

                    _tokenSource.Dispose();
                    _tokenSource = null;
                }
            }
        }
    }
}
