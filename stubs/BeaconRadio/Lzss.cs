// Stand-in: a simulated Bluetooth LE radio and beacons for running the app without hardware.
// The beacon's compressed-readings format (beacon-protocol.md, "Compressed readings").
using System;
using System.Collections.Generic;

namespace BeaconRadio
{
    /// <summary>
    /// The block format of the 0x0304 reply: a run of blocks <c>[N][N bytes]</c>, each an independent
    /// LZSS bit stream read MSB first with a 256-byte window (zero-filled at every block) and 4 count
    /// bits: tag 1 = literal + 8 bits; tag 0 = 8 bits of (distance - 1) + 4 bits of (length - 1).
    /// </summary>
    public static class Lzss
    {
        private const int WindowSize = 256;
        private const int MaxLength = 16;
        private const int MaxBlockBytes = 255;

        /// <summary>
        /// Compresses greedily (longest match, back-references of 2 bytes or more) into blocks of at
        /// most 255 bytes each.
        /// </summary>
        public static byte[] Compress(byte[] data)
        {
            var output = new List<byte>();
            var position = 0;
            while (position < data.Length)
            {
                var bits = new BitWriter();
                var blockStart = position;
                while (position < data.Length)
                {
                    int distance;
                    var length = FindMatch(data, blockStart, position, out distance);
                    var cost = length >= 2 ? 13 : 9;
                    if (bits.BitCount + cost > MaxBlockBytes * 8)
                    {
                        break;
                    }

                    if (length >= 2)
                    {
                        bits.Write(0, 1);
                        bits.Write(distance - 1, 8);
                        bits.Write(length - 1, 4);
                        position += length;
                    }
                    else
                    {
                        bits.Write(1, 1);
                        bits.Write(data[position], 8);
                        position++;
                    }
                }

                var block = bits.ToArray();
                output.Add((byte)block.Length);
                output.AddRange(block);
            }

            return output.ToArray();
        }

        /// <summary>
        /// Longest match for data[position..] within the last 256 bytes; bytes before the block's
        /// start read as the zero-filled window.
        /// </summary>
        private static int FindMatch(byte[] data, int blockStart, int position, out int distance)
        {
            var bestLength = 0;
            distance = 0;
            for (var d = 1; d <= WindowSize; d++)
            {
                var length = 0;
                while (length < MaxLength && position + length < data.Length)
                {
                    var source = position - d + length;
                    var value = source >= blockStart ? data[source] : (byte)0;
                    if (value != data[position + length])
                    {
                        break;
                    }

                    length++;
                }

                if (length > bestLength)
                {
                    bestLength = length;
                    distance = d;
                }
            }

            return bestLength;
        }

        private sealed class BitWriter
        {
            private readonly List<byte> _bytes = new List<byte>();

            public int BitCount { get; private set; }

            public void Write(int value, int count)
            {
                for (var i = count - 1; i >= 0; i--, BitCount++)
                {
                    if ((BitCount & 7) == 0)
                    {
                        _bytes.Add(0);
                    }

                    if (((value >> i) & 1) != 0)
                    {
                        _bytes[_bytes.Count - 1] |= (byte)(0x80 >> (BitCount & 7));
                    }
                }
            }

            public byte[] ToArray()
            {
                return _bytes.ToArray();
            }
        }
    }
}
