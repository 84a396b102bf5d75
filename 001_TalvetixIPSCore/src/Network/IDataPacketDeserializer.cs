namespace Talvetix.IPS.Core.Network
{
	public interface IDataPacketDeserializer
	{
		IDataMessage Deserialize(IDataPacket dataPacket);
	}

	/// <summary>
	/// Typed form; new hides the untyped Deserialize so callers get T.
	/// </summary>
	public interface IDataPacketDeserializer<T> : IDataPacketDeserializer where T : IDataMessage
	{
		/// <summary>
		/// Deserializes the supplied data packet.
		/// </summary>
		/// <returns>The deserialize.</returns>
		/// <param name="dataPacket">Data packet.</param>
		new T Deserialize(IDataPacket dataPacket);
	}
}
