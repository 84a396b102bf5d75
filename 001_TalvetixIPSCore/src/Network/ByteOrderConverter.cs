/*
 * Extension methods that reorder the bytes of 16- and 32-bit values between host order and wire
 * order. On a big-endian host every method returns its input unchanged. On a little-endian host
 * the bytes are swapped in pairs through BitConverter and the Swap helper. Applying the same
 * pairwise swap twice restores the input, so each ToNetworkOrder simply calls the matching
 * ToHostOrder.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public static class ByteOrderConverter
    {
        /// <summary>
        /// On a little-endian host, 0x1234 is stored as 34 12; swapping gives 12 34, which reads
        /// back as 0x3412.
        /// </summary>
        public static short ToHostOrder(this short value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var bytes = BitConverter.GetBytes(value);
                Swap(ref bytes[0], ref bytes[1]);
                value = BitConverter.ToInt16(bytes, 0);
            }

            return value;
        }

        public static ushort ToHostOrder(this ushort value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var bytes = BitConverter.GetBytes(value);
                Swap(ref bytes[0], ref bytes[1]);
                value = BitConverter.ToUInt16(bytes, 0);
            }

            return value;
        }

        /// <summary>
        /// Only bytes 0-1 and bytes 2-3 are exchanged. On a little-endian host, 0x11223344 (stored
        /// as 44 33 22 11) becomes 33 44 11 22, which reads back as 0x22114433. The float overload
        /// does the same to the four bytes of its value.
        /// </summary>
        public static uint ToHostOrder(this uint value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var bytes = BitConverter.GetBytes(value);
                Swap(ref bytes[0], ref bytes[1]);
                Swap(ref bytes[2], ref bytes[3]);
                value = BitConverter.ToUInt32(bytes, 0);
            }

            return value;
        }

        public static float ToHostOrder(this float value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var bytes = BitConverter.GetBytes(value);
                Swap(ref bytes[0], ref bytes[1]);
                Swap(ref bytes[2], ref bytes[3]);
                value = BitConverter.ToSingle(bytes, 0);
            }

            return value;
        }

        public static short ToNetworkOrder(this short value)
        {
            return ToHostOrder(value);
        }

        public static ushort ToNetworkOrder(this ushort value)
        {
            return ToHostOrder(value);
        }

        public static uint ToNetworkOrder(this uint value)
        {
            return ToHostOrder(value);
        }

        public static float ToNetworkOrder(this float value)
        {
            return ToHostOrder(value);
        }

        private static void Swap<T>(ref T lhs, ref T rhs)
        {
            var temp = lhs;
            lhs = rhs;
            rhs = temp;
        }
    }
}
