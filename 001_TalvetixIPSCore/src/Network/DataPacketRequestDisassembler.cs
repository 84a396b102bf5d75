using System.Collections.Generic;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public class DataPacketRequestDisassembler
    {
        /// <summary>
        /// A packet of 20 bytes or fewer is sent as is. Longer packets are split into frames of at
        /// most 20 bytes, each with the same 4-byte header, up to 15 data bytes and a trailing
        /// checksum.
        /// </summary>
        public IEnumerable<IDataPacket> Disassemble(IDataPacket sourceDataPacket)
        {
            // NOTE: There is no need to break up a packet that is already small enough
            const int maxBytes = 20;
            if (sourceDataPacket.GetRawBytes().Count() <= maxBytes)
            {
                return new[] { sourceDataPacket };
            }

            // break the network packet down into 15-byte data parts
            const int headerByteCount = 4;
            const int checksumByteCount = 1;
            const int dataByteCount = 15;
            var networkHeader = sourceDataPacket.GetRawBytes().Take(headerByteCount);
            var networkData = sourceDataPacket.GetRawBytes().Skip(headerByteCount).ToArray();
            // The source checksum is excluded from the data. For example, a 40-byte source has 36
            // data bytes after the header, 35 without the checksum, which gives 2 full parts and a
            // 5-byte residual.
            var unHeaderedBytes = networkData.Length - checksumByteCount;
            var dataPartCount = unHeaderedBytes / dataByteCount;
            var residualByteCount = unHeaderedBytes % dataByteCount;

            var result = new List<DataPacket>( dataPartCount + 1 );
            for (var sequenceIndex = 0; sequenceIndex < dataPartCount; sequenceIndex++)
            {
                var dataPartIndex = sequenceIndex * dataByteCount;
                var dataPart = networkData.Skip(dataPartIndex).Take(dataByteCount);
                result.Add(CreateDataPacket(networkHeader, dataPart));
            }

            // pick up the residual bytes as the last network packet
            var residualFragmentIndex = dataPartCount * dataByteCount;
            // A residual of zero still produces a final frame with no data bytes.
            var residualFragment = networkData.Skip(residualFragmentIndex).Take(residualByteCount);
            result.Add(CreateDataPacket(networkHeader, residualFragment));

            foreach (var item in result)
            {
                // Every frame carries the source packet's routing fields, so the receiver can
                // address each frame alone.
                item.DeviceType = sourceDataPacket.DeviceType;
                item.OperationCode = sourceDataPacket.OperationCode;
                item.InstanceID = sourceDataPacket.InstanceID; // FL-57
            }
            return result;
        }

        DataPacket CreateDataPacket(IEnumerable<byte> headerBytes, IEnumerable<byte> dataBytes)
        {
            const byte checksumPlaceholder = byte.MaxValue;
            var dataList = new List<byte>(headerBytes);
            dataList.AddRange(dataBytes);
            // This placeholder byte becomes the checksum slot. The size byte is stored before the
            // checksum is computed, because the checksum covers the size byte.
            dataList.Add(checksumPlaceholder);

            dataList.CalculatePacketSize(storeValue: true);
            dataList.CalculateChecksum(storeValue: true);

            var result = new DataPacket(dataList);
            return result;
        }
    }
}
