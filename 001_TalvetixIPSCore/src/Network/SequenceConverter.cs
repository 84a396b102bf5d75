/*
 * Packs and unpacks the 16-bit sequence field of a data packet. The field holds an end-of-sequence
 * flag, a sequence ID in the upper bits and an instance ID in the low four bits.
 * FromNetworkOrderedBytes reads the first two bytes, converts them to host order and splits them
 * with the static To* helpers. ToNetworkOrderedBytes rebuilds the value from the sequence ID and
 * instance ID and returns it in network order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public class SequenceConverter
    {
        public static SequenceConverter FromNetworkOrderedBytes(IEnumerable<byte> networkOrderedBytes)
        {
            var hostOrderedValue = ToHostOrderedValue(networkOrderedBytes);
            var sequence = new SequenceConverter
            {
                IsEndOfSequence = ToEndOfSequence(hostOrderedValue),
                SequenceID = ToSequenceID(hostOrderedValue),
                InstanceID = ToInstanceID(hostOrderedValue)
            };
            return sequence;
        }

        public IEnumerable<byte> ToNetworkOrderedBytes()
        {
            // Computed as an int. Bits shifted past 16 are dropped by the UInt16 cast below, so an
            // oversized SequenceID silently wraps.
            int sid = SequenceID << DataPacketConstants.InstanceBitCount;
            // Only four bits survive; for example InstanceID 0x1A is sent as 0x0A.
            int iid = InstanceID & 0x0F;

            var hostOrderedValue = (UInt16)(sid | iid);
            // BitConverter lays out the network-ordered value in machine byte order, which gives
            // the two wire bytes in the order expected by ToHostOrderedValue.
            var sequenceBytes = BitConverter.GetBytes(ByteOrderConverter.ToNetworkOrder(hostOrderedValue));
            return sequenceBytes;
        }

        public Boolean IsEndOfSequence { get; set; }
        public UInt16 SequenceID { get; set; }
        public byte InstanceID { get; set; }

        public static bool ToEndOfSequence(UInt16 hostOrderedValue)
        {
            return (hostOrderedValue & DataPacketConstants.EndOfSequenceMask) != 0; //if EOS is set, return true, else return false
        }

        public static UInt16 ToSequenceID(UInt16 hostOrderedValue)
        {
            hostOrderedValue = (UInt16) (hostOrderedValue & ~DataPacketConstants.EndOfSequenceMask); //clear the end of sequence marker, before processing
            return (UInt16) (hostOrderedValue >> DataPacketConstants.InstanceBitCount); //move sequence ID from first 12 bits to rightmost position before returning
        }

        public static byte ToInstanceID(UInt16 hostOrderedValue)
        {
            // For example, a host value of 0x0123 gives instance 3.
            return (byte) (hostOrderedValue & 0x000F); //extract instance from last 4 bits and return them
        }

        private static UInt16 ToHostOrderedValue(IEnumerable<byte> networkOrderedBytes)
        {
            const int first = 0;
            const int second = 1;

            // Takes at most the first two bytes and ignores the rest. With fewer than two bytes,
            // indexing content[second] throws IndexOutOfRangeException.
            var content = networkOrderedBytes.Take((second - first) + 1).ToArray();

            var hostOrderedBytes = new byte[] { content[first], content[second] };
            var hostOrderedValue = ByteOrderConverter.ToHostOrder(BitConverter.ToUInt16(hostOrderedBytes, 0));

            return hostOrderedValue;
        }
    }
}
