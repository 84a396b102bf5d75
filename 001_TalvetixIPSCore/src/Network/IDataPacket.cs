using System.Collections.Generic;

namespace Talvetix.IPS.Core.Network
{
	/// <summary>
	/// Represents a packet received via a Medium.
	/// </summary>
	public interface IDataPacket
	{
		/// <summary>
		/// Indicates the packet is the final and last of a delimited set of packets (i.e. this is not a segmented packet)
		/// </summary>
		bool IsEndOfSequencePacket { get; }

		/// <summary>
		/// Indicates that we are showing if device is a Beacon 2 or Seal Beacon
		/// </summary>
		BeaconTypeEnum DeviceType { get; set; }

		/// <summary>
		/// Operation code of the packet.
		/// </summary>
		OperationCodeEnum OperationCode { get; set; }

		/// <summary>
		/// Instance ID on the device.
		/// </summary>
		byte InstanceID { get; set; }

		/// <summary>
		/// Gets the sequence identifier.
		/// </summary>
		/// <value>The sequence identifier.</value>
		ushort SequenceID { get; }

		/// <summary>
		/// Gets the raw bytes, including network bytes.
		/// </summary>
		/// <returns></returns>
		IEnumerable<byte> GetRawBytes();

		/// <summary>
		/// Gets just the data bytes, excluding network bytes.
		/// </summary>
		/// <returns></returns>
		IEnumerable<byte> GetDataBytes(bool skipLeadingNetworkBytes = false);

		/// <summary>
		/// Determines whether this instance contains valid data bytes independently.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </returns>
		bool IsValid();
	}
}
