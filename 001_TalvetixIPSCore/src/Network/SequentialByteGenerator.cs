/*
 * Produces a cycling counter for packet numbering, starting from a value chosen once at random per
 * instance. GetNextValue returns (last + 1) mod 15, so values run 0 to 14 and 14 wraps to 0;
 * MaxValue itself is never produced. Reset returns to the initial value. Every member takes the
 * same lock.
 */
using System;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core.Network
{
    public class SequentialByteGenerator
    {
        public const byte MinValue = byte.MinValue;
        public const byte MaxValue = 15;

        readonly byte _initialValue = (byte)RandomGenerator.Range(MinValue, MaxValue);
        readonly Object _lockObject = new Object();
        byte _lastValue;

        public SequentialByteGenerator()
        {
            Reset();
        }

        public byte GetNextValue()
        {
            lock (_lockObject)
            {
                var nextValue = ( _lastValue + 1 ) % MaxValue;
                var result = _lastValue = (byte)nextValue;
                return result;
            }
        }

        public byte GetInitialValue()
        {
            lock (_lockObject)
            {
                return _initialValue;
            }
        }

        public byte Reset()
        {
            lock (_lockObject)
            {
                var result = _lastValue = _initialValue;
                return result;
            }
        }
    }
}
