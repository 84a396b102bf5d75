/*
 * Turns messages into data packets, with a generic form typed to a single message kind.
 */
namespace Talvetix.IPS.Core.Network
{
	public interface IDataPacketSerializer
	{
		IDataPacket Serialize(IDataMessage message);
	}
	public interface IDataPacketSerializer<T> : IDataPacketSerializer where T : IDataMessage
	{
		IDataPacket Serialize(T message);
	}
}
