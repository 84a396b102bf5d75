/*
 * Accumulates statistics for one BLE data-packet request. Settable properties hold the start and
 * stop times and the batch, packet and byte counters. Read-only properties derive totals, bit
 * counts and per-second rates from them. ToString turns it all into one line of text.
 */
using System;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core
{
    /// <summary>
    /// Ble counter.
    /// </summary>
    public class BLECounter
    {
        #region Private Data Members

        private IDataPacket _request;
        private DateTime _started;
        private DateTime _stopped;
        private long _batch;
        private long _successBatches;
        private long _failureBatches;
        private long _packets;
        private long _bytes;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BLECounter"/> class.
        /// </summary>
        /// <param name="request">Request.</param>
        public BLECounter(IDataPacket request)
        {
            // The request is stored without a null check, but ToString reads its OperationCode, so
            // a null request makes ToString throw.
            Request = request; 
            // Started and Stopped come from two separate DateTime.Now calls, so until Stopped is
            // reassigned Duration is zero or a tiny positive value.
            Started = DateTime.Now; 
            Stopped = DateTime.Now; 
            SuccessBatches = 0; 
            FailureBatches = 0;
            Packets = 0;
			Bytes = 0;
            Batch = 0;
        }

        #endregion

        #region Public  Properties

        public IDataPacket Request
        {
            get
            {
                return _request;
            }
            set
            {
                _request = value;
            }
        }

        public DateTime Started { 
            get
            {
                return _started;
            }
            set
            {
                _started = value;
            }
        }

        public DateTime Stopped
        {
            get
            {
                return _stopped;
            }
            set
            {
                _stopped = value;
            }
        }

        /// <summary>
        /// Seconds, with their fraction; 0 until Stopped is set.
        /// </summary>
        public double Duration
        {
            get
            {
                // Uses local DateTime values, so the result is negative if Stopped is set earlier
                // than Started.
                return (Stopped - Started).TotalSeconds;
            }
        }

        public long Batch
        {
            get
            {
                return _batch;
            }
            set
            {
                _batch = value;
            }
        }

        /// <summary>
        /// Counts only successes plus failures; the separate Batch value is not included.
        /// </summary>
        public long TotalBatches 
        {
            get
            {
				return SuccessBatches + FailureBatches;
            }
        }

        public long SuccessBatches
        {
            get
            {
                return _successBatches;
            }
            set
            {
                _successBatches = value;
            }
        }

        public long FailureBatches
        {
            get
            {
                return _failureBatches;
            }
            set
            {
                _failureBatches = value;
            }
        }

        public long Packets 
        {
            get
            {
                return _packets;
            }
            set
            {
                _packets = value;
            }
        }

        public long Bytes
        {
            get
            {
                return _bytes;
            }
            set
            {
                _bytes = value;
            }
        }

        public long Bits 
        {
            get
            {
                // Example: 2000 bytes gives 16000 bits.
                return Bytes * 8;
            }
        }

        public double BitRate
        {
            get
            {
                // The result is in thousands of bits per second: 16000 bits over 2 seconds gives
                // 16000 / 1000 / 2 = 8.0. When Duration is 0, double division gives infinity, or
                // NaN when Bits is also 0.
                return ((Bits / 1000.0)) / Duration;
            }
        }

        public double ByteRate
        {
            get
            {
                // The result is in thousands of bytes per second: 2000 bytes over 2 seconds gives
                // 1.0.
                return (Bytes / 1000.0) / Duration;
            }
        }

        #endregion

        #region Public  Methods

        public override string ToString()
        {
            // The rates are formatted to two decimals, but Duration uses the default double text.
            // {2}/{3} shows successes over failures, and each string ends with a newline.
            return string.Format("{0}: Packets={1} ({2}/{3}), Bytes={4}@{5}B/s, Bits={6}@{7}b/s, Time={8}s" + Environment.NewLine, _request.OperationCode.ToString(), 
                                  Packets, 
                                  SuccessBatches, 
                                  FailureBatches, 
                                  Bytes, 
                                  ByteRate.ToString("F2"), 
                                  Bits, 
                                  BitRate.ToString("F2"), 
                                  Duration);
        }

        #endregion
    }
}
