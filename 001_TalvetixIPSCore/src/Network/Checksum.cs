/*
 * Computes a one-byte checksum over a byte sequence with a bit-by-bit, low-bit-first CRC loop
 * using CRC7_POLY.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Network
{
    public static class Checksum
    {
        private const byte CRC7_POLY = 0x91;

        /// <summary>
        /// An empty sequence returns 0. Each byte is XORed in, then eight rounds each XOR the
        /// constant when bit 0 is set and shift right. The final shift always clears bit 7, so the
        /// result stays within 0-0x7F; for example, the single byte 0x01 gives 0x41.
        /// </summary>
        public static byte Calculate(IEnumerable<byte> bytes)
        {
            byte crc = 0;
            foreach (var newByte in bytes)
            {
                crc ^= newByte;
                for (var i = 0; i < 8; i++)
                {
                    if ((crc & 1) == 1)
                    {
                        crc ^= CRC7_POLY;
                    }
                    crc >>= 1;
                }
            }

            return crc;
        }
    }
}
