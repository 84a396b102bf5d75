/*
 * Reads packet payloads with BinaryReader semantics, but multi-byte values pass through
 * ByteOrderConverter.ToHostOrder. This mirrors DataPacketWriter's conversion to network order.
 * Single bytes are read unchanged.
 */
using System;
using System.IO;

namespace Talvetix.IPS.Core.Network
{
    public class DataPacketReader : BinaryReader
    {
        public DataPacketReader(Stream input)
            : base(input)
        {
        }

        /// <summary>
        /// Relies on BaseStream.Length and Position, which streams without seeking support do not
        /// provide.
        /// </summary>
        public bool CanReadBytes(int count)
        {
            var availBytes = BaseStream.Length - BaseStream.Position;

            var result = ( count <= availBytes );
            return result;
        }

        /// <summary>
        ///     note: Always use the right edge of the data type to define the packet contents
        /// </summary>
        public override Int16 ReadInt16()
        {
            var result = ByteOrderConverter.ToHostOrder(base.ReadInt16());
            return result;
        }
        public override UInt16 ReadUInt16()
        {
            var result = ByteOrderConverter.ToHostOrder(base.ReadUInt16());
            return result;
        }
        public override UInt32 ReadUInt32()
        {
            var result = ByteOrderConverter.ToHostOrder(base.ReadUInt32());
            return result;
        }
        public override Single ReadSingle()
        {
            var result = ByteOrderConverter.ToHostOrder(base.ReadSingle());
            return result;
        }
    }
}
