/*
 * Exercises the beacon framing layer directly, without starting the app. The checksum is checked
 * against known frames, the stream writer and reader for byte order, the request disassembler for
 * how it cuts a serialized command into frames, and the response assembler for how it rebuilds a
 * reply from numbered packets. The helpers at the end fabricate replies: Chunk slices a payload,
 * and ReplyPacket wraps one slice in a sequence word and a checksum.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Talvetix.IPS.Core.Network;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// The framing rules every beacon job rests on: checksum, byte order, request splitting and
    /// the assembly of multi-packet replies.
    /// </summary>
    public class ProtocolTests
    {
        [Theory]
        [InlineData(new byte[] { 0x04, 0x03, 0x08, 0x03 }, 0x7D)]
        [InlineData(new byte[] { 0x05, 0x10, 0xF3, 0x07, 0xAA }, 0x46)]
        public void ChecksumMatchesTheBeaconsVectors(byte[] frame, byte expected)
        {
            // Each frame is given without its checksum byte. The expected value is the byte that
            // follows it, as the short-request test shows for the first frame.
            Assert.Equal(expected, Checksum.Calculate(frame));
        }

        [Fact]
        public void WordsGoBigEndianAndLongsLowWordFirst()
        {
            var stream = new MemoryStream();
            using (var writer = new DataPacketWriter(stream))
            {
                writer.Write((ushort)0x1122);
                writer.Write(0x11223344u);
                writer.Write((short)-2);
            }

            var bytes = stream.ToArray();
            // 0x1122 becomes 11 22. The 32-bit value becomes its low word 33 44 and then its high
            // word 11 22, each word big-endian. -2 becomes FF FE.
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44, 0x11, 0x22, 0xFF, 0xFE }, bytes);

            // Reading back in the same order must undo the word swap, so the writer and the reader
            // agree.
            using (var reader = new DataPacketReader(new MemoryStream(bytes)))
            {
                Assert.Equal((ushort)0x1122, reader.ReadUInt16());
                Assert.Equal(0x11223344u, reader.ReadUInt32());
                Assert.Equal((short)-2, reader.ReadInt16());
            }
        }

        [Fact]
        public void ShortRequestIsOneFrameWithSizeOpInstanceAndChecksum()
        {
            var request = new CommandRequest(OperationCodeEnum.ReadBatteryVoltage) { InstanceID = 3 };
            var packets = new DataPacketRequestDisassembler().Disassemble(new CommandRequestSerializer().Serialize(request)).ToList();

            Assert.Single(packets);
            // The layout is the size byte 4, which counts the four bytes after it including the
            // checksum, then the two operation-code bytes 03 08, then instance 3, then checksum
            // 0x7D.
            Assert.Equal(new byte[] { 0x04, 0x03, 0x08, 0x03, 0x7D }, packets[0].GetRawBytes().ToArray());
        }

        [Fact]
        public void LongRequestIsSplitIntoFramesThatEachRepeatTheHeader()
        {
            var config = new ConfigDataPayload
            {
                DeviceType = BeaconTypeEnum.BeaconII,
                InstanceID = 5,
                XAxisVibrationAlarmThreshold = 97,
                RuntimeThreshold = 1000,
                AssetTagInfo = "PUMP-7".ToCharArray()
            };
            var request = new ConfigDataWriteRequestSerializer().Serialize(config);
            // The four header bytes that every frame repeats are skipped, and the next 50 bytes
            // are the data the frames must carry between them.
            var data = request.GetRawBytes().Skip(4).Take(50).ToArray();

            var frames = new DataPacketRequestDisassembler().Disassemble(request).Select(p => p.GetRawBytes().ToList()).ToList();

            // A frame holds at most 20 bytes, 5 of which are size, header and checksum, which
            // leaves up to 15 data bytes. So 50 bytes split as 15+15+15+5, which makes four
            // frames.
            Assert.Equal(4, frames.Count);
            foreach (var frame in frames)
            {
                Assert.True(frame.Count <= 20);
                // The size byte counts every byte after itself, checksum included.
                Assert.Equal(frame.Count - 1, frame[0]);
                Assert.Equal(new byte[] { 0x10, 0xF1, 5 }, frame.Skip(1).Take(3));
                Assert.True(frame.ValidateChecksum());
            }

            // Only the last frame is short: fewer than 15 data bytes.
            Assert.True(frames.Last().Count - 5 < 15);
            // Stripping size, header and checksum from each frame and joining the rest in order
            // must rebuild the data exactly, with no byte lost or repeated at a split.
            Assert.Equal(data, frames.SelectMany(f => f.Skip(4).Take(f.Count - 5)).ToArray());
        }

        [Fact]
        public void ReplyOfMoreThanSixtyPacketsAssemblesToThePayloadAlone()
        {
            // 75 chunks' worth of 17 bytes, with values cycling through 0 to 250, followed by the
            // end pattern that closes the reply.
            var payload = Enumerable.Range(0, 17 * 75).Select(i => (byte)(i % 251)).ToList();
            payload.AddRange(DataPacketConstants.EndPattern);
            var assembler = new DataPacketResponseAssembler();
            var chunks = Chunk(payload, 17);
            var acknowledgements = 0;

            for (var index = 0; index < chunks.Count; index++)
            {
                // Sequence ids run from 1 to 60 and then restart at 1. With more than 60 packets
                // the assembler must pass a batch boundary.
                var sequenceId = index % 60 + 1;
                var last = index == chunks.Count - 1;
                assembler.AddDataPacket(ReplyPacket(sequenceId, last, 9, chunks[index]));
                // A batch is committed only when its limit is reached and it can be committed.
                // Each commit counts as one acknowledgement.
                if (assembler.HasBatchLimitBeenReached() && assembler.CanCommitBatch())
                {
                    assembler.CommitBatch();
                    acknowledgements++;
                }
            }

            // Only the first full run of ids 1 to 60 fills a batch. The remaining packets end on
            // the last flag instead.
            Assert.Equal(1, acknowledgements);
            Assert.True(assembler.IsComplete());
            var assembled = assembler.GetAssembledDataPacket();
            Assert.Equal(9, assembled.InstanceID);
            // The assembled data starts with two extra bytes. After them must come the payload
            // alone, with the end pattern removed.
            Assert.Equal(payload.Take(17 * 75), assembled.GetDataBytes().Skip(2));
        }

        [Fact]
        public void ReplyWithAMissingPacketIsNotComplete()
        {
            var assembler = new DataPacketResponseAssembler();
            assembler.AddDataPacket(ReplyPacket(1, false, 2, new byte[] { 1, 2, 3 }));
            assembler.AddDataPacket(ReplyPacket(3, true, 2, new byte[] { 4, 5, 6 }));

            // Sequence id 2 never arrives, so even with the last flag seen on id 3 the reply must
            // not count as complete.
            Assert.False(assembler.IsComplete());
        }

        private static List<byte[]> Chunk(List<byte> bytes, int size)
        {
            var chunks = new List<byte[]>();
            // The final chunk takes whatever remains, which may be fewer than size bytes.
            for (var offset = 0; offset < bytes.Count; offset += size)
            {
                chunks.Add(bytes.Skip(offset).Take(size).ToArray());
            }
            return chunks;
        }

        private static DataPacket ReplyPacket(int sequenceId, bool last, byte instance, byte[] data)
        {
            // Bit 15 marks the last packet, the id sits from bit 4 up, and the instance takes the
            // low four bits. For id 3, last, instance 9 the word is 0x8000 | 0x30 | 9 = 0x8039.
            var seqWord = (last ? 0x8000 : 0) | (sequenceId << 4) | instance;
            var bytes = new List<byte> { (byte)(seqWord >> 8), (byte)seqWord };
            bytes.AddRange(data);
            bytes.Add(0);
            bytes.CalculateChecksum(storeValue: true);
            return new DataPacket(OperationCodeEnum.ReadReadingData, bytes, BeaconTypeEnum.BeaconII);
        }
    }
}
