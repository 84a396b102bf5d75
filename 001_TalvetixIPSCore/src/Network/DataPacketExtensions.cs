/*
 * Helpers for packet framing and code conversion. Byte 0 of a packet holds its size and the last
 * byte holds a checksum over everything before it. FindPattern scans for the end-of-packet marker.
 * Operation codes pack a function code in the high byte and a command code in the low byte. The
 * file also has fixed firmware comparisons and parsers for MAC and pairing-code strings. Two
 * static counters add up scanned bytes across every call in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public static class DataPacketExtensions
    {
        /// <summary>
        /// Running totals of bytes examined by CalculateChecksum and FindPattern; they are never
        /// reset here.
        /// </summary>
        public static long TotalChecksumBytesScanned;
        public static long TotalEndOfPacketsBytesScanned;

        public static bool IsFirst(this IDataPacket current)
        {
            // Sequence IDs start at 1, not 0.
            const ushort expectedSequenceId = 1;
            return expectedSequenceId == current.SequenceID;
        }

        public static bool Follows(this IDataPacket current, IDataPacket candidatePrevious)
        {
            // True only for an immediate successor: ID 3 follows ID 2 but not ID 1, and nothing
            // follows null.
            return candidatePrevious != null
                   && ( candidatePrevious.SequenceID + 1 == current.SequenceID );
        }

        public static byte GetPacketSize(this IEnumerable<byte> networkBytes)
        {
            // An empty sequence gives 0 rather than throwing.
            return networkBytes.FirstOrDefault();
        }

        /// <summary>
        /// Size counts every byte after the size byte itself, so a 6-byte list gives 5 and a 1-byte
        /// list gives 0. An empty list gives 255. A list longer than 256 bytes makes Convert.ToByte
        /// throw OverflowException. With storeValue the result is written into index 0.
        /// </summary>
        public static byte CalculatePacketSize(this IList<byte> networkBytes, bool storeValue = false)
        {
            const byte invalidPacketSize = 255;
            const int minPacketLength = sizeof(byte);

            var result = invalidPacketSize;
            if (networkBytes.Count >= minPacketLength)
            {
                result = Convert.ToByte(networkBytes.Count - minPacketLength);
                if (storeValue)
                {
                    networkBytes[0] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// The checksum is the last byte; an empty sequence gives 0.
        /// </summary>
        public static byte GetChecksum(this IEnumerable<byte> networkBytes)
        {
            return networkBytes.LastOrDefault();
        }

        /// <summary>
        /// Computes over all bytes except the last, which is the checksum slot. Callers therefore
        /// append a placeholder before calling with storeValue, and the stored value then
        /// overwrites that slot. An empty list gives 255 and stores nothing.
        /// </summary>
        public static byte CalculateChecksum(this IList<byte> networkBytes, bool storeValue = false)
        {
            const byte invalidCheckSum = 255;
            const int minPacketLength = sizeof(byte);

            var result = invalidCheckSum;
            if (networkBytes.Count >= minPacketLength)
            {
                var checksumIndex = networkBytes.Count - 1;
                result = Checksum.Calculate(networkBytes.Take(checksumIndex));
                if (storeValue)
                {
                    networkBytes[checksumIndex] = result;
                }

                TotalChecksumBytesScanned += checksumIndex;
            }
            return result;
        }

        public static bool ValidateChecksum(this IList<byte> networkBytes)
        {
            // For an empty list the computed value is 255 while GetChecksum returns 0, so
            // validation fails.
            var computedChecksum = CalculateChecksum(networkBytes);     
            var packetChecksum = GetChecksum(networkBytes);

            return computedChecksum == packetChecksum;
        }

        public static bool ContainsEndOfPacket(this IList<byte> networkBytes, int startIndex = 0)
        {
            return FindEndOfPacket(networkBytes, startIndex) >= 0;
        }

        public static int FindEndOfPacket(this IList<byte> networkBytes, int startIndex = 0)
        {
            // beware of the search-index-outofbounds gotcha!! 
            var result = networkBytes.FindPattern(DataPacketConstants.EndPattern, startIndex);
            return result;
        }

        /// <summary>
        /// Naive left-to-right scan that returns the first match at or after startIndex, or -1. The
        /// last start position is Count - pattern.Count: with 10 bytes and a 3-byte pattern,
        /// positions 0 to 7 are tried. A pattern longer than the list never matches. The counter is
        /// charged for the whole remaining range even when a match comes early.
        /// </summary>
        public static int FindPattern(this IList<byte> networkBytes, IList<byte> pattern, int startIndex = 0)
        {
            TotalEndOfPacketsBytesScanned += ( networkBytes.Count - startIndex );

            int limit = networkBytes.Count - pattern.Count + 1;
            for (int index = startIndex; index < limit; index++)
            {
                var matched = true;
                for (var innerIndex = 0; matched && innerIndex < pattern.Count; innerIndex++)
                {
                    matched = pattern[innerIndex] == networkBytes[index + innerIndex];
                }
                if (matched)
                {
                    return index;
                }
            }
            return -1;
        }

        public static bool IsReadOperation(this OperationCodeEnum current)
        {
            var functionCode = current.ToFunctionCode();
            // Both Read and ReadEx count as reads.
            return functionCode == FunctionCodeEnum.Read || functionCode == FunctionCodeEnum.ReadEx;
        }

        public static bool IsModifyOperation(this OperationCodeEnum current)
        {
            var result = ( current.ToFunctionCode() == FunctionCodeEnum.Modify );
            return result;
        }

        public static bool HasMultiPartResponse(this OperationCodeEnum current)
        {
            // Every operation that is not Modify, including unknown function codes, is treated as
            // possibly multi-part.
            var result = !current.IsModifyOperation();
            return result;
        }

        public static FunctionCodeEnum ToFunctionCode(this OperationCodeEnum current)
        {
            // The high byte is the function code: 0x0203 gives function 0x02. ToCommandCode takes
            // the low byte, 0x03.
            var operation = (ushort)current;
            var functionValue = (operation >> 8);
            var result = (FunctionCodeEnum)functionValue;
            return result;
        }

        public static CommandCodeEnum ToCommandCode(this OperationCodeEnum current)
        {
            var operation = (ushort)current;
            var commandValue = (operation & 0x00FF);
            var result = (CommandCodeEnum)commandValue;
            return result;
        }

        /// <summary>
        /// With extension syntax the enum's own ToString is chosen, so this body runs only when
        /// called as DataPacketExtensions.ToString(value). An undefined value gives "Unknown
        /// Operation".
        /// </summary>
        public static String ToString(this OperationCodeEnum current)
        {
            var result = Enum.GetName(typeof( OperationCodeEnum ), current) ?? "Unknown Operation";
            return result;
        }

        public static OperationCodeEnum ToOperationCode(this FunctionCodeEnum functionCode, CommandCodeEnum commandCode)
        {
            // Inverse of ToFunctionCode and ToCommandCode: function 0x02 and command 0x03 give
            // 0x0203. Each part is cut to a byte first.
            var functionValue = (byte)functionCode << 8;
            var commandValue = (byte)commandCode;
            var operation = (ushort)( functionValue | commandValue );
            var result = (OperationCodeEnum)operation;
            return result;
        }

        public static bool AndBelow(this Beacon2FirmwareEnum value)
        {
            // Each comparison uses the enums' underlying values against one fixed member per
            // device family. AndBelow is true when that member is less than or equal to the value,
            // and AndAbove when it is greater than or equal.
            return Beacon2FirmwareEnum.B2_1_23R3 <= value;
        }
        public static bool AndBelow(this SealBeaconFirmwareEnum value)
        {
            return SealBeaconFirmwareEnum.SB_1_5 <= value;
        }
        public static bool AndAbove(this Beacon2FirmwareEnum value)
        {
            return Beacon2FirmwareEnum.B2_1_23R3 >= value;
        }
        public static bool AndAbove(this SealBeaconFirmwareEnum value)
        {
            return SealBeaconFirmwareEnum.SB_1_5 >= value;
        }

        public static bool IsCurrent(this Beacon2FirmwareEnum value)
        {
            return Beacon2FirmwareEnum.B2_1_23R3 == value;
        }
        public static bool IsCurrent(this SealBeaconFirmwareEnum value)
        {
            return SealBeaconFirmwareEnum.SB_1_5 == value;
        }

        /// <summary>
        /// Colons are optional, but exactly 12 hex digits must remain. "01:23:45:67:89:AB" gives
        /// {0x01, 0x23, 0x45, 0x67, 0x89, 0xAB}. A non-hex digit makes Convert.ToByte throw
        /// FormatException.
        /// </summary>
        public static byte[] ToMacAddressBytes(this string value)
        {
            if ((value == null) || (value.Length == 0))
            {
                throw new ArgumentException("Null pairing mac address: " + value);
            }

            var macAddress = value.Replace(":", "");
            var hexDigitCount = 12;
            if (macAddress.Length != hexDigitCount)
            {
                throw new ArgumentException("Bad pairing mac address: " + value);
            }

            var result = new List<byte>();
            for (int index = 0; index < hexDigitCount; index += 2)
            {
                result.Add(Convert.ToByte(macAddress.Substring(index, 2), 16));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Parses a decimal uint and reverses the BitConverter bytes. On a little-endian host that
        /// is big-endian order: 258 gives {0, 0, 1, 2}.
        /// </summary>
        public static byte[] ToPairingCodeBytes(this string value)
        {
            var pairingCode = 0U;
            if (!uint.TryParse(value, out pairingCode))
            {
                throw new ArgumentException("Bad pairing code: " + value);
            }
            return BitConverter.GetBytes(pairingCode).Reverse().ToArray();
        }

        /// <summary>
        /// Same parsing as ToPairingCodeBytes, but the value is returned as a number and byte order
        /// is left to the writer.
        /// </summary>
        public static uint ToPairingCode(this string value)
        {
            var pairingCode = 0U;
            if (!uint.TryParse(value, out pairingCode))
            {
                throw new ArgumentException("Bad pairing code: " + value);
            }
            return pairingCode;
        }
    }
}
