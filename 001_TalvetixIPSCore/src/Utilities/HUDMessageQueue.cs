/*
 * Turns HUDMessage instructions into HUDEventArgs and raises HUDChangeEvent once for each message
 * as it is enqueued. The queue and its lock are static, so every instance shares them. Enqueue
 * holds the lock while it adds, processes and removes a message, so handlers run under that lock
 * and messages are processed one at a time.
 */
using Talvetix.IPS.Core.Messages;
using System;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Utilities
{
    public class HUDEventArgs : EventArgs
    {
        public bool IsLoading { get; set; }
        public bool IsPercentage { get; set; }
        public int Percentage { get; set; }
        public string Message { get; set; }
    }

    public class HUDMessageQueue
    {
        public event EventHandler<HUDEventArgs> HUDChangeEvent;
        protected void HUDChangeEventChanged(HUDEventArgs args)
        {
            if (HUDChangeEvent != null)
            {
                HUDChangeEvent(this, args);
            }
        }

        /// <summary>
        /// Static, so every HUDMessageQueue instance works on this same queue under the same lock.
        /// </summary>
        static Queue<HUDMessage> _queue = new Queue<HUDMessage>();
        static object _lock = new object();

        public void Enqueue(HUDMessage message)
        {
            lock (_lock)
            {
                _queue.Enqueue(message);
                ProcessMessage(message);
                _queue.Dequeue();
            }
        }        

        /// <summary>
        /// Throws InvalidOperationException on an empty queue, as Queue.Dequeue does; Peek behaves
        /// the same way.
        /// </summary>
        public HUDMessage Dequeue()
        {
            lock (_lock)
            {
                return _queue.Dequeue();
            }
        }

        public HUDMessage Peek()
        {
            lock (_lock)
            {
                return _queue.Peek();
            }
        }

        public int Count()
        {
            lock(_lock)
            {
                return _queue.Count;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _queue.Clear();
            }
        }

        private void ProcessMessage(HUDMessage message)
        {
            HUDEvents events = message.Args.Events;
            HUDEventArgs param = new HUDEventArgs();
            param.Message = message.Args.Message;
            // -1 marks "no percentage"; only a message carrying the Percentage flag replaces it.
            param.Percentage = -1;
            
            // Start, Busy and End are checked in that order, so a message flagged both Start and
            // End shows as loading. A message with none of the three leaves IsLoading false.
            if (events.HasFlag(HUDEvents.Start))
            {
                param.IsLoading = true;
            }
            else if (events.HasFlag(HUDEvents.Busy))
            {
                param.IsLoading = true;
            }
            else if (events.HasFlag(HUDEvents.End))
            {
                param.IsLoading = false;
            }

            if (events.HasFlag(HUDEvents.Percentage))
            {
                param.IsPercentage = true;
                param.Percentage = message.Args.Percentage;
            }

            HUDChangeEventChanged(param);
        }
    }
}
