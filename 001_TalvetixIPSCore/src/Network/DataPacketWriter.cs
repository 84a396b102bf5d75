using System.IO;

namespace Talvetix.IPS.Core.Network
{
    /// <summary>
    /// This writer writes multi-byte values in network byte order. Single bytes are written
    /// unchanged.
    /// </summary>
    public class DataPacketWriter : BinaryWriter
    {
        public DataPacketWriter(Stream output)
            : base(output)
        {
        }

        /// <summary>
        ///     note: Always use the right edge of the data type to define the packet contents
        /// </summary>
        public override void Write(short value)
        {
            base.Write(ByteOrderConverter.ToNetworkOrder(value));
        }
        public override void Write(ushort value)
        {
            base.Write(ByteOrderConverter.ToNetworkOrder(value));
        }
        public override void Write(uint value)
        {
            base.Write(ByteOrderConverter.ToNetworkOrder(value));
        }
        public override void Write(float value)
        {
            base.Write(ByteOrderConverter.ToNetworkOrder(value));
        }
    }
}
