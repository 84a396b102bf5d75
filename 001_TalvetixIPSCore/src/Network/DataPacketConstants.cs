/*
 * Sizes, bit widths and limits shared by the packet readers and writers.
 */
namespace Talvetix.IPS.Core.Network
{
    public static class DataPacketConstants
    {
        public const int SequenceIndexStart = 0;
        public const int SequenceIndexEnd = 1;
        public const int SequenceByteCount = sizeof(ushort);

        /// <summary>
        /// The bit counts 1 + 11 + 4 add up to the 16 bits of a ushort, with the end-of-sequence
        /// flag under mask 0x8000. Four instance bits give InstanceMaxValue 15.
        /// </summary>
        public const ushort EndOfSequenceMask = 0x8000;
        public const byte EndOfSequenceBitCount = 1;
        public const byte SequenceBitCount = 11;

        public const byte InstanceBitCount = 4;
        public const byte InstanceMaxValue = 15;

        public const ushort FirstSequenceID = 1;

        public const int ChecksumByteCount = sizeof(byte);
        public const int PacketSizeByteCount = sizeof(byte);
        /// <summary>
        /// 1 length byte + 2-byte operation code + 1 instance byte = 4, the header layout the
        /// request serializers write.
        /// </summary>
        public const int PacketHeaderByteCount = PacketSizeByteCount + sizeof(ushort) + sizeof(byte);
        public const byte RequestPacketSize = 4;
        public const int WriteDataMaxSize = 15;
        public const byte NetworkPacketMaxSize = 20;
        public const int NetworkPacketBatchSize = 1200;
        public const int NetworkPacketBatchCount = 60;
        public const int LargeDataSize = 362880;
        /// <summary>
        /// This counts raw bytes; with one character per odd byte, a tag holds at most 8
        /// characters.
        /// </summary>
        public const int AssetTagNameMaxLength = 16;
        public const int MacAddressByteSize = 6;
        public const int PairingCodeByteSize = 4;

        public const char NullCharacter = '\0';

        //Beacon2 limitations
        public const Beacon2FirmwareEnum Beacon2Firmware = Beacon2FirmwareEnum.B2_1_23R3;

        //SealBeacon limitations
        public const SealBeaconFirmwareEnum SealBeaconFirmware = SealBeaconFirmwareEnum.SB_1_5;

        public static readonly byte[] EndPattern = { 0xAA, 0x55, 0xAA, 0x55, 0xAA, 0x55, 0xAA };
    }
}
