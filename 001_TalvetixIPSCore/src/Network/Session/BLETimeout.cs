using System;
using System.Threading;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Network.Response;

namespace Talvetix.IPS.Core.Network.Session
{
    /// <summary>
    /// Responsible for managing a download session's timeout.
    /// </summary>
    public class BLETimeout: IDisposable
    {
        /// <summary>
        /// The timeout is checked once per 1000 ms, so it fires up to one period after the limit.
        /// For example, a limit of 5000 ms fires after 5 ticks of silence.
        /// </summary>
        private const int PERIOD = 1000;

        private bool _active;
        private int _run;
        private int _timePassed;
        private int _overallTimePassed;
        private Action<BLEResponse> _handler;

        public BLETimeout(int timeout)
        {
            Timeout = timeout;
        }

        public int Timeout { get; set; }

        /// <summary>
        /// Starts the download timeout.
        /// </summary>
        /// <param name="handler">The handler callback when a timeout is triggered.</param>
        /// <remarks>This will start a a task that will run until a timeout is triggered or the timeout is canceled. A call to
        /// Dispose will call disable the timeout manager.</remarks>
        public void Start(CancellationToken token, Action<BLEResponse> handler)
        {
            _active = true;
            _timePassed = 0;
            _handler = handler;
            // Each start has its own number, so the loop of an earlier start ends at its next tick.
            var run = ++_run;

            Task.Factory.StartNew(async () =>
            {
                do
                {
                    await Task.Delay(PERIOD);
                    if (run != _run)
                    {
                        break;
                    }
                    Interlocked.Add(ref _timePassed, PERIOD);
                    if (_active && token.IsCancellationRequested)
                    {
                        // Cancellation is checked before the timeout, so a cancelled token is
                        // reported as RequestCancelled even when the timeout has also been
                        // reached.
                        Finish(ResultEnum.RequestCancelled);
                    }
                    else if (_active && HasTimedOut())
                    {
                        Finish(ResultEnum.LostConnection);
                    }
                } while (_active); // live as long as we're active
            });
        }

        /// <summary>
        /// Resets the download timer. This method is called when a packet is received from the device.
        /// </summary>
        /// <remarks>Called when a packet is received from the device.</remarks>
        public void Reset()
        {
            _timePassed = 0;
        }

        /// <summary>
        /// Cancel the download ping and timeout.
        /// </summary>
        public void Cancel()
        {
            _active = false;
        }

        /// <summary>
        /// This is invoked when the device is disconnected.
        /// </summary>
        public void OnDisconnected()
        {
            if (_active)
            {
                Finish(ResultEnum.LostConnection);
            }
        }

        public void Dispose()
        {
            Cancel();
        }

        private bool HasTimedOut()
        {
            return _timePassed >= Timeout;
        }

        /// <summary>
        /// Signals a download session has timed out.
        /// </summary>
        private void Finish(ResultEnum result)
        {
            Cancel();
            _handler.Invoke(new BLEResponse(result));
        }
    }
}
